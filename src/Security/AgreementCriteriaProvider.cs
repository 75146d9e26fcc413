/*
 * Restricts agreements to those whose client and sale both pass the user's security criteria,
 * reusing SecuritySystem's criteria for Entity through Client and for Sale through Sale.
 */
using DevExpress.Data.Filtering;
using Expand.Data;
using Expand.Data.Objects;
using Expand.Extensions;

namespace Expand.Security {
	public class AgreementCriteriaProvider : ObjectCriteriaProvider<Agreement, Agreement.FieldsClass> {

		protected override CriteriaOperator GetObjectCriteriaTyped(UserSecurityInfo User, Agreement.FieldsClass Fields) {
			return ((CriteriaOperator)null)
				.AddWith(SecuritySystem.GetObjectCriteria<Entity>(User.Id, Fields.Client))
				.AddWith(SecuritySystem.GetObjectCriteria<Sale>(User.Id, Fields.Sale));
		}

	}
}
