
/*
 * Declares dealer configuration permissions under the "Dealer" prefix and derives from
 * SecurityGroupBase typed with AdminConfigureAccountsSecurityGroup. LegacyInitItems creates five
 * items up front and exposes them through settable properties. P2PTerms instead follows the lazy
 * pattern.
 */
namespace Expand.Security {

	public class AdminConfigureDealerSecurityGroup : SecurityGroupBase<AdminConfigureAccountsSecurityGroup> {
		private SecurityItem fP2PTerms;
		private SecurityItem _geozones;
		private SecurityItem _status;
		private SecurityItem _category;
		private SecurityItem _manufacturers;
		private SecurityItem _bandCategory;

		/// <summary>
		/// P2PTerms is not created here; it exists only once its property has been read.
		/// </summary>
		internal override void LegacyInitItems() {
			this.InitItem<SecurityItem>(ref _manufacturers, "Manufacturers", "Manufacturers");
			this.InitItem<SecurityItem>(ref _category, "Category", "Dealer Categories");
			this.InitItem<SecurityItem>(ref _status, "Status", "Dealer Status");
			this.InitItem<SecurityItem>(ref _geozones, "Geozones", "Geozones");
			this.InitItem<SecurityItem>(ref _bandCategory, "BandCategory", "Band Category");
		}
		public SecurityItem Manufacturers {
			get {
				return _manufacturers;
			}
			set {
				_manufacturers = value;
			}
		}

		/// <summary>
		/// InitItem builds this item on the first read and later reads reuse it; unlike the other
		/// items in this group, it has no setter.
		/// </summary>
		public SecurityItem P2PTerms {
			get {
				if (fP2PTerms == null) {
					this.InitItem<SecurityItem>(ref fP2PTerms, "P2PTerms", "Description");
				}
				return fP2PTerms;
			}
		}

		public SecurityItem Category {
			get {
				return _category;
			}
			set {
				_category = value;
			}
		}

		public SecurityItem Status {
			get {
				return _status;
			}
			set {
				_status = value;
			}
		}

		public SecurityItem Geozones {
			get {
				return _geozones;
			}
			set {
				_geozones = value;
			}
		}

		public SecurityItem BandCategory {
			get {
				return _bandCategory;
			}
			set {
				_bandCategory = value;
			}
		}

		public override string CodePrefix() {
			return "Dealer";
		}

		public override string DisplayName() {
			return "Dealer";
		}
	}
}
