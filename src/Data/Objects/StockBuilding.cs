using System;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq.Helpers;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
	[Persistent("tblMobPhoneStoreBuilding")]
	[ActiveFlagField( "Inactive" )]
	public class StockBuilding : BaseObject
	{
		// Fields...
		private Int32 _iD;
		[Key(true)]
		public Int32 ID
		{
			get { return _iD; }
			set { SetPropertyValue<Int32>("ID", ref _iD, value); }
		}

		// Fields...
		private String _title;
		[LookupDisplay]
		[LookupColumn( "Title", SortMode = DevExpress.Data.ColumnSortOrder.Ascending )]
		public String Title
		{
			get { return _title; }
			set { SetPropertyValue<String>("Title", ref _title, value); }
		}

		// Fields...
		private bool _inactive;
		public bool Inactive
		{
			get { return _inactive; }
			set { SetPropertyValue<bool>("Inactive", ref _inactive, value); }
		}

		public StockBuilding(UnitOfWork Session)
			: base(Session)
		{
		}

		/// <summary>
		/// Runs only the base initialisation; no defaults of its own are set for new buildings.
		/// </summary>
		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}



		/// <summary>
		/// Returns null when no Title is set.
		/// </summary>
		public override string ToString()
		{
			return Title;
		}

		static FieldsClass _fields;
		public new static FieldsClass Fields
		{
			get
			{
				if (_fields == null)
					_fields = new FieldsClass();
				return _fields;
			}
		}

		/// <summary>
		/// Operands for ID, Title and Inactive. StockLocation.FieldsClass builds one of these on a
		/// nested name for its Building reference.
		/// </summary>
		public class FieldsClass : BaseObject.FieldsClass
		{
			public FieldsClass() : base() { }
			public FieldsClass(string propertyName)
				: base(propertyName)
			{
			}

				public DevExpress.Data.Filtering.OperandProperty ID
				{
					get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName("ID")); }
				}

				public DevExpress.Data.Filtering.OperandProperty Title
				{
					get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName("Title")); }
				}

				public DevExpress.Data.Filtering.OperandProperty Inactive
				{
					get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName("Inactive")); }
				}

		}
	}
}
