/*
 * Access and filter permissions for DealerRCTI objects, coded SaleCommissionRCTI.
 */
using Expand.Data.Objects;

namespace Expand.Security 
{
    public class DealerRCTISecurityGroup:SecurityGroupTypedAccessFilter<DealerRCTI>
    {
		public DealerRCTISecurityGroup() 
		{ 
			Set("SaleCommissionRCTI", "Sale Commission RCTI");
		}
	}
}
