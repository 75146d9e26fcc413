/*
 * Access-only permission group for DealerPaymentRun objects, coded SaleCommissionPaymentRun and
 * titled Sale Commission Payment Run.
 */
using Expand.Data.Objects;

namespace Expand.Security 
{
    public class DealerPaymentRunSecurityGroup:SecurityGroupTypedAccess<DealerPaymentRun>
    {
        public DealerPaymentRunSecurityGroup() 
		{ 
			Set("SaleCommissionPaymentRun", "Sale Commission Payment Run");
		}
	}
}
