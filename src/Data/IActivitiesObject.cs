/*
 * Objects with a collection of user activities and a method to create one for a user, which
 * commits by default.
 */
using DevExpress.Xpo;
using Expand.Data.Objects;

namespace Expand.Data
{
    public interface IActivitiesObject
    {
        XPCollection<UserActivity> Activities { get; }
        UserActivity CreateUserViewActivity(User user, bool CommitChanges = true);
    }
}
