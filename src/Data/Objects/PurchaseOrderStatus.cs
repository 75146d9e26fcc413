/*
 * Defines an XPO persistent record for a purchase order status, mapped to table
 * tblPurchaseOrderStatus, with inactive, default, closed and ordered flags and a title. Each
 * property setter goes through SetPropertyValue, so the owning session sees the change. The nested
 * FieldsClass builds criteria operands by property name. A single shared instance of it is exposed
 * through the static Fields property, and GetDefaultProperty reads from it.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System;
using System.ComponentModel.DataAnnotations;
using Expand.Attributes.Data;

namespace Expand.Data.Objects {
	/// <summary>
	/// The attributes name the Inactive and IsDefault properties as plain strings, so renaming
	/// either property means updating these strings too.
	/// </summary>
	[Persistent("tblPurchaseOrderStatus")]
	[ActiveFlagField("Inactive")]
	[DefaultField("IsDefault")]
	public class PurchaseOrderStatus : BaseObject
	{
		// Fields...
		private bool _inactive;
		[Indexed]
		public bool Inactive
		{
			get { return _inactive; }
			set { SetPropertyValue(nameof(Inactive), ref _inactive, value); }
		}
		/// <summary>
		/// Returns the same IsDefault operand that Fields exposes, for callers that build a
		/// criterion such as IsDefault = true.
		/// </summary>
		public static OperandProperty GetDefaultProperty()
		{
			return Fields.IsDefault;
		}
		private bool fIsDefault;
		public bool IsDefault
		{
			get
			{
				return fIsDefault;
			}
			set
			{
				SetPropertyValue<bool>(nameof(IsDefault), ref fIsDefault, value);
			}
		}
		private int fID;
		[DevExpress.Xpo.Key(true)]
		public int ID
		{
			get
			{
				return fID;
			}
			set
			{
				SetPropertyValue<int>(nameof(ID), ref fID, value);
			}
		}
		private bool fIsClosed;
		[Indexed]
		public bool IsClosed
		{
			get
			{
				return fIsClosed;
			}
			set
			{
				SetPropertyValue<bool>(nameof(IsClosed), ref fIsClosed, value);
			}
		}
		private bool fIsOrdered;
		[Indexed]
		public bool IsOrdered
		{
			get
			{
				return fIsOrdered;
			}
			set
			{
				SetPropertyValue<bool>(nameof(IsOrdered), ref fIsOrdered, value);
			}
		}
		private string fTitle;
		/// <summary>
		/// Title is stored in the column Name and capped at 50 characters, but criteria still refer
		/// to it by the property name Title.
		/// </summary>
		[Size(50)]
		[Persistent("Name")]
		[LookupColumn("Title")]
		[LookupDisplay]
		public string Title
		{
			get
			{
				return fTitle;
			}
			set
			{
				SetPropertyValue(nameof(Title), ref fTitle, value);
			}
		}
		public PurchaseOrderStatus(UnitOfWork Session) : base(Session) {
		}
		public override void AfterConstruction() {
			base.AfterConstruction();
		}
		public override String ToString() {
			return String.Empty;
		}
		public class FieldsClass : BaseObject.FieldsClass
		{
			public FieldsClass() { }
			public FieldsClass(string propertyName) : base(propertyName) { }
			public const string InactiveFieldName = "Inactive";
			public OperandProperty Inactive
			{
				get
				{
					return new OperandProperty(GetNestedName(InactiveFieldName));
				}
			}
			public const string IsDefaultFieldName = "IsDefault";
			public OperandProperty IsDefault
			{
				get
				{
					return new OperandProperty(GetNestedName(IsDefaultFieldName));
				}
			}
			public const string IDFieldName = "ID";
			public OperandProperty ID
			{
				get
				{
					return new OperandProperty(GetNestedName(IDFieldName));
				}
			}
			public const string IsClosedFieldName = "IsClosed";
			public OperandProperty IsClosed
			{
				get
				{
					return new OperandProperty(GetNestedName(IsClosedFieldName));
				}
			}
			public const string IsOrderedFieldName = "IsOrdered";
			public OperandProperty IsOrdered
			{
				get
				{
					return new OperandProperty(GetNestedName(IsOrderedFieldName));
				}
			}
			public const string TitleFieldName = "Title";
			public OperandProperty Title
			{
				get
				{
					return new OperandProperty(GetNestedName(TitleFieldName));
				}
			}
		}

		private static FieldsClass _fields;
		/// <summary>
		/// The new modifier hides BaseObject.Fields, so code typed as this class gets the operands
		/// declared here.
		/// </summary>
		public static new FieldsClass Fields
		{
			get
			{
				// Built on first read and reused afterwards.
				if(_fields == null)
					_fields = new FieldsClass();
				return _fields;
			}
		}
	}

}
