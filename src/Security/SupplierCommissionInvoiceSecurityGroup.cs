/*
 * Typed access group for SupplierCommissionInvoice; its constructor calls Set again after the base
 * constructor, passing the code and a spaced caption.
 */
namespace Expand.Security {
    using Expand.Data.Objects;

    public class SupplierCommissionInvoiceSecurityGroup : SecurityGroupTypedAccess<SupplierCommissionInvoice> {
        public SupplierCommissionInvoiceSecurityGroup() {
            Set(nameof(SupplierCommissionInvoice), "Supplier Commission Invoice");
        }
    }
}
