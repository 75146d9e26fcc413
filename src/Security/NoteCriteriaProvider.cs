/*
 * Builds note visibility for the filter-level base. Each level method matches a note through
 * either of two users, its creator or the user the reminder is for, so a note shows when either
 * side qualifies. SetGeneralCriteria then hides internal and internal-management notes from users
 * who lack the matching permissions.
 */
using Expand.Data.Objects;
using Expand.Extensions;

namespace Expand.Security
{
    public class NoteCriteriaProvider : ObjectCriteriaProviderWithFilter<Note, Note.FieldsClass>
    {
        protected override DataFilterSecurityItem GetSecurityFilterItem
        {
            get { return SecuritySystem.Structure.Note.Filter; }
        }


        protected override DevExpress.Data.Filtering.CriteriaOperator SetLevelCriteriaPersonal(UserSecurityInfo User, Note.FieldsClass Fields)
        {
            // A user sees the notes they created and the reminders addressed to them.
            return DevExpress.Data.Filtering.CriteriaOperator.Or(Fields.CreatedBy.ID == User.Id, Fields.ReminderFor.ID == User.Id);
        }


        protected override DevExpress.Data.Filtering.CriteriaOperator SetLevelCriteriaSupervises(UserSecurityInfo User, Note.FieldsClass Fields)
        {
            // Either the creator or the reminder recipient must list the user among their
            // supervisors.
            return DevExpress.Data.Filtering.CriteriaOperator.Or(new DevExpress.Data.Filtering.ContainsOperator(Fields.CreatedBy.Supervisors, Expand.Data.Objects.User.Fields.ID == User.Id),
                new DevExpress.Data.Filtering.ContainsOperator(Fields.ReminderFor.Supervisors, Expand.Data.Objects.User.Fields.ID == User.Id));
        }

        protected override DevExpress.Data.Filtering.CriteriaOperator SetLevelCriteriaDealer(UserSecurityInfo User, Note.FieldsClass Fields)
        {
            // The dealer is taken from the two users, not from the note itself.
            return DevExpress.Data.Filtering.CriteriaOperator.Or(Fields.CreatedBy.Dealer.ID == User.DealerId, Fields.ReminderFor.Dealer.ID == User.DealerId);
        }

        protected override DevExpress.Data.Filtering.CriteriaOperator SetLevelCriteriaDealerGroup(UserSecurityInfo User, Note.FieldsClass Fields)
        {
            return DevExpress.Data.Filtering.CriteriaOperator.Or(
                new DevExpress.Data.Filtering.ContainsOperator(Fields.CreatedBy.Dealer.DealerGroups, Expand.Data.Objects.DealerGroupMembership.Fields.DealerGroup.ID == User.DealerGroupId),
                new DevExpress.Data.Filtering.ContainsOperator(Fields.ReminderFor.Dealer.DealerGroups, Expand.Data.Objects.DealerGroupMembership.Fields.DealerGroup.ID == User.DealerGroupId));

        }


        protected override DevExpress.Data.Filtering.CriteriaOperator SetGeneralCriteria(UserSecurityInfo User, Note.FieldsClass Fields)
        {
            DevExpress.Data.Filtering.CriteriaOperator result = null;

            // The two permission checks are independent, so a user lacking both needs both flags
            // to be false, ANDed together.
            if (!SecuritySystem.Structure.Note.ViewInternal.Allowed(User.Id))
                result = result.AddWith(Fields.InternalOnly == false.ToOperandValue(), DevExpress.Data.Filtering.GroupOperatorType.And);

            if (!SecuritySystem.Structure.Note.ViewInternalManagement.Allowed(User.Id))
                result = result.AddWith(Fields.InternalManagementOnly == false.ToOperandValue(), DevExpress.Data.Filtering.GroupOperatorType.And);
            
            // Stays null when the user holds both permissions, because no condition is added.
            return result;
        }
    }

}
