/*
 * Persists one dealer's commission on a sale as an XPO object mapped to tblSaleDealerCommission.
 * It holds the dealer, a percent, the assigned commission amount and a link to a
 * VendorServiceCommission, and every setter goes through SetPropertyValue so the session sees each
 * change.
 */
using System;

using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
	using DevExpress.Data.Filtering;
	using DevExpress.Xpo;
	using DevExpress.Xpo.DB.Helpers;

	[Persistent("tblSaleDealerCommission")]
	public partial class SaleDealerCommission : BaseObject
	{
		#region Base Template (XAF Object)

		public SaleDealerCommission(UnitOfWork session) : base(session) { }

		#endregion

		#region ID (IDENTITY, PRIMARY KEY)

		int fID;
		[Key(true)]
		public Int32 ID
		{
			get { return fID; }
			set { SetPropertyValue("ID", ref fID, value); }
		}

		#endregion

		#region Dealer

		Dealer fDealer;

		public Dealer Dealer
		{
			get { return fDealer; }
			set { SetPropertyValue("Dealer", ref fDealer, value); }
		}

		#endregion

		#region Percent

		decimal fPercent;

		public decimal Percent
		{
			get { return fPercent; }
			set { SetPropertyValue("Percent", ref fPercent, value); }
		}

		#endregion

		#region VendorServiceCommission

		VendorServiceCommission fVendorServiceCommission;

		/// <summary>
		/// The association name must match the one on the VendorServiceCommission side for XPO to
		/// pair the two ends of this relationship.
		/// </summary>
		[Association("SaleDealerCommissionVendorServiceCommission")]
		public VendorServiceCommission VendorServiceCommission
		{
			get { return fVendorServiceCommission; }
			set { SetPropertyValue("VendorServiceCommission", ref fVendorServiceCommission, value); }
		}

		#endregion

		#region CommissionAssigned

		decimal fCommissionAssigned;

		public decimal CommissionAssigned
		{
			get { return fCommissionAssigned; }
			set { SetPropertyValue("CommissionAssigned", ref fCommissionAssigned, value); }
		}

		#endregion
	}
}
