using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Expand.Data.Objects
{
    [NonPersistent]
    public abstract class BaseObjectWithID : BaseObject
    {
        public BaseObjectWithID(UnitOfWork Session) : base(Session) { }

        private int fID;
        static FieldsClass fFields;
        /// <summary>
        /// Created on first read and then reused. `new` hides BaseObject.Fields, so this Fields
        /// also exposes ID.
        /// </summary>
        public new static FieldsClass Fields => fFields ?? (fFields = new FieldsClass());

        /// <summary>
        /// Key(true) lets XPO generate the value when the object is first saved.
        /// </summary>
        [Key(true)]
        public int ID
        {
            get => fID;
            set => SetPropertyValue(nameof(ID), ref fID, value);
        }


        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
            public const string IDFieldName = "ID";
            public OperandProperty ID => new OperandProperty(GetNestedName(IDFieldName));
        }
    }
}
