/*
 * Extends the loaded user with the dealer's band template assignments and a separately supplied
 * settings object.
 */
using Expand.Data.Objects;
using System;

namespace Expand.Data.Objects {
    [Serializable]
    public class MainUserInfo : UserInfo {
        public SettingInfo SettingInfo { get; set; }

        public override void LoadUser(User User) {
            base.LoadUser(User);

            // Dealer is populated by base.LoadUser, so this must run after it; the assignments
            // start empty.
            if (User.Dealer != null) {
                this.Dealer.BandAssignments.Clear();
                // Entries are keyed by assignment ID, and a repeated ID keeps the first one.
                foreach (var Assignment in User.Dealer.BandAssignments) {
                    if (!this.Dealer.BandAssignments.ContainsKey(Assignment.ID)) {
                        this.Dealer.BandAssignments.Add(Assignment.ID, Assignment.ToDealerBandTemplateAssignmentInfo());
                    }
                }
            }
        }

        /// <summary>
        /// LoadUser does not fill SettingInfo, so it stays null until this or the property setter
        /// runs.
        /// </summary>
        public void SetSettings(SettingInfo Settings) {
            SettingInfo = Settings;
        }
    }
}
