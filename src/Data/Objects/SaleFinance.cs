/*
 * Maps a stored finance-type lookup row onto an XPO object held by a UnitOfWork. The row has a
 * display title, a link to a SaleCategory and an inactive flag. Each setter goes through
 * SetPropertyValue so the session sees every change, and the shared Fields instance supplies typed
 * operands for criteria against these properties.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    /// <summary>
    /// Rows come from table tblSaleFinanceTypes, and the attribute names the Inactive property as
    /// the active flag for this type.
    /// </summary>
    [Persistent("tblSaleFinanceTypes")]
    [ActiveFlagField("Inactive")]
    public class SaleFinance : BaseObject
    {
        public SaleFinance(UnitOfWork Session) : base(Session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        /// <summary>
        /// Stored in the Name column but exposed as Title. It is also what ToString returns, so a
        /// row with no name prints as null.
        /// </summary>
        string _title;
        [Expand.Attributes.Data.LookupDisplay]
        [Persistent("Name")]
        [LookupColumn("Finance", DevExpress.Data.ColumnSortOrder.Ascending)]
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue("Title", ref _title, value); }
        }
        int _iD;
        [Key(true)]
        public int ID
        {
            get { return _iD; }
            set { SetPropertyValue("ID", ref _iD, value); }
        }
        /// <summary>
        /// Persisted through the TypeID column, which holds the reference to the related
        /// SaleCategory row.
        /// </summary>
        SaleCategory _saleCategory;
        [Persistent("TypeID")]
        public SaleCategory SaleCategory
        {
            get { return _saleCategory; }
            set { SetPropertyValue("SaleCategory", ref _saleCategory, value); }
        }
        bool _inactive;
        public bool Inactive
        {
            get
            {
                return _inactive;
            }
            set
            {
                SetPropertyValue<bool>(nameof(Inactive), ref _inactive, value);
            }
        }


        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// Created on the first read of Fields and reused after that. The new modifier hides
        /// BaseObject's Fields, so callers get this type's operands.
        /// </summary>
        private static FieldsClass _fields;
        public static new FieldsClass Fields
        {
            get
            {
                if (_fields == null)
                    _fields = new FieldsClass();
                return _fields;
            }
        }

        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass() : base() { }
            public FieldsClass(string propertyName) : base(propertyName) { }

            public OperandProperty Title { get { return new OperandProperty(GetNestedName(nameof(Title))); } }
            public OperandProperty ID { get { return new OperandProperty(GetNestedName(nameof(ID))); } }
            /// <summary>
            /// Returns SaleCategory's own FieldsClass built from this property's name, so criteria
            /// can address properties of the related category.
            /// </summary>
            public Expand.Data.Objects.SaleCategory.FieldsClass SaleCategory { get { return new Expand.Data.Objects.SaleCategory.FieldsClass(GetNestedName(nameof(SaleCategory))); } }
            public OperandProperty Inactive { get { return new OperandProperty(GetNestedName(nameof(Inactive))); } }
        }
    }
}
