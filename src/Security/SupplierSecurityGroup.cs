/*
 * Typed access group for Supplier; both overrides return the plain type name Supplier as the code
 * prefix and the display name.
 */
namespace Expand.Security {
    using Expand.Data.Objects;
    using Expand.Extensions;

    public class SupplierSecurityGroup : SecurityGroupTypedAccess<Supplier>, ISecurityAccess, ISecurityValue {

        #region Methods
        public override string DisplayName() => nameof(Supplier);

        public override string CodePrefix() => nameof(Supplier);
        #endregion
    }
}
