/*
 * Stores a client record in the tblEntity table through XPO and adds the rules around it. It sets
 * defaults for new records, locks editing when an account manager is assigned, reports validation
 * errors to the editor, masks contact details flagged as no-contact, and derives display values
 * such as the formatted address and years established. Records form a parent/site hierarchy
 * through ParentEntity and Sites. Masked getters go through CheckSPAM, which reads OverrideNoSPAM
 * and IsSaving, and each flag setter re-announces its masked property so bound editors refresh.
 * The nested FieldsClass supplies typed criteria operands for queries on every property.
 */
using System;
using System.Drawing;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraEditors.DXErrorProvider;
using Expand.Attributes;
using Expand.Attributes.Data;
using Expand.Extensions;
using Expand.Mapping;
using Expand.Security;
using Expand.Utilities;

namespace Expand.Data.Objects
{
    /// <summary>
    /// Maps to the tblEntity table and owns many associations (jobs, sales, notes, assets, contacts
    /// and others), so related objects reach a client through the collections declared here.
    /// Attachment support is declared twice, by the attribute and by GetAttachmentType, and both
    /// name AttachmentType.Client; keep them in step if either changes.
    /// </summary>
    [Persistent("tblEntity")]
    [AttachmentSupported(AttachmentType.Client)]
    [ActiveFlagField("Inactive")]
    public class Entity : BaseObject, IDealerObject, IDealerLinkObject, IAddressObject, IExpandMapItem, IActivitiesObject, IAddressDetailObject
    {
        /// <summary>
        /// XPO builds persistent objects through a session constructor. This one takes a
        /// UnitOfWork, so every Entity lives in a unit of work and its changes stay pending until
        /// that unit commits. Nothing is set up here: defaults for new records come from
        /// AfterConstruction, which XPO does not call for objects loaded from the database.
        /// </summary>
        public Entity(UnitOfWork session)
            : base(session)
        {
        }

        /// <summary>
        /// Runs only for newly created records, after the base class has done its own setup, so the
        /// base call must stay first. It fills Dealer and AccountStatus so a new client does not
        /// open with an empty Dealer, which OnGetPropertyError reports as critical, as long as the
        /// lookup finds a dealer.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // The dealer lookup and the account status are both guarded by a null check on
            // ISession.
            if (ISession != null)
            {
                // Uses the current user's DealerId as the key. Assigning through the Dealer
                // property rather than the field also raises the DealerTradingName change notice.
                Dealer = ISession.GetObjectByKey<Dealer>(ISession.User.DealerId);
                // Going through the AccountStatus setter rather than the field also raises the
                // AccountStatusTitle change notice.
                AccountStatus = ISession.GetDefault<EntityAccountStatus>();
            }
        }

        public override AttachmentType GetAttachmentType()
        {
            return AttachmentType.Client;
        }

        /// <summary>
        /// Combines the base read-only rules with the account-manager lock. The result is whatever
        /// ReadOnlyReason holds at the end, so reasons added by the base class or by this method
        /// both make the record read-only. The only early exit is when the base already returns
        /// true. A client with no AccountManager adds nothing here.
        /// </summary>
        public override bool IsReadOnly()
        {
            if (base.IsReadOnly())
            {
                return true;
            }

            if (AccountManager != null)
            {
                // Starts locked, and any one of the five checks below unlocks it. None of them
                // re-locks, so their order does not matter. Example: the manager is user 7; the
                // current user 12 lacks ModifyAccountManager, is not a super user and does not
                // supervise 7; the dealer's manager is user 9. Every check fails, restrict stays
                // true and the reason is added.
                var restrict = true;

                if (AccountManager.ID == ISession.UserId)
                {
                    restrict = false;
                }

                if (SecuritySystem.Structure.Client.ModifyAccountManager.Allowed(ISession.UserId))
                {
                    restrict = false;
                }

                // Both Dealer and its AccountManager are null-checked first, so a client without a
                // dealer, or a dealer without a manager, simply skips this unlock.
                if (Dealer != null && Dealer.AccountManager != null && Dealer.AccountManager.ID == ISession.UserId)
                {
                    restrict = false;
                }

                if (ISession.User.IsSuperUser)
                {
                    restrict = false;
                }

                // Scans every user id the current user supervises, and a match with the client's
                // manager unlocks. The loop does not stop at the first match, which changes
                // nothing because restrict only ever moves to false.
                foreach (var superviseUserId in ISession.User.SupervisesUserIds)
                {
                    if (superviseUserId == AccountManager.ID)
                    {
                        restrict = false;
                    }
                }

                if (restrict)
                {
                    // The message names the manager through Fullname and separates the note about
                    // leaving a note or reminder with two line breaks, so the reason reads as two
                    // paragraphs.
                    ReadOnlyReason.Add("This client is has a House Account manager assigned: " +
                                       AccountManager.Fullname + Environment.NewLine + Environment.NewLine +
                                       "You will Not be able to edit this record, however you can leave a note/reminder");
                }
            }

            // Counting reasons instead of returning restrict keeps base-class reasons in force
            // even when the account-manager check passes.
            return ReadOnlyReason.Count > 0;
        }

        /// <summary>
        /// Bridges the typed FieldsClass operands to the string-based OnChanged by passing the
        /// operand's PropertyName. OverrideNoSPAM uses it to notify each masked field.
        /// </summary>
        public void OnChanged(OperandProperty Field)
        {
            OnChanged(Field.PropertyName);
        }

        /// <summary>
        /// Supplies per-property error information for the DevExpress error provider. Each branch
        /// fills ErrorText and ErrorType only when its rule fails and otherwise leaves info
        /// untouched. A property with no rule, or with a valid value, therefore shows no error.
        /// Only TradingName, Dealer and Suburb are checked.
        /// </summary>
        public override void OnGetPropertyError(string propertyName, ErrorInfo info)
        {
            if (Fields.TradingName.Is(propertyName))
            {
                // IsNullOrEmpty treats both null and "" as absent; any other text, including
                // spaces, counts as entered.
                if (string.IsNullOrEmpty(TradingName))
                {
                    info.ErrorText = "Trading Name Not entered";
                    info.ErrorType = ErrorType.Critical;
                    return;
                }
            }
            else if (Fields.Dealer.Is(propertyName))
            {
                if (Dealer == null)
                {
                    info.ErrorText = "Dealer Is Not entered";
                    info.ErrorType = ErrorType.Critical;
                    return;
                }
            }
            else if (Fields.Suburb.Is(propertyName) && (string.IsNullOrEmpty(Suburb) && !string.IsNullOrEmpty(Street)))
            {
                // Suburb is required only once a street has been entered. Street "A" with an empty
                // Suburb is critical, while both empty gives no error. The condition is part of
                // the else-if, so a filled Suburb falls through with no message.
                info.ErrorText = "Suburb Is Not entered";
                info.ErrorType = ErrorType.Critical;
            }
        }

        /// <summary>
        /// Picks a geozone from the client's PostCode and stores it. It starts from the geozone
        /// with the fixed key 65. It then looks up SuburbData rows whose PostCode equals this one.
        /// When at least one row exists and the first has a geozone, that geozone replaces the
        /// starting one. The PostCode setter does not call this method, so callers must run it
        /// again after the postcode changes.
        /// </summary>
        public virtual void SetGeozone()
        {
            var geozone = Session.GetObjectByKey<ElteraGeozone>(65);

            // Only the row at index 0 is consulted when several match. The collection is disposed
            // when the using block ends, and only the chosen geozone reference is kept.
            using (var suburbData = new XPCollection<SuburbData>(Session, SuburbData.Fields.PostCode == PostCode))
            {
                if (suburbData.Count > 0 && suburbData[0].Geozone != null)
                {
                    geozone = suburbData[0].Geozone;
                }
            }

            SetGeozone(geozone);
        }

        /// <summary>
        /// Writes the private _Geozone field through SetPropertyValue under the name Geozone.
        /// Change notification and modified-state tracking therefore report the public read-only
        /// property. This is the only way the geozone changes in this class, since Geozone has no
        /// set accessor.
        /// </summary>
        public virtual void SetGeozone(ElteraGeozone inGeozone)
        {
            SetPropertyValue(nameof(Geozone), ref _Geozone, inGeozone);
        }

        /// <summary>
        /// Returns DisplayName, which follows TradingName as long as the two match. Lists and
        /// lookups that call ToString show the display name rather than the legal or trading name.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }

        #region Entity Specific Fields

        /// <summary>
        /// A record is a site when it has a parent. The alias gives queries the same answer, since
        /// queries cannot call the getter. IsHeadSite is defined on top of this alias.
        /// </summary>
        [PersistentAlias("Iif(IsNull(ParentEntity),False, True)")]
        public bool IsSite => ParentEntity != null;

        [Association("Entity-Attachments")]
        public XPCollection<Attachment> Attachments => GetCollection<Attachment>("Attachments");

        [PersistentAlias("Not IsSite")]
        public bool IsHeadSite => !IsSite;

        /// <summary>
        /// HasSites and SitesCount read the Sites collection in memory, which loads it for this
        /// object. The aliases let queries filter or sort on the child count without loading each
        /// collection.
        /// </summary>
        [PersistentAlias("Iif(Sites[].COUNT()>0,True,False)")]
        public bool HasSites => Sites.Count > 0;

        [Association("EntityActivities")]
        public XPCollection<UserActivity> Activities => GetCollection<UserActivity>("Activities");

        [PersistentAlias("Sites[].COUNT()")]
        public int SitesCount => Sites.Count;

        [Association("VendorServiceQualificationSite")]
        public XPCollection<VendorServiceQualification> VendorServiceQualifications => GetCollection<VendorServiceQualification>("VendorServiceQualifications");

        #endregion

        #region Entity Parent -> Multiple Sites

        /// <summary>
        /// The single-valued side of the tblEntitySites association. Setting it to a parent also
        /// puts this record into that parent's Sites collection, and setting it to null removes it,
        /// because XPO keeps both sides of a one-to-many association in step.
        /// </summary>
        [Association("tblEntitySites")]
        public Entity ParentEntity
        {
            get => parentEntity;
            set => SetPropertyValue(nameof(ParentEntity), ref parentEntity, value);
        }

        /// <summary>
        /// Adds this record to the given parent's Sites, and XPO reflects that back into
        /// ParentEntity. When parentEntity is null the current ParentEntity is used instead. At
        /// least one of the two must be set, or the call throws a NullReferenceException.
        /// </summary>
        public void LinkEntity(Entity parentEntity, EntityRecordTypeEnum recordType = EntityRecordTypeEnum.SITE)
        {
            (parentEntity ?? ParentEntity).Sites.Add(this);
        }


        /// <summary>
        /// The many side of tblEntitySites, paired with ParentEntity, so one parent holds many
        /// sites. Each site is itself an Entity with the full set of fields.
        /// </summary>
        [Association("tblEntitySites")]
        public XPCollection<Entity> Sites => GetCollection<Entity>("Sites");

        #endregion

        #region Entity Code Management

        /// <summary>
        /// Backing field for AddressGeocoded, declared apart from the other backing fields.
        /// </summary>
        private string fAddressGeocoded;

        #endregion

        #region Entity SPAM Generator

        // Entity SPAM Generator wrapper
        private string CheckSPAM(bool SPAMFlag, string RealResult)
        {
            // Decides what a masked contact getter returns. The placeholder is used only when the
            // field's no-contact flag is set, OverrideNoSPAM is off and the object is not being
            // saved; if any one of these fails, the stored value comes back. Example:
            // MainPhoneNoSPAM true and OverrideNoSPAM false gives "<blocked>". Turning
            // OverrideNoSPAM on returns the real number without touching the stored data.
            if (SPAMFlag && !OverrideNoSPAM && !IsSaving)
            {
                return BlockedNoSPAMAllowed;
            }

            return RealResult;
        }

        #endregion

        #region Implementation of IExpandMapItem

