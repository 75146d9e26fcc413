/*
 * Access and filter permissions for Dealer objects, coded and titled Dealer through the
 * constructor's Set call. It adds one item, ModifyDealerBandAssignments, which the getter creates
 * on first read while its field is null.
 */
using Expand.Data.Objects;

namespace Expand.Security
{
    public class DealerSecurityGroup : SecurityGroupTypedAccessFilter<Dealer>
    {
        #region fields 
        private SecurityItem fModifyDealerBandAssignments;        
        #endregion

        public DealerSecurityGroup()
        {
            Set("Dealer", "Dealer");
        }

        #region properties 
        public SecurityItem ModifyDealerBandAssignments
        {
            get
            {
                if (fModifyDealerBandAssignments == null)
                    InitItem(ref fModifyDealerBandAssignments, "ModifyDealerBandAssignments", "Modify Dealer Band Assignments");
                return fModifyDealerBandAssignments;
            }
        }
        #endregion  
    }
}
