/*
 * Gates dealer payment runs on the view permission: users lacking it get a criterion limited to ID
 * 0, while permitted users get null.
 */
using DevExpress.Data.Filtering;
using Expand.Data.Objects;
using Expand.Extensions;
using Expand.Security;
using Expand.Data;

namespace Expand.Security {
	public class DealerPaymentRunCommissionCriteriaProvider : ObjectCriteriaProvider<DealerPaymentRun, DealerPaymentRun.FieldsClass> {

		protected override CriteriaOperator GetObjectCriteriaTyped(UserSecurityInfo User, DealerPaymentRun.FieldsClass Fields) {
			if (!SecuritySystem.Structure.DealerPaymentRun.Access.View.Allowed(User.Id)) {
				return Fields.ID == 0;
			}
			return null;
		}

	}
}
