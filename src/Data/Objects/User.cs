/*
 * Persists a system user: identity, contact, payroll and login data, plus links to dealers, roles,
 * supervisors, notes and activities. Several setters keep related values in step. Changing Dealer
 * or a role flag runs CheckPrimaryPositions to claim or free the dealer's primary slots,
 * deactivation revokes login, and the token and reset setters stamp times. A plain Password stays
 * in memory until OnSaving hashes it into PasswordHash. Reminder criteria, activity views and
 * GetUserActivityReportHtml query notes, sales and activities, and SendUserActivityReport decides
 * when a daily or weekly report is due. The nested FieldsClass, shared through Fields, builds the
 * typed paths that these criteria use.
 */
namespace Expand.Data.Objects {
    using DevExpress.Data;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
    using Expand.Attributes.Data;
    using Expand.Extensions;
    using Expand.Security;
    using Expand.Security.Authentication;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// The object maps to the tblUser table and names Fullname as its default display property.
    /// Inactive is the property named by ActiveFlagField. Attachments are filed under
    /// AttachmentType.User, the same value that GetAttachmentType returns and that the Attachments
    /// collection filters on.
    /// </summary>
    [Persistent("tblUser")]
    [DefaultProperty(nameof(Fullname))]
    [ActiveFlagField(nameof(Inactive))]
    [AttachmentSupported(AttachmentType.User)]
    public class User : BaseObject, IDealerObject, IDealerLinkObject, IActivitiesObject {
        private string lastName;
        private string firstName;
        private Guid securityStamp;
        private DateTime? fLastUserActivityDailyReportSentOn;
        private DateTime? fLastUserActivityWeeklyReportSentOn;
        private string fActivityReportSettingsData;
        private string fUserActivityReportSettingData;
        private DateTime? fLastUserActivityReportSentOn;
        private DateTime? fLastReminderListSentOn;
        private Note fDealerAdminRequest;
        /// <summary>
        /// Stored in a column named after the public property. The public PasswordResetRequestOn
        /// only reads this field, converting it to local time, and only the PasswordResetRequest
        /// setter writes it, in UTC.
        /// </summary>
        [Persistent(nameof(PasswordResetRequestOn))]
        private DateTime? fPasswordResetRequestOn;
        private Guid fPasswordResetRequest;
        private bool fIsP2PSupervisor;
        private bool fIsP2PCoordinator;
        /// <summary>
        /// Persisted backing field for TokenCreatedOn, excluded from audit and stored through
        /// DateTimeZoneConverter. It has no public setter, and the TokenHash setter is the only
        /// code here that writes it.
        /// </summary>
        [Persistent(nameof(TokenCreatedOn))]
        [AuditExcludedProperty()]
        [ValueConverter(typeof(DateTimeZoneConverter))]
        private DateTime _tokenCreatedOn;
        /// <summary>
        /// Shared cache behind the static Fields accessor. It is created on first read and then
        /// reused by every User.
        /// </summary>
        private static User.FieldsClass fFields;
        /// <summary>
        /// Cache for the Attachments collection, filled on the first read of that property.
        /// </summary>
        private XPCollection<Attachment> _Attachments;
        private string _emailAddressENS;
        private int _failedPasswordAttemptCount;
        private DateTime _failedPasswordAttemptWindowStart;
        private bool _ignoreBroadcastAnnouncements;
        private bool _isAccountsOfficer;
        private bool _isDealerPrincipal;
        private bool _isLockedOut;
        private bool _isSalesCoordinator;
        private bool _isSuperUser;
        private DateTime _lastActivityDate;
        private DateTime _lastLockOutDate;
        private DateTime _lastPasswordChangedDate;
        private string _passwordHash;
        private string _position;
        private UserRole _role;
        private string _settingsData;
        private string _tokenHash;
        private string fAddress1;
        private string fAddress2;
        private bool fAllowLogin;
        private string fBankAccountName;
        private string fBankAccountNumber;
        private string fBankBsb;
        private string fBankCompany;
        private DateTime? fDateOfBirth;
        private Dealer fDealer;
        private DealerGroup fDealerGroup;
        private string fEmailAddress;
        private DateTime? fEmploymentStarted;
        private DateTime? fEmploymentTerminated;
        private string fFax;
        private string fFullname;
        private string fGender;
        private string fGeneralNotes;
        private decimal fHourlyCharge;
        private decimal fHourlyCost;
        private int fID;
        private bool fInactive;
        private string fInitials;
        private bool fIsDealerBmsAdministrator;
        private bool fIsSalesPerson;
        private bool fIsTechnician;
        private decimal fKM_Cost;
        private string fMailingAddress1;
        private string fMailingAddress2;
        private string fMailingPostCode;
        private string fMailingState;
        private string fMailingSuburb;
        private string fMobile;
        private string fPassword;
        private string fPhone;
        private string fPostCode;
        private string fState;
        private string fSuburb;
        private string fSuperannuationProvider;
        private string fSuperannuationReference;
        private string fTaxNumber;
        private string fUsername;
        private bool fWeb;
        private string fWorkExtension;
        /// <summary>
        /// Cache shared by ToUserInfo and ToMainUserInfo. ToUserInfo returns whatever is cached,
        /// whichever method filled it. ToMainUserInfo replaces the cache unless it already holds a
        /// MainUserInfo. Nothing here clears it, so edits made to this user after it is filled do
        /// not reach the cached object.
        /// </summary>
        private UserInfo fUserInfo;

        /// <summary>
        /// Walks the supervision tree depth first and adds every user reachable through Supervises,
        /// keyed by ID, with the UserInfo from ToUserInfo. The ContainsKey check stops revisits,
        /// which also ends cycles. If A supervises B and B supervises A, calling this on A adds B,
        /// recurses into B, adds A, recurses into A, finds B already present and stops. The
        /// starting user is added only when such a cycle leads back to it. A null dictionary
        /// returns at once.
        /// </summary>
        public void AddSupervisesUserInfoList(ref Dictionary<int, UserInfo> currentList) {
            if (currentList == null) {
                return ;
            }
            foreach (User currentUser in Supervises) {
                if (!(currentList.ContainsKey(currentUser.ID))) {
                    currentList.Add(currentUser.ID, currentUser.ToUserInfo());
                    // Recursion follows only users added by this step, so each user's Supervises
                    // collection is enumerated at most once per walk.
                    currentUser.AddSupervisesUserInfoList(ref currentList);
                }
            }
        }

        [Size(150)]
        public string FirstName {
            get {
                // With no stored first name, the getter falls back to the text before the first
                // space in Fullname. "Ann Lee" gives "Ann", a name without spaces comes back
                // whole, a leading space gives an empty string, and a null Fullname gives null.
                // The fallback is computed on each read and never written to firstName.
                if (string.IsNullOrEmpty(firstName)) {
                    return Fullname?.Split(" ".ToCharArray())[0];
                }
                return firstName;
            }
            set => this.SetPropertyValue(nameof(FirstName), ref firstName, value);
        }

        [Size(150)]
        public string LastName {
            get => lastName;
            set => this.SetPropertyValue(nameof(LastName), ref lastName, value);
        }


        /// <summary>
        /// Fills the supplied object, or a new T when none is given, through LoadUser and returns
        /// it. Unlike ToUserInfo(), this never reads or writes the fUserInfo cache, so every call
        /// loads afresh.
        /// </summary>
        public T ToUserInfo<T>(T Obj = null) where T : MainUserInfo, new() {
            if (Obj == null) {
                Obj = new T();
            }
            Obj.LoadUser(this);
            return Obj;
        }

        /// <summary>
        /// Aggregated marks these customisation defaults as owned by this user, so XPO deletes them
        /// together with the user.
        /// </summary>
        [Association("User-UICustomisationDefaults"), Aggregated()]
        public XPCollection<UICustomisationDefault> UICustomisationDefaults => GetCollection<UICustomisationDefault>(nameof(UICustomisationDefaults));

        /// <summary>
        /// Returns the cached MainUserInfo, or builds one by querying this user's row by ID,
        /// projecting its fields and applying the given settings. Settings are applied only when
        /// the object is built, so a later call with different settings gets the cached object
        /// unchanged. IsSuperUser is taken from this instance, where it is a type test, rather than
        /// from the query row. A plain UserInfo left in the cache by ToUserInfo is replaced here.
        /// </summary>
        public MainUserInfo ToMainUserInfo(SettingInfo Settings) {
            if (fUserInfo == null || !(fUserInfo is MainUserInfo)) {
                var q = from u in Session.Query<User>()
                        where u.ID == ID
                        select new MainUserInfo {
                            ID = u.ID,
                            Fullname = u.Fullname,
                            DisplayName = u.DisplayName,
                            EmailAddress = u.EmailAddress,
                            GUID = u.GUID,
                            FirstName = u.FirstName,
                            LastName = u.LastName,
                            Initials = u.Initials,
                            IsAccountsOfficer = u.IsAccountsOfficer,
                            IsDealerBmsAdministrator = u.IsDealerBmsAdministrator,
                            IsDealerPrincipal = u.IsDealerPrincipal,
                            IsSalesCoordinator = u.IsSalesCoordinator,
                            IsSalesPerson = u.IsSalesPerson,
                            IsSuperUser = this.IsSuperUser,
                            IsTechnician = u.IsTechnician,
                            Mobile = u.Mobile,
                            Phone = u.Phone,
                            Position = u.Position,
                            Username = u.Username,
                            UserSettingsData = u.SettingsData
                        };
                fUserInfo = q.FirstOrDefault();
                ((MainUserInfo)(object)fUserInfo).SetSettings(Settings);
            }
            return (MainUserInfo)(object)fUserInfo;
        }


