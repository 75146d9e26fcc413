/*
 * Supplies commission visibility for the filter-level base and resolves each level through the
 * commission's sale dealer assignment. Personal uses its sales person, Dealer uses its dealer, and
 * DealerGroup uses that dealer's groups.
 */
using Expand.Data.Objects;

namespace Expand.Security
{
    public class SaleCommissionCriteriaProvider : ObjectCriteriaProviderWithFilter<SaleCommission, SaleCommission.FieldsClass>
    {
        protected override DevExpress.Data.Filtering.CriteriaOperator SetLevelCriteriaDealer(UserSecurityInfo User, SaleCommission.FieldsClass Fields)
        {
            return Fields.SaleDealerAssignment.Dealer.ID == User.DealerId;
        }

        protected override DevExpress.Data.Filtering.CriteriaOperator SetLevelCriteriaDealerGroup(UserSecurityInfo User, SaleCommission.FieldsClass Fields)
        {
            return new DevExpress.Data.Filtering.ContainsOperator(Fields.SaleDealerAssignment.Dealer.DealerGroups, Expand.Data.Objects.DealerGroupMembership.Fields.DealerGroup.ID == User.DealerGroupId);
        }

        protected override DevExpress.Data.Filtering.CriteriaOperator SetGeneralCriteria(UserSecurityInfo User, SaleCommission.FieldsClass FieldsClass)
        {
            // Commissions have no general restriction.
            return null;
        }

        protected override DevExpress.Data.Filtering.CriteriaOperator SetLevelCriteriaPersonal(UserSecurityInfo User, SaleCommission.FieldsClass Fields)
        {
            return Fields.SaleDealerAssignment.SalePerson.ID == User.Id;
        }

        protected override DevExpress.Data.Filtering.CriteriaOperator SetLevelCriteriaSupervises(UserSecurityInfo User, SaleCommission.FieldsClass FieldsClass)
        {
            // The Supervises level adds no condition of its own, so visibility comes only from the
            // other branches.
            return null;
        }

        protected override DataFilterSecurityItem GetSecurityFilterItem
        {
            get { return SecuritySystem.Structure.SaleCommission.Filter; }
        }
    }
}
