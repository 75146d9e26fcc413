/*
 * Permission and filter levels both use -1 for NotDefined. Filter levels rise from NotVisible at 0
 * to All at 5.
 */
using DevExpress.Xpo;
using Expand.Data.Objects;

namespace Expand.Security
{
    public enum PermissionValueEnum
    {
        NotDefined = -1,
        Denied = 0,
        Allowed = 1
    }

    public enum SecurityFilterLevel
    {
        NotDefined = -1,
        NotVisible = 0,
        Personal = 1,
        Supervises = 2,
        Dealer = 3,
        DealerGroup = 4,
        All = 5
    }
}
