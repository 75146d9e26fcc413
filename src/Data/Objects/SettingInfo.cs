namespace Expand.Data.Objects
{
    using System;

    /// <summary>
    /// Plain serializable holder, not an XPO object: changes are not tracked and nothing saves it
    /// by itself.
    /// </summary>
    [Serializable]
    public class SettingInfo
    {
        public int ID
        {
            get
            {
                return fID;
            }

            set
            {
                fID = value;
            }
        }

        private int fID;

        public int DBVersion
        {
            get
            {
                return _DBVersion;
            }

            set
            {
                _DBVersion = value;
            }
        }

        private int _DBVersion;

        /// <summary>
        /// Held next to DBVersion so that beta and release versions of the database can be stored
        /// apart.
        /// </summary>
        public int DBBetaVersion { get; set; }

        /// <summary>
        ///     Auto Authorise Client Hardware
        /// </summary>
        public bool AutoAuthoriseClientHardware { get; set; }

        /// <summary>
        ///     Maximum File Size For Upload
        /// </summary>
        public int MaxFileSizeUploadMb
        {
            get
            {
                return fMaxFileSizeUploadMb;
            }

            set
            {
                fMaxFileSizeUploadMb = value;
            }
        }

        /// <summary>
        ///     Current Tax Rate
        /// </summary>
        public decimal CurrentTaxRate { get; set; }

        /// <summary>
        ///     Note Review Lock days
        /// </summary>
        public int NoteAutoLockDayCount { get; set; }

        /// <summary>
        ///     TelleVex Sales API shell path
        /// </summary>
        public string TBSPricingToolShellPath { get; set; }

        /// <summary>
        ///     TelleVex Sales API Server
        /// </summary>
        public string TBSPricingToolServer { get; set; }

        /// <summary>
        ///     TelleVex Sales Import Folder
        /// </summary>
        public string TBSPricingToolImportFolder { get; set; }

        /// <summary>
        ///     TelleVex Sales Server Domain
        /// </summary>
        public string TBSPricingToolServerDomain { get; set; }

        /// <summary>
        ///     TelleVex Sales Server Username
        /// </summary>
        public string TBSPricingToolServerUsername { get; set; }

        /// <summary>
        ///     TelleVex Sales Importing supplier parts
        /// </summary>
        public bool TBSAllowImportPartsPrices { get; set; }

        /// <summary>
        ///     TelleVex Sales Loader Server Password
        /// </summary>
        public string TBSPricingToolServerPassword { get; set; }

        public int NoteNotificationTemplateId { get; set; }

        /// <summary>
        ///     Max Urgent Notes per day per file
        /// </summary>
        public int UrgentNoteRestrictionDailyLimit { get; set; }

        /// <summary>
        ///     Auto Close Inactive Files Time
        /// </summary>
        public int FileInactivityClosureTime { get; set; }

        /// <summary>
        ///     File Inactivity Warning Time
        /// </summary>
        public int FileInactivityWarningTime { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating BetaClientVersion.
        /// </summary>
        public long ClientBetaVersion { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating ClientVersion.
        /// </summary>
        public long ClientVersion { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating ClientUpdateDownloadUrl.
        /// </summary>
        public string ClientUpdateDownloadUrl { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating TBSVendorID.
        /// </summary>
        public int TBSVendorID { get; set; }

        /// <summary>
        /// Private and never called here; it always returns an empty string.
        /// </summary>
        private string IBmsSetting_ToString()
        {
            return string.Empty;
        }

        public SettingInfo()
        {
        }

        private int fMaxFileSizeUploadMb;
    }
}