        /// <summary>
        /// Creates a view activity for this client through UserActivity.CreateViewActivity and
        /// returns it. By default the session commits at once. Pass false when the caller will
        /// commit later, for example to record several activities in one unit of work.
        /// </summary>
        public UserActivity CreateUserViewActivity(User user, bool CommitChanges = true)
        {
            var UA = UserActivity.CreateViewActivity(this);
            if (CommitChanges)
            {
                // Commits the whole session, not just the new activity. Any other pending changes
                // in the same unit of work, including unsaved edits to this client, are written at
                // the same time.
                Session.CommitChanges();
            }

            return UA;
        }

        private int IExpandMapItem_GetID()
        {
            return ID;
        }

        /// <summary>
        /// The map title uses TradingName, not DisplayName, so a client whose display name was
        /// edited separately still appears on the map under its trading name.
        /// </summary>
        public string GetTitle()
        {
            return TradingName;
        }

        public ExpandMapImageEnum GetImageType()
        {
            return ExpandMapImageEnum.Client;
        }

        #endregion

        #region Constants

        /// <summary>
        /// The fixed text masked getters return in place of a blocked value. Masked setters refuse
        /// writes while the flag is on, so an editor that echoes this text back cannot overwrite
        /// the stored value.
        /// </summary>
        private const string BlockedNoSPAMAllowed = "<blocked>";
        /// <summary>
        /// Cache for the static Fields accessor. It is created on first use and shared by all
        /// instances.
        /// </summary>
        private static FieldsClass fFields;

        #endregion

        #region Backing Fields

        /// <summary>
        /// Backing fields for the properties below. Persistent ones are written through their
        /// property setters. Assigning such a field directly would bypass the change notification
        /// and modified-state tracking that SetPropertyValue provides.
        /// </summary>
        private string _aEEmail;
        private string _CIDN;
        private EntityCompanyType _companyType;
        private bool _contact1AltPhoneNoSPAM;
        private bool _contact1PhoneNoSPAM;
        private bool _contact2AltPhoneNoSPAM;
        private bool _contact2PhoneNoSPAM;
        private bool _contact3AltPhoneNoSPAM;
        private bool _contact3PhoneNoSPAM;
        private bool _inactive;
        private bool _isNoPostalAddress;
        private bool _mainPhoneNoSPAM;
        private bool _overrideNoSPAM;
        private EntitySectorEltera _sectorEltera;
        private EntityElteraBusinessUnit _elteraBusinessUnit;
        private string fABN;
        private User fAccountManager;
        private EntityAccountStatus fAccountStatus;
        private string fACN;
        private DateTime fAgreementExpiry;
        private string fAgreementID;
        private DateTime fAgreementPayment;
        private int fAgreementPeriod;
        private decimal fAgreementValue;
        private string fAlertNote;
        private string fArea;
        private decimal fCallout_Charge;
        private XPCollection<CallPlan> fCallplans;
        private ChildAssociationCollection<Agreement, CallPlan> fAgreementsCallplan;
        private bool fCheckEmail;
        private string fCLCLODE;
        private string fComments;
        private string fContact1AltPhone;
        private string fContact1DisplayName;
        private string fContact1Email;
        private bool fContact1EmailNoSPAM;
        private string fContact1Fax;
        private bool fContact1FaxNoSPAM;
        private string fContact1FirstName;
        private string fContact1LastName;
        private string fContact1Phone;
        private string fContact1Position;
        private string fContact2AltPhone;
        private string fContact2DisplayName;
        private string fContact2Email;
        private bool fContact2EmailNoSPAM;
        private string fContact2Fax;
        private bool fContact2FaxNoSPAM;
        private string fContact2FirstName;
        private string fContact2LastName;
        private string fContact2Phone;
        private string fContact2Position;
        private string fContact3AltPhone;
        private string fContact3DisplayName;
        private string fContact3Email;
        private bool fContact3EmailNoSPAM;
        private string fContact3Fax;
        private string fContact3FirstName;
        private string fContact3LastName;
        /// <summary>
        /// Backs Contact3FaxNoSPAM despite the shorter name; search for this field when tracing the
        /// contact-3 fax flag.
        /// </summary>
        private bool fContact3NoSPAM;
        private string fContact3Phone;
        private string fContact3Position;
        private Dealer fDealer;
        private int? fEmployees;
        private int fEquippedEnds;
        private decimal fEstimatedCallspend;
        private string fFinanceCompany;
        private DateTime fFinanceExpiryDate;
        private decimal fFinanceValue;
        private bool fFixedTravel_Charge;
        private decimal fHour_Charge;
        private int fID;
        private long? fImportId;
        private EntityIndustry fIndustry;
        private bool fIsSupplier;
        private bool fIsVendor;
        private double fLatitude;
        private string fLegalName;
        private double fLongitude;
        private string fMainEmail;
        private bool fMainEmailNoSPAM;
        private string fMainFax;
        private bool fMainFaxNoSPAM;
        private string fMainPhone;
        private decimal fMinimum_Charge;
        private int fOfficeToSiteKM;
        private decimal fOfficeToSiteTime;
        private decimal fPartMarkup_Charge;
        private string fPostalAddress1;
        private string fPostalAddress2;
        private string fPostalPostCode;
        private string fPostalState;
        private string fPostalSuburb;
        private string fPostCode;
        private string fReferences;
        private EntitySector fSector;
        private string fServiceHold;
        private bool fSpecialRate;
        private string fState;
        private string fStreet;
        private string fStreet2;
        private string fSuburb;
        private decimal fTelAssist_Charge;
        private string fTradingName;
        private decimal fTravel_Charge;
        private int fTravelKM_Charge;

        #endregion

        #region Entity MasterFile Fields

        [Key(true)]
        public int ID
        {
            get => fID;
            set => SetPropertyValue(nameof(ID), ref fID, value);
        }

        [Size(50)]
        public string ABN
        {
            get => fABN;
            set => SetPropertyValue(nameof(ABN), ref fABN, value);
        }

        /// <summary>
        /// Changing the manager also announces AccountManagerFullname, since that value is derived
        /// and has no setter of its own. The manager also drives the edit lock in IsReadOnly.
        /// </summary>
        [AuditProperty("Account Manager", "AccountManager.Fullname")]
        public User AccountManager
        {
            get => fAccountManager;
            set
            {
                SetPropertyValue(nameof(AccountManager), ref fAccountManager, value);
                OnChanged(nameof(AccountManagerFullname));
            }
        }

        /// <summary>
        /// Returns an empty string rather than null when no manager is set, so bound text columns
        /// get text. The alias lets queries sort and filter on the manager's name.
        /// </summary>
        [PersistentAlias("AccountManager.Fullname")]
        public string AccountManagerFullname
        {
            get
                {
                    if (AccountManager != null)
                    {
                        return AccountManager.Fullname;
                    }

                    return string.Empty ;
                }
            }

        /// <summary>
        /// Defaulted in AfterConstruction for new records. Setting it announces AccountStatusTitle,
        /// which returns an empty string when no status is set.
        /// </summary>
        [AuditProperty("Account Status", "AccountStatus.Title")]
        public EntityAccountStatus AccountStatus
        {
            get => fAccountStatus;
            set
            {
                SetPropertyValue(nameof(AccountStatus), ref fAccountStatus, value);
                OnChanged(nameof(AccountStatusTitle));
            }
        }

        [PersistentAlias("AccountStatus.Title")]
        public string AccountStatusTitle
        {
            get
            {
                if (AccountStatus != null)
                {
                    return AccountStatus.Title;
                }

                return string.Empty;
            }
        }

        [Size(50)]
        public string ACN
        {
            get => fACN;
            set => SetPropertyValue(nameof(ACN), ref fACN, value);
        }

        /// <summary>
        /// Queries use the alias expression, which yields '' unless Street, Suburb and State are
        /// all non-null. Reading the property in code runs the getter below instead. The lookup
        /// column places it after Suburb and Display Name.
        /// </summary>
        [PersistentAlias(
            "Iif(\r\nIsNull(Street) or  IsNull(Suburb) or IsNull(State),\r\n'', \r\nConcat(Street, Iif(IsNull(Street2),'', Concat(', ',Street2)), ', ', Suburb, ' ', State, ' ', ToStr(PostCode))\r\n)")]
        [LookupColumn("Address", Width = 200, Order = 2)]
        public string Address
        {
            // Builds the address from the parts that are present, adding ", " only between
            // non-empty street and suburb parts. Example: Street "A", Street2 empty, Suburb "B",
            // State "C" and PostCode "53" give "A, B C 0053". With every part empty the result is
            // an empty string, never null.
            get
            {
                var RetVal = string.Empty;
                if (!string.IsNullOrEmpty(Street))
                {
                    RetVal += Street;
                }

                if (!string.IsNullOrEmpty(Street2))
                {
                    if (!string.IsNullOrEmpty(RetVal))
                    {
                        RetVal += ", ";
                    }

                    RetVal += Street2;
                }

                if (!string.IsNullOrEmpty(Suburb))
                {
                    if (!string.IsNullOrEmpty(RetVal))
                    {
                        RetVal += ", ";
                    }

                    RetVal += Suburb;
                }

                // State is joined with a space and no comma. The space is added even when nothing
                // comes before it, so an address with only State "C" reads " C".
                if (!string.IsNullOrEmpty(State))
                {
                    RetVal += " " + State;
                }

                // The postcode is added only when it is numeric and above zero, and it is
                // left-padded to four digits. "800" becomes "0800", while "0" or "0000" is
                // dropped.
                if (!string.IsNullOrEmpty(PostCode) && PostCode.IsNumeric())
                {
                    if (int.Parse(PostCode) > 0)
                    {
                        RetVal += " " + PostCode.ToString().PadLeft(4, '0');
                    }
                }

                return RetVal;
            }
        }

        [Size(150)]
        public string AEEmail
        {
            get => _aEEmail;
            set => SetPropertyValue(nameof(AEEmail), ref _aEEmail, value);
        }

        /// <summary>
        /// Stored through DateTimeZoneConverter, so the value passes through that converter on
        /// every read from and write to the database. AgreementPayment and FinanceExpiryDate use
        /// the same converter.
        /// </summary>
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime AgreementExpiry
        {
            get => fAgreementExpiry;
            set => SetPropertyValue(nameof(AgreementExpiry), ref fAgreementExpiry, value);
        }

        [Size(255)]
        public string AgreementID
        {
            get => fAgreementID;
            set => SetPropertyValue(nameof(AgreementID), ref fAgreementID, value);
        }

        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime AgreementPayment
        {
            get => fAgreementPayment;
            set => SetPropertyValue(nameof(AgreementPayment), ref fAgreementPayment, value);
        }

        public int AgreementPeriod
        {
            get => fAgreementPeriod;
            set => SetPropertyValue(nameof(AgreementPeriod), ref fAgreementPeriod, value);
        }

        public decimal AgreementValue
        {
            get => fAgreementValue;
            set => SetPropertyValue(nameof(AgreementValue), ref fAgreementValue, value);
        }

        [Size(SizeAttribute.Unlimited)]
        public string AlertNote
        {
            get => fAlertNote;
            set => SetPropertyValue(nameof(AlertNote), ref fAlertNote, value);
        }

        [Size(50)]
        public string Area
        {
            get => fArea;
            set => SetPropertyValue(nameof(Area), ref fArea, value);
        }

        [Association("ClientAsset")]
        public XPCollection<EntityAsset> Assets => GetCollection<EntityAsset>("Assets");

        public decimal Callout_Charge
        {
            get => fCallout_Charge;
            set => SetPropertyValue(nameof(Callout_Charge), ref fCallout_Charge, value);
        }

        /// <summary>
        /// Created once, on first read, as an empty collection in this object's session and handed
        /// to AgreementsCallplan.Add. Later reads return the same cached instance. Reading
        /// Callplans therefore also builds AgreementsCallplan, which in turn reads Agreements.
        /// </summary>
        public XPCollection<CallPlan> Callplans
        {
            get
            {
                if (fCallplans == null)
                {
                    fCallplans = new XPCollection<CallPlan>(Session);
                    AgreementsCallplan.Add(fCallplans);
                }

                return fCallplans;
            }
        }

