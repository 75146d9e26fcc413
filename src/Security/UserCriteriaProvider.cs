/*
 * Builds the set of users visible to the current user from their dealer group, dealer and dealer
 * category. When DealerId is not positive, it falls back to the user's own record.
 */
using DevExpress.Data.Filtering;

using Expand.Data.Objects;
using Expand.Extensions;

namespace Expand.Security {

	public class UserCriteriaProvider : ObjectCriteriaProvider<User, User.FieldsClass> {
		protected override CriteriaOperator GetObjectCriteriaTyped(UserSecurityInfo User, User.FieldsClass Fields) {
			CriteriaOperator Filter = null;
			if (User.DealerGroupId > 0) {
				Filter = Filter.AddWith(new ContainsOperator("Dealer.DealerGroups", DealerGroupMembership.Fields.DealerGroup.ID == User.DealerGroupId));
			}
			if (User.DealerId > 0) {
				// For DealerId 12, these three steps OR in users at dealer 12, users associated
				// with dealer 12, and users associated with the user's DealerCategoryId.
				Filter = Filter.AddWith(Fields.Dealer.ID == User.DealerId, GroupOperatorType.Or);
				Filter = Filter.AddWith(new ContainsOperator(Fields.AssociatedDealers, new BinaryOperator("ID", User.DealerId)), GroupOperatorType.Or);
				Filter = Filter.AddWith(new ContainsOperator(Fields.AssociatedDealerCategories, new BinaryOperator("ID", User.DealerCategoryId)), GroupOperatorType.Or);
			}
			else {
				Filter = Filter.AddWith(Fields.ID == User.Id);
			}
			return Filter;
		}
	}
}
