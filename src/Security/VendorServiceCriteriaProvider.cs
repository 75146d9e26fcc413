/*
 * Supplies per-level criteria for vendor services through their sale's dealer assignments. An
 * assignment qualifies when it is held by the user as salesperson, by a salesperson whose
 * supervisors include the user, by the user's dealer, or by a dealer in the user's dealer group.
 * Its filter item is SecuritySystem.Structure.VendorService.Filter.
 */
using DevExpress.Data.Filtering;

using Expand.Data.Objects;
using Expand.Extensions;

namespace Expand.Security {

	public class VendorServiceCriteriaProvider : ObjectCriteriaProviderWithFilter<VendorService, VendorService.FieldsClass> {

		protected override DataFilterSecurityItem GetSecurityFilterItem {
			get {
				return SecuritySystem.Structure.VendorService.Filter;
			}
		}

		protected override CriteriaOperator SetLevelCriteriaPersonal(UserSecurityInfo User, VendorService.FieldsClass Fields) {
			// Both tests sit inside one ContainsOperator, so a single assignment must both match
			// the user and have DisableView not true. A match on one assignment plus a visible
			// flag on another does not count.
			return new ContainsOperator(Fields.Sale.DealerAssignments, (SaleDealerAssignment.Fields.SalePerson.ID == User.Id) & (SaleDealerAssignment.Fields.DisableView != true.ToOperandValue()));
		}

		protected override CriteriaOperator SetLevelCriteriaSupervises(UserSecurityInfo User, VendorService.FieldsClass Fields) {
			return new ContainsOperator(Fields.Sale.DealerAssignments, new ContainsOperator(SaleDealerAssignment.Fields.SalePerson.Supervisors, Expand.Data.Objects.User.Fields.ID == User.Id)
				& (SaleDealerAssignment.Fields.DisableView != true.ToOperandValue()));
		}
		protected override CriteriaOperator SetLevelCriteriaDealer(UserSecurityInfo User, VendorService.FieldsClass Fields) {
			return new ContainsOperator(Fields.Sale.DealerAssignments, (SaleDealerAssignment.Fields.Dealer.ID == User.DealerId) & (SaleDealerAssignment.Fields.DisableView != true.ToOperandValue()));
		}
		protected override CriteriaOperator SetLevelCriteriaDealerGroup(UserSecurityInfo User, VendorService.FieldsClass Fields) {
			return new ContainsOperator(Fields.Sale.DealerAssignments, new ContainsOperator(SaleDealerAssignment.Fields.Dealer.DealerGroups, DealerGroupMembership.Fields.DealerGroup.ID == User.DealerGroupId)
				& (SaleDealerAssignment.Fields.DisableView != true.ToOperandValue()));
		}
		protected override CriteriaOperator SetGeneralCriteria(UserSecurityInfo User, VendorService.FieldsClass Fields) {
			// The general gate checks View on SaleCommission access, not on vendor services;
			// without that access the criterion becomes ID == 0.
			if (!SecuritySystem.Structure.SaleCommission.Access.View.Allowed(User.Id)) {
				return Fields.ID == 0;
			}
			return null;
		}
	}
}