        /// <summary>
        /// Lazily wraps the Agreements association in a ChildAssociationCollection from Agreement
        /// to CallPlan and caches the wrapper for the life of the object. The explicit cast
        /// requires Agreements to be an ExpandAssociationCollection&lt;Agreement&gt;; any other
        /// collection type throws InvalidCastException here.
        /// </summary>
        ChildAssociationCollection<Agreement, CallPlan> AgreementsCallplan
        {
            get {
                if (fAgreementsCallplan == null)
                {
                    fAgreementsCallplan =
                        new ChildAssociationCollection<Agreement, CallPlan>((ExpandAssociationCollection<Agreement>)Agreements);
                }
                return fAgreementsCallplan;
            }
        }

        /// <summary>
        /// Agreements also feeds AgreementsCallplan, so its concrete collection type matters to
        /// Callplans.
        /// </summary>
        [Association]
        public XPCollection<Agreement> Agreements => GetCollection<Agreement>("Agreements");

        public bool CheckEmail
        {
            get => fCheckEmail;
            set => SetPropertyValue(nameof(CheckEmail), ref fCheckEmail, value);
        }

        [Size(100)]
        [Indexed]
        public string CIDN
        {
            get => _CIDN;
            set => SetPropertyValue(nameof(CIDN), ref _CIDN, value);
        }

        [Size(50)]
        public string CLCLODE
        {
            get => fCLCLODE;
            set => SetPropertyValue(nameof(CLCLODE), ref fCLCLODE, value);
        }

        /// <summary>
        /// The property is called Comments but its column is Notes. It is unrelated to the Notes
        /// collection further down, which is a separate association to Note objects.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        [Persistent("Notes")]
        public string Comments
        {
            get => fComments;
            set => SetPropertyValue(nameof(Comments), ref fComments, value);
        }

        public EntityCompanyType CompanyType
        {
            get => _companyType;
            set => SetPropertyValue(nameof(CompanyType), ref _companyType, value);
        }

        /// <summary>
        /// The masked-contact pattern shared by all fifteen phone, fax and email properties. The
        /// getter goes through CheckSPAM with the matching NoSPAM flag. The setter ignores every
        /// write while that flag is set, even when OverrideNoSPAM is on. To change a blocked value,
        /// clear its flag first, then assign.
        /// </summary>
        [Size(50)]
        public string Contact1AltPhone
        {
            get => CheckSPAM(Contact1AltPhoneNoSPAM, fContact1AltPhone);
            set
            {
                // Returning early leaves the field and the object's modified state untouched, so
                // no change notice is raised either.
                if (Contact1AltPhoneNoSPAM)
                {
                    return;
                }

                SetPropertyValue(nameof(Contact1AltPhone), ref fContact1AltPhone, value);
            }
        }

        /// <summary>
        /// Turning the flag on or off changes what Contact1AltPhone returns without changing its
        /// stored value. The setter therefore announces Contact1AltPhone as changed, so bound
        /// controls re-read it and show or hide the number.
        /// </summary>
        public bool Contact1AltPhoneNoSPAM
        {
            get => _contact1AltPhoneNoSPAM;
            set
            {
                SetPropertyValue(nameof(Contact1AltPhoneNoSPAM), ref _contact1AltPhoneNoSPAM, value);
                // Skipped while XPO is filling the object from the database. The flag setter runs
                // then too, and the extra notification is not raised.
                if (!IsLoading)
                {
                    OnChanged(nameof(Contact1AltPhone));
                }
            }
        }

        /// <summary>
        /// A stored display name wins. When it is null or empty, the full name is shown instead.
        /// Since Contact1FullName joins with a space, a contact with no names at all displays as a
        /// single space, not as empty. Assigning an empty string brings the fallback back.
        /// </summary>
        [Size(50)]
        public string Contact1DisplayName
        {
            get
            {
                if (string.IsNullOrEmpty(fContact1DisplayName))
                {
                    return Contact1FullName;
                }

                return fContact1DisplayName;
            }
            set => SetPropertyValue(nameof(Contact1DisplayName), ref fContact1DisplayName, value);
        }

        [Size(255)]
        public string Contact1Email
        {
            get => CheckSPAM(Contact1EmailNoSPAM, fContact1Email);
            set
            {
                if (Contact1EmailNoSPAM)
                {
                    return;
                }

                SetPropertyValue(nameof(Contact1Email), ref fContact1Email, value);
            }
        }

        public bool Contact1EmailNoSPAM
        {
            get => fContact1EmailNoSPAM;
            set
            {
                SetPropertyValue(nameof(Contact1EmailNoSPAM), ref fContact1EmailNoSPAM, value);
                if (!IsLoading)
                {
                    OnChanged(nameof(Contact1Email));
                }
            }
        }

        [Size(255)]
        public string Contact1Fax
        {
            get => CheckSPAM(Contact1FaxNoSPAM, fContact1Fax);
            set
            {
                if (Contact1FaxNoSPAM)
                {
                    return;
                }

                SetPropertyValue(nameof(Contact1Fax), ref fContact1Fax, value);
            }
        }

        public bool Contact1FaxNoSPAM
        {
            get => fContact1FaxNoSPAM;
            set
            {
                SetPropertyValue(nameof(Contact1FaxNoSPAM), ref fContact1FaxNoSPAM, value);
                if (!IsLoading)
                {
                    OnChanged(nameof(Contact1Fax));
                }
            }
        }

        [Size(255)]
        public string Contact1FirstName
        {
            get => fContact1FirstName;
            set => SetPropertyValue(nameof(Contact1FirstName), ref fContact1FirstName, value);
        }

        /// <summary>
        /// Reads as first name, a space, then last name. A null part adds nothing, so first name
        /// "Ann" with no last name gives "Ann " with a trailing space.
        /// </summary>
        [PersistentAlias("Concat(Contact1FirstName,' ',Contact1LastName)")]
        public string Contact1FullName
        {
            get { return Contact1FirstName + " " + Contact1LastName; }
            // The value is split on single spaces. The first word becomes the first name and all
            // remaining words form the last name. For example, "Ann de Vries" gives first name
            // "Ann" and last name "de Vries". Two consecutive spaces produce an empty word, which
            // adds an extra space to the last name. A single word sets the first name and
            // clears the last name.
            set
            {
                var Index = 0;
                var aValue = (value ?? string.Empty).Split(' ');
                foreach (var s in aValue)
                {
                    if (Index == 0)
                    {
                        Contact1FirstName = s;
                        if (aValue.Length == 1)
                        {
                            Contact1LastName = null;
                        }
                    }
                    else if (Index == 1)
                    {
                        Contact1LastName = s;
                    }
                    else
                    {
                        // Each extra word goes through the Contact1LastName setter. A long name
                        // therefore raises one change notice per word, and the last name grows one
                        // word at a time.
                        Contact1LastName = Contact1LastName + " " + s;
                    }

                    Index++;
                }
            }
        }

        [Size(255)]
        public string Contact1LastName
        {
            get => fContact1LastName;
            set => SetPropertyValue(nameof(Contact1LastName), ref fContact1LastName, value);
        }

        [Size(255)]
        public string Contact1Phone
        {
            get => CheckSPAM(Contact1PhoneNoSPAM, fContact1Phone);
            set
            {
                if (Contact1PhoneNoSPAM)
                {
                    return;
                }

                SetPropertyValue(nameof(Contact1Phone), ref fContact1Phone, value);
            }
        }

        public bool Contact1PhoneNoSPAM
        {
            get => _contact1PhoneNoSPAM;
            set
            {
                SetPropertyValue(nameof(Contact1PhoneNoSPAM), ref _contact1PhoneNoSPAM, value);
                if (!IsLoading)
                {
                    OnChanged(nameof(Contact1Phone));
                }
            }
        }

        [Size(50)]
        public string Contact1Position
        {
            get => fContact1Position;
            set => SetPropertyValue(nameof(Contact1Position), ref fContact1Position, value);
        }

        [Size(50)]
        public string Contact2AltPhone
        {
            get => CheckSPAM(Contact2AltPhoneNoSPAM, fContact2AltPhone);
            set
            {
                if (Contact2AltPhoneNoSPAM)
                {
                    return;
                }

                SetPropertyValue(nameof(Contact2AltPhone), ref fContact2AltPhone, value);
            }
        }

        public bool Contact2AltPhoneNoSPAM
        {
            get => _contact2AltPhoneNoSPAM;
            set
            {
                SetPropertyValue(nameof(Contact2AltPhoneNoSPAM), ref _contact2AltPhoneNoSPAM, value);
                if (!IsLoading)
                {
                    OnChanged(nameof(Contact2AltPhone));
                }
            }
        }

        [Size(50)]
        public string Contact2DisplayName
        {
            get
            {
                if (string.IsNullOrEmpty(fContact2DisplayName))
                {
                    return Contact2FullName;
                }

                return fContact2DisplayName;
            }
            set => SetPropertyValue(nameof(Contact2DisplayName), ref fContact2DisplayName, value);
        }

        [Size(255)]
        public string Contact2Email
        {
            get => CheckSPAM(Contact2EmailNoSPAM, fContact2Email);
            set
            {
                if (Contact2EmailNoSPAM)
                {
                    return;
                }

                SetPropertyValue(nameof(Contact2Email), ref fContact2Email, value);
            }
        }

        public bool Contact2EmailNoSPAM
        {
            get => fContact2EmailNoSPAM;
            set
            {
                SetPropertyValue(nameof(Contact2EmailNoSPAM), ref fContact2EmailNoSPAM, value);
                if (!IsLoading)
                {
                    OnChanged(nameof(Contact2Email));
                }
            }
        }

        [Size(50)]
        public string Contact2Fax
        {
            get => CheckSPAM(Contact2FaxNoSPAM, fContact2Fax);
            set
            {
                if (Contact2FaxNoSPAM)
                {
                    return;
                }

                SetPropertyValue(nameof(Contact2Fax), ref fContact2Fax, value);
            }
        }

        public bool Contact2FaxNoSPAM
        {
            get => fContact2FaxNoSPAM;
            set
            {
                SetPropertyValue(nameof(Contact2FaxNoSPAM), ref fContact2FaxNoSPAM, value);
                if (!IsLoading)
                {
                    OnChanged(nameof(Contact2Fax));
                }
            }
        }

        [Size(255)]
        public string Contact2FirstName
        {
            get => fContact2FirstName;
            set => SetPropertyValue(nameof(Contact2FirstName), ref fContact2FirstName, value);
        }

        /// <summary>
        /// Uses the same split as Contact1FullName, applied to the contact-2 name fields. A null
        /// value is treated as an empty string, giving an empty first name and a null last name.
        /// </summary>
        [PersistentAlias("Concat(Contact2FirstName,' ', Contact2LastName)")]
        public string Contact2FullName
        {
            get { return Contact2FirstName + " " + Contact2LastName; }
            set
            {
                var Index = 0;
                var aValue = (value ?? string.Empty).Split(' ');
                foreach (var s in aValue)
                {
                    if (Index == 0)
                    {
                        Contact2FirstName = s;
                        if (aValue.Length == 1)
                        {
                            Contact2LastName = null;
                        }
                    }
                    else if (Index == 1)
                    {
                        Contact2LastName = s;
                    }
                    else
                    {
                        Contact2LastName = Contact2LastName + " " + s;
                    }

                    Index++;
                }
            }
        }

        [Size(255)]
        public string Contact2LastName
        {
            get => fContact2LastName;
            set => SetPropertyValue(nameof(Contact2LastName), ref fContact2LastName, value);
        }

        [Size(50)]
        public string Contact2Phone
        {
            get => CheckSPAM(Contact2PhoneNoSPAM, fContact2Phone);
            set
            {
                if (Contact2PhoneNoSPAM)
                {
                    return;
                }

                SetPropertyValue(nameof(Contact2Phone), ref fContact2Phone, value);
            }
        }

        public bool Contact2PhoneNoSPAM
        {
            get => _contact2PhoneNoSPAM;
            set
            {
                SetPropertyValue(nameof(Contact2PhoneNoSPAM), ref _contact2PhoneNoSPAM, value);
                if (!IsLoading)
                {
                    OnChanged(nameof(Contact2Phone));
                }
            }
        }

