/*
 * Stores a line item of a supplier commission claim in tblSupplierCommissionClaimItem; its Claim
 * reference pairs with SupplierCommissionClaim.Items through the shared association name.
 */
using DevExpress.Xpo;
using Expand.Attributes.Data;
using System;
using System.Drawing;
using System.Linq;

namespace Expand.Data.Objects
{
    [PersistentAttribute("tblSupplierCommissionClaimItem")]
    public class SupplierCommissionClaimItem : BaseObjectWithID
    {
        #region ' Constructors '

        public SupplierCommissionClaimItem(UnitOfWork Session) :
                base(Session)
        {
        }
        #endregion

        /// <summary>
        /// Setting Claim places the item in that claim's Items collection; the association name
        /// must stay identical on both ends.
        /// </summary>
        private SupplierCommissionClaim fClaim;

        /// <summary>
        /// Parent 'SupplierCommissionClaim' Objects ('tblSupplierCommissionClaim')
        /// </summary>
        [Association("SupplierCommissionClaim-Items")]
        public SupplierCommissionClaim Claim
        {
            get { return fClaim; }
            set { SetPropertyValue("Claim", ref fClaim, value); }
        }
    }
}
