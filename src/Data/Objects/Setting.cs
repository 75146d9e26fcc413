/*
 * Holds application-wide settings as one persistent row: client and database version numbers, the
 * tax rate, upload and note limits, file inactivity timings, announcement texts and connection
 * values for a pricing-tool server. AfterConstruction gives new objects their defaults. Each
 * property writes through SetPropertyValue so the session tracks the change. A nested FieldsClass
 * exposes criteria handles through the lazily built Fields instance. ToSettingInfo copies most
 * values into a SettingInfo, reducing the vendor reference to its ID and reading the upload limit
 * through its defaulting getter.
 */
namespace Expand.Data.Objects
{
    using System;

    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;

    using Expand.Attributes.Data;

    /// <summary>
    /// Maps to table tblSettings. The class is not partial, so all of Setting's members are
    /// declared in this file.
    /// </summary>
    [AuditExcludeClass]
    [Persistent("tblSettings")]
    public class Setting : BaseObject
    {
        /// <summary>
        /// Each property setter below writes its backing field through SetPropertyValue, so the
        /// session sees the change; assigning these fields directly would bypass that tracking.
        /// </summary>
        private string fClientUpdateDownloadUrl;
        private string fTBSPricingToolServerDomain;

        private string fTBSPricingToolServerPassword;

        private string fTBSPricingToolServerUsername;

        #region Fields...

        private string _announcementImportantText;
        private string _announcementText;
        private int _dBBetaVersion;
        /// <summary>
        /// The MaxFileSizeUploadMb getter reads a zero here as 5, so an unset value still yields a
        /// limit.
        /// </summary>
        private int _maxFileSizeUploadMb;
        /// <summary>
        /// Set to true for new objects in AfterConstruction.
        /// </summary>
        private bool fAutoAuthoriseClientHardware;
        /// <summary>
        /// The client versions are long while DBVersion and DBBetaVersion are int; ToSettingInfo
        /// copies each unchanged.
        /// </summary>
        private long fClientBetaVersion;
        private long fClientVersion;
        /// <summary>
        /// A decimal keeps the rate exact; new objects start at 0.1.
        /// </summary>
        private decimal fCurrentTaxRate;
        private int fDBVersion;
        private Dealer fDefaultRCTIRecipient;
        private ReportInfo fDefaultRCTIReport;
        private int fFileInactivityClosureTime;
        private int fFileInactivityWarningTime;
        private int fID;
        private Dealer fInternalDealer;
        private int fNoteAutoLockDayCount;
        private int fNoteNotificationTemplateId;
        private bool fTBSAllowImportPartsPrices;
        private string fTBSPricingToolImportFolder;
        private string fTBSPricingToolServer;
        private string fTBSPricingToolShellPath;
        private Vendor fTBSVendor;
        private int fUrgentNoteRestrictionDailyLimit;

        #endregion

        #region Constructors...
        /// <summary>
        /// The session passed in owns this object: it is loaded, tracked and committed through that
        /// UnitOfWork.
        /// </summary>
        public Setting(UnitOfWork Session)
            : base(Session)
        {
        }

        #endregion

        /// <summary>
        /// XPO calls AfterConstruction for newly created objects but not for rows loaded from the
        /// database, so these two defaults apply only when a Setting is first created. The base
        /// call runs first so the base class's setup comes before them.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            AutoAuthoriseClientHardware = true;
            CurrentTaxRate = 0.1m;
        }

        #region Event...

        /// <summary>
        /// Runs before the object is written. It only defers to the base class, so no extra checks
        /// happen on save.
        /// </summary>
        protected override void OnSaving()
        {
            base.OnSaving();
        }

        #endregion

        #region Properties...

        [Key(true)]
        public int ID
        {
            get { return this.fID; }
            set { this.SetPropertyValue(nameof(ID), ref this.fID, value); }
        }

        /// <summary>
        /// Unlimited size removes the default string length cap for this column, so long
        /// announcement text is stored in full.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string AnnouncementImportantText
        {
            get { return _announcementImportantText; }
            set { SetPropertyValue(nameof(AnnouncementImportantText), ref _announcementImportantText, value); }
        }

        /// <summary>
        /// Uses the same unlimited sizing as AnnouncementImportantText.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string AnnouncementText
        {
            get { return _announcementText; }
            set { SetPropertyValue(nameof(AnnouncementText), ref _announcementText, value); }
        }

