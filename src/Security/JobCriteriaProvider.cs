/*
 * Builds the DevExpress criteria that decide which jobs a user can see. The shared base turns the
 * user's filter level into an OR of the level methods here, then ANDs in SetGeneralCriteria, which
 * narrows jobs to the statuses and categories the user has read-only access to. The level methods
 * match on the assigned technician, that technician's supervisors, the job's dealer, or that
 * dealer's groups.
 */
using Expand.Data.Objects;
using Expand.Extensions;
using System;
using System.Linq;

namespace Expand.Security
{
    public class JobCriteriaProvider : ObjectCriteriaProviderWithFilter<Job, Job.FieldsClass>
    {
        protected override DataFilterSecurityItem GetSecurityFilterItem
        {
            // The base reads this setting's value for each user to pick the filter level.
            get { return SecuritySystem.Structure.Job.Filter; }
        }
        
        protected override DevExpress.Data.Filtering.CriteriaOperator SetGeneralCriteria(UserSecurityInfo User, Job.FieldsClass FieldsClass)
        {
            DevExpress.Data.Filtering.CriteriaOperator operatorCriteriaSeqment_General = null;

            // Each list holds the IDs granted at ReadOnly visibility, and an empty list skips its
            // In condition.
            var accessStatusIds = SecuritySystem.GetAccessIds<JobStatus>(User, UserRoleObjectAccess.VisibilityEnum.ReadOnly);
            var accessCategoryIds = SecuritySystem.GetAccessIds<JobCategory>(User, UserRoleObjectAccess.VisibilityEnum.ReadOnly);        

            // Status and category filters are AND  - if there are some.
            DevExpress.Data.Filtering.CriteriaOperator statusFilters = null;
            if (accessStatusIds.Count() > 0)
            {
                // Only one status condition is ever put into statusFilters, so the Or grouping has
                // nothing else to join; the And in the next step ties it to the category
                // condition.
                statusFilters = statusFilters.AddWith(FieldsClass.Status.ID.In(accessStatusIds.ToOperandValueArray()), DevExpress.Data.Filtering.GroupOperatorType.Or);
            }

            operatorCriteriaSeqment_General = operatorCriteriaSeqment_General.AddWith(statusFilters, DevExpress.Data.Filtering.GroupOperatorType.And);

            if (accessCategoryIds.Count() > 0)
                operatorCriteriaSeqment_General = operatorCriteriaSeqment_General.AddWith(FieldsClass.Category.ID.In(accessCategoryIds.ToOperandValueArray()), DevExpress.Data.Filtering.GroupOperatorType.And);

           return operatorCriteriaSeqment_General;
        }                


        protected override DevExpress.Data.Filtering.CriteriaOperator SetLevelCriteriaDealer(UserSecurityInfo User, Job.FieldsClass Fields)
        {
            return Fields.Dealer.ID == User.DealerId;
        }


        protected override DevExpress.Data.Filtering.CriteriaOperator SetLevelCriteriaDealerGroup(UserSecurityInfo User, Job.FieldsClass Fields)
        {
            // Matches when the job's dealer has any group membership whose DealerGroup.ID equals
            // the user's group, so a dealer in several groups is visible to members of each.
            return new DevExpress.Data.Filtering.ContainsOperator(Fields.Dealer.DealerGroups, Expand.Data.Objects.DealerGroupMembership.Fields.DealerGroup.ID == User.DealerGroupId);
        }


        /// <summary>
        /// Jobs that assigned to given user or jobs that linked to actions assigned to the user
        /// </summary>
        protected override DevExpress.Data.Filtering.CriteriaOperator SetLevelCriteriaPersonal(UserSecurityInfo User, Job.FieldsClass Fields)
        {
            DevExpress.Data.Filtering.CriteriaOperator operatorCriteriaSeqment_Persinal = null;
            // The assigned-technician match is always added; the action-based match below is ORed
            // in only for users who hold the ViewJobsWhereActionPerformed permission.
            operatorCriteriaSeqment_Persinal = operatorCriteriaSeqment_Persinal.AddWith(Fields.TechnicianAssigned.ID == User.Id, DevExpress.Data.Filtering.GroupOperatorType.Or);

            if (SecuritySystem.Structure.Job.ViewJobsWhereActionPerformed.Allowed(User.Id))
            {
                operatorCriteriaSeqment_Persinal = operatorCriteriaSeqment_Persinal.AddWith(new DevExpress.Data.Filtering.ContainsOperator(Fields.Actions, Expand.Data.Objects.Action.Fields.Technician.ID == User.Id), DevExpress.Data.Filtering.GroupOperatorType.Or);
            }

            return operatorCriteriaSeqment_Persinal;
        }



        protected override DevExpress.Data.Filtering.CriteriaOperator SetLevelCriteriaSupervises(UserSecurityInfo User, Job.FieldsClass Fields)
        {
            // The job is visible when the user is listed among the assigned technician's
            // supervisors.
            return new DevExpress.Data.Filtering.ContainsOperator(Fields.TechnicianAssigned.Supervisors, Expand.Data.Objects.User.Fields.ID == User.Id);
        }
    }
}
