using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Expand.Data.Objects
{
    [NonPersistent]
    public abstract class BaseTaxableObjectWithID : BaseTaxableObject
    {
        public BaseTaxableObjectWithID(UnitOfWork Session) : base(Session) { }

        private int fID;
        static FieldsClass fFields;
        public new static FieldsClass Fields => fFields ?? (fFields = new FieldsClass());

        /// <summary>
        /// Key(true) makes XPO generate the value on first save.
        /// </summary>
        [Key(true)]
        public int ID
        {
            get => fID;
            set => SetPropertyValue(nameof(ID), ref fID, value);
        }


        /// <summary>
        /// Derives from BaseTaxableObject.FieldsClass, so criteria can use both TaxRate and ID.
        /// </summary>
        public class FieldsClass : BaseTaxableObject.FieldsClass
        {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }

            public const string IDFieldName = "ID";
            public OperandProperty ID => new OperandProperty(GetNestedName(IDFieldName));
        }
    }
}