        /// <summary>
        /// Creates and loads a UserInfo only on the first call. After that the same object is
        /// returned, even if this user's fields change. If ToMainUserInfo ran first, its
        /// MainUserInfo is returned instead.
        /// </summary>
        public UserInfo ToUserInfo() {
            if (fUserInfo == null) {
                if (fUserInfo == null) {
                    fUserInfo = new UserInfo();
                }
                fUserInfo.LoadUser(this);
            }
            return fUserInfo;
        }

        public bool IsP2PCoordinator {
            get {
                return fIsP2PCoordinator;
            }
            set {
                SetPropertyValue(nameof(IsP2PCoordinator), ref fIsP2PCoordinator, value);
            }
        }

        public bool IsP2PSupervisor {
            get {
                return fIsP2PSupervisor;
            }
            set {
                SetPropertyValue(nameof(IsP2PSupervisor), ref fIsP2PSupervisor, value);
            }
        }

        /// <summary>
        /// Every user is created inside a UnitOfWork. CreateUserViewActivity and the report queries
        /// below all work through this session.
        /// </summary>
        public User(UnitOfWork Session) : base(Session) {
            return ;
        }

        /// <summary>
        /// Overload that wraps a user ID as a constant. For example, GetReminderCriteria(day, 42)
        /// matches open reminders for user 42 due by the end of that day. The Reminders Due report
        /// section calls it with DateTime.Today.
        /// </summary>
        public static CriteriaOperator GetReminderCriteria(DateTime ReminderDate, int UserId) {
            return GetReminderCriteria(ReminderDate, new OperandValue(UserId));
        }

        /// <summary>
        /// Matches notes whose reminder is for the given user, is not done, and is due at or before
        /// the last second of ReminderDate's day. Overdue reminders from earlier days are therefore
        /// included, and the time part of ReminderDate is ignored. The end of day is built from the
        /// date parts with unspecified kind, which ToUniversalTime treats as local time. The bound
        /// is thus local 23:59:59 expressed in UTC. userValue may be a constant or a property
        /// reference, so one criteria serves both a single user and a join.
        /// </summary>
        public static CriteriaOperator GetReminderCriteria(DateTime ReminderDate, CriteriaOperator userValue) {
            var EndOfReminderDate = new DateTime(ReminderDate.Year, ReminderDate.Month, ReminderDate.Day, 23, 59, 59).ToUniversalTime();
            return new GroupOperator(new BinaryOperator(Note.Fields.ReminderFor.ID, userValue, BinaryOperatorType.Equal), new BinaryOperator(Note.Fields.ReminderDue, EndOfReminderDate, BinaryOperatorType.LessOrEqual), new BinaryOperator(Note.Fields.ReminderDone, new OperandValue(false), BinaryOperatorType.Equal));
        }

        /// <summary>
        /// Builds a correlated count of open reminders per user. The join runs over Note, and
        /// "^.ID" refers to the ID of the outer User row, so each user row in a query gets its own
        /// count of reminders due by the end of ReminderDate's day.
        /// </summary>
        public static CriteriaOperator GetReminderJoinOperandField(DateTime ReminderDate) {
            return new JoinOperand(typeof(Note).Name, GetReminderCriteria(ReminderDate, new OperandProperty("^." + Fields.ID.PropertyName)), Aggregate.Count, null);
        }

        public override void AfterConstruction() {
            base.AfterConstruction();
        }

        /// <summary>
        /// Returns the instance of this user that belongs to the given unit of work, looked up by
        /// ID. It is a separate object from this one.
        /// </summary>
        public User FromSession(UnitOfWork Session) {
            return Session.GetObjectByKey<User>(ID);
        }

        public override AttachmentType GetAttachmentType() {
            return AttachmentType.User;
        }

        public Guid SecurityStamp {
            get {
                return securityStamp;
            }
            set {
                SetPropertyValue(nameof(SecurityStamp), ref securityStamp, value);
            }
        }

        /// <summary>
        /// Delayed means XPO loads this note only when the property is first read, not together
        /// with the user. The string passed to the delayed get and set must match the property
        /// name.
        /// </summary>
        [Delayed()]
        public Note DealerAdminRequest {
            get {
                return GetDelayedPropertyValue<Note>("DealerAdminRequest");
            }
            set {
                SetDelayedPropertyValue("DealerAdminRequest", value);
            }
        }



        /// <summary>
        /// Starts a thread-pool task that builds a view of this user's "View" activities, adding
        /// the ID columns of the sale, dealer, entity, project, supplier or user each activity
        /// points at. The caller's criteria is combined with the fixed filter. An unsaved user
        /// filters on -1 in place of its key.
        /// </summary>
        public Task<XPView> GetUserViewHistory(CriteriaOperator Criteria = null) {
            return Task.Run(() => {
                var Result = UserActivity.GetBaseView() as XPView;
                Result.AddProperty(UserActivity.Fields.Sale.ID);
                Result.AddProperty(UserActivity.Fields.Dealer.ID);
                Result.AddProperty(UserActivity.Fields.Entity.ID);
                Result.AddProperty(UserActivity.Fields.Project.ID);
                Result.AddProperty(UserActivity.Fields.Supplier.ID);
                Result.AddProperty(UserActivity.Fields.User.ID);
                Result.Criteria = Result.Criteria.AddWith(UserActivity.Fields.ActivityType == "View" & UserActivity.Fields.CreatedBy.ID == (IsNew ? -1 : ID));
                Result.Criteria = Result.Criteria.AddWith(Criteria);
                // Reading Count makes the view fetch its rows inside the task, so the caller
                // receives a view that is already loaded.
                int i = Result.Count;
                return Result;
            });
        }


        /// <summary>
        /// Follows the same pattern as GetUserViewHistory, but for "WatchingSale" activities and
        /// with only the sale ID column. GetUserActivityReportHtml reads that column to load the
        /// watched sales.
        /// </summary>
        public Task<XPView> GetUserSalesWatching(CriteriaOperator Criteria = null) {
            return Task.Run(() => {
                var Result = UserActivity.GetBaseView() as XPView;
                Result.AddProperty(UserActivity.Fields.Sale.ID);
                Result.Criteria = Result.Criteria.AddWith(UserActivity.Fields.ActivityType == "WatchingSale" & UserActivity.Fields.CreatedBy.ID == (IsNew ? -1 : ID));
                Result.Criteria = Result.Criteria.AddWith(Criteria);
                int i = Result.Count;
                return Result;
            });
        }

        /// <summary>
        /// Adds a password-strength error for the Password property only, and only while a plain
        /// password is held in memory. Once OnSaving has cleared it, no check runs. Each failed
        /// rule from ValidatePasswordStrength maps to one message, and any message makes the error
        /// critical. Approved and unlisted results leave info as the base call set it.
        /// </summary>
        public override void OnGetPropertyError(string propertyName, DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info) {
            base.OnGetPropertyError(propertyName, info);
            if ((propertyName ?? "") == (nameof(Password) ?? "") & !string.IsNullOrEmpty(Password)) {
                var vResult = AuthenticationModule.ValidatePasswordStrength(Username, Password);
                string vErrorMessage = string.Empty;
                switch (vResult) {
                    case PasswordStrengthResultEnum.FailedPasswordLengthTooSmall:
                        vErrorMessage = "Password does not meet complexity rules, password must be at least 8 characters long";
                        break;
                    case PasswordStrengthResultEnum.FailedPasswordBlacklisted:
                        vErrorMessage = "Password does not meet complexity rules, password is blacklisted and cannot be used";
                        break;
                    case PasswordStrengthResultEnum.FailedPasswordContainsName:
                        vErrorMessage = "Password does not meet complexity rules, password contains user name";
                        break;
                    case PasswordStrengthResultEnum.FailedPasswordContainsPhone:
                        vErrorMessage = "Password does not meet complexity rules, password contains user phone number";
                        break;
                    case PasswordStrengthResultEnum.FailedPasswordContainsDealer:
                        vErrorMessage = "Password does not meet complexity rules, password contains user dealer";
                        break;
                    case PasswordStrengthResultEnum.Approved:
                    default:
                        vErrorMessage = string.Empty;
                        break;
                }
                if ((vErrorMessage ?? "") != (string.Empty ?? "")) {
                    info.ErrorText = vErrorMessage;
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                }
            }
        }

        /// <summary>
        /// Renders the user as DisplayName wherever the object is turned into text, for example in
        /// lookups and lists.
        /// </summary>
        public override string ToString() {
            return DisplayName;
        }

        /// <summary>
        /// Before each save, a plain password held in memory is hashed with this object's GUID into
        /// PasswordHash and then cleared. Clearing it goes through the Password setter, which
        /// stamps LastPasswordChangedDate. The PasswordHash setter also stamps it when the hash
        /// changes on a ready object. With no plain password set, the stored hash is left as it is.
        /// </summary>
        protected override void OnSaving() {
            base.OnSaving();
            if (!string.IsNullOrEmpty(Password)) {
                PasswordHash = AuthenticationModule.HashPassword(GUID, Password);
                Password = null;
            }
        }

        /// <summary>
        /// Records a view activity through UserActivity.CreateViewActivity. With CommitChanges
        /// true, it commits the whole unit of work, which saves every pending change in that
        /// session, not only the new activity. Pass false to keep the activity pending alongside
        /// other edits.
        /// </summary>
        public UserActivity CreateUserViewActivity(User user, bool CommitChanges = true) {
            var result = UserActivity.CreateViewActivity(this);
            if (CommitChanges) {
                Session.CommitChanges();
            }
            return result;
        }



        [Key(true)]
        public int ID {
            get {
                return fID;
            }
            set {
                SetPropertyValue(nameof(ID), ref fID, value);
            }
        }

        [Association("UserActivities")]
        public XPCollection<UserActivity> Activities {
            get {
                return GetCollection<UserActivity>(nameof(Activities));
            }
        }

