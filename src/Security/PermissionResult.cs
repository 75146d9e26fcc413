/*
 * Holds the outcome of a permission check: an overall integer value plus one entry per role, each
 * entry recording its value, whether it was inherited, and a readable name taken from one of two
 * enums.
 */
using System;
using System.Collections.Generic;

namespace Expand.Security {
    public class PermissionResult {

        public PermissionResult(int Value, List<PermissionResultItem> Results) {
            this.Value = Value;
            this.Results = Results;
        }

        public int Value { get; private set; }
        public List<PermissionResultItem> Results { get; private set; }

        public class PermissionResultItem {

            public PermissionResultItem(string Role, int Value, bool IsInherited) {
                this.Role = Role;
                this.Value = Value;
                this.IsInherited = IsInherited;
            }

            public string Role { get; private set; }
            public int Value { get; private set; }
            public bool IsInherited { get; private set; }
            /// <summary>
            /// Values above 1 are named from SecurityFilterLevel and all others from
            /// PermissionValueEnum; Enum.GetName returns null when the number matches no member of
            /// the chosen enum.
            /// </summary>
            public string ValueText {
                get {
                    if (this.Value > 1) {
                        return Enum.GetName(typeof(SecurityFilterLevel), this.Value);
                    }
                    else {
                        return Enum.GetName(typeof(PermissionValueEnum), this.Value);
                    }
                }
            }
            /// <summary>
            /// With ValueText "X", IsInherited true and Role "R" this gives "X (inherited) - R";
            /// when not inherited, the marker and its space drop out, giving "X - R".
            /// </summary>
            public override string ToString() {
                return string.Format("{0} {1}- {2}", this.ValueText, this.IsInherited ? "(inherited) " : "", this.Role);
            }
        }
    }
}
