/*
 * Holds the single Accounts permission for viewing payment status; InitItem creates it on the
 * first read of ViewPaymentStatus, and later reads return the same item.
 */
namespace Expand.Security {

	public class AccountsSecurityGroup : SecurityGroupBase {

		private SecurityItem fViewPaymentStatus;


		public override string DisplayName() {
			return "Accounts";
		}

		public override string CodePrefix() {
			return "Accounts";
		}

		public SecurityItem ViewPaymentStatus {
			get {
				if (fViewPaymentStatus == null) {
					this.InitItem<SecurityItem>(ref fViewPaymentStatus, "ViewPaymentStatus", "Able to view payment status of Dealers and Sales");
				}
				return fViewPaymentStatus;
			}
		}

	}
}
