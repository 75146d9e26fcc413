/*
 * Supplies the client (Entity) filter for each security level, taking its level setting from
 * SecuritySystem's client filter item; it adds no general condition.
 */
using DevExpress.Data.Filtering;
using Expand.Data.Objects;
using Expand.Extensions;

namespace Expand.Security {
	public class ClientCriteriaProvider : ObjectCriteriaProviderWithFilter<Entity, Entity.FieldsClass> {

		protected override DataFilterSecurityItem GetSecurityFilterItem {
			get {
				return SecuritySystem.Structure.Client.Filter;
			}
		}

		protected override CriteriaOperator SetGeneralCriteria(UserSecurityInfo User, Entity.FieldsClass Fields) {
			return null;
		}

		protected override CriteriaOperator SetLevelCriteriaDealer(UserSecurityInfo User, Entity.FieldsClass Fields) {
			return Fields.Dealer.ID == User.DealerId;
		}

		protected override CriteriaOperator SetLevelCriteriaDealerGroup(UserSecurityInfo User, Entity.FieldsClass Fields) {
			// Matches clients whose dealer has a group membership pointing at the user's
			// DealerGroupId.
			return new ContainsOperator(Fields.Dealer.DealerGroups, DealerGroupMembership.Fields.DealerGroup.ID == User.DealerGroupId);
		}

		protected override CriteriaOperator SetLevelCriteriaPersonal(UserSecurityInfo User, Entity.FieldsClass Fields) {
			// Personal level: only clients the user manages as account manager.
			return Fields.AccountManager.ID == User.Id;
		}

		protected override CriteriaOperator SetLevelCriteriaSupervises(UserSecurityInfo User, Entity.FieldsClass Fields) {
			// Supervises level: clients whose account manager lists the user among their
			// supervisors.
			return new ContainsOperator(Fields.AccountManager.Supervisors, Expand.Data.Objects.User.Fields.ID == User.Id);
		}

		
	}
}
