/*
 * Parses and formats one announcement recipient token. User and dealer tokens look like
 * "<U12|Sales Desk>" and carry an ID and a name. Other tokens, such as "<A>", are a single type
 * letter whose display name is fixed text.
 */
using System;
using Expand;

namespace Expand.Data.Objects {
    public class AnnouncementRecipient {
        /// <summary>
        /// For "&lt;U12|Sales Desk&gt;", the type is "U" and the ID is read from index 2 up to the
        /// bar, giving 12. The name length is the total length 16 minus the four delimiter
        /// characters and the two ID digits, giving "Sales Desk".
        /// </summary>
        public AnnouncementRecipient(string RecipientString) {
            if (!string.IsNullOrEmpty(RecipientString)) {
                fType = RecipientString.Substring(1, 1);
                if (Type == "U" || Type == "D") {
                    fId = Convert.ToInt32(RecipientString.Substring(2, RecipientString.IndexOf("|") - 2));
                    fDisplayName = RecipientString.Substring(RecipientString.IndexOf("|") + 1, RecipientString.Length - 4 - fId.ToString().Length);
                }
            }
        }

        string fDisplayName;

        public string DisplayName {
            get {
                if (Type == "A") { return "All Users"; }
                if (Type == "S") { return "Sales Users"; }
                if (Type == "T") { return "Technician Users"; }
                if (Type == "O") { return "Accounts Officers"; }
                if (Type == "C") { return "Sales Co-Ordinators"; }
                if (Type == "P") { return "Dealer Principals"; }
                return fDisplayName;
            }
        }

        int fId;

        public int Id {
            get { return fId; }
        }

        public string RecipientString {
            get {
                if (Type == "U" || Type == "D") {
                    return string.Format("<{0}{1}|{2}>", Type, Id, DisplayName);
                }
                else {
                    return "<" + Type + ">";
                }
            }
        }

        string fType;

        public string Type {
            get { return fType; }
        }

        public override string ToString() {
            return DisplayName;
        }
    }
}