        /// <summary>
        /// Defaults to true on new objects; ToSettingInfo passes it on unchanged.
        /// </summary>
        public bool AutoAuthoriseClientHardware
        {
            get { return this.fAutoAuthoriseClientHardware; }
            set { this.SetPropertyValue(nameof(AutoAuthoriseClientHardware), ref this.fAutoAuthoriseClientHardware, value); }
        }

        public long ClientBetaVersion
        {
            get { return this.fClientBetaVersion; }
            set { this.SetPropertyValue(nameof(ClientBetaVersion), ref this.fClientBetaVersion, value); }
        }

        public long ClientVersion
        {
            get { return this.fClientVersion; }
            set { this.SetPropertyValue(nameof(ClientVersion), ref this.fClientVersion, value); }
        }

        /// <summary>
        /// The column length is capped at 250 characters.
        /// </summary>
        [Size(250)]
        public string ClientUpdateDownloadUrl
        {
            get { return this.fClientUpdateDownloadUrl; }
            set { this.SetPropertyValue(nameof(ClientUpdateDownloadUrl), ref this.fClientUpdateDownloadUrl, value); }
        }

        public decimal CurrentTaxRate
        {
            get { return this.fCurrentTaxRate; }
            set { this.SetPropertyValue(nameof(CurrentTaxRate), ref this.fCurrentTaxRate, value); }
        }


        public int DBBetaVersion
        {
            get { return this._dBBetaVersion; }
            set { SetPropertyValue(nameof(DBBetaVersion), ref this._dBBetaVersion, value); }
        }


        public int DBVersion
        {
            get { return this.fDBVersion; }
            set { this.SetPropertyValue(nameof(DBVersion), ref this.fDBVersion, value); }
        }

        /// <summary>
        /// References a ReportInfo row; ToSettingInfo does not copy it.
        /// </summary>
        public ReportInfo DefaultRCTIReport
        {
            get { return this.fDefaultRCTIReport; }
            set { this.SetPropertyValue(nameof(DefaultRCTIReport), ref this.fDefaultRCTIReport, value); }
        }

        /// <summary>
        /// Both inactivity times are stored as given and passed to SettingInfo unchanged.
        /// </summary>
        public int FileInactivityClosureTime
        {
            get { return this.fFileInactivityClosureTime; }
            set { this.SetPropertyValue(nameof(FileInactivityClosureTime), ref this.fFileInactivityClosureTime, value); }
        }

        public int FileInactivityWarningTime
        {
            get { return this.fFileInactivityWarningTime; }
            set { this.SetPropertyValue(nameof(FileInactivityWarningTime), ref this.fFileInactivityWarningTime, value); }
        }

        /// <summary>
        /// References a Dealer row; like DefaultRCTIReport, it is left out of ToSettingInfo's
        /// result.
        /// </summary>
        public Dealer InternalDealer
        {
            get { return this.fInternalDealer; }
            set { this.SetPropertyValue(nameof(InternalDealer), ref this.fInternalDealer, value); }
        }


        /// <summary>
        /// The getter substitutes 5 when the stored value is 0: stored 0 reads as 5, stored 20
        /// reads as 20, and negatives pass through unchanged. The setter stores the raw value, so
        /// writing 0 keeps returning 5.
        /// </summary>
        public int MaxFileSizeUploadMb
        {
            get { return _maxFileSizeUploadMb == 0 ? 5 : _maxFileSizeUploadMb; }
            set { SetPropertyValue(nameof(MaxFileSizeUploadMb), ref this._maxFileSizeUploadMb, value); }
        }

        /// <summary>
        /// Unlike most setters here, the change name comes from
        /// Fields.NoteAutoLockDayCount.PropertyName, which ties it to
        /// NoteAutoLockDayCountFieldName. That constant must stay equal to this property's name.
        /// </summary>
        public int NoteAutoLockDayCount
        {
            get { return this.fNoteAutoLockDayCount; }
            set { this.SetPropertyValue(Fields.NoteAutoLockDayCount.PropertyName, ref this.fNoteAutoLockDayCount, value); }
        }

        public int NoteNotificationTemplateId
        {
            get { return this.fNoteNotificationTemplateId; }
            set { this.SetPropertyValue(nameof(NoteNotificationTemplateId), ref this.fNoteNotificationTemplateId, value); }
        }

        /// <summary>
        /// Uses the same naming pattern as NoteAutoLockDayCount: the change name is read from the
        /// Fields handle, so its constant must match this property's name.
        /// </summary>
        public bool TBSAllowImportPartsPrices
        {
            get { return this.fTBSAllowImportPartsPrices; }
            set { this.SetPropertyValue(Fields.TBSAllowImportPartsPrices.PropertyName, ref this.fTBSAllowImportPartsPrices, value); }
        }