        [Size(50)]
        public string Contact2Position
        {
            get => fContact2Position;
            set => SetPropertyValue(nameof(Contact2Position), ref fContact2Position, value);
        }

        [Size(16)]
        public string Contact3AltPhone
        {
            get => CheckSPAM(Contact3AltPhoneNoSPAM, fContact3AltPhone);
            set
            {
                if (Contact3AltPhoneNoSPAM)
                {
                    return;
                }

                SetPropertyValue(nameof(Contact3AltPhone), ref fContact3AltPhone, value);
            }
        }

        public bool Contact3AltPhoneNoSPAM
        {
            get => _contact3AltPhoneNoSPAM;
            set
            {
                SetPropertyValue(nameof(Contact3AltPhoneNoSPAM), ref _contact3AltPhoneNoSPAM, value);
                if (!IsLoading)
                {
                    OnChanged(nameof(Contact3AltPhone));
                }
            }
        }

        [Size(50)]
        public string Contact3DisplayName
        {
            get
            {
                if (string.IsNullOrEmpty(fContact3DisplayName))
                {
                    return Contact3FullName;
                }

                return fContact3DisplayName;
            }
            set => SetPropertyValue(nameof(Contact3DisplayName), ref fContact3DisplayName, value);
        }

        public string Contact3Email
        {
            get => CheckSPAM(Contact3EmailNoSPAM, fContact3Email);
            set
            {
                if (Contact3EmailNoSPAM)
                {
                    return;
                }

                SetPropertyValue(nameof(Contact3Email), ref fContact3Email, value);
            }
        }

        public bool Contact3EmailNoSPAM
        {
            get => fContact3EmailNoSPAM;
            set
            {
                SetPropertyValue(nameof(Contact3EmailNoSPAM), ref fContact3EmailNoSPAM, value);
                if (!IsLoading)
                {
                    OnChanged(nameof(Contact3Email));
                }
            }
        }

        [Size(16)]
        public string Contact3Fax
        {
            get => CheckSPAM(Contact3FaxNoSPAM, fContact3Fax);
            set
            {
                if (Contact3FaxNoSPAM)
                {
                    return;
                }

                SetPropertyValue(nameof(Contact3Fax), ref fContact3Fax, value);
            }
        }

        /// <summary>
        /// The contact-3 fax flag, stored in fContact3NoSPAM. Like the other flags it re-announces
        /// its masked property, Contact3Fax, so the shown value refreshes.
        /// </summary>
        public bool Contact3FaxNoSPAM
        {
            get => fContact3NoSPAM;
            set
            {
                SetPropertyValue(nameof(Contact3FaxNoSPAM), ref fContact3NoSPAM, value);
                if (!IsLoading)
                {
                    OnChanged(nameof(Contact3Fax));
                }
            }
        }

        [Size(50)]
        public string Contact3FirstName
        {
            get => fContact3FirstName;
            set => SetPropertyValue(nameof(Contact3FirstName), ref fContact3FirstName, value);
        }

        /// <summary>
        /// Uses the same split as the other contacts. Contact3FirstName and Contact3LastName are
        /// declared with size 50, narrower than the 255 used for contacts 1 and 2, so a long name
        /// that fits there may not fit here.
        /// </summary>
        [PersistentAlias("Concat(Contact3FirstName,' ',Contact3LastName)")]
        public string Contact3FullName
        {
            get { return Contact3FirstName + " " + Contact3LastName; }
            set
            {
                var Index = 0;
                var aValue = (value ?? string.Empty).Split(' ');
                foreach (var s in aValue)
                {
                    if (Index == 0)
                    {
                        Contact3FirstName = s;
                        if (aValue.Length == 1)
                        {
                            Contact3LastName = null;
                        }
                    }
                    else if (Index == 1)
                    {
                        Contact3LastName = s;
                    }
                    else
                    {
                        Contact3LastName = Contact3LastName + " " + s;
                    }

                    Index++;
                }
            }
        }

        [Size(50)]
        public string Contact3LastName
        {
            get => fContact3LastName;
            set => SetPropertyValue(nameof(Contact3LastName), ref fContact3LastName, value);
        }

        [Size(16)]
        public string Contact3Phone
        {
            get => CheckSPAM(Contact3PhoneNoSPAM, fContact3Phone);
            set
            {
                if (Contact3PhoneNoSPAM)
                {
                    return;
                }

                SetPropertyValue(nameof(Contact3Phone), ref fContact3Phone, value);
            }
        }

        public bool Contact3PhoneNoSPAM
        {
            get => _contact3PhoneNoSPAM;
            set
            {
                SetPropertyValue(nameof(Contact3PhoneNoSPAM), ref _contact3PhoneNoSPAM, value);
                if (!IsLoading)
                {
                    OnChanged(nameof(Contact3Phone));
                }
            }
        }

        [Size(50)]
        public string Contact3Position
        {
            get => fContact3Position;
            set => SetPropertyValue(nameof(Contact3Position), ref fContact3Position, value);
        }

