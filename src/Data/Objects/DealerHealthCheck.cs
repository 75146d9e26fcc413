/*
 * Runs a completeness check on a dealer's record and reports each check as a pass or fail item.
 * Three entry points gather the inputs into DealerHealthCheckArgs: one takes an ID and reads
 * everything with a single XPO view query whose aggregates count vendors and users in the
 * database. Another takes an already loaded Dealer and walks its collections, and the third takes
 * args the caller fills in. Every path ends in Perform(DealerHealthCheckArgs), which builds a
 * DealerHealthCheckResult holding fifteen items; the result succeeds only when it has items and
 * every item passes. PerformAndUpdate(int) then writes the outcome and a UTC timestamp straight to
 * tblDealer, while DealerHealthCheckResult.UpdateDealerRecord saves it through the Dealer object
 * instead.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Extensions;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Expand.Data.Objects
{
    /// <summary>
    /// Holds no state; each static method opens and disposes its own sessions.
    /// </summary>
    public class DealerHealthCheck
    {
        /// <summary>
        /// Runs the check first, then stores its outcome with a raw UPDATE in a second session. If
        /// Perform throws because the ID does not exist, no update runs and the exception reaches
        /// the caller.
        /// </summary>
        public static DealerHealthCheckResult PerformAndUpdate(int dealerId)
        {
            var check = Perform(dealerId);

            using (ExpandSession xpoSession = DataModule.CreateSession())
            {
                // Writes the current UTC time formatted as "yyyyMMdd HH:mm:ss" and the pass flag
                // as 1 or 0, matching the row by ID; the column names go in through the bracketed
                // {0} and {2} placeholders.
                xpoSession.ExecuteNonQuery(string.Format("UPDATE tblDealer SET [{0}] = '{1}', [{2}] = {3} WHERE ID = {4}", "LastHealthCheck", DateTime.UtcNow.ToString("yyyyMMdd HH:mm:ss"), "LastHealthCheckResult", check.Success ? 1 : 0, dealerId));
            }

            return check;
        }

        public static Task<DealerHealthCheckResult> PerformAsync(int dealerId)
        {
            // Runs the ID lookup on the thread pool; a missing dealer surfaces as an
            // InvalidOperationException when the task is awaited. Nothing is written to the
            // database on this path.
            return Task<DealerHealthCheckResult>.Run(() =>
            {
                return Perform(dealerId);
            });
        }

        /// <summary>
        /// Reads every input in one query: the view selects only the listed columns and related
        /// names, and the AggregateOperand columns let the database count vendors and users instead
        /// of loading those collections.
        /// </summary>
        public static DealerHealthCheckResult Perform(int dealerId)
        {
            using (ExpandSession xpoSession = DataModule.CreateSession())
            {
                // The criteria match the key, so the view yields at most one row.
                XPView view = xpoSession.GetView<Dealer>(Dealer.Fields.ID == dealerId.ToOperandValue());
                view.AddProperty(Dealer.Fields.TradingName);
                view.AddProperty(Dealer.Fields.LegalName);
                view.AddProperty(Dealer.Fields.ABN);
                // The address aliases always give their separators, so the parts are read and
                // joined here as the Dealer getters join them.
                view.AddProperty(Dealer.Fields.Address1);
                view.AddProperty(Dealer.Fields.Address2);
                view.AddProperty(Dealer.Fields.Suburb);
                view.AddProperty(Dealer.Fields.State);
                view.AddProperty(Dealer.Fields.PostCode);
                view.AddProperty(Dealer.Fields.PostalAddress1);
                view.AddProperty(Dealer.Fields.PostalAddress2);
                view.AddProperty(Dealer.Fields.PostalSuburb);
                view.AddProperty(Dealer.Fields.PostalState);
                view.AddProperty(Dealer.Fields.PostalPostCode);
                view.AddProperty(Dealer.Fields.PrimaryDealerPrincipal.Fullname);
                view.AddProperty(Dealer.Fields.PrimaryAccountsOfficer.Fullname);
                view.AddProperty(Dealer.Fields.PrimarySalesCoordinator.Fullname);
                // Counts only vendor links whose ExperienceLevel is above zero, the same rule
                // Perform(Dealer) applies in memory, so both paths give the same VendorCount.
                view.AddProperty("VendorCount", new AggregateOperand(Dealer.Fields.Vendors, Aggregate.Count, DealerVendor.Fields.ExperienceLevel > 0.ToOperandValue()));
                // Each role count includes only users who hold that role, allow login and are not
                // Inactive. One user can hold several roles and is counted in each of them.
                CriteriaOperator activeLogin = User.Fields.AllowLogin == true.ToOperandValue() & User.Fields.Inactive == false.ToOperandValue();
                view.AddProperty("SalePersonCount", new AggregateOperand(Dealer.Fields.Users, Aggregate.Count, User.Fields.IsSalesPerson == true.ToOperandValue() & activeLogin));
                view.AddProperty("SalesCoordinatorCount", new AggregateOperand(Dealer.Fields.Users, Aggregate.Count, User.Fields.IsSalesCoordinator == true.ToOperandValue() & activeLogin));
                view.AddProperty("AccountsOfficerCount", new AggregateOperand(Dealer.Fields.Users, Aggregate.Count, User.Fields.IsAccountsOfficer == true.ToOperandValue() & activeLogin));
                view.AddProperty("DealerPrincipalCount", new AggregateOperand(Dealer.Fields.Users, Aggregate.Count, User.Fields.IsDealerPrincipal == true.ToOperandValue() & activeLogin));
				view.AddProperty("DealerAdministratorCount", new AggregateOperand(Dealer.Fields.Users, Aggregate.Count, User.Fields.IsDealerBmsAdministrator == true.ToOperandValue() & activeLogin));
                // ElteraTPSNAStatus is read here and later copied into the args property
                // ElteraTNPSA; Perform(Dealer) uses the same pairing.
                view.AddProperty(Dealer.Fields.ElteraTDAStatus);
                view.AddProperty(Dealer.Fields.ElteraTPSAStatus);
                view.AddProperty(Dealer.Fields.ElteraTNDAStatus);
                view.AddProperty(Dealer.Fields.ElteraTPSNAStatus);
                view.AddProperty(Dealer.Fields.DealerReviewReason);
                view.AddProperty(Dealer.Fields.DealerReviewedOn);
                view.AddProperty(Dealer.Fields.DealerReviewedBy.Fullname);

                var count = view.Count;

                // An empty view means no dealer has this ID.
                if(view.Count == 0)
                {
                    throw new InvalidOperationException("Dealer was not found");
                }

                // Values in the row are read back by the same keys passed to AddProperty, so a
                // renamed alias must change in both places.
                var dealer = view[0];

                // Related names such as PrimaryDealerPrincipal come back null when the reference
                // is unset, which later fails the matching "on record" item. The review fields are
                // carried in the args, but no item checks them.
                return Perform(new DealerHealthCheckArgs()
                {
                    ID = dealerId,
                    TradingName = (string)dealer[Dealer.Fields.TradingName],
                    LegalName = (string)dealer[Dealer.Fields.LegalName],
                    ABN = (string)dealer[Dealer.Fields.ABN],
                    Address = JoinAddress((string)dealer[Dealer.Fields.Address1], (string)dealer[Dealer.Fields.Address2], (string)dealer[Dealer.Fields.Suburb], (string)dealer[Dealer.Fields.State], (string)dealer[Dealer.Fields.PostCode]),
                    PostalAddress = JoinAddress((string)dealer[Dealer.Fields.PostalAddress1], (string)dealer[Dealer.Fields.PostalAddress2], (string)dealer[Dealer.Fields.PostalSuburb], (string)dealer[Dealer.Fields.PostalState], (string)dealer[Dealer.Fields.PostalPostCode]),
                    PrimaryDealerPrincipal = (string)dealer[Dealer.Fields.PrimaryDealerPrincipal.Fullname],
                    PrimaryAccountsOfficer = (string)dealer[Dealer.Fields.PrimaryAccountsOfficer.Fullname],
                    PrimarySalesCoordinator = (string)dealer[Dealer.Fields.PrimarySalesCoordinator.Fullname],
                    VendorCount = (int)dealer["VendorCount"],
                    SalePersonCount = (int)dealer["SalePersonCount"],
                    SalesCoordinatorCount = (int)dealer["SalesCoordinatorCount"],
                    AccountsOfficerCount = (int)dealer["AccountsOfficerCount"],
                    DealerPrincipalCount = (int)dealer["DealerPrincipalCount"],
                    DealerAdministratorCount = (int)dealer["DealerAdministratorCount"],
                    ElteraTDA = (DealerElteraStatusEnum)dealer[Dealer.Fields.ElteraTDAStatus],
                    ElteraTPSA = (DealerElteraStatusEnum)dealer[Dealer.Fields.ElteraTPSAStatus],
                    ElteraTNDA = (DealerElteraStatusEnum)dealer[Dealer.Fields.ElteraTNDAStatus],
                    ElteraTNPSA = (DealerElteraStatusEnum)dealer[Dealer.Fields.ElteraTPSNAStatus],
                    DealerReviewedBy = (string)dealer[Dealer.Fields.DealerReviewedBy.Fullname],
                    DealerReviewedOn = (DateTime?)dealer[Dealer.Fields.DealerReviewedOn],
                    DealerReviewReason = (string)dealer[Dealer.Fields.DealerReviewReason]
                });
            }
        }

        /// <summary>
        /// Joins address parts as Dealer.Address does: the lines and suburb that are set with ", ",
        /// then ", " and the state, then the postcode when it parses to a positive integer. With
        /// every part empty the result is empty.
        /// </summary>
        private static string JoinAddress(string line1, string line2, string suburb, string state, string postCode)
        {
            // Drops null or empty parts before joining. Example: line1 "A", line2 "", suburb "B",
            // state "S", postCode "10" gives "A, B" here, "A, B, S" after the state step, and "A,
            // B, S 10" returned. With postCode "0" or "X" the result stays "A, B, S".
            string result = string.Join(", ", new[] { line1, line2, suburb }.Where(s => !string.IsNullOrEmpty(s)));
            if (!string.IsNullOrEmpty(state))
            {
                result = result + ", " + state;
            }
            int postcode;
            // Appends the original postCode text, not the parsed number, so a value such as "0800"
            // keeps its leading zero.
            return int.TryParse(postCode, out postcode) && postcode > 0 ? result + " " + postCode : result;
        }

        /// <summary>
        /// Delegates to Dealer.PerformHealthCheck; a null dealer gives null rather than an
        /// exception.
        /// </summary>
        public static DealerHealthCheckResult PerformAndUpdate(Dealer dealer)
        {
            return dealer?.PerformHealthCheck();
        }

        /// <summary>
        /// Builds args from a loaded Dealer, so Address and PostalAddress come from the Dealer
        /// getters that JoinAddress mirrors. The user and vendor filters repeat the query criteria
        /// in memory. The review fields are not set here and stay null.
        /// </summary>
        public static DealerHealthCheckResult Perform(Dealer dealer)
        {
            return dealer == null ? null : Perform(new DealerHealthCheckArgs()
            {
                ID = dealer.ID,
                TradingName = dealer.TradingName,
                LegalName = dealer.LegalName,
                ABN = dealer.ABN,
                Address = dealer.Address,
                PostalAddress = dealer.PostalAddress,
                PrimaryDealerPrincipal = dealer.PrimaryDealerPrincipal?.Fullname,
                PrimaryAccountsOfficer = dealer.PrimaryAccountsOfficer?.Fullname,
                PrimarySalesCoordinator = dealer.PrimarySalesCoordinator?.Fullname,
                VendorCount = dealer.Vendors.Where(v => v.ExperienceLevel > 0).Count(),
                DealerAdministratorCount = dealer.Users.Where(u => u.AllowLogin && !u.Inactive && u.IsDealerBmsAdministrator).Count(),
                DealerPrincipalCount = dealer.Users.Where(u => u.AllowLogin && !u.Inactive && u.IsDealerPrincipal).Count(),
                AccountsOfficerCount = dealer.Users.Where(u => u.AllowLogin && !u.Inactive && u.IsAccountsOfficer).Count(),
                SalesCoordinatorCount = dealer.Users.Where(u => u.AllowLogin && !u.Inactive && u.IsSalesCoordinator).Count(),
                SalePersonCount = dealer.Users.Where(u => u.AllowLogin && !u.Inactive && u.IsSalesPerson).Count(),
                ElteraTNDA = dealer.ElteraTNDAStatus,
                ElteraTDA = dealer.ElteraTDAStatus,
                ElteraTNPSA = dealer.ElteraTPSNAStatus,
                ElteraTPSA = dealer.ElteraTPSAStatus
            });
        }

        /// <summary>
        /// Always adds the same fifteen items in a fixed order, so the overall result fails if any
        /// one of them fails. Text checks pass when the value is non-null and non-empty; count
        /// checks pass when the count is above zero.
        /// </summary>
        public static DealerHealthCheckResult Perform(DealerHealthCheckArgs args)
        {
            // The Items = { ... } initializer calls Add on the Items getter, which creates the
            // list on first access; it relies on that getter never returning null.
            return new DealerHealthCheckResult(args)
            {
                Items =
                {
                    new DealerHealthCheckResultItem("TradingName", "Trading Name entered", args.TradingName, !string.IsNullOrEmpty(args.TradingName)),
                    new DealerHealthCheckResultItem("LegalName", "Legal Entity Name entered", args.LegalName, !string.IsNullOrEmpty(args.LegalName)),
                    new DealerHealthCheckResultItem("ABN", "ABN on record", args.ABN, !string.IsNullOrEmpty(args.ABN)),
                    new DealerHealthCheckResultItem("Address", "Street Address on record", args.Address, !string.IsNullOrEmpty(args.Address)),
                    new DealerHealthCheckResultItem("PostalAddress", "Postal Address on record", args.PostalAddress, !string.IsNullOrEmpty(args.PostalAddress)),
                    new DealerHealthCheckResultItem("PrimaryDealerPrincipal", "Primary Dealer Principal on record", args.PrimaryDealerPrincipal, !string.IsNullOrEmpty(args.PrimaryDealerPrincipal)),
                    new DealerHealthCheckResultItem("PrimaryAccountsOfficer", "Primary Accounts Officer on record", args.PrimaryAccountsOfficer, !string.IsNullOrEmpty(args.PrimaryAccountsOfficer)),
                    new DealerHealthCheckResultItem("PrimarySalesCoordinator", "Primary Sales Coordinator on record", args.PrimarySalesCoordinator, !string.IsNullOrEmpty(args.PrimarySalesCoordinator)),
                    new DealerHealthCheckResultItem("VendorCount", "Products/Skills entered", string.Format("{0} items listed", args.VendorCount), args.VendorCount > 0),
                    new DealerHealthCheckResultItem("DealerAdministratorCount", "Dealer Administrators on Record", string.Format("{0} listed", args.DealerAdministratorCount), args.DealerAdministratorCount > 0),
					new DealerHealthCheckResultItem("DealerPrincipalCount", "Dealer Principals on record", string.Format("{0} principals listed", args.DealerPrincipalCount), args.DealerPrincipalCount > 0),
                    new DealerHealthCheckResultItem("AccountsOfficerCount", "Account Officers on record", string.Format("{0} officers listed", args.AccountsOfficerCount), args.AccountsOfficerCount > 0),
                    new DealerHealthCheckResultItem("SalesCoordinatorCount", "Sale Coordinators on record", string.Format("{0} coordinators listed", args.SalesCoordinatorCount), args.SalesCoordinatorCount > 0),
                    new DealerHealthCheckResultItem("SalePersonCount", "Sale Persons on record", string.Format("{0} listed", args.SalePersonCount), args.SalePersonCount > 0),
                    new DealerHealthCheckResultItem("ElteraAgreements", "Eltera Agreements on record",  args.ElteraAgreements, !args.HasUnknownElteraAgreements)
                }
            };
        }
    }

    /// <summary>
    /// Plain holder for the check's inputs; every property is a direct field read or write except
    /// the two computed Eltera members.
    /// </summary>
    public class DealerHealthCheckArgs
    {
        /// <summary>
        /// Each field backs exactly one property below and is read nowhere else.
        /// </summary>
        private int fID;
        private DealerElteraStatusEnum fElteraTNPSA;
        private DealerElteraStatusEnum fElteraTNDA;
        private DealerElteraStatusEnum fElteraTPSA;
        private DealerElteraStatusEnum fElteraTDA;
        private string fDealerReviewedBy;
        private DateTime? fDealerReviewedOn;
        private string fDealerReviewReason;
        private string fPrimarySalesCoordinator;
        private string fPrimaryAccountsOfficer;
        private string fPrimaryDealerPrincipal;
        private int fSalePersonCount;
        private int fSalesCoordinatorCount;
        private int fAccountsOfficerCount;
        private int fDealerPrincipalCount;
        private int fDealerAdministratorCount;
        private int fVendorCount;
        private string fPostalAddress;
        private string fAddress;
        private string fABN;
        private string fLegalName;
        private string fTradingName;

        /// <summary>
        /// Leaves every field at its default: null strings and date, zero counts, and each Eltera
        /// status at the enum's zero value.
        /// </summary>
        public DealerHealthCheckArgs()
        {

        }

        public int ID { get { return fID; } set { fID = value; } }
        public DealerElteraStatusEnum ElteraTDA
        {
            get { return fElteraTDA; }
            set { fElteraTDA = value; }
        }

        public DealerElteraStatusEnum ElteraTPSA
        {
            get { return fElteraTPSA; }
            set { fElteraTPSA = value; }
        }

        public DealerElteraStatusEnum ElteraTNDA
        {
            get { return fElteraTNDA; }
            set { fElteraTNDA = value; }
        }

        public DealerElteraStatusEnum ElteraTNPSA
        {
            get { return fElteraTNPSA; }
            set { fElteraTNPSA = value; }
        }

        /// <summary>
        /// True when any of the four statuses equals Unknown. This decides the ElteraAgreements
        /// item, which fails if even one status is Unknown.
        /// </summary>
        public bool HasUnknownElteraAgreements
        {
            get
            {
                return this.ElteraTDA == DealerElteraStatusEnum.Unknown || this.ElteraTNDA == DealerElteraStatusEnum.Unknown || this.ElteraTNPSA == DealerElteraStatusEnum.Unknown || this.ElteraTPSA == DealerElteraStatusEnum.Unknown;
            }
        }

        /// <summary>
        /// Builds the display text for the Eltera item from the four statuses.
        /// </summary>
        public string ElteraAgreements {
            get
            {
                var list = new List<string>();

                // Statuses are compared as their underlying numbers, and names are listed in the
                // fixed order TDA, TNDA, TPSA, TNPSA. Example: with no Unknown status and only
                // ElteraTDA and ElteraTPSA above zero, the text is "TDA, TPSA".
                if (ElteraTDA > 0)
                {
                    list.Add("TDA");
                }

                if (ElteraTNDA > 0)
                {
                    list.Add("TNDA");
                }

                if (ElteraTPSA > 0)
                {
                    list.Add("TPSA");
                }

                if (ElteraTNPSA > 0)
                {
                    list.Add("TNPSA");
                }

                // Starts empty, so a notice with no names before it gets no leading separator.
                var result = "";
                if(list.Count > 0)
                {
                    result = string.Join(", ", list.ToArray());
                }

                // The notice follows ", " when some name was listed and stands alone otherwise.
                // With no status above zero and none Unknown, the result is an empty string.
                if(HasUnknownElteraAgreements) { 
                    if (!string.IsNullOrEmpty(result))
                    {
                        result += ", ";
                    }
                    result += "Some Agreements are unknown please advise";
                }

                return result;
            }
        }

        public string DealerReviewReason
        {
            get { return fDealerReviewReason; }
            set { fDealerReviewReason = value; }
        }

        public DateTime? DealerReviewedOn
        {
            get { return fDealerReviewedOn; }
            set { fDealerReviewedOn = value; } }

        public string DealerReviewedBy { get { return fDealerReviewedBy; }
            set { fDealerReviewedBy = value; }
        }

        public string TradingName { get { return fTradingName; } set { fTradingName = value; } }
        public string LegalName { get { return fLegalName; } set { fLegalName = value; } }
        public string ABN { get { return fABN; } set { fABN = value; } }
        public string Address { get { return fAddress; } set { fAddress = value; } }
        public string PostalAddress { get { return fPostalAddress; } set { fPostalAddress = value; } }
        public int VendorCount { get { return fVendorCount; } set { fVendorCount = value; } }
		public string PrimaryDealerPrincipal { get { return fPrimaryDealerPrincipal; } set { fPrimaryDealerPrincipal = value; } }
        public string PrimaryAccountsOfficer { get { return fPrimaryAccountsOfficer; } set { fPrimaryAccountsOfficer = value; } }
        public string PrimarySalesCoordinator { get { return fPrimarySalesCoordinator; } set { fPrimarySalesCoordinator = value; } }
		public int DealerAdministratorCount { get { return fDealerAdministratorCount; } set { fDealerAdministratorCount = value; } }
		public int DealerPrincipalCount { get { return fDealerPrincipalCount; } set { fDealerPrincipalCount = value; } }
        public int AccountsOfficerCount { get { return fAccountsOfficerCount; } set { fAccountsOfficerCount = value; } }
        public int SalesCoordinatorCount { get { return fSalesCoordinatorCount; } set { fSalesCoordinatorCount = value; } }
        public int SalePersonCount { get { return fSalePersonCount; } set { fSalePersonCount = value; } }
    }

    /// <summary>
    /// Pairs the args a check ran on with its list of check items.
    /// </summary>
    public class DealerHealthCheckResult
    {
        private DealerHealthCheckArgs fArgs;
        private List<DealerHealthCheckResultItem> fItems;

        public DealerHealthCheckResult(DealerHealthCheckArgs args)
        {
            this.fArgs = args;
        }

        /// <summary>
        /// Keeps the caller's list by reference, so later additions through Items change that same
        /// list.
        /// </summary>
        public DealerHealthCheckResult(DealerHealthCheckArgs args, List<DealerHealthCheckResultItem> results)
        {
            this.fArgs = args;
            this.fItems = results;
        }

        /// <summary>
        /// Never returns null: creates and keeps empty args when the constructor received null.
        /// </summary>
        public DealerHealthCheckArgs Args
        {
            get {
                if (fArgs == null)
                {
                    fArgs = new DealerHealthCheckArgs();
                }
                return fArgs;
            }
        }

        /// <summary>
        /// An empty list counts as failure, although All would return true for it. Example:
        /// fourteen passing items and a failing ElteraAgreements item give false.
        /// </summary>
        public bool Success
        {
            get
            {
                if (this.Items.Count == 0)
                {
                    return false;
                }

                return Items.All(i => i.Success);
            }
        }

        /// <summary>
        /// Saves the outcome through the Dealer object in a fresh session, rather than with the raw
        /// UPDATE used by PerformAndUpdate(int). SetHealthCheckResult receives the computed Success
        /// value, and nothing is saved until CommitChanges runs.
        /// </summary>
        public void UpdateDealerRecord()
        {
            using (ExpandSession session = DataModule.CreateSession())
            {
                var dealer = session.GetObjectByKey<Dealer>(Args.ID);
                dealer.SetHealthCheckResult(Success);
                session.CommitChanges();
            }
        }

        /// <summary>
        /// Created lazily and then kept, so repeated reads return the same list and added items
        /// persist.
        /// </summary>
        public List<DealerHealthCheckResultItem> Items
        {
            get
            {
                if (this.fItems == null)
                {
                    this.fItems = new List<DealerHealthCheckResultItem>();
                }

                return this.fItems;
            }
        }
    }

    /// <summary>
    /// One check line: Perform(DealerHealthCheckArgs) fills Field with the check key, Title with
    /// the label, Value with the text shown and Success with the pass flag.
    /// </summary>
    public class DealerHealthCheckResultItem
    {
        private string fField;
        private string fValue;
        private string fTitle;

        private bool fSuccess;

        /// <summary>
        /// The parameters share the property names exactly, so "this." is what makes each line
        /// assign through the property rather than to the parameter itself.
        /// </summary>
        public DealerHealthCheckResultItem(string Field, string Title, string Value, bool Success)
        {
            this.Field = Field;
            this.Title = Title;
            this.Value = Value;
            this.Success = Success;
        }

        public string Field
        {
            get { return fField; }
            set { fField = value; }
        }

        public string Title
        {
            get { return fTitle; }
            set { fTitle = value; }
        }

        public string Value
        {
            get { return fValue; }
            set { fValue = value; }
        }

        public bool Success
        {
            get { return fSuccess; }
            set { fSuccess = value; }
        }
    }



}
