/*
 * Declares the reconciliation permissions for service contracts, callplans and mobile.
 * LegacyInitItems creates all three items up front instead of on first read. The read-only
 * properties return the fields as they stand, so they stay null until LegacyInitItems has run.
 */
using Expand.Data.Objects;

namespace Expand.Security {

	public class AccessAccountReconciliationSecurityGroup : SecurityGroupBase {
		private SecurityItem fCallplanReconciliation;
		private SecurityItem fServiceContractReconciliation;
		private SecurityItem fMobileReconciliation;

		internal override void LegacyInitItems() {
			this.InitItem<SecurityItem>(ref fServiceContractReconciliation, "ServiceContractReconciliation", "View/Modify/Create/Delete Service Contract Reconciliations", "");
			this.InitItem<SecurityItem>(ref fCallplanReconciliation, "CallplanReconciliation", "View/Modify/Create/Delete Callplan Reconciliations", "");
			this.InitItem<SecurityItem>(ref fMobileReconciliation, "MobileReconciliation", "View/Modify/Create/Delete Mobile Reconciliations", "");

			// The inherited codes are set to "View" only after all three InitItem calls, because
			// those calls fill the fields through ref and the items are used here.
			fServiceContractReconciliation.SetInheritedCode("View");
			fCallplanReconciliation.SetInheritedCode("View");
			fMobileReconciliation.SetInheritedCode("View");
		}
		public SecurityItem CallplanReconciliation {
			get {
				return fCallplanReconciliation;
			}
		}
		public SecurityItem ServiceContractReconciliation {
			get {
				return fServiceContractReconciliation;
			}
		}
		public SecurityItem MobileReconciliation {
			get {
				return fMobileReconciliation;
			}
		}

		public override string CodePrefix() {
			return "Reconciliation";
		}

		public override string DisplayName() {
			return "Reconciliations";
		}
	}
}
