/*
 * Supplies the per-level criteria for user activity records, each tested against the activity's
 * creator. The levels are: created by the user, linked through the creator's supervisors, created
 * by someone at the user's dealer, or created by someone whose dealer is in the user's dealer
 * group. Its filter item is SecuritySystem.Structure.User.UserActivity.Filter.
 */
using DevExpress.Data.Filtering;

using Expand.Data.Objects;
using Expand.Extensions;

namespace Expand.Security {

	public class UserActivityCriteriaProvider : ObjectCriteriaProviderWithFilter<UserActivity, UserActivity.FieldsClass> {

		protected override DataFilterSecurityItem GetSecurityFilterItem {
			get {
				return SecuritySystem.Structure.User.UserActivity.Filter;
			}
		}

		protected override CriteriaOperator SetLevelCriteriaPersonal(UserSecurityInfo User, UserActivity.FieldsClass Fields) {
			return Fields.CreatedBy.ID == User.Id.ToOperandValue();
		}

		/// <summary>
		/// Matches when any entry of the creator's Supervisors collection has an ID equal to the
		/// user's Id.
		/// </summary>
		protected override CriteriaOperator SetLevelCriteriaSupervises(UserSecurityInfo User, UserActivity.FieldsClass Fields) {
			return Fields.CreatedBy.Supervisors.Contains(Fields.ID == User.Id.ToOperandValue());
		}

		protected override CriteriaOperator SetLevelCriteriaDealer(UserSecurityInfo User, UserActivity.FieldsClass Fields) {
			return Fields.CreatedBy.Dealer.ID == User.DealerId.ToOperandValue();
		}

		protected override CriteriaOperator SetLevelCriteriaDealerGroup(UserSecurityInfo User, UserActivity.FieldsClass Fields) {
			return Fields.CreatedBy.Dealer.DealerGroups.Contains(DealerGroupMembership.Fields.DealerGroup.ID == User.DealerGroupId.ToOperandValue());
		}
		/// <summary>
		/// Returns null, so no general criterion is supplied for activities.
		/// </summary>
		protected override CriteriaOperator SetGeneralCriteria(UserSecurityInfo User, UserActivity.FieldsClass Fields) {
			return null;
		}
	}
}
