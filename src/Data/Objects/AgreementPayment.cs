/*
 * Stores payments that belong to an agreement, mapped with OwnTable inheritance so its own columns
 * sit in a separate table from Payment's. When Amount changes on a payment linked to an agreement,
 * OnChanged asks that agreement to run UpdatePaymentDetails.
 */
#region



using DevExpress.Xpo;

#endregion

namespace Expand.Data.Objects
{
    [MapInheritance(MapInheritanceType.OwnTable)]
    public class AgreementPayment : Payment {
        public AgreementPayment(UnitOfWork session) : base(session) { }
        private Agreement fAgreement;
        private AgreementPaymentType fCategory;

        protected override void OnChanged(string propertyName, object oldValue, object newValue) {
            base.OnChanged(propertyName, oldValue, newValue);
            // Base handling runs first. A payment with no Agreement skips the call, and changes to
            // any property other than Amount never trigger it.
            if (propertyName == "Amount" && Agreement != null) Agreement.UpdatePaymentDetails();
        }

        /// <summary>
        /// Stored in column AgreementID and linked to Agreement through the XPO association. The
        /// property name passed to SetPropertyValue comes from the Fields path rather than a
        /// literal.
        /// </summary>
        [PersistentAttribute("AgreementID"), Association]
        public Agreement Agreement {
            get {
                return fAgreement;
            }
            set {
                SetPropertyValue<Agreement>(Fields.Agreement.PropertyName, ref fAgreement, value);
            }
        }

        /// <summary>
        /// Indexed column TypeID holds the reference to the payment type.
        /// </summary>
        [Indexed, PersistentAttribute("TypeID")]
        public AgreementPaymentType Category {
            get {
                return fCategory;
            }
            set {
                SetPropertyValue<AgreementPaymentType>("Category", ref fCategory, value);
            }
        }

        #region Fields
        private static FieldsClass _Fields;
        public new static FieldsClass Fields {
            get {
                if (_Fields == null)
                    _Fields = new FieldsClass();
                return _Fields;
            }
        }
        public new class FieldsClass : Payment.FieldsClass {
            #region Constructors
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
            #endregion
            #region Properties

            public Agreement.FieldsClass Agreement {
                get {
                    return new Agreement.FieldsClass(GetNestedName("Agreement"));
                }
            }

            public AgreementPaymentType.FieldsClass Category {
                get {
                    return new AgreementPaymentType.FieldsClass(GetNestedName("Category"));
                }
            }
            #endregion
        }
        #endregion
    }
}
