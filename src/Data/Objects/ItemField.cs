/*
 * Defines a field type, stored in tblTaskItemType, that ItemValue records point to for their title
 * and value type. Its preset values are kept as JSON text in ValuesData. Values parses that text
 * into an ItemFieldValueCollection tied back to this object, and every edit of that collection
 * writes fresh JSON into ValuesData. FieldsClass supplies criteria operands for querying these
 * properties. When IsObsolete is true, the ActiveFlagField attribute treats the record as
 * inactive.
 */
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.Xpo;
using Expand.Attributes.Data;
using Expand.Extensions;
namespace Expand.Data.Objects
{
	[PersistentAttribute("tblTaskItemType")]
	[ActiveFlagField("IsObsolete", ActiveFlagFieldAttribute.ValueWhenTrueEnum.Inactive)]
	public class ItemField : BaseObject
	{
        /// <summary>
        /// Shared criteria helper, created on the first read of Fields and reused by every later
        /// caller.
        /// </summary>
        private static FieldsClass _Fields;
		private int _iD;
		private bool _isObsolete;
		private ItemValue.ItemValueLinkTypeEnum _linkType;
		private string _title;
		private ItemFieldValueCollection _values;
		private string _valuesData;
		private ValueTypeEnum _valueType;
		public ItemField(UnitOfWork Session) : base(Session)
		{
		}
        /// <summary>
        /// Hides the BaseObject version so that ItemField.Fields returns operands for this class's
        /// properties.
        /// </summary>
        public static new FieldsClass Fields
        {
            get
            {
                if (_Fields == null)
                {
                    _Fields = new FieldsClass();
                }
                return _Fields;
            }
        }

		[KeyAttribute(true)]
		public int ID
		{
			get
			{
				return _iD;
			}
			set
			{
				SetPropertyValue<int>(nameof(ID), ref _iD, value);
			}
		}
		public bool IsObsolete
		{
			get
			{
				return _isObsolete;
			}
			set
			{
				SetPropertyValue<bool>(nameof(IsObsolete), ref _isObsolete, value);
			}
		}
		public ItemValue.ItemValueLinkTypeEnum LinkType
		{
			get
			{
				return _linkType;
			}
			set
			{
				SetPropertyValue<ItemValue.ItemValueLinkTypeEnum>(nameof(LinkType), ref _linkType, value);
			}
		}
		/// <summary>
		/// Title is the text shown for this record in lookups and is the only lookup column. It is
		/// capped at 200 characters in storage.
		/// </summary>
		[LookupDisplay]
		[LookupColumn(nameof(Title), Order = 0)]
		[SizeAttribute(200)]
		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				SetPropertyValue<string>(nameof(Title), ref _title, value);
			}
		}
		/// <summary>
		/// Built from ValuesData on the first read and then cached. Because the collection holds
		/// this object as its owner, adding, removing or editing an entry sets ValuesData, which
		/// marks the record as changed.
		/// </summary>
		public ItemFieldValueCollection Values
		{
			get
			{
				if (_values == null)
				{
					_values = ItemFieldValueCollection.FromJson(this, ValuesData);
				}
				return _values;
			}
		}
		/// <summary>
		/// JSON array of the preset strings written by ItemFieldValueCollection.ToJson. It is
		/// unlimited in size because the list has no length bound.
		/// </summary>
		[SizeAttribute(SizeAttribute.Unlimited)]
		public string ValuesData
		{
			get
			{
				return _valuesData;
			}
			set
			{
				SetPropertyValue(nameof(ValuesData), ref _valuesData, value);
			}
		}
		public ValueTypeEnum ValueType
		{
			get
			{
				return _valueType;
			}
			set
			{
				SetPropertyValue<ValueTypeEnum>(nameof(ValueType), ref _valueType, value);
			}
		}

		/// <summary>
		/// Each member wraps a property name in an OperandProperty through GetNestedName, so a path
		/// set by the string constructor is carried into the criteria.
		/// </summary>
		public new class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public new OperandProperty ID => new OperandProperty(GetNestedName(nameof(ID)));

            public new OperandProperty IsObsolete => new OperandProperty(GetNestedName(nameof(IsObsolete)));

            public new OperandProperty LinkType => new OperandProperty(GetNestedName(nameof(LinkType)));

            public new OperandProperty Title => new OperandProperty(GetNestedName(nameof(Title)));

            public new OperandProperty Values => new OperandProperty(GetNestedName(nameof(Values)));

            public new OperandProperty ValuesData => new OperandProperty(GetNestedName(nameof(ValuesData)));

            public new OperandProperty ValueType => new OperandProperty(GetNestedName(nameof(ValueType)));
        }

		/// <summary>
		/// Stored as the enum's integer value, so reordering or inserting members changes the
		/// meaning of rows already saved. ItemValue reads this through its own ValueType to decide
		/// how to treat its Value text.
		/// </summary>
		public enum ValueTypeEnum
		{
			NoValue,
			PresetValue,
			TextValueWithPreset,
			BooleanValue,
			DateValue,
			NumberValue,
			DateTimeValue,
			TextValue
		}
	}
}
