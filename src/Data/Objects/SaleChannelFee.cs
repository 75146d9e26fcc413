using DevExpress.Xpo;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
	[Persistent("tblSaleChannelFee"), ActiveFlagField("Inactive")]
	public class SaleChannelFee : BaseObject
	{
		public SaleChannelFee(UnitOfWork Session) : base(Session) { }
		public override void AfterConstruction()
		{
			base.AfterConstruction();

		}
		public override string ToString()
		{
			return Title;
		}
		private string _title;

		[Size(50)]
		[LookupDisplay]
		[LookupColumn(nameof(Title), DevExpress.Data.ColumnSortOrder.Ascending, Order = 1)]
		public string Title
		{
			get => _title;
			set => SetPropertyValue(nameof(Title), ref _title, value);
		}

		private int _iD;

		/// <summary>
		/// Key(true) lets the database generate the ID when the row is inserted.
		/// </summary>
		[Key(true)]
		public int ID
		{
			get => _iD;
			set => SetPropertyValue(nameof(ID), ref _iD, value);
		}

		/// <summary>
		/// Percentage is a decimal kept exactly as assigned, with no scaling applied in this class.
		/// </summary>
		private decimal _percentage;

		public decimal Percentage
		{
			get => _percentage;
			set => SetPropertyValue(nameof(Percentage), ref _percentage, value);
		}

		private bool _inactive;

		public bool Inactive
		{
			get => _inactive;
			set => SetPropertyValue(nameof(Inactive), ref _inactive, value);
		}

		#region Fields

		public class FieldsClass : BaseObject.FieldsClass
		{
			public FieldsClass() { }
			public FieldsClass(string propertyName) : base(propertyName) { }

			/// <summary>
			/// The literal names here must match the property names above, since nothing ties them
			/// together at compile time.
			/// </summary>
			public DevExpress.Data.Filtering.OperandProperty Title
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName("Title")); }
			}
			public DevExpress.Data.Filtering.OperandProperty ID
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName("ID")); }
			}
			public DevExpress.Data.Filtering.OperandProperty Percentage
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName("Percentage")); }
			}
			public DevExpress.Data.Filtering.OperandProperty Inactive
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName("Inactive")); }
			}
		}

		/// <summary>
		/// Created on the first read of Fields and reused afterwards.
		/// </summary>
		private static FieldsClass _fields;
		public static FieldsClass Fields
		{
			get
			{
				if (_fields == null)
					_fields = new FieldsClass();
				return _fields;
			}
		}

		#endregion
	}
}
