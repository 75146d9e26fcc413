/*
 * Seeds a database with the minimum rows the rest of the program looks up. These are a settings
 * row, a system account and an admin super user, an office dealer with its status chain and
 * category, and default sale deal split, sale, job, action category and client account statuses.
 * InitializeDB runs the steps in a fixed order on one UnitOfWork. Each step first queries for
 * existing rows, creates or flags records only when none qualify, and commits as it goes. On a
 * database that already holds these rows the steps change nothing, and a failure inside a step
 * surfaces as an exception with a step-specific message.
 */
using System;
using DevExpress.Xpo;
using Expand.Data.Objects;
using DevExpress.Data.Filtering;

namespace Expand.Data.Db
{
    public class DbDataInitializer
    {
        /// <summary>
        /// Creates a timed "LAB" labour category only when the table holds no action category at
        /// all. Any existing row, whatever its values, leaves the table untouched.
        /// </summary>
        public static void InitializeActionCategory(UnitOfWork Session)
        {
            try
            {
                if (Session.FindObject<ActionCategory>(null) == null)
                {
                    ActionCategory ActionCategory = new ActionCategory(Session);
                    ActionCategory.ID = "LAB";
                    ActionCategory.Code = "Lbr";
                    ActionCategory.Title = "Labour";
                    ActionCategory.IsTimed = true;

                    Session.CommitChanges();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not obtain default action category");
            }
        }

        /// <summary>
        /// Guarantees a client account status flagged IsDefault. An existing default is left alone;
        /// otherwise the first status found is promoted, and only an empty table gets a new "COD"
        /// status. A commit happens only when something was flagged or created.
        /// </summary>
        public static void InitializeClientAccountStatus(UnitOfWork Session)
        {
            try
            {
                var status = Session.FindObject<EntityAccountStatus>(EntityAccountStatus.Fields.IsDefault == true);
                if (status == null)
                {
                    status = Session.FindObject<EntityAccountStatus>(null);
                    if (status == null)
                    {
                        status = new EntityAccountStatus(Session);
                        status.Title = "COD";
                    }
                    status.IsDefault = true;
                    Session.CommitChanges();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not obtain default Client Account Status");
            }
        }

        /// <summary>
        /// Runs every initializer on the same session in this order, so later steps see earlier
        /// commits. Log, when supplied, receives progress messages only from the user and dealer
        /// steps, the only ones that accept it.
        /// </summary>
        public static void InitializeDB(UnitOfWork Session, Action<string> Log = null)
        {
            // Initialise Setting
            InitializeSetting(Session);

            // Initialise Users
            InitializeSystemAndAdminUsers(Session, Log);

            // initialize Dealers
            InitializeDealer(Session, Log);

            // Initialise Sale Deal Split
            InitializeSaleDealSplit(Session);

            // Initialise Sale Status
            InitializeSaleStatus(Session);

            // Initialise Job Status
            InitializeJobStatus(Session);

            // Initialise Default Action Category
            InitializeActionCategory(Session);

            // Initialise Default Client Account Status
            InitializeClientAccountStatus(Session);
        }

        /// <summary>
        /// Creates an "OFFICE" dealer only when no dealer exists. Before that it reuses or builds,
        /// in turn, an active DealerStatusState, a DealerStatus whose state is active, and a
        /// DealerCategory. Each new record is committed before the dealer is linked to them.
        /// </summary>
        public static void InitializeDealer(UnitOfWork Session, Action<string> Log = null)
        {
            try
            {
                if (Session.FindObject<Dealer>(null) == null)
                {
                    if (Log != null) Log("Dealer record not initialised, initialising Dealer now");

                    // The state must be settled before the status below, because the status is
                    // looked up through its State.IsActive path and a new status is pointed at
                    // this state.
                    var dealerState = Session.FindObject<DealerStatusState>(DealerStatusState.Fields.IsActive == true);
                    if (dealerState == null)
                    {
                        if (Log != null) Log("Dealer Active Status State not initialised, initialising Dealer Status State now");
                        dealerState = new DealerStatusState(Session);
                        dealerState.Title = "Active";
                        dealerState.IsActive = true;
                        Session.CommitChanges();
                    }

                    // Matches any status whose related state is active, not necessarily the state
                    // found above. For example, an existing status on another active state is
                    // reused as is.
                    var dealerStatus = Session.FindObject<DealerStatus>(DealerStatus.Fields.State.IsActive == true);
                    if (dealerStatus == null)
                    {
                        if (Log != null) Log("Dealer Active Status not initialised, initialising Dealer Status now");
                        dealerStatus = new DealerStatus(Session);
                        dealerStatus.Title = "Current";
                        dealerStatus.State = dealerState;
                        Session.CommitChanges();
                    }

                    // Any existing category is reused; "General" is created only for an empty
                    // table.
                    var dealerCategory = Session.FindObject<DealerCategory>(null);
                    if (dealerCategory == null)
                    {
                        dealerCategory = new DealerCategory(Session);
                        dealerCategory.Title = "General";
                        Session.CommitChanges();
                    }

                    Dealer dealer = new Dealer(Session);
                    dealer.Status = dealerStatus;
                    dealer.Category = dealerCategory;
                    dealer.TradingName = "Office";
                    dealer.Code = "OFFICE";
                    Session.CommitChanges();
                }
            }
            catch (Exception ex)
            {
                // Unlike the other steps, this one wraps failures in a MissingDealerException that
                // carries the original exception as its inner exception.
                throw new MissingDealerException("Could not obtain an active Dealer", ex);
            }
        }

        /// <summary>
        /// Settles a default job status the same way as the client account status step: keep an
        /// existing default, else promote the first row, else create "Active". Then, if no job
        /// status categories exist yet, it sorts every job status into one of two new categories.
        /// </summary>
        public static void InitializeJobStatus(UnitOfWork Session)
        {
            try
            {
                var status = Session.FindObject<JobStatus>(JobStatus.Fields.IsDefault == true);
                if (status == null)
                {
                    status = Session.FindObject<JobStatus>(null);
                    if (status == null)
                    {
                        status = new JobStatus(Session);
                        status.Title = "Active";
                    }
                    status.IsDefault = true;
                    Session.CommitChanges();
                }

                if (Session.FindObject<JobStatusCategory>(null) == null)
                {
                    // The first two categories will be "main" and Inactive. Any new customization will be added at the lowest value. 
                    JobStatusCategory Inactive = null;
                    JobStatusCategory Main = null;
                    // InTransaction evaluation includes objects held in this session that are not
                    // yet committed. Each category is created lazily, on the first status that
                    // needs it. For example, with three active statuses and none inactive, only
                    // "Main Process" is created and all three point at it.
                    using (var Statuses = new XPCollection<JobStatus>(PersistentCriteriaEvaluationBehavior.InTransaction, Session))
                    {
                        foreach (var item in Statuses)
                        {
                            if (item.Inactive)
                            {
                                if (Inactive == null)
                                {
                                    Inactive = new JobStatusCategory(Session);
                                    Inactive.Title = "Inactive Statuses";
                                    Inactive.Inactive = true;
                                }
                                item.Category = Inactive;
                            }
                            else
                            {
                                if (Main == null)
                                {
                                    Main = new JobStatusCategory(Session);
                                    Main.Title = "Main Process";
                                    Main.Inactive = false;
                                }
                                item.Category = Main;
                            }
                        }
                    }

                    // A single commit saves the new categories and every status reassignment
                    // together.
                    Session.CommitChanges();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not obtain default job status");
            }
        }

        /// <summary>
        /// Function to initialize the SaleDealSplit table
        /// </summary>
        public static void InitializeSaleDealSplit(UnitOfWork Session)
        {
            // Uses the same default-selection pattern: keep an IsDefault split, else promote any
            // split, else create a split titled "100%" with Rep1Percent set to 1.
            try
            {
                SaleDealSplit saleDealSplit = Session.FindObject<SaleDealSplit>(SaleDealSplit.Fields.IsDefault == true);
                if (saleDealSplit == null)
                {
                    saleDealSplit = Session.FindObject<SaleDealSplit>(null);
                    if (saleDealSplit == null)
                    {
                        saleDealSplit = new SaleDealSplit(Session);
                        saleDealSplit.Title = "100%";
                        saleDealSplit.Rep1Percent = 1;
                    }
                    saleDealSplit.IsDefault = true;
                    Session.CommitChanges();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not obtain default Sale Deal Split");
            }
        }

        /// <summary>
        /// The fallback differs from the other default steps: only an open status (IsClosed false)
        /// may be promoted to default. A table holding only closed statuses therefore gets a new
        /// "Active" status beside them.
        /// </summary>
        public static void InitializeSaleStatus(UnitOfWork Session)
        {
            try
            {
                var status = Session.FindObject<SaleStatus>(SaleStatus.Fields.IsDefault == true);
                if (status == null)
                {
                    status = Session.FindObject<SaleStatus>(SaleStatus.Fields.IsClosed == false);
                    if (status == null)
                    {
                        status = new SaleStatus(Session);
                        status.Title = "Active";
                    }
                    status.IsDefault = true;
                    Session.CommitChanges();
                }

                // Categories are built as for job statuses. Inactive statuses go to "Inactive
                // Statuses" and all others to "Main Process", and a category is created only if
                // some status lands in it.
                if (Session.FindObject<SaleStatusCategory>(null) == null)
                {
                    // The first two categories will be "main" and Inactive. Any new customization will be added at the lowest value. 
                    SaleStatusCategory Inactive = null;
                    SaleStatusCategory Main = null;
                    using (var Statuses = new XPCollection<SaleStatus>(PersistentCriteriaEvaluationBehavior.InTransaction, Session))
                    {
                        foreach (var item in Statuses)
                        {
                            if (item.Inactive)
                            {
                                if (Inactive == null)
                                {
                                    Inactive = new SaleStatusCategory(Session);
                                    Inactive.Title = "Inactive Statuses";
                                    Inactive.Inactive = true;
                                }
                                item.Category = Inactive;
                            }
                            else
                            {
                                if (Main == null)
                                {
                                    Main = new SaleStatusCategory(Session);
                                    Main.Title = "Main Process";
                                    Main.Inactive = false;
                                }
                                item.Category = Main;
                            }
                        }
                    }

                    Session.CommitChanges();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not obtain default Sale Status");
            }
        }

        #region Employees And Users

        /// <summary>
        /// Function to Initialize the Setting Table
        /// </summary>
        /// <param name="Session"></param>
        public static void InitializeSetting(UnitOfWork Session)
        {
            // Creates a settings row only when none exists, with client hardware auto-authorised
            // and the tax rate set to 0.1. An existing row is not updated.
            try
            {
                if (Session.FindObject<Setting>(null) == null)
                {
                    Setting Add = new Setting(Session);
                    Add.AutoAuthoriseClientHardware = true;
                    Add.CurrentTaxRate = 0.1m;
                    Session.CommitChanges();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not obtain setting", ex);
            }
        }

        /// <summary>
        /// Function to Initialize the Users : SuperUser Table
        /// </summary>
        public static void InitializeSystemAndAdminUsers(UnitOfWork Session, Action<string> Log = null)
        {
            // Runs two independent checks. The "bms.system" account is looked up by username, and
            // the admin super user is created only when no SuperUser other than that system
            // account exists.
            try
            {
                if (Session.FindObject<User>(User.Fields.Username == "bms.system") == null)
                {
                    if (Log != null) Log("BMS System user not initialised, initialising BMS System now");
                    User user = new User(Session);
                    user.Username = "bms.system";
                    user.Fullname = "BMS System Account";
                    user.Password = String.Empty;
                    Session.CommitChanges();
                }

                // The NotOperator keeps the system account from counting here. Any other
                // SuperUser, under any name, prevents "admin" from being created.
                if (Session.FindObject<SuperUser>(new NotOperator(SuperUser.Fields.Username == "bms.system")) == null)
                {
                    if (Log != null) Log("Database users not initialised, initialising default users now");

                    SuperUser user = new SuperUser(Session);
                    user.Username = "admin";
                    user.Password = "admin";
                    user.Fullname = "BMS Admin";
                    user.AllowLogin = true;
                    Session.CommitChanges();
                }
            }
            catch (Exception ex)
            {
                throw new MissingUsernameException("Could not obtain user count/setup default users", ex);
            }
        }

        #endregion
    }
}
