/*
 * Vendor service permissions: a data filter, a quick-obsolete product item and an access group,
 * each created by its getter on first read. The constructor calls Set with the VendorService code
 * and the Vendor Service caption after the base constructor has recorded VendorService as
 * DataType.
 */
namespace Expand.Security {
    using Expand.Data.Objects;

    public class VendorServiceSecurityGroup : SecurityGroupTyped<VendorService>, ISecurityAccess, ISecurityValue, ISecurityFilter {
        public VendorServiceSecurityGroup() {
            Set(nameof(VendorService), "Vendor Service");
        }

        #region Fields
        SecurityItem fProductQuickObsolete;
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

        /// <summary>
        /// As with the other members, the field remains null and no item exists until this property
        /// is read.
        /// </summary>
        public SecurityItem ProductQuickObsolete {
            get {
                if (fProductQuickObsolete == null)
                    InitItem(ref fProductQuickObsolete, "ProductQuickObsolete", "Allow quick configuring Obsolete");
                return fProductQuickObsolete;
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
