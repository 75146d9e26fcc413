/*
 * Represents a payment-status lookup row with a title, description, display order, default marker
 * and inactive flag, persisted through XPO in a UnitOfWork. Each setter writes through
 * SetPropertyValue under its nameof name. The nested FieldsClass uses string constants that match
 * those names, so criteria built from Fields refer to the same properties.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Attributes.Data;
using System.ComponentModel;

namespace Expand.Data.Objects
{
    /// <summary>
    /// The class attributes name Title as the default property, Inactive as the active flag,
    /// IsDefault as the default marker and Order as the ascending sort key. Renaming any of these
    /// properties means these strings must change too.
    /// </summary>
    [Persistent("tblSalePaymentStatus")]
    [DefaultProperty("Title")]
    [ActiveFlagField("Inactive")]
    [DefaultField("IsDefault")]
    [SortField("Order", SortDirection.Ascending)]
    public class SalePaymentStatus : BaseObject
    {
        /// <summary>
        /// Backing fields are written only through the property setters, so XPO tracks every
        /// change.
        /// </summary>
        private bool fIsDefault;
        private bool fInactive;
        private int fOrder;
        private string fDescription;
        private string fTitle;
        private int fID;

        public SalePaymentStatus(UnitOfWork session) : base(session) { }

        [Key(true)]
        public int ID
        {
            get => fID;
            set => SetPropertyValue(nameof(ID), ref fID, value);
        }
        public bool IsDefault
        {
            get => fIsDefault;
            set => SetPropertyValue(nameof(IsDefault), ref fIsDefault, value);
        }
        public bool Inactive
        {
            get => fInactive;
            set => SetPropertyValue(nameof(Inactive), ref fInactive, value);
        }
        /// <summary>
        /// Limited to 100 characters in storage by Size, while Description below allows 255.
        /// </summary>
        [Size(100)]
        [LookupDisplay]
        [LookupColumn("Title")]
        public string Title
        {
            get => fTitle;
            set => SetPropertyValue(nameof(Title), ref fTitle, value);
        }
        [Size(255)]
        [LookupColumn("Description")]
        public string Description
        {
            get => fDescription;
            set => SetPropertyValue(nameof(Description), ref fDescription, value);
        }
        public int Order
        {
            get => fOrder;
            set => SetPropertyValue(nameof(Order), ref fOrder, value);
        }

        /// <summary>
        /// Created on the first access of Fields and then shared by every caller.
        /// </summary>
        private static FieldsClass fFields;
        public static new FieldsClass Fields
        {
            get
            {
                if (fFields == null)
                    fFields = new FieldsClass();
                return fFields;
            }
        }
        public class FieldsClass : BaseObject.FieldsClass
        {
            /// <summary>
            /// These constants must equal the public property names exactly. If one does not match,
            /// the operand below names a property XPO does not know.
            /// </summary>
            public const string IDFieldName = "ID";
            public const string IsDefaultFieldName = "IsDefault";
            public const string InactiveFieldName = "Inactive";
            public const string TitleFieldName = "Title";
            public const string DescriptionFieldName = "Description";
            public const string OrderFieldName = "Order";

            public FieldsClass() : base() { }
            public FieldsClass(string propertyName) : base(propertyName) { }

            public OperandProperty ID { get => new OperandProperty(GetNestedName(IDFieldName)); }
            public OperandProperty IsDefault { get => new OperandProperty(GetNestedName(IsDefaultFieldName)); }
            public OperandProperty Inactive { get => new OperandProperty(GetNestedName(InactiveFieldName)); }
            public OperandProperty Title { get => new OperandProperty(GetNestedName(TitleFieldName)); }
            public OperandProperty Description { get => new OperandProperty(GetNestedName(DescriptionFieldName)); }
            public OperandProperty Order { get => new OperandProperty(GetNestedName(OrderFieldName)); }
        }
    }
}
