/*
 * Persistent rate row in tblMobMRORates with a title, an Inactive flag and a decimal amount. The
 * amount is exposed as AmountInc but stored in column Amount, so criteria and sorting use the
 * property name while SQL sees the column. GetSortField returns the property path for AmountInc,
 * and the lazily built static Fields supplies criteria operands.
 */
namespace Expand.Data.Objects
{
    using Attributes.Data;
    using DevExpress.Data;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;

    [PersistentAttribute("tblMobMRORates"), ActiveFlagField("Inactive")]
    public class MobileMRORate : BaseObject
    {
        private int _iD;
        private string fTitle;
        private bool _inactive;
        private decimal fAmount;
        private static MobileMRORate.FieldsClass _fields;

        [Key(true)]
        public int ID
        {
            get
            {
                return _iD;
            }

            set
            {
                SetPropertyValue<int>("ID", ref _iD, value);
            }
        }

        [LookupDisplay]
        [LookupColumn("Title", ColumnSortOrder.None)]
        public string Title
        {
            get
            {
                return fTitle;
            }
            set
            {
                SetPropertyValue<string>(nameof(Title), ref fTitle, value);
            }
        }

        public bool Inactive
        {
            get
            {
                return _inactive;
            }
            set
            {
                SetPropertyValue<bool>("Inactive", ref _inactive, value);
            }
        }

        /// <summary>
        /// PersistentAttribute maps this property to column Amount. The lookup column is captioned
        /// Rate, sorted ascending and given Width = 0.
        /// </summary>
        [PersistentAttribute("Amount"), LookupColumn("Rate", DevExpress.Data.ColumnSortOrder.Ascending, Width = 0)]
        public decimal AmountInc
        {
            get
            {
                return fAmount;
            }
            set
            {
                SetPropertyValue<decimal>(nameof(AmountInc), ref fAmount, value);
            }
        }
        public MobileMRORate(UnitOfWork Session) : base(Session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// Builds a fresh root FieldsClass instead of using Fields and reads PropertyName from its
        /// AmountInc operand. That name comes from the property name AmountInc, not the column name
        /// Amount.
        /// </summary>
        public static string GetSortField()
        {
            return new MobileMRORate.FieldsClass().AmountInc.PropertyName;
        }

        public static MobileMRORate.FieldsClass Fields
        {
            get
            {
                if (_fields == null) { _fields = new MobileMRORate.FieldsClass(); }
                return _fields;
            }
        }

        /// <summary>
        /// The const names can be used in attributes and switch cases as compile-time strings.
        /// Inactive has no constant and uses a literal.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            public const string IDFieldName = "ID";
            public const string TitleFieldName = "Title";

            public FieldsClass() { }

            public FieldsClass(string propertyName) :
            base(propertyName) { }

            public OperandProperty ID
            {
                get
                {
                    return new OperandProperty(GetNestedName(IDFieldName));
                }
            }


            public OperandProperty Inactive
            {
                get
                {
                    return new OperandProperty(GetNestedName("Inactive"));
                }
            }

            public OperandProperty Title
            {
                get
                {
                    return new OperandProperty(GetNestedName(TitleFieldName));
                }
            }
            public const string AmountIncFieldName = "AmountInc";
            public OperandProperty AmountInc
            {
                get
                {
                    return new OperandProperty(GetNestedName(AmountIncFieldName));
                }
            }
        }
    }
}
