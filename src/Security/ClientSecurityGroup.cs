/*
 * Declares the Client permissions, typed on the Entity data object and marked with
 * ISecurityAccess, ISecurityValue and ISecurityFilter. The Filter item, the Access subgroup and
 * the Merge, ModifyAccountManager and Import items are all created lazily: each getter calls
 * InitItem or InitGroup only while its field is null. There are no setters and no LegacyInitItems
 * override. DisplayName and CodePrefix both return Client.
 */
using System.ComponentModel;
using Expand.Data.Objects;

namespace Expand.Security
{
    /// <summary>
    /// Entity is written fully qualified even though Expand.Data.Objects is imported;
    /// DataFilterSecurityGroup also pairs its Client filter with Entity.
    /// </summary>
    public class ClientSecurityGroup : SecurityGroupTyped<Expand.Data.Objects.Entity>
                                       , ISecurityAccess
                                       , ISecurityValue
                                       , ISecurityFilter
    {
        #region Fields
        private DataFilterSecurityItem fFilter;

        private AccessSecurityGroup fAccess;

	    private SecurityItem fMerge;
	    private SecurityItem fModifyAccountManager;
        private SecurityItem fImport;
        #endregion

        #region Properties
        public DataFilterSecurityItem Filter
        {
            get
            {
                if(fFilter == null)
                    InitItem(ref fFilter, "Filter", "Filter");
                return fFilter;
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
        public SecurityItem Merge
        {
            get
            {
                if(fMerge == null)
                    InitItem(ref fMerge, "Merge", "Access to merge client");
                return fMerge;
            }
        }
        public SecurityItem ModifyAccountManager
        {
            get
            {
                if(fModifyAccountManager == null)
                    InitItem(ref fModifyAccountManager, "ModifyAccountManager", "Modify account manager of client");
                return fModifyAccountManager;
            }
        }
        public SecurityItem Import
        {
            get
            {
                if (fImport == null)
                    InitItem(ref fImport, "Import", "Access to import clients");
                return fImport;
            }
        }
        #endregion

        #region Methods
        public override string DisplayName()
        {
            return "Client";
        }

        public override string CodePrefix()
        {
            return "Client";
        }
        #endregion
    }
}
