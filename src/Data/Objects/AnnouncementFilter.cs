/*
 * Represents one audience filter entry, made of a type code, a numeric ID and a display name. It
 * converts the entry to and from the token form "<Type|ID|DisplayName>", which Announcement joins
 * with semicolons into FilterData. Static factory methods build entries from a user, dealer,
 * dealer group, dealer category or manufacturer. GetBindingList parses a whole FilterData string
 * back into a list.
 */
using System;
using Expand;
using System.ComponentModel;

namespace Expand.Data.Objects {
    public class AnnouncementFilter {
        string fDisplayName;
        int fID;
        string fType;

        /// <summary>
        /// Parses one token. For example, "&lt;DG|5|Group A&gt;" splits on "|" into "&lt;DG", "5"
        /// and "Group A&gt;", giving Type "DG", ID 5 and DisplayName "Group A".
        /// </summary>
        public AnnouncementFilter(string Value) {
            if (!string.IsNullOrEmpty(Value)) {
                string[] lFilters = Value.Split('|');

                // A token that does not split into exactly three parts leaves Type and DisplayName
                // null and ID zero.
                if (lFilters.Length == 3) {
                    Type = lFilters[0].Replace("<", "");
                    // A non-numeric ID part is ignored and leaves ID at zero, without throwing.
                    int.TryParse(lFilters[1], out fID);
                    DisplayName = lFilters[2].Replace(">", "");
                }
            }
        }

        public AnnouncementFilter() { }
        internal static BindingList<AnnouncementFilter> GetBindingList(string fFilterData) {
            BindingList<AnnouncementFilter> result = new BindingList<AnnouncementFilter>();
            // Every segment becomes an entry, including empty ones, such as the one after a
            // trailing semicolon. Empty segments give blank entries.
            foreach (string data in fFilterData.Split(';')) {
                result.Add(new AnnouncementFilter(data));
            }
            return result;
        }

        public string FilterData {
            // The display name has the four delimiter characters removed so the token still parses
            // back into three parts. Type and ID are written unchanged.
            get { return string.Format("<{0}|{1}|{2}>", Type, ID, (DisplayName ?? "").Replace("<", "").Replace(">", "").Replace("|", "").Replace(";", "")); }
        }

        public static AnnouncementFilter User(User lUser) {
            return new AnnouncementFilter() {
                Type = UserType,
                ID = lUser.ID,
                DisplayName = lUser.Fullname
            };
        }

        public static AnnouncementFilter Dealer(Dealer lDealer) {
            return new AnnouncementFilter() {
                Type = DealerType,
                ID = lDealer.ID,
                DisplayName = lDealer.TradingName
            };
        }

        public const string UserType = "U";
        public const string DealerType = "D";
        public const string DealerGroupType = "DG";
        public const string DealerCategoryType = "DC";
        public const string DealerVendorType = "DV";

        public static AnnouncementFilter DealerGroup(DealerGroup lDealerGroup) {
            return new AnnouncementFilter() {
                Type = DealerGroupType,
                ID = lDealerGroup.ID,
                DisplayName = lDealerGroup.Name,
            };
        }

        public static AnnouncementFilter DealerCategory(DealerCategory lDealerCategory) {
            return new AnnouncementFilter() {
                Type = DealerCategoryType,
                ID = lDealerCategory.ID,
                DisplayName = lDealerCategory.Title,
            };
        }

        public static AnnouncementFilter DealerVendor(DealerManufacturer lManufacturer) {
            return new AnnouncementFilter() {
                Type = DealerVendorType,
                ID = lManufacturer.ID,
                DisplayName = lManufacturer.Title,
            };
        }

        public override string ToString() {
            return DisplayName;
        }

        public string DisplayName {
            get { return fDisplayName; }
            set { fDisplayName = value; }
        }

        public string Type {
            get { return fType; }
            set { fType = value; }
        }

        public int ID {
            get { return fID; }
            set { fID = value; }
        }
    }
}
