/*
 * Exercises the service-job domain objects against a shared test database. It covers job cost and
 * sell roll-ups, line maths and transaction codes, action pricing and timing, job defaults and
 * summary text, material allocation and ownership, part rules, and purchase-order defaults. Each
 * test opens sessions from the injected fixture, builds objects in memory and asserts derived
 * properties. Many tests then commit and open a second session, so values written to the database
 * and query-side aliases are checked against the in-memory results. Helpers build uniquely coded
 * categories and dealers, and read stored values back through an aggregate query.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors.DXErrorProvider;
using Expand.Data;
using Expand.Data.Objects;
using Xunit;
using Action = Expand.Data.Objects.Action;
using static Expand.Tests.TestDatabase;

namespace Expand.Tests
{
    /// <summary>
    /// Joining the "db" xUnit collection gives the class the shared TestDatabase fixture through
    /// its constructor and keeps it from running in parallel with other classes in that collection.
    /// </summary>
    [Collection("db")]
    public class ServiceJobTests
    {
        /// <summary>
        /// The fixture hands out sessions: System() for ordinary work, Admin() where a test checks
        /// stamps of the acting user, and Db.GetSession(userId) for a specific user.
        /// </summary>
        private readonly TestDatabase db;

        /// <summary>
        /// xUnit supplies the collection fixture here, so every test in the class shares one
        /// database.
        /// </summary>
        public ServiceJobTests(TestDatabase db)
        {
            this.db = db;
        }

        /// <summary>
        /// UnitCost becomes the cost and UnitCharge the sell price of actions in this category.
        /// timed decides whether an action's quantity follows its start and end times, and rate
        /// names the job special rate that can replace the charge. Substring(0, 10) needs a
        /// generated code of at least ten characters; a shorter one throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static ActionCategory NewActionCategory(ExpandSession session, decimal cost, decimal charge, bool timed = false, ActionCategory.SpecialRateType? rate = null)
        {
            string code = Unique("AC");
            // ID and Title hold the full generated code, and Code holds its first ten characters.
            return new ActionCategory(session) { ID = code, Code = code.Substring(0, 10), Title = code, UnitCost = cost, UnitCharge = charge, IsTimed = timed, SpecialRate = rate };
        }

        private static Dealer NewDealer(ExpandSession session)
        {
            string code = Unique("D");
            return new Dealer(session) { Code = code, TradingName = "Dealer " + code };
        }

        /// <summary>
        /// Builds the text "Max(property)" and evaluates it over the objects that match criteria.
        /// Callers filter on a single ID, so the maximum is just that row's value. A null result
        /// from Evaluate becomes 0 through Convert.ToDecimal.
        /// </summary>
        private static decimal Stored<T>(ExpandSession session, string property, CriteriaOperator criteria) where T : BaseObject
        {
            return Convert.ToDecimal(session.Evaluate<T>(CriteriaOperator.Parse("Max(" + property + ")"), criteria));
        }

        // Job costing.
        [Fact]
        public void JobTotalsSumActionsExpensesAndMaterialsAndPersist()
        {
            // Trace: the action is one unit at the category charge, 50 sell and 30 cost. The
            // expense is 15 and 10. The material is 2 × 35 = 70 sell and 2 × 20 = 40 cost. That
            // gives 135 sell, 80 cost and 55 profit.
            int jobId;
            using (ExpandSession session = db.System())
            {
                Job job = new Job(session);
                job.Actions.Add(new Action(session) { Category = NewActionCategory(session, 30m, 50m) });
                job.Expenses.Add(new Expense(session) { UnitCostPrice = 10m, UnitSellPrice = 15m });
                job.Materials.Add(new Material(session) { Quantity = 2m, UnitCostPrice = 20m, UnitSellPrice = 35m });

                Assert.Equal(50m + 15m + 70m, job.TotalSellPrice);
                Assert.Equal(30m + 10m + 40m, job.TotalCostPrice);
                Assert.Equal(55m, job.TotalGrossProfit);

                // The minimum charge lifts the sell total only, so the whole lift is profit.
                job.Minimum_Charge = 200m;
                // 200 exceeds the 135 computed sell total, so it replaces it, and profit becomes
                // 200 − 80 = 120.
                Assert.Equal(200m, job.TotalSellPrice);
                Assert.Equal(120m, job.TotalGrossProfit);
                // The job ID is only read after the commit, once the job has been stored.
                session.CommitChanges();
                jobId = job.ID;
            }

            using (ExpandSession session = db.System())
            {
                // A fresh session checks what the commit wrote. The stored job total holds the
                // minimum charge of 200, while the section totals keep their raw 70, 50 and 15,
                // which sum to 135.
                CriteriaOperator byId = Job.Fields.ID == jobId;
                Assert.Equal(200m, Stored<Job>(session, "TotalSellPrice", byId));
                Assert.Equal(80m, Stored<Job>(session, "TotalCostPrice", byId));
                Assert.Equal(120m, Stored<Job>(session, "TotalGrossProfit", byId));
                Assert.Equal(70m, Stored<Job>(session, "MaterialsTotalSellPrice", byId));
                Assert.Equal(50m, Stored<Job>(session, "ActionsTotalSellPrice", byId));
                Assert.Equal(15m, Stored<Job>(session, "ExpensesTotalSellPrice", byId));
            }
        }

        // The legacy vendor text of a stored job and material is written by an update.
        [Fact]
        public void LegacyVendorTextIsWrittenByAnUpdate()
        {
            // The first commit inserts both rows. The vendor text is set only afterwards, so the
            // second commit stores it through an update rather than an insert.
            int jobId;
            int materialId;
            using (ExpandSession session = db.System())
            {
                Job job = new Job(session);
                Material material = new Material(session);
                job.Materials.Add(material);
                session.CommitChanges();
                jobId = job.ID;
                materialId = material.ID;
                job.VendorLegacy = "Old vendor";
                material.VendorLegacyString = "Old vendor";
                session.CommitChanges();
            }

            using (ExpandSession session = db.System())
            {
                // A new session reads the rows back, so these checks see the stored text.
                Assert.Equal("Old vendor", session.GetObjectByKey<Job>(jobId).VendorLegacy);
                Assert.Equal("Old vendor", session.GetObjectByKey<Material>(materialId).VendorLegacyString);
            }
        }

        [Fact]
        public void LineEditsOnExistingItemsReachTheJobTotals()
        {
            using (ExpandSession session = db.System())
            {
                // Starting totals: expense 15 + action 50 + material 35 = 100.
                Job job = new Job(session);
                Expense expense = new Expense(session) { UnitCostPrice = 10m, UnitSellPrice = 15m };
                Action action = new Action(session) { Category = NewActionCategory(session, 30m, 50m) };
                Material material = new Material(session) { Quantity = 1m, UnitCostPrice = 20m, UnitSellPrice = 35m };
                job.Expenses.Add(expense);
                job.Actions.Add(action);
                job.Materials.Add(material);
                Assert.Equal(100m, job.TotalSellPrice);

                // After these edits the figures are: expense 25 sell; action 2 × 50 = 100 sell and
                // 2 × 30 = 60 cost; material 1 × 30 = 30 cost with its 35 sell unchanged. Sell is
                // 160 and cost is 10 + 60 + 30 = 100.
                expense.UnitSellPrice = 25m;
                action.Quantity = 2m;
                material.UnitCostPrice = 30m;
                Assert.Equal(25m, job.ExpensesTotalSellPrice);
                Assert.Equal(100m, job.ActionsTotalSellPrice);
                Assert.Equal(30m, job.MaterialsTotalCostPrice);
                Assert.Equal(25m + 100m + 35m, job.TotalSellPrice);
                Assert.Equal(10m + 60m + 30m, job.TotalCostPrice);

                // Removing a line takes it out of the totals.
                job.Actions.Remove(action);
                // Taking out the action's 100 leaves 160 − 100 = 60.
                Assert.Equal(60m, job.TotalSellPrice);

                // An expense with no job has nothing to update, and editing it does not fail.
                Expense loose = new Expense(session);
                loose.UnitSellPrice = 5m;
                loose.UnitCostPrice = 2m;
                // The expense's own total still follows its unit price even with no job to roll up
                // into.
                Assert.Equal(5m, loose.TotalSellPrice);
            }
        }

        [Fact]
        public void LineMathsAndTransactionTypeCodes()
        {
            int expenseId, codedId;
            using (ExpandSession session = db.System())
            {
                // Trace: sell 3 × 100 = 300, cost 3 × 80 = 240, profit 60, and markup (100 − 80) /
                // 80 = 0.25. With tax at 0.1 the unit price inc. tax is 100 × 1.1 = 110, and the
                // total is 3 × 110 = 330.
                Material material = new Material(session) { Quantity = 3m, UnitCostPrice = 80m, UnitSellPrice = 100m, IsTaxable = true, TaxRate = 0.1m };
                Assert.Equal(300m, material.TotalSellPrice);
                Assert.Equal(240m, material.TotalCostPrice);
                Assert.Equal(60m, material.TotalGrossProfit);
                Assert.Equal(0.25m, material.Markup);
                Assert.Equal(110m, material.UnitSellPriceInc);
                Assert.Equal(330m, material.TotalSellPriceInc);
                // Evaluate runs the property's persistent expression rather than its C# getter, so
                // the two must agree.
                Assert.Equal(330m, material.Evaluate(nameof(Material.TotalSellPriceInc)));
                material.IsTaxable = false;
                // A non-taxable line's inc.-tax price equals its plain sell price, 100, both in
                // code and through the expression.
                Assert.Equal(100m, material.UnitSellPriceInc);
                Assert.Equal(100m, material.Evaluate(nameof(Material.UnitSellPriceInc)));
                // Setting a markup moves only the sell price.
                material.Markup = 0.5m;
                // The new sell price is 80 × (1 + 0.5) = 120, and the unit cost stays at 80.
                Assert.Equal(120m, material.UnitSellPrice);
                material.UnitCostPrice = 0m;
                // A zero cost gives a markup of 0 instead of a division by zero.
                Assert.Equal(0m, material.Markup);

                // The default codes: M for a material, A for an action, J for an expense without a
                // sale, and K once a sale is attached.
                Assert.Equal("M", material.TransactionType);
                Assert.Equal("A", new Action(session).TransactionType);
                Expense expense = new Expense(session);
                Assert.Equal("J", expense.TransactionType);
                expense.Sale = new Sale(session);
                Assert.Equal("K", expense.TransactionType);
                // A code set explicitly, Z here, is kept and stored as given.
                Expense coded = new Expense(session) { Job = new Job(session), TransactionType = "Z" };
                session.CommitChanges();
                expenseId = expense.ID;
                codedId = coded.ID;
            }

            using (ExpandSession session = db.System())
            {
                // A sale expense keeps its code when read back, and loses it with the sale.
                Expense expense = session.GetObjectByKey<Expense>(expenseId);
                // After the reload, the stored K and Z are read back unchanged.
                Assert.Equal("K", expense.TransactionType);
                Assert.Equal("Z", session.GetObjectByKey<Expense>(codedId).TransactionType);
                expense.Sale = null;
                // Taking away the sale brings the code back to J. A job assigned later leaves it
                // at J.
                Assert.Equal("J", expense.TransactionType);
                expense.Job = new Job(session);
                Assert.Equal("J", expense.TransactionType);
            }
        }

        [Fact]
        public void ActionSellPriceComesFromCategoryOrSpecialRateJob()
        {
            using (ExpandSession session = db.System())
            {
                // A special-rate job gives its hourly, callout and per-km charges. Each category's
                // SpecialRate picks which charge replaces the category charge.
                Job job = new Job(session) { SpecialRate = true, Hour_Charge = 120m, Callout_Charge = 70m, TravelKM_Charge = 1.5m };
                ActionCategory labour = NewActionCategory(session, 40m, 80m, false, ActionCategory.SpecialRateType.Labour);
                ActionCategory callout = NewActionCategory(session, 20m, 60m, false, ActionCategory.SpecialRateType.Callout);
                ActionCategory km = NewActionCategory(session, 1m, 2m, false, ActionCategory.SpecialRateType.TravelKm);
                ActionCategory plain = NewActionCategory(session, 5m, 9m);

                Action action = new Action(session) { Job = job, Category = labour };
                // Only the sell price comes from the job. The cost stays at the category's 40.
                Assert.Equal(120m, action.UnitSellPrice);
                Assert.Equal(40m, action.UnitCostPrice);
                action.Category = callout;
                Assert.Equal(70m, action.UnitSellPrice);
                action.Category = km;
                Assert.Equal(1.5m, action.UnitSellPrice);
                action.Category = plain;
                // A category with no special rate keeps its own charge, 9. No category at all
                // gives 0 for both sell and cost.
                Assert.Equal(9m, action.UnitSellPrice);
                action.Category = null;
                Assert.Equal(0m, action.UnitSellPrice);
                Assert.Equal(0m, action.UnitCostPrice);

                // Without special rates the category's own charge applies.
                Action ordinary = new Action(session) { Job = new Job(session) { Hour_Charge = 120m }, Category = labour };
                // Without SpecialRate the job's Hour_Charge of 120 is ignored, and the labour
                // category's charge of 80 applies.
                Assert.Equal(80m, ordinary.UnitSellPrice);
            }
        }

        [Fact]
        public void TimedActionQuantityFollowsItsTimes()
        {
            using (ExpandSession session = db.System())
            {
                DateTime start = new DateTime(2024, 3, 4, 9, 0, 0);
                // The third argument marks the category as timed, so the quantity is taken from
                // DateOfAction and EndTime.
                Action action = new Action(session) { Category = NewActionCategory(session, 40m, 80m, true) };
                action.DateOfAction = start;
                action.EndTime = start.AddMinutes(90);
                // 90 minutes is 1.5 hours, so the quantity is 1.5 and the total sell is 1.5 × 80 =
                // 120.
                Assert.Equal(1.5m, action.Quantity);
                Assert.Equal(120m, action.TotalSellPrice);

                // A start moved past the end pulls the end up to it.
                action.DateOfAction = start.AddHours(3);
                // With the end pulled up to match the new start, the span is zero and so is the
                // quantity.
                Assert.Equal(start.AddHours(3), action.EndTime);
                Assert.Equal(0m, action.Quantity);

                // An untimed category forces one unit and drops the end time.
                action.EndTime = start.AddHours(5);
                // The start is now three hours in and the end five hours in, so the quantity is 2.
                Assert.Equal(2m, action.Quantity);
                action.Category = NewActionCategory(session, 10m, 20m);
                Assert.Equal(1m, action.Quantity);
                // The change to an untimed category sets the quantity to 1 and clears EndTime.
                Assert.Null(action.EndTime);
            }
        }

        [Fact]
        public void HidingAnActionCategoryStampsWhoAndWhen()
        {
            // The admin session is used so HiddenBy can be compared with the fixture's AdminId.
            using (ExpandSession session = db.Admin())
            {
                ActionCategory category = NewActionCategory(session, 1m, 2m);
                category.Hidden = true;
                Assert.Equal(db.AdminId, category.HiddenBy.ID);
                Assert.NotNull(category.HiddenOn);
                // Unhiding clears both stamps rather than keeping the last values.
                category.Hidden = false;
                Assert.Null(category.HiddenBy);
                Assert.Null(category.HiddenOn);
            }
        }

        // Job lifecycle and summary.
        [Fact]
        public void NewJobTakesDefaultsAndStampsStatusChangesAndBillFromDealer()
        {
            int userId;
            int headId;
            using (ExpandSession session = db.System())
            {
                // A default job category is created only when none exists, so repeated runs on the
                // same database do not add more. The later NotNull check on the status expects a
                // default job status to exist already, since none is created here.
                if (session.FindObject<JobCategory>(JobCategory.Fields.IsDefault == true) == null)
                {
                    new JobCategory(session) { Title = Unique("Cat"), IsDefault = true };
                }

                Dealer head = NewDealer(session);
                Dealer branch = NewDealer(session);
                // The branch bills from the head dealer, and the user belongs to the branch. A new
                // job made by this user should pick up both dealers.
                branch.BillFromDealer = head;
                string name = Unique("tech.");
                User user = new User(session) { Username = name, Fullname = name, Dealer = branch };
                session.CommitChanges();
                userId = user.ID;
                headId = head.ID;
            }

            // The session is opened as the new user, so Job defaults that depend on the current
            // user see this user and their dealer.
            using (ExpandSession session = db.Db.GetSession(userId))
            {
                // The user's dealer bills from its head dealer.
                Job job = new Job(session);
                Assert.Equal(session.GetObjectByKey<User>(userId).Dealer, job.Dealer);
                Assert.Equal(headId, job.BillFromDealer.ID);
                Assert.Equal(session.FindObject<JobStatus>(JobStatus.Fields.IsDefault == true), job.Status);
                Assert.Equal(session.FindObject<JobCategory>(JobCategory.Fields.IsDefault == true), job.Category);
                Assert.NotNull(job.Status);
                Assert.NotNull(job.Category);
                Assert.NotNull(job.LastStatusChange);

                // One second is taken off so that the stamp set by the status change cannot fall
                // before the mark on a coarse clock.
                DateTime before = DateTime.Now.AddSeconds(-1);
                job.Status = new JobStatus(session) { Title = Unique("St") };
                Assert.True(job.LastStatusChange >= before);

                // A dealer without a bill-from dealer bills from itself.
                Dealer head = session.GetObjectByKey<Dealer>(headId);
                // The head has no bill-from dealer of its own, so the job's bill-from dealer
                // becomes the head itself.
                job.Dealer = head;
                Assert.Equal(head, job.BillFromDealer);

                session.CommitChanges();
                // The call date follows the creation stamp.
                Assert.Equal(job.CreatedOn, job.CallDate);
            }
        }

        [Fact]
        public void MasterJobAndIsMasterJobExcludeEachOther()
        {
            using (ExpandSession session = db.System())
            {
                Job master = new Job(session);
                Job job = new Job(session) { IsMasterJob = true };
                // Setting a master job clears IsMasterJob and adds the job to the master's
                // RelatedJobs. Setting IsMasterJob back to true clears MasterJob, so a job is
                // never both.
                job.MasterJob = master;
                Assert.False(job.IsMasterJob);
                Assert.Contains(job, master.RelatedJobs);
                job.IsMasterJob = true;
                Assert.Null(job.MasterJob);
            }
        }

        [Fact]
        public void SummaryTextListsTheJobDetails()
        {
            using (ExpandSession session = db.Admin())
            {
                // The admin session leaves the job with no assigned technician, which the summary
                // shows as a placeholder.
                Entity client = new Entity(session) { TradingName = Unique("Client ") };
                Part part = new Part(session) { Code = Unique("P"), Description = "Router" };
                Sale sale = new Sale(session);
                // The sale's material has no description of its own, so its summary line shows the
                // part's description.
                sale.Materials.Add(new Material(session) { Part = part, Quantity = 2m });
                Job job = new Job(session) { Client = client, Sale = sale, ClientContact = "Ann", ClientPhone = "0299998888" };
                job.Materials.Add(new Material(session) { Part = part, Quantity = 1m, Description = "Spare" });
                job.WorkItems.Add(new JobItem(session) { Note = "Replaced the router" });
                session.CommitChanges();

                // The commit gives the job an ID and status for the summary. Each line reads
                // "quantity x (part code) description", and job lines come before a separate "Sale
                // Materials:" section.
                string text = job.GetSummaryText();
                Assert.Contains("Job #: " + job.ID, text);
                Assert.Contains("Company: " + client.TradingName, text);
                Assert.Contains("Assigned To: <no tech assigned>", text);
                Assert.Contains("Status: " + job.Status.Title, text);
                Assert.Contains("Contact Name: Ann (Ph: 0299998888", text);
                Assert.Contains("1 x (" + part.Code + ") Spare", text);
                Assert.Contains("Sale Materials:", text);
                Assert.Contains("2 x (" + part.Code + ") Router", text);
                Assert.Contains("Replaced the router", text);
                // The summary is plain text, so no HTML line-break tags may appear.
                Assert.DoesNotContain("<br/>", text);

                Job bare = new Job(session);
                // A job with no client shows a placeholder company, and a job with no sale has no
                // sale section.
                Assert.Contains("Company: <no client assigned>", bare.GetSummaryText());
                Assert.DoesNotContain("Sale Materials:", bare.GetSummaryText());
            }
        }

        // Materials allocation and pricing.
        [Fact]
        public void MaterialTakesPartPricesOnlyWithoutAVendor()
        {
            using (ExpandSession session = db.System())
            {
                // The part is not taxable, while the material starts as taxable, so the copy can
                // be seen overriding the flag.
                Part part = new Part(session) { Code = Unique("P"), Description = "Handset", UnitCostPrice = 40m, UnitSellPrice = 60m, IsTaxable = false };
                Material material = new Material(session) { Quantity = 1m, IsTaxable = true };
                material.Part = part;
                Assert.Equal(40m, material.UnitCostPrice);
                Assert.Equal(60m, material.UnitSellPrice);
                Assert.Equal("Handset", material.Description);
                Assert.False(material.IsTaxable);
                Assert.Equal(part.Code, material.PartCode);

                // Setting a vendor zeroes both prices. Assigning the part again while the vendor
                // is set does not restore them.
                material.Vendor = new Vendor(session) { Code = Unique("V") };
                Assert.Equal(0m, material.UnitCostPrice);
                Assert.Equal(0m, material.UnitSellPrice);
                material.Part = part;
                Assert.Equal(0m, material.UnitSellPrice);
                material.Vendor = null;
                // With the vendor cleared and the part still set, the part's sell price of 60
                // comes back. Clearing the part then zeroes both prices.
                Assert.Equal(60m, material.UnitSellPrice);
                material.Part = null;
                Assert.Equal(0m, material.UnitCostPrice);
                Assert.Equal(0m, material.UnitSellPrice);
            }
        }

        [Fact]
        public void JobRollsUpMaterialQuantities()
        {
            int jobId;
            using (ExpandSession session = db.System())
            {
                Job job = new Job(session);
                // The first line has 7 allocated and 10 − 7 = 3 unallocated. The second line, with
                // 2 in stock, has nothing unallocated.
                Material first = new Material(session) { Quantity = 10m, QuantityOrdered = 4m, QuantityStock = 3m, QuantityArrived = 1m };
                Material second = new Material(session) { Quantity = 2m, QuantityStock = 2m, QuantityBackOrdered = 0m };
                job.Materials.Add(first);
                job.Materials.Add(second);
                Assert.Equal(7m, first.QuantityAllocated);
                Assert.Equal(3m, first.QuantityUnallocated);
                Assert.Equal(3m, first.QuantityAwaiting);

                // Job quantities are sums over lines: allocated 7 + 2 = 9, unallocated 3 + 0 = 3,
                // total 10 + 2 = 12.
                Assert.Equal(9m, job.MaterialsQuantityAllocated);
                Assert.Equal(3m, job.MaterialsQuantityUnallocated);
                Assert.Equal(3m, job.MaterialsQuantityAwaiting);
                Assert.Equal(12m, job.MaterialsQuantityTotal);
                // These are line counts, not quantities. Of the two lines, only the first has
                // unallocated or awaiting quantity.
                Assert.Equal(1, job.MaterialsUnallocated);
                Assert.Equal(2, job.MaterialsAllocated);
                Assert.Equal(1, job.MaterialsAwaiting);
                Assert.Equal(2, job.MaterialsCount);
                session.CommitChanges();
                jobId = job.ID;
            }

            using (ExpandSession session = db.System())
            {
                // The aliases give the same figures in a query.
                Job found = session.FindObject<Job>(CriteriaOperator.Parse("ID = ? And MaterialsQuantityUnallocated = 3 And MaterialsAllocated = 2 And MaterialsAwaiting = 1 And MaterialsCount = 2", jobId));
                Assert.NotNull(found);
                // A job line's LinkedTo is "J" followed by the job ID.
                Assert.Equal("J" + jobId, found.Materials[0].LinkedTo);
            }
        }

        [Fact]
        public void MaterialOwnersLinksAndDeletion()
        {
            int saleId;
            int materialId;
            int jobId;
            using (ExpandSession session = db.System())
            {
                // On a commission sale the material's sell price is forced to 0, while its cost of
                // 5 is kept.
                SaleCategory commission = new SaleCategory(session) { Title = Unique("Comm"), IsCommissionSale = true };
                Sale sale = new Sale(session) { Category = commission };
                Material sold = new Material(session) { Quantity = 1m, UnitCostPrice = 5m, UnitSellPrice = 9m };
                sold.Sale = sale;
                Assert.Equal(0m, sold.UnitSellPrice);
                Assert.Equal(5m, sold.UnitCostPrice);

                Material stock = new Material(session) { Quantity = 1m };
                // A material with no job, sale or order is linked to "Stock".
                Assert.Equal("Stock", stock.LinkedTo);

                // A stock item and a material point at each other, one to one.
                StockItem item = new StockItem(session) { SerialNumber = Unique("SN") };
                stock.StockItem = item;
                Assert.Equal(stock, item.Material);
                Material other = new Material(session) { Quantity = 1m };
                // Linking the item to another material also unlinks it from the first, so each
                // side points at most at one partner.
                item.Material = other;
                Assert.Equal(item, other.StockItem);
                Assert.Null(stock.StockItem);

                Job job = new Job(session);
                Material line = new Material(session) { Quantity = 1m, UnitCostPrice = 3m, UnitSellPrice = 4m };
                job.Materials.Add(line);
                job.Materials.Add(new Material(session) { Quantity = 1m, UnitCostPrice = 1m, UnitSellPrice = 2m });
                session.CommitChanges();
                saleId = sale.ID;
                materialId = line.ID;
                jobId = job.ID;
                // LinkedTo uses the sale's ID, which is read after the commit, giving "S" followed
                // by that ID.
                Assert.Equal("S" + saleId, sold.LinkedTo);
            }

            using (ExpandSession session = db.System())
            {
                // Deleting a line from an open job takes it out of the stored totals.
                Job job = session.GetObjectByKey<Job>(jobId);
                Assert.Equal(2, job.Materials.Count);
                // After the delete the material can no longer be fetched by key. The job's stored
                // totals drop by the removed line's 4, leaving the other line's 2.
                session.GetObjectByKey<Material>(materialId).Delete();
                Assert.Null(session.GetObjectByKey<Material>(materialId));
                Assert.Equal(2m, Stored<Job>(session, "MaterialsTotalSellPrice", Job.Fields.ID == jobId));
                Assert.Equal(2m, Stored<Job>(session, "TotalSellPrice", Job.Fields.ID == jobId));
            }
        }

        // Parts catalogue.
        [Fact]
        public void PartCodeMustBeUniqueForNewParts()
        {
            string code = Unique("P");
            using (ExpandSession session = db.System())
            {
                // A new part is taxable by default.
                Part part = new Part(session) { Code = code };
                Assert.True(part.IsTaxable);
                Assert.True(part.IsUniqueCode());
                // The second session's duplicate check depends on this part having been stored by
                // Save.
                part.Save();
            }

            using (ExpandSession session = db.System())
            {
                // The same code in lower case counts as a duplicate, so the uniqueness check
                // ignores case, and the error on Code is critical.
                Part duplicate = new Part(session) { Code = code.ToLowerInvariant() };
                Assert.False(duplicate.IsUniqueCode());
                ErrorInfo info = new ErrorInfo();
                duplicate.GetPropertyError(nameof(Part.Code), info);
                Assert.Equal(ErrorType.Critical, info.ErrorType);

                duplicate.Code = Unique("P");
                Assert.True(duplicate.IsUniqueCode());
                info = new ErrorInfo();
                duplicate.GetPropertyError(nameof(Part.Code), info);
                Assert.NotEqual(ErrorType.Critical, info.ErrorType);

                // An empty code gets its own message instead of the duplicate error.
                duplicate.Code = "";
                info = new ErrorInfo();
                duplicate.GetPropertyError(nameof(Part.Code), info);
                Assert.Equal("A unique code must be entered", info.ErrorText);
            }
        }

        [Fact]
        public void PartObsoleteSupersedeAndHandlingFee()
        {
            using (ExpandSession session = db.Admin())
            {
                Part part = new Part(session) { Code = Unique("P"), UnitCostPrice = 100m, UnitSellPrice = 150m };
                // The fee is 150 / 100 = 1.5. With a zero sell price it becomes 1, not 0.
                Assert.Equal(1.5m, part.HandlingFee);
                part.UnitSellPrice = 0m;
                Assert.Equal(1m, part.HandlingFee);

                Part replacement = new Part(session) { Code = Unique("P") };
                // Marking the part obsolete stamps the admin user and a time. Naming a replacement
                // stamps SupercededOn, and the description gains the " (obs)" suffix.
                part.Obsolete = true;
                Assert.Equal(db.AdminId, part.ObsoleteBy.ID);
                Assert.NotNull(part.ObsoleteOn);
                part.ObsoleteComment = "End of line";
                part.SupercededBy = replacement;
                Assert.NotNull(part.SupercededOn);
                Assert.EndsWith(" (obs)", part.DescriptionWithStatus);

                // Clearing Obsolete undoes all of it: the replacement, both stamps and the
                // comment, which becomes an empty string rather than null.
                part.Obsolete = false;
                Assert.Null(part.SupercededBy);
                Assert.Null(part.SupercededOn);
                Assert.Null(part.ObsoleteBy);
                Assert.Null(part.ObsoleteOn);
                Assert.Equal(string.Empty, part.ObsoleteComment);
            }
        }

        [Fact]
        public void PartPhoneAndStocktakeFlagsImplyEachOther()
        {
            using (ExpandSession session = db.System())
            {
                Part part = new Part(session) { Code = Unique("P") };
                // A plan being available implies a phone and rules out prepaid. Marking the part
                // prepaid clears plan availability and keeps the phone flag.
                part.IsMobilePhonePlanAvailable = true;
                Assert.True(part.IsMobilePhone);
                Assert.False(part.IsMobilePrepaid);
                part.IsMobilePrepaid = true;
                Assert.False(part.IsMobilePhonePlanAvailable);
                // Evaluate checks that the persistent expression agrees with the setter's result.
                Assert.Equal(true, part.Evaluate(nameof(Part.IsMobilePrepaid)));
                Assert.True(part.IsMobilePhone);

                // The two stocktake flags keep each other in line: serialised implies a stocktake
                // item, and clearing the stocktake flag clears serialised.
                part.IsStocktakeItemSerialised = true;
                Assert.True(part.IsStocktakeItem);
                part.IsStocktakeItem = false;
                Assert.False(part.IsStocktakeItemSerialised);
            }
        }

        // Purchase orders.
        [Fact]
        public void PurchaseOrderDefaultsAddressesAndTotal()
        {
            int orderId;
            using (ExpandSession session = db.System())
            {
                // A default purchase-order status is created and saved only if none exists, so a
                // new order always has one to take.
                if (session.FindObject<PurchaseOrderStatus>(PurchaseOrderStatus.Fields.IsDefault == true) == null)
                {
                    new PurchaseOrderStatus(session) { IsDefault = true }.Save();
                }

                PurchaseOrder order = new PurchaseOrder(session);
                Assert.Equal(session.FindObject<PurchaseOrderStatus>(PurchaseOrderStatus.Fields.IsDefault == true), order.Status);

                Dealer dealer = NewDealer(session);
                dealer.ABN = "12345678901";
                dealer.PostalAddress1 = "PO Box 7";
                dealer.PostalSuburb = "Albury";
                dealer.PostalState = "NSW";
                dealer.PostalPostCode = "2640";
                dealer.Address1 = "1 Main St";
                dealer.Suburb = "Wodonga";
                dealer.State = "VIC";
                dealer.PostCode = "3690";
                dealer.PurchasingContact = "Pat";
                dealer.StoreContact = "Sam";
                // BillTo copies the postal address and the purchasing contact. ShipTo copies the
                // street address and the store contact. Line three is formatted as "suburb, state
                // postcode".
                order.BillTo = dealer;
                order.ShipTo = dealer;
                Assert.Equal("PO Box 7", order.BillToAddress1);
                Assert.Equal("Albury, NSW 2640", order.BillToAddress3);
                Assert.Equal("12345678901", order.BillToABN);
                Assert.Equal("Pat", order.BillToContact);
                Assert.Equal(dealer.TradingName, order.BillToCompany);
                Assert.Equal("1 Main St", order.ShipToAddress1);
                Assert.Equal("Wodonga, VIC 3690", order.ShipToAddress3);
                Assert.Equal("Sam", order.ShipToContact);

                // Clearing the dealer keeps the copied details.
                order.BillTo = null;
                Assert.Equal("PO Box 7", order.BillToAddress1);

                order.Materials.Add(new Material(session) { Quantity = 2m, UnitCostPrice = 12.5m });
                order.Materials.Add(new Material(session) { Quantity = 1m, UnitCostPrice = 5m });
                // The total is the sum of quantity × unit cost: 2 × 12.5 + 1 × 5 = 30.
                Assert.Equal(30m, order.TotalAmount);
                session.CommitChanges();
                orderId = order.ID;
                // Once the order is stored, RefID defaults to its ID as text. ToString returns
                // RefID.
                Assert.Equal(orderId.ToString(), order.RefID);
                order.RefID = "PO-1";
                Assert.Equal("PO-1", order.ToString());
            }

            using (ExpandSession session = db.System())
            {
                PurchaseOrder order = session.GetObjectByKey<PurchaseOrder>(orderId);
                Assert.Equal(30m, order.TotalAmount);
                // The "PO-1" change was never committed, so the reloaded order still has the
                // ID-based reference. The query shows that TotalAmount can be filtered on in the
                // database.
                Assert.Equal(orderId.ToString(), order.RefID);
                Assert.NotNull(session.FindObject<PurchaseOrder>(CriteriaOperator.Parse("ID = ? And TotalAmount = 30", orderId)));
            }
        }
    }
}
