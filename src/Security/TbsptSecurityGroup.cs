/*
 * Lists the TBS Pricing Tool permissions under the Tbspt code prefix. Four items are created
 * together in LegacyInitItems, and a main-menu item is created on first read.
 */
namespace Expand.Security {
    public class TbsptSecurityGroup : SecurityGroupBase {
        #region Fields
        SecurityItem fMainMenuAccess;
        SecurityItem fLinkExistingTBSPTCustomer;
        SecurityItem fFullAccess;
        /// <summary>
        /// Here Access is a plain SecurityItem, not an AccessSecurityGroup.
        /// </summary>
        SecurityItem fAccess;
        SecurityItem fImport;
        #endregion

        public override string CodePrefix() => "Tbspt";

        public override string DisplayName() => "TBS Pricing Tool";

        internal override void LegacyInitItems() {
            InitItem(ref fFullAccess, "FullAccess", "Allow access to full TBS Pricing Tool", "Allows to submit Credit Checks, Orders and SIRs etc");
            InitItem(ref fAccess, "Access", "Allow to access TBS Pricing Tool", "");
            InitItem(ref fImport, "Import", "Allow to import TBS Pricing Tool orders into BMS", "");
            // The code passed is LinkExistingTBSPT, which is shorter than the property name
            // LinkExistingTBSPTCustomer.
            InitItem(ref fLinkExistingTBSPTCustomer, "LinkExistingTBSPT", "Allow to link to existing TBSPT Customer");
        }

        /// <summary>
        /// These getters read the fields directly, so they return null until LegacyInitItems has
        /// run; MainMenuAccess instead creates its item itself.
        /// </summary>
        public SecurityItem LinkExistingTBSPTCustomer => fLinkExistingTBSPTCustomer;
        public SecurityItem FullAccess => fFullAccess;

        public SecurityItem MainMenuAccess {
            get {
                if (fMainMenuAccess == null)
                    InitItem(ref fMainMenuAccess, "MainMenuAccess", "Access from Main Menu");
                return fMainMenuAccess;
            }
        }

        public SecurityItem Access => fAccess;
        public SecurityItem Import => fImport;
    }
}
