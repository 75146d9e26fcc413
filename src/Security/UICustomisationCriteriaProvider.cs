/*
 * Restricts the UI customisations a user can see to global defaults, the user's own, and those
 * shared with the user, their dealer or any of their dealer groups.
 */
using DevExpress.Data.Filtering;

using Expand.Data.Objects;
using Expand.Extensions;

namespace Expand.Security {

	public class UICustomisationCriteriaProvider : ObjectCriteriaProvider<UICustomisation, UICustomisation.FieldsClass> {

		protected override CriteriaOperator GetObjectCriteriaTyped(UserSecurityInfo User, UICustomisation.FieldsClass Fields) {
			CriteriaOperator Filter = null;
			// The overloaded | operator joins the five conditions into one OR group before it is
			// added to the empty filter.
			Filter = Filter.AddWith(Fields.GlobalDefault == true
						| Fields.Owner.ID == User.Id
						| new ContainsOperator(Fields.SharedWith, UICustomisationShare.Fields.User.ID == User.Id)
						| new ContainsOperator(Fields.SharedWith, UICustomisationShare.Fields.Dealer.ID == User.DealerId)
						| new ContainsOperator(Fields.SharedWith, UICustomisationShare.Fields.DealerGroup.In(User.DealerGroupIds.ToOperandValueArray())));
			return Filter;
		}
	}
}
