/*
 * Declares the user permissions. A nested user-activity group, a data filter and an access group
 * are created on first read, and the Admin and workflow-notification items are created together in
 * LegacyInitItems. Both CodePrefix and DisplayName return User.
 */
namespace Expand.Security {
    using Expand.Data.Objects;

    public class UserSecurityGroup : SecurityGroupTyped<User>, ISecurityAccess, ISecurityValue, ISecurityFilter {
        #region Fields
        UserActivitySecurityGroup fUserActivity;
        DataFilterSecurityItem fFilter;
        AccessSecurityGroup fAccess;
        SecurityItem fAdmin;
        SecurityItem fOverrideWorkflowNotifications;
        #endregion

        /// <summary>
        /// The nested group is a UserActivitySecurityGroup, so it carries its own inherited Access
        /// and Filter for UserActivity records.
        /// </summary>
        public UserActivitySecurityGroup UserActivity {
            get {
                if (fUserActivity == null)
                    InitGroup(ref fUserActivity);
                return fUserActivity;
            }
        }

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

        /// <summary>
        /// Admin and OverrideWorkflowNotifications are set only here, so their properties return
        /// null before this runs.
        /// </summary>
        internal override void LegacyInitItems() {
            InitItem(ref fAdmin, "Admin", "Allow access to full User Administration", "ability to set passwords, security flags, dealer membership etc");
            InitItem(ref fOverrideWorkflowNotifications, "OverrideWorkflowNotification", "Allow to overrides workflow notifications", "Will be prompted before automatically sending notification emails on status changes etc");
        }

        public SecurityItem Admin => fAdmin;
        public SecurityItem OverrideWorkflowNotifications => fOverrideWorkflowNotifications;
        /// <summary>
        /// nameof(User) resolves to the User type from Expand.Data.Objects and yields the string
        /// User.
        /// </summary>
        public override string CodePrefix() => nameof(User);

        public override string DisplayName() => nameof(User);
    }
}
