/*
 * Defines payment types stored together in tblAgreementPaymentType. The base PaymentType carries a
 * title, description and inactive flag. AgreementPaymentType adds an installment flag and a
 * default percent, and SalePaymentType adds nothing. Both subclasses map to the parent table and
 * name Inactive as their active-flag field. Each class exposes a lazily created static FieldsClass
 * for building criteria.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;

using System.ComponentModel;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.BaseImpl;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    /// <summary>
    /// ParentTable mapping stores these rows in tblAgreementPaymentType alongside the other payment
    /// types.
    /// </summary>
    [MapInheritance(MapInheritanceType.ParentTable)]
    [ActiveFlagField("Inactive")]
    public class AgreementPaymentType : PaymentType
    {
        public AgreementPaymentType(UnitOfWork Session)
            : base(Session)
        {
        }

        public bool IsInstallment
        {
            get { return fIsInstallment; }
            set { SetPropertyValue<bool>("IsInstallment", ref fIsInstallment, value); }
        }

        /// <summary>
        /// Persisted like the other properties, but FieldsClass offers no operand for it, so
        /// criteria must name it as a string.
        /// </summary>
        public decimal DefaultPercent
        {
            get { return _defaultPercent; }
            set { SetPropertyValue<decimal>("DefaultPercent", ref _defaultPercent, value); }
        }

        bool fIsInstallment;
        decimal _defaultPercent;

        #region Property Fields Persistent accessors...

        /// <summary>
        /// Extends the base type's operands with IsInstallment. Title, Description, ID and Inactive
        /// are inherited from PaymentType.FieldsClass.
        /// </summary>
        public new class FieldsClass : PaymentType.FieldsClass
        {
            public const string IsInstallmentFieldName = "IsInstallment";

            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
            public OperandProperty IsInstallment
            {
                get { return new OperandProperty(GetNestedName(IsInstallmentFieldName)); }
            }
        }

        static FieldsClass _Fields;

        public new static FieldsClass Fields
        {
            get
            {
                if (_Fields == null) { _Fields = new FieldsClass(); }

                return _Fields;
            }
        }

        #endregion
    }

    [MapInheritance(MapInheritanceType.ParentTable)]
    [ActiveFlagField("Inactive")]
    public class SalePaymentType : PaymentType
    {
        /// <summary>
        /// Adds no members of its own and exists as a separate type stored in the parent table.
        /// </summary>
        public SalePaymentType(UnitOfWork Session)
            : base(Session)
        {
        }
    }

    [PersistentAttribute("tblAgreementPaymentType")]
    public class PaymentType : BaseObject
    {
        public PaymentType(UnitOfWork Session)
            : base(Session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        public override string ToString()
        {
            return string.Empty;
        }

        /// <summary>
        /// Limited to 255 characters. In lookups it is the second column, 250 wide.
        /// </summary>
        [Size(255), LookupColumn("Description", Width = 250, Order = 2)]
        public string Description
        {
            get { return fDescription; }
            set { SetPropertyValue<string>("Description", ref fDescription, value); }
        }

        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>("ID", ref fID, value); }
        }

        /// <summary>
        /// Limited to 50 characters. It is the lookup's display value and its first column, 100
        /// wide.
        /// </summary>
        [Size(50), LookupDisplay, LookupColumn("Title", Width = 100, Order = 1)]
        public string Title
        {
            get { return fTitle; }
            set { SetPropertyValue<string>("Title", ref fTitle, value); }
        }

        bool _inactive;

        /// <summary>
        /// The subclasses' ActiveFlagField attributes refer to this property by the name
        /// "Inactive", so renaming it also requires changing those attributes.
        /// </summary>
        public bool Inactive
        {
            get { return _inactive; }
            set { SetPropertyValue("Inactive", ref _inactive, value); }
        }

        string fDescription;
        int fID;
        string fTitle;

        #region Property Fields Persistent accessors...

        public new class FieldsClass : BaseObject.FieldsClass
        {
            public const string DescriptionFieldName = "Description";
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
            public OperandProperty Description
            {
                get { return new OperandProperty(GetNestedName(DescriptionFieldName)); }
            }
            public const string IDFieldName = "ID";
            public OperandProperty ID
            {
                get { return new OperandProperty(GetNestedName(IDFieldName)); }
            }
            public const string TitleFieldName = "Title";
            public OperandProperty Title
            {
                get { return new OperandProperty(GetNestedName(TitleFieldName)); }
            }
            public const string InactiveFieldName = "Inactive";
            public OperandProperty Inactive
            {
                get { return new OperandProperty(GetNestedName(InactiveFieldName)); }
            }
        }

        static FieldsClass _fields;

        /// <summary>
        /// Created on first access and then reused. The subclasses hide it with their own Fields so
        /// each returns its own FieldsClass type.
        /// </summary>
        public new static FieldsClass Fields
        {
            get
            {
                if (_fields == null)
                    _fields = new FieldsClass();
                return _fields;
            }
        }

        #endregion
    }
}
