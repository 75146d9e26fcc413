
/*
 * Declares the client configuration permissions under the "Client" prefix: sector, industry,
 * account status, products, product groups and interest levels. LegacyInitItems creates every item
 * up front, and each is exposed through a property whose setter overwrites the field directly.
 */
namespace Expand.Security {

	public class AdminConfigureClientSecurityGroup : SecurityGroupBase {
		private SecurityItem _interestLevels;
		private SecurityItem _productGroups;
		private SecurityItem _products;
		private SecurityItem _accountStatus;

		private SecurityItem _industry;
		private SecurityItem _sector;

		/// <summary>
		/// Each InitItem call fills its field through ref, so a field left out of this method stays
		/// null for its property.
		/// </summary>
		internal override void LegacyInitItems() {
			this.InitItem<SecurityItem>(ref _sector, "Sector", "Sector");
			this.InitItem<SecurityItem>(ref _industry, "Industry", "Industry");

			this.InitItem<SecurityItem>(ref _accountStatus, "AccountStatus", "Account Status");
			this.InitItem<SecurityItem>(ref _products, "Products", "Products");
			this.InitItem<SecurityItem>(ref _productGroups, "ProductGroups", "Product Groups");
			this.InitItem<SecurityItem>(ref _interestLevels, "InterestLevels", "Interest Levels");
		}

		/// <summary>
		/// Reads create nothing on demand, unlike groups that build their items lazily, so this
		/// returns null before LegacyInitItems runs.
		/// </summary>
		public SecurityItem Sector {
			get {
				return _sector;
			}
			set {
				_sector = value;
			}
		}

		public SecurityItem Industry {
			get {
				return _industry;
			}
			set {
				_industry = value;
			}
		}

		public SecurityItem AccountStatus {
			get {
				return _accountStatus;
			}
			set {
				_accountStatus = value;
			}
		}

		public SecurityItem Products {
			get {
				return _products;
			}
			set {
				_products = value;
			}
		}

		public SecurityItem ProductGroups {
			get {
				return _productGroups;
			}
			set {
				_productGroups = value;
			}
		}

		public SecurityItem InterestLevels {
			get {
				return _interestLevels;
			}
			set {
				_interestLevels = value;
			}
		}

		public override string CodePrefix() {
			return "Client";
		}

		public override string DisplayName() {
			return "Client";
		}
	}
}
