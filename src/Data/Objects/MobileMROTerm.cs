/*
 * Persistent term row in tblMobMROTerms holding a title, a length in months and an Inactive flag
 * named to ActiveFlagField. Title is the lookup display, while Months supplies the ascending
 * lookup column captioned Month. GetSortField returns the property path for Months, and the static
 * Fields, created on first read, gives criteria operands for all four properties.
 */
namespace Expand.Data.Objects
{
    using Attributes.Data;
    using DevExpress.Data;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;

    [PersistentAttribute("tblMobMROTerms"), ActiveFlagField("Inactive")]
    public class MobileMROTerm : BaseObject
    {
        private int _iD;
        private string _title;
        private int _months;
        private bool _inactive;
        private static MobileMROTerm.FieldsClass _fields;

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
                return _title;
            }
            set
            {
                SetPropertyValue<string>(nameof(Title), ref _title, value);
            }
        }

        /// <summary>
        /// Months is a plain int with no range check here, so zero or negative values are stored as
        /// given.
        /// </summary>
        [LookupColumn("Month", ColumnSortOrder.Ascending, Width = 0)]
        public int Months
        {
            get
            {
                return _months;
            }
            set
            {
                SetPropertyValue<int>(nameof(Months), ref _months, value);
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

        public MobileMROTerm(UnitOfWork Session) : base(Session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Returns Title unchanged, null when unset.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// Reads PropertyName from a new root FieldsClass's Months operand, so ordering goes by
        /// month count rather than by title. For example, a 12-month term sorts before a 24-month
        /// one whatever their titles.
        /// </summary>
        public static string GetSortField()
        {
            return new MobileMROTerm.FieldsClass().Months.PropertyName;
        }

        public static MobileMROTerm.FieldsClass Fields
        {
            get
            {
                if (_fields == null) { _fields = new MobileMROTerm.FieldsClass(); }
                return _fields;
            }
        }

        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass() { }

            public FieldsClass(string propertyName) :
            base(propertyName) { }

            public OperandProperty ID
            {
                get
                {
                    return new OperandProperty(GetNestedName("ID"));
                }
            }


            public OperandProperty Title
            {
                get
                {
                    return new OperandProperty(GetNestedName("Title"));
                }
            }

            public OperandProperty Months
            {
                get
                {
                    return new OperandProperty(GetNestedName("Months"));
                }
            }


            public OperandProperty Inactive
            {
                get
                {
                    return new OperandProperty(GetNestedName("Inactive"));
                }
            }
        }
    }
}
