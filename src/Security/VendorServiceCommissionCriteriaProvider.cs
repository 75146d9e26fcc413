/*
 * A user without View access to vendor service commissions gets the criterion ID == 0; users with
 * that access get null, so no restriction is returned here.
 */
using DevExpress.Data.Filtering;

using Expand.Data.Objects;
using Expand.Extensions;

namespace Expand.Security {

	public class VendorServiceCommissionCriteriaProvider : ObjectCriteriaProvider<VendorServiceCommission, VendorServiceCommission.FieldsClass> {

		protected override CriteriaOperator GetObjectCriteriaTyped(UserSecurityInfo User, VendorServiceCommission.FieldsClass Fields) {
			if (!SecuritySystem.Structure.VendorServiceCommission.Access.View.Allowed(User.Id)) {
				return Fields.ID == 0;
			}
			return null;
		}
	}
}