        [Size(150)]
        public string Address1 {
            get {
                return fAddress1;
            }
            set {
                SetPropertyValue(nameof(Address1), ref fAddress1, value);
            }
        }

        [Size(150)]
        public string Address2 {
            get {
                return fAddress2;
            }
            set {
                SetPropertyValue(nameof(Address2), ref fAddress2, value);
            }
        }

        [PersistentAlias("Iif(IsNull(DateOfBirth),?,DateDiffYear(DateOfBirth,Today()))")]
        public int? Age {
            get {
                // Subtracts one when this year's birthday is still ahead. Example: with a year gap
                // of 24 and a birthday later in the year than today, shifting today back 24 years
                // lands before the birthday, so the result is 23. No date of birth gives null.
                // Queries use the alias expression instead of this getter.
                if (DateOfBirth.HasValue) {
                    var today = DateTime.Today;
                    var age = today.Year - DateOfBirth.Value.Year;
                    if (DateOfBirth.Value.Date > today.AddYears(-age)) age--;
                    return age;
                }
                return null;
            }
        }

        /// <summary>
        /// UseAssociationNameAsIntermediateTableName makes the association name also the name of
        /// the link table for this many-to-many list. The other lists marked this way work the
        /// same.
        /// </summary>
        [Association("tblUserAssociatedDealerCategory", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<DealerCategory> AssociatedDealerCategories {
            get {
                return GetCollection<DealerCategory>(nameof(AssociatedDealerCategories));
            }
        }

        [Association("tblUserAssociatedDealer", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<Dealer> AssociatedDealers {
            get {
                return GetCollection<Dealer>(nameof(AssociatedDealers));
            }
        }

        /// <summary>
        /// True when this user fills the dealer's primary accounts officer slot, and false with no
        /// dealer. CheckPrimaryPositions and the Dealer setter keep that slot in line with
        /// IsAccountsOfficer.
        /// </summary>
        [PersistentAlias("Dealer.PrimaryAccountsOfficer.ID = ID")]
        public bool IsPrimaryAccountsOfficer {
            get {
                return Dealer?.PrimaryAccountsOfficer == this;
            }
        }

        /// <summary>
        /// Same as IsPrimaryAccountsOfficer, for the dealer principal slot that IsDealerPrincipal
        /// feeds.
        /// </summary>
        [PersistentAlias("Dealer.PrimaryDealerPrincipal.ID = ID")]
        public bool IsPrimaryDealerPrincipal {
            get {
                return Dealer?.PrimaryDealerPrincipal == this;
            }
        }

        /// <summary>
        /// Same as IsPrimaryAccountsOfficer, for the sales coordinator slot that IsSalesCoordinator
        /// feeds.
        /// </summary>
        [PersistentAlias("Dealer.PrimarySalesCoordinator.ID = ID")]
        public bool IsPrimarySalesCoordinator {
            get {
                return Dealer?.PrimarySalesCoordinator == this;
            }
        }

        /// <summary>
        /// Not an association. The collection is loaded by criteria on LinkID and LinkType, with
        /// this user's ID and the numeric User attachment type written into the criteria text. It
        /// is built once per instance on first read, so it keeps the ID value that was current at
        /// that moment.
        /// </summary>
        public XPCollection<Attachment> Attachments {
            get {
                if (_Attachments == null) {
                    _Attachments = new XPCollection<Attachment>(Session, CriteriaOperator.Parse(string.Format("(LinkID={0} AND LinkType={1})", ID, (int)AttachmentType.User)));
                }
                return _Attachments;
            }
        }

        [Size(200)]
        public string BankAccountName {
            get {
                return fBankAccountName;
            }
            set {
                SetPropertyValue(Fields.BankAccountName.PropertyName, ref fBankAccountName, value);
            }
        }

        [Size(200)]
        public string BankAccountNumber {
            get {
                return fBankAccountNumber;
            }
            set {
                SetPropertyValue(Fields.BankAccountNumber.PropertyName, ref fBankAccountNumber, value);
            }
        }

        [Size(50)]
        public string BankBsb {
            get {
                return fBankBsb;
            }
            set {
                SetPropertyValue(Fields.BankBsb.PropertyName, ref fBankBsb, value);
            }
        }

        [Size(100)]
        public string BankCompany {
            get {
                return fBankCompany;
            }
            set {
                SetPropertyValue(Fields.BankCompany.PropertyName, ref fBankCompany, value);
            }
        }

        public DateTime? DateOfBirth {
            get {
                return fDateOfBirth;
            }
            set {
                SetPropertyValue(Fields.DateOfBirth, ref fDateOfBirth, value);
                // Age is derived from DateOfBirth, so its change is raised too, and anything bound
                // to Age sees the new value.
                OnChanged(nameof(Age));
            }
        }

        [Association("DealerUsers")]
        [LookupColumn(nameof(Dealer), ColumnSortOrder.None, "Dealer.TradingName", 200, 1)]
        [Indexed()]
        public Dealer Dealer {
            get {
                return fDealer;
            }
            set {
                // The old dealer is captured before SetPropertyValue overwrites fDealer. A ready
                // user moving to another dealer, or to none, first gives up any primary slot held
                // at the old dealer. CheckPrimaryPositions then lets the user claim empty slots at
                // the new dealer for the roles they hold.
                var previousDealer = fDealer;
                SetPropertyValue(nameof(Dealer), ref fDealer, value);
                if (IsReady() && previousDealer != null && previousDealer != value) {
                    if (previousDealer.PrimaryAccountsOfficer == this) previousDealer.PrimaryAccountsOfficer = null;
                    if (previousDealer.PrimaryDealerPrincipal == this) previousDealer.PrimaryDealerPrincipal = null;
                    if (previousDealer.PrimarySalesCoordinator == this) previousDealer.PrimarySalesCoordinator = null;
                }
                CheckPrimaryPositions();
                // DealerTradingName is derived from Dealer, so its change is raised as well.
                OnChanged(Fields.DealerTradingName);
            }
        }

        [Browsable(false)]
        [NonPersistent()]
        public Dealer DealerLinked {
            get {
                return fDealer;
            }
        }

        [Association("DealerGroup-Users")]
        public DealerGroup DealerGroup {
            get {
                return fDealerGroup;
            }
            set {
                SetPropertyValue(nameof(DealerGroup), ref fDealerGroup, value);
            }
        }

        [Association("PartnerSupportManager")]
        public XPCollection<Dealer> DealersManaged {
            get {
                return GetCollection<Dealer>(nameof(DealersManaged));
            }
        }

        [Association("tblUserDealerVisible", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<Dealer> DealersVisible {
            get {
                return GetCollection<Dealer>(nameof(DealersVisible));
            }
        }

        /// <summary>
        /// Returns an empty string rather than null when there is no dealer. Queries resolve the
        /// alias path Dealer.TradingName instead.
        /// </summary>
        [PersistentAlias(nameof(Dealer) + "." + nameof(Expand.Data.Objects.Dealer.TradingName))]
        public string DealerTradingName {
            get {
                if (Dealer != null) {
                    return Dealer.TradingName;
                }
                else {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// A Fullname of "A Lee" with dealer code "D1" gives "A Lee [D1]". With no dealer the
        /// brackets stay empty, as in "A Lee []". ToString shows this same text.
        /// </summary>
        [PersistentAlias("Concat(Fullname,' [', Dealer.Code, ']')")]
        public string DisplayName {
            get {
                return Fullname + " [" + (Dealer?.Code ?? string.Empty) + "]";
            }
        }

        [Size(75)]
        [Indexed()]
        public string EmailAddress {
            get {
                return fEmailAddress;
            }
            set {
                SetPropertyValue(nameof(EmailAddress), ref fEmailAddress, value);
            }
        }

        [Size(75)]
        public string EmailAddressENS {
            get {
                return _emailAddressENS;
            }
            set {
                SetPropertyValue(nameof(EmailAddressENS), ref _emailAddressENS, value);
            }
        }

        public DateTime? EmploymentStarted {
            get {
                return fEmploymentStarted;
            }
            set {
                SetPropertyValue(Fields.EmploymentStarted.PropertyName, ref fEmploymentStarted, value);
            }
        }

        public DateTime? EmploymentTerminated {
            get {
                return fEmploymentTerminated;
            }
            set {
                SetPropertyValue(Fields.EmploymentTerminated.PropertyName, ref fEmploymentTerminated, value);
            }
        }

        [AuditExcludedProperty()]
        public int FailedPasswordAttemptCount {
            get {
                return _failedPasswordAttemptCount;
            }
            set {
                SetPropertyValue(nameof(FailedPasswordAttemptCount), ref _failedPasswordAttemptCount, value);
            }
        }

        [AuditExcludedProperty()]
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime FailedPasswordAttemptWindowStart {
            get {
                return _failedPasswordAttemptWindowStart;
            }
            set {
                SetPropertyValue(nameof(FailedPasswordAttemptWindowStart), ref _failedPasswordAttemptWindowStart, value);
            }
        }

        [Size(50)]
        public string Fax {
            get {
                return fFax;
            }
            set {
                SetPropertyValue(nameof(Fax), ref fFax, value);
            }
        }

        /// <summary>
        /// Fullname drives display. It is the default property, the lookup column, and the base of
        /// DisplayName and of the FirstName fallback.
        /// </summary>
        [LookupColumn("Person", ColumnSortOrder.Ascending, null, 150, 0)]
        [LookupDisplay()]
        [Indexed()]
        public string Fullname {
            get {
                return fFullname;
            }
            set {
                SetPropertyValue(nameof(Fullname), ref fFullname, value);
            }
        }

        [Size(1)]
        public string Gender {
            get {
                return fGender;
            }
            set {
                SetPropertyValue(Fields.Gender, ref fGender, value);
            }
        }

        [Size(SizeAttribute.Unlimited)]
        public string GeneralNotes {
            get {
                return fGeneralNotes;
            }
            set {
                SetPropertyValue(Fields.GeneralNotes.PropertyName, ref fGeneralNotes, value);
            }
        }

        public decimal HourlyCharge {
            get {
                return fHourlyCharge;
            }
            set {
                SetPropertyValue(Fields.HourlyCharge, ref fHourlyCharge, value);
            }
        }

        public decimal HourlyCost {
            get {
                return fHourlyCost;
            }
            set {
                SetPropertyValue(Fields.HourlyCost, ref fHourlyCost, value);
            }
        }

        public bool IgnoreBroadcastAnnouncements {
            get {
                return _ignoreBroadcastAnnouncements;
            }
            set {
                SetPropertyValue(nameof(IgnoreBroadcastAnnouncements), ref _ignoreBroadcastAnnouncements, value);
            }
        }

        [Indexed()]
        public bool Inactive {
            get {
                return fInactive;
            }
            set {
                SetPropertyValue(nameof(Inactive), ref fInactive, value);
                // Deactivating a ready user also revokes AllowLogin. Reactivating does not restore
                // it, so login must be granted again separately.
                if (IsReady() & Inactive & AllowLogin) {
                    AllowLogin = false;
                }
            }
        }

        [Size(50)]
        public string Initials {
            get {
                return fInitials;
            }
            set {
                SetPropertyValue(nameof(Initials), ref fInitials, value);
            }
        }

        /// <summary>
        /// For each of the three roles, a ready user with a dealer claims the dealer's primary slot
        /// when it is empty and gives it up when they no longer hold the role. An occupied slot is
        /// never taken over. If another user is already primary accounts officer, setting
        /// IsAccountsOfficer leaves the dealer unchanged. Nothing happens without a dealer or
        /// before the object is ready.
        /// </summary>
        public void CheckPrimaryPositions() {
            if (IsReady()) {
                if (Dealer != null && IsAccountsOfficer && Dealer.PrimaryAccountsOfficer == null) {
                    Dealer.PrimaryAccountsOfficer = this;
                }
                else if (Dealer != null && !IsAccountsOfficer && Dealer.PrimaryAccountsOfficer == this) {
                    Dealer.PrimaryAccountsOfficer = null;
                }
                if (Dealer != null && IsDealerPrincipal && Dealer.PrimaryDealerPrincipal == null) {
                    Dealer.PrimaryDealerPrincipal = this;
                }
                else if (Dealer != null && !IsDealerPrincipal && Dealer.PrimaryDealerPrincipal == this) {
                    Dealer.PrimaryDealerPrincipal = null;
                }
                if (Dealer != null && IsSalesCoordinator && Dealer.PrimarySalesCoordinator == null) {
                    Dealer.PrimarySalesCoordinator = this;
                }
                else if (Dealer != null && !IsSalesCoordinator && Dealer.PrimarySalesCoordinator == this) {
                    Dealer.PrimarySalesCoordinator = null;
                }
            }
        }

        /// <summary>
        /// Picks a report type, 1 for daily or 2 for weekly, decides which sections to include, and
        /// passes them to GetUserActivityReportHtml. It returns early when no type is due.
        /// ForceReportArgs, when given, replaces the section choice that would come from the user's
        /// settings.
        /// </summary>
        public void SendUserActivityReport(int ForceReportType = 0, UserActivityReportArgs ForceReportArgs = null) {
            var reportType = 0;
            // ForceReportType 1 or 2 skips every calendar rule. Any other value, including the
            // default 0, falls through to the day-of-week checks below.
            if (ForceReportType == 1 | ForceReportType == 2) {
                reportType = ForceReportType;
            }
            else if (DateTime.Now.DayOfWeek == DayOfWeek.Saturday | DateTime.Now.DayOfWeek == DayOfWeek.Sunday) {
                reportType = 0;
            }
            else if (DateTime.Now.DayOfWeek == DayOfWeek.Monday) {
                // On Monday, a weekly report is due when none was ever sent or the last one is
                // more than 6 days old. Otherwise the type stays 0, so Monday never yields a daily
                // report. Weekends always stay 0.
                if (!LastUserActivityWeeklyReportSentOn.HasValue || LastUserActivityWeeklyReportSentOn.Value.AddDays(6) < DateTime.Now) {
                    reportType = 2;
                }
            }
            else if (!LastUserActivityDailyReportSentOn.HasValue || LastUserActivityDailyReportSentOn.Value.AddHours(23) < DateTime.Now) {
                // Tuesday to Friday, a daily report is due when none was sent or the last one is
                // more than 23 hours old. Example: a report sent at 09:00 makes 07:00 the next day
                // too early, because 09:00 plus 23 hours is 08:00, while 08:30 qualifies.
                reportType = 1;
            }
            if (reportType == 0) {
                return;
            }
            var Args = ForceReportArgs;
            var uInfo = ToUserInfo();
            if (Args == null) {
                // Maps a section's frequency setting to include or skip. A value of 0 is always
                // skipped. A weekly run includes sections set to Weekly or Daily, so daily
                // subscribers also get the weekly report. A daily run includes only Daily
                // sections. It reads reportType from the enclosing method.
                Func<UserActivityReportSetting.ReportFrequencyEnum, bool> frmCheck = (val) => {
                    if (val == 0) {
                        return false;
                    }
                    else if (reportType == 2 & (val == UserActivityReportSetting.ReportFrequencyEnum.Weekly | val == UserActivityReportSetting.ReportFrequencyEnum.Daily)) {
                        return true;
                    }
                    else if (reportType == 1 & val == UserActivityReportSetting.ReportFrequencyEnum.Daily) {
                        return true;
                    }
                    return false;
                };
                // The frequency settings come through ToUserInfo, so they are the ones cached when
                // that object was first loaded.
                var actRepSettings = uInfo.UserSettings.UserActivityReportSettings;
                Args = new UserActivityReportArgs {
                    IncludeNotesCreated = frmCheck(actRepSettings.NotesCreatedReport),
                    IncludeNotesReminderDue = frmCheck(actRepSettings.NotesReminderDueReport),
                    IncludeNotesReminderSet = frmCheck(actRepSettings.NotesReminderSetReport),
                    IncludeNotesStatistics = frmCheck(actRepSettings.NotesStatisticsReport),
                    IncludeSalesCreated = frmCheck(actRepSettings.SalesCreatedReport),
                    IncludeSalesSold = frmCheck(actRepSettings.SalesSoldReport),
                    IncludeSalesSoldMonthly = frmCheck(actRepSettings.SalesSoldMonthlyReport),
                    IncludeSalesWatched = frmCheck(actRepSettings.SalesWatchedReport)
                };
            }
            if (!Args.HasReports) {
                return;
            }
            GetUserActivityReportHtml(Args);
        }

        [Size(SizeAttribute.Unlimited)]
        public string ActivityReportSettingsData {
            get {
                return fActivityReportSettingsData;
            }
            set {
                SetPropertyValue(nameof(ActivityReportSettingsData), ref fActivityReportSettingsData, value);
            }
        }

        /// <summary>
        /// Returns the HTML for the selected report sections, each a heading and a table of this
        /// user's own records. All but the monthly sales and the open reminders cover the time since
        /// the later of the last daily and weekly report, or the last 24 hours when neither was sent.
        /// </summary>
        public string GetUserActivityReportHtml(UserActivityReportArgs args) {
            var sb = new System.Text.StringBuilder();
            // Example: with the daily report last sent at 08:00 and the weekly never sent, since
            // is that 08:00. Max skips nulls and returns null only when both are null, which
            // triggers the 24-hour fallback.
            var since = new[] { LastUserActivityDailyReportSentOn, LastUserActivityWeeklyReportSentOn }.Max() ?? DateTime.Now.AddHours(-24);
            // Midnight on the first of the current month. The monthly sales section uses the
            // half-open range from here to the same point next month, so sales at any time on the
            // last day count and none from the next month do.
            var monthStart = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            // Writes a heading and a table with a header row; every text is HTML-encoded.
            Action<string, string[], IEnumerable<object[]>> section = (title, columns, rows) => {
                // Convert.ToString turns null into an empty string, so missing values, such as a
                // note with no reminder person, appear as empty cells. Dates appear in the default
                // string format.
                Func<object, string> enc = (val) => System.Net.WebUtility.HtmlEncode(Convert.ToString(val));
                sb.Append("<h3>" + enc(title) + "</h3><table><tr>" + string.Concat(columns.Select(c => "<th>" + enc(c) + "</th>")) + "</tr>");
                foreach (var row in rows) {
                    sb.Append("<tr>" + string.Concat(row.Select(v => "<td>" + enc(v) + "</td>")) + "</tr>");
                }
                sb.Append("</table>");
            };
            var noteColumns = new[] { "Created", "Regarding", "Note", "Reminder For", "Reminder Due", "Action" };
            // Each call runs a new query in this user's session and returns one row per note, in
            // the column order of noteColumns.
            Func<CriteriaOperator, IEnumerable<object[]>> noteRows = (criteria) => new XPCollection<Note>(Session, criteria).Select(n => new object[] { n.CreatedOn, n.NoteTitle, n.Notes, n.ReminderFor?.Fullname, n.ReminderDue, n.ReminderAction });
            var saleColumns = new[] { "Sale", "Client", "Status", "Created", "Sale Date" };
            // Each sale becomes one row in the column order of saleColumns. A sale without a
            // status shows an empty status cell.
            Func<IEnumerable<Sale>, IEnumerable<object[]>> saleRows = (sales) => sales.Select(s => new object[] { s.ID, s.ClientTradingName, s.Status?.Title, s.CreatedOn, s.SaleDate });
            // notesCreated covers this user's notes since the cut-off. remindersSet narrows it to
            // notes that carry a reminder. remindersDone covers reminders this user completed
            // since then, whoever created them. soldBy matches sales whose primary dealer
            // assignment names this user as salesperson.
            var notesCreated = Note.Fields.CreatedBy.ID == ID & Note.Fields.CreatedOn >= since;
            var remindersSet = notesCreated & Note.Fields.ReminderFor.IsNull().Not();
            var remindersDone = Note.Fields.ReminderDoneBy.ID == ID & Note.Fields.ReminderDoneOn >= since;
            var soldBy = Sale.Fields.PrimaryDealerAssignment.SalePerson.ID == ID;
            if (args.IncludeNotesCreated) {
                section("Notes Created", noteColumns, noteRows(notesCreated));
            }
            if (args.IncludeNotesReminderDue) {
                // Uses the end of today rather than since, so reminders overdue from before the
                // cut-off still appear.
                section("Reminders Due", noteColumns, noteRows(GetReminderCriteria(DateTime.Today, ID)));
            }
            if (args.IncludeNotesReminderSet) {
                // Reminders this user put on their own notes for someone else. Reminders set for
                // themselves are left out here but still count in the statistics.
                section("Reminders Set For Others", noteColumns, noteRows(remindersSet & Note.Fields.ReminderFor.ID != ID));
            }
            if (args.IncludeNotesStatistics) {
                // Produces one row of three counts, each taken from its own query over the same
                // criteria as the sections above.
                section("Note Statistics", new[] { "Notes Created", "Reminders Set", "Reminders Done" }, new[] { new object[] { new XPCollection<Note>(Session, notesCreated).Count, new XPCollection<Note>(Session, remindersSet).Count, new XPCollection<Note>(Session, remindersDone).Count } });
            }
            if (args.IncludeSalesCreated) {
                section("Sales Created", saleColumns, saleRows(new XPCollection<Sale>(Session, Sale.Fields.CreatedBy.ID == ID & Sale.Fields.CreatedOn >= since)));
            }
            if (args.IncludeSalesSold) {
                section("Sales Sold", saleColumns, saleRows(new XPCollection<Sale>(Session, soldBy & Sale.Fields.SoldDate >= since)));
            }
            if (args.IncludeSalesSoldMonthly) {
                // Combines soldBy with the calendar month bounds, so this section ignores since
                // and covers the whole current month.
                section("Sales Sold This Month", saleColumns, saleRows(new XPCollection<Sale>(Session, soldBy & Sale.Fields.SoldDate >= monthStart & Sale.Fields.SoldDate < monthStart.AddMonths(1))));
            }
            if (args.IncludeSalesWatched) {
                // Blocks on the watching-view task, then loads each sale by the ID in its row.
                // Only watch activities created since the cut-off are listed.
                section("Sales Watched", saleColumns, saleRows(GetUserSalesWatching(UserActivity.Fields.CreatedOn >= since).Result.Cast<ViewRecord>().Select(r => Session.GetObjectByKey<Sale>(r[UserActivity.Fields.Sale.ID]))));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Read by SendUserActivityReport to decide whether a weekly report is due, and by
        /// GetUserActivityReportHtml as part of its cut-off.
        /// </summary>
        public DateTime? LastUserActivityWeeklyReportSentOn {
            get {
                return fLastUserActivityWeeklyReportSentOn;
            }
            set {
                SetPropertyValue(nameof(LastUserActivityWeeklyReportSentOn), ref fLastUserActivityWeeklyReportSentOn, value);
            }
        }

        /// <summary>
        /// Read by SendUserActivityReport for the 23-hour daily rule, and by
        /// GetUserActivityReportHtml as part of its cut-off.
        /// </summary>
        public DateTime? LastUserActivityDailyReportSentOn {
            get {
                return fLastUserActivityDailyReportSentOn;
            }
            set {
                SetPropertyValue(nameof(LastUserActivityDailyReportSentOn), ref fLastUserActivityDailyReportSentOn, value);
            }
        }

        public bool IsAccountsOfficer {
            get {
                return _isAccountsOfficer;
            }
            set {
                SetPropertyValue(nameof(IsAccountsOfficer), ref _isAccountsOfficer, value);
                // Role flags feed the dealer's primary slots, so every change rechecks them
                // through CheckPrimaryPositions.
                CheckPrimaryPositions();
            }
        }

        public bool IsDealerBmsAdministrator {
            get {
                return fIsDealerBmsAdministrator;
            }
            set {
                SetPropertyValue(nameof(IsDealerBmsAdministrator), ref fIsDealerBmsAdministrator, value);
            }
        }

        public bool IsDealerPrincipal {
            get {
                return _isDealerPrincipal;
            }
            set {
                SetPropertyValue(nameof(IsDealerPrincipal), ref _isDealerPrincipal, value);
                // Same recheck as IsAccountsOfficer, for the dealer principal slot.
                CheckPrimaryPositions();
            }
        }

        public bool IsLockedOut {
            get {
                return _isLockedOut;
            }
            set {
                SetPropertyValue(nameof(IsLockedOut), ref _isLockedOut, value);
            }
        }

        public bool IsSalesCoordinator {
            get {
                return _isSalesCoordinator;
            }
            set {
                SetPropertyValue(nameof(IsSalesCoordinator), ref _isSalesCoordinator, value);
                // Same recheck as the other role setters. The ready check here repeats the one
                // inside CheckPrimaryPositions.
                if (IsReady()) {
                    CheckPrimaryPositions();
                }
            }
        }

        [Indexed()]
        public bool IsSalesPerson {
            get {
                return fIsSalesPerson;
            }
            set {
                SetPropertyValue(nameof(IsSalesPerson), ref fIsSalesPerson, value);
            }
        }

        /// <summary>
        /// Stored in the IsSeatAssigned column. Criteria still use the property name AllowLogin.
        /// </summary>
        [Indexed()]
        [Persistent("IsSeatAssigned")]
        public bool AllowLogin {
            get {
                return fAllowLogin;
            }
            set {
                SetPropertyValue(nameof(AllowLogin), ref fAllowLogin, value);
            }
        }

        /// <summary>
        /// A type test, not a stored value. It is true only for instances of the SuperUser
        /// subclass.
        /// </summary>
        public bool IsSuperUser {
            get {
                return this is SuperUser;
            }
        }

        [Indexed()]
        public bool IsTechnician {
            get {
                return fIsTechnician;
            }
            set {
                SetPropertyValue(nameof(IsTechnician), ref fIsTechnician, value);
            }
        }

        public decimal KM_Cost {
            get {
                return fKM_Cost;
            }
            set {
                SetPropertyValue(nameof(KM_Cost), ref fKM_Cost, value);
            }
        }

        [AuditExcludedProperty()]
        public DateTime LastActivityDate {
            get {
                return _lastActivityDate;
            }
            set {
                SetPropertyValue(nameof(LastActivityDate), ref _lastActivityDate, value);
            }
        }

        public DateTime LastLockOutDate {
            get {
                return _lastLockOutDate;
            }
            set {
                SetPropertyValue(nameof(LastLockOutDate), ref _lastLockOutDate, value);
            }
        }

        [AuditExcludedProperty()]
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime LastPasswordChangedDate {
            get {
                return _lastPasswordChangedDate;
            }
            set {
                SetPropertyValue(nameof(LastPasswordChangedDate), ref _lastPasswordChangedDate, value);
            }
        }

        [Size(150)]
        public string MailingAddress1 {
            get {
                return fMailingAddress1;
            }
            set {
                SetPropertyValue(nameof(MailingAddress1), ref fMailingAddress1, value);
            }
        }

        [Size(150)]
        public string MailingAddress2 {
            get {
                return fMailingAddress2;
            }
            set {
                SetPropertyValue(nameof(MailingAddress2), ref fMailingAddress2, value);
            }
        }

        [Indexed()]
        [Size(10)]
        public string MailingPostCode {
            get {
                return fMailingPostCode;
            }
            set {
                SetPropertyValue(nameof(MailingPostCode), ref fMailingPostCode, value);
            }
        }

        [Size(50)]
        public string MailingState {
            get {
                return fMailingState;
            }
            set {
                SetPropertyValue(nameof(MailingState), ref fMailingState, value);
            }
        }

        [Size(50)]
        public string MailingSuburb {
            get {
                return fMailingSuburb;
            }
            set {
                SetPropertyValue(nameof(MailingSuburb), ref fMailingSuburb, value);
            }
        }

        [Size(50)]
        public string Mobile {
            get {
                return fMobile;
            }
            set {
                SetPropertyValue(nameof(Mobile), ref fMobile, value);
            }
        }

        /// <summary>
        /// Aggregated, so these notes are owned by this user and XPO deletes them together with it.
        /// </summary>
        [Association("User-Notes", typeof(Note)), Aggregated()]
        public XPCollection<Note> Notes {
            get {
                return GetCollection<Note>(nameof(Notes));
            }
        }

        [Association("tblUserNotificationGroupMembership", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<UserNotificationGroup> NotificationGroups {
            get {
                return GetCollection<UserNotificationGroup>(nameof(NotificationGroups));
            }
        }

        /// <summary>
        /// Kept only in memory until OnSaving hashes it. Assigning a different value, null
        /// included, stamps LastPasswordChangedDate, with no readiness check. Assigning the same
        /// value does nothing. The setter raises no change notification for Password itself.
        /// </summary>
        [NonPersistent()]
        public string @Password {
            get {
                return fPassword;
            }
            set {
                if (fPassword == value)
                    return ;
                fPassword = value;
                LastPasswordChangedDate = DateTime.Now;
            }
        }

        [Size(50)]
        public string PasswordHash {
            get {
                return _passwordHash;
            }
            // Reading the old hash before SetPropertyValue lets the date stamp fire only on a real
            // change and only on a ready object. OnSaving reaches this setter with each new hash.
            set {
                var original = _passwordHash;
                SetPropertyValue(nameof(PasswordHash), ref _passwordHash, value);
                if (IsReady() && !string.Equals(original, value)) {
                    LastPasswordChangedDate = DateTime.Now;
                }
            }
        }

        [Size(50)]
        public string Phone {
            get {
                return fPhone;
            }
            set {
                SetPropertyValue(nameof(Phone), ref fPhone, value);
            }
        }

        [Size(150)]
        public string Position {
            get {
                return _position;
            }
            set {
                SetPropertyValue(nameof(Position), ref _position, value);
            }
        }

        [Indexed()]
        [Size(10)]
        public string PostCode {
            get {
                return fPostCode;
            }
            set {
                SetPropertyValue(nameof(PostCode), ref fPostCode, value);
            }
        }

        [Association("tblUserRoleMemebership", UseAssociationNameAsIntermediateTableName = true)]
        public UserRole Role {
            get {
                return _role;
            }
            set {
                SetPropertyValueEx(ref _role, value, nameof(Role));
            }
        }

        [Association("tblSaleStatusNotificationUserLinks", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<SaleStatusNotification> SaleStatusNotifications {
            get {
                return GetCollection<SaleStatusNotification>(nameof(SaleStatusNotifications));
            }
        }

        /// <summary>
        /// Returns the global SecuritySystem.Structure. The value is the same for every user and is
        /// not stored.
        /// </summary>
        public SecurityRootGroup Security {
            get {
                return SecuritySystem.Structure;
            }
        }

        private UserSetting settings;

        /// <summary>
        /// Created once per instance around this user and never persisted. SettingsData is the
        /// stored text kept beside it.
        /// </summary>
        [NonPersistent()]
        public UserSetting Settings {
            get {
                if (settings == null) {
                    settings = new UserSetting(this);
                }
                return settings;
            }
        }

        [Size(SizeAttribute.Unlimited)]
        public string SettingsData {
            get {
                return _settingsData;
            }
            set {
                SetPropertyValue(nameof(SettingsData), ref _settingsData, value);
            }
        }

        /// <summary>
        /// Aggregated, so skill entries are owned by this user and deleted with it.
        /// </summary>
        [Association("User-Skills")]
        [Aggregated()]
        public XPCollection<UserSkillEntry> Skills {
            get {
                return GetCollection<UserSkillEntry>(nameof(Skills));
            }
        }

        [Size(10)]
        public string State {
            get {
                return fState;
            }
            set {
                SetPropertyValue(nameof(State), ref fState, value);
            }
        }

        [Size(50)]
        public string Suburb {
            get {
                return fSuburb;
            }
            set {
                SetPropertyValue(nameof(Suburb), ref fSuburb, value);
            }
        }

        [Size(100)]
        public string SuperannuationProvider {
            get {
                return fSuperannuationProvider;
            }
            set {
                SetPropertyValue(Fields.SuperannuationProvider.PropertyName, ref fSuperannuationProvider, value);
            }
        }

        [Size(100)]
        public string SuperannuationReference {
            get {
                return fSuperannuationReference;
            }
            set {
                SetPropertyValue(Fields.SuperannuationReference.PropertyName, ref fSuperannuationReference, value);
            }
        }

        /// <summary>
        /// Supervises and Supervisors are the two ends of one self-referencing many-to-many link,
        /// sharing the association name. Adding B to A's Supervises also lists A among B's
        /// Supervisors.
        /// </summary>
        [Association("tblUserSupervisors", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<User> Supervises {
            get {
                return GetCollection<User>(nameof(Supervises));
            }
        }

        [Association("tblUserSupervisors", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<User> Supervisors {
            get {
                return GetCollection<User>(nameof(Supervisors));
            }
        }

        [Association("tblUserTasks", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<ItemValue> Tasks {
            get {
                return GetCollection<ItemValue>(nameof(Tasks));
            }
        }

        [Size(100)]
        public string TaxNumber {
            get {
                return fTaxNumber;
            }
            set {
                SetPropertyValue(Fields.TaxNumber.PropertyName, ref fTaxNumber, value);
            }
        }

        /// <summary>
        /// Read-only. Criteria on this property resolve through the alias to the private persisted
        /// field, which only the TokenHash setter changes.
        /// </summary>
        [PersistentAlias(nameof(_tokenCreatedOn))]
        public DateTime TokenCreatedOn {
            get {
                return _tokenCreatedOn;
            }
        }

        [Size(50)]
        public string TokenHash {
            get {
                return _tokenHash;
            }
            // Every assignment on a ready object, including clearing the token, restamps
            // TokenCreatedOn with the current local time. Token age checks therefore measure from
            // the last set. Set the hash only when issuing a token.
            set {
                SetPropertyValue(nameof(TokenHash), ref _tokenHash, value);
                if (IsReady()) {
                    SetPropertyValue(Fields.TokenCreatedOn, ref _tokenCreatedOn, DateTime.Now);
                }
            }
        }

        /// <summary>
        /// this will return a DateTime that has been converted to Localtime...
        /// </summary>
        [PersistentAlias(nameof(fPasswordResetRequestOn))]
        public DateTime? PasswordResetRequestOn {
            get {
                // Returns null when no reset is pending, which happens after PasswordResetRequest
                // is set to Guid.Empty.
                if (fPasswordResetRequestOn.HasValue) {
                    return fPasswordResetRequestOn.Value.ToLocalTime();
                }
                return null;
            }
        }

        public Guid PasswordResetRequest {
            get {
                return fPasswordResetRequest;
            }
            // On a ready object, a non-empty GUID starts a reset request and records its time in
            // UTC. Guid.Empty cancels it and clears the time. Setting the same non-empty GUID again
            // still refreshes the time.
            set {
                SetPropertyValue(nameof(PasswordResetRequest), ref fPasswordResetRequest, value);
                if (!IsReady()) {
                    return;
                }
                if (value == Guid.Empty) {
                    SetPropertyValue(nameof(PasswordResetRequestOn), ref fPasswordResetRequestOn, null);
                }
                else {
                    SetPropertyValue(nameof(PasswordResetRequestOn), ref fPasswordResetRequestOn, DateTime.Now.ToUniversalTime());
                }
            }
        }

        [Size(50)]
        [Indexed()]
        public string Username {
            // The getter lowercases, so a stored "AbC" reads as "abc" and a null reads as an empty
            // string. The setter stores the value as given, so the stored case is kept.
            get {
                if (fUsername != null)
                    return fUsername.ToLower();
                else
                    return string.Empty;
            }
            set {
                SetPropertyValue(nameof(Username), ref fUsername, value);
            }
        }

        public bool Web {
            get {
                return fWeb;
            }
            set {
                SetPropertyValue(nameof(Web), ref fWeb, value);
            }
        }

        [Size(25)]
        public string WorkExtension {
            get {
                return fWorkExtension;
            }
            set {
                SetPropertyValue(Expand.Data.Objects.User.Fields.WorkExtension, ref fWorkExtension, value);
            }
        }

        /// <summary>
        /// Typed criteria builder for User. Each member returns a fresh operand whose path
        /// GetNestedName forms from the member name and the path given to the constructor.
        /// Reference members return the target type's FieldsClass, so paths can chain, as in
        /// Note.Fields.ReminderFor.ID above. The string constants hold the bare member names.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass {
            /// <summary>
            /// Names of private persisted fields, for criteria that must address the stored value
            /// rather than its public alias.
            /// </summary>
            public const string fPasswordResetRequestOnFieldName = nameof(fPasswordResetRequestOn);

            public const string _tokenCreatedOnFieldName = nameof(_tokenCreatedOn);

            public const string FirstNameFieldName = nameof(FirstName);

            public const string LastNameFieldName = nameof(LastName);

            public const string UICustomisationDefaultsFieldName = nameof(UICustomisationDefaults);

            public const string IsP2PCoordinatorFieldName = nameof(IsP2PCoordinator);

            public const string IsP2PSupervisorFieldName = nameof(IsP2PSupervisor);

            public const string SecurityStampFieldName = nameof(SecurityStamp);

            public const string DealerAdminRequestFieldName = nameof(DealerAdminRequest);

            public const string IDFieldName = nameof(ID);

            public const string ActivitiesFieldName = nameof(Activities);

            public const string Address1FieldName = nameof(Address1);

            public const string Address2FieldName = nameof(Address2);

            public const string AgeFieldName = nameof(Age);

            public const string AssociatedDealerCategoriesFieldName = nameof(AssociatedDealerCategories);

            public const string AssociatedDealersFieldName = nameof(AssociatedDealers);

            public const string IsPrimaryAccountsOfficerFieldName = nameof(IsPrimaryAccountsOfficer);

            public const string IsPrimaryDealerPrincipalFieldName = nameof(IsPrimaryDealerPrincipal);

            public const string IsPrimarySalesCoordinatorFieldName = nameof(IsPrimarySalesCoordinator);

            public const string AttachmentsFieldName = nameof(Attachments);

            public const string BankAccountNameFieldName = nameof(BankAccountName);

            public const string BankAccountNumberFieldName = nameof(BankAccountNumber);

            public const string BankBsbFieldName = nameof(BankBsb);

            public const string BankCompanyFieldName = nameof(BankCompany);

            public const string DateOfBirthFieldName = nameof(DateOfBirth);

            public const string DealerFieldName = nameof(Dealer);

            public const string DealerGroupFieldName = nameof(DealerGroup);

            public const string DealersManagedFieldName = nameof(DealersManaged);

            public const string DealersVisibleFieldName = nameof(DealersVisible);

            public const string DealerTradingNameFieldName = nameof(DealerTradingName);

            public const string DisplayNameFieldName = nameof(DisplayName);

            public const string EmailAddressFieldName = nameof(EmailAddress);

            public const string EmailAddressENSFieldName = nameof(EmailAddressENS);

            public const string EmploymentStartedFieldName = nameof(EmploymentStarted);

            public const string EmploymentTerminatedFieldName = nameof(EmploymentTerminated);

            public const string FailedPasswordAttemptCountFieldName = nameof(FailedPasswordAttemptCount);

            public const string FailedPasswordAttemptWindowStartFieldName = nameof(FailedPasswordAttemptWindowStart);

            public const string FaxFieldName = nameof(Fax);

            public const string FullnameFieldName = nameof(Fullname);

            public const string GenderFieldName = nameof(Gender);

            public const string GeneralNotesFieldName = nameof(GeneralNotes);

            public const string HourlyChargeFieldName = nameof(HourlyCharge);

            public const string HourlyCostFieldName = nameof(HourlyCost);

            public const string IgnoreBroadcastAnnouncementsFieldName = nameof(IgnoreBroadcastAnnouncements);

            public const string InactiveFieldName = nameof(Inactive);

            public const string InitialsFieldName = nameof(Initials);

            public const string ActivityReportSettingsDataFieldName = nameof(ActivityReportSettingsData);

            public const string LastUserActivityWeeklyReportSentOnFieldName = nameof(LastUserActivityWeeklyReportSentOn);

            public const string LastUserActivityDailyReportSentOnFieldName = nameof(LastUserActivityDailyReportSentOn);

            public const string IsAccountsOfficerFieldName = nameof(IsAccountsOfficer);

            public const string IsDealerBmsAdministratorFieldName = nameof(IsDealerBmsAdministrator);

            public const string IsDealerPrincipalFieldName = nameof(IsDealerPrincipal);

            public const string IsLockedOutFieldName = nameof(IsLockedOut);

            public const string IsSalesCoordinatorFieldName = nameof(IsSalesCoordinator);

            public const string IsSalesPersonFieldName = nameof(IsSalesPerson);

            public const string AllowLoginFieldName = nameof(AllowLogin);

            public const string IsSuperUserFieldName = nameof(IsSuperUser);

            public const string IsTechnicianFieldName = nameof(IsTechnician);

            public const string KM_CostFieldName = nameof(KM_Cost);

            public const string LastActivityDateFieldName = nameof(LastActivityDate);

            public const string LastLockOutDateFieldName = nameof(LastLockOutDate);

            public const string LastPasswordChangedDateFieldName = nameof(LastPasswordChangedDate);

            public const string MailingAddress1FieldName = nameof(MailingAddress1);

            public const string MailingAddress2FieldName = nameof(MailingAddress2);

            public const string MailingPostCodeFieldName = nameof(MailingPostCode);

            public const string MailingStateFieldName = nameof(MailingState);

            public const string MailingSuburbFieldName = nameof(MailingSuburb);

            public const string MobileFieldName = nameof(Mobile);

            public const string NotesFieldName = nameof(Notes);

            public const string NotificationGroupsFieldName = nameof(NotificationGroups);

            public const string PasswordHashFieldName = nameof(PasswordHash);

            public const string PhoneFieldName = nameof(Phone);

            public const string PositionFieldName = nameof(Position);

            public const string PostCodeFieldName = nameof(PostCode);

            public const string RoleFieldName = nameof(Role);

            public const string SaleStatusNotificationsFieldName = nameof(SaleStatusNotifications);

            public const string SecurityFieldName = nameof(Security);

            public const string SettingsDataFieldName = nameof(SettingsData);

            public const string SkillsFieldName = nameof(Skills);

            public const string StateFieldName = nameof(State);

            public const string SuburbFieldName = nameof(Suburb);

            public const string SuperannuationProviderFieldName = nameof(SuperannuationProvider);

            public const string SuperannuationReferenceFieldName = nameof(SuperannuationReference);

            public const string SupervisesFieldName = nameof(Supervises);

            public const string SupervisorsFieldName = nameof(Supervisors);

            public const string TasksFieldName = nameof(Tasks);

            public const string TaxNumberFieldName = nameof(TaxNumber);

            public const string TokenCreatedOnFieldName = nameof(TokenCreatedOn);

            public const string TokenHashFieldName = nameof(TokenHash);

            public const string PasswordResetRequestOnFieldName = nameof(PasswordResetRequestOn);

            public const string PasswordResetRequestFieldName = nameof(PasswordResetRequest);

            public const string UsernameFieldName = nameof(Username);

            public const string WebFieldName = nameof(Web);

            public const string WorkExtensionFieldName = nameof(WorkExtension);

            /// <summary>
            /// The top-level instance, as held by the static Fields, with paths starting at User
            /// itself.
            /// </summary>
            public FieldsClass() {
                return ;
            }

            /// <summary>
            /// Instance for a nested path, created when another type's FieldsClass reaches User
            /// through a reference.
            /// </summary>
            public FieldsClass(string propertyName) : base(propertyName) {
                return ;
            }

            /// <summary>
            /// Operand on the private stored reset time, which holds UTC, unlike the public
            /// property that converts to local time.
            /// </summary>
            public OperandProperty fPasswordResetRequestOn {
                get {
                    return new OperandProperty(GetNestedName(fPasswordResetRequestOnFieldName));
                }
            }

            public OperandProperty _tokenCreatedOn {
                get {
                    return new OperandProperty(GetNestedName(_tokenCreatedOnFieldName));
                }
            }

            public OperandProperty FirstName {
                get {
                    return new OperandProperty(GetNestedName(FirstNameFieldName));
                }
            }

            public OperandProperty LastName {
                get {
                    return new OperandProperty(GetNestedName(LastNameFieldName));
                }
            }

            public OperandProperty UICustomisationDefaults {
                get {
                    return new OperandProperty(GetNestedName(UICustomisationDefaultsFieldName));
                }
            }

            public OperandProperty IsP2PCoordinator {
                get {
                    return new OperandProperty(GetNestedName(IsP2PCoordinatorFieldName));
                }
            }

            public OperandProperty IsP2PSupervisor {
                get {
                    return new OperandProperty(GetNestedName(IsP2PSupervisorFieldName));
                }
            }

            public OperandProperty SecurityStamp {
                get {
                    return new OperandProperty(GetNestedName(SecurityStampFieldName));
                }
            }

            /// <summary>
            /// Reference members return the target's FieldsClass instead of an operand, so a path
            /// can continue into Note fields.
            /// </summary>
            public Note.FieldsClass DealerAdminRequest {
                get {
                    return new Note.FieldsClass(GetNestedName(DealerAdminRequestFieldName));
                }
            }

            public OperandProperty ID {
                get {
                    return new OperandProperty(GetNestedName(IDFieldName));
                }
            }

            public OperandProperty Activities {
                get {
                    return new OperandProperty(GetNestedName(ActivitiesFieldName));
                }
            }

            public OperandProperty Address1 {
                get {
                    return new OperandProperty(GetNestedName(Address1FieldName));
                }
            }

            public OperandProperty Address2 {
                get {
                    return new OperandProperty(GetNestedName(Address2FieldName));
                }
            }

            public OperandProperty Age {
                get {
                    return new OperandProperty(GetNestedName(AgeFieldName));
                }
            }

            public OperandProperty AssociatedDealerCategories {
                get {
                    return new OperandProperty(GetNestedName(AssociatedDealerCategoriesFieldName));
                }
            }

            public OperandProperty AssociatedDealers {
                get {
                    return new OperandProperty(GetNestedName(AssociatedDealersFieldName));
                }
            }

            public OperandProperty IsPrimaryAccountsOfficer {
                get {
                    return new OperandProperty(GetNestedName(IsPrimaryAccountsOfficerFieldName));
                }
            }

            public OperandProperty IsPrimaryDealerPrincipal {
                get {
                    return new OperandProperty(GetNestedName(IsPrimaryDealerPrincipalFieldName));
                }
            }

            public OperandProperty IsPrimarySalesCoordinator {
                get {
                    return new OperandProperty(GetNestedName(IsPrimarySalesCoordinatorFieldName));
                }
            }

            public OperandProperty Attachments {
                get {
                    return new OperandProperty(GetNestedName(AttachmentsFieldName));
                }
            }

            public OperandProperty BankAccountName {
                get {
                    return new OperandProperty(GetNestedName(BankAccountNameFieldName));
                }
            }

            public OperandProperty BankAccountNumber {
                get {
                    return new OperandProperty(GetNestedName(BankAccountNumberFieldName));
                }
            }

            public OperandProperty BankBsb {
                get {
                    return new OperandProperty(GetNestedName(BankBsbFieldName));
                }
            }

            public OperandProperty BankCompany {
                get {
                    return new OperandProperty(GetNestedName(BankCompanyFieldName));
                }
            }

            public OperandProperty DateOfBirth {
                get {
                    return new OperandProperty(GetNestedName(DateOfBirthFieldName));
                }
            }

            /// <summary>
            /// Returns Dealer's field set nested under this path, so dealer fields can be addressed
            /// through the user in criteria.
            /// </summary>
            public Dealer.FieldsClass Dealer {
                get {
                    return new Dealer.FieldsClass(GetNestedName(DealerFieldName));
                }
            }

            public DealerGroup.FieldsClass DealerGroup {
                get {
                    return new DealerGroup.FieldsClass(GetNestedName(DealerGroupFieldName));
                }
            }

            public OperandProperty DealersManaged {
                get {
                    return new OperandProperty(GetNestedName(DealersManagedFieldName));
                }
            }

            public OperandProperty DealersVisible {
                get {
                    return new OperandProperty(GetNestedName(DealersVisibleFieldName));
                }
            }

            public OperandProperty DealerTradingName {
                get {
                    return new OperandProperty(GetNestedName(DealerTradingNameFieldName));
                }
            }

            public OperandProperty DisplayName {
                get {
                    return new OperandProperty(GetNestedName(DisplayNameFieldName));
                }
            }

            public OperandProperty EmailAddress {
                get {
                    return new OperandProperty(GetNestedName(EmailAddressFieldName));
                }
            }

            public OperandProperty EmailAddressENS {
                get {
                    return new OperandProperty(GetNestedName(EmailAddressENSFieldName));
                }
            }

            public OperandProperty EmploymentStarted {
                get {
                    return new OperandProperty(GetNestedName(EmploymentStartedFieldName));
                }
            }

            public OperandProperty EmploymentTerminated {
                get {
                    return new OperandProperty(GetNestedName(EmploymentTerminatedFieldName));
                }
            }

            public OperandProperty FailedPasswordAttemptCount {
                get {
                    return new OperandProperty(GetNestedName(FailedPasswordAttemptCountFieldName));
                }
            }

            public OperandProperty FailedPasswordAttemptWindowStart {
                get {
                    return new OperandProperty(GetNestedName(FailedPasswordAttemptWindowStartFieldName));
                }
            }

            public OperandProperty Fax {
                get {
                    return new OperandProperty(GetNestedName(FaxFieldName));
                }
            }

            public OperandProperty Fullname {
                get {
                    return new OperandProperty(GetNestedName(FullnameFieldName));
                }
            }

            public OperandProperty Gender {
                get {
                    return new OperandProperty(GetNestedName(GenderFieldName));
                }
            }

            public OperandProperty GeneralNotes {
                get {
                    return new OperandProperty(GetNestedName(GeneralNotesFieldName));
                }
            }

            public OperandProperty HourlyCharge {
                get {
                    return new OperandProperty(GetNestedName(HourlyChargeFieldName));
                }
            }

            public OperandProperty HourlyCost {
                get {
                    return new OperandProperty(GetNestedName(HourlyCostFieldName));
                }
            }

            public OperandProperty IgnoreBroadcastAnnouncements {
                get {
                    return new OperandProperty(GetNestedName(IgnoreBroadcastAnnouncementsFieldName));
                }
            }

            public OperandProperty Inactive {
                get {
                    return new OperandProperty(GetNestedName(InactiveFieldName));
                }
            }

            public OperandProperty Initials {
                get {
                    return new OperandProperty(GetNestedName(InitialsFieldName));
                }
            }

            public OperandProperty ActivityReportSettingsData {
                get {
                    return new OperandProperty(GetNestedName(ActivityReportSettingsDataFieldName));
                }
            }

            public OperandProperty LastUserActivityWeeklyReportSentOn {
                get {
                    return new OperandProperty(GetNestedName(LastUserActivityWeeklyReportSentOnFieldName));
                }
            }

            public OperandProperty LastUserActivityDailyReportSentOn {
                get {
                    return new OperandProperty(GetNestedName(LastUserActivityDailyReportSentOnFieldName));
                }
            }

            public OperandProperty IsAccountsOfficer {
                get {
                    return new OperandProperty(GetNestedName(IsAccountsOfficerFieldName));
                }
            }

            public OperandProperty IsDealerBmsAdministrator {
                get {
                    return new OperandProperty(GetNestedName(IsDealerBmsAdministratorFieldName));
                }
            }

            public OperandProperty IsDealerPrincipal {
                get {
                    return new OperandProperty(GetNestedName(IsDealerPrincipalFieldName));
                }
            }

            public OperandProperty IsLockedOut {
                get {
                    return new OperandProperty(GetNestedName(IsLockedOutFieldName));
                }
            }

            public OperandProperty IsSalesCoordinator {
                get {
                    return new OperandProperty(GetNestedName(IsSalesCoordinatorFieldName));
                }
            }

            public OperandProperty IsSalesPerson {
                get {
                    return new OperandProperty(GetNestedName(IsSalesPersonFieldName));
                }
            }

            public OperandProperty AllowLogin {
                get {
                    return new OperandProperty(GetNestedName(AllowLoginFieldName));
                }
            }

            public OperandProperty IsSuperUser {
                get {
                    return new OperandProperty(GetNestedName(IsSuperUserFieldName));
                }
            }

            public OperandProperty IsTechnician {
                get {
                    return new OperandProperty(GetNestedName(IsTechnicianFieldName));
                }
            }

            public OperandProperty KM_Cost {
                get {
                    return new OperandProperty(GetNestedName(KM_CostFieldName));
                }
            }

            public OperandProperty LastActivityDate {
                get {
                    return new OperandProperty(GetNestedName(LastActivityDateFieldName));
                }
            }

            public OperandProperty LastLockOutDate {
                get {
                    return new OperandProperty(GetNestedName(LastLockOutDateFieldName));
                }
            }

            public OperandProperty LastPasswordChangedDate {
                get {
                    return new OperandProperty(GetNestedName(LastPasswordChangedDateFieldName));
                }
            }

            public OperandProperty MailingAddress1 {
                get {
                    return new OperandProperty(GetNestedName(MailingAddress1FieldName));
                }
            }

            public OperandProperty MailingAddress2 {
                get {
                    return new OperandProperty(GetNestedName(MailingAddress2FieldName));
                }
            }

            public OperandProperty MailingPostCode {
                get {
                    return new OperandProperty(GetNestedName(MailingPostCodeFieldName));
                }
            }

            public OperandProperty MailingState {
                get {
                    return new OperandProperty(GetNestedName(MailingStateFieldName));
                }
            }

            public OperandProperty MailingSuburb {
                get {
                    return new OperandProperty(GetNestedName(MailingSuburbFieldName));
                }
            }

            public OperandProperty Mobile {
                get {
                    return new OperandProperty(GetNestedName(MobileFieldName));
                }
            }

            public OperandProperty Notes {
                get {
                    return new OperandProperty(GetNestedName(NotesFieldName));
                }
            }

            public OperandProperty NotificationGroups {
                get {
                    return new OperandProperty(GetNestedName(NotificationGroupsFieldName));
                }
            }

            public OperandProperty PasswordHash {
                get {
                    return new OperandProperty(GetNestedName(PasswordHashFieldName));
                }
            }

            public OperandProperty Phone {
                get {
                    return new OperandProperty(GetNestedName(PhoneFieldName));
                }
            }

            public OperandProperty Position {
                get {
                    return new OperandProperty(GetNestedName(PositionFieldName));
                }
            }

            public OperandProperty PostCode {
                get {
                    return new OperandProperty(GetNestedName(PostCodeFieldName));
                }
            }

            /// <summary>
            /// Returns UserRole's field set nested under Role, in the same way as Dealer.
            /// </summary>
            public UserRole.FieldsClass Role {
                get {
                    return new UserRole.FieldsClass(GetNestedName(RoleFieldName));
                }
            }

            public OperandProperty SaleStatusNotifications {
                get {
                    return new OperandProperty(GetNestedName(SaleStatusNotificationsFieldName));
                }
            }

            public OperandProperty Security {
                get {
                    return new OperandProperty(GetNestedName(SecurityFieldName));
                }
            }

            public OperandProperty SettingsData {
                get {
                    return new OperandProperty(GetNestedName(SettingsDataFieldName));
                }
            }

            public OperandProperty Skills {
                get {
                    return new OperandProperty(GetNestedName(SkillsFieldName));
                }
            }

            public OperandProperty State {
                get {
                    return new OperandProperty(GetNestedName(StateFieldName));
                }
            }

            public OperandProperty Suburb {
                get {
                    return new OperandProperty(GetNestedName(SuburbFieldName));
                }
            }

            public OperandProperty SuperannuationProvider {
                get {
                    return new OperandProperty(GetNestedName(SuperannuationProviderFieldName));
                }
            }

            public OperandProperty SuperannuationReference {
                get {
                    return new OperandProperty(GetNestedName(SuperannuationReferenceFieldName));
                }
            }

            public OperandProperty Supervises {
                get {
                    return new OperandProperty(GetNestedName(SupervisesFieldName));
                }
            }

            public OperandProperty Supervisors {
                get {
                    return new OperandProperty(GetNestedName(SupervisorsFieldName));
                }
            }

            public OperandProperty Tasks {
                get {
                    return new OperandProperty(GetNestedName(TasksFieldName));
                }
            }

            public OperandProperty TaxNumber {
                get {
                    return new OperandProperty(GetNestedName(TaxNumberFieldName));
                }
            }

            /// <summary>
            /// Names the public alias. The _tokenCreatedOn member names the stored field behind it.
            /// </summary>
            public OperandProperty TokenCreatedOn {
                get {
                    return new OperandProperty(GetNestedName(TokenCreatedOnFieldName));
                }
            }

            public OperandProperty TokenHash {
                get {
                    return new OperandProperty(GetNestedName(TokenHashFieldName));
                }
            }

            public OperandProperty PasswordResetRequestOn {
                get {
                    return new OperandProperty(GetNestedName(PasswordResetRequestOnFieldName));
                }
            }

            public OperandProperty PasswordResetRequest {
                get {
                    return new OperandProperty(GetNestedName(PasswordResetRequestFieldName));
                }
            }

            public OperandProperty Username {
                get {
                    return new OperandProperty(GetNestedName(UsernameFieldName));
                }
            }

            public OperandProperty Web {
                get {
                    return new OperandProperty(GetNestedName(WebFieldName));
                }
            }

            public OperandProperty WorkExtension {
                get {
                    return new OperandProperty(GetNestedName(WorkExtensionFieldName));
                }
            }
        }

        /// <summary>
        /// Returns one shared instance, created on first read. Each of its members builds a new
        /// operand on every read, so callers can combine results freely.
        /// </summary>
        public static FieldsClass Fields {
            get {
                if (fFields == null) {
                    fFields = new FieldsClass();
                }
                return fFields;
            }
        }
    }
}
