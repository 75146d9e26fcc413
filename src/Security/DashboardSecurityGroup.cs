/*
 * Declares the Dashboard permission group, marked with ISecurityFilter and ISecurityValue. Its
 * single Filter item is created lazily on first read with the title Access filter. DisplayName and
 * CodePrefix both return Dashboard.
 */
using Expand.Data.Objects;

namespace Expand.Security
{
    public class DashboardSecurityGroup:SecurityGroupBase,ISecurityFilter,ISecurityValue
    {
        #region Fields
        private DataFilterSecurityItem fFilter;
        #endregion

        public DataFilterSecurityItem Filter
        {
            get
            {
                if (fFilter == null)
                    InitItem(ref fFilter, "Filter", "Access filter");
                return fFilter;
            }
        }

        public override string DisplayName()
        {
            return "Dashboard";
        }

        public override string CodePrefix()
        {
            return "Dashboard";
        }
    }
}
