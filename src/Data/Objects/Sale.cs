/*
 * Defines the persistent sale record that XPO maps to the tblSale table, together with its dealer
 * assignments, vendor services, materials, payments and commission totals. Collection-changed
 * handlers wired in the constructor recompute dealer percentages and raise change notifications
 * for the computed totals whenever items are added or removed. Most computed properties come in
 * pairs: a PersistentAlias expression that the data layer evaluates in queries, and an in-memory
 * getter that sums the loaded collections. Property setters cascade defaults (finance to category
 * to bill-to client, status to readiness stamps and dates) only once IsReady() is true. IsReadOnly
 * and OnGetPropertyError consult SecuritySystem and the current session user to gate editing and
 * to validate status and category choices, and a cached XPView tracks which users watch the sale.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.XtraEditors.DXErrorProvider;
using Expand.Attributes.Data;
using Expand.Core;
using Expand.Extensions;
using Expand.Mapping;
using Expand.Security;
using DataExtensions = Expand.Extensions.DataExtensions;

namespace Expand.Data.Objects
{
    /// <summary>
    /// Persistent business object for one sale. DefaultProperty names ID as the display property,
    /// and ActiveFlagField points at the Archived property below, so renaming Archived must be
    /// mirrored in that attribute string. The attachment type given here matches the value
    /// GetAttachmentType returns.
    /// </summary>
    [DefaultProperty("ID")]
    [Persistent("tblSale")]
    [ActiveFlagField("Archived")]
    [AttachmentSupported(AttachmentType.Sale)]
    public class Sale : BaseObject, IActivitiesObject, IDataObject, IDealerLinkObject, IAddressObject, IExpandMapItem
    {
        #region Constructors

        /// <summary>
        /// Subscribes to the change events of four collections, so adding or removing materials,
        /// vendor services or dealer assignments immediately refreshes the dependent totals and
        /// percentages. The handlers are attached per instance, so every Sale built through this
        /// constructor carries them; the finalizer detaches the material and call plan handlers.
        /// </summary>
        public Sale(UnitOfWork Session) : base(Session)
        {
            Materials.CollectionChanged += MaterialsChanged;
            Callplans.CollectionChanged += CarrierContractsChanged;
            VendorServices.CollectionChanged += VendorServicesChanged;
            DealerAssignments.CollectionChanged += DealerAssignmentsChanged;
        }

        #endregion

        #region Public Methods


        /// <summary>
        /// Records the given user as watching this sale by creating a WatchingSale activity. The
        /// cached watcher view is loaded first, so GetUserWatchingID scans the same cached rows
        /// instead of running a second query. If the user already has an activity in that cache,
        /// the call returns without change, so repeated calls do not create a second record.
        /// </summary>
        public async Task AddUserWatching(int UserId)
        {
            var view = await GetUsersWatching(false);
            if (await GetUserWatchingID(UserId) != -1)
                return;

            // The activity is created in the view's own session, not in this sale's Session. The
            // cast requires that session to be a UnitOfWork at runtime, or an InvalidCastException
            // is thrown. The activity is saved before the cache reset below disposes that session.
            new UserActivity((UnitOfWork) view.Session)
            {
                ActivityType = "WatchingSale",
                Sale = this,
                ActivityNote = ToString(),
            }.Save(saveToDb: true);

            // Dropping the cached view, and its session with it, makes the next GetUsersWatching
            // call query again and include the activity just saved.
            ResetUsersWatchingCache();
        }
        /// <summary>
        /// Sets defaults on a newly created sale: the default status and payment status taken from
        /// ISession (both stay null when ISession is null) and a SaleDate of now. Because Status is
        /// assigned here, its setter's side effects run only if IsReady() already returns true at
        /// this point. Likewise, the SaleDate setter stores into SoldDate only under IsReady().
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            Status = ISession?.GetDefault<SaleStatus>();
            StatusPayment = ISession?.GetDefault<SalePaymentStatus>();
            SaleDate = DateTime.Now;
        }

        /// <summary>
        /// Shortcut that gives the dealer a full share (1, the same value
        /// UpdateDealerAssignmentPercent gives a sole assignment) with no specific vendor services.
        /// </summary>
        public SaleDealerAssignment AssignDealer(Dealer dealer, User SalePerson) => AssignDealer(dealer, SalePerson, 1);
        /// <summary>
        /// Returns the existing assignment for the same dealer and sale person pair, or creates
        /// one. An existing match is returned as is: Percent and SpecificVendorServices are not
        /// applied to it. A null dealer returns null without touching any collection. The lookup
        /// matches on salePerson as well, so one dealer can hold several assignments, one per sale
        /// person.
        /// </summary>
        public SaleDealerAssignment AssignDealer(Dealer dealer, User salePerson, decimal Percent,
            params VendorService[] SpecificVendorServices)
        {
            if (dealer == null) return null;
            var assignment = DealerAssignments.Where(a => a.Dealer == dealer & a.SalePerson == salePerson)
                .FirstOrDefault();
            if (assignment == null)
            {
                assignment = new SaleDealerAssignment(Session)
                {
                    Dealer = dealer,
                    SalePerson = salePerson,
                    AssignmentPercent = Percent
                };
                // The params array is null when a caller explicitly passes null, hence the
                // null-conditional length check before the loop.
                if (SpecificVendorServices?.Length > 0)
                    foreach (VendorService vendorService in SpecificVendorServices)
                        assignment.SpecificVendorServices.Add(vendorService);
                // Adding raises AfterAdd, so UpdateDealerAssignmentPercent runs now. If this is
                // the only assignment, it is set to 1 and flagged primary, referral and
                // authorised; otherwise its requested percent may be clamped against the others.
                DealerAssignments.Add(assignment);

                // A reporting assignment for the dealer's sale solution manager is created only
                // when the sale has no reporting assignments yet. Later dealers therefore never
                // add a second one, and an existing reporting assignment is left alone. Percent 1
                // gives that manager the full share.
                if (dealer.SaleSolutionManager != null && ReportingAssignments.Count == 0)
                {
                    var salesReporting = new SaleReportingAssignment(Session)
                    {
                        AssignedTo = dealer.SaleSolutionManager,
                        Percent = 1,
                        Comment = "Automatically assigned from Dealer Sale Solution Manager"
                    };
                    ReportingAssignments.Add(salesReporting);
                }
            }

            return assignment;
        }


        /// <summary>
        /// Backing field for Archived, the property named by the class-level ActiveFlagField
        /// attribute.
        /// </summary>
        private bool fArchived;

        public bool Archived
        {
            get => fArchived;
            set => SetPropertyValue(nameof(Archived), ref fArchived, value);
        }

        /// <summary>
        /// One-to-many link to task processes; the association name must match the one declared on
        /// the TaskProcess side.
        /// </summary>
        [Association("Sale-TaskProcesses")]
        public XPCollection<TaskProcess> TaskProcesses => GetCollection<TaskProcess>();

        /// <summary>
        /// Creates a view activity for this sale through UserActivity.CreateViewActivity. When
        /// CommitChanges is true, the whole Session is committed, so any other pending edits in
        /// that unit of work are saved along with the activity. Pass false to leave committing to
        /// the caller.
        /// </summary>
        public UserActivity CreateUserViewActivity(User user, bool CommitChanges = true)
        {
            var activity = UserActivity.CreateViewActivity(this);
            if (CommitChanges)
                Session.CommitChanges();
            return activity;
        }

        public override AttachmentType GetAttachmentType()
        {
            return AttachmentType.Sale;
        }

        /// <summary>
        /// Finds the first assignment for the dealer regardless of sale person, or returns null
        /// when there is none or when dealer is null. The dealer must come from this sale's
        /// Session: an object from another session is a different instance, so the comparison below
        /// would not match it, and the method throws instead of quietly returning null.
        /// </summary>
        public SaleDealerAssignment GetDealerAssignment(Dealer dealer)
        {
            if (dealer == null)
                return null;
            if (dealer.Session != Session)
                throw new InvalidOperationException("GetDealerAssignment, Sessions between objects are Not the same");
            return DealerAssignments.Where(a =>
                a.Dealer == dealer).FirstOrDefault();
        }

        /// <summary>
        /// Returns the view of WatchingSale activities for this sale, built once and cached in
        /// fUsersWatching. A cached view comes back as an already completed task; otherwise the
        /// query runs on a thread-pool thread through Task.Run. Passing ResetCache true disposes
        /// the previous view first, which forces a fresh query.
        /// </summary>
        public Task<XPView> GetUsersWatching(bool ResetCache = false)
        {
            if (ResetCache)
                ResetUsersWatchingCache();
            if (fUsersWatching != null)
                return Task.FromResult(fUsersWatching);

            return Task.Run(() =>
            {
                var view = UserActivity.GetBaseView();
                // Adds the sale's ID column to the view's property list, alongside the columns the
                // base view defines.
                view.AddProperty(UserActivity.Fields.Sale.ID);
                // The criteria combine the base view's filter with the activity type and this
                // sale's ID. A sale that IsNew has no stored ID yet, so -1 stands in for it in the
                // comparison.
                view.Criteria = view.Criteria.AddWith(UserActivity.Fields.ActivityType == "WatchingSale" &
                                                      UserActivity.Fields.Sale.ID == (IsNew ? -1 : ID));
                // Reading Count makes the view fetch its rows here on the worker thread, rather
                // than when the caller first enumerates them.
                var count = view.Count;

                // The loaded view is kept for later calls until ResetUsersWatchingCache disposes
                // it.
                fUsersWatching = view;
                return view;
            });
        }

        /// <summary>
        /// Scans the watcher view for a row created by UserId and returns that row's activity ID,
        /// or -1 when none matches. Both columns are unboxed with (int), so they must hold int
        /// values. The scan uses the cached view, so a watcher added through another session is not
        /// seen until the cache is reset.
        /// </summary>
        public async Task<int> GetUserWatchingID(int UserId)
        {
            foreach (ViewRecord record in await GetUsersWatching())
            {
                if ((int) record[UserActivity.Fields.CreatedBy.ID] == UserId)
                    return (int) record[UserActivity.Fields.ID];
            }

            return -1;
        }

        /// <summary>
        /// Advances the vendor service revision once per cycle. Example: if the superseded services
        /// carry SaleRevision 1 and 2 and nothing is cached, VendorServiceSaleRevision computes 3;
        /// the superseded revision becomes 3 and the current revision 4. Further calls do nothing
        /// until ResetVendorServiceSaleRevision clears the flag, so several callers in one cycle
        /// cannot advance it twice.
        /// </summary>
        public void IncrementVendorServiceSaleRevision()
        {
            if (fIncrementVendorServiceSaleRevisionPerformed)
                return;
            fVendorServiceSupercededSaleRevision = VendorServiceSaleRevision;
            fVendorServiceSaleRevision = VendorServiceSaleRevision + 1;
            fIncrementVendorServiceSaleRevisionPerformed = true;
        }

        /// <summary>
        /// Decides whether the current session user may edit this sale. Unless the base class
        /// already reports read-only, a super user or a new sale is always editable. Otherwise
        /// three checks must all pass: an edit right (allow_edit), an editable status and an
        /// editable category. Example: the primary assignment's sale person, whose role cannot edit
        /// the current status, still gets read-only.
        /// </summary>
        public override bool
            IsReadOnly()
        {
            if (base.IsReadOnly() == true) return true;
            var readOnly = true;
            var allow_edit = false;
            var ok_status = false;
            var ok_category = false;

            // Three direct ownership tests: the sale person of the primary assignment, the account
            // manager of the primary dealer, and the sale's own DealerManager. A missing link
            // anywhere in a chain yields null instead of throwing.
            var primarySales = PrimaryDealerAssignment?.SalePerson?.ID == ISession.UserId;
            var dealerManager = Dealer?.AccountManager?.ID == ISession.UserId;
            bool dealerManagerAllowed = DealerManager?.ID == ISession.UserId;

            var is_read_write_sales_person = false;
            // Security info for the session user; its DealerId and DealerGroupDealerIds drive the
            // dealer-based branches below.
            var user = SecuritySystem.GetInfo(ISession.UserId);

            // Only the first matching branch of this chain applies. It grants write access to a
            // user from the primary dealer who holds the sale ModifyAll right. Next, it grants
            // access to a user whose dealer has an edit-enabled assignment on which the user has
            // ModifyAll or is the sale person. Finally, it decides by the sale filter value read
            // from SecuritySystem.
            if (PrimaryDealerAssignment?.Dealer?.ID == user.DealerId &&
                    SecuritySystem.Structure.Sale.ModifyAll.Allowed(ISession.UserId))
                is_read_write_sales_person = true;
            else if (DealerAssignments.Any(a => a.Dealer.ID == user.DealerId && a.EnableEdit
                                                                             && (SecuritySystem.Structure.Sale
                                                                                     .ModifyAll.Allowed(ISession?.UserId) ||
                                                                                 a.SalePerson?.ID == ISession.UserId)
                         )) is_read_write_sales_person = true;
            else if (SecuritySystem.Structure.Sale.Filter.Value(ISession.UserId) == 5) allow_edit = true; // Grand parent
            else if (
                SecuritySystem.Structure.Sale.Filter.Value(ISession.UserId) > 3 && PrimaryDealerAssignment?.Dealer != null &&
                user.DealerGroupDealerIds
                    .Contains(PrimaryDealerAssignment.Dealer.ID))
                allow_edit = true; //Any in the dealer group

            // Any one of the four relationship flags is enough for allow_edit; the | operators
            // evaluate every operand, which here only reads values already computed.
            if (primarySales | dealerManager | dealerManagerAllowed | is_read_write_sales_person) allow_edit = true;

            // A sale with no status, or no category, leaves the matching flag false, so such an
            // existing sale is read-only for everyone except super users.
            if (Status != null &&
                SecuritySystem.HasAccess<SaleStatus>(user, UserRoleObjectAccess.VisibilityEnum.Editable, Status.ID))
                ok_status = true;

            if (Category != null && SecuritySystem.HasAccess<SaleCategory>(user, UserRoleObjectAccess.VisibilityEnum
                    .Editable,
                Category.ID)) ok_category = true;

            // Order matters: the super user and new-sale checks come before the three-way test. A
            // new sale is therefore writable even before it has a status, a category or any edit
            // right.
            if (user.IsSuperUser)
                readOnly = false;
            else if (IsNew)
                readOnly = false; //Enable write when its new 
            else if (ok_status & ok_category & allow_edit) readOnly = false;

            return readOnly;
        }

        /// <summary>
        /// True when GetUserWatchingID finds a row in the cached view, so the answer reflects the
        /// cache rather than a fresh query.
        /// </summary>
        public async Task<bool> IsUserWatching(int UserId)
        {
            return await GetUserWatchingID(UserId) != -1;
        }

        /// <summary>
        /// Supplies the validation error for one property at a time. The name is lowercased before
        /// the !key and ! suffixes are removed, so a mixed-case suffix is stripped too; for
        /// example, Category!Key becomes category. Each branch sets ErrorText with ErrorType
        /// Critical only when a rule fails, and otherwise leaves info untouched.
        /// </summary>
        public override void OnGetPropertyError(string propertyName, ErrorInfo info)
        {
            propertyName = propertyName.ToLower().Replace("!key", string.Empty).Replace("!", string.Empty);
            // The security info is looked up on every call, including calls for properties that no
            // branch checks.
            var user = SecuritySystem.GetInfo(ISession.UserId);
            if (Fields.Category.Is(propertyName))
            {
                if (Category == null)
                {
                    info.ErrorText = "Sale category must be entered";
                    info.ErrorType = ErrorType.Critical;
                }
                else if (ChangedMembers.FirstOrDefault(item => (item.Name ?? "") ==
                                                               (Fields.Category.PropertyName ?? "")) !=
                         null) //Only Then the category Is assigned.
                {
                    // This check is reached only when Category is among ChangedMembers, that is,
                    // when it was assigned in this session (names are compared with null treated
                    // as empty). A restricted category already stored on the sale is not reported
                    // again. Assigning requires ReadOnlyButAssignable access, a different level
                    // from the Editable access that IsReadOnly checks.
                    if (!SecuritySystem.HasAccess<SaleCategory>(user, UserRoleObjectAccess.VisibilityEnum
                        .ReadOnlyButAssignable, Category.ID))
                    {
                        var category_error = "Sale category Is restricted, permission denied To assign this category";
                        info.ErrorText = category_error;
                        info.ErrorType = ErrorType.Critical;
                    }
                }
            }
            else if (Fields.Status.Is(propertyName))
            {
                if (Status == null)
                {
                    info.ErrorText = "Sale status must be entered";
                    info.ErrorType = ErrorType.Critical;
                }
                else if (ChangedMembers.FirstOrDefault(item => (item.Name ?? "") ==
                                                               (Fields.Status.PropertyName ?? "")) !=
                         null) //Only Then the status Is assigned.
                {
                    // As for Category, these checks run only when Status was assigned in this
                    // session, and only the first failure is reported: restriction, then
                    // completion, then approval. Example: a permitted status that requires both
                    // states, set on an uncompleted, unapproved sale, shows only the completed
                    // message.
                    if (!SecuritySystem.HasAccess<SaleStatus>(user, UserRoleObjectAccess.VisibilityEnum
                        .ReadOnlyButAssignable, Status.ID))
                    {
                        var status_error = "Sale status Is restricted, permission denied To assign this status";
                        info.ErrorText = status_error;
                        info.ErrorType = ErrorType.Critical;
                    }
                    else if (Status.RequiresCompletedState && IsCompleted != true)
                    {
                        var error = "Sale status requires this sale To be completed first";
                        info.ErrorText = error;
                        info.ErrorType = ErrorType.Critical;
                    }
                    else if (Status.RequiresApprovedState && IsApproved != true)
                    {
                        var error = "Sale status requires the this sale To be approved first";
                        info.ErrorText = error;
                        info.ErrorType = ErrorType.Critical;
                    }
                }
            }
            else if (Fields.Client.Is(propertyName))
            {
                if (Client == null)
                {
                    info.ErrorType = ErrorType.Critical;
                    info.ErrorText = "Client is not entered";
                }
            }
            else if (Fields.SaleDate.Is(propertyName))
            {
                // SaleDate returns DateTime.MinValue only when Status is set, is neither a lead
                // nor an active quote, and SoldDate still holds its default, because otherwise the
                // getter returns today's date.
                if (SaleDate == DateTime.MinValue)
                {
                    info.ErrorType = ErrorType.Critical;
                    info.ErrorText = "Sale date must be entered";
                }
                else if (Fields.SaleDate.Is(propertyName))
                {
                    if (Status != null)
                    {
                        // Rejects a future date for sold, dry or lost statuses, with one day of
                        // slack. Compared with now, a SaleDate 1.5 days ahead gives TotalDays 1.5
                        // and fails, while a date less than a full day ahead passes. The & and |
                        // operators evaluate every operand, which here only reads status flags.
                        if (SaleDate.Subtract(DateTime.Now).TotalDays > 1 &
                            (Status.IsSold | Status.IsDry | Status.IsLost))
                        {
                            info.ErrorType = ErrorType.Critical;
                            // The label takes the first matching flag in the order Sold, Dry,
                            // Lost; the enclosing test already requires one of the three.
                            info.ErrorText =
                                $"Current status is {Status.Title} which is a {(Status.IsSold ? "Sold" : Status.IsDry ? "Dry" : Status.IsLost ? "Lost" : "Unknown")} status, Date cannot be set for the future";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the user's WatchingSale activity if one exists. The activity is loaded by key in
        /// the view's own session and deleted there. The cache reset that follows disposes the view
        /// and that session, so the next lookup queries again.
        /// </summary>
        public async Task RemoveUserWatching(int UserId)
        {
            var view = await GetUsersWatching(false);
            int UserWatchingID = await GetUserWatchingID(UserId);
            if (UserWatchingID == -1)
                return;
            var activity = view.Session.GetObjectByKey<UserActivity>(UserWatchingID);
            activity.Delete(true);
            ResetUsersWatchingCache();
        }

        /// <summary>
        /// Disposes the cached watcher view and then the session it was built on. The session is
        /// captured first because the field is cleared before the session is disposed. Afterwards,
        /// objects obtained from that session, such as activities created by AddUserWatching,
        /// belong to a disposed session. Does nothing when nothing is cached.
        /// </summary>
        public void ResetUsersWatchingCache()
        {
            if (fUsersWatching == null)
                return;
            var uow = fUsersWatching.Session;
            fUsersWatching.Dispose();
            fUsersWatching = null;
            uow.Dispose();
        }

        /// <summary>
        /// Undoes the one-shot state of IncrementVendorServiceSaleRevision. The flag is cleared and
        /// both revisions return to the -1 sentinel, so the next read of VendorServiceSaleRevision
        /// recomputes from the superseded vendor services. Does nothing if no increment has
        /// happened since the last reset.
        /// </summary>
        public void ResetVendorServiceSaleRevision()
        {
            if (!fIncrementVendorServiceSaleRevisionPerformed)
                return;
            fIncrementVendorServiceSaleRevisionPerformed = false;
            fVendorServiceSaleRevision = -1;
            fVendorServiceSupercededSaleRevision = -1;
        }

        /// <summary>
        /// Stamps or clears approval. A non-null user sets ApprovedOn from
        /// CommonModule.GetCurrentDate and ApprovedBy to the user as returned by
        /// FromSession(Session); null clears both. IsApproved has no setter and derives from
        /// ApprovedBy, so its change is raised explicitly for bound views.
        /// </summary>
        public void SetApproved(User CurrentUser)
        {
            if (CurrentUser != null)
            {
                ApprovedOn = CommonModule.GetCurrentDate();
                ApprovedBy = CurrentUser.FromSession(Session);
            }
            else
            {
                ApprovedOn = null;
                ApprovedBy = null;
            }

            OnChanged(Fields.IsApproved);
        }

        /// <summary>
        /// Same pattern as SetApproved for the completion pair, raising IsCompleted by a name
        /// string rather than through Fields.
        /// </summary>
        public void SetCompleted(User CurrentUser)
        {
            if (CurrentUser != null)
            {
                CompletedOn = CommonModule.GetCurrentDate();
                CompletedBy = CurrentUser.FromSession(Session);
            }
            else
            {
                CompletedBy = null;
                CompletedOn = null;
            }

            OnChanged("IsCompleted");
        }

        /// <summary>
        /// Same pattern for invoicing; IsInvoiced derives from InvoicedBy, so its change is raised
        /// here.
        /// </summary>
        public void SetInvoiced(User CurrentUser)
        {
            if (CurrentUser != null)
            {
                InvoicedOn = CommonModule.GetCurrentDate();
                InvoicedBy = CurrentUser.FromSession(Session);
            }
            else
            {
                InvoicedOn = null;
                InvoicedBy = null;
            }

            OnChanged("IsInvoiced");
        }

        /// <summary>
        /// DisplayName is also what AddUserWatching stores as the activity note.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }


        /// <summary>
        /// Raises change notifications for commission and payment totals so bound views re-read
        /// them; no value is stored. Reporting assignments are refreshed only when their collection
        /// is already loaded, so this call never loads them. Runs whenever vendor services are
        /// added or removed.
        /// </summary>
        public void UpdateCommissionAmounts()
        {
            OnChanged("TotalRetainedEarningsPaymentsToDate");
            OnChanged("TotalRetainedEarningsSubmitted");

            OnChanged("TotalSaleCommissionsSubmitted");
            OnChanged("TotalDealerPayments");
            OnChanged("TotalDealerPaymentsHeld");

            OnChanged("TotalSupplierCommissionsWithheld");
            OnChanged("TotalSupplierCommissionsSubmitted");
            OnChanged("TotalSupplierCommissionsReceived");

            if (ReportingAssignments.IsLoaded)
                foreach (var reporting in ReportingAssignments)
                    reporting.RefreshAmounts();
        }

        /// <summary>
        /// Normalises dealer shares to fractions of 1. A single assignment gets 1 plus the primary,
        /// referral and authorised flags. With several, shares are clamped to 0..1 and handed out,
        /// most recent LastModifiedOn first, until 1 is used up. Example: 0.6, 0.5, 1.2 in that
        /// order become 0.6, then 0.4 (all that is left), then 1.2 clamped to 1 and then to 0.
        /// </summary>
        public void UpdateDealerAssignmentPercent()
        {
            // Re-entry guard: a call that arrives while an update is in progress returns
            // immediately instead of recursing. The finally block clears the flag even when an
            // exception escapes.
            if (fUpdatingDealerAssignmentPercent)
                return;
            fUpdatingDealerAssignmentPercent = true;
            try
            {
                // An empty collection falls into the else branch, where the loop does nothing;
                // vendor service commissions are still recalculated.
                if (DealerAssignments.Count == 1)
                {
                    DealerAssignments[0].AssignmentPercent = 1;
                    DealerAssignments[0].IsPrimary = true;
                    DealerAssignments[0].IsReferral = true;
                    DealerAssignments[0].IsAuthorised = true;
                }
                else
                {
                    var available = 1m;
                    // ToList takes a snapshot before ordering, so assigning AssignmentPercent
                    // inside the loop works on a fixed list. The most recently modified assignment
                    // keeps its share in full, and older ones absorb any shortfall.
                    foreach (var assignment in DealerAssignments.ToList().OrderByDescending(d => d.LastModifiedOn))
                    {
                        var newPercent = assignment.AssignmentPercent;
                        if (newPercent > 1)
                            newPercent = 1;
                        else if (newPercent < 0)
                            newPercent = 0;
                        if (newPercent > available)
                            newPercent = available;
                        assignment.AssignmentPercent = newPercent;
                        // available is reduced by the clamped share just stored, which is never
                        // more than available, so it never drops below 0.
                        available -= assignment.AssignmentPercent;
                    }
                }

                // Runs after every percent change, so vendor service commissions reflect the new
                // dealer shares.
                foreach (var service in VendorServices)
                    service.UpdateCommissions();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                fUpdatingDealerAssignmentPercent = false;
            }
        }


        /// <summary>
        /// Raises the change for InstallJobID, whose text depends on the install job's state; the
        /// InstallJob setter calls this on every assignment.
        /// </summary>
        public void UpdateInstallJobId()
        {
            OnChanged(Fields.InstallJobID);
        }


        #endregion

        #region Casual Actions

        /// <summary>
        /// Finalizer, run by the garbage collector, that detaches the material and call plan
        /// handlers attached in the constructor.
        /// </summary>
        ~Sale()
        {
            Materials.CollectionChanged -= MaterialsChanged;
            Callplans.CollectionChanged -= CarrierContractsChanged;
        }

        /// <summary>
        /// Runs when the sale is being deleted. The install job is deleted too, the primary
        /// assignment link is cleared, every vendor service is deleted, and each dealer assignment
        /// is detached by nulling its Sale rather than being deleted. ToList snapshots are taken
        /// because deleting or detaching items can change the collections being iterated.
        /// </summary>
        protected override void OnDeleting()
        {
            base.OnDeleting();
            if (InstallJob != null) InstallJob.Delete();
            PrimaryDealerAssignment = null;
            foreach (var vendorService in VendorServices.ToList())
                vendorService.Delete();
            foreach (var dealerAssignment in DealerAssignments.ToList())
                dealerAssignment.Sale = null;
        }

        protected override void OnSaved()
        {
            base.OnSaved();
        }

        /// <summary>
        /// Writes the persisted fLastStatusChange through SetPropertyValue, so change tracking sees
        /// it. LastStatusChange itself is read-only; this virtual method, called by the Status
        /// setter, changes it and can be overridden.
        /// </summary>
        protected virtual void SetLastStatusChange(DateTime? Value)
        {
            SetPropertyValue(Fields.LastStatusChange.PropertyName, ref fLastStatusChange, Value);
        }

        #endregion

        #region Used Events Subroutines - Common (Common between Sale Client and CMS)

        private void CarrierContractsChanged(object sender, XPCollectionChangedEventArgs e)
        {
            bool CarrierContractCollectionChanged = e.CollectionChangedType == XPCollectionChangedType.AfterAdd |
                                                    e.CollectionChangedType == XPCollectionChangedType.AfterRemove;
        }

        /// <summary>
        /// Only additions and removals trigger a recalculation of dealer percentages; other change
        /// types are ignored.
        /// </summary>
        private void DealerAssignmentsChanged(object sender, XPCollectionChangedEventArgs e)
        {
            if (e.CollectionChangedType == XPCollectionChangedType.AfterAdd |
                e.CollectionChangedType == XPCollectionChangedType.AfterRemove)
                UpdateDealerAssignmentPercent();
        }

        /// <summary>
        /// Material additions and removals refresh the three material totals.
        /// </summary>
        private void MaterialsChanged(object sender, XPCollectionChangedEventArgs e)
        {
            if (e.CollectionChangedType == XPCollectionChangedType.AfterAdd |
                e.CollectionChangedType == XPCollectionChangedType.AfterRemove)
                UpdateMaterialPrice();
        }

        /// <summary>
        /// Announces the material totals as changed. Their getters sum Materials on each read, so
        /// nothing is cached or stored here.
        /// </summary>
        public void UpdateMaterialPrice()
        {
            OnChanged("TotalMaterialsCostPrice");
            OnChanged("TotalMaterialsSellPrice");
            OnChanged("TotalMaterialsGrossProfit");
        }

        /// <summary>
        /// Vendor service additions and removals refresh the commission totals.
        /// </summary>
        private void VendorServicesChanged(object sender, XPCollectionChangedEventArgs e)
        {
            if (e.CollectionChangedType == XPCollectionChangedType.AfterAdd |
                e.CollectionChangedType == XPCollectionChangedType.AfterRemove)
                UpdateCommissionAmounts();
        }

        /// <summary>
        /// Private persisted columns named in the attributes. Criteria reach them through the
        /// operands of the same names in FieldsClass, and ftotalContractRepGrossProfit also backs
        /// TotalContractRepGrossProfit.
        /// </summary>
        [Persistent("TotalContractBalance")]
        private decimal fTotalContractBalance;


        [Persistent("TotalContractPayments")]
        private decimal fTotalContractPayments;


        /// <summary>
        /// AuditExcludedProperty applies to this field and the next one.
        /// </summary>
        [Persistent("ContractRepGP")]
        [AuditExcludedProperty]
        private decimal ftotalContractRepGrossProfit;

        [Persistent("ContractPrice")]
        [AuditExcludedProperty]
        private decimal ftotalContractRevenue;
        [Persistent("TotalRepPayments")]
        private decimal fTotalRepPayments;

        #endregion

        #region IExpandMapItem

        /// <summary>
        /// Explicit interface implementation that forwards to the inherited GetID.
        /// </summary>
        int IExpandMapItem.GetID() => GetID();

        /// <summary>
        /// Map title; for example, ID 42 with trading name X gives "(Sale 42) X". Without a client,
        /// the trading name part is empty.
        /// </summary>
        public string GetTitle() => $"(Sale {ID}) {ClientTradingName}";

        /// <summary>
        /// Every sale shows the same map image type.
        /// </summary>
        public ExpandMapImageEnum GetImageType() => ExpandMapImageEnum.Sale;

        #endregion

        private bool fIsActiveQuote;
        /// <summary>
        /// Backing fields for ActiveBy and ActiveOn; the Status setter stamps ActiveOn whenever a
        /// quote-active status is assigned.
        /// </summary>
        private User fActiveBy;
        private DateTime? fActiveOn;


        /// <summary>
        /// Days from creation to SaleDate. In memory, the tick difference is truncated to whole
        /// days, so 1 day 14 hours gives 1, and a SaleDate before CreatedOn gives a negative
        /// number. Queries evaluate the DateDiffDay alias on the data side instead.
        /// </summary>
        [PersistentAlias("DateDiffDay([CreatedOn],[SaleDate])")]
        public int Age => new TimeSpan(SaleDate.Ticks - CreatedOn.Ticks).Days;

        #region Public Data

        /// <summary>
        /// For leads and active quotes, the date is always today; for other statuses it is the
        /// stored SoldDate. The getter returns today's date with no time, while the query alias
        /// uses now(), which includes the time. Writes go to SoldDate only when IsReady() is true
        /// and are ignored otherwise.
        /// </summary>
        [PersistentAlias("Iif(Status.IsLead or Status.IsQuoteActive, now(), SoldDate)")]
        public DateTime SaleDate
        {
            get
            {
                if (Status == null) return DateTime.Now.Date;
                return (Status.IsLead | Status.IsQuoteActive) ? DateTime.Now.Date : SoldDate;
            }
            set
            {
                if (IsReady()) SoldDate = value;
            }
        }


        /// <summary>
        /// In memory this is the client's address, or null without a client; the alias follows the
        /// same path in queries.
        /// </summary>
        [PersistentAlias("Client.Address")]
        public string Address => Client?.Address;

        /// <summary>
        /// Exposes the client as the address detail source, so address data comes from Client and
        /// is null without one.
        /// </summary>
        public IAddressDetailObject AddressDetail => Client;

        /// <summary>
        /// Key(true) makes XPO generate the key, so a new sale has no final ID until it is saved;
        /// GetUsersWatching uses -1 in that case.
        /// </summary>
        [Key(true)]
        [LookupColumn("Sale #", ColumnSortOrder.Ascending)]
        [LookupDisplay]
        public int ID
        {
            get => fiD;
            set => SetPropertyValue(nameof(ID), ref fiD, value);
        }

        [Association("SaleActivities")]
        [Aggregated]
        public XPCollection<UserActivity> Activities => GetCollection<UserActivity>();

        /// <summary>
        /// Setting the approver also announces the two name properties derived from it.
        /// </summary>
        [Persistent("ApprovedBy")]
        public User ApprovedBy
        {
            get => fapprovedBy;
            set
            {
                SetPropertyValue(nameof(ApprovedBy), ref fapprovedBy, value);
                OnChanged(nameof(ApprovedByFullname));
                OnChanged(nameof(ApprovedByInitials));
            }
        }

        /// <summary>
        /// Empty string when nobody has approved; the setter of ApprovedBy raises this property's
        /// change.
        /// </summary>
        [PersistentAlias("ApprovedBy.Fullname")]
        public string ApprovedByFullname => ApprovedBy != null ? ApprovedBy.Fullname : string.Empty;

        [PersistentAlias("ApprovedBy.Initials")]
        public string ApprovedByInitials => ApprovedBy != null ? ApprovedBy.Initials : string.Empty;

        [Persistent("ApprovedOn")]
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? ApprovedOn
        {
            get => fapprovedOn;
            set => SetPropertyValue(nameof(ApprovedOn), ref fapprovedOn, value);
        }

        [Association("Sale-Attachments")]
        public XPCollection<Attachment> Attachments => GetCollection<Attachment>();

        public Dealer BillFromDealer
        {
            get => fBillFromDealer;
            set => SetPropertyValue(nameof(BillFromDealer), ref fBillFromDealer, value);
        }

        /// <summary>
        /// Falls back to an empty string without a bill-to client; the ClientToBill setter raises
        /// this property's change.
        /// </summary>
        [PersistentAlias("IsNull(ClientToBill.AccountStatusTitle,'')")]
        public string BillToAccountStatusTitle =>
            ClientToBill != null ? ClientToBill.AccountStatusTitle : string.Empty;

        [Association("Sale-Callplan")]
        public XPCollection<CallPlan> Callplans => GetCollection<CallPlan>();

        /// <summary>
        /// Once IsReady() is true, assigning a category whose BillingClient is set and differs from
        /// ClientToBill replaces the bill-to client. A category without one leaves ClientToBill
        /// alone. Through the Finance setter, choosing a finance can change both the category and
        /// the bill-to client.
        /// </summary>
        [Indexed]
        public SaleCategory Category
        {
            get => fcategory;
            set
            {
                SetPropertyValue(nameof(Category), ref fcategory, value);
                if (IsReady())
                {
                    OnChanged(nameof(CategoryTitle));
                    if (Category?.BillingClient != null && Category.BillingClient != ClientToBill)
                        ClientToBill = Category.BillingClient;
                }
            }
        }

        [PersistentAlias("Category.Title")]
        public string CategoryTitle => Category?.Title ?? string.Empty;

        /// <summary>
        /// Notifications run only when SetPropertyValue reports a real change. The first client
        /// becomes the bill-to client when none is set. Changing the client later does not move an
        /// existing ClientToBill, including one set earlier by a category.
        /// </summary>
        [Association("ClientSales")]
        [Indexed]
        [LookupColumn("Client", ColumnSortOrder.None, "Client.TradingName", 200, 2)]
        public Entity Client
        {
            get => fclient;
            set
            {
                if (SetPropertyValue(nameof(Client), ref fclient, value))
                {
                    OnChanged(nameof(ClientContactName));
                    OnChanged(nameof(ClientContactPhone));
                    OnChanged(nameof(ClientTradingName));
                    if (IsReady() && ClientToBill == null)
                        ClientToBill = Client;
                }
            }
        }

        [PersistentAlias("Client.Contact1FullName")]
        public string ClientContactName => Client != null ? Client.Contact1FullName : string.Empty;

        [PersistentAlias("Client.Contact1Phone")]
        public string ClientContactPhone => Client != null ? Client.Contact1Phone : string.Empty;

        /// <summary>
        /// Every assignment announces BillToAccountStatusTitle, which reads from this entity.
        /// </summary>
        [Association("ClientSalesBilled")]
        public Entity ClientToBill
        {
            get => fclientToBill;
            set
            {
                SetPropertyValue(nameof(ClientToBill), ref fclientToBill, value);
                OnChanged(Fields.BillToAccountStatusTitle);
            }
        }

        [PersistentAlias("Client.TradingName")]
        public string ClientTradingName => Client != null ? Client.TradingName : string.Empty;

        public SaleClosureExpectationEnum ClosureExpectation
        {
            get => fClosureExpectation;
            set => SetPropertyValue(nameof(ClosureExpectation), ref fClosureExpectation, value);
        }

        [Size(-1)]
        public string Comments
        {
            get => fComments;
            set => SetPropertyValue(nameof(Comments), ref fComments, value);
        }

        [SecureField("SaleViewCommissionPaymentStatus", 0, true)]
        public SaleCommissionPaymentStatusEnum CommissionPaymentStatus
        {
            get => fCommissionPaymentStatus;
            set => SetPropertyValue(nameof(CommissionPaymentStatus), ref fCommissionPaymentStatus, value);
        }

        public User CompletedBy
        {
            get => fCompletedBy;
            set => SetPropertyValue(nameof(CompletedBy), ref fCompletedBy, value);
        }

        /// <summary>
        /// In memory, this is the completer's initials, a space, then CompletedOn formatted by
        /// DateTime.ToString in the current culture; each part is empty when missing.
        /// </summary>
        [PersistentAlias("Concat(IIf(IsNull(CompletedBy.Initials),'',CompletedBy.Initials), iif(isnull(CompletedBy.Initials) OR IsNull(CompletedOn), '',' '), Iif(IsNull(CompletedOn),'',CompletedOn))")]
        public string CompletedDisplay =>
            (CompletedBy?.Initials ?? string.Empty) + " " +
            (CompletedOn.HasValue ? CompletedOn.Value.ToString() : string.Empty);

        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? CompletedOn
        {
            get => fCompletedOn;
            set => SetPropertyValue(nameof(CompletedOn), ref fCompletedOn, value);
        }

        public SaleConfidenceLevelEnum ConfidenceLevel
        {
            get => fConfidenceLevel;
            set => SetPropertyValue(nameof(ConfidenceLevel), ref fConfidenceLevel, value);
        }

        public string ContactName
        {
            get => fContactName;
            set => SetPropertyValue(nameof(ContactName), ref fContactName, value);
        }

        /// <summary>
        /// Explicit interface member exposing the primary dealer.
        /// </summary>
        Dealer IDealerLinkObject.DealerLinked => Dealer;

        /// <summary>
        /// The dealer of the primary assignment. It is null with no primary assignment, and then
        /// the dealer-based checks in IsReadOnly are false.
        /// </summary>
        [PersistentAlias("PrimaryDealerAssignment.Dealer")]
        public Dealer Dealer => PrimaryDealerAssignment?.Dealer;

        /// <summary>
        /// Aggregated children of the sale. Add and remove events run UpdateDealerAssignmentPercent
        /// through the constructor's handler. AssignDealer adds entries after checking for an
        /// existing dealer and sale person pair.
        /// </summary>
        [Association("SaleDealerAssignment")]
        [Aggregated]
        public XPCollection<SaleDealerAssignment> DealerAssignments => GetCollection<SaleDealerAssignment>();

        [PersistentAlias("PrimaryDealerAssignment.Dealer.DisplayName")]
        public string DealerDisplayName => Dealer?.DisplayName ?? string.Empty;

        public User DealerManager
        {
            get => fDealerManager;
            set => SetPropertyValue(nameof(DealerManager), ref fDealerManager, value);
        }

        [Association("SaleDealerPayments")]
        public XPCollection<DealerPayment> DealerPayments => GetCollection<DealerPayment>();

        [Size(200)]
        public string DealerStatusComment
        {
            get => fDealerStatusComment;
            set => SetPropertyValue(nameof(DealerStatusComment), ref fDealerStatusComment, value);
        }

        /// <summary>
        /// The in-memory text is the ID and client display name, then the dealer code and category
        /// title in brackets. For example, 42 with client C, dealer code D and category K gives "42
        /// C (D - K )". ToString and the watching activity note both use it.
        /// </summary>
        [PersistentAlias("Concat(ToStr(ID), ' ', IsNull(Client.DisplayName, ''), ' (', IsNull(Category.Title,'No Category'))")]
        public string DisplayName => $"{ID} {Client?.DisplayName} ({Dealer?.Code} - {Category?.Title} )";

        [Indexed]
        public SaleEngagementType EngagementType
        {
            get => fEngagementType;
            set => SetPropertyValue(nameof(EngagementType), ref fEngagementType, value);
        }

        /// <summary>
        /// Shows the fixed text "not recorded" when no engagement type is set, both in memory and
        /// in queries.
        /// </summary>
        [PersistentAlias("IsNull(EngagementType.Title,'not recorded')")]
        public string EngagementTypeTitle => EngagementType?.Title ?? "not recorded";

        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? FinalisedDate
        {
            get => fFinalisedDate;
            set => SetPropertyValue(nameof(FinalisedDate), ref fFinalisedDate, value);
        }

        /// <summary>
        /// Once IsReady() is true, a finance with a SaleCategory assigns that category, which may
        /// in turn replace ClientToBill through the Category setter.
        /// </summary>
        public SaleFinance Finance
        {
            get => ffinance;
            set
            {
                SetPropertyValue(nameof(Finance), ref ffinance, value);
                OnChanged(nameof(FinanceTitle));
                if (IsReady() && Finance?.SaleCategory != null)
                    Category = Finance.SaleCategory;
            }
        }

        [PersistentAlias("Finance.Title")]
        public string FinanceTitle => Finance == null ? string.Empty : Finance.Title;

        [Size(-1)]
        public string InstallComments
        {
            get => finstallComments;
            set => SetPropertyValue(nameof(InstallComments), ref finstallComments, value);
        }

        public DateTime? InstallDate
        {
            get => finstallDate;
            set => SetPropertyValue(nameof(InstallDate), ref finstallDate, value);
        }

        /// <summary>
        /// Once IsReady() is true, the job is pointed back at this sale so both sides agree.
        /// InstallJobID is announced on every assignment, including before the object is ready and
        /// when the job is cleared to null.
        /// </summary>
        public Job InstallJob
        {
            get => finstallJob;
            set
            {
                SetPropertyValue(nameof(InstallJob), ref finstallJob, value);
                if (IsReady() && finstallJob != null)
                    finstallJob.Sale = this;
                UpdateInstallJobId();
            }
        }

        [Size(-1)]
        public string InstallJobDescription
        {
            get => fInstallJobDescription;
            set => SetPropertyValue(nameof(InstallJobDescription), ref fInstallJobDescription, value);
        }

        /// <summary>
        /// Empty without a job, the placeholder "&lt;new&gt;" while the job is unsaved, and
        /// otherwise the job's ID as text.
        /// </summary>
        [PersistentAlias("InstallJob.ID")]
        public string InstallJobID
        {
            get
            {
                if (InstallJob == null) return string.Empty;
                return InstallJob.IsNew ? "<new>" : InstallJob.ID.ToString();
            }
        }

        public User InvoicedBy
        {
            get => finvoicedBy;
            set => SetPropertyValue(nameof(InvoicedBy), ref finvoicedBy, value);
        }

        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? InvoicedOn
        {
            get => finvoicedOn;
            set => SetPropertyValue(nameof(InvoicedOn), ref finvoicedOn, value);
        }

        [Size(50)]
        public string InvoiceReference
        {
            get => fInvoiceReference;
            set => SetPropertyValue(nameof(InvoiceReference), ref fInvoiceReference, value);
        }

        /// <summary>
        /// The approval, completion and invoicing flags derive from who did each step. Set them
        /// through SetApproved, SetCompleted and SetInvoiced, which also raise the flag's change.
        /// </summary>
        [PersistentAlias("Iif(ApprovedBy.ID > 0, True, False)")]
        public bool IsApproved => ApprovedBy != null;

        [PersistentAlias("Iif(CompletedBy.ID > 0, True, False)")]
        public bool IsCompleted => CompletedBy != null;

        [PersistentAlias("Iif(InvoicedBy.ID > 0, True, False)")]
        public bool IsInvoiced => InvoicedBy != null;

        public bool IsLeadSourceLocked
        {
            get => fIsLeadSourceLocked;
            set => SetPropertyValue(nameof(IsLeadSourceLocked), ref fIsLeadSourceLocked, value);
        }

        /// <summary>
        /// Setting true stamps the current session user and time, unless the sale is already order
        /// ready, in which case the first stamp is kept; false clears both. Ignored while IsReady()
        /// is false. The Status setter drives this value from the status flags.
        /// </summary>
        [PersistentAlias("Iif(IsNull(OrderReadyBy), False, True)")]
        public bool IsOrderReady
        {
            get => OrderReadyBy != null;
            set
            {
                if (!IsReady()) return;
                if (value & IsOrderReady) return;
                OrderReadyBy = value ? ISession.GetObjectByKey<User>(ISession.UserId) : null;
                OrderReadyOn = value ? (DateTime?) DateTime.Now : null;
            }
        }

        /// <summary>
        /// Hidden duplicate of IsOrderReady, exposed under this name for callers and criteria.
        /// </summary>
        [PersistentAlias("IsOrderReady")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsReadyToOrder => OrderReadyBy != null;

        /// <summary>
        /// Same stamping rules as IsOrderReady, applied to the sale-ready pair.
        /// </summary>
        [PersistentAlias("Iif(IsNull(SaleReadyBy), False, True)")]
        public bool IsSaleReady
        {
            get => SaleReadyBy != null;
            set
            {
                if (!IsReady()) return;
                if (value & IsSaleReady) return;
                SaleReadyBy = value ? ISession.GetObjectByKey<User>(ISession.UserId) : null;
                SaleReadyOn = value ? (DateTime?) DateTime.Now : null;
            }
        }

        /// <summary>
        /// Latest processing date among the payment runs of the dealer payments. It is null when
        /// there are no payments or no run dates, because Max over nullable values skips nulls.
        /// </summary>
        [Format("d")]
        [PersistentAlias("DealerPayments[Held = False].Max(PaymentRun.DateProcessed)")]
        public DateTime? LastDealerPaymentDate => DealerPayments.Max(p => p.PaymentRun?.DateProcessed);

        /// <summary>
        /// Read-only view of the persisted field; it changes only through SetLastStatusChange.
        /// </summary>
        [PersistentAlias("fLastStatusChange")]
        public DateTime? LastStatusChange => fLastStatusChange;

        [Persistent("LeadSource")]
        public LeadSource LeadSource
        {
            get => fLeadSource;
            set => SetPropertyValue(nameof(LeadSource), ref fLeadSource, value);
        }

        [Size(255)]
        public string LeadSourceComment
        {
            get => fLeadSourceComment;
            set => SetPropertyValue(nameof(LeadSourceComment), ref fLeadSourceComment, value);
        }

        /// <summary>
        /// Materials are aggregated with the sale; additions and removals trigger
        /// UpdateMaterialPrice.
        /// </summary>
        [Association("Sale-Materials", typeof(Material))]
        [Aggregated]
        public XPCollection<Material> Materials => GetCollection<Material>();

        /// <summary>
        /// The material totals are summed on every read; with no materials, each is 0.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("IsNull(Materials[].Sum(TotalGrossProfit),ToDecimal(0))")]
        public decimal TotalMaterialsGrossProfit => Materials.Sum(m => m.TotalGrossProfit);

        [Format("c2")]
        [PersistentAlias("IsNull(Materials[].Sum([TotalCostPrice]),ToDecimal(0))")]
        public decimal TotalMaterialsCostPrice => Materials.Sum(m => m.TotalCostPrice);

        [Format("c2")]
        [PersistentAlias("IsNull(Materials[].Sum([TotalSellPrice]),ToDecimal(0))")]
        public decimal TotalMaterialsSellPrice => Materials.Sum(m => m.TotalSellPrice);

        /// <summary>
        /// Returns the persisted ContractRepGP value as stored.
        /// </summary>
        [Format("c2")]
        [PersistentAlias(nameof(ftotalContractRepGrossProfit))]
        public decimal TotalContractRepGrossProfit => ftotalContractRepGrossProfit;

        /// <summary>
        /// The install job's total sell price, or 0 without an install job.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("IsNull(InstallJob.TotalSellPrice, ToDecimal(0))")]
        public decimal TotalInstallRevenue => InstallJob?.TotalSellPrice ?? 0;

        /// <summary>
        /// The base for a sale's fees: retained earnings, materials gross profit and contract rep
        /// gross profit.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("TotalRetainedEarnings + TotalMaterialsGrossProfit + TotalContractRepGrossProfit")]
        public decimal TotalGrossProfitBeforeFee => TotalRetainedEarnings + TotalMaterialsGrossProfit + TotalContractRepGrossProfit;

        /// <summary>
        /// Each estimate setter announces the derived contract value once IsReady() is true; the
        /// once-off and monthly sale prices feed EstimatedSalePriceContractValue.
        /// </summary>
        [Format("c2")]
        public decimal EstimatedSalePriceOnceOff
        {
            get => fEstimatedSalePriceOnceOff;
            set
            {
                SetPropertyValue(nameof(EstimatedSalePriceOnceOff), ref fEstimatedSalePriceOnceOff, value);
                if (IsReady()) OnChanged(nameof(EstimatedSalePriceContractValue));
            }
        }

        /// <summary>
        /// The gross profit estimates feed EstimatedGrossProfitContractValue in the same way.
        /// </summary>
        [Format("c2")]
        public decimal EstimatedGrossProfitOnceOff
        {
            get => fEstimatedGrossProfitOnceOff;
            set
            {
                SetPropertyValue(nameof(EstimatedGrossProfitOnceOff), ref fEstimatedGrossProfitOnceOff, value);
                if (IsReady()) OnChanged(nameof(EstimatedGrossProfitContractValue));
            }
        }

        [Format("c2")]
        public decimal EstimatedGrossProfitMonthlyRecurring
        {
            get => fEstimatedGrossProfitMonthlyRecurring;
            set
            {
                SetPropertyValue(nameof(EstimatedGrossProfitMonthlyRecurring), ref fEstimatedGrossProfitMonthlyRecurring, value);
                if (IsReady()) OnChanged(nameof(EstimatedGrossProfitContractValue));
            }
        }

        [Format("c2")]
        public decimal EstimatedSalePriceMonthlyRecurring
        {
            get => fEstimatedSalePriceMonthlyRecurring;
            set
            {
                SetPropertyValue(nameof(EstimatedSalePriceMonthlyRecurring), ref fEstimatedSalePriceMonthlyRecurring, value);
                if (IsReady()) OnChanged(nameof(EstimatedSalePriceContractValue));
            }
        }

        /// <summary>
        /// The term multiplies both monthly figures, so it announces both contract values.
        /// </summary>
        public int EstimatedSalePriceTerm
        {
            get => fEstimatedSalePriceTerm;
            set
            {
                SetPropertyValue(nameof(EstimatedSalePriceTerm), ref fEstimatedSalePriceTerm, value);
                if (IsReady())
                {
                    OnChanged(nameof(EstimatedSalePriceContractValue));
                    OnChanged(nameof(EstimatedGrossProfitContractValue));
                }
            }
        }

        /// <summary>
        /// Term times monthly price plus the once-off amount; for example, 24 × 100 + 500 = 2900.
        /// The alias wraps each operand in IsNull for stored nulls.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("(IsNull(EstimatedSalePriceTerm,ToDecimal(0)) * IsNull(EstimatedSalePriceMonthlyRecurring,ToDecimal(0))) + IsNull(EstimatedSalePriceOnceOff,ToDecimal(0))")]
        public decimal EstimatedSalePriceContractValue =>
            EstimatedSalePriceTerm * EstimatedSalePriceMonthlyRecurring + EstimatedSalePriceOnceOff;

        /// <summary>
        /// Same formula for profit; for example, 24 × 30 + 200 = 920.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("(IsNull(EstimatedSalePriceTerm,ToDecimal(0)) * IsNull(EstimatedGrossProfitMonthlyRecurring,ToDecimal(0))) + IsNull(EstimatedGrossProfitOnceOff,ToDecimal(0))")]
        public decimal EstimatedGrossProfitContractValue =>
            EstimatedSalePriceTerm * EstimatedGrossProfitMonthlyRecurring + EstimatedGrossProfitOnceOff;

        [Size(100)]
        public string MaximReference
        {
            get => fMaximReference;
            set => SetPropertyValue(nameof(MaximReference), ref fMaximReference, value);
        }

        [Association("Sale-MobileContracts")]
        [Aggregated]
        [Browsable(false)]
        public XPCollection<MobileContract> MobileContracts => GetCollection<MobileContract>();

        public decimal? MultiplierOverride
        {
            get => fMultiplierOverride;
            set => SetPropertyValue(nameof(MultiplierOverride), ref fMultiplierOverride, value);
        }

        [Size(150)]
        public string NCPReference
        {
            get => fNCPReference;
            set => SetPropertyValue(nameof(NCPReference), ref fNCPReference, value);
        }

        [Association("Sale-Notes", typeof(Note))]
        [Aggregated]
        public XPCollection<Note> Notes => GetCollection<Note>();

        [Size(150)]
        [Indexed]
        public string OrderNumber
        {
            get => fOrderNumber;
            set => SetPropertyValue(nameof(OrderNumber), ref fOrderNumber, value);
        }

        /// <summary>
        /// Stored in the ReadyToOrderBy column; the ReadyToOrderBy property below is an alias for
        /// it.
        /// </summary>
        [Persistent("ReadyToOrderBy")]
        public User OrderReadyBy
        {
            get => fOrderReadyBy;
            set => SetPropertyValue(nameof(OrderReadyBy), ref fOrderReadyBy, value);
        }

        [ValueConverter(typeof(DateTimeZoneConverter))]
        [Persistent("ReadyToOrderOn")]
        [Indexed]
        public DateTime? OrderReadyOn
        {
            get => fOrderReadyOn;
            set => SetPropertyValue(nameof(OrderReadyOn), ref fOrderReadyOn, value);
        }

        /// <summary>
        /// Stamped with the current time by the Status setter whenever a quote-active status is
        /// assigned; that setter does not set ActiveBy.
        /// </summary>
        [ValueConverter(typeof(DateTimeZoneConverter))]
        [Indexed]
        public DateTime? ActiveOn
        {
            get => fActiveOn;
            set => SetPropertyValue(nameof(ActiveOn), ref fActiveOn, value);
        }

        public User ActiveBy
        {
            get => fActiveBy;
            set => SetPropertyValue(nameof(ActiveBy), ref fActiveBy, value);
        }

        [Size(150)]
        [Indexed]
        public string PONReference
        {
            get => fPONReference;
            set => SetPropertyValue(nameof(PONReference), ref fPONReference, value);
        }

        /// <summary>
        /// Once IsReady() is true, an empty DealerManager is filled from the new dealer's account
        /// manager; an existing DealerManager is kept when the primary assignment changes. Dealer
        /// and DealerDisplayName are announced because both derive from this assignment.
        /// </summary>
        public SaleDealerAssignment PrimaryDealerAssignment
        {
            get => fPrimaryDealerAssignment;
            set
            {
                SetPropertyValue(nameof(PrimaryDealerAssignment), ref fPrimaryDealerAssignment, value);
                if (IsReady())
                {
                    if (DealerManager == null && Dealer?.AccountManager != null)
                        DealerManager = Dealer.AccountManager;
                    OnChanged(nameof(Dealer));
                    OnChanged(nameof(DealerDisplayName));
                }
            }
        }

        public ProductGroup ProductGroup
        {
            get => fProductGroup;
            set => SetPropertyValue(nameof(ProductGroup), ref fProductGroup, value);
        }

        [PersistentAlias("ProductGroup.Title")]
        public string ProductGroupTitle => ProductGroup == null ? string.Empty : ProductGroup.Title;

        /// <summary>
        /// The association keeps the link in an intermediate table named after the association.
        /// </summary>
        [Association("tblProjectSales", UseAssociationNameAsIntermediateTableName = true)]
        public Project Project
        {
            get => fProject;
            set => SetPropertyValue(nameof(Project), ref fProject, value);
        }

        /// <summary>
        /// Stored in the MarketingManager column.
        /// </summary>
        [Persistent("MarketingManager")]
        public User ProjectCoordinator
        {
            get => fProjectCoordinator;
            set => SetPropertyValue(nameof(ProjectCoordinator), ref fProjectCoordinator, value);
        }

        public User ProjectManager
        {
            get => fProjectManager;
            set => SetPropertyValue(nameof(ProjectManager), ref fProjectManager, value);
        }

        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? ProvisionedDate
        {
            get => fProvisionedDate;
            set => SetPropertyValue(nameof(ProvisionedDate), ref fProvisionedDate, value);
        }

        /// <summary>
        /// Hidden alias of OrderReadyBy, exposed under the column's name.
        /// </summary>
        [PersistentAlias("OrderReadyBy")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public User ReadyToOrderBy => OrderReadyBy;

        [PersistentAlias("OrderReadyOn")]
        [ValueConverter(typeof(DateTimeZoneConverter))]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime? ReadyToOrderOn => OrderReadyOn;

        /// <summary>
        /// Aggregated with the sale. AssignDealer may add one automatically, and
        /// UpdateCommissionAmounts refreshes their amounts when the collection is loaded.
        /// </summary>
        [Association("SaleReportingAssignment")]
        [Aggregated]
        public XPCollection<SaleReportingAssignment> ReportingAssignments => GetCollection<SaleReportingAssignment>();

        [Association("SaleCommissions")]
        [Aggregated]
        public XPCollection<SaleCommission> SaleCommissions => GetCollection<SaleCommission>();

        public User SaleReadyBy
        {
            get => fSaleReadyBy;
            set => SetPropertyValue(nameof(SaleReadyBy), ref fSaleReadyBy, value);
        }

        [ValueConverter(typeof(DateTimeZoneConverter))]
        [Indexed]
        public DateTime? SaleReadyOn
        {
            get => fSaleReadyOn;
            set => SetPropertyValue(nameof(SaleReadyOn), ref fSaleReadyOn, value);
        }

        /// <summary>
        /// The raw stored date, kept in the SaleDate column and hidden from the UI. SaleDate wraps
        /// it, so each write also announces SaleDate.
        /// </summary>
        [Persistent("SaleDate")]
        [Browsable(false)]
        public DateTime SoldDate
        {
            get => fSoldDate;
            set
            {
                SetPropertyValue(nameof(SoldDate), ref fSoldDate, value);
                OnChanged(Fields.SaleDate);
            }
        }

        [Size(-1)]
        public string SolutionCurrentState
        {
            get => fSolutionCurrentState;
            set => SetPropertyValue(nameof(SolutionCurrentState), ref fSolutionCurrentState, value);
        }

        [Size(-1)]
        public string SolutionProposed
        {
            get => fSolutionProposed;
            set => SetPropertyValue(nameof(SolutionProposed), ref fSolutionProposed, value);
        }

        [Size(-1)]
        public string SolutionRisks
        {
            get => fSolutionRisks;
            set => SetPropertyValue(nameof(SolutionRisks), ref fSolutionRisks, value);
        }

        /// <summary>
        /// Assigning a status drives several dates and stamps, but only once IsReady() is true.
        /// Every assignment stamps LastStatusChange, even when the same status is assigned again.
        /// SoldDate is set only on a move from a non-sold status to a sold one, so a first status
        /// that is already sold, with no previous status, leaves it unchanged. FinalisedDate is set
        /// once, for finalised statuses that are not cancelled.
        /// </summary>
        [Persistent("StatusID")]
        public SaleStatus Status
        {
            get => fstatus;
            set
            {
                // The previous status is captured before SetPropertyValue overwrites the field,
                // for the sold-transition test below.
                var previousStatus = fstatus;
                SetPropertyValue(nameof(Status), ref fstatus, value);
                if (!IsReady()) return;

                SetLastStatusChange(CommonModule.GetCurrentDate());
                if (fstatus?.IsQuoteActive ?? false)
                    ActiveOn = DateTime.Now;
                if (previousStatus?.IsSold == false && (fstatus?.IsSold ?? false))
                    SoldDate = DateTime.Now;
                // Readiness follows the status: a status without the flag clears the stamp, and
                // one with it stamps the current user unless the sale is already stamped.
                IsSaleReady = fstatus?.IsSaleReady ?? false;
                IsOrderReady = fstatus?.IsOrderReady ?? false;
                // SubmissionDate is overwritten on every assignment of an ordered status.
                if (fstatus?.IsOrdered ?? false)
                    SubmissionDate = DateTime.Now;
                if (fstatus?.IsFinalised == true && !fstatus.IsCancelled && !FinalisedDate.HasValue)
                    FinalisedDate = DateTime.Now;
            }
        }

        /// <summary>
        /// Defaults to the session's default payment status in AfterConstruction.
        /// </summary>
        public SalePaymentStatus StatusPayment
        {
            get => fStatusPayment;
            set => SetPropertyValue(nameof(StatusPayment), ref fStatusPayment, value);
        }

        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? SubmissionDate
        {
            get => fSubmissionDate;
            set => SetPropertyValue(nameof(SubmissionDate), ref fSubmissionDate, value);
        }

        /// <summary>
        /// SecureField gates this collection by the named access key; the supplier totals below
        /// carry the same key.
        /// </summary>
        [SecureField("SupplierCommissionPaymentAccessView", 0, true)]
        [Association("SaleSupplierCommissionPayment")]
        public XPCollection<SupplierCommissionPayment> SupplierCommissionPayments =>
            GetCollection<SupplierCommissionPayment>();

        [Size(-1)]
        public string SupportReference
        {
            get => fSupportReference;
            set => SetPropertyValue(nameof(SupportReference), ref fSupportReference, value);
        }

        /// <summary>
        /// Many-to-many item values kept in an intermediate table named after the association.
        /// </summary>
        [Association("tblSaleTasks", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<ItemValue> Data => GetCollection<ItemValue>();

        [AuditProperty("TBS Client Link", "TBSPTLink.Title")]
        public EntityTBSPTLink TBSPTClientLink
        {
            get => ftBSPTClientLink;
            set => SetPropertyValue(nameof(TBSPTClientLink), ref ftBSPTClientLink, value);
        }

        [AuditProperty("TBS Pricing Tool Site")]
        public int TBSPTSite
        {
            get => ftBSPTSite;
            set => SetPropertyValue(nameof(TBSPTSite), ref ftBSPTSite, value);
        }

        public User TechnicalManager
        {
            get => fTechnicalManager;
            set => SetPropertyValue(nameof(TechnicalManager), ref fTechnicalManager, value);
        }

        /// <summary>
        /// Stored in the TeleFeeUserID column.
        /// </summary>
        [Persistent("TeleFeeUserID")]
        public User Telemarketer
        {
            get => ftelemarketer;
            set => SetPropertyValue(nameof(Telemarketer), ref ftelemarketer, value);
        }

        /// <summary>
        /// Stored in the teleManagerId column.
        /// </summary>
        [Persistent("teleManagerId")]
        public User TelemarketerManager
        {
            get => ftelemarketerManager;
            set => SetPropertyValue(nameof(TelemarketerManager), ref ftelemarketerManager, value);
        }

        /// <summary>
        /// Sums only payments that are not held; held ones go to TotalDealerPaymentsHeld. For
        /// example, 100 not held and 50 held give 100 here and 50 there.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("IsNull(DealerPayments[Held = False].Sum(AmountExGST),ToDecimal(0))")]
        public decimal TotalDealerPayments => DealerPayments.Sum(p => p.Held ? 0 : p.AmountExGST);

        [Format("c2")]
        [PersistentAlias("IsNull(DealerPayments[Held = True].Sum(AmountExGST),ToDecimal(0))")]
        [SecureField("DealerPaymentShowHelds", 0, true)]
        public decimal TotalDealerPaymentsHeld => DealerPayments.Sum(p => p.Held ? p.AmountExGST : 0);

        /// <summary>
        /// Declared as object, so callers receive a boxed decimal. Cancelled and superseded
        /// services are excluded, as in the other vendor service totals.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("IsNull(VendorServices[IsCancelled = False AND IsSuperceded = False].Sum(AnnualRetailRevenue), ToDecimal(0))")]
        public object TotalRetailAnnualRevenue =>
            VendorServices.Where(c => !c.IsCancelled & !c.IsSuperceded).Sum(v => v.AnnualRetailRevenue);

        [Format("c2")]
        public decimal TotalRetailAnnualRevenueProposed
        {
            get => fTotalRetailAnnualRevenueProposed;
            set => SetPropertyValue(nameof(TotalRetailAnnualRevenueProposed), ref fTotalRetailAnnualRevenueProposed, value);
        }

        [Format("c2")]
        [PersistentAlias("IsNull(VendorServices[IsCancelled = False AND IsSuperceded = False].Sum(OnceOffRetailRevenue), ToDecimal(0))")]
        public object TotalRetailOnceOffRevenue =>
            VendorServices.Where(c => !c.IsCancelled & !c.IsSuperceded).Sum(v => v.OnceOffRetailRevenue);

        /// <summary>
        /// Supplier commissions left after sale commissions; for example, 1000 - 600 = 400. This
        /// value feeds TotalGrossProfitBeforeFee.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("TotalSupplierCommissions - TotalSaleCommissions")]
        [SecureField("SupplierCommissionPaymentAccessView", 0, true)]
        public decimal TotalRetainedEarnings => TotalSupplierCommissions - TotalSaleCommissions;

        /// <summary>
        /// The same difference, taken over submitted amounts.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("TotalSupplierCommissionsSubmitted - TotalSaleCommissionsSubmitted")]
        [SecureField("SupplierCommissionPaymentAccessView", 0, true)]
        public decimal TotalRetainedEarningsSubmitted =>
            TotalSupplierCommissionsSubmitted - TotalSaleCommissionsSubmitted;

        /// <summary>
        /// Difference of the two pending totals, each of which stays 0 until something is
        /// submitted.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("TotalSupplierCommissionsPending - TotalSaleCommissionsPending")]
        [SecureField("SupplierCommissionPaymentAccessView", 0, true)]
        public decimal TotalRetainedEarningsPending => TotalSupplierCommissionsPending - TotalSaleCommissionsPending;

        [Format("c2")]
        [PersistentAlias("TotalSupplierCommissionsPaid - TotalSaleCommissionsPaid")]
        [SecureField("SupplierCommissionPaymentAccessView", 0, true)]
        public decimal TotalRetainedEarningsPaid => TotalSupplierCommissionsPaid - TotalSaleCommissionsPaid;

        [Format("c2")]
        [SecureField("SupplierCommissionPaymentAccessView", 0, true)]
        public decimal TotalRetainedEarningsProposed
        {
            get => fTotalRetainedEarningsProposed;
            set => SetPropertyValue(nameof(TotalRetainedEarningsProposed), ref fTotalRetainedEarningsProposed, value);
        }

        /// <summary>
        /// Commission received from suppliers minus dealer payments that are not held; for example,
        /// 800 received and 300 paid give 500.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("TotalSupplierCommissionsReceived - TotalDealerPayments")]
        [SecureField("SupplierCommissionPaymentAccessView", 0, true)]
        public decimal TotalRetainedEarningsPaymentsToDate => TotalSupplierCommissionsReceived - TotalDealerPayments;

        [Format("c2")]
        [PersistentAlias("IsNull(VendorServices[IsCancelled = False AND IsSuperceded = False].Sum(TotalSaleCommissionsPaid), ToDecimal(0))")]
        [SecureField("SaleCommissionAccessView", 0, true)]
        public decimal TotalSaleCommissionsPaid =>
            VendorServices.Where(c => !c.IsCancelled & !c.IsSuperceded).Sum(c => c.TotalSaleCommissionsPaid);

        /// <summary>
        /// Shows an amount only under an ordered status and 0 otherwise; for example, 500 submitted
        /// and 200 paid give 300 once the sale is ordered.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("Iif(IsNull(Status.IsOrdered,False), TotalSaleCommissionsSubmitted - TotalSaleCommissionsPaid ,ToDecimal(0))")]
        [SecureField("SaleCommissionAccessView", 0, true)]
        public decimal TotalSaleCommissionAwaitingPayment =>
            (Status?.IsOrdered ?? false) ? TotalSaleCommissionsSubmitted - TotalSaleCommissionsPaid : 0;

        [Format("c2")]
        [PersistentAlias("IsNull(VendorServices[IsCancelled = False AND IsSuperceded = False].Sum(TotalSaleCommissions), ToDecimal(0))")]
        [SecureField("SaleCommissionAccessView", 0, true)]
        public decimal TotalSaleCommissions =>
            VendorServices.Where(c => !c.IsCancelled & !c.IsSuperceded).Sum(c => c.TotalSaleCommissions);

        /// <summary>
        /// Zero until something is submitted, then the part not yet submitted. For example, a total
        /// of 500 with 200 submitted gives 300, while the same total with nothing submitted gives
        /// 0.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("Iif(TotalSaleCommissionsSubmitted <> 0, TotalSaleCommissions - TotalSaleCommissionsSubmitted, ToDecimal(0))")]
        [SecureField("SaleCommissionAccessView", 0, true)]
        public decimal TotalSaleCommissionsPending =>
            TotalSaleCommissionsSubmitted != 0 ? TotalSaleCommissions - TotalSaleCommissionsSubmitted : 0;

        [Format("c2")]
        [PersistentAlias("IsNull(VendorServices[IsCancelled = False AND IsSuperceded = False].Sum(TotalSaleCommissionsSubmitted), ToDecimal(0))")]
        [SecureField("SaleCommissionAccessView", 0, true)]
        public decimal TotalSaleCommissionsSubmitted =>
            VendorServices.Where(c => !c.IsCancelled & !c.IsSuperceded).Sum(c => c.TotalSaleCommissionsSubmitted);

        [Format("c2")]
        [PersistentAlias("IsNull(VendorServices[IsCancelled = False AND IsSuperceded = False].Sum(AnnualRetailRevenue),ToDecimal(0))")]
        [SecureField("SupplierCommissionPaymentAccessView", 0, true)]
        public decimal TotalSupplierAnnualRetailRevenueExpected =>
            VendorServices.Where(c => !c.IsCancelled & !c.IsSuperceded).Sum(v => v.AnnualRetailRevenue);

        /// <summary>
        /// Only payments with Absorbed status count; the alias filters the same status by its
        /// stored value.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("IsNull(SupplierCommissionPayments[Status = 41].Sum(AmountExGST),ToDecimal(0))")]
        [SecureField("SupplierCommissionPaymentAccessView", 0, true)]
        public decimal TotalSupplierCommissionsAbsorbed =>
            SupplierCommissionPayments
                .Where(p => p.Status == SupplierCommissionPayment.PaymentStatusEnum.Absorbed)
                .Sum(p => p.AmountExGST);

        [Format("c2")]
        [PersistentAlias("IsNull(VendorServices[IsCancelled = False AND IsSuperceded = False].Sum(TotalVendorCommissions),ToDecimal(0))")]
        [SecureField("SupplierCommissionPaymentAccessView", 0, true)]
        public decimal TotalSupplierCommissions =>
            VendorServices.Where(c => !c.IsCancelled & !c.IsSuperceded).Sum(v => v.TotalVendorCommissions);

        /// <summary>
        /// Same rule as TotalSaleCommissionsPending, applied to supplier commissions.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("Iif(TotalSupplierCommissionsSubmitted <> 0, TotalSupplierCommissions - TotalSupplierCommissionsSubmitted, ToDecimal(0))")]
        [SecureField("SupplierCommissionPaymentAccessView", 0, true)]
        public decimal TotalSupplierCommissionsPending =>
            TotalSupplierCommissionsSubmitted != 0 ? TotalSupplierCommissions - TotalSupplierCommissionsSubmitted : 0;

        [Format("c2")]
        [PersistentAlias("IsNull(VendorServices[IsCancelled = False AND IsSuperceded = False].Sum(TotalVendorCommissionsSubmitted),ToDecimal(0))")]
        [SecureField("SupplierCommissionPaymentAccessView", 0, true)]
        public decimal TotalSupplierCommissionsSubmitted =>
            VendorServices.Where(c => !c.IsCancelled & !c.IsSuperceded).Sum(v => v.TotalVendorCommissionsSubmitted);

        [Format("c2")]
        [PersistentAlias("IsNull(VendorServices[IsCancelled = False AND IsSuperceded = False].Sum(TotalVendorCommissionsPaid),ToDecimal(0))")]
        [SecureField("SupplierCommissionPaymentAccessView", 0, true)]
        public decimal TotalSupplierCommissionsPaid =>
            VendorServices.Where(c => !c.IsCancelled & !c.IsSuperceded).Sum(v => v.TotalVendorCommissionsPaid);

        /// <summary>
        /// Submitted minus paid, with no status gate, unlike TotalSaleCommissionAwaitingPayment.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("TotalSupplierCommissionsSubmitted - TotalSupplierCommissionsPaid")]
        [SecureField("SupplierCommissionPaymentAccessView", 0, true)]
        public decimal TotalSupplierCommissionsAwaitingPayment =>
            TotalSupplierCommissionsSubmitted - TotalSupplierCommissionsPaid;

        /// <summary>
        /// Counts every supplier payment regardless of status, so withheld and absorbed amounts are
        /// included.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("IsNull(SupplierCommissionPayments[].Sum(AmountExGST),ToDecimal(0))")]
        [SecureField("SupplierCommissionPaymentAccessView", 0, true)]
        public decimal TotalSupplierCommissionsReceived => SupplierCommissionPayments.Sum(p => p.AmountExGST);

        /// <summary>
        /// Only Withheld payments count; UpdateCommissionAmounts announces this total.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("IsNull(SupplierCommissionPayments[Status = 40].Sum(AmountExGST),ToDecimal(0))")]
        [SecureField("SupplierCommissionPaymentAccessView", 0, true)]
        public decimal TotalSupplierCommissionsWithheld =>
            SupplierCommissionPayments
                .Where(p => p.Status == SupplierCommissionPayment.PaymentStatusEnum.Withheld)
                .Sum(p => p.AmountExGST);

        [Size(150)]
        [Indexed]
        public string TRNReference
        {
            get => fTRNReference;
            set => SetPropertyValue(nameof(TRNReference), ref fTRNReference, value);
        }

        [Association("tblSaleVendorCommissions")]
        [Aggregated]
        [SecureField("VendorCommissionAccessView", 0, true)]
        public XPCollection<VendorServiceCommission> VendorCommissions => GetCollection<VendorServiceCommission>();

        /// <summary>
        /// The in-memory value reads Count of the VendorServices collection.
        /// </summary>
        [PersistentAlias("IsNull(VendorServices[IsCancelled = False AND IsSuperceded = False].COUNT(),0)")]
        public int VendorServiceCount => VendorServices.Count;

        [Association("VendorServiceQualificationSale")]
        public XPCollection<VendorServiceQualification> VendorServiceQualifications =>
            GetCollection<VendorServiceQualification>();

        /// <summary>
        /// Aggregated with the sale. Add and remove events run UpdateCommissionAmounts, and
        /// OnDeleting deletes each service with the sale.
        /// </summary>
        [Association("SaleVendorServices")]
        [Aggregated]
        public XPCollection<VendorService> VendorServices => GetCollection<VendorService>();

        /// <summary>
        /// Current revision for vendor services: one more than the highest SaleRevision among
        /// superseded services, or 1 when none are superseded, because of DefaultIfEmpty(0). The
        /// value is cached in the field and is not recomputed when services change until
        /// ResetVendorServiceSaleRevision restores -1.
        /// </summary>
        [NonPersistent]
        public int VendorServiceSaleRevision
        {
            get
            {
                if (fVendorServiceSaleRevision == -1)
                    fVendorServiceSaleRevision = VendorServices.Where(v => v.IsSuperceded)
                        .Select(v => v.SaleRevision).DefaultIfEmpty(0).Max() + 1;
                return fVendorServiceSaleRevision;
            }
        }

        /// <summary>
        /// Before any increment, the superseded revision equals the current one. After
        /// IncrementVendorServiceSaleRevision it holds the value from before the increment, for
        /// example 3 while the current revision is 4.
        /// </summary>
        [NonPersistent]
        public int VendorServiceSupercededSaleRevision =>
            fVendorServiceSupercededSaleRevision == -1
                ? VendorServiceSaleRevision
                : fVendorServiceSupercededSaleRevision;

        /// <summary>
        /// Shared, lazily created field-name builder that hides the base class's Fields. Validation
        /// uses it as Fields.Status.PropertyName and Fields.Category.Is(...).
        /// </summary>
        public new static FieldsClass Fields
        {
            get
            {
                if (fFields == null)
                    fFields = new FieldsClass();
                return fFields;
            }
        }

        [Association]
        [Browsable(false)]
        [Obsolete]
        public XPCollection<SalePayment> Payments => GetCollection<SalePayment>();

        #endregion

        #region Fields and Properties

        #region Private fields

        private SaleCategoryWorkflow currentWorkflow;

        /// <summary>
        /// Persisted LastStatusChange column, written only through SetLastStatusChange.
        /// </summary>
        [PersistentAttribute("LastStatusChange")]
        private DateTime? fLastStatusChange;

        private decimal fEstimatedGrossProfitMonthlyRecurring;

        private decimal fEstimatedGrossProfitOnceOff;

        private ProductGroup fProductGroup;

        private int fEstimatedSalePriceTerm;

        private decimal fEstimatedSalePriceMonthlyRecurring;

        private decimal fEstimatedSalePriceOnceOff;

        private static FieldsClass fFields;
        private User fapprovedBy;
        private DateTime? fapprovedOn;
        private Dealer fBillFromDealer;
        private SaleCategory fcategory;
        private Entity fclient;
        private Entity fclientToBill;
        private SaleClosureExpectationEnum fClosureExpectation;
        private string fComments;
        private SaleCommissionPaymentStatusEnum fCommissionPaymentStatus;
        private User fCompletedBy;
        private DateTime? fCompletedOn;
        private SaleConfidenceLevelEnum fConfidenceLevel;
        private string fContactName;
        private User fDealerManager;
        private string fDealerStatusComment;
        private SaleEngagementType fEngagementType;
        private DateTime? fFinalisedDate;
        private SaleFinance ffinance;
        private int fiD;
        /// <summary>
        /// Set by IncrementVendorServiceSaleRevision and cleared by ResetVendorServiceSaleRevision.
        /// </summary>
        private bool fIncrementVendorServiceSaleRevisionPerformed;
        private string finstallComments;
        private DateTime? finstallDate;
        private Job finstallJob;
        private string fInstallJobDescription;
        private User finvoicedBy;
        private DateTime? finvoicedOn;
        private string fInvoiceReference;
        private bool fIsLeadSourceLocked;
        private LeadSource fLeadSource;
        private string fLeadSourceComment;
        private string fMaximReference;
        private decimal? fMultiplierOverride;
        private string fNCPReference;
        private string fOrderNumber;
        private User fOrderReadyBy;
        private DateTime? fOrderReadyOn;
        private string fPONReference;
        private SaleDealerAssignment fPrimaryDealerAssignment;
        private Product fproduct;
        private Project fProject;
        private User fProjectCoordinator;
        private User fProjectManager;
        private DateTime? fProvisionedDate;
        private User fSaleReadyBy;
        private DateTime? fSaleReadyOn;
        private DateTime fSoldDate;
        private string fSolutionCurrentState;
        private string fSolutionProposed;
        private string fSolutionRisks;
        private SaleStatus fstatus;
        private SalePaymentStatus fStatusPayment;
        private DateTime? fSubmissionDate;
        private string fSupportReference;
        private EntityTBSPTLink ftBSPTClientLink;
        private int ftBSPTSite;
        private User fTechnicalManager;
        private User ftelemarketer;
        private User ftelemarketerManager;
        private decimal fTotalRetailAnnualRevenueProposed;
        private decimal fTotalRetainedEarningsProposed;
        private string fTRNReference;
        /// <summary>
        /// Re-entry guard for UpdateDealerAssignmentPercent.
        /// </summary>
        private bool fUpdatingDealerAssignmentPercent;
        /// <summary>
        /// Cached watcher view; it owns its session, which ResetUsersWatchingCache disposes
        /// together with it.
        /// </summary>
        private XPView fUsersWatching;
        /// <summary>
        /// -1 marks "not computed" for both revision fields; the getters and
        /// ResetVendorServiceSaleRevision rely on this sentinel.
        /// </summary>
        private int fVendorServiceSaleRevision = -1;
        private int fVendorServiceSupercededSaleRevision = -1;

        #endregion

        /// <summary>
        /// Field name constant; FieldsClass exposes a matching PrimarySaleField operand.
        /// </summary>
        public const string PrimarySaleField = "PrimarySale";

        /// <summary>
        /// Builds criteria operands for Sale properties. The constants give plain name strings,
        /// while the properties return a new OperandProperty on each access. Reference properties
        /// return the referenced class's FieldsClass instead, so a path such as Fields.ApprovedBy
        /// continues into User members. Each operand's name comes from GetNestedName applied to the
        /// member name.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass
        {
            public const string PrimarySaleFieldFieldName = "PrimarySaleField";
            public const string fLastStatusChangeFieldName = "fLastStatusChange";
            public const string fTotalContractBalanceFieldName = "fTotalContractBalance";
            public const string fTotalContractPaymentsFieldName = "fTotalContractPayments";
            public const string ftotalContractRepGrossProfitFieldName = "ftotalContractRepGrossProfit";
            public const string ftotalContractRevenueFieldName = "ftotalContractRevenue";
            public const string fTotalRepPaymentsFieldName = "fTotalRepPayments";
            public const string ArchivedFieldName = "Archived";
            public const string IDFieldName = "ID";
            public const string ActivitiesFieldName = "Activities";
            public const string AgeFieldName = "Age";
            public const string ApprovedByFieldName = "ApprovedBy";
            public const string ApprovedByFullnameFieldName = "ApprovedByFullname";
            public const string ApprovedByInitialsFieldName = "ApprovedByInitials";
            public const string ApprovedOnFieldName = "ApprovedOn";
            public const string AttachmentsFieldName = "Attachments";
            public const string BillFromDealerFieldName = "BillFromDealer";
            public const string BillToAccountStatusTitleFieldName = "BillToAccountStatusTitle";
            public const string CallplansFieldName = "Callplans";
            public const string CategoryFieldName = "Category";
            public const string CategoryTitleFieldName = "CategoryTitle";
            public const string ClientFieldName = "Client";
            public const string ClientContactNameFieldName = "ClientContactName";
            public const string ClientContactPhoneFieldName = "ClientContactPhone";
            public const string ClientToBillFieldName = "ClientToBill";
            public const string ClientTradingNameFieldName = "ClientTradingName";
            public const string ClosureExpectationFieldName = "ClosureExpectation";
            public const string CommentsFieldName = "Comments";
            public const string CommissionPaymentStatusFieldName = "CommissionPaymentStatus";
            public const string CompletedByFieldName = "CompletedBy";
            public const string CompletedDisplayFieldName = "CompletedDisplay";
            public const string CompletedOnFieldName = "CompletedOn";
            public const string ConfidenceLevelFieldName = "ConfidenceLevel";
            public const string ContactNameFieldName = "ContactName";
            public const string DealerFieldName = "Dealer";
            public const string DealerAssignmentsFieldName = "DealerAssignments";
            public const string DealerDisplayNameFieldName = "DealerDisplayName";
            public const string DealerManagerFieldName = "DealerManager";
            public const string DealerPaymentsFieldName = "DealerPayments";
            public const string DealerStatusCommentFieldName = "DealerStatusComment";
            public const string DisplayNameFieldName = "DisplayName";
            public const string EngagementTypeFieldName = "EngagementType";
            public const string EngagementTypeTitleFieldName = "EngagementTypeTitle";
            public const string FinalisedDateFieldName = "FinalisedDate";
            public const string FinanceFieldName = "Finance";
            public const string FinanceTitleFieldName = "FinanceTitle";
            public const string InstallCommentsFieldName = "InstallComments";
            public const string InstallDateFieldName = "InstallDate";
            public const string InstallJobFieldName = "InstallJob";
            public const string InstallJobDescriptionFieldName = "InstallJobDescription";
            public const string InstallJobIDFieldName = "InstallJobID";
            public const string InvoicedByFieldName = "InvoicedBy";
            public const string InvoicedOnFieldName = "InvoicedOn";
            public const string InvoiceReferenceFieldName = "InvoiceReference";
            public const string IsApprovedFieldName = "IsApproved";
            public const string IsCompletedFieldName = "IsCompleted";
            public const string IsInvoicedFieldName = "IsInvoiced";
            public const string IsLeadSourceLockedFieldName = "IsLeadSourceLocked";
            public const string IsOrderReadyFieldName = "IsOrderReady";
            public const string IsReadyToOrderFieldName = "IsReadyToOrder";
            public const string IsSaleReadyFieldName = "IsSaleReady";
            public const string LastDealerPaymentDateFieldName = "LastDealerPaymentDate";
            public const string LastStatusChangeFieldName = "LastStatusChange";
            public const string LeadSourceFieldName = "LeadSource";
            public const string LeadSourceCommentFieldName = "LeadSourceComment";
            public const string MaterialsFieldName = "Materials";
            public const string TotalMaterialsGrossProfitFieldName = "TotalMaterialsGrossProfit";
            public const string TotalMaterialsCostPriceFieldName = "TotalMaterialsCostPrice";
            public const string TotalMaterialsSellPriceFieldName = "TotalMaterialsSellPrice";
            public const string EstimatedSalePriceOnceOffFieldName = "EstimatedSalePriceOnceOff";
            public const string EstimatedGrossProfitOnceOffFieldName = "EstimatedGrossProfitOnceOff";
            public const string EstimatedGrossProfitMonthlyRecurringFieldName = "EstimatedGrossProfitMonthlyRecurring";
            public const string EstimatedSalePriceMonthlyRecurringFieldName = "EstimatedSalePriceMonthlyRecurring";
            public const string EstimatedSalePriceTermFieldName = "EstimatedSalePriceTerm";
            public const string EstimatedSalePriceContractValueFieldName = "EstimatedSalePriceContractValue";
            public const string EstimatedGrossProfitContractValueFieldName = "EstimatedGrossProfitContractValue";
            public const string MaximReferenceFieldName = "MaximReference";
            public const string MobileContractsFieldName = "MobileContracts";
            public const string MultiplierOverrideFieldName = "MultiplierOverride";
            public const string NCPReferenceFieldName = "NCPReference";
            public const string NotesFieldName = "Notes";
            public const string OrderNumberFieldName = "OrderNumber";
            public const string OrderReadyByFieldName = "OrderReadyBy";
            public const string OrderReadyOnFieldName = "OrderReadyOn";
            public const string ActiveOnFieldName = "ActiveOn";
            public const string ActiveByFieldName = "ActiveBy";
            public const string PONReferenceFieldName = "PONReference";
            public const string PrimaryDealerAssignmentFieldName = "PrimaryDealerAssignment";
            public const string ProductGroupFieldName = "ProductGroup";
            public const string ProductGroupTitleFieldName = "ProductGroupTitle";
            public const string ProjectFieldName = "Project";
            public const string ProjectCoordinatorFieldName = "ProjectCoordinator";
            public const string ProjectManagerFieldName = "ProjectManager";
            public const string ProvisionedDateFieldName = "ProvisionedDate";
            public const string ReadyToOrderByFieldName = "ReadyToOrderBy";
            public const string ReadyToOrderOnFieldName = "ReadyToOrderOn";
            public const string ReportingAssignmentsFieldName = "ReportingAssignments";
            public const string SaleCommissionsFieldName = "SaleCommissions";
            public const string SaleDateFieldName = "SaleDate";
            public const string SaleReadyByFieldName = "SaleReadyBy";
            public const string SaleReadyOnFieldName = "SaleReadyOn";
            public const string SoldDateFieldName = "SoldDate";
            public const string SolutionCurrentStateFieldName = "SolutionCurrentState";
            public const string SolutionProposedFieldName = "SolutionProposed";
            public const string SolutionRisksFieldName = "SolutionRisks";
            public const string StatusFieldName = "Status";
            public const string StatusPaymentFieldName = "StatusPayment";
            public const string SubmissionDateFieldName = "SubmissionDate";
            public const string SupplierCommissionPaymentsFieldName = "SupplierCommissionPayments";
            public const string SupportReferenceFieldName = "SupportReference";
            public const string TasksFieldName = "Tasks";
            public const string TBSPTClientLinkFieldName = "TBSPTClientLink";
            public const string TBSPTSiteFieldName = "TBSPTSite";
            public const string TechnicalManagerFieldName = "TechnicalManager";
            public const string TelemarketerFieldName = "Telemarketer";
            public const string TelemarketerManagerFieldName = "TelemarketerManager";
            public const string TotalDealerPaymentsFieldName = "TotalDealerPayments";
            public const string TotalDealerPaymentsHeldFieldName = "TotalDealerPaymentsHeld";
            public const string TotalRetailAnnualRevenueFieldName = "TotalRetailAnnualRevenue";
            public const string TotalRetailAnnualRevenueProposedFieldName = "TotalRetailAnnualRevenueProposed";
            public const string TotalRetailOnceOffRevenueFieldName = "TotalRetailOnceOffRevenue";
            public const string TotalRetainedEarningsFieldName = "TotalRetainedEarnings";
            public const string TotalRetainedEarningsSubmittedFieldName = "TotalRetainedEarningsSubmitted";
            public const string TotalRetainedEarningsPendingFieldName = "TotalRetainedEarningsPending";
            public const string TotalRetainedEarningsPaidFieldName = "TotalRetainedEarningsPaid";
            public const string TotalRetainedEarningsProposedFieldName = "TotalRetainedEarningsProposed";
            public const string TotalRetainedEarningsPaymentsToDateFieldName = "TotalRetainedEarningsPaymentsToDate";
            public const string TotalSaleCommissionsPaidFieldName = "TotalSaleCommissionsPaid";
            public const string TotalSaleCommissionAwaitingPaymentFieldName = "TotalSaleCommissionAwaitingPayment";
            public const string TotalSaleCommissionsFieldName = "TotalSaleCommissions";
            public const string TotalSaleCommissionsPendingFieldName = "TotalSaleCommissionsPending";
            public const string TotalSaleCommissionsSubmittedFieldName = "TotalSaleCommissionsSubmitted";
            public const string TotalSupplierAnnualRetailRevenueExpectedFieldName = "TotalSupplierAnnualRetailRevenueExpected";
            public const string TotalSupplierCommissionsAbsorbedFieldName = "TotalSupplierCommissionsAbsorbed";
            public const string TotalSupplierCommissionsFieldName = "TotalSupplierCommissions";
            public const string TotalSupplierCommissionsPendingFieldName = "TotalSupplierCommissionsPending";
            public const string TotalSupplierCommissionsSubmittedFieldName = "TotalSupplierCommissionsSubmitted";
            public const string TotalSupplierCommissionsPaidFieldName = "TotalSupplierCommissionsPaid";
            public const string TotalSupplierCommissionsAwaitingPaymentFieldName = "TotalSupplierCommissionsAwaitingPayment";
            public const string TotalSupplierCommissionsReceivedFieldName = "TotalSupplierCommissionsReceived";
            public const string TotalSupplierCommissionsWithheldFieldName = "TotalSupplierCommissionsWithheld";
            public const string TRNReferenceFieldName = "TRNReference";
            public const string VendorCommissionsFieldName = "VendorCommissions";
            public const string VendorServiceCountFieldName = "VendorServiceCount";
            public const string VendorServiceQualificationsFieldName = "VendorServiceQualifications";
            public const string VendorServicesFieldName = "VendorServices";
            public const string PaymentsFieldName = "Payments";
            public const string AddressFieldName = "Address";
            public const string AddressDetailFieldName = "AddressDetail";

            public FieldsClass()
            {
            }

            /// <summary>
            /// Prefixed constructor, used the same way this class builds User.FieldsClass and the
            /// others for its reference properties.
            /// </summary>
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public OperandProperty PrimarySaleField => new OperandProperty(GetNestedName(nameof(PrimarySaleField)));

            public OperandProperty fLastStatusChange => new OperandProperty(GetNestedName(nameof(fLastStatusChange)));

            public OperandProperty fTotalContractBalance =>
                new OperandProperty(GetNestedName(nameof(fTotalContractBalance)));

            public OperandProperty fTotalContractPayments =>
                new OperandProperty(GetNestedName(nameof(fTotalContractPayments)));

            public OperandProperty ftotalContractRepGrossProfit =>
                new OperandProperty(GetNestedName(nameof(ftotalContractRepGrossProfit)));

            public OperandProperty ftotalContractRevenue =>
                new OperandProperty(GetNestedName(nameof(ftotalContractRevenue)));

            public OperandProperty fTotalRepPayments => new OperandProperty(GetNestedName(nameof(fTotalRepPayments)));
            public OperandProperty Archived => new OperandProperty(GetNestedName(nameof(Archived)));
            public OperandProperty ID => new OperandProperty(GetNestedName(nameof(ID)));
            public OperandProperty Activities => new OperandProperty(GetNestedName(nameof(Activities)));
            public OperandProperty Age => new OperandProperty(GetNestedName(nameof(Age)));
            /// <summary>
            /// Reference properties return the target type's FieldsClass, so the path can continue
            /// into that type's members.
            /// </summary>
            public User.FieldsClass ApprovedBy => new User.FieldsClass(GetNestedName(nameof(ApprovedBy)));

            public OperandProperty ApprovedByFullname =>
                new OperandProperty(GetNestedName(nameof(ApprovedByFullname)));

            public OperandProperty ApprovedByInitials =>
                new OperandProperty(GetNestedName(nameof(ApprovedByInitials)));

            public OperandProperty ApprovedOn => new OperandProperty(GetNestedName(nameof(ApprovedOn)));
            public OperandProperty Attachments => new OperandProperty(GetNestedName(nameof(Attachments)));
            public Data.Objects.Dealer.FieldsClass BillFromDealer => new Data.Objects.Dealer.FieldsClass(GetNestedName(nameof(BillFromDealer)));

            public OperandProperty BillToAccountStatusTitle =>
                new OperandProperty(GetNestedName(nameof(BillToAccountStatusTitle)));

            public OperandProperty Callplans => new OperandProperty(GetNestedName(nameof(Callplans)));
            public SaleCategory.FieldsClass Category => new SaleCategory.FieldsClass(GetNestedName(nameof(Category)));
            public OperandProperty CategoryTitle => new OperandProperty(GetNestedName(nameof(CategoryTitle)));
            public Entity.FieldsClass Client => new Entity.FieldsClass(GetNestedName(nameof(Client)));
            public OperandProperty ClientContactName => new OperandProperty(GetNestedName(nameof(ClientContactName)));

            public OperandProperty ClientContactPhone =>
                new OperandProperty(GetNestedName(nameof(ClientContactPhone)));

            public Entity.FieldsClass ClientToBill => new Entity.FieldsClass(GetNestedName(nameof(ClientToBill)));

            public OperandProperty ClientTradingName =>
                new OperandProperty(GetNestedName(nameof(ClientTradingName)));

            public OperandProperty ClosureExpectation =>
                new OperandProperty(GetNestedName(nameof(ClosureExpectation)));

            public OperandProperty Comments => new OperandProperty(GetNestedName(nameof(Comments)));

            public OperandProperty CommissionPaymentStatus =>
                new OperandProperty(GetNestedName(nameof(CommissionPaymentStatus)));

            public User.FieldsClass CompletedBy => new User.FieldsClass(GetNestedName(nameof(CompletedBy)));
            public OperandProperty CompletedDisplay => new OperandProperty(GetNestedName(nameof(CompletedDisplay)));
            public OperandProperty CompletedOn => new OperandProperty(GetNestedName(nameof(CompletedOn)));

            public OperandProperty ConfidenceLevel =>
                new OperandProperty(GetNestedName(nameof(ConfidenceLevel)));

            public OperandProperty ContactName => new OperandProperty(GetNestedName(nameof(ContactName)));
            public Dealer.FieldsClass Dealer => new Dealer.FieldsClass(GetNestedName(nameof(Dealer)));

            public OperandProperty DealerAssignments =>
                new OperandProperty(GetNestedName(nameof(DealerAssignments)));

            public OperandProperty DealerDisplayName => new OperandProperty(GetNestedName(nameof(DealerDisplayName)));
            public User.FieldsClass DealerManager => new User.FieldsClass(GetNestedName(nameof(DealerManager)));
            public OperandProperty DealerPayments => new OperandProperty(GetNestedName(nameof(DealerPayments)));

            public OperandProperty DealerStatusComment =>
                new OperandProperty(GetNestedName(nameof(DealerStatusComment)));

            public OperandProperty DisplayName => new OperandProperty(GetNestedName(nameof(DisplayName)));

            public SaleEngagementType.FieldsClass EngagementType =>
                new SaleEngagementType.FieldsClass(GetNestedName(nameof(EngagementType)));

            public OperandProperty EngagementTypeTitle =>
                new OperandProperty(GetNestedName(nameof(EngagementTypeTitle)));

            public OperandProperty FinalisedDate => new OperandProperty(GetNestedName(nameof(FinalisedDate)));
            public SaleFinance.FieldsClass Finance => new SaleFinance.FieldsClass(GetNestedName(nameof(Finance)));
            public OperandProperty FinanceTitle => new OperandProperty(GetNestedName(nameof(FinanceTitle)));
            public OperandProperty InstallComments => new OperandProperty(GetNestedName(nameof(InstallComments)));
            public OperandProperty InstallDate => new OperandProperty(GetNestedName(nameof(InstallDate)));
            public Job.FieldsClass InstallJob => new Job.FieldsClass(GetNestedName(nameof(InstallJob)));

            public OperandProperty InstallJobDescription =>
                new OperandProperty(GetNestedName(nameof(InstallJobDescription)));

            public OperandProperty InstallJobID => new OperandProperty(GetNestedName(nameof(InstallJobID)));
            public User.FieldsClass InvoicedBy => new User.FieldsClass(GetNestedName(nameof(InvoicedBy)));
            public OperandProperty InvoicedOn => new OperandProperty(GetNestedName(nameof(InvoicedOn)));

            public OperandProperty InvoiceReference =>
                new OperandProperty(GetNestedName(nameof(InvoiceReference)));

            public OperandProperty IsApproved => new OperandProperty(GetNestedName(nameof(IsApproved)));
            public OperandProperty IsCompleted => new OperandProperty(GetNestedName(nameof(IsCompleted)));
            public OperandProperty IsInvoiced => new OperandProperty(GetNestedName(nameof(IsInvoiced)));

            public OperandProperty IsLeadSourceLocked =>
                new OperandProperty(GetNestedName(nameof(IsLeadSourceLocked)));

            public OperandProperty IsOrderReady => new OperandProperty(GetNestedName(nameof(IsOrderReady)));
            public OperandProperty IsReadyToOrder => new OperandProperty(GetNestedName(nameof(IsReadyToOrder)));
            public OperandProperty IsSaleReady => new OperandProperty(GetNestedName(nameof(IsSaleReady)));

            public OperandProperty LastDealerPaymentDate =>
                new OperandProperty(GetNestedName(nameof(LastDealerPaymentDate)));

            public OperandProperty LastStatusChange => new OperandProperty(GetNestedName(nameof(LastStatusChange)));
            public LeadSource.FieldsClass LeadSource => new LeadSource.FieldsClass(GetNestedName(nameof(LeadSource)));

            public OperandProperty LeadSourceComment =>
                new OperandProperty(GetNestedName(nameof(LeadSourceComment)));

            public OperandProperty Materials => new OperandProperty(GetNestedName(nameof(Materials)));

            public OperandProperty TotalMaterialsGrossProfit =>
                new OperandProperty(GetNestedName(nameof(TotalMaterialsGrossProfit)));

            public OperandProperty TotalMaterialsCostPrice =>
                new OperandProperty(GetNestedName(nameof(TotalMaterialsCostPrice)));

            public OperandProperty TotalMaterialsSellPrice =>
                new OperandProperty(GetNestedName(nameof(TotalMaterialsSellPrice)));

            public OperandProperty EstimatedSalePriceOnceOff =>
                new OperandProperty(GetNestedName(nameof(EstimatedSalePriceOnceOff)));

            public OperandProperty EstimatedGrossProfitOnceOff =>
                new OperandProperty(GetNestedName(nameof(EstimatedGrossProfitOnceOff)));

            public OperandProperty EstimatedGrossProfitMonthlyRecurring =>
                new OperandProperty(GetNestedName(nameof(EstimatedGrossProfitMonthlyRecurring)));

            public OperandProperty EstimatedSalePriceMonthlyRecurring =>
                new OperandProperty(GetNestedName(nameof(EstimatedSalePriceMonthlyRecurring)));

            public OperandProperty EstimatedSalePriceTerm =>
                new OperandProperty(GetNestedName(nameof(EstimatedSalePriceTerm)));

            public OperandProperty EstimatedSalePriceContractValue =>
                new OperandProperty(GetNestedName(nameof(EstimatedSalePriceContractValue)));

            public OperandProperty EstimatedGrossProfitContractValue =>
                new OperandProperty(GetNestedName(nameof(EstimatedGrossProfitContractValue)));

            public OperandProperty MaximReference => new OperandProperty(GetNestedName(nameof(MaximReference)));
            public OperandProperty MobileContracts => new OperandProperty(GetNestedName(nameof(MobileContracts)));
            public OperandProperty MultiplierOverride => new OperandProperty(GetNestedName(nameof(MultiplierOverride)));
            public OperandProperty NCPReference => new OperandProperty(GetNestedName(nameof(NCPReference)));
            public OperandProperty Notes => new OperandProperty(GetNestedName(nameof(Notes)));

            public OperandProperty OrderNumber => new OperandProperty(GetNestedName(nameof(OrderNumber)));

            public User.FieldsClass OrderReadyBy => new User.FieldsClass(GetNestedName(nameof(OrderReadyBy)));
            public OperandProperty OrderReadyOn => new OperandProperty(GetNestedName(nameof(OrderReadyOn)));

            public OperandProperty ActiveOn => new OperandProperty(GetNestedName(nameof(ActiveOn)));
            public User.FieldsClass ActiveBy => new User.FieldsClass(GetNestedName(nameof(ActiveBy)));

            public OperandProperty PONReference => new OperandProperty(GetNestedName(nameof(PONReference)));

            public SaleDealerAssignment.FieldsClass PrimaryDealerAssignment =>
                new SaleDealerAssignment.FieldsClass(GetNestedName(nameof(PrimaryDealerAssignment)));

            public ProductGroup.FieldsClass ProductGroup => new ProductGroup.FieldsClass(GetNestedName(nameof(ProductGroup)));

            public OperandProperty ProductGroupTitle =>
                new OperandProperty(GetNestedName(nameof(ProductGroupTitle)));

            public Project.FieldsClass Project => new Project.FieldsClass(GetNestedName(nameof(Project)));
            public User.FieldsClass ProjectCoordinator => new User.FieldsClass(GetNestedName(nameof(ProjectCoordinator)));
            public User.FieldsClass ProjectManager => new User.FieldsClass(GetNestedName(nameof(ProjectManager)));

            public OperandProperty ProvisionedDate =>
                new OperandProperty(GetNestedName(nameof(ProvisionedDate)));

            public User.FieldsClass ReadyToOrderBy => new User.FieldsClass(GetNestedName(nameof(ReadyToOrderBy)));

            public OperandProperty ReadyToOrderOn => new OperandProperty(GetNestedName(nameof(ReadyToOrderOn)));

            public OperandProperty ReportingAssignments =>
                new OperandProperty(GetNestedName(nameof(ReportingAssignments)));

            public OperandProperty SaleCommissions => new OperandProperty(GetNestedName(nameof(SaleCommissions)));
            public OperandProperty SaleDate => new OperandProperty(GetNestedName(nameof(SaleDate)));
            public User.FieldsClass SaleReadyBy => new User.FieldsClass(GetNestedName(nameof(SaleReadyBy)));
            public OperandProperty SaleReadyOn => new OperandProperty(GetNestedName(nameof(SaleReadyOn)));
            public OperandProperty SoldDate => new OperandProperty(GetNestedName(nameof(SoldDate)));

            public OperandProperty SolutionCurrentState =>
                new OperandProperty(GetNestedName(nameof(SolutionCurrentState)));

            public OperandProperty SolutionProposed => new OperandProperty(GetNestedName(nameof(SolutionProposed)));
            public OperandProperty SolutionRisks => new OperandProperty(GetNestedName(nameof(SolutionRisks)));
            public SaleStatus.FieldsClass Status => new SaleStatus.FieldsClass(GetNestedName(nameof(Status)));
            public SalePaymentStatus.FieldsClass StatusPayment => new SalePaymentStatus.FieldsClass(GetNestedName(nameof(StatusPayment)));
            public OperandProperty SubmissionDate => new OperandProperty(GetNestedName(nameof(SubmissionDate)));

            public OperandProperty SupplierCommissionPayments =>
                new OperandProperty(GetNestedName(nameof(SupplierCommissionPayments)));

            public OperandProperty SupportReference => new OperandProperty(GetNestedName(nameof(SupportReference)));
            public OperandProperty Tasks => new OperandProperty(GetNestedName(nameof(Tasks)));
            /// <summary>
            /// TBSPTClientLink uses the base FieldsClass, so only base members can follow it in a
            /// path.
            /// </summary>
            public BaseObject.FieldsClass TBSPTClientLink => new BaseObject.FieldsClass(GetNestedName(nameof(TBSPTClientLink)));
            public OperandProperty TBSPTSite => new OperandProperty(GetNestedName(nameof(TBSPTSite)));
            public User.FieldsClass TechnicalManager => new User.FieldsClass(GetNestedName(nameof(TechnicalManager)));
            public User.FieldsClass Telemarketer => new User.FieldsClass(GetNestedName(nameof(Telemarketer)));
            public User.FieldsClass TelemarketerManager => new User.FieldsClass(GetNestedName(nameof(TelemarketerManager)));

            public OperandProperty TotalDealerPayments =>
                new OperandProperty(GetNestedName(nameof(TotalDealerPayments)));

            public OperandProperty TotalDealerPaymentsHeld =>
                new OperandProperty(GetNestedName(nameof(TotalDealerPaymentsHeld)));

            public OperandProperty TotalRetailAnnualRevenue =>
                new OperandProperty(GetNestedName(nameof(TotalRetailAnnualRevenue)));

            public OperandProperty TotalRetailAnnualRevenueProposed =>
                new OperandProperty(GetNestedName(nameof(TotalRetailAnnualRevenueProposed)));

            public OperandProperty TotalRetailOnceOffRevenue =>
                new OperandProperty(GetNestedName(nameof(TotalRetailOnceOffRevenue)));

            public OperandProperty TotalRetainedEarnings =>
                new OperandProperty(GetNestedName(nameof(TotalRetainedEarnings)));

            public OperandProperty TotalRetainedEarningsSubmitted =>
                new OperandProperty(GetNestedName(nameof(TotalRetainedEarningsSubmitted)));

            public OperandProperty TotalRetainedEarningsPending =>
                new OperandProperty(GetNestedName(nameof(TotalRetainedEarningsPending)));

            public OperandProperty TotalRetainedEarningsPaid =>
                new OperandProperty(GetNestedName(nameof(TotalRetainedEarningsPaid)));

            public OperandProperty TotalRetainedEarningsProposed =>
                new OperandProperty(GetNestedName(nameof(TotalRetainedEarningsProposed)));

            public OperandProperty TotalRetainedEarningsPaymentsToDate =>
                new OperandProperty(GetNestedName(nameof(TotalRetainedEarningsPaymentsToDate)));

            public OperandProperty TotalSaleCommissionsPaid =>
                new OperandProperty(GetNestedName(nameof(TotalSaleCommissionsPaid)));

            public OperandProperty TotalSaleCommissionAwaitingPayment => new OperandProperty(
                GetNestedName(nameof(TotalSaleCommissionAwaitingPayment)));

            public OperandProperty TotalSaleCommissions =>
                new OperandProperty(GetNestedName(nameof(TotalSaleCommissions)));

            public OperandProperty TotalSaleCommissionsPending =>
                new OperandProperty(GetNestedName(nameof(TotalSaleCommissionsPending)));

            public OperandProperty TotalSaleCommissionsSubmitted =>
                new OperandProperty(GetNestedName(nameof(TotalSaleCommissionsSubmitted)));

            public OperandProperty TotalSupplierAnnualRetailRevenueExpected => new OperandProperty(
                GetNestedName(nameof(TotalSupplierAnnualRetailRevenueExpected)));

            public OperandProperty TotalSupplierCommissionsAbsorbed => new OperandProperty(
                GetNestedName(nameof(TotalSupplierCommissionsAbsorbed)));

            public OperandProperty TotalSupplierCommissions =>
                new OperandProperty(GetNestedName(nameof(TotalSupplierCommissions)));

            public OperandProperty TotalSupplierCommissionsPending => new OperandProperty(
                GetNestedName(nameof(TotalSupplierCommissionsPending)));

            public OperandProperty TotalSupplierCommissionsSubmitted => new OperandProperty(
                GetNestedName(nameof(TotalSupplierCommissionsSubmitted)));

            public OperandProperty TotalSupplierCommissionsPaid => new OperandProperty(
                GetNestedName(nameof(TotalSupplierCommissionsPaid)));

            public OperandProperty TotalSupplierCommissionsAwaitingPayment => new OperandProperty(
                GetNestedName(nameof(TotalSupplierCommissionsAwaitingPayment)));

            public OperandProperty TotalSupplierCommissionsReceived => new OperandProperty(
                GetNestedName(nameof(TotalSupplierCommissionsReceived)));

            public OperandProperty TotalSupplierCommissionsWithheld => new OperandProperty(
                GetNestedName(nameof(TotalSupplierCommissionsWithheld)));

            public OperandProperty TRNReference => new OperandProperty(GetNestedName(nameof(TRNReference)));
            public OperandProperty VendorCommissions => new OperandProperty(GetNestedName(nameof(VendorCommissions)));
            public OperandProperty VendorServiceCount => new OperandProperty(GetNestedName(nameof(VendorServiceCount)));

            public OperandProperty VendorServiceQualifications => new OperandProperty(
                GetNestedName(nameof(VendorServiceQualifications)));

            public OperandProperty VendorServices => new OperandProperty(GetNestedName(nameof(VendorServices)));
            /// <summary>
            /// Obsolete, like the Payments collection it names.
            /// </summary>
            [Obsolete] public OperandProperty Payments => new OperandProperty(GetNestedName(nameof(Payments)));

            /// <summary>
            ///     Used for the address fields, this allows us to display client address fields
            /// </summary>
            public OperandProperty Address => new OperandProperty(GetNestedName(nameof(Address)));

            /// <summary>
            /// Operand for AddressDetail, which exposes the client as the address source.
            /// </summary>
            public OperandProperty AddressDetail => new OperandProperty(GetNestedName(nameof(AddressDetail)));
        }

        /// <summary>
        /// Stored through CommissionPaymentStatus. The explicit values fix each member's stored
        /// integer, so members can be reordered without changing saved data.
        /// </summary>
        public enum SaleCommissionPaymentStatusEnum
        {
            Ready = 0,
            HoldPayment = 1,
            WithholdPayment = 2,
            CustomPricing = 3
        }

        #endregion
    }
}
