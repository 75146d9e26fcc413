/*
 * Supplies dealer payment filters from SecuritySystem's dealer payment filter item; only the
 * dealer level and the general held-payment rule add conditions, and the other levels return null.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Data;
using Expand.Data.Objects;
using Expand.Extensions;
using Expand.Security;

namespace Expand.Security {
	public class DealerPaymentCriteriaProvider : ObjectCriteriaProviderWithFilter<DealerPayment, DealerPayment.FieldsClass> {

		protected override CriteriaOperator SetLevelCriteriaDealer(UserSecurityInfo User, DealerPayment.FieldsClass Fields) {
			// A payment belongs to a dealer through its supplier commission payment's assigned
			// dealer.
			return Fields.SupplierCommissionPayment.AssignedDealer.ID == User.DealerId;
		}
		protected override CriteriaOperator SetLevelCriteriaDealerGroup(UserSecurityInfo User, DealerPayment.FieldsClass Fields) {
			return null;
		}
		protected override CriteriaOperator SetGeneralCriteria(UserSecurityInfo User, DealerPayment.FieldsClass FieldsClass) {
			// Without the ShowHelds permission, a payment is hidden if either its Held flag is set
			// or its status is Held; both must be clear for it to show.
			if (!SecuritySystem.Structure.DealerPayment.ShowHelds.Allowed(User.Id)) {
				return CriteriaOperator.And(
					FieldsClass.Held == false.ToOperandValue(),
					FieldsClass.Status != new OperandValue(DealerPayment.PaymentStatusEnum.Held)
					);
			}
			return null;
		}
		protected override CriteriaOperator SetLevelCriteriaPersonal(UserSecurityInfo User, DealerPayment.FieldsClass Fields) {
			return null;
		}
		protected override CriteriaOperator SetLevelCriteriaSupervises(UserSecurityInfo User, DealerPayment.FieldsClass FieldsClass) {
			return null;
		}

		protected override DataFilterSecurityItem GetSecurityFilterItem {
			get { return SecuritySystem.Structure.DealerPayment.Filter; }
		}

	}
}
