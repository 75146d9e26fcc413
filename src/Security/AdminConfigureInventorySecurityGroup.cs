
/*
 * Declares the inventory configuration permissions under the "Inventory" prefix, which
 * AccessInventoryMainSecurityGroup also uses. They cover part categories, purchase order statuses
 * and purchase order payment types. LegacyInitItems creates all three up front, and they are
 * exposed through settable properties.
 */
namespace Expand.Security {
	public class AdminConfigureInventorySecurityGroup : SecurityGroupBase {
		private SecurityItem _purchaseOrderPaymentType;
		private SecurityItem _purchaseOrderStatus;
		private SecurityItem _partCategory;
		internal override void LegacyInitItems() {
			this.InitItem<SecurityItem>(ref _partCategory, "PartCategory", "Part Categories");
			this.InitItem<SecurityItem>(ref _purchaseOrderStatus, "PurchaseOrderStatus", "Purchase Order Statuses");
			this.InitItem<SecurityItem>(ref _purchaseOrderPaymentType, "PurchaseOrderPaymentType", "Purchase Order Payment Types");
		
		}

		/// <summary>
		/// Returns the field as it stands: null before LegacyInitItems runs, or else whatever item
		/// the setter last stored.
		/// </summary>
		public SecurityItem PartCategory {
			get {
				return _partCategory;
			}
			set {
				_partCategory = value;
			}
		}

		public SecurityItem PurchaseOrderStatus {
			get {
				return _purchaseOrderStatus;
			}
			set {
				_purchaseOrderStatus = value;
			}
		}

		public SecurityItem PurchaseOrderPaymentType {
			get {
				return _purchaseOrderPaymentType;
			}
			set {
				_purchaseOrderPaymentType = value;
			}
		}


		public override string CodePrefix() {
			return "Inventory";
		}

		public override string DisplayName() {
			return "Inventory";
		}
	}
}
