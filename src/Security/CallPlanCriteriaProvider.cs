/*
 * Restricts call plans to those whose client passes SecuritySystem's Entity criteria through
 * Client and whose sale passes its Sale criteria through Sale.
 */
using DevExpress.Data.Filtering;
using Expand.Data.Objects;
using Expand.Extensions;

namespace Expand.Security {
	public class CallPlanCriteriaProvider : ObjectCriteriaProvider<CallPlan, CallPlan.FieldsClass> {

		protected override CriteriaOperator GetObjectCriteriaTyped(UserSecurityInfo User, CallPlan.FieldsClass Fields) {
			return ((CriteriaOperator)null)
				.AddWith(SecuritySystem.GetObjectCriteria<Entity>(User.Id, Fields.Client))
				.AddWith(SecuritySystem.GetObjectCriteria<Sale>(User.Id, Fields.Sale));
		}
	}
}
