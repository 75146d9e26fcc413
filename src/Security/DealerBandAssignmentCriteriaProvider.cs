/*
 * Limits dealer band assignments to templates assigned to the user's dealer, reading those
 * template ids through a session opened for the user.
 */
using DevExpress.Data.Filtering;
using Expand.Data;
using Expand.Data.Objects;
using Expand.Extensions;
using System.Linq;
using Expand.Security;

namespace Expand.Security {
	public class DealerBandAssignmentCriteriaProvider : ObjectCriteriaProvider<DealerBandAssignment, DealerBandAssignment.FieldsClass> {
		protected override CriteriaOperator GetObjectCriteriaTyped(UserSecurityInfo User, DealerBandAssignment.FieldsClass Fields) {
			using (ExpandSession os = DataModule.CreateSession(User.Id)) {
				var dbtemplates = os.Query<DealerBandTemplateAssignment>()
					.Where(b => b.Dealer.ID == User.DealerId && b.Template != null)
					.Select(t => t.Template.ID);
				// The ids are turned into operand values inside the using block, while the session
				// is still open.
				return Fields.Template.ID.In(dbtemplates.ToOperandValueArray());
			}
		}
	}
}
