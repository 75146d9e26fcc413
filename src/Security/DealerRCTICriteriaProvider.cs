/*
 * Supplies dealer RCTI filters from SecuritySystem's DealerRCTI filter item; there is no general
 * condition, and every level except dealer group ties the record to the user's own dealer.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Data;
using Expand.Data.Objects;
using Expand.Extensions;
using Expand.Security;

namespace Expand.Security {
	public class DealerRCTICriteriaProvider : ObjectCriteriaProviderWithFilter<DealerRCTI, DealerRCTI.FieldsClass> {

		protected override DataFilterSecurityItem GetSecurityFilterItem {
			get {
				return SecuritySystem.Structure.DealerRCTI.Filter;
			}
		}

		protected override CriteriaOperator SetGeneralCriteria(UserSecurityInfo User, DealerRCTI.FieldsClass Fields) {
			return null;
		}

		protected override CriteriaOperator SetLevelCriteriaDealer(UserSecurityInfo User, DealerRCTI.FieldsClass Fields) {
			return Fields.Dealer.ID == User.DealerId;
		}

		protected override CriteriaOperator SetLevelCriteriaDealerGroup(UserSecurityInfo User, DealerRCTI.FieldsClass Fields) {
			// Dealer-group level matches records whose dealer has a membership in the user's
			// DealerGroupId.
			return new ContainsOperator(Fields.Dealer.DealerGroups, DealerGroupMembership.Fields.DealerGroup.ID == User.DealerGroupId);
		}

		protected override CriteriaOperator SetLevelCriteriaPersonal(UserSecurityInfo User, DealerRCTI.FieldsClass Fields) {
			// Personal and supervises levels give the same dealer match as the dealer level, so
			// neither shows a narrower set.
			return Fields.Dealer.ID == User.DealerId;
		}

		protected override CriteriaOperator SetLevelCriteriaSupervises(UserSecurityInfo User, DealerRCTI.FieldsClass Fields) {
			return Fields.Dealer.ID == User.DealerId;
		}

		


	}
}
