/*
 * Holds the permissions that govern notes, with access and filter members inherited through
 * SecurityGroupTypedAccessFilter<Note>. Ten items are created together in LegacyInitItems. The
 * constructor sets the Note code and the Notes caption after the base constructors have run.
 */
namespace Expand.Security {
    using Expand.Data.Objects;

    public class NoteSecurityGroup : SecurityGroupTypedAccessFilter<Note> {
        #region Fields
        SecurityItem fViewInternal;
        SecurityItem fViewInternalManagement;
        SecurityItem fDelete;
        SecurityItem fDeleteWhenHasNotifications;
        SecurityItem fModifyWhenLocked;
        SecurityItem fModifyOtherUser;
        SecurityItem fTransfer;
        SecurityItem fAccessAll;
        SecurityItem fModifyDone;
        SecurityItem fReminderRequired;
        SecurityItem fCreate;
        #endregion

        /// <summary>
        /// This runs after the base constructors, which have already called Set with the type name
        /// Note, so this Set call is the last one made during construction.
        /// </summary>
        public NoteSecurityGroup() : base() => Set(nameof(Note), "Notes");

        /// <summary>
        /// The properties below read these fields directly and never create them, so each returns
        /// null until this method has run.
        /// </summary>
        internal override void LegacyInitItems() {
            InitItem(ref fDelete, "Delete", "Allow to delete notes");
            InitItem(ref fViewInternal, "ViewInternal", "Allow to view internal notes", "");
            InitItem(ref fViewInternalManagement, "ViewInternalManagement", "Allow to view internal management notes", "");
            // This is the only item here with a non-empty fourth text; the others pass an empty
            // string or leave it out.
            InitItem(ref fDeleteWhenHasNotifications, "DeleteWhenHasNotifications", "Allow to delete note if it has notifications", "Must be already be allowed to Delete notes, this is to allow deletion of notes which have notifications on them");
            InitItem(ref fModifyWhenLocked, "ModifyLocked", "Allow to modify notes that are locked", "");
            InitItem(ref fModifyOtherUser, "ModifyOtherUser", "Allow to modify other user notes", "");
            InitItem(ref fTransfer, "Transfer", "Allow to transfer notes", "");
            InitItem(ref fAccessAll, "AccessAll", "Allow to manage/view notes from any user within their Dealer/Dealer Group", "");
            InitItem(ref fModifyDone, "ModifyDone", "Allow to modify the Reminder Done value", "");
            // ReminderRequired is worded as a requirement placed on the user rather than an
            // allowance, unlike the items above.
            InitItem(ref fReminderRequired, "ReminderRequired", "Enforce user to enter a reminder on every note", "");
        }

        public SecurityItem ViewInternal => fViewInternal;
        public SecurityItem ViewInternalManagement => fViewInternalManagement;
        public SecurityItem Delete => fDelete;
        public SecurityItem DeleteWhenHasNotifications => fDeleteWhenHasNotifications;
        public SecurityItem ModifyWhenLocked => fModifyWhenLocked;
        public SecurityItem ModifyOtherUser => fModifyOtherUser;
        public SecurityItem Transfer => fTransfer;
        public SecurityItem AccessAll => fAccessAll;
        public SecurityItem ModifyDone => fModifyDone;
        public SecurityItem ReminderRequired => fReminderRequired;
        public SecurityItem Create => fCreate;
    }
}
