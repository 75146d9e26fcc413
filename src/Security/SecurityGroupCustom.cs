/*
 * Lets a group's code prefix and display name be chosen at run time: Set stores both and the
 * overrides return them, both null until Set is called.
 */
namespace Expand.Security {
    public abstract class SecurityGroupCustom : SecurityGroupBase {

        string fCodePrefix;
        string fDisplayName;

        public void Set(string CodePrefix, string DisplayName) {
            fCodePrefix = CodePrefix;
            fDisplayName = DisplayName;
        }

        public override string CodePrefix() {
            return fCodePrefix;
        }

        public override string DisplayName() {
            return fDisplayName;
        }

    }
}
