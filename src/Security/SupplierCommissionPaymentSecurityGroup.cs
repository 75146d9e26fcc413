/*
 * Typed access group for SupplierCommissionPayment, with one extra item, PaymentPortal, created
 * lazily when first read.
 */
namespace Expand.Security {
    using Expand.Data.Objects;

    public class SupplierCommissionPaymentSecurityGroup : SecurityGroupTypedAccess<SupplierCommissionPayment> {
        /// <summary>
        /// This runs after the base constructor's own Set call with the type name.
        /// </summary>
        public SupplierCommissionPaymentSecurityGroup() {
            Set(nameof(SupplierCommissionPayment), "Supplier Commission Payment");
        }

        #region Fields
        SecurityItem fPaymentPortal;
        #endregion

        /// <summary>
        /// Only this getter creates the item; the field stays null until then.
        /// </summary>
        public SecurityItem PaymentPortal {
            get {
                if (fPaymentPortal == null)
                    InitItem(ref fPaymentPortal, "PaymentPortal", "Access to payment portal to allow reconciliation and management of Payments both from Supplier and to Dealers");
                return fPaymentPortal;
            }
        }
    }
}
