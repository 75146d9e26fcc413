/*
 * Declares the Announcements permissions, typed on the Announcement data object and marked with
 * ISecurityAccess, ISecurityValue and ISecurityFilter. The Create, CreateOnBehalf and ModifyOthers
 * items, the Access subgroup and the Filter item are each created lazily on first read, with no
 * setters. CreateOnBehalf builds its extra note from Create.Title, so reading CreateOnBehalf first
 * also creates Create.
 */
using Expand.Data.Objects;

namespace Expand.Security
{
    public class AnnouncementSecurityGroup : SecurityGroupTyped<Announcement>, ISecurityAccess, ISecurityValue, ISecurityFilter
    {
        #region Fields
        private SecurityItem fModifyOthers;

        private SecurityItem fCreateOnBehalf;

        private SecurityItem fCreate;

        private AccessSecurityGroup fAccess;
        private DataFilterSecurityItem fFilter;
        #endregion

        #region Properties
        public SecurityItem ModifyOthers
        {
            get
            {
                if(fModifyOthers == null)
                    InitItem(ref fModifyOthers, "ModifyOthers", "Allow to modify announcements created by others");
                return fModifyOthers;
            }
        }

        public SecurityItem CreateOnBehalf
        {
            get
            {
                if(fCreateOnBehalf == null)
                    InitItem(ref fCreateOnBehalf, "CreateOnBehalf", "Allow to create announcements on behalf of others", "requires to have \"" + Create.Title + "\" access");
                return fCreateOnBehalf;
            }
        }

        public SecurityItem Create
        {
            get
            {
                if(fCreate == null)
                    InitItem(ref fCreate, "Create", "Allow to create announcements");
                return fCreate;
            }
        }
        public AccessSecurityGroup Access
        {
            get
            {
                if(fAccess == null)
                    InitGroup(ref fAccess);

                return fAccess;
            }
        }
        public DataFilterSecurityItem Filter
        {
            get
            {
                // The field is a DataFilterSecurityItem, so InitItem is called with that field
                // type; its code and title are both Filter.
                if (fFilter == null)
                    InitItem(ref fFilter, "Filter", "Filter");
                return fFilter;
            }
        }
        #endregion

        #region Methods
        public override string CodePrefix()
        {
            return "Announcement";
        }

        public override string DisplayName()
        {
            return "Announcements";
        }
        #endregion
    }
}
