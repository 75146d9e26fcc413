/*
 * Access and filter permissions for DealerPayment objects, coded DealerPayment and titled Dealer
 * Payment. It adds a ShowHelds item that the getter creates on first read while the field is null.
 */
using Expand.Data.Objects;

namespace Expand.Security 
{
    public class DealerPaymentSecurityGroup:SecurityGroupTypedAccessFilter<DealerPayment>
    {
        #region fields 
        private	SecurityItem fShowHelds;    
        #endregion
		public DealerPaymentSecurityGroup() 
		{ 
			Set("DealerPayment", "Dealer Payment");
		}
        #region properties 
        public SecurityItem ShowHelds 
        {
            get
            {
                if (fShowHelds == null)
                    InitItem(ref fShowHelds, "ShowHelds", "Show Helds");
                return fShowHelds;
            }
        }
		#endregion 
	}
}
