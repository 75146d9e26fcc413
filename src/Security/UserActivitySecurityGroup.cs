/*
 * Empty subclass binding the generic access-and-filter base to UserActivity.
 */
namespace Expand.Security {
    using Expand.Data.Objects;

    public class UserActivitySecurityGroup : SecurityGroupTypedAccessFilter<UserActivity> {
    }
}
