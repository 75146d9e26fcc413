/*
 * Supplies dealer filters per security level from SecuritySystem's dealer filter item; the general
 * and dealer-level hooks return null rather than a condition.
 */
using DevExpress.Data.Filtering;
using Expand.Data;
using Expand.Data.Objects;
using Expand.Extensions;

namespace Expand.Security {
	public class DealerCriteriaProvider : ObjectCriteriaProviderWithFilter<Dealer, Dealer.FieldsClass> {


		protected override DataFilterSecurityItem GetSecurityFilterItem {
			get { return SecuritySystem.Structure.Dealer.Filter; }
		}

		protected override CriteriaOperator SetGeneralCriteria(UserSecurityInfo User, Dealer.FieldsClass Fields) {
			return null;
		}

		protected override CriteriaOperator SetLevelCriteriaDealer(UserSecurityInfo User, Dealer.FieldsClass Fields) {
			return null;
		}

		protected override CriteriaOperator SetLevelCriteriaDealerGroup(UserSecurityInfo User, Dealer.FieldsClass Fields) {
			// Dealer-group level: dealers that have a membership in the user's DealerGroupId.
			return new ContainsOperator(Fields.DealerGroups, DealerGroupMembership.Fields.DealerGroup.ID == User.DealerGroupId);
		}

		protected override CriteriaOperator SetLevelCriteriaPersonal(UserSecurityInfo User, Dealer.FieldsClass Fields) {
			// Personal level: only the user's own dealer.
			return Fields.ID == User.DealerId;
		}

		protected override CriteriaOperator SetLevelCriteriaSupervises(UserSecurityInfo User, Dealer.FieldsClass Fields) {
			// Supervises level: dealers with at least one user whose supervisors include the
			// current user.
			return new ContainsOperator(Fields.Users, new ContainsOperator(Expand.Data.Objects.User.Fields.Supervisors, Expand.Data.Objects.User.Fields.ID == User.Id));
		}
	}
}
