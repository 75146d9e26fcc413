/*
 * Exercises the Sale object against the shared test database: how status changes stamp dates and
 * flags, how related objects cascade, how dealer shares are kept summing to one, and how
 * commission, payment and fee totals are derived. Each test builds its rows in an admin session
 * and commits. Many tests then open a fresh session, so the asserts read what was stored and not
 * what sits in memory. Numbers in the totals and fee tests are chosen so that each expected value
 * can be traced by hand.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using Expand.Data;
using Expand.Data.Objects;
using Xunit;
using static Expand.Tests.TestDatabase;

namespace Expand.Tests
{
    /// <summary>
    /// Every class in the "db" collection shares the one TestDatabase fixture, and xUnit runs the
    /// tests of a collection one after another, not in parallel.
    /// </summary>
    [Collection("db")]
    public class SaleTests
    {
        /// <summary>
        /// Fixture passed in by xUnit; it supplies the admin and system sessions, the admin user id
        /// and raw SQL.
        /// </summary>
        private readonly TestDatabase db;

        public SaleTests(TestDatabase db)
        {
            this.db = db;
        }

        /// <summary>
        /// A client with only a trading name set, which is all these tests need of an Entity.
        /// </summary>
        private static Entity NewClient(ExpandSession session)
        {
            return new Entity(session) { TradingName = Unique("Client") };
        }

        private static User NewUser(ExpandSession session)
        {
            return new User(session) { Username = Unique("user"), Fullname = "Sale Tester" };
        }

        /// <summary>
        /// Statuses start with no flags; each test sets the flags it needs.
        /// </summary>
        private static SaleStatus NewStatus(ExpandSession session)
        {
            return new SaleStatus(session) { Title = Unique("Status") };
        }

        [Fact]
        public void StatusChangeStampsSoldReadyAndSubmissionDates()
        {
            int saleId;
            // Taken before any change, so the stamped dates can be checked with >= and not with
            // exact times.
            DateTime before = DateTime.Now;
            using (ExpandSession session = db.Admin())
            {
                SaleStatus sold = NewStatus(session);
                sold.IsSold = true;
                sold.IsSaleReady = true;
                sold.IsOrdered = true;
                Sale sale = new Sale(session);
                // A new sale starts on the session's default SaleStatus and not on null.
                Assert.NotNull(sale.Status);
                Assert.Same(session.GetDefault<SaleStatus>(), sale.Status);
                sale.Client = NewClient(session);
                // One status that is sold, sale-ready and ordered at once, so a single assignment
                // should stamp all three groups of dates.
                sale.Status = sold;
                session.CommitChanges();
                saleId = sale.ID;
            }

            // A new session, so the checks see the committed values.
            using (ExpandSession session = db.Admin())
            {
                Sale sale = session.GetObjectByKey<Sale>(saleId);
                Assert.True(sale.LastStatusChange >= before);
                Assert.True(sale.SoldDate >= before);
                // SaleDate takes the same stamp as SoldDate.
                Assert.Equal(sale.SoldDate, sale.SaleDate);
                Assert.True(sale.IsSaleReady);
                // The ready stamp names the session's user, here the admin.
                Assert.Equal(db.AdminId, sale.SaleReadyBy.ID);
                Assert.True(sale.SaleReadyOn >= before);
                Assert.True(sale.SubmissionDate >= before);
                // The status never set IsOrderReady, so it stays false.
                Assert.False(sale.IsOrderReady);
                // ClientToBill was filled from Client when the client was set.
                Assert.Same(sale.Client, sale.ClientToBill);
            }
        }

        [Fact]
        public void StatusFlagsFollowTheStatusAndFinalisedIsStampedOnce()
        {
            using (ExpandSession session = db.Admin())
            {
                SaleStatus ready = NewStatus(session);
                ready.IsSaleReady = true;
                ready.IsOrderReady = true;
                SaleStatus quote = NewStatus(session);
                quote.IsQuoteActive = true;
                SaleStatus sold = NewStatus(session);
                sold.IsSold = true;
                SaleStatus finalised = NewStatus(session);
                finalised.IsFinalised = true;
                SaleStatus cancelled = NewStatus(session);
                cancelled.IsFinalised = true;
                cancelled.IsCancelled = true;
                Sale sale = new Sale(session) { Client = NewClient(session) };

                // From no status straight to a sold one leaves SoldDate alone.
                sale.Status = null;
                DateTime soldDate = sale.SoldDate;
                sale.Status = sold;
                Assert.Equal(soldDate, sale.SoldDate);

                sale.Status = ready;
                // A status carrying both ready flags sets both on the sale.
                Assert.True(sale.IsSaleReady && sale.IsOrderReady);
                DateTime? stamped = sale.SaleReadyOn;
                // Assigning the same status again keeps the earlier SaleReadyOn and does not
                // re-stamp it.
                sale.Status = ready;
                Assert.Equal(stamped, sale.SaleReadyOn);

                // A lead or active-quote status dates the sale today and stamps ActiveOn; flags clear.
                sale.Status = quote;
                Assert.NotNull(sale.ActiveOn);
                Assert.Equal(DateTime.Today, sale.SaleDate);
                // Moving to the quote status clears both ready flags and their stamps.
                Assert.False(sale.IsSaleReady || sale.IsOrderReady);
                Assert.Null(sale.SaleReadyOn);
                Assert.Null(sale.OrderReadyBy);

                // This status is marked finalised but also cancelled, and it leaves FinalisedDate
                // empty.
                sale.Status = cancelled;
                Assert.Null(sale.FinalisedDate);
                sale.Status = finalised;
                DateTime? first = sale.FinalisedDate;
                Assert.NotNull(first);
                // The stamp is backdated by three days and the finalised status is assigned again;
                // the edited date survives, so reassigning does not overwrite it.
                sale.FinalisedDate = first.Value.AddDays(-3);
                sale.Status = finalised;
                Assert.Equal(first.Value.AddDays(-3), sale.FinalisedDate);
            }
        }

        [Fact]
        public void SetApprovedCompletedInvoicedStampAndClear()
        {
            int saleId;
            User otherSessionAdmin;
            // The admin user is loaded through a separate system session, so the setters get a
            // User that belongs to another session.
            using (ExpandSession other = db.System())
            {
                otherSessionAdmin = other.GetObjectByKey<User>(db.AdminId);
                using (ExpandSession session = db.Admin())
                {
                    Sale sale = new Sale(session) { Client = NewClient(session) };
                    sale.SetApproved(otherSessionAdmin);
                    sale.SetCompleted(otherSessionAdmin);
                    sale.SetInvoiced(otherSessionAdmin);
                    // ApprovedBy ends up as an object of the sale's own session; XPO does not
                    // allow a reference to an object from another session.
                    Assert.Same(session, sale.ApprovedBy.Session);
                    Assert.True(sale.IsApproved && sale.IsCompleted && sale.IsInvoiced);
                    session.CommitChanges();
                    saleId = sale.ID;
                }
            }

            using (ExpandSession session = db.Admin())
            {
                Sale sale = session.GetObjectByKey<Sale>(saleId);
                Assert.Equal(db.AdminId, sale.ApprovedBy.ID);
                Assert.Equal(db.AdminId, sale.CompletedBy.ID);
                Assert.Equal(db.AdminId, sale.InvoicedBy.ID);
                Assert.NotNull(sale.ApprovedOn);
                Assert.NotNull(sale.CompletedOn);
                Assert.NotNull(sale.InvoicedOn);
                // Passing null clears each flag together with its date.
                sale.SetApproved(null);
                sale.SetCompleted(null);
                sale.SetInvoiced(null);
                Assert.False(sale.IsApproved || sale.IsCompleted || sale.IsInvoiced);
                Assert.Null(sale.ApprovedOn);
                Assert.Null(sale.CompletedOn);
                Assert.Null(sale.InvoicedOn);
            }
        }

        [Fact]
        public void AssignmentsCascadeToBillingCategoryJobAndDealerManager()
        {
            int saleId;
            int jobId;
            int managerId;
            using (ExpandSession session = db.Admin())
            {
                Entity billing = NewClient(session);
                SaleCategory billed = new SaleCategory(session) { Title = Unique("Cat"), BillingClient = billing };
                SaleFinance finance = new SaleFinance(session) { Title = Unique("Fin"), SaleCategory = billed };
                User manager = NewUser(session);
                Dealer dealer = NewDealer(session, Unique("D"));
                dealer.AccountManager = manager;
                Sale sale = new Sale(session) { Client = NewClient(session) };
                // ClientToBill was taken from the first client. Replacing Client later does not
                // move it.
                Entity firstBillTo = sale.ClientToBill;
                sale.Client = NewClient(session);
                Assert.Same(firstBillTo, sale.ClientToBill);

                // Setting Finance copies its SaleCategory onto the sale. Because that category has
                // a BillingClient, ClientToBill is replaced by it.
                sale.Finance = finance;
                Assert.Same(billed, sale.Category);
                Assert.Same(billing, sale.ClientToBill);

                Job job = new Job(session);
                // The link runs both ways, so the job's Sale points back at this sale.
                sale.InstallJob = job;
                Assert.Same(sale, job.Sale);

                // With no person given, the dealer's AccountManager is copied into DealerManager.
                sale.AssignDealer(dealer, null);
                Assert.Same(manager, sale.DealerManager);
                session.CommitChanges();
                saleId = sale.ID;
                jobId = job.ID;
                managerId = manager.ID;
            }

            using (ExpandSession session = db.Admin())
            {
                Sale sale = session.GetObjectByKey<Sale>(saleId);
                Assert.Equal(jobId, sale.InstallJob.ID);
                Assert.Equal(saleId, session.GetObjectByKey<Job>(jobId).Sale.ID);
                Assert.Equal(managerId, sale.DealerManager.ID);
                // After reload, the bill-to client from the category still differs from the site
                // client.
                Assert.NotEqual(sale.Client.ID, sale.ClientToBill.ID);
            }
        }

        [Fact]
        public void DeletingASaleDeletesItsJobAndServicesAndDetachesAssignments()
        {
            int saleId;
            int jobId;
            int serviceId;
            int assignmentId;
            using (ExpandSession session = db.Admin())
            {
                Sale sale = new Sale(session) { Client = NewClient(session) };
                Job job = new Job(session);
                sale.InstallJob = job;
                SaleDealerAssignment assignment = sale.AssignDealer(NewDealer(session, Unique("D")), null);
                VendorService service = new VendorService(session) { Sale = sale };
                session.CommitChanges();
                saleId = sale.ID;
                jobId = job.ID;
                serviceId = service.ID;
                assignmentId = assignment.ID;
            }

            using (ExpandSession session = db.Admin())
            {
                // Only the sale is deleted, in its own session.
                session.GetObjectByKey<Sale>(saleId).Delete();
                session.CommitChanges();
            }

            using (ExpandSession session = db.Admin())
            {
                Assert.Null(session.GetObjectByKey<Sale>(saleId));
                // The install job and the vendor service go with the sale.
                Assert.Null(session.GetObjectByKey<Job>(jobId));
                Assert.Null(session.GetObjectByKey<VendorService>(serviceId));
                SaleDealerAssignment assignment = session.GetObjectByKey<SaleDealerAssignment>(assignmentId);
                Assert.NotNull(assignment);
                // The dealer assignment row is kept but unlinked from the sale.
                Assert.Null(assignment.Sale);
            }
        }

        [Fact]
        public void AssignDealerSplitsSharesAndAddsTheSolutionManager()
        {
            int saleId;
            int firstId;
            int secondId;
            using (ExpandSession session = db.Admin())
            {
                Dealer first = NewDealer(session, Unique("D"));
                User solutions = NewUser(session);
                first.SaleSolutionManager = solutions;
                Dealer second = NewDealer(session, Unique("D"));
                second.SaleSolutionManager = NewUser(session);
                User person = NewUser(session);
                Sale sale = new Sale(session) { Client = NewClient(session) };

                // With no dealer, AssignDealer returns null and adds nothing.
                Assert.Null(sale.AssignDealer(null, person));
                // The first assignment gets the whole share whatever percent is asked for, and it
                // is primary, referral and authorised.
                SaleDealerAssignment a = sale.AssignDealer(first, person, 0.4m);
                Assert.Equal(1m, a.AssignmentPercent);
                Assert.True(a.IsPrimary && a.IsReferral && a.IsAuthorised);
                Assert.Same(a, sale.PrimaryDealerAssignment);
                Assert.Same(first, sale.Dealer);
                // Assigning a dealer that is already on the sale returns its existing assignment
                // and leaves its share alone; a stays at 1 until the next line.
                Assert.Same(a, sale.AssignDealer(first, person, 0.2m));

                // Worked shares: the second dealer keeps its 0.3 and the first drops from 1 to 1 −
                // 0.3 = 0.7, so the total stays 1.
                SaleDealerAssignment b = sale.AssignDealer(second, person, 0.3m);
                Assert.Equal(0.3m, b.AssignmentPercent);
                Assert.Equal(0.7m, a.AssignmentPercent);
                Assert.Same(a, sale.GetDealerAssignment(first));

                // Only one reporting assignment exists, for the first dealer's SaleSolutionManager
                // at 100 percent, even though the second dealer also has a solution manager.
                SaleReportingAssignment reporting = Assert.Single(sale.ReportingAssignments);
                Assert.Same(solutions, reporting.AssignedTo);
                Assert.Equal(1m, reporting.Percent);
                Assert.Equal("Automatically assigned from Dealer Sale Solution Manager", reporting.Comment);
                session.CommitChanges();
                saleId = sale.ID;
                firstId = a.ID;
                secondId = b.ID;
            }

            using (ExpandSession session = db.Admin())
            {
                Sale sale = session.GetObjectByKey<Sale>(saleId);
                // Both assignments, their shares, the primary and the single reporting row all
                // survive the commit.
                Assert.Equal(2, sale.DealerAssignments.Count);
                Assert.Equal(0.7m, session.GetObjectByKey<SaleDealerAssignment>(firstId).AssignmentPercent);
                Assert.Equal(0.3m, session.GetObjectByKey<SaleDealerAssignment>(secondId).AssignmentPercent);
                Assert.Equal(firstId, sale.PrimaryDealerAssignment.ID);
                Assert.Single(sale.ReportingAssignments);
            }
        }

        [Fact]
        public void RebalanceClampsSharesAndPrimaryIsExclusive()
        {
            using (ExpandSession session = db.Admin())
            {
                Sale sale = new Sale(session) { Client = NewClient(session) };
                SaleDealerAssignment a = sale.AssignDealer(NewDealer(session, Unique("D")), null);
                // Worked shares: b asks for 0.5, so a falls from 1 to 0.5.
                SaleDealerAssignment b = sale.AssignDealer(NewDealer(session, Unique("D")), null, 0.5m);
                Assert.Equal(0.5m, a.AssignmentPercent);

                // The newest edit keeps its share; older ones absorb the overflow, never below 0.
                a.AssignmentPercent = 1.5m;
                // 1.5 is clamped to 1, which leaves b, the older share, at 1 − 1 = 0.
                Assert.Equal(1m, a.AssignmentPercent);
                Assert.Equal(0m, b.AssignmentPercent);
                b.AssignmentPercent = -1m;
                // A negative share is raised to 0.
                Assert.Equal(0m, b.AssignmentPercent);

                // Marking b primary takes the primary mark off a.
                b.IsPrimary = true;
                Assert.Same(b, sale.PrimaryDealerAssignment);
                Assert.False(a.IsPrimary);

                // Committed first so that the second session can load the same dealer by id.
                session.CommitChanges();
                using (ExpandSession other = db.Admin())
                {
                    Dealer foreign = other.GetObjectByKey<Dealer>(a.Dealer.ID);
                    // Looking up an assignment with a Dealer from another session throws
                    // InvalidOperationException and returns no result.
                    Assert.Throws<InvalidOperationException>(() => sale.GetDealerAssignment(foreign));
                }
            }
        }

        /// <summary>
        /// vendorBase feeds the supplier commission totals and saleBase the sale commission totals,
        /// as the sums in the next test show.
        /// </summary>
        private static VendorService NewService(ExpandSession session, Sale sale, decimal vendorBase, decimal saleBase)
        {
            VendorService service = new VendorService(session) { Sale = sale };
            service.Product = new VendorServiceProduct(session) { Title = Unique("Product"), CommissionCode = Unique("CC"), EffectiveFrom = new DateTime(2000, 1, 1), TotalBaseVendorCommission = vendorBase, TotalBaseSaleCommission = saleBase };
            return service;
        }

        [Fact]
        public void SaleTotalsSumServicesSupplierPaymentsAndDealerPayments()
        {
            int saleId;
            using (ExpandSession session = db.Admin())
            {
                // With a multiplier of 1, the product bases show up unchanged in the totals below.
                Sale sale = new Sale(session) { Client = NewClient(session), MultiplierOverride = 1m };
                sale.AssignDealer(NewDealer(session, Unique("D")), null);
                // Only this service is submitted, so it alone makes up the submitted totals; the
                // second one is pending.
                NewService(session, sale, 100m, 60m).IsSubmitted = true;
                NewService(session, sale, 50m, 20m);
                new SupplierCommissionPayment(session) { AmountExGST = 70m, Sale = sale };
                // One payment is withheld and one absorbed; the third keeps the default status.
                new SupplierCommissionPayment(session) { AmountExGST = 20m, Sale = sale, Status = SupplierCommissionPayment.PaymentStatusEnum.Withheld };
                new SupplierCommissionPayment(session) { AmountExGST = 10m, Sale = sale, Status = SupplierCommissionPayment.PaymentStatusEnum.Absorbed };
                DealerPayment paid = new DealerPayment(session) { Sale = sale };
                // Only the second argument is traced here: it gives the 30 that
                // TotalDealerPayments reports.
                paid.SetAmount(1m, 30m, 1m, 1m, 1m);
                // A held payment is counted apart, in TotalDealerPaymentsHeld.
                DealerPayment held = new DealerPayment(session) { Sale = sale, Held = true };
                held.SetAmount(1m, 5m, 1m, 1m, 1m);
                sale.EstimatedSalePriceTerm = 24;
                sale.EstimatedSalePriceMonthlyRecurring = 100m;
                sale.EstimatedSalePriceOnceOff = 500m;
                session.CommitChanges();
                saleId = sale.ID;
            }

            using (ExpandSession session = db.Admin())
            {
                Sale sale = session.GetObjectByKey<Sale>(saleId);
                // Supplier commissions are 100 + 50 = 150, split into 100 submitted and 50
                // pending. Sale commissions are 60 + 20 = 80, split into 60 and 20.
                Assert.Equal(150m, sale.TotalSupplierCommissions);
                Assert.Equal(100m, sale.TotalSupplierCommissionsSubmitted);
                Assert.Equal(50m, sale.TotalSupplierCommissionsPending);
                Assert.Equal(80m, sale.TotalSaleCommissions);
                Assert.Equal(60m, sale.TotalSaleCommissionsSubmitted);
                Assert.Equal(20m, sale.TotalSaleCommissionsPending);
                // Retained earnings match supplier minus sale commissions: 150 − 80 = 70 overall
                // and 100 − 60 = 40 submitted.
                Assert.Equal(70m, sale.TotalRetainedEarnings);
                Assert.Equal(40m, sale.TotalRetainedEarningsSubmitted);
                // Received sums all three payments, 70 + 20 + 10 = 100, whatever their status.
                Assert.Equal(100m, sale.TotalSupplierCommissionsReceived);
                Assert.Equal(20m, sale.TotalSupplierCommissionsWithheld);
                Assert.Equal(10m, sale.TotalSupplierCommissionsAbsorbed);
                Assert.Equal(30m, sale.TotalDealerPayments);
                Assert.Equal(5m, sale.TotalDealerPaymentsHeld);
                Assert.Equal(70m, sale.TotalRetainedEarningsPaymentsToDate);
                // Contract value is 24 months × 100 + 500 once-off = 2900.
                Assert.Equal(2900m, sale.EstimatedSalePriceContractValue);

                // A reporting share's aliases take the same sale totals as its getters.
                SaleReportingAssignment share = new SaleReportingAssignment(session) { Sale = sale, Percent = 0.5m };
                // Evaluate takes a property name and must give the same value as the getter of
                // that name.
                Assert.Equal(share.RetainedEarningsExpected, share.Evaluate(nameof(SaleReportingAssignment.RetainedEarningsExpected)));
                Assert.Equal(share.RetainedEarningsToDate, share.Evaluate(nameof(SaleReportingAssignment.RetainedEarningsToDate)));
                Assert.Equal(share.TotalCommissionExpected, share.Evaluate(nameof(SaleReportingAssignment.TotalCommissionExpected)));

                // Awaiting payment only counts while the status is an ordered one.
                Assert.Equal(0m, sale.TotalSaleCommissionAwaitingPayment);
                SaleStatus ordered = NewStatus(session);
                ordered.IsOrdered = true;
                sale.Status = ordered;
                // Under an ordered status, the amount awaiting payment equals the submitted sale
                // commissions, 60.
                Assert.Equal(60m, sale.TotalSaleCommissionAwaitingPayment);
            }
        }

        [Fact]
        public void SaleFeeAmountAndPercentExcludeEachOtherAndUseEquipmentProfit()
        {
            int feeId;
            int saleId;
            using (ExpandSession session = db.Admin())
            {
                Part part = new Part(session) { Code = Unique("P") };
                Sale sale = new Sale(session) { Client = NewClient(session) };
                Material counted = new Material(session) { Part = part, Quantity = 2m, UnitCostPrice = 100m, UnitSellPrice = 350m, Sale = sale };
                new Material(session) { Part = new Part(session) { Code = Unique("P") }, Quantity = 1m, UnitCostPrice = 0m, UnitSellPrice = 999m, Sale = sale };
                // Sell price is 2 × 350 + 1 × 999 = 1699. Gross profit is 1699 − (2 × 100 + 0) =
                // 1499.
                Assert.Equal(1699m, sale.TotalMaterialsSellPrice);
                Assert.Equal(1499m, sale.TotalMaterialsGrossProfit);

                SaleFeeCategory byAmount = new SaleFeeCategory(session) { Title = Unique("Fee"), DefaultPercent = 0.2m, DefaultAmount = 50m };
                // The initializer sets DefaultPercent and then DefaultAmount; setting the amount
                // zeroes the percent, so a category keeps only one of the two.
                Assert.Equal(0m, byAmount.DefaultPercent);
                SaleFeeCategory byPercent = new SaleFeeCategory(session) { Title = Unique("Fee"), DefaultPercent = 0.1m };
                // Only materials whose part is in the category's Parts count towards the equipment
                // base of a percent fee.
                byPercent.Parts.Add(part);
                SaleFee fee = new SaleFee(session) { Sale = sale, IsEquipmentFee = true };
                fee.Category = byAmount;
                // An amount category gives a fixed 50, with no percent.
                Assert.Equal(50m, fee.AppliedAmount);
                Assert.Equal(0m, fee.AppliedPercent);
                Assert.Equal(50m, fee.EquipmentAmount);

                fee.Category = byPercent;
                Assert.Equal(0.1m, fee.AppliedPercent);
                Assert.Equal(0m, fee.AppliedAmount);
                // Equipment gross profit counts only the listed part: 2 × (350 − 100) = 500, and
                // 0.1 × 500 = 50.
                Assert.Equal(500m, fee.EquipmentGrossProfit);
                Assert.Equal(50m, fee.EquipmentAmount);
                Assert.Equal(50m, fee.TotalAmount);
                fee.AppliedAmount = 125m;
                // Setting an amount clears the percent. EquipmentPercent is then worked back as
                // 125 / 500 = 0.25.
                Assert.Equal(0m, fee.AppliedPercent);
                Assert.Equal(0.25m, fee.EquipmentPercent);
                fee.IsEquipmentFee = false;
                // With the equipment flag off, the equipment amount drops to 0.
                Assert.Equal(0m, fee.EquipmentAmount);
                Assert.Same(counted.Sale, fee.Sale);

                // Contract and install fees take their bases from the sale.
                sale.InstallJob = new Job(session) { Minimum_Charge = 400m };
                fee.IsInstallFee = true;
                fee.IsContractFee = true;
                fee.AppliedPercent = 0.2m;
                // The install base is the job's Minimum_Charge: 0.2 × 400 = 80.
                Assert.Equal(80m, fee.InstallAmount);
                session.CommitChanges();
                feeId = fee.ID;
                saleId = sale.ID;
            }

            // ContractRepGP is written straight to the table after the commit, and the fee is then
            // read back in a new session.
            db.Sql("UPDATE tblSale SET ContractRepGP = $p0 WHERE ID = $p1", 300, saleId);
            using (ExpandSession session = db.Admin())
            {
                SaleFee fee = session.GetObjectByKey<SaleFee>(feeId);
                // 0.2 × 300 = 60.
                Assert.Equal(60m, fee.ContractAmount);
                // ContractAmount also works inside query criteria, not only through the getter.
                Assert.Same(fee, session.FindObject<SaleFee>(SaleFee.Fields.ID == feeId & SaleFee.Fields.ContractAmount == 60));
                // The total matches the materials gross profit plus the contract GP: 1499 + 300 =
                // 1799.
                Assert.Equal(1799m, fee.TotalGrossProfit);
            }
        }

        [Fact]
        public void WatchingASaleIsRecordedOncePerUserAndCanBeRemoved()
        {
            int saleId;
            using (ExpandSession session = db.Admin())
            {
                Sale sale = new Sale(session) { Client = NewClient(session) };
                session.CommitChanges();
                saleId = sale.ID;
            }

            // The current user is switched to the admin for the watching calls and reset in
            // finally, so later tests in the collection are not affected.
            db.CurrentUserId = db.AdminId;
            try
            {
                using (ExpandSession session = db.Admin())
                {
                    Sale sale = session.GetObjectByKey<Sale>(saleId);
                    Assert.False(sale.IsUserWatching(db.AdminId).Result);
                    sale.AddUserWatching(db.AdminId).Wait();
                    // A second add for the same user creates no second record; the count below
                    // stays 1.
                    sale.AddUserWatching(db.AdminId).Wait();
                    Assert.True(sale.IsUserWatching(db.AdminId).Result);
                    Assert.Equal(1, sale.GetUsersWatching(true).Result.Count);

                    User admin = session.GetObjectByKey<User>(db.AdminId);
                    XPView watching = admin.GetUserSalesWatching().Result;
                    Assert.Contains(watching.Cast<ViewRecord>(), r => (int)r[UserActivity.Fields.Sale.ID] == saleId);

                    sale.RemoveUserWatching(db.AdminId).Wait();
                    Assert.False(sale.IsUserWatching(db.AdminId).Result);
                    // The cache is reset before the stored rows are counted in a fresh session.
                    sale.ResetUsersWatchingCache();
                }

                using (ExpandSession session = db.Admin())
                {
                    // Counted with the first flag on, no watching row is left, so removal deletes
                    // the row.
                    Assert.Equal(0, session.GetObjectCount<UserActivity>(UserActivity.Fields.Sale.ID == saleId & UserActivity.Fields.ActivityType == "WatchingSale", true, false));
                }
            }
            finally
            {
                db.CurrentUserId = -1;
            }
        }

        [Fact]
        public void ViewingASaleAddsAViewActivityToTheUsersHistory()
        {
            using (ExpandSession session = db.Admin())
            {
                Sale sale = new Sale(session) { Client = NewClient(session) };
                session.CommitChanges();
                User admin = session.GetObjectByKey<User>(db.AdminId);
                UserActivity activity = sale.CreateUserViewActivity(admin);
                // The activity is already saved when it is returned.
                Assert.False(activity.IsNew);
                Assert.Equal("View", activity.ActivityType);
                Assert.Equal(sale.ToString(), activity.ActivityNote);

                // The history is narrowed to this sale, so exactly one record is expected.
                XPView history = admin.GetUserViewHistory(UserActivity.Fields.Sale.ID == sale.ID).Result;
                ViewRecord record = Assert.Single(history.Cast<ViewRecord>());
                Assert.Equal(activity.ID, (int)record[UserActivity.Fields.ID]);
                Assert.Equal(db.AdminId, (int)record[UserActivity.Fields.CreatedBy.ID]);
            }
        }

        [Fact]
        public void StatusNotificationFillsTheSaleTokens()
        {
            using (ExpandSession session = db.Admin())
            {
                Dealer dealer = NewDealer(session, Unique("D"));
                Sale sale = new Sale(session) { Client = NewClient(session), Category = new SaleCategory(session) { Title = "Fibre" } };
                sale.AssignDealer(dealer, null);
                session.CommitChanges();
                SaleStatusNotification notification = new SaleStatusNotification(session)
                {
                    Message = "Sale %ID% (%Category%) is %Status% for %SiteCompany% / %BillingCompany% via %Dealer% on %Date%; %id% %Unknown%",
                };
                // Each known token is replaced by the matching sale value; the date uses
                // SaleDate's default string form. Lower-case %id% and unknown tokens are left as
                // written.
                string expected = "Sale " + sale.ID + " (Fibre) is " + sale.Status.Title + " for " + sale.Client.TradingName + " / "
                    + sale.ClientToBill.TradingName + " via " + dealer.TradingName + " on " + sale.SaleDate + "; %id% %Unknown%";
                Assert.Equal(expected, notification.GetProcessedMessage(sale));

                sale.Category = null;
                notification.Message = "[%Category%]";
                // A missing category turns into an empty string.
                Assert.Equal("[]", notification.GetProcessedMessage(sale));
                notification.Message = null;
                // A null message yields an empty string, not null.
                Assert.Equal(string.Empty, notification.GetProcessedMessage(sale));
            }
        }
    }
}
