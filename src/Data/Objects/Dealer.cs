/*
 * Maps a dealer record to the tblDealer table through XPO, holding its contact, banking, address,
 * status and agreement data as persisted properties, plus computed values that have an in-memory
 * getter and a PersistentAlias expression for queries. Band pricing works in two steps. Edits to
 * BandAssignments trigger UpdateMultipliers, which stores the current template for each category
 * group. GetMultiplier scores the same current rows against a product and returns a multiplier.
 * Changing PostCode outside loading looks up a suburb to set the geozone, and OnGetPropertyError
 * supplies per-property error messages to the editor. The nested FieldsClass exposes property
 * names as constants and as criteria operands, reached through the lazily created static Fields.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Expand.Attributes.Data;
using Expand.Data.Objects;
using Expand.Extensions;
using Expand.Mapping;
using Expand.Security;
using Expand.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace Expand.Data.Objects
{
    /// <summary>
    /// DefaultProperty makes DisplayName the text shown for a dealer. ActiveFlagField and
    /// AttachmentSupported come from this program's own attribute namespace. Their arguments tie
    /// the type to the Inactive property and to AttachmentType.Dealer, which GetAttachmentType also
    /// returns.
    /// </summary>
    [DefaultProperty("DisplayName"), Persistent("tblDealer"),
        ActiveFlagField("Inactive"), AttachmentSupported(AttachmentType.Dealer)]
    public class Dealer : BaseObject, IAddressObject, IExpandMapItem, IActivitiesObject, IAddressDetailObject
    {

        /// <summary>
        /// Commission payment state, stored in the PaymentStatus column. Ready is the first member
        /// and so has the value zero. fCommissionPaymentStatus is never assigned at construction,
        /// so every new dealer starts as Ready.
        /// </summary>
        public enum DealerPaymentStatusEnum
        {
            Ready,
            HoldPayments,
            WithholdPayments,
        }

        /// <summary>
        /// Subscribes to BandAssignments changes for every instance built through this constructor,
        /// new or loaded, so the four band properties follow edits to the collection. Reading
        /// BandAssignments here obtains the collection through GetCollection before the handler is
        /// attached.
        /// </summary>
        public Dealer(UnitOfWork Session)
            : base(Session)
        {
            BandAssignments.ListChanged += BandAssignments_ListChanged;
        }

        /// <summary>
        /// Recomputes the band properties when an assignment is added, removed or changed; other
        /// change kinds, such as Reset or ItemMoved, are ignored. When the base-class IsReady check
        /// returns false, the handler returns before any recalculation, so no band property is
        /// touched.
        /// </summary>
        private void BandAssignments_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (!IsReady()) return;
            // The single | evaluates all three comparisons; with bool operands it gives the same
            // result as ||.
            if (e.ListChangedType == ListChangedType.ItemAdded | e.ListChangedType == ListChangedType.ItemDeleted | e.ListChangedType == ListChangedType.ItemChanged)
            {
                UpdateMultipliers();
            }
        }

        /// <summary>
        /// Computed in memory by loading the Users collection and taking the latest
        /// LastActivityDate; a dealer with no users gives null. The alias lets criteria and sorting
        /// use the same maximum on the database side without loading users.
        /// </summary>
        [PersistentAlias("Users[].Max(LastActivityDate)")]
        public DateTime? LastUserActivityOn
        {
            get
            {
                if (Users.Count == 0) return null;
                // Max over DateTime? ignores null entries, so the result is null only when every
                // user's date is null.
                return Users.Select(u => (DateTime?)u.LastActivityDate).Max();
            }
        }

        /// <summary>
        /// Counts SaleDealerAssignment rows whose Dealer is this dealer. The getter evaluates the
        /// alias expression through EvaluateAlias rather than walking a collection, so this class
        /// keeps no list of sale assignments. The object result is cast straight to int.
        /// </summary>
        [PersistentAlias("[<SaleDealerAssignment>][^.ID = Dealer.ID].Count()")]
        public int SaleCount
        {
            get { return (int)EvaluateAlias("SaleCount"); }
        }

        /// <summary>
        /// XPO calls AfterConstruction for newly created objects, not for ones loaded from the
        /// database, so these defaults apply only to new dealers. The account manager becomes the
        /// session's current user. If that user's security info names a dealer group, a membership
        /// in that group is added.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            // Without a session there is no user to look up, so the new dealer gets no account
            // manager and no group membership.
            if (this.ISession != null)
            {
                // Assigning AccountManager writes PartnerSupportManager, whose setter also raises
                // a change notice for AccountManagerFullname.
                this.AccountManager = this.ISession.GetObjectByKey<Expand.Data.Objects.User>(this.ISession?.UserId);
                var info = SecuritySystem.GetInfo(ISession.UserId, false);
                // A DealerGroupId of zero or less means the user has no group, and no membership
                // is created.
                if (info.DealerGroupId > 0)
                {
                    // The membership is created in the dealer's own Session, so it is saved
                    // together with the dealer when that unit of work commits.
                    var dealerGroupMembership = new DealerGroupMembership(Session);
                    dealerGroupMembership.DealerGroup = ISession.GetObjectByKey<DealerGroup>(info.DealerGroupId);
                    DealerGroups.Add(dealerGroupMembership);
                }
            }
        }

        /// <summary>
        /// Records a view activity for this dealer through UserActivity.CreateViewActivity and
        /// returns it. With CommitChanges true, Session.CommitChanges saves every pending change in
        /// the dealer's unit of work, not only the new activity. Pass false when the caller commits
        /// later as part of a larger change.
        /// </summary>
        public UserActivity CreateUserViewActivity(User user, bool CommitChanges = true)
        {
            var result = Expand.Data.Objects.UserActivity.CreateViewActivity(this);
            if (CommitChanges) this.Session.CommitChanges();
            return result;
        }

        /// <summary>
        /// Returns the same attachment type that the AttachmentSupported attribute on the class
        /// declares.
        /// </summary>
        public override AttachmentType GetAttachmentType()
        {
            return AttachmentType.Dealer;
        }

        /// <summary>
        /// Dated links between this dealer and band templates. Each add, delete or change in this
        /// list runs the handler hooked up in the constructor, which refreshes BandComplexData,
        /// BandMobility, BandFixed and BandTBS.
        /// </summary>
        [Association("DealerBandTemplateAssignment")]
        public XPCollection<DealerBandTemplateAssignment> BandAssignments
        {
            get { return GetCollection<DealerBandTemplateAssignment>("BandAssignments"); }
        }

        /// <summary>
        /// Size sets the column length XPO uses for this string, 250 characters here; the review
        /// fields record the last review and feed DealerReviewDue.
        /// </summary>
        [Size(250)]
        public string DealerReviewReason
        {
            get { return fDealerReviewReason; }
            set { SetPropertyValue<string>("DealerReviewReason", ref fDealerReviewReason, value); }
        }

        public DateTime? DealerReviewedOn
        {
            get { return fDealerReviewedOn; }
            set { SetPropertyValue<DateTime?>("DealerReviewedOn", ref fDealerReviewedOn, value); }
        }

        public User DealerReviewedBy
        {
            get { return fDealerReviewedBy; }
            set { SetPropertyValue<User>("DealerReviewedBy", ref fDealerReviewedBy, value); }
        }

        /// <summary>
        /// Due date for the next review: three months after DealerReviewedOn. A dealer never
        /// reviewed gets one day before the current time, so a comparison against now treats it as
        /// already due. AddMonths clamps to the month end; for example, a review on the 31st lands
        /// on the 30th when the target month has 30 days.
        /// </summary>
        public DateTime DealerReviewDue
        {
            get
            {
                if (DealerReviewedOn.HasValue)
                {
                    return DealerReviewedOn.Value.AddMonths(3);
                }
                // Read from DateTime.Now on each call, so the value moves with the clock. It is
                // not stored and has no alias.
                return DateTime.Now.AddDays(-1);
            }
        }
        


        [Size(250)]
        public string Website
        {
            get { return fWebsite; }
            set { SetPropertyValue<string>("Website", ref fWebsite, value); }
        }


        /// <summary>
        /// The four band properties are persisted references that UpdateMultipliers sets from the
        /// current assignments. They change only when that method runs or when a caller sets them,
        /// so an assignment passing its EffectiveTill does not alter them by itself.
        /// </summary>
        public DealerBandTemplate BandComplexData
        {
            get { return fBandComplexData; }
            set { SetPropertyValue<DealerBandTemplate>("BandComplexData", ref fBandComplexData, value); }
        }

        public DealerBandTemplate BandMobility
        {
            get { return fBandMobility; }
            set { SetPropertyValue<DealerBandTemplate>("BandMobility", ref fBandMobility, value); }
        }

        public DealerBandTemplate BandFixed
        {
            get { return fBandFixed; }
            set { SetPropertyValue<DealerBandTemplate>("BandFixed", ref fBandFixed, value); }
        }

        public DealerBandTemplate BandTBS
        {
            get { return fBandTBS; }
            set { SetPropertyValue<DealerBandTemplate>("BandTBS", ref fBandTBS, value); }
        }


        /// <summary>
        /// Gets the template rows current as of now and, for each of the four category groups,
        /// stores the template of the first row whose template belongs to that group. A group with
        /// no such row is set to null, clearing any earlier band. For example, current rows with
        /// templates only in Fixed and TBS leave BandComplexData and BandMobility null.
        /// </summary>
        public void UpdateMultipliers()
        {
            // ToList materialises the lazy query once, so the four group lookups below scan the
            // same list instead of re-running the filter.
            var qualifiedAssignments = this.GetCurrentBandAssignmentsAsOf()?.ToList();
            // The sequence is null only when BandAssignments is null; the band properties are then
            // left as they were.
            if (qualifiedAssignments == null) return;

            // FirstOrDefault takes the earliest match in collection order, so when two current
            // templates share a group, the one whose rows come first wins.
            BandComplexData = qualifiedAssignments.Where(a => a.Template.Group == DealerBandCategoryGroupEnum.ComplexData).Select(a => a.Template).FirstOrDefault();
            BandFixed = qualifiedAssignments.Where(a => a.Template.Group == DealerBandCategoryGroupEnum.Fixed).Select(a => a.Template).FirstOrDefault();
            BandMobility = qualifiedAssignments.Where(a => a.Template.Group == DealerBandCategoryGroupEnum.Mobility).Select(a => a.Template).FirstOrDefault();
            BandTBS = qualifiedAssignments.Where(a => a.Template.Group == DealerBandCategoryGroupEnum.TBS).Select(a => a.Template).FirstOrDefault();
        }

        /// <summary>
        /// Selects the band assignments active at DateAsOf, or at now when none is given, and
        /// flattens them into the rows of their templates. The window includes EffectiveFrom and
        /// excludes EffectiveTill, and a missing EffectiveTill means open-ended. Example: with from
        /// day 10 till day 20, a date on day 20 at the same time is excluded and one tick earlier
        /// is included. Assignments without a template are skipped. The result is a lazy query that
        /// runs each time it is enumerated.
        /// </summary>
        public IEnumerable<DealerBandAssignment> GetCurrentBandAssignmentsAsOf(DateTime? DateAsOf = null)
        {
            if (!DateAsOf.HasValue) DateAsOf = DateTime.Now;
            return this.BandAssignments?
                .Where(assignment => assignment.Template != null && assignment.EffectiveFrom <= DateAsOf && (!assignment.EffectiveTill.HasValue || assignment.EffectiveTill > DateAsOf))
                .SelectMany(a => a.Template?.Assignments);
        }

        /// <summary>
        /// Returns the Multiplier of the template row that best matches the product. Rows current
        /// at effectiveDate are scored with GetProductMatchScore, rows scoring zero or less are
        /// dropped, and the highest score wins. Example: scores of 0, 2 and 5 return the multiplier
        /// of the row scoring 5. With no positive score, or a null assignment collection,
        /// defaultMultiplier is returned, which is zero unless the caller passes one.
        /// </summary>
        public decimal GetMultiplier(IVendorServiceProductInfo info, DateTime effectiveDate, decimal defaultMultiplier = 0M)
        {
            var qualifiedAssignments = this.GetCurrentBandAssignmentsAsOf(effectiveDate)?.ToList();
            if (qualifiedAssignments == null) return defaultMultiplier;

            // GetProductMatchScore runs twice for each kept row, once to filter and once to sort.
            // OrderByDescending is stable, so between equal scores the row earlier in the current
            // sequence is chosen.
            var matchingAssignments =
                qualifiedAssignments.Where(a => a.GetProductMatchScore(info) > 0)?
                    .OrderByDescending(a => a.GetProductMatchScore(info))
                    .ToList();

            // With no matching row, the null-conditional gives null and ?? turns it into
            // defaultMultiplier.
            return matchingAssignments.FirstOrDefault()?.Multiplier ?? defaultMultiplier;
        }

        /// <summary>
        /// Cache for ToDealerInfo. It is private and not marked Persistent, so XPO does not store
        /// it.
        /// </summary>
        private DealerInfo fDealerInfo;

        /// <summary>
        /// Builds a DealerInfo from this dealer on the first call and returns that same instance on
        /// every later call. Edits made to the dealer after the first call are not reloaded into it
        /// by this method.
        /// </summary>
        public DealerInfo ToDealerInfo()
        {
            if (fDealerInfo == null)
            {
                fDealerInfo = new DealerInfo();
                fDealerInfo.LoadDealer(this);
            }
            return fDealerInfo;
        }

        /// <summary>
        /// Query the Location Vendor record, and collate Quote Tool Ids for APIs.
        /// </summary>
        /// <returns>Returns all of the QuoteTool ID's available from this location</returns>
        public List<int> GetQuoteToolIds()
        {
            // IDs are kept once each, in the order first met across vendors; a dealer with no
            // vendors gives an empty list. Example: vendor A's manufacturer has tools 3 and 5 and
            // its TBSPT is 5, vendor B's TBSPT is 7, and the result is 3, 5, 7.
            var result = new List<int>();
            foreach(var vendor in this.Vendors)
            {
                // A vendor without a manufacturer contributes only its TBSPT id, and a vendor with
                // neither contributes nothing.
                var manufQT = vendor.Manufacturer;
                if (manufQT != null)
                {
                    foreach (var qt in manufQT.QuoteTools)
                    {
                        // The Contains check skips ids already collected while keeping the order
                        // in which they were first added.
                        if (!result.Contains(qt.ID))
                        {
                            result.Add(qt.ID);
                        }
                    }
                }

                var tbsptQT = vendor.TBSPT;
                if (tbsptQT != null)
                {
                    if (!result.Contains(tbsptQT.ID))
                    {
                        result.Add(tbsptQT.ID);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Fills the editor's error info for one property at a time. Each branch sets ErrorText
        /// with ErrorType Critical when its rule fails and leaves info untouched otherwise. Code,
        /// Status, Category, TradingName and OfficePhone match by case-insensitive prefix, so any
        /// property whose name begins with one of them runs that rule. Logo matches through
        /// Fields.Logo.Is. These branches form one else-if chain, after which a separate phone and
        /// fax check runs.
        /// </summary>
        public override void OnGetPropertyError(string propertyName, DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
        {
            // The name comes from the FieldsClass operand's PropertyName, so the comparison
            // follows the name held there rather than a typed literal.
            if (propertyName.ToLower().StartsWith(Fields.Code.PropertyName.ToLower()))
            {
                // Null and empty Code both count as missing, because null becomes an empty string
                // before the comparison; whitespace-only text passes.
                if ((this.Code ?? "") == (string.Empty ?? ""))
                {
                    info.ErrorText = "Location Code Is required";
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                };
            }
            else if (Fields.Logo.Is(propertyName))
            {
                // The image is converted to a byte array with ImageConverter and rejected above
                // 204800 bytes, which is 200 × 1024. Logo is a delayed property, so this check
                // loads the image if it has not been read yet.
                if (Logo != null && ((byte[])new ImageConverter().ConvertTo(Logo, typeof(byte[]))).Length > 204800)
                {
                    info.ErrorText = "Logo Is too large, please use a smaller image";
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                }
            }
            else if (propertyName.ToLower().StartsWith(Fields.Status.PropertyName.ToLower()))
            {
                // A dealer without a Status gets a critical error for that property.
                if (this.Status == null)
                {
                    info.ErrorText = "Status Is required";
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                };
            }
            else if (propertyName.ToLower().StartsWith(Fields.Category.PropertyName.ToLower()))
            {
                // The Category rule reports its message under the word Type.
                if (this.Category == null)
                {
                    info.ErrorText = "Type Is required";
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                };
            }
            else if (propertyName.ToLower().StartsWith(Fields.TradingName.PropertyName.ToLower()))
            {
                // TradingName follows the same missing rule as Code: null or empty fails, and
                // whitespace passes.
                if ((this.TradingName ?? "") == (string.Empty ?? ""))
                {
                    info.ErrorText = "Trading Name Is required";
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                };
            }
            else if (propertyName.ToLower().StartsWith(Fields.OfficePhone.PropertyName.ToLower()) && string.IsNullOrEmpty(this.OfficePhone))
            {
                info.ErrorText = "You must enter an office phone contact";
                info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
            }

            // Runs after the chain for every property whose name contains phone or fax in any
            // case. That covers the Office, Contact, Store and Purchasing numbers and fax fields.
            // When this check fails, it replaces any message the chain set for the same property.
            if (propertyName.ToLower().Contains("phone") | propertyName.ToLower().Contains("fax"))
            {
                // The value is read by name through GetMemberValue and turned into a string. A
                // null value passes null to the IsValidPhone extension, whose result alone decides
                // whether the message is set.
                if (!(GetMemberValue(propertyName)?.ToString()).IsValidPhone())
                {
                    info.ErrorText = "Phone Number Is Not a valid number, (only digits can be entered, no spaces, no characters (except + for international)" +
                        System.Environment.NewLine + "    * Must be 10 digits (Area Code And Number, eg 0712345678) Or" +
                        System.Environment.NewLine + "    * Must be 6 digits And start with 13 (13xxxx) Or" +
                        System.Environment.NewLine + "    * For International must start with plus symbol +<only numbers>";
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                }
            }
        }

        /// <summary>
        /// Derives the geozone from PostCode. The text must parse as an integer, and then the first
        /// SuburbData row with that post code supplies the geozone. If parsing fails, no row
        /// matches, or that first row has no geozone, Geozone is set to null, clearing any earlier
        /// value. Example: PostCode 1234 queries rows for 1234 and uses the first one, while 12A4
        /// clears the geozone.
        /// </summary>
        public virtual void SetGeozone()
        {
            ElteraGeozone geozone = null;


            int postcode = 0;
            if (int.TryParse(this.PostCode, out postcode))
            {
                // The query collection is disposed when done. Only its first row is examined, so a
                // later row that has a geozone is not used when the first has none.
                using (XPCollection<SuburbData> tempSuburbs = new XPCollection<SuburbData>(this.Session, CriteriaOperator.Parse("PostCode=?", postcode), null))
                {
                    if (tempSuburbs.Count > 0)
                    {
                        if (tempSuburbs[0].Geozone != null)
                        {
                            geozone = tempSuburbs[0].Geozone;
                        }
                    }
                };
            }

            // Always ends in the overload below, so the stored geozone is overwritten on every
            // call, null included.
            SetGeozone(geozone);
        }

        /// <summary>
        /// Geozone has no setter, and within this class this is the only writer of fGeozone. After
        /// storing it under the Geozone name, the method also raises a change for GeozoneDisplay,
        /// because that value is derived from the geozone.
        /// </summary>
        public virtual void SetGeozone(ElteraGeozone inGeozone)
        {
            this.SetPropertyValue<ElteraGeozone>(nameof(Geozone), ref fGeozone, inGeozone);
            OnChanged(FieldsClass.GeozoneDisplayFieldName);
        }

        /// <summary>
        /// Returns DisplayName, so the object's text matches the DefaultProperty declared on the
        /// class.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Called by the PostCode setter after a real change outside loading; it re-runs the
        /// post-code lookup in SetGeozone.
        /// </summary>
        internal void GeozoneChanged()
        {
            SetGeozone();
        }

        /// <summary>
        /// Alias for PartnerSupportManager: reads and writes go straight to it, and the
        /// PersistentAlias lets criteria on AccountManager resolve to the same reference. It is
        /// hidden from property grids and from designer serialization. The stored value lives in
        /// PartnerSupportManager, whose column is named AccountManager.
        /// </summary>
        [PersistentAlias("PartnerSupportManager"), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public User AccountManager
        {
            get
            {
                return this.PartnerSupportManager;
            }

            set
            {
                this.PartnerSupportManager = value;
            }
        }

        /// <summary>
        /// Returns the manager's full name, or an empty string when no manager is set; the alias
        /// gives the same empty-string fallback in queries.
        /// </summary>
        [PersistentAlias("IsNull(PartnerSupportManager.Fullname,'')"), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AccountManagerFullname
        {
            get
            {
                return this.PartnerSupportManagerFullname;
            }
        }

        int IExpandMapItem_GetID()
        {
            return this.ID;
        }

        /// <summary>
        /// The map title is TradingName, which starts as an empty string for new dealers.
        /// </summary>
        public string GetTitle()
        {
            return TradingName;
        }

        /// <summary>
        /// Every dealer uses the default map image type.
        /// </summary>
        public ExpandMapImageEnum GetImageType()
        {
            return ExpandMapImageEnum.Default;
        }

        /// <summary>
        /// Key(true) marks ID as the primary key with values generated automatically, so a new
        /// dealer's ID carries no meaning until the dealer is saved.
        /// </summary>
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>("ID", ref fID, value); }
        }

        [Size(50)]
        public string ABN
        {
            get { return fABN; }
            set { SetPropertyValue<string>("ABN", ref fABN, value); }
        }

        [Size(200)]
        public string AccountingName
        {
            get { return fAccountingName; }
            set { SetPropertyValue<string>("AccountingName", ref fAccountingName, value); }
        }

        [Size(50)]
        public string ACN
        {
            get { return fACN; }
            set { SetPropertyValue<string>("ACN", ref fACN, value); }
        }

        /// <summary>
        /// Activities linked through the DealerActivities association; CreateUserViewActivity
        /// creates entries for this dealer.
        /// </summary>
        [Association("DealerActivities")]
        public XPCollection<UserActivity> Activities
        {
            get { return GetCollection<UserActivity>("Activities"); }
        }

        /// <summary>
        /// In-memory address text. Address1, Address2 and Suburb are joined with a comma and space,
        /// skipping empty parts. State is then appended after a comma, and the post code after a
        /// space only when it parses to a positive integer. Example: Address1 A1, empty Address2,
        /// Suburb S, State ST and PostCode 1234 give A1, S, ST 1234. PostCode 0, or text that does
        /// not parse, is left out. The PersistentAlias builds the query-side text with its own
        /// formula.
        /// </summary>
        [PersistentAlias("Concat(Address1, Iif(IsNull(Address2) OR Address2='','',Concat(', ', Address2)), ', ', Suburb, ' ', State, ' ', ToStr(PostCode))")]
        public string Address
        {
            get
            {
                string result = string.Empty;
                if (!string.IsNullOrEmpty(Address1))
                {
                    result += Address1;
                }
                if (!string.IsNullOrEmpty(Address2))
                {
                    if (!string.IsNullOrEmpty(result)) result += ", ";
                    result += Address2;
                }
                if (!string.IsNullOrEmpty(Suburb))
                {
                    if (!string.IsNullOrEmpty(result)) result += ", ";
                    result += Suburb;
                }
                if (!string.IsNullOrEmpty(State))
                {
                    // State is always preceded by a comma, even when nothing came before it, so a
                    // record holding only State ST gives ", ST".
                    result = result + ", " + State;
                }
                int postcode = 0;
                // TryParse leaves postcode at 0 on failure. The original text, not the parsed
                // number, is appended, so a code with a leading zero keeps it, as 0123 parses to
                // 123 and still prints 0123.
                int.TryParse(PostCode, out postcode);
                if (postcode > 0)
                {
                    result = result + " " + PostCode.ToString();
                }
                return result;
            }
        }

        public string Address1
        {
            get { return fAddress1; }
            set { SetPropertyValue<string>("Address1", ref fAddress1, value); }
        }

        public string Address2
        {
            get { return fAddress2; }
            set { SetPropertyValue<string>("Address2", ref fAddress2, value); }
        }

        /// <summary>
        /// Many-to-many link to User through an intermediate table that takes the association name,
        /// tblUserAssociatedDealer.
        /// </summary>
        [Association("tblUserAssociatedDealer", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<User> Associates
        {
            get { return GetCollection<User>("Associates"); }
        }

        /// <summary>
        /// Attachments linked through the Dealer-Attachments association; GetAttachmentType gives
        /// the matching attachment type.
        /// </summary>
        [Association("Dealer-Attachments")]
        public XPCollection<Attachment> Attachments
        {
            get { return GetCollection<Attachment>("Attachments"); }
        }

        [Size(50)]
        public string BankAccount
        {
            get { return fBankAccount; }
            set { SetPropertyValue<string>("BankAccount", ref fBankAccount, value); }
        }

        [Size(150)]
        public string BankAccountName
        {
            get { return fBankAccountName; }
            set { SetPropertyValue<string>("BankAccountName", ref fBankAccountName, value); }
        }

        [Size(50)]
        public string BankBSB
        {
            get { return fBankBSB; }
            set { SetPropertyValue<string>("BankBSB", ref fBankBSB, value); }
        }

        [Size(150)]
        public string BankName
        {
            get { return fBankName; }
            set { SetPropertyValue<string>("BankName", ref fBankName, value); }
        }

        public User BankUpdatedBy
        {
            get { return fBankUpdatedBy; }
            set { SetPropertyValue<User>("BankUpdatedBy", ref fBankUpdatedBy, value); }
        }

        /// <summary>
        /// DateTimeZoneConverter converts this value when it is written to and read from storage;
        /// BankVerifiedOn uses the same converter.
        /// </summary>
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? BankUpdatedOn
        {
            get { return fBankUpdatedOn; }
            set { SetPropertyValue<DateTime?>("BankUpdatedOn", ref fBankUpdatedOn, value); }
        }

        public User BankVerifiedBy
        {
            get { return fBankVerifiedBy; }
            set { SetPropertyValue<User>("BankVerifiedBy", ref fBankVerifiedBy, value); }
        }

        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? BankVerifiedOn
        {
            get { return fBankVerifiedOn; }
            set { SetPropertyValue<DateTime?>("BankVerifiedOn", ref fBankVerifiedOn, value); }
        }

        [Size(150)]
        public string BankVerifiedComment
        {
            get { return fBankVerifiedComment; }
            set { SetPropertyValue<string>("BankVerifiedComment", ref fBankVerifiedComment, value); }
        }

        /// <summary>
        /// True whenever BankVerifiedBy is set; BankVerifiedOn and BankVerifiedComment play no part
        /// in the check.
        /// </summary>
        [PersistentAlias("Not IsNull(BankVerifiedBy)")]
        public bool BankVerified
        {
            get { return BankVerifiedBy != null; }
        }

        /// <summary>
        /// Reference to another Dealer. The setter takes its property name from Fields, so the name
        /// used for change tracking matches the FieldsClass operand.
        /// </summary>
        public Dealer BillFromDealer
        {
            get { return fBillFromDealer; }
            set { SetPropertyValue<Dealer>(Fields.BillFromDealer.PropertyName, ref fBillFromDealer, value); }
        }

        public User BusinessManager
        {
            get { return fBusinessManager; }
            set { SetPropertyValue<User>("BusinessManager", ref fBusinessManager, value); }
        }

        /// <summary>
        /// Category feeds the DisplayName text, IsManagement and a required-field rule in
        /// OnGetPropertyError.
        /// </summary>
        public DealerCategory Category
        {
            get { return fCategory; }
            set { SetPropertyValue<DealerCategory>(Fields.Category.PropertyName, ref fCategory, value); }
        }

        /// <summary>
        /// New dealers start with an empty string because fCode is initialised that way, and
        /// OnGetPropertyError reports both null and empty as missing.
        /// </summary>
        [Size(50)]
        public string Code
        {
            get { return fCode; }
            set { SetPropertyValue<string>("Code", ref fCode, value); }
        }

        /// <summary>
        /// Unlimited size lets XPO store comments without a length cap.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string Comments
        {
            get { return fComments; }
            set { SetPropertyValue<string>("Comments", ref fComments, value); }
        }

        [Size(50)]
        public string Contact1
        {
            get { return fContact1; }
            set { SetPropertyValue<string>("Contact1", ref fContact1, value); }
        }

        [Size(50)]
        public string Contact1AltPhone
        {
            get { return fContact1AltPhone; }
            set { SetPropertyValue<string>("Contact1AltPhone", ref fContact1AltPhone, value); }
        }

        [Size(250)]
        public string Contact1Email
        {
            get { return fContact1Email; }
            set { SetPropertyValue<string>("Contact1Email", ref fContact1Email, value); }
        }

        [Size(50)]
        public string Contact1Phone
        {
            get { return fContact1Phone; }
            set { SetPropertyValue<string>("Contact1Phone", ref fContact1Phone, value); }
        }

        [Size(150)]
        public string Contact1Position
        {
            get { return fContact1Position; }
            set { SetPropertyValue<string>("Contact1Position", ref fContact1Position, value); }
        }

        [Size(50)]
        public string Contact2
        {
            get { return fContact2; }
            set { SetPropertyValue<string>("Contact2", ref fContact2, value); }
        }

        [Size(50)]
        public string Contact2AltPhone
        {
            get { return fContact2AltPhone; }
            set { SetPropertyValue<string>("Contact2AltPhone", ref fContact2AltPhone, value); }
        }

        [Size(250)]
        public string Contact2Email
        {
            get { return fContact2Email; }
            set { SetPropertyValue<string>("Contact2Email", ref fContact2Email, value); }
        }

        [Size(50)]
        public string Contact2Phone
        {
            get { return fContact2Phone; }
            set { SetPropertyValue<string>("Contact2Phone", ref fContact2Phone, value); }
        }

        [Size(150)]
        public string Contact2Position
        {
            get { return fContact2Position; }
            set { SetPropertyValue<string>("Contact2Position", ref fContact2Position, value); }
        }

        [Association("tblDealerContacts", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<Contact> Contacts
        {
            get { return GetCollection<Contact>("Contacts"); }
        }

        /// <summary>
        /// Not stored. It lists the IDs of the groups this dealer belongs to in collection order,
        /// skipping memberships whose DealerGroup is null. If two memberships point at the same
        /// group, that group's ID appears twice.
        /// </summary>
        [NonPersistent]
        public List<int> DealerGroupIDs
        {
            get
            {
                return DealerGroups.Where(group => group.DealerGroup != null).Select(group => group.DealerGroup.ID).ToList();
            }
        }

        /// <summary>
        /// Group memberships for this dealer; AfterConstruction adds the creating user's group to a
        /// new dealer.
        /// </summary>
        [Association("Dealer-DealerGroups")]
        public XPCollection<DealerGroupMembership> DealerGroups
        {
            get { return GetCollection<DealerGroupMembership>("DealerGroups"); }
        }

        /// <summary>
        /// The in-memory text is Code, then in brackets the category and status titles, each N/A
        /// when missing. Example: Code X1, no category and a status titled Open give "X1 (N/A
        /// Open)". A null Code adds nothing here, while the alias used by queries takes TradingName
        /// when Code is null.
        /// </summary>
        [PersistentAlias("Concat(Iif(IsNull(Code), TradingName, Code), ' (', iif(IsNull(Category.Title),'N/A',Category.Title), ' ', Iif(IsNull(Status.Title), 'N/A', Status.Title))")]
        public string DisplayName
        {
            get { return Code + " (" + (Category?.Title ?? "N/A") + " " + (Status?.Title ?? "N/A") + ")"; }
        }

        /// <summary>
        /// Read-only view of fGeozone. The alias points criteria on Geozone at the stored field,
        /// and changes go through SetGeozone.
        /// </summary>
        [PersistentAlias("fGeozone")]
        public ElteraGeozone Geozone
        {
            get { return fGeozone; }
        }

        /// <summary>
        /// Gives an empty string when there is no geozone, so bound text never shows null.
        /// </summary>
        [PersistentAlias("Geozone.Display")]
        public string GeozoneDisplay
        {
            get
            {
                if (Geozone != null) return Geozone.Display;
                return string.Empty;
            }
        }

        /// <summary>
        /// False when there is no Status or the status is not inactive; ActiveFlagField on the
        /// class names this property.
        /// </summary>
        [PersistentAlias("IIf(IsNull(Status.State.IsInactive), false, Status.State.IsInactive)")]
        public bool Inactive
        {
            get { return Status?.IsInactive ?? false; }
        }

        /// <summary>
        /// IsChannelPartner is a plain flag; nothing in this class reads it.
        /// </summary>
        public bool IsChannelPartner
        {
            get { return fIsChannelPartner; }
            set { SetPropertyValue<bool>("IsChannelPartner", ref fIsChannelPartner, value); }
        }

        /// <summary>
        /// False when there is no Category, otherwise the category's IsManagement flag.
        /// </summary>
        [PersistentAlias("IsNull(Category.IsManagement,false)")]
        public bool IsManagement
        {
            get { return Category?.IsManagement ?? false; }
        }

        /// <summary>
        /// Latitude and Longitude are also reached through the IAddressDetailObject members near
        /// the end of the class, which forward to these properties.
        /// </summary>
        public double Latitude
        {
            get { return fLatitude; }
            set { SetPropertyValue<double>("Latitude", ref fLatitude, value); }
        }

        [Size(200)]
        public string LegalName
        {
            get { return fLegalName; }
            set { SetPropertyValue<string>("LegalName", ref fLegalName, value); }
        }

        /// <summary>
        /// Delayed makes XPO load the image only when the property is first read, not with the rest
        /// of the dealer, and ImageValueConverter handles its stored form. The 200 KB limit is
        /// checked only as an editor error in OnGetPropertyError; the setter stores any size.
        /// </summary>
        [ValueConverter(typeof(ImageValueConverter))]
        [Delayed]
        public Image Logo
        {
            get { return GetDelayedPropertyValue<Image>(Fields.Logo.PropertyName); }
            set { SetDelayedPropertyValue<Image>(Fields.Logo.PropertyName, value); }
        }

        public double Longitude
        {
            get { return fLongitude; }
            set { SetPropertyValue<double>("Longitude", ref fLongitude, value); }
        }

        /// <summary>
        /// NoRCTIGenerated is a plain persisted flag with no logic in this class.
        /// </summary>
        public bool NoRCTIGenerated
        {
            get { return fNoRCTIGenerated; }
            set { SetPropertyValue<bool>("NoRCTIGenerated", ref fNoRCTIGenerated, value); }
        }

        /// <summary>
        /// Aggregated makes the notes part of the dealer, so XPO deletes them along with it.
        /// </summary>
        [Association("Dealer-Notes", typeof(Note)), Aggregated]
        public XPCollection<Note> Notes
        {
            get { return GetCollection<Note>("Notes"); }
        }

        [Size(250)]
        public string OfficeEmail
        {
            get { return fOfficeEmail; }
            set { SetPropertyValue<string>("OfficeEmail", ref fOfficeEmail, value); }
        }

        [Size(50)]
        public string OfficeFax
        {
            get { return fOfficeFax; }
            set { SetPropertyValue<string>("OfficeFax", ref fOfficeFax, value); }
        }

        /// <summary>
        /// OfficePhone is required by OnGetPropertyError, which also checks its format because the
        /// name contains phone.
        /// </summary>
        [Size(50)]
        public string OfficePhone
        {
            get { return fOfficePhone; }
            set { SetPropertyValue<string>("OfficePhone", ref fOfficePhone, value); }
        }

        /// <summary>
        /// OnlineServicesCode is a plain persisted string of up to 100 characters.
        /// </summary>
        [Size(100)]
        public string OnlineServicesCode
        {
            get { return fOnlineServicesCode; }
            set { SetPropertyValue<string>("OnlineServicesCode", ref fOnlineServicesCode, value); }
        }

        /// <summary>
        /// Stored in the AccountManager column, which is why the AccountManager property only wraps
        /// this one. The setter also reports AccountManagerFullname as changed, because that value
        /// is derived from this reference.
        /// </summary>
        [Association("PartnerSupportManager")]
        [Persistent("AccountManager")]
        public User PartnerSupportManager
        {
            get { return fPartnerSupportManager; }
            set
            {
                SetPropertyValue<User>("PartnerSupportManager", ref fPartnerSupportManager, value);
                OnChanged(Fields.AccountManagerFullname.PropertyName);
            }
        }

        /// <summary>
        /// Gives an empty string when no manager is set, matching AccountManagerFullname.
        /// </summary>
        [PersistentAlias("PartnerSupportManager.Fullname")]
        public string PartnerSupportManagerFullname
        {
            get { return PartnerSupportManager?.Fullname ?? ""; }
        }

        /// <summary>
        /// Stored in the PaymentStatus column; SecureField is a program attribute applied with the
        /// name SaleViewCommissionPaymentStatus.
        /// </summary>
        [SecureField("SaleViewCommissionPaymentStatus", 0d, true)]
        [Persistent("PaymentStatus")]
        public DealerPaymentStatusEnum CommissionPaymentStatus
        {
            get { return fCommissionPaymentStatus; }
            set { SetPropertyValue<DealerPaymentStatusEnum>("CommissionPaymentStatus", ref fCommissionPaymentStatus, value); }
        }

        /// <summary>
        /// Postal counterpart of Address, built by the same rules. Empty lines are skipped, State
        /// always gets a leading comma, and the post code is added only when it parses above zero.
        /// Example: PostalAddress1 P1, PostalSuburb S, PostalState ST and PostalPostCode 0 give P1,
        /// S, ST with no code.
        /// </summary>
        [PersistentAlias("Concat(PostalAddress1, Iif(IsNull(PostalAddress2) OR PostalAddress2='','',Concat(', ', PostalAddress2)), ', ', PostalSuburb, ' ', PostalState, ' ', ToStr(PostalPostCode))")]
        public string PostalAddress
        {
            get
            {
                string result = string.Empty;
                if (!string.IsNullOrEmpty(PostalAddress1))
                {
                    result += PostalAddress1;
                }
                if (!string.IsNullOrEmpty(PostalAddress2))
                {
                    if (!string.IsNullOrEmpty(result)) result += ", ";
                    result += PostalAddress2;
                }
                if (!string.IsNullOrEmpty(PostalSuburb))
                {
                    if (!string.IsNullOrEmpty(result)) result += ", ";
                    result += PostalSuburb;
                }
                if (!string.IsNullOrEmpty(PostalState))
                {
                    result = result + ", " + PostalState;
                }
                int postcode = 0;
                int.TryParse(PostalPostCode, out postcode);
                if (postcode > 0)
                {
                    result = result + " " + PostalPostCode.ToString();
                }
                return result;
            }
        }

        [Size(150)]
        public string PostalAddress1
        {
            get { return fPostalAddress1; }
            set { SetPropertyValue<string>("PostalAddress1", ref fPostalAddress1, value); }
        }

        [Size(150)]
        public string PostalAddress2
        {
            get { return fPostalAddress2; }
            set { SetPropertyValue<string>("PostalAddress2", ref fPostalAddress2, value); }
        }

        [Size(50)]
        public string PostalPostCode
        {
            get { return fPostalPostCode; }
            set { SetPropertyValue<string>("PostalPostCode", ref fPostalPostCode, value); }
        }

        [Size(50)]
        public string PostalState
        {
            get { return fPostalState; }
            set { SetPropertyValue<string>("PostalState", ref fPostalState, value); }
        }

        public string PostalSuburb
        {
            get { return fPostalSuburb; }
            set { SetPropertyValue<string>("PostalSuburb", ref fPostalSuburb, value); }
        }

        /// <summary>
        /// Post code text. Its setter can trigger the geozone lookup, and both address texts append
        /// it only when it parses to a positive number.
        /// </summary>
        [Size(50)]
        public string PostCode
        {
            get { return fPostCode; }
            set
            {
                // Both sides of the single & are evaluated, so the value is always stored. The
                // geozone lookup runs only when SetPropertyValue reports a change and the object
                // is not loading, so reading dealers from the database does not query suburbs.
                if (SetPropertyValue<string>("PostCode", ref fPostCode, value) & !IsLoading)
                {
                    GeozoneChanged();
                }
            }
        }

        /// <summary>
        /// Indexed asks XPO to create a database index for this column when it builds the schema;
        /// TBSDealerCode and TPSACode are indexed the same way.
        /// </summary>
        [Size(100)]
        [Indexed]
        public string PremiseCode
        {
            get { return fPremiseCode; }
            set { SetPropertyValue<string>("PremiseCode", ref fPremiseCode, value); }
        }

        public User PrimaryAccountsOfficer
        {
            get { return fPrimaryAccountsOfficer; }
            set { SetPropertyValue<User>("PrimaryAccountsOfficer", ref fPrimaryAccountsOfficer, value); }
        }

        public User PrimaryDealerPrincipal
        {
            get { return fPrimaryDealerPrincipal; }
            set { SetPropertyValue<User>("PrimaryDealerPrincipal", ref fPrimaryDealerPrincipal, value); }
        }

        public User PrimarySalesCoordinator
        {
            get { return fPrimarySalesCoordinator; }
            set { SetPropertyValue<User>("PrimarySalesCoordinator", ref fPrimarySalesCoordinator, value); }
        }

        [Size(50)]
        public string PurchasingAltPhone
        {
            get { return fPurchasingAltPhone; }
            // The Purchasing and Store setters take their property names from Fields, so the name
            // reported on change matches the FieldsClass operand.
            set { SetPropertyValue<string>(Fields.PurchasingAltPhone.PropertyName, ref fPurchasingAltPhone, value); }
        }

        [Size(200)]
        public string PurchasingContact
        {
            get { return fPurchasingContact; }
            set { SetPropertyValue<string>(Fields.PurchasingContact.PropertyName, ref fPurchasingContact, value); }
        }

        [Size(255)]
        public string PurchasingEmail
        {
            get { return fPurchasingEmail; }
            set { SetPropertyValue<string>(Fields.PurchasingEmail.PropertyName, ref fPurchasingEmail, value); }
        }

        [Size(50)]
        public string PurchasingFax
        {
            get { return fPurchasingFax; }
            set { SetPropertyValue<string>(Fields.PurchasingFax.PropertyName, ref fPurchasingFax, value); }
        }

        [Size(50)]
        public string PurchasingPhone
        {
            get { return fPurchasingPhone; }
            set { SetPropertyValue<string>(Fields.PurchasingPhone.PropertyName, ref fPurchasingPhone, value); }
        }

        [Size(200)]
        public string PurchasingPosition
        {
            get { return fPurchasingPosition; }
            set { SetPropertyValue<string>(Fields.PurchasingPosition.PropertyName, ref fPurchasingPosition, value); }
        }

        /// <summary>
        /// ReportingGroup is a single DealerGroup reference, separate from the DealerGroups
        /// membership list.
        /// </summary>
        public DealerGroup ReportingGroup
        {
            get { return fReportingGroup; }
            set { SetPropertyValue<DealerGroup>("ReportingGroup", ref fReportingGroup, value); }
        }

        public User SaleSolutionManager
        {
            get { return fSaleSolutionManager; }
            set { SetPropertyValue<User>("SaleSolutionManager", ref fSaleSolutionManager, value); }
        }

        /// <summary>
        /// Size(3) limits State to three characters; the address getters append it as stored.
        /// </summary>
        [Size(3)]
        public string State
        {
            get { return fState; }
            set { SetPropertyValue<string>("State", ref fState, value); }
        }

        /// <summary>
        /// Stored in the StatusID column; Status feeds DisplayName, Inactive and a required-field
        /// rule.
        /// </summary>
        [Persistent("StatusID")]
        public DealerStatus Status
        {
            get { return fStatus; }
            set { SetPropertyValue<DealerStatus>(Fields.Status.PropertyName, ref fStatus, value); }
        }

        [Size(50)]
        public string StoreAltPhone
        {
            get { return fStoreAltPhone; }
            set { SetPropertyValue<string>(Fields.StoreAltPhone.PropertyName, ref fStoreAltPhone, value); }
        }

        public string StoreContact
        {
            get { return fStoreContact; }
            set { SetPropertyValue<string>(Fields.StoreContact.PropertyName, ref fStoreContact, value); }
        }

        [Size(255)]
        public string StoreEmail
        {
            get { return fStoreEmail; }
            set { SetPropertyValue<string>(Fields.StoreEmail.PropertyName, ref fStoreEmail, value); }
        }

        [Size(50)]
        public string StoreFax
        {
            get { return fStoreFax; }
            set { SetPropertyValue<string>(Fields.StoreFax.PropertyName, ref fStoreFax, value); }
        }

        [Size(50)]
        public string StorePhone
        {
            get { return fStorePhone; }
            set { SetPropertyValue<string>(Fields.StorePhone.PropertyName, ref fStorePhone, value); }
        }

        [Size(200)]
        public string StorePosition
        {
            get { return fStorePosition; }
            set { SetPropertyValue<string>(Fields.StorePosition.PropertyName, ref fStorePosition, value); }
        }

        [Size(50)]
        public string Suburb
        {
            get { return fSuburb; }
            set { SetPropertyValue<string>("Suburb", ref fSuburb, value); }
        }

        /// <summary>
        /// Many-to-many link to ItemValue through the tblDealerTasks intermediate table.
        /// </summary>
        [Association("tblDealerTasks", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<ItemValue> Tasks
        {
            get { return GetCollection<ItemValue>("Tasks"); }
        }

        [Indexed]
        public string TBSDealerCode
        {
            get { return fTBSDealerCode; }
            set { SetPropertyValue<string>("TBSDealerCode", ref fTBSDealerCode, value); }
        }

        public string TBSPTCode
        {
            get { return fTBSPTCode; }
            set { SetPropertyValue<string>("TBSPTCode", ref fTBSPTCode, value); }
        }

        public User TechnicalManager
        {
            get { return fTechnicalManager; }
            set { SetPropertyValue<User>("TechnicalManager", ref fTechnicalManager, value); }
        }

        [Size(100)]
        [Indexed]
        public string TPSACode
        {
            get { return fTPSACode; }
            set { SetPropertyValue<string>("TPSACode", ref fTPSACode, value); }
        }

        /// <summary>
        /// LookupColumn and LookupDisplay are program attributes placing TradingName in dealer
        /// lookups, sorted ascending.
        /// </summary>
        [Size(200)]
        [LookupColumn("Dealer", DevExpress.Data.ColumnSortOrder.Ascending)]
        [LookupDisplay]
        public string TradingName
        {
            get { return fTradingName; }
            set { SetPropertyValue<string>("TradingName", ref fTradingName, value); }
        }

        /// <summary>
        /// Users read by LastUserActivityOn, both in memory and through its alias.
        /// </summary>
        [Association("DealerUsers")]
        public XPCollection<User> Users
        {
            get { return GetCollection<User>("Users"); }
        }

        /// <summary>
        /// Vendor links whose manufacturer and TBSPT references supply the ids in GetQuoteToolIds.
        /// </summary>
        [Association("LocationVendors")]
        public XPCollection<DealerVendor> Vendors
        {
            get { return GetCollection<DealerVendor>("Vendors"); }
        }

        /// <summary>
        /// Many-to-many link to User through the tblUserDealerVisible intermediate table.
        /// </summary>
        [Association("tblUserDealerVisible", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<User> VisibleToUsers
        {
            get { return GetCollection<User>("VisibleToUsers"); }
        }

        [Size(255)]
        public string WeatherCode
        {
            get { return fWeatherCode; }
            set { SetPropertyValue<string>("WeatherCode", ref fWeatherCode, value); }
        }

        public bool WebEnabled
        {
            get { return fWebEnabled; }
            set { SetPropertyValue<bool>("WebEnabled", ref fWebEnabled, value); }
        }

        /// <summary>
        /// Each of the four Eltera agreements has a status and an optional expiry stored
        /// separately; nothing in this class ties a status to its expiry date.
        /// </summary>
        public DealerElteraStatusEnum ElteraTDAStatus
        {
            get { return fElteraTDAStatus; }
            set { SetPropertyValue<DealerElteraStatusEnum>("ElteraTDAStatus", ref fElteraTDAStatus, value); }
        }

        public DateTime? ElteraTDAExpiry
        {
            get { return fElteraTDAExpiry; }
            set { SetPropertyValue<DateTime?>("ElteraTDAExpiry", ref fElteraTDAExpiry, value); }
        }

        public DealerElteraStatusEnum ElteraTNDAStatus
        {
            get { return fElteraTNDAStatus; }
            set { SetPropertyValue<DealerElteraStatusEnum>("ElteraTNDAStatus", ref fElteraTNDAStatus, value); }
        }

        public DateTime? ElteraTNDAExpiry
        {
            get { return fElteraTNDAExpiry; }
            set { SetPropertyValue<DateTime?>("ElteraTNDAExpiry", ref fElteraTNDAExpiry, value); }
        }

        public DealerElteraStatusEnum ElteraTPSAStatus
        {
            get { return fElteraTPSAStatus; }
            set { SetPropertyValue<DealerElteraStatusEnum>("ElteraTPSAStatus", ref fElteraTPSAStatus, value); }
        }

        public DateTime? ElteraTPSAExpiry
        {
            get { return fElteraTPSAExpiry; }
            set { SetPropertyValue<DateTime?>("ElteraTPSAExpiry", ref fElteraTPSAExpiry, value); }
        }

        public DealerElteraStatusEnum ElteraTPSNAStatus
        {
            get { return fElteraTPSNAStatus; }
            set { SetPropertyValue<DealerElteraStatusEnum>("ElteraTPSNAStatus", ref fElteraTPSNAStatus, value); }
        }

        public DateTime? ElteraTPSNAExpiry
        {
            get { return fElteraTPSNAExpiry; }
            set { SetPropertyValue<DateTime?>("ElteraTPSNAExpiry", ref fElteraTPSNAExpiry, value); }
        }

        /// <summary>
        /// ReferralPartnerStatus and VendorStatus are plain persisted enums with no logic in this
        /// class.
        /// </summary>
        public DealerReferralStatusEnum ReferralPartnerStatus
        {
            get { return fReferralPartnerStatus; }
            set { SetPropertyValue<DealerReferralStatusEnum>("ReferralPartnerStatus", ref fReferralPartnerStatus, value); }
        }

        public DealerVendorStatusEnum VendorStatus
        {
            get { return fVendorStatus; }
            set { SetPropertyValue<DealerVendorStatusEnum>("VendorStatus", ref fVendorStatus, value); }
        }

        #region FieldsClass

        /// <summary>
        /// The health check outcome lives in private persistent fields behind read-only aliases, so
        /// within this class only SetHealthCheckResult changes it.
        /// </summary>
        [Persistent("LastHealthCheckResult")]
        private bool? fLastHealthCheckResult;
        [PersistentAlias("fLastHealthCheckResult")]
        public bool? LastHealthCheckResult
        {
            get
            {
                return fLastHealthCheckResult;
            }
        }

        /// <summary>
        /// Time of the last health check, written together with its result.
        /// </summary>
        [Persistent("LastHealthCheck")]
        private DateTime? fLastHealthCheck;
        [PersistentAlias("fLastHealthCheck")]
        public DateTime? LastHealthCheck
        {
            get
            {
                return fLastHealthCheck;
            }
        }


        /// <summary>
        /// Stores the result, then stamps LastHealthCheck with the local time. Both go through
        /// SetPropertyValue, so the change is tracked but not saved until the session commits.
        /// </summary>
        internal void SetHealthCheckResult(bool result)
        {
            SetPropertyValue<bool?>(nameof(LastHealthCheckResult), ref fLastHealthCheckResult, result);
            SetPropertyValue<DateTime?>(nameof(LastHealthCheck), ref fLastHealthCheck, DateTime.Now);
        }
        /// <summary>
        /// Runs DealerHealthCheck.Perform on this dealer, records its Success flag and the current
        /// time, and returns the full result to the caller.
        /// </summary>
        public DealerHealthCheckResult PerformHealthCheck()
        {
            DealerHealthCheckResult result = DealerHealthCheck.Perform(this);
            SetHealthCheckResult(result.Success);
            return result;
        }


        private DealerVendorStatusEnum fVendorStatus;

        /// <summary>
        /// Shared by all dealers; created on the first read of Fields.
        /// </summary>
        private static FieldsClass fFields;

        private DealerReferralStatusEnum fReferralPartnerStatus;

        /// <summary>
        /// The P2P fields back the P2P properties that follow Fields.
        /// </summary>
        private DealerP2PStatusEnum fP2PStatus;

        private DealerP2PTerms fP2PTermsAgreed;

        private DateTime? fP2PSignedOn;

        private User fP2PSignedBy;

        private DealerP2PExperienceEnum fP2PExperience;

        private string fP2PStatusComment;

        private string fWebsite;

        private DealerBandTemplate fBandTBS;

        private DealerBandTemplate fBandFixed;

        private DealerBandTemplate fBandMobility;

        private DealerBandTemplate fBandComplexData;

        /// <summary>
        /// Backing field for AddressGeocoded, part of the IAddressDetailObject members.
        /// </summary>
        private string fAddressGeocoded;

        private string fBankVerifiedComment;

        private DateTime? fBankUpdatedOn;

        private User fBankUpdatedBy;

        private DateTime? fBankVerifiedOn;

        private User fBankVerifiedBy;

        private string fDealerReviewReason;
        private User fDealerReviewedBy;
        private DateTime? fDealerReviewedOn;

        private DateTime? fElteraTPSNAExpiry;

        private DealerElteraStatusEnum fElteraTPSNAStatus;

        private DateTime? fElteraTPSAExpiry;

        private DealerElteraStatusEnum fElteraTPSAStatus;

        private DateTime? fElteraTNDAExpiry;

        private DealerElteraStatusEnum fElteraTNDAStatus;

        private DateTime? fElteraTDAExpiry;

        private DealerElteraStatusEnum fElteraTDAStatus;

        private string fABN;

        private string fAccountingName;

        private string fACN;

        private string fAddress1;

        private string fAddress2;

        private XPCollection<Attachment> fAttachments;

        private string fBankAccount;

        private string fBankAccountName;

        private string fBankBSB;

        private string fBankName;

        private Dealer fBillFromDealer;

        private User fBusinessManager;

        private DealerCategory fCategory;

        private string fComments;

        /// <summary>
        /// Starts as an empty string rather than null, so a new dealer's DisplayName begins with no
        /// code text.
        /// </summary>
        private string fCode = string.Empty;

        private string fContact1;

        private string fContact1AltPhone;

        private string fContact1Email;

        private string fContact1Phone;

        private string fContact1Position;

        private string fContact2;

        private string fContact2AltPhone;

        private string fContact2Email;

        private string fContact2Phone;

        private string fContact2Position;

        /// <summary>
        /// Stored in the Geozone column; it is private, and SetGeozone writes it.
        /// </summary>
        [Persistent("Geozone")]
        private ElteraGeozone fGeozone;

        private int fID;

        private bool fIsChannelPartner;

        private double fLatitude;

        /// <summary>
        /// LegalName and TradingName also start as empty strings, so a new dealer's map title is
        /// empty rather than null.
        /// </summary>
        private string fLegalName = string.Empty;

        private double fLongitude;

        private bool fNoRCTIGenerated;

        private string fOfficeEmail;

        private string fOfficeFax;

        private string fOfficePhone;

        private string fOnlineServicesCode;

        private User fPartnerSupportManager;

        private DealerPaymentStatusEnum fCommissionPaymentStatus;

        private string fPostalAddress1;

        private string fPostalAddress2;

        private string fPostalPostCode;

        private string fPostalState;

        private string fPostalSuburb;

        private string fPostCode;

        private string fPremiseCode;

        private User fPrimaryAccountsOfficer;

        private User fPrimaryDealerPrincipal;

        private User fPrimarySalesCoordinator;

        private string fPurchasingAltPhone;

        private string fPurchasingContact;

        private string fPurchasingEmail;

        private string fPurchasingFax;

        private string fPurchasingPhone;

        private string fPurchasingPosition;

        private DealerGroup fReportingGroup;

        private User fSaleSolutionManager;

        private string fState;

        private DealerStatus fStatus;

        private string fStoreAltPhone;

        private string fStoreContact;

        private string fStoreEmail;

        private string fStoreFax;

        private string fStorePhone;

        private string fStorePosition;

        private string fSuburb;

        private string fTBSDealerCode;

        private string fTBSPTCode;

        private User fTechnicalManager;

        private string fTPSACode;

        private string fTradingName = string.Empty;

        private string fWeatherCode;

        private bool fWebEnabled;


        /// <summary>
        /// Lazily created shared FieldsClass with no path prefix. It is used to build criteria and
        /// to read property names, such as Fields.Code.PropertyName in OnGetPropertyError.
        /// </summary>
        public static FieldsClass Fields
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

        public DealerP2PStatusEnum P2PStatus
        {
            get { return fP2PStatus; }
            set { SetPropertyValue<DealerP2PStatusEnum>("P2PStatus", ref fP2PStatus, value); }
        }

        /// <summary>
        /// Reference to the agreed P2P terms, linked through the DealerP2PTerm association.
        /// </summary>
        [Association("DealerP2PTerm")]
        public DealerP2PTerms P2PTermsAgreed
        {
            get { return fP2PTermsAgreed; }
            set { SetPropertyValue<DealerP2PTerms>("P2PTermsAgreed", ref fP2PTermsAgreed, value); }
        }

        public DateTime? P2PSignedOn
        {
            get { return fP2PSignedOn; }
            set { SetPropertyValue<DateTime?>("P2PSignedOn", ref fP2PSignedOn, value); }
        }

        public User P2PSignedBy
        {
            get { return fP2PSignedBy; }
            set { SetPropertyValue<User>("P2PSignedBy", ref fP2PSignedBy, value); }
        }

        public DealerP2PExperienceEnum P2PExperience
        {
            get { return fP2PExperience; }
            set { SetPropertyValue<DealerP2PExperienceEnum>("P2PExperience", ref fP2PExperience, value); }
        }

        [Size(200)]
        public string P2PStatusComment
        {
            get { return fP2PStatusComment; }
            set { SetPropertyValue<string>("P2PStatusComment", ref fP2PStatusComment, value); }
        }

        #region "IAddressDetailObject"
        /// <summary>
        /// Returns the dealer itself, since the dealer implements IAddressDetailObject directly.
        /// </summary>
        public IAddressDetailObject AddressDetail { get { return this; } }

        /// <summary>
        /// Unlimited size lets XPO store geocoded address text of any length.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string AddressGeocoded
        {
            get { return fAddressGeocoded; }
            set { SetPropertyValue<string>("AddressGeocoded", ref fAddressGeocoded, value); }
        }

        #region IAddressDetailObject.Latitude
        /// <summary>
        /// Explicit interface members forward to the public Latitude and Longitude, so writes made
        /// through the interface go through SetPropertyValue like direct ones.
        /// </summary>
        double IAddressDetailObject.Latitude
        {
            get { return this.Latitude; }
            set { this.Latitude = value; }
        }
        #endregion

        #region IAddressDetailObject.Longitude
        double IAddressDetailObject.Longitude
        {
            get { return this.Longitude; }
            set { this.Longitude = value; }
        }
        #endregion
        #endregion

        /// <summary>
        /// Gives typed access to this class's property names. Each constant holds a name, and each
        /// property returns a criteria operand for it. Reference members return the target type's
        /// FieldsClass built with the nested name, so a path can continue past them; scalar and
        /// collection members return a plain OperandProperty.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            /// <summary>
            /// These three constants name private persistent fields, not public properties, so
            /// criteria can refer to the stored columns directly.
            /// </summary>
            public const string fLastHealthCheckResultFieldName = "fLastHealthCheckResult";
            public const string fLastHealthCheckFieldName = "fLastHealthCheck";
            public const string fGeozoneFieldName = "fGeozone";
            /// <summary>
            /// The remaining constants repeat each public property name as text, for code that
            /// needs a string rather than an operand.
            /// </summary>
            public const string LastUserActivityOnFieldName = "LastUserActivityOn";
            public const string SaleCountFieldName = "SaleCount";
            public const string BandAssignmentsFieldName = "BandAssignments";
            public const string DealerReviewReasonFieldName = "DealerReviewReason";
            public const string DealerReviewedOnFieldName = "DealerReviewedOn";
            public const string DealerReviewedByFieldName = "DealerReviewedBy";
            public const string DealerReviewDueFieldName = "DealerReviewDue";
            public const string WebsiteFieldName = "Website";
            public const string BandComplexDataFieldName = "BandComplexData";
            public const string BandMobilityFieldName = "BandMobility";
            public const string BandFixedFieldName = "BandFixed";
            public const string BandTBSFieldName = "BandTBS";
            public const string IDFieldName = "ID";
            public const string ABNFieldName = "ABN";
            public const string AccountingNameFieldName = "AccountingName";
            public const string AccountManagerFieldName = "AccountManager";
            public const string AccountManagerFullnameFieldName = "AccountManagerFullname";
            public const string ACNFieldName = "ACN";
            public const string ActivitiesFieldName = "Activities";
            public const string AddressFieldName = "Address";
            public const string Address1FieldName = "Address1";
            public const string Address2FieldName = "Address2";
            public const string AssociatesFieldName = "Associates";
            public const string AttachmentsFieldName = "Attachments";
            public const string BankAccountFieldName = "BankAccount";
            public const string BankAccountNameFieldName = "BankAccountName";
            public const string BankBSBFieldName = "BankBSB";
            public const string BankNameFieldName = "BankName";
            public const string BankUpdatedByFieldName = "BankUpdatedBy";
            public const string BankUpdatedOnFieldName = "BankUpdatedOn";
            public const string BankVerifiedByFieldName = "BankVerifiedBy";
            public const string BankVerifiedOnFieldName = "BankVerifiedOn";
            public const string BankVerifiedCommentFieldName = "BankVerifiedComment";
            public const string BankVerifiedFieldName = "BankVerified";
            public const string BillFromDealerFieldName = "BillFromDealer";
            public const string BusinessManagerFieldName = "BusinessManager";
            public const string CategoryFieldName = "Category";
            public const string CodeFieldName = "Code";
            public const string CommentsFieldName = "Comments";
            public const string Contact1FieldName = "Contact1";
            public const string Contact1AltPhoneFieldName = "Contact1AltPhone";
            public const string Contact1EmailFieldName = "Contact1Email";
            public const string Contact1PhoneFieldName = "Contact1Phone";
            public const string Contact1PositionFieldName = "Contact1Position";
            public const string Contact2FieldName = "Contact2";
            public const string Contact2AltPhoneFieldName = "Contact2AltPhone";
            public const string Contact2EmailFieldName = "Contact2Email";
            public const string Contact2PhoneFieldName = "Contact2Phone";
            public const string Contact2PositionFieldName = "Contact2Position";
            public const string ContactsFieldName = "Contacts";
            public const string DealerGroupsFieldName = "DealerGroups";
            public const string DisplayNameFieldName = "DisplayName";
            public const string GeozoneFieldName = "Geozone";
            public const string GeozoneDisplayFieldName = "GeozoneDisplay";
            public const string InactiveFieldName = "Inactive";
            public const string IsChannelPartnerFieldName = "IsChannelPartner";
            public const string IsManagementFieldName = "IsManagement";
            public const string LatitudeFieldName = "Latitude";
            public const string LegalNameFieldName = "LegalName";
            public const string LogoFieldName = "Logo";
            public const string LongitudeFieldName = "Longitude";
            public const string NoRCTIGeneratedFieldName = "NoRCTIGenerated";
            public const string NotesFieldName = "Notes";
            public const string OfficeEmailFieldName = "OfficeEmail";
            public const string OfficeFaxFieldName = "OfficeFax";
            public const string OfficePhoneFieldName = "OfficePhone";
            public const string OnlineServicesCodeFieldName = "OnlineServicesCode";
            public const string PartnerSupportManagerFieldName = "PartnerSupportManager";
            public const string PartnerSupportManagerFullnameFieldName = "PartnerSupportManagerFullname";
            public const string CommissionPaymentStatusFieldName = "CommissionPaymentStatus";
            public const string PostalAddressFieldName = "PostalAddress";
            public const string PostalAddress1FieldName = "PostalAddress1";
            public const string PostalAddress2FieldName = "PostalAddress2";
            public const string PostalPostCodeFieldName = "PostalPostCode";
            public const string PostalStateFieldName = "PostalState";
            public const string PostalSuburbFieldName = "PostalSuburb";
            public const string PostCodeFieldName = "PostCode";
            public const string PremiseCodeFieldName = "PremiseCode";
            public const string PrimaryAccountsOfficerFieldName = "PrimaryAccountsOfficer";
            public const string PrimaryDealerPrincipalFieldName = "PrimaryDealerPrincipal";
            public const string PrimarySalesCoordinatorFieldName = "PrimarySalesCoordinator";
            public const string PurchasingAltPhoneFieldName = "PurchasingAltPhone";
            public const string PurchasingContactFieldName = "PurchasingContact";
            public const string PurchasingEmailFieldName = "PurchasingEmail";
            public const string PurchasingFaxFieldName = "PurchasingFax";
            public const string PurchasingPhoneFieldName = "PurchasingPhone";
            public const string PurchasingPositionFieldName = "PurchasingPosition";
            public const string ReportingGroupFieldName = "ReportingGroup";
            public const string SaleSolutionManagerFieldName = "SaleSolutionManager";
            public const string StateFieldName = "State";
            public const string StatusFieldName = "Status";
            public const string StoreAltPhoneFieldName = "StoreAltPhone";
            public const string StoreContactFieldName = "StoreContact";
            public const string StoreEmailFieldName = "StoreEmail";
            public const string StoreFaxFieldName = "StoreFax";
            public const string StorePhoneFieldName = "StorePhone";
            public const string StorePositionFieldName = "StorePosition";
            public const string SuburbFieldName = "Suburb";
            public const string TasksFieldName = "Tasks";
            public const string TBSDealerCodeFieldName = "TBSDealerCode";
            public const string TBSPTCodeFieldName = "TBSPTCode";
            public const string TechnicalManagerFieldName = "TechnicalManager";
            public const string TPSACodeFieldName = "TPSACode";
            public const string TradingNameFieldName = "TradingName";
            public const string UsersFieldName = "Users";
            public const string VendorsFieldName = "Vendors";
            public const string VisibleToUsersFieldName = "VisibleToUsers";
            public const string WeatherCodeFieldName = "WeatherCode";
            public const string WebEnabledFieldName = "WebEnabled";
            public const string ElteraTDAStatusFieldName = "ElteraTDAStatus";
            public const string ElteraTDAExpiryFieldName = "ElteraTDAExpiry";
            public const string ElteraTNDAStatusFieldName = "ElteraTNDAStatus";
            public const string ElteraTNDAExpiryFieldName = "ElteraTNDAExpiry";
            public const string ElteraTPSAStatusFieldName = "ElteraTPSAStatus";
            public const string ElteraTPSAExpiryFieldName = "ElteraTPSAExpiry";
            public const string ElteraTPSNAStatusFieldName = "ElteraTPSNAStatus";
            public const string LastHealthCheckFieldName = "LastHealthCheck";
            public const string LastHealthCheckResultFieldName = "LastHealthCheckResult";
            public const string ElteraTPSNAExpiryFieldName = "ElteraTPSNAExpiry";
            public const string ReferralPartnerStatusFieldName = "ReferralPartnerStatus";
            public const string VendorStatusFieldName = "VendorStatus";
            public const string P2PStatusFieldName = "P2PStatus";
            public const string P2PTermsAgreedFieldName = "P2PTermsAgreed";
            public const string P2PSignedOnFieldName = "P2PSignedOn";
            public const string P2PSignedByFieldName = "P2PSignedBy";
            public const string P2PExperienceFieldName = "P2PExperience";
            public const string P2PStatusCommentFieldName = "P2PStatusComment";
            public const string AddressDetailFieldName = "AddressDetail";
            public const string AddressGeocodedFieldName = "AddressGeocoded";

            /// <summary>
            /// Used by the static Fields to build the root, with no path prefix.
            /// </summary>
            public FieldsClass()
            {
            }

            /// <summary>
            /// Used when another FieldsClass nests this one, such as BillFromDealer below, which
            /// creates a Dealer.FieldsClass for the referenced dealer.
            /// </summary>
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }
            /// <summary>
            /// Operands on the private health-check fields, matching the first constants above.
            /// </summary>
            public OperandProperty fLastHealthCheckResult
            {
                get
                {
                    return new OperandProperty(GetNestedName(fLastHealthCheckResultFieldName));
                }
            }
            public OperandProperty fLastHealthCheck
            {
                get
                {
                    return new OperandProperty(GetNestedName(fLastHealthCheckFieldName));
                }
            }
            /// <summary>
            /// Returns the geozone's own FieldsClass, so criteria can reach members of the stored
            /// geozone.
            /// </summary>
            public ElteraGeozone.FieldsClass fGeozone
            {
                get
                {
                    return new ElteraGeozone.FieldsClass(GetNestedName(fGeozoneFieldName));
                }
            }
            /// <summary>
            /// LastUserActivityOn and SaleCount carry PersistentAlias expressions, so these
            /// operands can appear in criteria evaluated on the database side.
            /// </summary>
            public OperandProperty LastUserActivityOn
            {
                get
                {
                    return new OperandProperty(GetNestedName("LastUserActivityOn"));
                }
            }

            public OperandProperty SaleCount
            {
                get
                {
                    return new OperandProperty(GetNestedName("SaleCount"));
                }
            }

            /// <summary>
            /// Collection members such as BandAssignments return a plain operand, not a nested
            /// FieldsClass.
            /// </summary>
            public OperandProperty BandAssignments
            {
                get
                {
                    return new OperandProperty(GetNestedName("BandAssignments"));
                }
            }

            public OperandProperty DealerReviewReason
            {
                get
                {
                    return new OperandProperty(GetNestedName("DealerReviewReason"));
                }
            }

            public OperandProperty DealerReviewedOn
            {
                get
                {
                    return new OperandProperty(GetNestedName("DealerReviewedOn"));
                }
            }

            /// <summary>
            /// Reference to User, so the reviewer's own fields can be chained onto this path.
            /// </summary>
            public User.FieldsClass DealerReviewedBy
            {
                get
                {
                    return new User.FieldsClass(GetNestedName("DealerReviewedBy"));
                }
            }

            public OperandProperty DealerReviewDue
            {
                get
                {
                    return new OperandProperty(GetNestedName("DealerReviewDue"));
                }
            }

            public OperandProperty Website
            {
                get
                {
                    return new OperandProperty(GetNestedName("Website"));
                }
            }

            /// <summary>
            /// The four band properties return DealerBandTemplate.FieldsClass, so template members
            /// can be reached from the dealer.
            /// </summary>
            public DealerBandTemplate.FieldsClass BandComplexData
            {
                get
                {
                    return new DealerBandTemplate.FieldsClass(GetNestedName("BandComplexData"));
                }
            }
            public DealerBandTemplate.FieldsClass BandMobility
            {
                get
                {
                    return new DealerBandTemplate.FieldsClass(GetNestedName("BandMobility"));
                }
            }
            public DealerBandTemplate.FieldsClass BandFixed
            {
                get
                {
                    return new DealerBandTemplate.FieldsClass(GetNestedName("BandFixed"));
                }
            }
            public DealerBandTemplate.FieldsClass BandTBS
            {
                get
                {
                    return new DealerBandTemplate.FieldsClass(GetNestedName("BandTBS"));
                }
            }

            public OperandProperty ID
            {
                get
                {
                    return new OperandProperty(GetNestedName("ID"));
                }
            }

            public OperandProperty ABN
            {
                get
                {
                    return new OperandProperty(GetNestedName("ABN"));
                }
            }

            public OperandProperty AccountingName
            {
                get
                {
                    return new OperandProperty(GetNestedName("AccountingName"));
                }
            }

            /// <summary>
            /// Returns User.FieldsClass for the AccountManager alias, which resolves to
            /// PartnerSupportManager.
            /// </summary>
            public User.FieldsClass AccountManager
            {
                get
                {
                    return new User.FieldsClass(GetNestedName("AccountManager"));
                }
            }

            public OperandProperty AccountManagerFullname
            {
                get
                {
                    return new OperandProperty(GetNestedName("AccountManagerFullname"));
                }
            }

            public OperandProperty ACN
            {
                get
                {
                    return new OperandProperty(GetNestedName("ACN"));
                }
            }

            public OperandProperty Activities
            {
                get
                {
                    return new OperandProperty(GetNestedName("Activities"));
                }
            }

            public OperandProperty Address
            {
                get
                {
                    return new OperandProperty(GetNestedName("Address"));
                }
            }

            public OperandProperty Address1
            {
                get
                {
                    return new OperandProperty(GetNestedName("Address1"));
                }
            }

            public OperandProperty Address2
            {
                get
                {
                    return new OperandProperty(GetNestedName("Address2"));
                }
            }

            public OperandProperty Associates
            {
                get
                {
                    return new OperandProperty(GetNestedName("Associates"));
                }
            }

            public OperandProperty Attachments
            {
                get
                {
                    return new OperandProperty(GetNestedName("Attachments"));
                }
            }

            public OperandProperty BankAccount
            {
                get
                {
                    return new OperandProperty(GetNestedName("BankAccount"));
                }
            }

            public OperandProperty BankAccountName
            {
                get
                {
                    return new OperandProperty(GetNestedName("BankAccountName"));
                }
            }

            public OperandProperty BankBSB
            {
                get
                {
                    return new OperandProperty(GetNestedName("BankBSB"));
                }
            }

            public OperandProperty BankName
            {
                get
                {
                    return new OperandProperty(GetNestedName("BankName"));
                }
            }

            /// <summary>
            /// BankUpdatedBy and BankVerifiedBy return User.FieldsClass, like every other User
            /// reference here.
            /// </summary>
            public User.FieldsClass BankUpdatedBy
            {
                get
                {
                    return new User.FieldsClass(GetNestedName("BankUpdatedBy"));
                }
            }

            public OperandProperty BankUpdatedOn
            {
                get
                {
                    return new OperandProperty(GetNestedName("BankUpdatedOn"));
                }
            }

            public User.FieldsClass BankVerifiedBy
            {
                get
                {
                    return new User.FieldsClass(GetNestedName("BankVerifiedBy"));
                }
            }

            public OperandProperty BankVerifiedOn
            {
                get
                {
                    return new OperandProperty(GetNestedName("BankVerifiedOn"));
                }
            }

            public OperandProperty BankVerifiedComment
            {
                get
                {
                    return new OperandProperty(GetNestedName("BankVerifiedComment"));
                }
            }

            public OperandProperty BankVerified
            {
                get
                {
                    return new OperandProperty(GetNestedName("BankVerified"));
                }
            }

            /// <summary>
            /// A nested Dealer.FieldsClass, so a path can go from one dealer to the dealer it bills
            /// from.
            /// </summary>
            public Dealer.FieldsClass BillFromDealer
            {
                get
                {
                    return new Dealer.FieldsClass(GetNestedName("BillFromDealer"));
                }
            }

            public User.FieldsClass BusinessManager
            {
                get
                {
                    return new User.FieldsClass(GetNestedName("BusinessManager"));
                }
            }

            /// <summary>
            /// Returns DealerCategory.FieldsClass; OnGetPropertyError reads its PropertyName to
            /// match the Category rule.
            /// </summary>
            public DealerCategory.FieldsClass Category
            {
                get
                {
                    return new DealerCategory.FieldsClass(GetNestedName("Category"));
                }
            }

            public OperandProperty Code
            {
                get
                {
                    return new OperandProperty(GetNestedName("Code"));
                }
            }

            public OperandProperty Comments
            {
                get
                {
                    return new OperandProperty(GetNestedName("Comments"));
                }
            }

            public OperandProperty Contact1
            {
                get
                {
                    return new OperandProperty(GetNestedName("Contact1"));
                }
            }

            public OperandProperty Contact1AltPhone
            {
                get
                {
                    return new OperandProperty(GetNestedName("Contact1AltPhone"));
                }
            }

            public OperandProperty Contact1Email
            {
                get
                {
                    return new OperandProperty(GetNestedName("Contact1Email"));
                }
            }

            public OperandProperty Contact1Phone
            {
                get
                {
                    return new OperandProperty(GetNestedName("Contact1Phone"));
                }
            }

            public OperandProperty Contact1Position
            {
                get
                {
                    return new OperandProperty(GetNestedName("Contact1Position"));
                }
            }

            public OperandProperty Contact2
            {
                get
                {
                    return new OperandProperty(GetNestedName("Contact2"));
                }
            }

            public OperandProperty Contact2AltPhone
            {
                get
                {
                    return new OperandProperty(GetNestedName("Contact2AltPhone"));
                }
            }

            public OperandProperty Contact2Email
            {
                get
                {
                    return new OperandProperty(GetNestedName("Contact2Email"));
                }
            }

            public OperandProperty Contact2Phone
            {
                get
                {
                    return new OperandProperty(GetNestedName("Contact2Phone"));
                }
            }

            public OperandProperty Contact2Position
            {
                get
                {
                    return new OperandProperty(GetNestedName("Contact2Position"));
                }
            }

            public OperandProperty Contacts
            {
                get
                {
                    return new OperandProperty(GetNestedName("Contacts"));
                }
            }

            public OperandProperty DealerGroups
            {
                get
                {
                    return new OperandProperty(GetNestedName("DealerGroups"));
                }
            }

            public OperandProperty DisplayName
            {
                get
                {
                    return new OperandProperty(GetNestedName("DisplayName"));
                }
            }

            /// <summary>
            /// Geozone resolves through its alias to the stored field, and this operand exposes the
            /// geozone's members.
            /// </summary>
            public ElteraGeozone.FieldsClass Geozone
            {
                get
                {
                    return new ElteraGeozone.FieldsClass(GetNestedName("Geozone"));
                }
            }

            public OperandProperty GeozoneDisplay
            {
                get
                {
                    return new OperandProperty(GetNestedName("GeozoneDisplay"));
                }
            }

            public OperandProperty Inactive
            {
                get
                {
                    return new OperandProperty(GetNestedName("Inactive"));
                }
            }

            public OperandProperty IsChannelPartner
            {
                get
                {
                    return new OperandProperty(GetNestedName("IsChannelPartner"));
                }
            }

            public OperandProperty IsManagement
            {
                get
                {
                    return new OperandProperty(GetNestedName("IsManagement"));
                }
            }

            public OperandProperty Latitude
            {
                get
                {
                    return new OperandProperty(GetNestedName("Latitude"));
                }
            }

            public OperandProperty LegalName
            {
                get
                {
                    return new OperandProperty(GetNestedName("LegalName"));
                }
            }

            public OperandProperty Logo
            {
                get
                {
                    return new OperandProperty(GetNestedName("Logo"));
                }
            }

            public OperandProperty Longitude
            {
                get
                {
                    return new OperandProperty(GetNestedName("Longitude"));
                }
            }

            public OperandProperty NoRCTIGenerated
            {
                get
                {
                    return new OperandProperty(GetNestedName("NoRCTIGenerated"));
                }
            }

            public OperandProperty Notes
            {
                get
                {
                    return new OperandProperty(GetNestedName("Notes"));
                }
            }

            public OperandProperty OfficeEmail
            {
                get
                {
                    return new OperandProperty(GetNestedName("OfficeEmail"));
                }
            }

            public OperandProperty OfficeFax
            {
                get
                {
                    return new OperandProperty(GetNestedName("OfficeFax"));
                }
            }

            public OperandProperty OfficePhone
            {
                get
                {
                    return new OperandProperty(GetNestedName("OfficePhone"));
                }
            }

            public OperandProperty OnlineServicesCode
            {
                get
                {
                    return new OperandProperty(GetNestedName("OnlineServicesCode"));
                }
            }

            /// <summary>
            /// The reference that AccountManager wraps; both return User.FieldsClass.
            /// </summary>
            public User.FieldsClass PartnerSupportManager
            {
                get
                {
                    return new User.FieldsClass(GetNestedName("PartnerSupportManager"));
                }
            }

            public OperandProperty PartnerSupportManagerFullname
            {
                get
                {
                    return new OperandProperty(GetNestedName("PartnerSupportManagerFullname"));
                }
            }

            public OperandProperty CommissionPaymentStatus
            {
                get
                {
                    return new OperandProperty(GetNestedName("CommissionPaymentStatus"));
                }
            }

            public OperandProperty PostalAddress
            {
                get
                {
                    return new OperandProperty(GetNestedName("PostalAddress"));
                }
            }

            public OperandProperty PostalAddress1
            {
                get
                {
                    return new OperandProperty(GetNestedName("PostalAddress1"));
                }
            }

            public OperandProperty PostalAddress2
            {
                get
                {
                    return new OperandProperty(GetNestedName("PostalAddress2"));
                }
            }

            public OperandProperty PostalPostCode
            {
                get
                {
                    return new OperandProperty(GetNestedName("PostalPostCode"));
                }
            }

            public OperandProperty PostalState
            {
                get
                {
                    return new OperandProperty(GetNestedName("PostalState"));
                }
            }

            public OperandProperty PostalSuburb
            {
                get
                {
                    return new OperandProperty(GetNestedName("PostalSuburb"));
                }
            }

            public OperandProperty PostCode
            {
                get
                {
                    return new OperandProperty(GetNestedName("PostCode"));
                }
            }

            public OperandProperty PremiseCode
            {
                get
                {
                    return new OperandProperty(GetNestedName("PremiseCode"));
                }
            }

            public User.FieldsClass PrimaryAccountsOfficer
            {
                get
                {
                    return new User.FieldsClass(GetNestedName("PrimaryAccountsOfficer"));
                }
            }

            public User.FieldsClass PrimaryDealerPrincipal
            {
                get
                {
                    return new User.FieldsClass(GetNestedName("PrimaryDealerPrincipal"));
                }
            }

            public User.FieldsClass PrimarySalesCoordinator
            {
                get
                {
                    return new User.FieldsClass(GetNestedName("PrimarySalesCoordinator"));
                }
            }

            public OperandProperty PurchasingAltPhone
            {
                get
                {
                    return new OperandProperty(GetNestedName("PurchasingAltPhone"));
                }
            }

            public OperandProperty PurchasingContact
            {
                get
                {
                    return new OperandProperty(GetNestedName("PurchasingContact"));
                }
            }

            public OperandProperty PurchasingEmail
            {
                get
                {
                    return new OperandProperty(GetNestedName("PurchasingEmail"));
                }
            }

            public OperandProperty PurchasingFax
            {
                get
                {
                    return new OperandProperty(GetNestedName("PurchasingFax"));
                }
            }

            public OperandProperty PurchasingPhone
            {
                get
                {
                    return new OperandProperty(GetNestedName("PurchasingPhone"));
                }
            }

            public OperandProperty PurchasingPosition
            {
                get
                {
                    return new OperandProperty(GetNestedName("PurchasingPosition"));
                }
            }

            /// <summary>
            /// ReportingGroup returns DealerGroup.FieldsClass, unlike the DealerGroups collection,
            /// which returns a plain operand.
            /// </summary>
            public DealerGroup.FieldsClass ReportingGroup
            {
                get
                {
                    return new DealerGroup.FieldsClass(GetNestedName("ReportingGroup"));
                }
            }

            public User.FieldsClass SaleSolutionManager
            {
                get
                {
                    return new User.FieldsClass(GetNestedName("SaleSolutionManager"));
                }
            }

            public OperandProperty State
            {
                get
                {
                    return new OperandProperty(GetNestedName("State"));
                }
            }

            /// <summary>
            /// Returns DealerStatus.FieldsClass; OnGetPropertyError and the Status setter use its
            /// PropertyName.
            /// </summary>
            public DealerStatus.FieldsClass Status
            {
                get
                {
                    return new DealerStatus.FieldsClass(GetNestedName("Status"));
                }
            }

            public OperandProperty StoreAltPhone
            {
                get
                {
                    return new OperandProperty(GetNestedName("StoreAltPhone"));
                }
            }

            public OperandProperty StoreContact
            {
                get
                {
                    return new OperandProperty(GetNestedName("StoreContact"));
                }
            }

            public OperandProperty StoreEmail
            {
                get
                {
                    return new OperandProperty(GetNestedName("StoreEmail"));
                }
            }

            public OperandProperty StoreFax
            {
                get
                {
                    return new OperandProperty(GetNestedName("StoreFax"));
                }
            }

            public OperandProperty StorePhone
            {
                get
                {
                    return new OperandProperty(GetNestedName("StorePhone"));
                }
            }

            public OperandProperty StorePosition
            {
                get
                {
                    return new OperandProperty(GetNestedName("StorePosition"));
                }
            }

            public OperandProperty Suburb
            {
                get
                {
                    return new OperandProperty(GetNestedName("Suburb"));
                }
            }

            public OperandProperty Tasks
            {
                get
                {
                    return new OperandProperty(GetNestedName("Tasks"));
                }
            }

            public OperandProperty TBSDealerCode
            {
                get
                {
                    return new OperandProperty(GetNestedName("TBSDealerCode"));
                }
            }

            public OperandProperty TBSPTCode
            {
                get
                {
                    return new OperandProperty(GetNestedName("TBSPTCode"));
                }
            }

            /// <summary>
            /// TechnicalManager is one of the User references exposed as User.FieldsClass.
            /// </summary>
            public User.FieldsClass TechnicalManager
            {
                get
                {
                    return new User.FieldsClass(GetNestedName("TechnicalManager"));
                }
            }

            public OperandProperty TPSACode
            {
                get
                {
                    return new OperandProperty(GetNestedName("TPSACode"));
                }
            }

            public OperandProperty TradingName
            {
                get
                {
                    return new OperandProperty(GetNestedName("TradingName"));
                }
            }

            public OperandProperty Users
            {
                get
                {
                    return new OperandProperty(GetNestedName("Users"));
                }
            }

            public OperandProperty Vendors
            {
                get
                {
                    return new OperandProperty(GetNestedName("Vendors"));
                }
            }

            public OperandProperty VisibleToUsers
            {
                get
                {
                    return new OperandProperty(GetNestedName("VisibleToUsers"));
                }
            }

            public OperandProperty WeatherCode
            {
                get
                {
                    return new OperandProperty(GetNestedName("WeatherCode"));
                }
            }

            public OperandProperty WebEnabled
            {
                get
                {
                    return new OperandProperty(GetNestedName("WebEnabled"));
                }
            }

            public OperandProperty ElteraTDAStatus
            {
                get
                {
                    return new OperandProperty(GetNestedName("ElteraTDAStatus"));
                }
            }

            public OperandProperty ElteraTDAExpiry
            {
                get
                {
                    return new OperandProperty(GetNestedName("ElteraTDAExpiry"));
                }
            }

            public OperandProperty ElteraTNDAStatus
            {
                get
                {
                    return new OperandProperty(GetNestedName("ElteraTNDAStatus"));
                }
            }

            public OperandProperty ElteraTNDAExpiry
            {
                get
                {
                    return new OperandProperty(GetNestedName("ElteraTNDAExpiry"));
                }
            }

            public OperandProperty ElteraTPSAStatus
            {
                get
                {
                    return new OperandProperty(GetNestedName("ElteraTPSAStatus"));
                }
            }

            public OperandProperty ElteraTPSAExpiry
            {
                get
                {
                    return new OperandProperty(GetNestedName("ElteraTPSAExpiry"));
                }
            }

            public OperandProperty ElteraTPSNAStatus
            {
                get
                {
                    return new OperandProperty(GetNestedName("ElteraTPSNAStatus"));
                }
            }

            /// <summary>
            /// LastHealthCheck and LastHealthCheckResult refer to the public alias properties,
            /// while fLastHealthCheck and fLastHealthCheckResult above refer to the stored fields.
            /// </summary>
            public OperandProperty LastHealthCheck
            {
                get
                {
                    return new OperandProperty(GetNestedName("LastHealthCheck"));
                }
            }

            public OperandProperty LastHealthCheckResult
            {
                get
                {
                    return new OperandProperty(GetNestedName("LastHealthCheckResult"));
                }
            }

            public OperandProperty ElteraTPSNAExpiry
            {
                get
                {
                    return new OperandProperty(GetNestedName("ElteraTPSNAExpiry"));
                }
            }

            public OperandProperty ReferralPartnerStatus
            {
                get
                {
                    return new OperandProperty(GetNestedName("ReferralPartnerStatus"));
                }
            }

            public OperandProperty VendorStatus
            {
                get
                {
                    return new OperandProperty(GetNestedName("VendorStatus"));
                }
            }

            public OperandProperty P2PStatus
            {
                get
                {
                    return new OperandProperty(GetNestedName("P2PStatus"));
                }
            }

            /// <summary>
            /// Returns DealerP2PTerms.FieldsClass, so criteria can reach the terms' members.
            /// </summary>
            public DealerP2PTerms.FieldsClass P2PTermsAgreed
            {
                get
                {
                    return new DealerP2PTerms.FieldsClass(GetNestedName("P2PTermsAgreed"));
                }
            }

            public OperandProperty P2PSignedOn
            {
                get
                {
                    return new OperandProperty(GetNestedName("P2PSignedOn"));
                }
            }

            public User.FieldsClass P2PSignedBy
            {
                get
                {
                    return new User.FieldsClass(GetNestedName("P2PSignedBy"));
                }
            }

            public OperandProperty P2PExperience
            {
                get
                {
                    return new OperandProperty(GetNestedName("P2PExperience"));
                }
            }

            public OperandProperty P2PStatusComment
            {
                get
                {
                    return new OperandProperty(GetNestedName("P2PStatusComment"));
                }
            }

            /// <summary>
            /// AddressDetail is exposed as a plain operand, although the property returns the
            /// dealer itself.
            /// </summary>
            public OperandProperty AddressDetail
            {
                get
                {
                    return new OperandProperty(GetNestedName("AddressDetail"));
                }
            }

            public OperandProperty AddressGeocoded
            {
                get
                {
                    return new OperandProperty(GetNestedName("AddressGeocoded"));
                }
            }
        }
        #endregion
    }
}
