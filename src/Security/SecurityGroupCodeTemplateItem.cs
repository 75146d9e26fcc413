/*
 * Declares an internal class with no members, so it holds no state or behaviour.
 */
namespace Expand.Security {
    class SecurityGroupCodeTemplateItem {
    }
}
