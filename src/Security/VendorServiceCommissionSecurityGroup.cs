/*
 * Typed group for VendorServiceCommission with a data filter and an access group, each created on
 * first read by its getter. The constructor runs after the base constructor has set DataType, then
 * calls Set with the code and the Vendor Service Commission caption.
 */
namespace Expand.Security {
    using Expand.Data.Objects;

    public class VendorServiceCommissionSecurityGroup : SecurityGroupTyped<VendorServiceCommission>, ISecurityAccess, ISecurityValue, ISecurityFilter {
        public VendorServiceCommissionSecurityGroup() {
            Set(nameof(VendorServiceCommission), "Vendor Service Commission");
        }

        #region Fields
        DataFilterSecurityItem fFilter;
        AccessSecurityGroup fAccess;
        #endregion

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
    }
}
