/*
 * Declares the top-level administration permissions: nine standalone items plus the
 * ConfigureAccess subgroup, which holds the per-area configuration permissions. Every property is
 * read-only and lazy: it checks its field for null, calls InitItem or InitGroup with the field by
 * ref, and then returns the field. Nothing is created until first read, and there is no
 * LegacyInitItems override. Each item's code matches its property name, and its title describes
 * the permission. CodePrefix returns Admin while DisplayName returns BMS Administration.
 */
namespace Expand.Security
{
    public class AdminSecurityGroup : SecurityGroupBase
    {
        #region Fields
        private SecurityItem fPartnerHub;

        private SecurityItem fMonitorEdit;

        /// <summary>
        /// This is the only field that holds a subgroup rather than an item; it is filled by
        /// InitGroup, which takes no code or title here.
        /// </summary>
        private AdminConfigureSecurityGroup fConfigureAccess;

        private SecurityItem fBypassWorkflow;

        private SecurityItem fModifyReport;

        private SecurityItem fServerManager;

        private SecurityItem fModifyToolLinks;

        private SecurityItem fCustomViewAllowDetail;

        private SecurityItem fCustomViewAllowMonitor;
        private SecurityItem fUserHardware;
        #endregion

        #region Properties
        public AdminConfigureSecurityGroup ConfigureAccess
        {
            get
            {
                // InitGroup runs only on first read. The subgroup's own properties do no lazy
                // setup, so they stay null until its LegacyInitItems has run.
                if(fConfigureAccess == null)
                    InitGroup(ref fConfigureAccess);
                return fConfigureAccess;
            }
        }
        public SecurityItem BypassWorkflow
        {
            get
            {
                // The title says the holder can change an object's status without triggering
                // workflow notifications or emails.
                if(fBypassWorkflow == null)
                    InitItem(ref fBypassWorkflow, "BypassWorkflow", "Allow to bypass workflow notifications/email when object status changed");
                return fBypassWorkflow;
            }
        }

        public SecurityItem ModifyReport
        {
            get
            {
                if(fModifyReport == null)
                    InitItem(ref fModifyReport, "ModifyReport", "Modify Reports (access to Report Designer)");
                return fModifyReport;
            }
        }

        public SecurityItem ServerManager
        {
            get
            {
                if(fServerManager == null)
                    InitItem(ref fServerManager, "ServerManager", "Allow access Server Manager");
                return fServerManager;
            }
        }

        public SecurityItem ModifyToolLinks
        {
            get
            {
                if(fModifyToolLinks == null)
                    InitItem(ref fModifyToolLinks, "ModifyToolLinks", "Modify tool/links on main window");
                return fModifyToolLinks;
            }
        }

        public SecurityItem CustomViewAllowDetail
        {
            get
            {
                if(fCustomViewAllowDetail == null)
                    InitItem(ref fCustomViewAllowDetail, "CustomViewAllowDetail", "Allow to customise Detail views");
                return fCustomViewAllowDetail;
            }
        }

        public SecurityItem CustomViewAllowMonitor
        {
            get
            {
                if(fCustomViewAllowMonitor == null)
                    InitItem(ref fCustomViewAllowMonitor, "CustomViewAllowMonitor", "Allow to customise Monitor views");
                return fCustomViewAllowMonitor;
            }
        }

        public SecurityItem PartnerHub
        {
            get
            {
                if(fPartnerHub == null)
                    InitItem(ref fPartnerHub, "PartnerHub", "Access Partner Hub");
                return fPartnerHub;
            }
        }

        public SecurityItem MonitorEdit
        {
            get
            {
                if(fMonitorEdit == null)
                    InitItem(ref fMonitorEdit, "MonitorEdit", "Allow to quick edit on monitors");
                return fMonitorEdit;
            }
        }

        public SecurityItem UserHardware
        {
            get
            {
                // This is the only item here created with a fourth argument. It adds a longer
                // note: every computer must be allowed to reach the BMS Server, and this
                // permission lets the user approve or deny specific hardware.
                if(fUserHardware == null)
                    InitItem(ref fUserHardware, "UserHardware", "Allow to authorise/deny user hardware", "All computers need to be allowed access to the BMS Server, this permission will allow the user the ability to approve And deny specific hardware");
                return fUserHardware;
            }
        }
        #endregion

        #region Methods
        public override string CodePrefix()
        {
            return "Admin";
        }
        public override string DisplayName()
        {
            return "BMS Administration";
        }
        #endregion
    }
}
