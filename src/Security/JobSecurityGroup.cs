/*
 * Declares the security settings for Job records. A data filter and an access group are created on
 * first read, and five action-related items are created together when LegacyInitItems runs.
 * CodePrefix and DisplayName supply the Job code and the Jobs caption.
 */
namespace Expand.Security {
    using Expand.Data.Objects;

    public class JobSecurityGroup : SecurityGroupTyped<Job>, ISecurityAccess, ISecurityValue, ISecurityFilter {
        #region Fields
        DataFilterSecurityItem fFilter;
        AccessSecurityGroup fAccess;
        SecurityItem fViewJobsWhereActionPerformed;
        SecurityItem fModifyActions;
        SecurityItem fDeleteActions;
        SecurityItem fModifyActionFigures;
        SecurityItem fBlankActionDescription;
        #endregion

        /// <summary>
        /// While the field is null, it is passed by reference to InitItem with the code Filter, and
        /// then the field is returned, so repeated reads give the same item.
        /// </summary>
        public DataFilterSecurityItem Filter {
            get {
                if (fFilter == null)
                    InitItem(ref fFilter, "Filter", "Filter");
                return fFilter;
            }
        }

        public AccessSecurityGroup Access {
            get {
                if (fAccess == null)
                    InitGroup(ref fAccess);
                return fAccess;
            }
        }

        public override string CodePrefix() => "Job";

        public override string DisplayName() => "Jobs";

        /// <summary>
        /// These five fields are private and are set only here, so their properties below return
        /// null until this method has run.
        /// </summary>
        internal override void LegacyInitItems() {
            // Unlike the other items here, this one also passes a longer explanatory text as a
            // fourth argument.
            InitItem(ref fViewJobsWhereActionPerformed, "ViewJobsWhereActionPerformed", "Allow to view jobs actioned by this user", "By default personal view is only while they are assigned the job, this will include jobs where the user is assigned as technician for an action.");
            InitItem(ref fModifyActions, "ModifyAction", "Allow to create/modify actions for jobs.");
            InitItem(ref fModifyActionFigures, "ModifyActionFigures", "Allow to create/modify action figures for jobs.");
            InitItem(ref fDeleteActions, "DeleteActions", "Allow to delete actions for jobs.");
            InitItem(ref fBlankActionDescription, "BlankActionDescription", "Allow to create action with blank description.");
        }

        public SecurityItem ViewJobsWhereActionPerformed => fViewJobsWhereActionPerformed;
        public SecurityItem ModifyActions => fModifyActions;
        public SecurityItem DeleteActions => fDeleteActions;
        public SecurityItem ModifyActionFigures => fModifyActionFigures;
        public SecurityItem BlankActionDescription => fBlankActionDescription;
    }
}
