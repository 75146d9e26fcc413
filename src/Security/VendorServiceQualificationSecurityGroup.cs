/*
 * Access and partner-edit permissions for vendor service qualification, both created on first
 * read. The group is typed to VendorService, the same DataType as VendorServiceSecurityGroup, so
 * the code string VendorServiceQualification passed to Set is what tells the two groups apart.
 */
namespace Expand.Security {
    using Expand.Data.Objects;

    public class VendorServiceQualificationSecurityGroup : SecurityGroupTyped<VendorService>, ISecurityAccess, ISecurityValue {
        public VendorServiceQualificationSecurityGroup() {
            Set("VendorServiceQualification", "Vendor Service Qualification");
        }

        #region Fields
        SecurityItem fPartnerEdits;
        AccessSecurityGroup fAccess;
        #endregion

        public AccessSecurityGroup Access {
            get {
                if (fAccess == null)
                    InitGroup(ref fAccess);
                return fAccess;
            }
        }
        public SecurityItem PartnerEdits {
            get {
                if (fPartnerEdits == null)
                    InitItem(ref fPartnerEdits, "PartnerEdits", "Allow Partner Edits, Cost Approval and Acknowledgements");
                return fPartnerEdits;
            }
        }
    }
}
