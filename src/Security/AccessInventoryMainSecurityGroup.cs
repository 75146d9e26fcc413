/*
 * Holds inventory permissions under the "Inventory" prefix; InitGroup creates the Stock subgroup
 * on first read, and later reads reuse that instance.
 */
using Expand.Data.Objects;

namespace Expand.Security {

	public class AccessInventoryMainSecurityGroup : SecurityGroupBase {
		private AccessSecurityGroup fStock;

		public override string CodePrefix() {
			return "Inventory";
		}

		public override string DisplayName() {
			return "Inventory";
		}

		public AccessSecurityGroup Stock {
			get {
				if (fStock == null) {
					this.InitGroup<AccessSecurityGroup>(ref fStock);
				}
				return fStock;
			}
		}
	}
}
