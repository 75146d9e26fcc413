/*
 * Models a call plan as a kind of Agreement, stored with OwnTable inheritance. New call plans
 * default their category to CallPlan. While the object is ready, setters keep related values in
 * step: assigning a vendor service updates IsMigrated, and assigning a sale copies that sale's
 * client or clears it. SaleId and OrderNumber expose values of the linked sale, and read-only
 * state follows the sale when there is one.
 */
#region

using DevExpress.Data.Filtering;
using DevExpress.Xpo;

#endregion

namespace Expand.Data.Objects
{
    [MapInheritance(MapInheritanceType.OwnTable)]
    public class CallPlan : Agreement {
        public CallPlan(UnitOfWork session) : base(session) { }
        private bool fIsMigrated;
        private VendorService fVendorService;
        private static FieldsClass fFields;

        protected override void OnChanged(string propertyName, object oldValue, object newValue) {
            base.OnChanged(propertyName, oldValue, newValue);
        }

        public override void AfterConstruction() {
            base.AfterConstruction();
            // AfterConstruction runs for newly created objects, not ones loaded from the database,
            // so only new call plans get this default.
            Category = AgreementCategoryEnum.CallPlan;
        }

        public VendorService VendorService {
            get {
                return fVendorService;
            }
            set {
                SetPropertyValue<VendorService>("VendorService", ref fVendorService, value);
                // Only when ready: any vendor service sets IsMigrated to true and null sets it to
                // false, overwriting a value assigned directly.
                if (IsReady())
                    IsMigrated = VendorService != null;
            }
        }

        /// <summary>
        /// Delayed loading fetches the sale only when it is read. The reference is stored in column
        /// SaleID.
        /// </summary>
        [PersistentAttribute("SaleID"), Association("Sale-Callplan"), Delayed]
        public Sale Sale {
            get {
                return GetDelayedPropertyValue<Sale>(Fields.Sale);
            }
            set {
                SetDelayedPropertyValue<Sale>(Fields.Sale, value);
                // Reads Sale back after storing it, so Client takes that sale's Client, or null
                // when the sale was cleared. Objects that are not ready keep their Client.
                if (IsReady())
                    if (Sale == null)
                        Client = null;
                    else
                        Client = Sale.Client;
            }
        }

        /// <summary>
        /// The alias lets criteria on SaleId compare the sale's ID. The getter reads through
        /// GetRawId with null as the fallback.
        /// </summary>
        [PersistentAlias("Sale.ID")]
        public int? SaleId {
            get {
                return GetRawId<int?>(Fields.Sale, null);
            }
            set {
                // Assignments are ignored while not ready. Otherwise the value is looked up as a
                // Sale key in this object's Session, and going through Sale also resets Client.
                if (IsReady())
                    if (value != null)
                        Sale = Session.GetObjectByKey<Sale>(value.Value);
                    else
                        Sale = null;
            }
        }

        public bool IsMigrated {
            get {
                return fIsMigrated;
            }
            set {
                SetPropertyValue<bool>("IsMigrated", ref fIsMigrated, value);
            }
        }

        /// <summary>
        /// With a sale linked, the sale's answer is returned and the base rule is not consulted, so
        /// a plan under an editable sale is editable even if the base check would say otherwise.
        /// </summary>
        public override bool IsReadOnly() {
            if (Sale != null)
                return Sale.IsReadOnly();
            return base.IsReadOnly();
        }

        [PersistentAlias("Sale.OrderNumber")]
        public string OrderNumber {
            get {
                if (Sale != null)
                    return Sale.OrderNumber;
                // Returns an empty string, not null, when no sale is linked.
                return "";
            }
        }

        #region Fields
        public new static FieldsClass Fields {
            get {
                if (fFields == null)
                    fFields = new FieldsClass();
                return fFields;
            }
        }
        public new class FieldsClass : Agreement.FieldsClass {
            public const string VendorServiceFieldName = "VendorService";

            /// <summary>
            /// IsUpgraded refers to the IsMigrated property in CallPlan.
            /// </summary>
            public const string IsUpgradedFieldName = "IsMigrated";

            public const string SaleFieldName = "Sale";

            public const string SaleIdFieldName = "SaleId";

            public const string OrderNumberFieldName = "OrderNumber";

            public FieldsClass() {
            }

            public FieldsClass(string propertyName) : base(propertyName) {
            }

            public VendorService.FieldsClass VendorService {
                get {
                    return new VendorService.FieldsClass(GetNestedName(VendorServiceFieldName));
                }
            }

            public OperandProperty IsUpgraded {
                get {
                    return new OperandProperty(GetNestedName(IsUpgradedFieldName));
                }
            }

            public Sale.FieldsClass Sale {
                get {
                    return new Sale.FieldsClass(GetNestedName(SaleFieldName));
                }
            }

            public OperandProperty SaleId {
                get {
                    return new OperandProperty(GetNestedName(SaleIdFieldName));
                }
            }

            public OperandProperty OrderNumber {
                get {
                    return new OperandProperty(GetNestedName(OrderNumberFieldName));
                }
            }
        }
        #endregion
    }
}
