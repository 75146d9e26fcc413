/*
 * Typed access-and-filter group for SaleCommission records, captioned Sale Commission.
 */
namespace Expand.Security {
    using Expand.Data.Objects;


    public class SaleCommissionSecurityGroup : SecurityGroupTypedAccessFilter<SaleCommission> {
        public SaleCommissionSecurityGroup() {
            Set(nameof(SaleCommission), "Sale Commission");
        }
    }
}