        public string TBSPricingToolImportFolder
        {
            get { return this.fTBSPricingToolImportFolder; }
            set { this.SetPropertyValue(Fields.TBSPricingToolImportFolder, ref this.fTBSPricingToolImportFolder, value); }
        }

        public string TBSPricingToolServer
        {
            get { return this.fTBSPricingToolServer; }
            set { this.SetPropertyValue(Fields.TBSPricingToolServer, ref this.fTBSPricingToolServer, value); }
        }

        public string TBSPricingToolServerDomain
        {
            get { return this.fTBSPricingToolServerDomain; }
            set { this.SetPropertyValue(Fields.TBSPricingToolServerDomain, ref this.fTBSPricingToolServerDomain, value); }
        }

        public string TBSPricingToolServerPassword
        {
            get { return this.fTBSPricingToolServerPassword; }
            set { this.SetPropertyValue(Fields.TBSPricingToolServerPassword, ref this.fTBSPricingToolServerPassword, value); }
        }

        public string TBSPricingToolServerUsername
        {
            get { return this.fTBSPricingToolServerUsername; }
            set { this.SetPropertyValue(Fields.TBSPricingToolServerUsername, ref this.fTBSPricingToolServerUsername, value); }
        }

        /// <summary>
        /// Persistent renames the column to TSShellPath. Criteria still use the property name
        /// TBSPricingToolShellPath, as in TBSPricingToolShellPathFieldName.
        /// </summary>
        [Persistent("TSShellPath")]
        public string TBSPricingToolShellPath
        {
            get { return this.fTBSPricingToolShellPath; }
            set { this.SetPropertyValue(Fields.TBSPricingToolShellPath, ref this.fTBSPricingToolShellPath, value); }
        }

        /// <summary>
        /// References a Vendor row; ToSettingInfo keeps only its ID, or 0 when none is set.
        /// </summary>
        public Vendor TBSVendor
        {
            get { return this.fTBSVendor; }
            set { this.SetPropertyValue(Fields.TBSVendor.PropertyName, ref this.fTBSVendor, value); }
        }

        /// <summary>
        /// Copied to SettingInfo unchanged, along with the other note limits.
        /// </summary>
        public int UrgentNoteRestrictionDailyLimit
        {
            get { return this.fUrgentNoteRestrictionDailyLimit; }
            set { this.SetPropertyValue(nameof(UrgentNoteRestrictionDailyLimit), ref this.fUrgentNoteRestrictionDailyLimit, value); }
        }

        #endregion

        #region Fields...

        /// <summary>
        /// Criteria handles for Setting. Scalar properties get OperandProperty values. Reference
        /// properties get the referenced class's own FieldsClass, built with this property's nested
        /// name, so criteria can reach into Dealer, ReportInfo, Part or Vendor fields.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            #region Constants...

            /// <summary>
            /// Each constant is the name segment the matching handle below passes to GetNestedName;
            /// renaming a property means renaming its constant at the same time.
            /// </summary>
            public const String AnnouncementImportantTextFieldName = "AnnouncementImportantText";
            public const String AnnouncementTextFieldName = "AnnouncementText";
            public const String AutoAuthoriseClientHardwareFieldName = "AutoAuthoriseClientHardware";
            public const String CurrentTaxRateFieldName = "CurrentTaxRate";
            public const String DBBetaVersionFieldName = "DBBetaVersion";

            public const String DBVersionFieldName = "DBVersion";

            public const String DefaultRCTIRecipientFieldName = "DefaultRCTIRecipient";

            public const String DefaultRCTIReportFieldName = "DefaultRCTIReport";

            public const String FileInactivityClosureTimeFieldName = "FileInactivityClosureTime";

            public const String FileInactivityWarningTimeFieldName = "FileInactivityWarningTime";

            public const String IDFieldName = "ID";

            public const String InternalDealerFieldName = "InternalDealer";

            public const String LocalisationFieldName = "Localisation";

            public const String LocalisationXmlFieldName = "LocalisationXml";

            public const String MaxFileSizeUploadMbFieldName = "MaxFileSizeUploadMb";

            public const String NoteAutoLockDayCountFieldName = "NoteAutoLockDayCount";

            public const String NoteNotificationTemplateIdFieldName = "NoteNotificationTemplateId";

            public const String TBSAllowImportPartsPricesFieldName = "TBSAllowImportPartsPrices";

            public const String TBSCommissionPartFieldName = "TBSCommissionPart";

