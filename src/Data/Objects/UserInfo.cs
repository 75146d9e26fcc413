/*
 * Detached copy of a user, loaded from a User entity by LoadUser, written back by UpdateUser, and
 * serialized to JSON through Newtonsoft attributes. Settings live in two linked forms: the raw
 * string UserSettingsData, which JSON carries, and the parsed UserSetting object, which JSON skips
 * and which is rebuilt from the string when missing or out of step. Related dealers, groups, roles
 * and supervised users are converted to their own info types during the load.
 */
using Expand.Data.Objects;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Expand.Data.Objects {
    [Serializable]
    public class UserInfo {

        private string lastName;
        private string firstName;
        private string fUserSettingsData;
        private string fUsername;
        private string fFullname;
        private int fID;
        private Guid fGUID;
        private DealerInfo fDealer;
        private DealerGroupInfo fDealerGroup;
        private Dictionary<int, DealerInfo> fDealersManaged;
        private IEnumerable<UserInfo> fSupervises;
        private string emailAddress;
        private string fMobile;
        /// <summary>
        /// Not serialized with the object; after deserialization it is null, and the UserSettings
        /// getter rebuilds it from UserSettingsData.
        /// </summary>
        [NonSerialized]
        private UserSetting fUserSettings;
        private Dictionary<int, RoleInfo> fRoles;
        private string phone;

        /// <summary>
        /// Starts with a settings object bound to this user, so UserSettings is non-null before any
        /// data is loaded.
        /// </summary>
        public UserInfo() {
            fUserSettings = new UserSetting(this);
        }

        public string FirstName { get => firstName; set => firstName = value; }
        public string LastName { get => lastName; set => lastName = value; }

        /// <summary>
        /// JsonProperty lets Newtonsoft use the internal setter when reading JSON, which code in
        /// other assemblies cannot do.
        /// </summary>
        [JsonProperty()]
        public string Username { get => fUsername; internal set => fUsername = value; }

        [JsonProperty()]
        public string Fullname { get => fFullname; internal set => fFullname = value; }

        [JsonIgnore()]
        public UserSetting UserSettings { get => fUserSettings = fUserSettings ?? UserSetting.FromJson(this, UserSettingsData); set => fUserSettings = value; }

        [JsonProperty()]
        public string UserSettingsData {
            get => fUserSettingsData;
            set {
                fUserSettingsData = value;
                // The string is reparsed only when it differs from what the current settings
                // object serializes to, with null treated as empty, so an unchanged value keeps
                // the same object. If the object is null, the getter first builds it from the
                // value just stored, and no second parse follows.
                if ((UserSettings?.ToJson() ?? "") != (value ?? ""))
                    UserSettings = UserSetting.FromJson(this, UserSettingsData);
            }
        }

        /// <summary>
        /// Copies the editable fields from this copy onto the entity and reports whether any
        /// differed; IDs must match or InvalidOperationException is thrown. Only full name,
        /// initials, email, mobile, settings string and the six role flags are written back; names,
        /// phone, position, display name, dealer and the super user flag are not. For example, if
        /// only Mobile differs, the entity's Mobile is set and true is returned.
        /// </summary>
        public virtual bool UpdateUser(User User) {
            bool RetVal = false;
            if (User.ID != this.ID)
                throw new InvalidOperationException("User ID does not match");

            // String comparisons are ordinal, so a change of case alone counts as a change.
            if (User.Fullname != this.Fullname) {
                User.Fullname = this.Fullname;
                RetVal = true;
            }
            if (User.Initials != this.Initials) {
                User.Initials = this.Initials;
                RetVal = true;
            }
            if (User.EmailAddress != this.EmailAddress) {
                User.EmailAddress = this.EmailAddress;
                RetVal = true;
            }
            if (User.Mobile != this.Mobile) {
                User.Mobile = this.Mobile;
                RetVal = true;
            }
            if (User.SettingsData != this.UserSettingsData) {
                User.SettingsData = this.UserSettingsData;
                RetVal = true;
            }
            if (User.IsDealerBmsAdministrator != this.IsDealerBmsAdministrator) {
                User.IsDealerBmsAdministrator = this.IsDealerBmsAdministrator;
                RetVal = true;
            }
            if (User.IsSalesPerson != this.IsSalesPerson) {
                User.IsSalesPerson = this.IsSalesPerson;
                RetVal = true;
            }
            if (User.IsSalesCoordinator != this.IsSalesCoordinator) {
                User.IsSalesCoordinator = this.IsSalesCoordinator;
                RetVal = true;
            }
            if (User.IsTechnician != this.IsTechnician) {
                User.IsTechnician = this.IsTechnician;
                RetVal = true;
            }
            if (User.IsAccountsOfficer != this.IsAccountsOfficer) {
                User.IsAccountsOfficer = this.IsAccountsOfficer;
                RetVal = true;
            }
            if (User.IsDealerPrincipal != this.IsDealerPrincipal) {
                User.IsDealerPrincipal = this.IsDealerPrincipal;
                RetVal = true;
            }


            return RetVal;
        }
        /// <summary>
        /// Copies all fields from the stored user. Each load starts from empty dictionaries, so a
        /// repeated load drops dealers and roles the user no longer has.
        /// </summary>
        public virtual void LoadUser(User User) {
            this.ID = User.ID;
            this.Fullname = User.Fullname;
            this.Username = User.Username;
            this.DisplayName = User.DisplayName;
            this.Initials = User.Initials;
            this.EmailAddress = User.EmailAddress;
            this.Mobile = User.Mobile;
            this.Phone = User.Phone;
            this.Position = User.Position;
            this.GUID = User.GUID;
            this.FirstName = User.FirstName;
            this.LastName = User.LastName;
            // Set through the property so the parsed settings follow the new string.
            this.UserSettingsData = User.SettingsData;
            this.IsSuperUser = User.IsSuperUser;

            this.IsDealerBmsAdministrator = User.IsDealerBmsAdministrator;
            this.IsSalesPerson = User.IsSalesPerson;
            this.IsSalesCoordinator = User.IsSalesCoordinator;
            this.IsTechnician = User.IsTechnician;
            this.IsAccountsOfficer = User.IsAccountsOfficer;
            this.IsDealerPrincipal = User.IsDealerPrincipal;

            // Null when the user has no dealer or dealer group.
            this.Dealer = User.Dealer?.ToDealerInfo();
            this.DealerGroup = User.DealerGroup?.ToDealerGroupInfo();
            // A fresh dictionary is filled by ref and only its values are kept, so Supervises is
            // replaced rather than added to.
            var Supervises = new Dictionary<int, UserInfo>();
            User.AddSupervisesUserInfoList(ref Supervises);
            this.Supervises = Supervises.Values;

            this.DealersManaged.Clear();
            foreach (var item in User.DealersManaged) {
                if (!this.DealersManaged.ContainsKey(item.ID)) {
                    this.DealersManaged.Add(item.ID, item.ToDealerInfo());
                }
            }
            // Roles is never null here because its getter creates it; it is cleared and refilled
            // in place, and stays empty when the user has no role.
            var Roles = this.Roles;
            Roles.Clear();
            User.Role?.AddRoleInfoList(ref Roles);


        }
        [JsonProperty()]
        public int ID { get => fID; internal set => fID = value; }
        [JsonProperty()]
        public Guid GUID { get => fGUID; internal set => fGUID = value; }
        [JsonProperty()]
        public DealerInfo Dealer { get => fDealer; internal set => fDealer = value; }
        [JsonProperty()]
        public bool IsSuperUser { get; set; }
        /// <summary>
        /// Lazily created like DealersManaged, so reads never return null even after null is
        /// assigned.
        /// </summary>
        public Dictionary<int, RoleInfo> Roles { get => fRoles = fRoles ?? new Dictionary<int, RoleInfo>(); set => fRoles = value; }
        [JsonProperty()]
        public DealerGroupInfo DealerGroup { get => fDealerGroup; internal set => fDealerGroup = value; }
        public Dictionary<int, DealerInfo> DealersManaged { get => fDealersManaged = fDealersManaged ?? new Dictionary<int, DealerInfo>(); set => fDealersManaged = value; }
        /// <summary>
        /// Unlike the dictionaries, Supervises has no default and is null until LoadUser sets it.
        /// </summary>
        public IEnumerable<UserInfo> Supervises { get => fSupervises; set => fSupervises = value; }
        [JsonProperty()]
        public string EmailAddress { get => emailAddress; set => emailAddress = value; }
        [JsonProperty()]
        public string Mobile { get => fMobile; internal set => fMobile = value; }
        [JsonProperty()]
        public string Phone { get => phone; set => phone = value; }

        [JsonProperty()]
        public string Position { get; set; }

        [JsonProperty()]
        public string Initials { get; set; }

        [JsonProperty()]
        public bool IsDealerBmsAdministrator { get; set; }
        [JsonProperty()]
        public bool IsSalesPerson { get; set; }
        [JsonProperty()]
        public bool IsSalesCoordinator { get; set; }
        [JsonProperty()]
        public bool IsTechnician { get; set; }
        [JsonProperty()]
        public bool IsAccountsOfficer { get; set; }
        [JsonProperty()]
        public bool IsDealerPrincipal { get; set; }
        [JsonProperty()]
        public string DisplayName { get; set; }
    }

}
