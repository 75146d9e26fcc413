/*
 * Stores payments against a mobile contract in the same table as Payment, adding a link to the
 * contract and a payment category.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;

using System.ComponentModel;
using DevExpress.Persistent.Base;
using DevExpress.Persistent.BaseImpl;

namespace Expand.Data.Objects
{
    /// <summary>
    /// ParentTable mapping keeps these rows in Payment's tblAgreementPayment table, with only the
    /// extra columns added there.
    /// </summary>
    [MapInheritance(MapInheritanceType.ParentTable)]
    public class MobileContractPayment : Payment
    {
        public MobileContractPayment(UnitOfWork Session)
            : base(Session)
        {
        }

        [Association]
        public MobileContract MobileContract
        {
            get { return fMobileContract; }
            set { SetPropertyValue<MobileContract>("MobileContract", ref fMobileContract, value); }
        }

        /// <summary>
        /// Category is stored in the TypeID column and indexed for lookups by type.
        /// </summary>
        [PersistentAttribute("TypeID")]
        [Indexed]
        public MobileContractPaymentType Category
        {
            get { return fCategory; }
            set { SetPropertyValue<MobileContractPaymentType>("Category", ref fCategory, value); }
        }

        MobileContract fMobileContract;
        MobileContractPaymentType fCategory;

        #region Property Fields Persistent accessors...

        public new class FieldsClass : Payment.FieldsClass
        {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }

            public MobileContract.FieldsClass MobileContract
            {
                get { return new MobileContract.FieldsClass(GetNestedName("MobileContract")); }
            }

            /// <summary>
            /// The new modifier replaces Payment.FieldsClass.Category, so criteria built from this
            /// class navigate into MobileContractPaymentType's fields.
            /// </summary>
            public new MobileContractPaymentType.FieldsClass Category
            {
                get { return new MobileContractPaymentType.FieldsClass(GetNestedName("Category")); }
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
}