            public const String TBSOEMPartFieldName = "TBSOEMPart";

            public const String TBSPricingToolImportFolderFieldName = "TBSPricingToolImportFolder";

            public const String TBSPricingToolServerDomainFieldName = "TBSPricingToolServerDomain";

            public const String TBSPricingToolServerFieldName = "TBSPricingToolServer";

            public const String TBSPricingToolServerPasswordFieldName = "TBSPricingToolServerPassword";

            public const String TBSPricingToolServerUsernameFieldName = "TBSPricingToolServerUsername";

            public const String TBSPricingToolShellPathFieldName = "TBSPricingToolShellPath";

            public const String TBSVendorFieldName = "TBSVendor";

            public const String UrgentNoteRestrictionDailyLimitFieldName = "UrgentNoteRestrictionDailyLimit";

            #endregion

            #region Constructors...

            /// <summary>
            /// Used for the root Fields instance, which has no prefix.
            /// </summary>
            public FieldsClass()
            {
            }

            /// <summary>
            /// Used when Setting is reached through another class's reference; the name becomes the
            /// prefix of every handle.
            /// </summary>
            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }

            #endregion

            #region Properties...

            /// <summary>
            /// Each handle getter returns a new object per read, so handles can be stored or
            /// combined freely.
            /// </summary>
            public OperandProperty AnnouncementImportantText
            {
                get { return new OperandProperty(this.GetNestedName(AnnouncementImportantTextFieldName)); }
            }

            public OperandProperty AnnouncementText
            {
                get { return new OperandProperty(this.GetNestedName(AnnouncementTextFieldName)); }
            }

            public OperandProperty AutoAuthoriseClientHardware
            {
                get { return new OperandProperty(this.GetNestedName(AutoAuthoriseClientHardwareFieldName)); }
            }

            public OperandProperty CurrentTaxRate
            {
                get { return new OperandProperty(this.GetNestedName(CurrentTaxRateFieldName)); }
            }

            public OperandProperty DBBetaVersion
            {
                get { return new OperandProperty(this.GetNestedName(DBBetaVersionFieldName)); }
            }

            public OperandProperty DBVersion
            {
                get { return new OperandProperty(this.GetNestedName(DBVersionFieldName)); }
            }

            public Dealer.FieldsClass DefaultRCTIRecipient
            {
                get { return new Dealer.FieldsClass(this.GetNestedName(DefaultRCTIRecipientFieldName)); }
            }

            /// <summary>
            /// Returns ReportInfo's field set rooted at DefaultRCTIReport, so a criterion can
            /// filter on the report's own properties.
            /// </summary>
            public ReportInfo.FieldsClass DefaultRCTIReport
            {
                get { return new ReportInfo.FieldsClass(this.GetNestedName(DefaultRCTIReportFieldName)); }
            }

            public OperandProperty FileInactivityClosureTime
            {
                get { return new OperandProperty(this.GetNestedName(FileInactivityClosureTimeFieldName)); }
            }

            public OperandProperty FileInactivityWarningTime
            {
                get { return new OperandProperty(this.GetNestedName(FileInactivityWarningTimeFieldName)); }
            }

            public OperandProperty ID
            {
                get { return new OperandProperty(this.GetNestedName(IDFieldName)); }
            }

            /// <summary>
            /// Follows the same pattern for InternalDealer, rooted in Dealer's field set.
            /// </summary>
            public Dealer.FieldsClass InternalDealer
            {
                get { return new Dealer.FieldsClass(this.GetNestedName(InternalDealerFieldName)); }
            }

            public OperandProperty Localisation
            {
                get { return new OperandProperty(this.GetNestedName(LocalisationFieldName)); }
            }

            public OperandProperty LocalisationXml
            {
                get { return new OperandProperty(this.GetNestedName(LocalisationXmlFieldName)); }
            }

            public OperandProperty MaxFileSizeUploadMb
            {
                get { return new OperandProperty(this.GetNestedName(MaxFileSizeUploadMbFieldName)); }
            }

            public OperandProperty NoteAutoLockDayCount
            {
                get { return new OperandProperty(this.GetNestedName(NoteAutoLockDayCountFieldName)); }
            }

            public OperandProperty NoteNotificationTemplateId
            {
                get { return new OperandProperty(this.GetNestedName(NoteNotificationTemplateIdFieldName)); }
            }

            public OperandProperty TBSAllowImportPartsPrices
            {
                get { return new OperandProperty(this.GetNestedName(TBSAllowImportPartsPricesFieldName)); }
            }

            public Part.FieldsClass TBSCommissionPart
            {
                get { return new Part.FieldsClass(this.GetNestedName(TBSCommissionPartFieldName)); }
            }

            public Part.FieldsClass TBSOEMPart
            {
                get { return new Part.FieldsClass(this.GetNestedName(TBSOEMPartFieldName)); }
            }

            public OperandProperty TBSPricingToolImportFolder
            {
                get { return new OperandProperty(this.GetNestedName(TBSPricingToolImportFolderFieldName)); }
            }

            public OperandProperty TBSPricingToolServer
            {
                get { return new OperandProperty(this.GetNestedName(TBSPricingToolServerFieldName)); }
            }

            public OperandProperty TBSPricingToolServerDomain
            {
                get { return new OperandProperty(this.GetNestedName(TBSPricingToolServerDomainFieldName)); }
            }

            public OperandProperty TBSPricingToolServerPassword
            {
                get { return new OperandProperty(this.GetNestedName(TBSPricingToolServerPasswordFieldName)); }
            }

            public OperandProperty TBSPricingToolServerUsername
            {
                get { return new OperandProperty(this.GetNestedName(TBSPricingToolServerUsernameFieldName)); }
            }

            public OperandProperty TBSPricingToolShellPath
            {
                get { return new OperandProperty(this.GetNestedName(TBSPricingToolShellPathFieldName)); }
            }

            /// <summary>
            /// Returns Vendor's field set rooted at TBSVendor, so criteria can test vendor
            /// properties through the reference.
            /// </summary>
            public Vendor.FieldsClass TBSVendor
            {
                get { return new Vendor.FieldsClass(this.GetNestedName(TBSVendorFieldName)); }
            }

            public OperandProperty UrgentNoteRestrictionDailyLimit
            {
                get { return new OperandProperty(this.GetNestedName(UrgentNoteRestrictionDailyLimitFieldName)); }
            }

            #endregion
        }

        /// <summary>
        /// Cache for the root field set; it is null until Fields is first read.
        /// </summary>
        private static FieldsClass fFields;

        /// <summary>
        /// Built on first read and reused afterwards. Several setters above read it, so the first
        /// write to one of those properties may also create it.
        /// </summary>
        public static FieldsClass Fields
        {
            get
            {
                if (ReferenceEquals(fFields, null))
                    fFields = new FieldsClass();
                return fFields;
            }
        }

        #endregion

        #region Overrides...

        /// <summary>
        /// Returns an empty string whatever the field values.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Builds a SettingInfo snapshot of the current values. Values are read through the
        /// properties, so MaxFileSizeUploadMb arrives as 5 when stored as 0, and TBSVendor becomes
        /// its ID, or 0 when null via ?. and ??. The announcement texts, DefaultRCTIReport and
        /// InternalDealer are not copied, and the result does not follow later changes to this
        /// object.
        /// </summary>
        public SettingInfo ToSettingInfo()
        {
            return new SettingInfo
                       {
                           AutoAuthoriseClientHardware = AutoAuthoriseClientHardware,
                           ClientBetaVersion = ClientBetaVersion,
                           ClientUpdateDownloadUrl = ClientUpdateDownloadUrl,
                           ClientVersion = ClientVersion,
                           CurrentTaxRate = CurrentTaxRate,
                           DBVersion = DBVersion,
                           DBBetaVersion = DBBetaVersion,
                           FileInactivityClosureTime = FileInactivityClosureTime,
                           FileInactivityWarningTime = FileInactivityWarningTime,
                           ID = ID,
                           TBSVendorID = this.TBSVendor?.ID ?? 0,
                           MaxFileSizeUploadMb = MaxFileSizeUploadMb,
                           NoteAutoLockDayCount = this.NoteAutoLockDayCount,
                           NoteNotificationTemplateId = NoteNotificationTemplateId,
                           TBSAllowImportPartsPrices = TBSAllowImportPartsPrices,
                           TBSPricingToolImportFolder = TBSPricingToolImportFolder,
                           TBSPricingToolServer = TBSPricingToolServer,
                           TBSPricingToolServerDomain = TBSPricingToolServerDomain,
                           TBSPricingToolServerPassword = TBSPricingToolServerPassword,
                           TBSPricingToolServerUsername = TBSPricingToolServerUsername,
                           TBSPricingToolShellPath = TBSPricingToolShellPath,
                           UrgentNoteRestrictionDailyLimit = this.UrgentNoteRestrictionDailyLimit
                       };
        }
    }
}
