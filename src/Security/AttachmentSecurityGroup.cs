/*
 * Declares the attachment permissions that AttachmentMainSecurityGroup repeats for each owner:
 * view, open, create, delete, locking and three read-only overrides. It extends
 * SecurityGroupCustom, and the constructor calls Set with Attachment for both arguments.
 * LegacyInitItems creates all eight items at once. The properties are read-only with no null
 * check, so they return null until that call.
 */
using DevExpress.Xpo;

namespace Expand.Security
{
    public class AttachmentSecurityGroup:SecurityGroupCustom
    {
        #region Fields
        private SecurityItem fDelete;

        private SecurityItem fDeleteWhenReadOnly;

        private SecurityItem fLocking;

        private SecurityItem fView;

        private SecurityItem fOpen;

        private SecurityItem fModifyWhenReadOnly;

        private SecurityItem fCreateWhenReadOnly;

        private SecurityItem fCreate;
        #endregion

        #region Constuctors
        public AttachmentSecurityGroup()
        {
            Set("Attachment", "Attachment");
        }
        #endregion

        #region Methods
        internal override void LegacyInitItems()
        {
            // The first three items pass an empty fourth argument; the others use the
            // three-argument InitItem.
            InitItem(ref fDelete, "Delete", "Allow to delete attachments", "");
            InitItem(ref fLocking, "Locking", "Allow to adjust attachment locks", "");
            InitItem(ref fCreate, "Create", "Allow to create attachments", "");
            // The read-only variants use shorter codes: DeleteWhenReadOnly is DeleteReadOnly,
            // ModifyWhenReadOnly is ModifyReadOnly and CreateWhenReadOnly is CreateReadOnly. Their
            // titles apply them to the case where the owning object is read only.
            InitItem(ref fDeleteWhenReadOnly, "DeleteReadOnly", "Allow to delete attachments when object is read only");
            InitItem(ref fModifyWhenReadOnly, "ModifyReadOnly", "Allow to edit attachment when object is read only");
            InitItem(ref fView, "View", "Allow to see attachemnts");
            InitItem(ref fOpen, "Open", "Allow to open attachments");
            InitItem(ref fCreateWhenReadOnly, "CreateReadOnly", "Allow to create attachments when object is read only");
        }

        #region Properties
        public SecurityItem Delete
        {
            get { return fDelete; }
        }

        public SecurityItem DeleteWhenReadOnly
        {
            get { return fDeleteWhenReadOnly; }
        }

        public SecurityItem Locking
        {
            get { return fLocking; }
        }

        public SecurityItem View
        {
            get { return fView; }
        }
        public SecurityItem Open
        {
            get { return fOpen; }
        }

        public SecurityItem ModifyWhenReadOnly
        {
            get { return fModifyWhenReadOnly; }
        }

        public SecurityItem CreateWhenReadOnly
        {
            get { return fCreateWhenReadOnly; }
        }
        public SecurityItem Create
        {
            get { return fCreate; }
        }
        #endregion
        #endregion
    }
}
