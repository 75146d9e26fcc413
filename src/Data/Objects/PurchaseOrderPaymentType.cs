/*
 * Defines a lookup record for purchase order payment types, persisted by XPO to
 * tblPurchaseOrderPaymentType. The class-level attributes name IsInactive as its active flag, with
 * true meaning inactive, and IsDefault as its default marker. Each setter takes its property name
 * from the shared static Fields instance, so the first assignment creates that instance.
 * PurchaseOrder holds a reference to this type and navigates it through the FieldsClass defined
 * here.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Attributes.Data;

using Expand.Data;

namespace Expand.Data.Objects
{
    /// <summary>
    /// Rows are stored in tblPurchaseOrderPaymentType.
    /// </summary>
    [Persistent("tblPurchaseOrderPaymentType")]
    [ActiveFlagField(nameof(IsInactive), ActiveFlagFieldAttribute.ValueWhenTrueEnum.Inactive)]
    [DefaultField(nameof(IsDefault))]
    public class PurchaseOrderPaymentType : BaseObject
    {
        public PurchaseOrderPaymentType(UnitOfWork Session) : base(Session) { }



        int fID;
        [Key(true)]
        public int ID
        {
            get => fID;
            // Key(true) lets XPO generate the ID when the record is saved.
            set => SetPropertyValue( Fields.ID.PropertyName, ref fID, value);
        }

        string fTitle;
        /// <summary>
        /// Title is limited to 100 characters and is marked as the lookup display text and lookup
        /// column.
        /// </summary>
        [Size(100), LookupDisplay, LookupColumn("Title")]
        public string Title
        {
            get => fTitle;
            set => SetPropertyValue( Fields.Title.PropertyName, ref fTitle, value);
        }

        bool fIsDefault;
        public bool IsDefault
        {
            get { return fIsDefault; }
            set { SetPropertyValue(Fields.IsDefault.PropertyName, ref fIsDefault, value); }
        }

        bool fIsInactive;
        public bool IsInactive
        {
            get { return fIsInactive; }
            set { SetPropertyValue(Fields.IsInactive.PropertyName, ref fIsInactive, value); }
        }

        static FieldsClass fFields;
        /// <summary>
        /// Created lazily on first access and shared by all instances. The setters above depend on
        /// it, so it exists by the time any property is assigned.
        /// </summary>
        public new static FieldsClass Fields
        {
            get
            {
                if (fFields == null)
                    fFields = new FieldsClass();
                return fFields;
            }
        }

        public new class FieldsClass : BaseObject.FieldsClass
        {
            public const string TitleFieldName = nameof(Title);
            public FieldsClass() { }
            /// <summary>
            /// Used by owning classes such as PurchaseOrder.FieldsClass to nest these operands
            /// under their reference property.
            /// </summary>
            public FieldsClass(string propertyName) : base(propertyName) { }


            public OperandProperty ID
            {
                get => new OperandProperty(GetNestedName(nameof(ID)));
            }

            public OperandProperty Title
            {
                get => new OperandProperty(GetNestedName(TitleFieldName));
            }

            public OperandProperty IsDefault
            {
                get => new OperandProperty(GetNestedName(nameof(IsDefault)));
            }

            public OperandProperty IsInactive
            {
                get => new OperandProperty(GetNestedName(nameof(IsInactive)));
            }
        }

    }

}
