/*
 * Builds sale visibility for the filter-level base. Each level method matches a sale through its
 * dealer assignments: a single assignment must fit the level (sales person, that person's
 * supervisors, dealer or dealer group) and must not have DisableView set to true.
 * SetGeneralCriteria ANDs ID limits on status, category and engagement type with an optional
 * inclusive sale-date window taken from per-user settings.
 */
using Expand.Data.Objects;
using Expand.Extensions;
using System;
using System.Linq;

namespace Expand.Security
{
    public class SaleCriteriaProvider : ObjectCriteriaProviderWithFilter<Sale, Sale.FieldsClass>
    {
        protected override DevExpress.Data.Filtering.CriteriaOperator SetGeneralCriteria(UserSecurityInfo User, Sale.FieldsClass FieldsClass)
        {
            DevExpress.Data.Filtering.CriteriaOperator result = null;

            // Each ID list is applied only when it is non-empty, so an empty list puts no limit on
            // that dimension here.
            var accessStatusIds = SecuritySystem.GetAccessIds<SaleStatus>(User, UserRoleObjectAccess.VisibilityEnum.ReadOnly);
            if (accessStatusIds.Count() > 0)
            {
                result = result.AddWith(FieldsClass.Status.ID.In(accessStatusIds.ToOperandValueArray()), DevExpress.Data.Filtering.GroupOperatorType.And);
            }

            var accessCategoryIds = SecuritySystem.GetAccessIds<SaleCategory>(User, UserRoleObjectAccess.VisibilityEnum.ReadOnly);
            if (accessCategoryIds.Count() > 0)
                result = result.AddWith(FieldsClass.Category.ID.In(accessCategoryIds.ToOperandValueArray()), DevExpress.Data.Filtering.GroupOperatorType.And);

            var accessEngagementTypeIds = SecuritySystem.GetAccessIds<SaleEngagementType>(User, UserRoleObjectAccess.VisibilityEnum.ReadOnly);          

            if (accessEngagementTypeIds.Count() > 0)
                result = result.AddWith(FieldsClass.EngagementType.ID.In(accessEngagementTypeIds.ToOperandValueArray()), DevExpress.Data.Filtering.GroupOperatorType.And);

            // The two bounds are inclusive and independent. With only From set to day D, sales on
            // or after D pass; with both bounds set to D, only sales dated D pass. DateValue is
            // read twice for each bound.
            if (SecuritySystem.Structure.Sale.FilterSaleDateFrom.DateValue(User.Id)!=null)
            {
                result = result.AddWith(FieldsClass.SaleDate.GreaterEqualThan(SecuritySystem.Structure.Sale.FilterSaleDateFrom.DateValue(User.Id).Value), DevExpress.Data.Filtering.GroupOperatorType.And);
            }
            if (SecuritySystem.Structure.Sale.FilterSaleDateTill.DateValue(User.Id) != null)
            {
                result = result.AddWith(FieldsClass.SaleDate.LessEqualThan(SecuritySystem.Structure.Sale.FilterSaleDateTill.DateValue(User.Id).Value), DevExpress.Data.Filtering.GroupOperatorType.And);
            }

            // Null when every grant list is empty and neither date bound is set.
            return result;
        }


        /// <summary>
        /// Sales with a viewable dealer assignment to the given user are visible
        /// </summary>
        protected override DevExpress.Data.Filtering.CriteriaOperator SetLevelCriteriaPersonal(UserSecurityInfo User, Sale.FieldsClass Fields)
        {
            // Both conditions sit inside one Contains, so they must hold for the same assignment.
            // A user's own assignment with DisableView true does not count, even if another
            // assignment on the sale is viewable.
            return new DevExpress.Data.Filtering.ContainsOperator(Fields.DealerAssignments, new DevExpress.Data.Filtering.GroupOperator(DevExpress.Data.Filtering.GroupOperatorType.And,
                    SaleDealerAssignment.Fields.SalePerson.ID == User.Id, SaleDealerAssignment.Fields.DisableView != true.ToOperandValue()));
        }


        protected override DevExpress.Data.Filtering.CriteriaOperator SetLevelCriteriaSupervises(UserSecurityInfo User, Sale.FieldsClass FieldsClass)
        {
            // The sales person on the same viewable assignment must list the user as a supervisor.
            return new DevExpress.Data.Filtering.ContainsOperator(FieldsClass.DealerAssignments, new DevExpress.Data.Filtering.GroupOperator(DevExpress.Data.Filtering.GroupOperatorType.And,
                new DevExpress.Data.Filtering.ContainsOperator(SaleDealerAssignment.Fields.SalePerson.Supervisors, Expand.Data.Objects.User.Fields.ID == User.Id),
                SaleDealerAssignment.Fields.DisableView != true.ToOperandValue()));
        }


        protected override DevExpress.Data.Filtering.CriteriaOperator SetLevelCriteriaDealer(UserSecurityInfo User, Sale.FieldsClass Fields)
        {
            // The match is made per assignment, so a sale shared between dealers shows to each
            // dealer whose own assignment is viewable.
            return new DevExpress.Data.Filtering.ContainsOperator(Fields.DealerAssignments, new DevExpress.Data.Filtering.GroupOperator(DevExpress.Data.Filtering.GroupOperatorType.And,
                SaleDealerAssignment.Fields.Dealer.ID == User.DealerId, SaleDealerAssignment.Fields.DisableView != true.ToOperandValue()));
        }


        protected override DevExpress.Data.Filtering.CriteriaOperator SetLevelCriteriaDealerGroup(UserSecurityInfo User, Sale.FieldsClass Fields)
        {
            return new DevExpress.Data.Filtering.ContainsOperator(Fields.DealerAssignments, new DevExpress.Data.Filtering.GroupOperator(DevExpress.Data.Filtering.GroupOperatorType.And,
                new DevExpress.Data.Filtering.ContainsOperator(SaleDealerAssignment.Fields.Dealer.DealerGroups, Expand.Data.Objects.DealerGroupMembership.Fields.DealerGroup.ID == User.DealerGroupId),
                SaleDealerAssignment.Fields.DisableView != true.ToOperandValue()));
        }


        protected override DataFilterSecurityItem GetSecurityFilterItem
        {
            get { return SecuritySystem.Structure.Sale.Filter; }
        }
    }
}
