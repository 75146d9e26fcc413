/*
 * Declares a public class with no members, so it holds no state or behaviour.
 */
namespace Expand.Security {
    public class SecurityItemCodeTemplateItem {
    }
}
