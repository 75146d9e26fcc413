
/*
 * Declares the announcement category permission, which LegacyInitItems creates up front; the
 * Category property returns null before that call and can be replaced through its setter.
 */
namespace Expand.Security {

	public class AdminConfigureAnnouncementSecurityGroup : SecurityGroupBase {
		private SecurityItem _category;

		internal override void LegacyInitItems() {
			this.InitItem<SecurityItem>(ref _category, "Category", "Categories");

		}

		public SecurityItem Category {
			get {
				return _category;
			}
			set {
				_category = value;
			}
		}

		public override string CodePrefix() {
			return "Announcement";
		}

		public override string DisplayName() {
			return "Announcement";
		}

	}
}
