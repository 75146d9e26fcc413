/*
 * Declares the payment-type permissions for sales, agreements and mobile under the "Accounts"
 * prefix, which AccountsSecurityGroup also returns. LegacyInitItems creates all three items up
 * front, and until then the properties return null.
 */
using Expand.Data.Objects;
using System;
using System.Security.Cryptography.X509Certificates;

namespace Expand.Security {
	public class AdminConfigureAccountsSecurityGroup : SecurityGroupBase {
		private SecurityItem _mobilePaymentType;
		private SecurityItem _agreementPaymentType;
		private SecurityItem _salePaymentType;

		internal override void LegacyInitItems() {
			this.InitItem<SecurityItem>(ref _salePaymentType, "SalePaymentType", "Sale Payment Type");
			this.InitItem<SecurityItem>(ref _agreementPaymentType, "AgreementPaymentType", "Agreement Payment Type");
			this.InitItem<SecurityItem>(ref _mobilePaymentType, "MobilePaymentType", "Mobile Payment Type");
		}

		/// <summary>
		/// The setters replace the stored item outright, so whatever is assigned here, including
		/// null, is what later reads return.
		/// </summary>
		public SecurityItem SalePaymentType {
			get {
				return _salePaymentType;
			}
			set {
				_salePaymentType = value;
			}
		}

		public SecurityItem AgreementPaymentType {
			get {
				return _agreementPaymentType;
			}
			set {
				_agreementPaymentType = value;
			}
		}

		public SecurityItem MobilePaymentType {
			get {
				return _mobilePaymentType;
			}
			set {
				_mobilePaymentType = value;
			}
		}
		public override string CodePrefix() {
			return "Accounts";
		}

		public override string DisplayName() {
			return "Accounts";
		}

	}
}
