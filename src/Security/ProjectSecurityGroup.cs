/*
 * Defines project security. A data filter and an access group are created on first read, and three
 * task permissions (new, modify, delete) are created together in LegacyInitItems. The code prefix
 * and the display name are both Project.
 */
namespace Expand.Security {
    using Expand.Data.Objects;

    public class ProjectSecurityGroup : SecurityGroupTyped<Project>, ISecurityAccess, ISecurityValue, ISecurityFilter {
        DataFilterSecurityItem fFilter;

        /// <summary>
        /// Created on first read through InitItem with the code Filter; later reads return the same
        /// instance.
        /// </summary>
        public DataFilterSecurityItem Filter {
            get {
                if (fFilter == null)
                    InitItem(ref fFilter, "Filter", "Filter");
                return fFilter;
            }
        }

        #region Fields
        AccessSecurityGroup fAccess;

        SecurityItem _newTasks;
        SecurityItem _modifyTasks;
        SecurityItem _deleteTasks;
        #endregion

        public AccessSecurityGroup Access {
            get {
                if (fAccess == null)
                    InitGroup(ref fAccess);
                return fAccess;
            }
        }

        public override string CodePrefix() => "Project";

        public override string DisplayName() => "Project";

        /// <summary>
        /// The task fields are set only here, so NewTasks, ModifyTasks and DeleteTasks return null
        /// until this has run.
        /// </summary>
        internal override void LegacyInitItems() {
            InitItem(ref _deleteTasks, "DeleteTasks", "Allow to delete tasks from projects.");
            InitItem(ref _modifyTasks, "ModifyTasks", "Allow to modify tasks in projects.");
            InitItem(ref _newTasks, "NewTasks", "Allow to create new tasks for project.");
        }

        public SecurityItem DeleteTasks => _deleteTasks;
        public SecurityItem ModifyTasks => _modifyTasks;
        public SecurityItem NewTasks => _newTasks;
    }
}