        /// <summary>
        /// A many-to-many link to Contact objects. With UseAssociationNameAsIntermediateTableName,
        /// the link table takes the association's name, tblEntityContacts. Tasks uses the same
        /// arrangement with tblEntityTasks.
        /// </summary>
        [Association("tblEntityContacts", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<Contact> Contacts => GetCollection<Contact>("Contacts");

        /// <summary>
        /// Setting the dealer also announces DealerTradingName. Dealer is reported as critical in
        /// OnGetPropertyError when empty and is defaulted from the user in AfterConstruction, and
        /// its AccountManager can unlock the record in IsReadOnly.
        /// </summary>
        [AuditProperty("Dealer", "Dealer.TradingName")]
        [ImportFieldRequired]
        public Dealer Dealer
        {
            get => fDealer;
            set
            {
                SetPropertyValue(nameof(Dealer), ref fDealer, value);
                OnChanged(nameof(DealerTradingName));
            }
        }

        /// <summary>
        /// Returns the backing field directly and is excluded from persistence and from property
        /// browsing. Code gets a second name for the same dealer reference.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [NonPersistent]
        public Dealer DealerLinked => fDealer;

        /// <summary>
        /// Derived from Dealer, and an empty string when there is no dealer. The alias lets queries
        /// use the dealer's trading name directly.
        /// </summary>
        [PersistentAlias("Dealer.TradingName")]
        public string DealerTradingName
        {
            get
            {
                if (Dealer != null)
                {
                    return Dealer.TradingName;
                }

                return string.Empty;
            }
        }

        [Indexed]
        public int? Employees
        {
            get => fEmployees;
            set => SetPropertyValue(Fields.Employees, ref fEmployees, value);
        }

        public int EquippedEnds
        {
            get => fEquippedEnds;
            set => SetPropertyValue(nameof(EquippedEnds), ref fEquippedEnds, value);
        }

        public decimal EstimatedCallspend
        {
            get => fEstimatedCallspend;
            set => SetPropertyValue(nameof(EstimatedCallspend), ref fEstimatedCallspend, value);
        }

        [Size(255)]
        public string FinanceCompany
        {
            get => fFinanceCompany;
            set => SetPropertyValue(nameof(FinanceCompany), ref fFinanceCompany, value);
        }

        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime FinanceExpiryDate
        {
            get => fFinanceExpiryDate;
            set => SetPropertyValue(nameof(FinanceExpiryDate), ref fFinanceExpiryDate, value);
        }

        public decimal FinanceValue
        {
            get => fFinanceValue;
            set => SetPropertyValue(nameof(FinanceValue), ref fFinanceValue, value);
        }

        public bool FixedTravel_Charge
        {
            get => fFixedTravel_Charge;
            set => SetPropertyValue(nameof(FixedTravel_Charge), ref fFixedTravel_Charge, value);
        }

        /// <summary>
        /// Private storage for the geozone, persisted in the Geozone column. It changes only
        /// through SetGeozone. The public Geozone property reads it and maps queries to it by name.
        /// </summary>
        [Persistent("Geozone")]
        [DisplayName("Geozone")]
        ElteraGeozone _Geozone;

        /// <summary>
        /// A read-only view of _Geozone. The alias points at the field name "_Geozone", so criteria
        /// on Geozone resolve to the stored field.
        /// </summary>
        [PersistentAlias(FieldsClass._GeozoneFieldName)]
        public ElteraGeozone Geozone => _Geozone;

        public decimal Hour_Charge
        {
            get => fHour_Charge;
            set => SetPropertyValue(nameof(Hour_Charge), ref fHour_Charge, value);
        }

        /// <summary>
        /// Nullable, so it can stay empty, and indexed, like Employees, IsSupplier and IsVendor, to
        /// speed lookups on it.
        /// </summary>
        [ImportFieldExcluded]
        [Indexed]
        public long? ImportId
        {
            get => fImportId;
            set => SetPropertyValue(Fields.ImportId, ref fImportId, value);
        }

        /// <summary>
        /// Persistent flag. The ActiveFlagField attribute on the class names this property.
        /// </summary>
        public bool Inactive
        {
            get => _inactive;
            set => SetPropertyValue(nameof(Inactive), ref _inactive, value);
        }

        /// <summary>
        /// Same pattern as Dealer: the setter announces IndustryTitle, which returns "" when no
        /// industry is set. Sector and SectorTitle follow it, while SectorEltera has no title
        /// companion.
        /// </summary>
        [AuditProperty("Industry", "Industry.Title")]
        public EntityIndustry Industry
        {
            get => fIndustry;
            set
            {
                SetPropertyValue(nameof(Industry), ref fIndustry, value);
                OnChanged(nameof(IndustryTitle));
            }
        }

        [PersistentAlias("Industry.Title")]
        public string IndustryTitle
        {
            get
            {
                if (Industry != null)
                {
                    return Industry.Title;
                }

                return string.Empty;
            }
        }

        [Association("Client-InterestLevels", typeof(EntityInterestLevel))]
        public XPCollection<EntityInterestLevel> InterestLevels => GetCollection<EntityInterestLevel>("InterestLevels");

        /// <summary>
        /// The only property here set through SetPropertyValueEx, which takes no property name
        /// argument.
        /// </summary>
        public bool IsNoPostalAddress
        {
            get => _isNoPostalAddress;
            set => SetPropertyValueEx(ref _isNoPostalAddress, value);
        }

        [Indexed]
        public bool IsSupplier
        {
            get => fIsSupplier;
            set => SetPropertyValue(Fields.IsSupplier, ref fIsSupplier, value);
        }

        [Indexed]
        public bool IsVendor
        {
            get => fIsVendor;
            set => SetPropertyValue(Fields.IsVendor, ref fIsVendor, value);
        }

        /// <summary>
        /// Jobs and JobsBilled are separate associations to Job, so a job links to a client and to
        /// a billed client through two different references. Sales and SalesBilled follow the same
        /// split.
        /// </summary>
        [Association("Client-Jobs")] 
        public XPCollection<Job> Jobs => GetCollection<Job>("Jobs");

        [Association("Client-JobsBilled")] 
        public XPCollection<Job> JobsBilled => GetCollection<Job>("JobsBilled");

        public double Latitude
        {
            get => fLatitude;
            set => SetPropertyValue(nameof(Latitude), ref fLatitude, value);
        }

        [Size(150)]
        public string LegalName
        {
            get => fLegalName;
            set => SetPropertyValue(nameof(LegalName), ref fLegalName, value);
        }

        public double Longitude
        {
            get => fLongitude;
            set => SetPropertyValue(nameof(Longitude), ref fLongitude, value);
        }

        /// <summary>
        /// Unlike the phone and fax fields, MainEmail and Contact3Email carry no Size attribute, so
        /// they take XPO's default string length.
        /// </summary>
        public string MainEmail
        {
            get => CheckSPAM(MainEmailNoSPAM, fMainEmail);
            set
            {
                if (MainEmailNoSPAM)
                {
                    return;
                }

                SetPropertyValue(nameof(MainEmail), ref fMainEmail, value);
            }
        }

        public bool MainEmailNoSPAM
        {
            get => fMainEmailNoSPAM;
            set
            {
                SetPropertyValue(nameof(MainEmailNoSPAM), ref fMainEmailNoSPAM, value);
                if (!IsLoading)
                {
                    OnChanged(nameof(MainEmail));
                }
            }
        }

        [Size(16)]
        public string MainFax
        {
            get => CheckSPAM(MainFaxNoSPAM, fMainFax);
            set
            {
                if (MainFaxNoSPAM)
                {
                    return;
                }

                SetPropertyValue(nameof(MainFax), ref fMainFax, value);
            }
        }

        public bool MainFaxNoSPAM
        {
            get => fMainFaxNoSPAM;
            set
            {
                SetPropertyValue(nameof(MainFaxNoSPAM), ref fMainFaxNoSPAM, value);
                if (!IsLoading)
                {
                    OnChanged(nameof(MainFax));
                }
            }
        }

        [Size(16)]
        public string MainPhone
        {
            get => CheckSPAM(MainPhoneNoSPAM, fMainPhone);
            set
            {
                if (MainPhoneNoSPAM)
                {
                    return;
                }

                SetPropertyValue(nameof(MainPhone), ref fMainPhone, value);
            }
        }

        public bool MainPhoneNoSPAM
        {
            get => _mainPhoneNoSPAM;
            set
            {
                SetPropertyValue(nameof(MainPhoneNoSPAM), ref _mainPhoneNoSPAM, value);
                if (!IsLoading)
                {
                    OnChanged(nameof(MainPhone));
                }
            }
        }

        public decimal Minimum_Charge
        {
            get => fMinimum_Charge;
            set => SetPropertyValue(nameof(Minimum_Charge), ref fMinimum_Charge, value);
        }
        /// <summary>
        /// Aggregated, so the notes belong to the client and are deleted together with it.
        /// </summary>
        [Association("Client-Notes", typeof(Note))]
        [Aggregated]
        public XPCollection<Note> Notes => GetCollection<Note>("Notes");

        public int OfficeToSiteKM
        {
            get => fOfficeToSiteKM;
            set => SetPropertyValue(nameof(OfficeToSiteKM), ref fOfficeToSiteKM, value);
        }

        public decimal OfficeToSiteTime
        {
            get => fOfficeToSiteTime;
            set => SetPropertyValue(nameof(OfficeToSiteTime), ref fOfficeToSiteTime, value);
        }

        /// <summary>
        /// A non-persistent switch that unmasks all blocked contact values for this instance only.
        /// It is never saved, so each newly loaded object starts with it off.
        /// </summary>
        [NonPersistent]
        public bool OverrideNoSPAM
        {
            get => _overrideNoSPAM;
            set
            {
                // Assigned directly rather than through SetPropertyValue, so flipping it does not
                // mark the record as modified. The fifteen calls below announce every
                // CheckSPAM-backed property, so bound controls re-read their values and switch
                // between the placeholder and the real data.
                _overrideNoSPAM = value;
                OnChanged(Fields.MainPhone);
                OnChanged(Fields.MainFax);
                OnChanged(Fields.MainEmail);
                OnChanged(Fields.Contact1Phone);
                OnChanged(Fields.Contact1AltPhone);
                OnChanged(Fields.Contact1Email);
                OnChanged(Fields.Contact1Fax);
                OnChanged(Fields.Contact2Phone);
                OnChanged(Fields.Contact2AltPhone);
                OnChanged(Fields.Contact2Email);
                OnChanged(Fields.Contact2Fax);
                OnChanged(Fields.Contact3Phone);
                OnChanged(Fields.Contact3AltPhone);
                OnChanged(Fields.Contact3Email);
                OnChanged(Fields.Contact3Fax);
            }
        }

        public decimal PartMarkup_Charge
        {
            get => fPartMarkup_Charge;
            set => SetPropertyValue(nameof(PartMarkup_Charge), ref fPartMarkup_Charge, value);
        }

        /// <summary>
        /// Queries use the alias, which joins all five postal parts with fixed separators. Reading
        /// the property in code runs the getter below instead.
        /// </summary>
        [PersistentAlias(
            "Concat(PostalAddress1, ', ', PostalAddress2, ', ', PostalSuburb, ' ', PostalState, ' ', ToStr(PostalPostCode))")]
        public string PostalAddress
        {
            // Follows the same rules as Address, applied to the postal fields: empty parts are
            // skipped, State follows a space, and a numeric postcode above zero is padded to four
            // digits. Example: PostalAddress1 "A", PostalSuburb "B", PostalState "C" and
            // PostalPostCode "7" give "A, B C 0007".
            get
            {
                var RetVal = string.Empty;
                if (!string.IsNullOrEmpty(PostalAddress1))
                {
                    RetVal += PostalAddress1;
                }

                if (!string.IsNullOrEmpty(PostalAddress2))
                {
                    if (!string.IsNullOrEmpty(RetVal))
                    {
                        RetVal += ", ";
                    }

                    RetVal += PostalAddress2;
                }

                if (!string.IsNullOrEmpty(PostalSuburb))
                {
                    if (!string.IsNullOrEmpty(RetVal))
                    {
                        RetVal += ", ";
                    }

                    RetVal += PostalSuburb;
                }

                if (!string.IsNullOrEmpty(PostalState))
                {
                    RetVal += " " + PostalState;
                }

                if (!string.IsNullOrEmpty(PostalPostCode) && PostalPostCode.IsNumeric())
                {
                    if (int.Parse(PostalPostCode) > 0)
                    {
                        RetVal += " " + PostalPostCode.ToString().PadLeft(4, '0');
                    }
                }

                return RetVal;
            }
        }

        public string PostalAddress1
        {
            get => fPostalAddress1;
            set => SetPropertyValue(nameof(PostalAddress1), ref fPostalAddress1, value);
        }

        [Size(50)]
        public string PostalAddress2
        {
            get => fPostalAddress2;
            set => SetPropertyValue(nameof(PostalAddress2), ref fPostalAddress2, value);
        }

        [Indexed]
        [Size(10)]
        public string PostalPostCode
        {
            get => fPostalPostCode;
            set => SetPropertyValue(nameof(PostalPostCode), ref fPostalPostCode, value);
        }

        [Size(255)]
        public string PostalState
        {
            get => fPostalState;
            set => SetPropertyValue(nameof(PostalState), ref fPostalState, value);
        }

        [Size(255)]
        public string PostalSuburb
        {
            get => fPostalSuburb;
            set => SetPropertyValue(nameof(PostalSuburb), ref fPostalSuburb, value);
        }

        /// <summary>
        /// Kept as indexed text, not a number. Address appends it only when it is numeric and above
        /// zero, and SetGeozone matches it exactly against SuburbData.PostCode.
        /// </summary>
        [Size(10)]
        [Indexed]
        public string PostCode
        {
            get => fPostCode;
            set => SetPropertyValue(nameof(PostCode), ref fPostCode, value);
        }

        [Size(SizeAttribute.Unlimited)]
        [Persistent("References")]
        public string References
        {
            get => fReferences;
            set => SetPropertyValue(nameof(References), ref fReferences, value);
        }

        [Association("Client-RemoteAccess")]
        public XPCollection<EntityRemoteAccess> RemoteAccess => GetCollection<EntityRemoteAccess>("RemoteAccess");

        [Association("ClientSales")]
        public XPCollection<Sale> Sales => GetCollection<Sale>("Sales");

        [Association("ClientSalesBilled")]
        public XPCollection<Sale> SalesBilled => GetCollection<Sale>("SalesBilled");

        [AuditProperty("Sector", "Sector.Title")]
        public EntitySector Sector
        {
            get => fSector;
            set
            {
                SetPropertyValue(nameof(Sector), ref fSector, value);
                OnChanged(nameof(SectorTitle));
            }
        }

        [AuditProperty("Eltera Sector", "SectorEltera.Title")]
        public EntitySectorEltera SectorEltera
        {
            get => _sectorEltera;
            set => SetPropertyValue(nameof(SectorEltera), ref _sectorEltera, value);
        }

        [PersistentAlias("Sector.Title")]
        public string SectorTitle
        {
            get
            {
                if (Sector != null)
                {
                    return Sector.Title;
                }

                return string.Empty;
            }
        }

        [Size(255)]
        public string ServiceHold
        {
            get => fServiceHold;
            set => SetPropertyValue(nameof(ServiceHold), ref fServiceHold, value);
        }

        [Association("Client-SiteNotes", typeof(EntitySiteNote))]
        public XPCollection<EntitySiteNote> SiteNotes => GetCollection<EntitySiteNote>("SiteNotes");

        public bool SpecialRate
        {
            get => fSpecialRate;
            set => SetPropertyValue(nameof(SpecialRate), ref fSpecialRate, value);
        }

        [Size(255)]
        public string State
        {
            get => fState;
            set => SetPropertyValue(nameof(State), ref fState, value);
        }

        /// <summary>
        /// Address1 and Address2 hold no data of their own; they read and write Street and Street2.
        /// A change through either name raises the Street or Street2 notice, not one for Address1
        /// or Address2.
        /// </summary>
        public string Address1
        {
            get => Street;

            set => Street = value;
        }

        public string Address2
        {
            get => Street2;
            set => Street2 = value;
        }

        public string Street
        {
            get => fStreet;
            set => SetPropertyValue(nameof(Street), ref fStreet, value);
        }

        [Size(50)]
        public string Street2
        {
            get => fStreet2;
            set => SetPropertyValue(nameof(Street2), ref fStreet2, value);
        }

        /// <summary>
        /// Required by OnGetPropertyError once Street is set. Lookup order 1 places it between
        /// Display Name (0) and Address (2).
        /// </summary>
        [Size(50)]
        [LookupColumn("Suburb", Width = 75, Order = 1)]
        public string Suburb
        {
            get => fSuburb;
            set => SetPropertyValue(nameof(Suburb), ref fSuburb, value);
        }

        [Association("tblEntityTasks", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<ItemValue> Tasks => GetCollection<ItemValue>("Tasks");

        /// <summary>
        /// Aggregated, so these links are deleted together with the client.
        /// </summary>
        [Association("Entity-TBSPTLinks")]
        [Aggregated]
        public XPCollection<EntityTBSPTLink> TBSPTLinks => GetCollection<EntityTBSPTLink>("TBSPTLinks");

        public decimal TelAssist_Charge
        {
            get => fTelAssist_Charge;
            set => SetPropertyValue(nameof(TelAssist_Charge), ref fTelAssist_Charge, value);
        }

        public EntityElteraBusinessUnit ElteraBusinessUnit
        {
            get => _elteraBusinessUnit;
            set => SetPropertyValue(nameof(ElteraBusinessUnit), ref _elteraBusinessUnit, value);
        }

        /// <summary>
        /// Carries DisplayName along when DisplayName still matches the old trading name, so an
        /// uncustomised display name follows renames and a customised one is kept. Example: both
        /// are "Old Name", and setting TradingName to "New Name" also sets DisplayName to "New
        /// Name". If DisplayName were "Old Name North", it would stay.
        /// </summary>
        [Size(255)]
        [AuditProperty]
        [ImportFieldRequired]
        public string TradingName
        {
            get => fTradingName;
            set
            {
                // The old value must be read before SetPropertyValue overwrites the field. Read
                // afterwards, it would compare DisplayName with the new name.
                var displayname = TradingName;
                SetPropertyValue(nameof(TradingName), ref fTradingName, value);
                // DisplayName is synced only when IsReady reports true. Assignments made while it
                // reports false leave DisplayName as it is.
                if (this.IsReady())
                {
                    // Null and empty count as equal here. A new client whose TradingName and
                    // DisplayName are both null takes its DisplayName from the first trading name
                    // assigned.
                    if ((DisplayName ?? "") == ( displayname ?? ""))
                    {
                        DisplayName = TradingName;
                    }
                }
            }
        }

        /// <summary>
        /// Marked as the lookup display text and the first lookup column, sorted ascending.
        /// ToString returns it as well.
        /// </summary>
        [Size(255)]
        [LookupDisplay]
        [LookupColumn("Display Name", Width = 150, Order = 0, SortMode = ColumnSortOrder.Ascending)]
        public string DisplayName
        {
            get => fDisplayName;
            set => SetPropertyValue(nameof(DisplayName), ref fDisplayName, value);
        }

        public decimal Travel_Charge
        {
            get => fTravel_Charge;
            set => SetPropertyValue(nameof(Travel_Charge), ref fTravel_Charge, value);
        }

        public int TravelKM_Charge
        {
            get => fTravelKM_Charge;
            set => SetPropertyValue(nameof(TravelKM_Charge), ref fTravelKM_Charge, value);
        }

        /// <summary>
        /// The Country property is stored in a column named WeatherCode. Raw SQL or reports on the
        /// table must use that column name.
        /// </summary>
        [Size(50)]
        [Persistent("WeatherCode")]
        public string Country
        {
            get => fCountry;
            set => SetPropertyValue(nameof(Country), ref fCountry, value);
        }

        public string Website
        {
            get => fWebsite;
            set => SetPropertyValue(nameof(Website), ref fWebsite, value);
        }

        /// <summary>
        /// The stored year. YearsEstablished reads and writes through it. Like Employees, ImportId,
        /// IsSupplier and IsVendor, it uses the SetPropertyValue overload that takes a FieldsClass
        /// operand.
        /// </summary>
        public int? YearEstablished
        {
            get => fYearEstablished;
            set => SetPropertyValue(Fields.YearEstablished, ref fYearEstablished, value);
        }

        /// <summary>
        /// Queries use the alias expression, while code reading the property runs the getter below.
        /// </summary>
        [PersistentAlias(
            "Iif(IsNull(YearEstablished),?, YearEstablished < 1900, Null, GetYear(Now()) - YearEstablished)")]
        public int? YearsEstablished
        {
            get
            {
                // Returns null for an empty year and for any year up to and including 1900.
                // Example: YearEstablished 1995 gives the current year minus 1995, and 1900 gives
                // null.
                if (YearEstablished != null && YearEstablished > 1900)
                {
                    {
                        return DateTime.Now.Year - YearEstablished.Value;
                    }
                }

                return null;
            }
            // Writes back through YearEstablished as the current year minus the given age, so
            // setting 10 stores the year ten years before now. Reading it back gives 10 only
            // within the same calendar year and only while the stored year is above 1900. Null
            // clears the year.
            set
            {
                if (value != null)
                {
                    YearEstablished = DateTime.Now.Year - value.Value;
                }
                else
                {
                    YearEstablished = null;
                }
            }
        }

        public int ZoneID
        {
            get => fZoneID;
            set => SetPropertyValue(nameof(ZoneID), ref fZoneID, value);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Hides BaseObject's Fields with the Entity-specific operand set. It is created lazily on
        /// first access and then shared as a static instance.
        /// </summary>
        public new static FieldsClass Fields
        {
            get
            {
                if (fFields == null)
                {
                    fFields = new FieldsClass();
                }

                return fFields;
            }
        }

        #endregion

        #region FieldsClass

        /// <summary>
        /// Typed criteria builders for Entity properties. Each name constant matches a property
        /// name, and each scalar member returns an OperandProperty for that name. Reference members
        /// return the related type's FieldsClass, built on GetNestedName, so paths such as
        /// Fields.Dealer or Fields.ParentEntity reach the related object's members in one criteria
        /// path.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            #region Constants

            /// <summary>
            /// _GeozoneFieldName must equal the name of the _Geozone field, because the Geozone
            /// property's alias refers to it through this constant.
            /// </summary>
            public const string _GeozoneFieldName = "_Geozone";
            public const string IsSiteFieldName = "IsSite";
            public const string AttachmentsFieldName = "Attachments";
            public const string IsHeadSiteFieldName = "IsHeadSite";
            public const string HasSitesFieldName = "HasSites";
            public const string ActivitiesFieldName = "Activities";
            public const string SitesCountFieldName = "SitesCount";
            public const string VendorServiceQualificationsFieldName = "VendorServiceQualifications";
            public const string ParentEntityFieldName = "ParentEntity";
            public const string SitesFieldName = "Sites";
            public const string IDFieldName = "ID";
            public const string ABNFieldName = "ABN";
            public const string AccountManagerFieldName = "AccountManager";
            public const string AccountManagerFullnameFieldName = "AccountManagerFullname";
            public const string AccountStatusFieldName = "AccountStatus";
            public const string AccountStatusTitleFieldName = "AccountStatusTitle";
            public const string ACNFieldName = "ACN";
            public const string AddressFieldName = "Address";
            public const string AEEmailFieldName = "AEEmail";
            public const string AgreementExpiryFieldName = "AgreementExpiry";
            public const string AgreementIDFieldName = "AgreementID";
            public const string AgreementPaymentFieldName = "AgreementPayment";
            public const string AgreementPeriodFieldName = "AgreementPeriod";
            public const string AgreementValueFieldName = "AgreementValue";
            public const string AlertNoteFieldName = "AlertNote";
            public const string AreaFieldName = "Area";
            public const string AssetsFieldName = "Assets";
            public const string Callout_ChargeFieldName = "Callout_Charge";
            public const string CallplansFieldName = "Callplans";
            public const string AgreementsFieldName = "Agreements";
            public const string CheckEmailFieldName = "CheckEmail";
            public const string CIDNFieldName = "CIDN";
            public const string CLCLODEFieldName = "CLCLODE";
            public const string CommentsFieldName = "Comments";
            public const string CompanyTypeFieldName = "CompanyType";
            public const string Contact1AltPhoneFieldName = "Contact1AltPhone";
            public const string Contact1AltPhoneNoSPAMFieldName = "Contact1AltPhoneNoSPAM";
            public const string Contact1DisplayNameFieldName = "Contact1DisplayName";
            public const string Contact1EmailFieldName = "Contact1Email";
            public const string Contact1EmailNoSPAMFieldName = "Contact1EmailNoSPAM";
            public const string Contact1FaxFieldName = "Contact1Fax";
            public const string Contact1FaxNoSPAMFieldName = "Contact1FaxNoSPAM";
            public const string Contact1FirstNameFieldName = "Contact1FirstName";
            public const string Contact1FullNameFieldName = "Contact1FullName";
            public const string Contact1LastNameFieldName = "Contact1LastName";
            public const string Contact1PhoneFieldName = "Contact1Phone";
            public const string Contact1PhoneNoSPAMFieldName = "Contact1PhoneNoSPAM";
            public const string Contact1PositionFieldName = "Contact1Position";
            public const string Contact2AltPhoneFieldName = "Contact2AltPhone";
            public const string Contact2AltPhoneNoSPAMFieldName = "Contact2AltPhoneNoSPAM";
            public const string Contact2DisplayNameFieldName = "Contact2DisplayName";
            public const string Contact2EmailFieldName = "Contact2Email";
            public const string Contact2EmailNoSPAMFieldName = "Contact2EmailNoSPAM";
            public const string Contact2FaxFieldName = "Contact2Fax";
            public const string Contact2FaxNoSPAMFieldName = "Contact2FaxNoSPAM";
            public const string Contact2FirstNameFieldName = "Contact2FirstName";
            public const string Contact2FullNameFieldName = "Contact2FullName";
            public const string Contact2LastNameFieldName = "Contact2LastName";
            public const string Contact2PhoneFieldName = "Contact2Phone";
            public const string Contact2PhoneNoSPAMFieldName = "Contact2PhoneNoSPAM";
            public const string Contact2PositionFieldName = "Contact2Position";
            public const string Contact3AltPhoneFieldName = "Contact3AltPhone";
            public const string Contact3AltPhoneNoSPAMFieldName = "Contact3AltPhoneNoSPAM";
            public const string Contact3DisplayNameFieldName = "Contact3DisplayName";
            public const string Contact3EmailFieldName = "Contact3Email";
            public const string Contact3EmailNoSPAMFieldName = "Contact3EmailNoSPAM";
            public const string Contact3FaxFieldName = "Contact3Fax";
            public const string Contact3FaxNoSPAMFieldName = "Contact3FaxNoSPAM";
            public const string Contact3FirstNameFieldName = "Contact3FirstName";
            public const string Contact3FullNameFieldName = "Contact3FullName";
            public const string Contact3LastNameFieldName = "Contact3LastName";
            public const string Contact3PhoneFieldName = "Contact3Phone";
            public const string Contact3PhoneNoSPAMFieldName = "Contact3PhoneNoSPAM";
            public const string Contact3PositionFieldName = "Contact3Position";
            public const string ContactsFieldName = "Contacts";
            public const string DealerFieldName = "Dealer";
            public const string DealerTradingNameFieldName = "DealerTradingName";
            public const string EmployeesFieldName = "Employees";
            public const string EquippedEndsFieldName = "EquippedEnds";
            public const string EstimatedCallspendFieldName = "EstimatedCallspend";
            public const string FinanceCompanyFieldName = "FinanceCompany";
            public const string FinanceExpiryDateFieldName = "FinanceExpiryDate";
            public const string FinanceValueFieldName = "FinanceValue";
            public const string FixedTravel_ChargeFieldName = "FixedTravel_Charge";
            public const string GeozoneFieldName = "Geozone";
            public const string Hour_ChargeFieldName = "Hour_Charge";
            public const string ImportIdFieldName = "ImportId";
            public const string InactiveFieldName = "Inactive";
            public const string IndustryFieldName = "Industry";
            public const string IndustryTitleFieldName = "IndustryTitle";
            public const string InterestLevelsFieldName = "InterestLevels";
            public const string IsNoPostalAddressFieldName = "IsNoPostalAddress";
            public const string IsSupplierFieldName = "IsSupplier";
            public const string IsVendorFieldName = "IsVendor";
            public const string JobsFieldName = "Jobs";
            public const string JobsBilledFieldName = "JobsBilled";
            public const string LatitudeFieldName = "Latitude";
            public const string LegalNameFieldName = "LegalName";
            public const string LongitudeFieldName = "Longitude";
            public const string MainEmailFieldName = "MainEmail";
            public const string MainEmailNoSPAMFieldName = "MainEmailNoSPAM";
            public const string MainFaxFieldName = "MainFax";
            public const string MainFaxNoSPAMFieldName = "MainFaxNoSPAM";
            public const string MainPhoneFieldName = "MainPhone";
            public const string MainPhoneNoSPAMFieldName = "MainPhoneNoSPAM";
            public const string Minimum_ChargeFieldName = "Minimum_Charge";
            public const string NotesFieldName = "Notes";
            public const string OfficeToSiteKMFieldName = "OfficeToSiteKM";
            public const string OfficeToSiteTimeFieldName = "OfficeToSiteTime";
            public const string PartMarkup_ChargeFieldName = "PartMarkup_Charge";
            public const string PostalAddressFieldName = "PostalAddress";
            public const string PostalAddress1FieldName = "PostalAddress1";
            public const string PostalAddress2FieldName = "PostalAddress2";
            public const string PostalPostCodeFieldName = "PostalPostCode";
            public const string PostalStateFieldName = "PostalState";
            public const string PostalSuburbFieldName = "PostalSuburb";
            public const string PostCodeFieldName = "PostCode";
            public const string ReferencesFieldName = "References";
            public const string RemoteAccessFieldName = "RemoteAccess";
            public const string SalesFieldName = "Sales";
            public const string SalesBilledFieldName = "SalesBilled";
            public const string SectorFieldName = "Sector";
            public const string SectorElteraFieldName = "SectorEltera";
            public const string SectorTitleFieldName = "SectorTitle";
            public const string ServiceHoldFieldName = "ServiceHold";
            public const string SiteNotesFieldName = "SiteNotes";
            public const string SpecialRateFieldName = "SpecialRate";
            public const string StateFieldName = "State";
            public const string StreetFieldName = "Street";
            public const string Street2FieldName = "Street2";
            public const string SuburbFieldName = "Suburb";
            public const string TasksFieldName = "Tasks";
            public const string TBSPTLinksFieldName = "TBSPTLinks";
            public const string TelAssist_ChargeFieldName = "TelAssist_Charge";
            public const string ElteraBusinessUnitFieldName = "ElteraBusinessUnit";
            public const string TradingNameFieldName = "TradingName";
            public const string DisplayNameFieldName = "DisplayName";
            public const string Travel_ChargeFieldName = "Travel_Charge";
            public const string TravelKM_ChargeFieldName = "TravelKM_Charge";
            public const string CountryFieldName = "Country";
            public const string WebsiteFieldName = "Website";
            public const string YearEstablishedFieldName = "YearEstablished";
            public const string YearsEstablishedFieldName = "YearsEstablished";
            public const string ZoneIDFieldName = "ZoneID";
            public const string VendorLegacyFieldName = "VendorLegacy";

            #endregion

            #region Constructors

            /// <summary>
            /// Root instance, used by the static Fields accessor.
            /// </summary>
            public FieldsClass()
            {
            }

            /// <summary>
            /// Instance for a nested path, used when a reference member such as ParentEntity
            /// returns a FieldsClass for the related object.
            /// </summary>
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            #endregion
            
            #region Свойства

            /// <summary>
            /// The path to the private geozone field, returned as ElteraGeozone's FieldsClass so
            /// criteria can reach the geozone's own members. The Geozone member further down builds
            /// the same kind of object on the public property name.
            /// </summary>
            public ElteraGeozone.FieldsClass _Geozone
            {
                get
                {
                    return
                        new ElteraGeozone.FieldsClass(GetNestedName(_GeozoneFieldName));
                }
            }

            public OperandProperty IsSite
            {
                get { return new OperandProperty(GetNestedName(IsSiteFieldName)); }
            }

            public OperandProperty Attachments
            {
                get { return new OperandProperty(GetNestedName(AttachmentsFieldName)); }
            }

            public OperandProperty IsHeadSite
            {
                get { return new OperandProperty(GetNestedName(IsHeadSiteFieldName)); }
            }

            public OperandProperty HasSites
            {
                get { return new OperandProperty(GetNestedName(HasSitesFieldName)); }
            }

            public OperandProperty Activities
            {
                get { return new OperandProperty(GetNestedName(ActivitiesFieldName)); }
            }

            public OperandProperty SitesCount
            {
                get { return new OperandProperty(GetNestedName(SitesCountFieldName)); }
            }

            public OperandProperty VendorServiceQualifications
            {
                get { return new OperandProperty(GetNestedName(VendorServiceQualificationsFieldName)); }
            }

            /// <summary>
            /// Returns another Entity.FieldsClass, so parent criteria can chain as deep as needed,
            /// for example through ParentEntity to its own ParentEntity.
            /// </summary>
            public Entity.FieldsClass ParentEntity
            {
                get
                {
                    return new FieldsClass(GetNestedName(ParentEntityFieldName));
                }
            }

            public OperandProperty Sites
            {
                get { return new OperandProperty(GetNestedName(SitesFieldName)); }
            }

            public OperandProperty ID
            {
                get { return new OperandProperty(GetNestedName(IDFieldName)); }
            }

            public OperandProperty ABN
            {
                get { return new OperandProperty(GetNestedName(ABNFieldName)); }
            }

            /// <summary>
            /// Reference members like this one return the related class's FieldsClass instead of an
            /// OperandProperty, so a criterion can reach the account manager's own fields.
            /// </summary>
            public User.FieldsClass AccountManager
            {
                get { return new User.FieldsClass(GetNestedName(AccountManagerFieldName)); }
            }

            public OperandProperty AccountManagerFullname
            {
                get { return new OperandProperty(GetNestedName(AccountManagerFullnameFieldName)); }
            }

            public EntityAccountStatus.FieldsClass AccountStatus
            {
                get { return new EntityAccountStatus.FieldsClass(GetNestedName(AccountStatusFieldName)); }
            }

            public OperandProperty AccountStatusTitle
            {
                get { return new OperandProperty(GetNestedName(AccountStatusTitleFieldName)); }
            }

            public OperandProperty ACN
            {
                get { return new OperandProperty(GetNestedName(ACNFieldName)); }
            }

            public OperandProperty Address
            {
                get { return new OperandProperty(GetNestedName(AddressFieldName)); }
            }

            public OperandProperty AEEmail
            {
                get { return new OperandProperty(GetNestedName(AEEmailFieldName)); }
            }

            public OperandProperty AgreementExpiry
            {
                get { return new OperandProperty(GetNestedName(AgreementExpiryFieldName)); }
            }

            public OperandProperty AgreementID
            {
                get { return new OperandProperty(GetNestedName(AgreementIDFieldName)); }
            }

            public OperandProperty AgreementPayment
            {
                get { return new OperandProperty(GetNestedName(AgreementPaymentFieldName)); }
            }

            public OperandProperty AgreementPeriod
            {
                get { return new OperandProperty(GetNestedName(AgreementPeriodFieldName)); }
            }

            public OperandProperty AgreementValue
            {
                get { return new OperandProperty(GetNestedName(AgreementValueFieldName)); }
            }

            public OperandProperty AlertNote
            {
                get { return new OperandProperty(GetNestedName(AlertNoteFieldName)); }
            }

            public OperandProperty Area
            {
                get { return new OperandProperty(GetNestedName(AreaFieldName)); }
            }

            public OperandProperty Assets
            {
                get { return new OperandProperty(GetNestedName(AssetsFieldName)); }
            }

            public OperandProperty Callout_Charge
            {
                get { return new OperandProperty(GetNestedName(Callout_ChargeFieldName)); }
            }

            public OperandProperty Callplans
            {
                get { return new OperandProperty(GetNestedName(CallplansFieldName)); }
            }

            public OperandProperty Agreements
            {
                get { return new OperandProperty(GetNestedName(AgreementsFieldName)); }
            }

            public OperandProperty CheckEmail
            {
                get { return new OperandProperty(GetNestedName(CheckEmailFieldName)); }
            }

            public OperandProperty CIDN
            {
                get { return new OperandProperty(GetNestedName(CIDNFieldName)); }
            }

            public OperandProperty CLCLODE
            {
                get { return new OperandProperty(GetNestedName(CLCLODEFieldName)); }
            }

            public OperandProperty Comments
            {
                get { return new OperandProperty(GetNestedName(CommentsFieldName)); }
            }

            /// <summary>
            /// CompanyType, SectorEltera and ElteraBusinessUnit are exposed through
            /// BaseObject.FieldsClass, so typed criteria reach only the base class's members below
            /// them.
            /// </summary>
            public BaseObject.FieldsClass CompanyType
            {
                get { return new BaseObject.FieldsClass(GetNestedName(CompanyTypeFieldName)); }
            }

            public OperandProperty Contact1AltPhone
            {
                get { return new OperandProperty(GetNestedName(Contact1AltPhoneFieldName)); }
            }

            public OperandProperty Contact1AltPhoneNoSPAM
            {
                get
                {
                    return new OperandProperty(GetNestedName(Contact1AltPhoneNoSPAMFieldName));
                }
            }

            public OperandProperty Contact1DisplayName
            {
                get { return new OperandProperty(GetNestedName(Contact1DisplayNameFieldName)); }
            }

            public OperandProperty Contact1Email
            {
                get { return new OperandProperty(GetNestedName(Contact1EmailFieldName)); }
            }

            public OperandProperty Contact1EmailNoSPAM
            {
                get { return new OperandProperty(GetNestedName(Contact1EmailNoSPAMFieldName)); }
            }

            public OperandProperty Contact1Fax
            {
                get { return new OperandProperty(GetNestedName(Contact1FaxFieldName)); }
            }

            public OperandProperty Contact1FaxNoSPAM
            {
                get { return new OperandProperty(GetNestedName(Contact1FaxNoSPAMFieldName)); }
            }

            public OperandProperty Contact1FirstName
            {
                get { return new OperandProperty(GetNestedName(Contact1FirstNameFieldName)); }
            }

            public OperandProperty Contact1FullName
            {
                get { return new OperandProperty(GetNestedName(Contact1FullNameFieldName)); }
            }

            public OperandProperty Contact1LastName
            {
                get { return new OperandProperty(GetNestedName(Contact1LastNameFieldName)); }
            }

            public OperandProperty Contact1Phone
            {
                get { return new OperandProperty(GetNestedName(Contact1PhoneFieldName)); }
            }

            public OperandProperty Contact1PhoneNoSPAM
            {
                get { return new OperandProperty(GetNestedName(Contact1PhoneNoSPAMFieldName)); }
            }

            public OperandProperty Contact1Position
            {
                get { return new OperandProperty(GetNestedName(Contact1PositionFieldName)); }
            }

            public OperandProperty Contact2AltPhone
            {
                get { return new OperandProperty(GetNestedName(Contact2AltPhoneFieldName)); }
            }

            public OperandProperty Contact2AltPhoneNoSPAM
            {
                get
                {
                    return new OperandProperty(GetNestedName(Contact2AltPhoneNoSPAMFieldName));
                }
            }

            public OperandProperty Contact2DisplayName
            {
                get { return new OperandProperty(GetNestedName(Contact2DisplayNameFieldName)); }
            }

            public OperandProperty Contact2Email
            {
                get { return new OperandProperty(GetNestedName(Contact2EmailFieldName)); }
            }

            public OperandProperty Contact2EmailNoSPAM
            {
                get { return new OperandProperty(GetNestedName(Contact2EmailNoSPAMFieldName)); }
            }

            public OperandProperty Contact2Fax
            {
                get { return new OperandProperty(GetNestedName(Contact2FaxFieldName)); }
            }

            public OperandProperty Contact2FaxNoSPAM
            {
                get { return new OperandProperty(GetNestedName(Contact2FaxNoSPAMFieldName)); }
            }

            public OperandProperty Contact2FirstName
            {
                get { return new OperandProperty(GetNestedName(Contact2FirstNameFieldName)); }
            }

            public OperandProperty Contact2FullName
            {
                get { return new OperandProperty(GetNestedName(Contact2FullNameFieldName)); }
            }

            public OperandProperty Contact2LastName
            {
                get { return new OperandProperty(GetNestedName(Contact2LastNameFieldName)); }
            }

            public OperandProperty Contact2Phone
            {
                get { return new OperandProperty(GetNestedName(Contact2PhoneFieldName)); }
            }

            public OperandProperty Contact2PhoneNoSPAM
            {
                get { return new OperandProperty(GetNestedName(Contact2PhoneNoSPAMFieldName)); }
            }

            public OperandProperty Contact2Position
            {
                get { return new OperandProperty(GetNestedName(Contact2PositionFieldName)); }
            }

            public OperandProperty Contact3AltPhone
            {
                get { return new OperandProperty(GetNestedName(Contact3AltPhoneFieldName)); }
            }

            public OperandProperty Contact3AltPhoneNoSPAM
            {
                get
                {
                    return new OperandProperty(GetNestedName(Contact3AltPhoneNoSPAMFieldName));
                }
            }

            public OperandProperty Contact3DisplayName
            {
                get { return new OperandProperty(GetNestedName(Contact3DisplayNameFieldName)); }
            }

            public OperandProperty Contact3Email
            {
                get { return new OperandProperty(GetNestedName(Contact3EmailFieldName)); }
            }

            public OperandProperty Contact3EmailNoSPAM
            {
                get { return new OperandProperty(GetNestedName(Contact3EmailNoSPAMFieldName)); }
            }

            public OperandProperty Contact3Fax
            {
                get { return new OperandProperty(GetNestedName(Contact3FaxFieldName)); }
            }

            public OperandProperty Contact3FaxNoSPAM
            {
                get { return new OperandProperty(GetNestedName(Contact3FaxNoSPAMFieldName)); }
            }

            public OperandProperty Contact3FirstName
            {
                get { return new OperandProperty(GetNestedName(Contact3FirstNameFieldName)); }
            }

            public OperandProperty Contact3FullName
            {
                get { return new OperandProperty(GetNestedName(Contact3FullNameFieldName)); }
            }

            public OperandProperty Contact3LastName
            {
                get { return new OperandProperty(GetNestedName(Contact3LastNameFieldName)); }
            }

            public OperandProperty Contact3Phone
            {
                get { return new OperandProperty(GetNestedName(Contact3PhoneFieldName)); }
            }

            public OperandProperty Contact3PhoneNoSPAM
            {
                get { return new OperandProperty(GetNestedName(Contact3PhoneNoSPAMFieldName)); }
            }

            public OperandProperty Contact3Position
            {
                get { return new OperandProperty(GetNestedName(Contact3PositionFieldName)); }
            }

            public OperandProperty Contacts
            {
                get { return new OperandProperty(GetNestedName(ContactsFieldName)); }
            }

            public Dealer.FieldsClass Dealer
            {
                get { return new Dealer.FieldsClass(GetNestedName(DealerFieldName)); }
            }

            public OperandProperty DealerTradingName
            {
                get { return new OperandProperty(GetNestedName(DealerTradingNameFieldName)); }
            }

            public OperandProperty Employees
            {
                get { return new OperandProperty(GetNestedName(EmployeesFieldName)); }
            }

            public OperandProperty EquippedEnds
            {
                get { return new OperandProperty(GetNestedName(EquippedEndsFieldName)); }
            }

            public OperandProperty EstimatedCallspend
            {
                get { return new OperandProperty(GetNestedName(EstimatedCallspendFieldName)); }
            }

            public OperandProperty FinanceCompany
            {
                get { return new OperandProperty(GetNestedName(FinanceCompanyFieldName)); }
            }

            public OperandProperty FinanceExpiryDate
            {
                get { return new OperandProperty(GetNestedName(FinanceExpiryDateFieldName)); }
            }

            public OperandProperty FinanceValue
            {
                get { return new OperandProperty(GetNestedName(FinanceValueFieldName)); }
            }

            public OperandProperty FixedTravel_Charge
            {
                get { return new OperandProperty(GetNestedName(FixedTravel_ChargeFieldName)); }
            }

            public ElteraGeozone.FieldsClass Geozone
            {
                get
                {
                    return
                        new ElteraGeozone.FieldsClass(GetNestedName(GeozoneFieldName));
                }
            }

            public OperandProperty Hour_Charge
            {
                get { return new OperandProperty(GetNestedName(Hour_ChargeFieldName)); }
            }

            public OperandProperty ImportId
            {
                get { return new OperandProperty(GetNestedName(ImportIdFieldName)); }
            }

            public OperandProperty Inactive
            {
                get { return new OperandProperty(GetNestedName(InactiveFieldName)); }
            }

            public EntityIndustry.FieldsClass Industry
            {
                get { return new EntityIndustry.FieldsClass(GetNestedName(IndustryFieldName)); }
            }

            public OperandProperty IndustryTitle
            {
                get { return new OperandProperty(GetNestedName(IndustryTitleFieldName)); }
            }

            public OperandProperty InterestLevels
            {
                get { return new OperandProperty(GetNestedName(InterestLevelsFieldName)); }
            }

            public OperandProperty IsNoPostalAddress
            {
                get { return new OperandProperty(GetNestedName(IsNoPostalAddressFieldName)); }
            }

            public OperandProperty IsSupplier
            {
                get { return new OperandProperty(GetNestedName(IsSupplierFieldName)); }
            }

            public OperandProperty IsVendor
            {
                get { return new OperandProperty(GetNestedName(IsVendorFieldName)); }
            }

            public OperandProperty Jobs
            {
                get { return new OperandProperty(GetNestedName(JobsFieldName)); }
            }

            public OperandProperty JobsBilled
            {
                get { return new OperandProperty(GetNestedName(JobsBilledFieldName)); }
            }

            public OperandProperty Latitude
            {
                get { return new OperandProperty(GetNestedName(LatitudeFieldName)); }
            }

            public OperandProperty LegalName
            {
                get { return new OperandProperty(GetNestedName(LegalNameFieldName)); }
            }

            public OperandProperty Longitude
            {
                get { return new OperandProperty(GetNestedName(LongitudeFieldName)); }
            }

            public OperandProperty MainEmail
            {
                get { return new OperandProperty(GetNestedName(MainEmailFieldName)); }
            }

            public OperandProperty MainEmailNoSPAM
            {
                get { return new OperandProperty(GetNestedName(MainEmailNoSPAMFieldName)); }
            }

            public OperandProperty MainFax
            {
                get { return new OperandProperty(GetNestedName(MainFaxFieldName)); }
            }

            public OperandProperty MainFaxNoSPAM
            {
                get { return new OperandProperty(GetNestedName(MainFaxNoSPAMFieldName)); }
            }

            public OperandProperty MainPhone
            {
                get { return new OperandProperty(GetNestedName(MainPhoneFieldName)); }
            }

            public OperandProperty MainPhoneNoSPAM
            {
                get { return new OperandProperty(GetNestedName(MainPhoneNoSPAMFieldName)); }
            }

            public OperandProperty Minimum_Charge
            {
                get { return new OperandProperty(GetNestedName(Minimum_ChargeFieldName)); }
            }

            public OperandProperty Notes
            {
                get { return new OperandProperty(GetNestedName(NotesFieldName)); }
            }

            public OperandProperty OfficeToSiteKM
            {
                get { return new OperandProperty(GetNestedName(OfficeToSiteKMFieldName)); }
            }

            public OperandProperty OfficeToSiteTime
            {
                get { return new OperandProperty(GetNestedName(OfficeToSiteTimeFieldName)); }
            }

            public OperandProperty PartMarkup_Charge
            {
                get { return new OperandProperty(GetNestedName(PartMarkup_ChargeFieldName)); }
            }

            public OperandProperty PostalAddress
            {
                get { return new OperandProperty(GetNestedName(PostalAddressFieldName)); }
            }

            public OperandProperty PostalAddress1
            {
                get { return new OperandProperty(GetNestedName(PostalAddress1FieldName)); }
            }

            public OperandProperty PostalAddress2
            {
                get { return new OperandProperty(GetNestedName(PostalAddress2FieldName)); }
            }

            public OperandProperty PostalPostCode
            {
                get { return new OperandProperty(GetNestedName(PostalPostCodeFieldName)); }
            }

            public OperandProperty PostalState
            {
                get { return new OperandProperty(GetNestedName(PostalStateFieldName)); }
            }

            public OperandProperty PostalSuburb
            {
                get { return new OperandProperty(GetNestedName(PostalSuburbFieldName)); }
            }

            public OperandProperty PostCode
            {
                get { return new OperandProperty(GetNestedName(PostCodeFieldName)); }
            }

            public OperandProperty References
            {
                get { return new OperandProperty(GetNestedName(ReferencesFieldName)); }
            }

            public OperandProperty RemoteAccess
            {
                get { return new OperandProperty(GetNestedName(RemoteAccessFieldName)); }
            }

            public OperandProperty Sales
            {
                get { return new OperandProperty(GetNestedName(SalesFieldName)); }
            }

            public OperandProperty SalesBilled
            {
                get { return new OperandProperty(GetNestedName(SalesBilledFieldName)); }
            }

            public EntitySector.FieldsClass Sector
            {
                get { return new EntitySector.FieldsClass(GetNestedName(SectorFieldName)); }
            }

            public BaseObject.FieldsClass SectorEltera
            {
                get { return new BaseObject.FieldsClass(GetNestedName(SectorElteraFieldName)); }
            }

            public OperandProperty SectorTitle
            {
                get { return new OperandProperty(GetNestedName(SectorTitleFieldName)); }
            }

            public OperandProperty ServiceHold
            {
                get { return new OperandProperty(GetNestedName(ServiceHoldFieldName)); }
            }

            public OperandProperty SiteNotes
            {
                get { return new OperandProperty(GetNestedName(SiteNotesFieldName)); }
            }

            public OperandProperty SpecialRate
            {
                get { return new OperandProperty(GetNestedName(SpecialRateFieldName)); }
            }

            public OperandProperty State
            {
                get { return new OperandProperty(GetNestedName(StateFieldName)); }
            }

            public OperandProperty Street
            {
                get { return new OperandProperty(GetNestedName(StreetFieldName)); }
            }

            public OperandProperty Street2
            {
                get { return new OperandProperty(GetNestedName(Street2FieldName)); }
            }

            public OperandProperty Suburb
            {
                get { return new OperandProperty(GetNestedName(SuburbFieldName)); }
            }

            public OperandProperty Tasks
            {
                get { return new OperandProperty(GetNestedName(TasksFieldName)); }
            }

            public OperandProperty TBSPTLinks
            {
                get { return new OperandProperty(GetNestedName(TBSPTLinksFieldName)); }
            }

            public OperandProperty TelAssist_Charge
            {
                get { return new OperandProperty(GetNestedName(TelAssist_ChargeFieldName)); }
            }

            public BaseObject.FieldsClass ElteraBusinessUnit
            {
                get { return new BaseObject.FieldsClass(GetNestedName(ElteraBusinessUnitFieldName)); }
            }

            public OperandProperty TradingName
            {
                get { return new OperandProperty(GetNestedName(TradingNameFieldName)); }
            }

            public OperandProperty DisplayName
            {
                get { return new OperandProperty(GetNestedName(DisplayNameFieldName)); }
            }

            public OperandProperty Travel_Charge
            {
                get { return new OperandProperty(GetNestedName(Travel_ChargeFieldName)); }
            }

            public OperandProperty TravelKM_Charge
            {
                get { return new OperandProperty(GetNestedName(TravelKM_ChargeFieldName)); }
            }

            public OperandProperty Country
            {
                get { return new OperandProperty(GetNestedName(CountryFieldName)); }
            }

            public OperandProperty Website
            {
                get { return new OperandProperty(GetNestedName(WebsiteFieldName)); }
            }

            public OperandProperty YearEstablished
            {
                get { return new OperandProperty(GetNestedName(YearEstablishedFieldName)); }
            }

            public OperandProperty YearsEstablished
            {
                get { return new OperandProperty(GetNestedName(YearsEstablishedFieldName)); }
            }

            public OperandProperty ZoneID
            {
                get { return new OperandProperty(GetNestedName(ZoneIDFieldName)); }
            }

            /// <summary>
            /// Marked obsolete to match the VendorLegacy property, so any use raises a compiler
            /// warning.
            /// </summary>
            [Obsolete]
            public OperandProperty VendorLegacy
            {
                get { return new OperandProperty(GetNestedName(VendorLegacyFieldName)); }
            }
            
            #endregion
        }
        #endregion
        #region Implementation of IAddressDetailObject

        /// <summary>
        /// Marked obsolete with a warning rather than an error, so existing callers still compile.
        /// NullValue("") makes an empty string be stored as a database null.
        /// </summary>
        [Obsolete("This field is purely to allow batch updating of Clients to new Int Vendor ID", false)]
        [NullValue("")]
        [Size(30)]
        public string VendorLegacy
        {
            get => fVendorLegacy;
            set => SetPropertyValue(nameof(VendorLegacy), ref fVendorLegacy, value);
        }

        /// <inheritdoc />
        public IAddressDetailObject AddressDetail => this;

        /// <summary>
        /// An unlimited-size text column for the geocoded form of the address. It keeps whatever is
        /// assigned, and this class does not recompute it when Street or the other address parts
        /// change.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string AddressGeocoded
        {
            get { return fAddressGeocoded; }
            set { SetPropertyValue(nameof(AddressGeocoded), ref fAddressGeocoded, value); }
        }

        /// <summary>
        /// Backing fields for VendorLegacy, Country, Website, YearEstablished and ZoneID.
        /// </summary>
        private string fVendorLegacy;
        private string fCountry;
        private string fWebsite;
        private int? fYearEstablished;
        private int fZoneID;
        #endregion
    
        /// <summary>
        /// Backing field for ParentEntity.
        /// </summary>
        private Entity parentEntity;
        /// <summary>
        /// Backing field for DisplayName, set either through DisplayName itself or by the
        /// TradingName setter.
        /// </summary>
        private string fDisplayName;
    }
}
