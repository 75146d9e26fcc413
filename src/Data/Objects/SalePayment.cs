/*
 * Stores payments tied to a sale, mapped with OwnTable inheritance from Payment. Sale is the
 * reference end of an XPO association. Category is an indexed reference stored in column TypeID.
 * OnChanged and OnDeleting only pass through to Payment.
 */
#region



using DevExpress.Xpo;

#endregion

namespace Expand.Data.Objects
{
    [MapInheritance(MapInheritanceType.OwnTable)]
    public class SalePayment : Payment {
        private Sale fSale;
        private SalePaymentType fCategory;

        protected override void OnChanged(string propertyName, object oldValue, object newValue) {
            base.OnChanged(propertyName, oldValue, newValue);
        }

        public SalePayment(UnitOfWork session) : base(session) { }
        protected override void OnDeleting() {
            base.OnDeleting();
        }

        /// <summary>
        /// Without a Persistent attribute, the column takes XPO's default name for this reference.
        /// </summary>
        [Association]
        public Sale Sale {
            get {
                return fSale;
            }
            set {
                SetPropertyValue<Sale>("Sale", ref fSale, value);
            }
        }

        [Indexed, PersistentAttribute("TypeID")]
        public SalePaymentType Category {
            get {
                return fCategory;
            }
            set {
                SetPropertyValue<SalePaymentType>("Category", ref fCategory, value);
            }
        }

        #region Fields
        private static FieldsClass _Fields;
        /// <summary>
        /// Hides Payment.Fields with this type's FieldsClass, created once on first access.
        /// </summary>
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

            /// <summary>
            /// Returns Sale's FieldsClass nested under "Sale", so criteria can reach the sale's own
            /// fields.
            /// </summary>
            public Sale.FieldsClass Sale {
                get {
                    return new Sale.FieldsClass(GetNestedName("Sale"));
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
