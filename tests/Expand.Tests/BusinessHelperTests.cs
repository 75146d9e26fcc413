/*
 * Tests the business helpers against a shared database fixture, with each case opening short
 * ExpandSession scopes from db.System() and checking results in fresh sessions after
 * CommitChanges. They cover GST arithmetic from a per-object or system rate, and vendor service
 * products that are created once and then found again. They also cover dealer band pattern
 * scoring, a tolerance comparison and sale workflow lookup by category and status. The last cases
 * check task link types by class, and reminder view columns read through an XPView under a fixed
 * local time zone.
 */
using System;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Data;
using Expand.Data.Helpers;
using Expand.Data.Objects;
using Expand.Extensions;
using Expand.Helpers;
using Xunit;
using static Expand.Tests.TestDatabase;

namespace Expand.Tests
{
    /// <summary>
    /// The xUnit collection name groups this class with every other class in the "db" collection,
    /// so they do not run in parallel with each other while they share one TestDatabase.
    /// </summary>
    [Collection("db")]
    public class BusinessHelperTests
    {
        /// <summary>
        /// The fixture that every test uses to open sessions and reach the database.
        /// </summary>
        private readonly TestDatabase db;

        public BusinessHelperTests(TestDatabase db)
        {
            this.db = db;
        }

        [Fact]
        public void GstUsesTheObjectRateOrTheSystemSetting()
        {
            decimal settingRate;
            using (ExpandSession session = db.System())
            {
                // FindObject with null criteria returns the first Setting, whose CurrentTaxRate
                // serves as the system GST rate that GSTModule must report.
                settingRate = session.FindObject<Setting>(null).CurrentTaxRate;
            }
            Assert.Equal(settingRate, GSTModule.CurrentGSTRate());

            int paymentId;
            using (ExpandSession session = db.System())
            {
                // A new taxable object takes the system rate.
                DealerPayment payment = new DealerPayment(session);
                Assert.Equal(settingRate, payment.TaxRate);
                // The rate is overridden with a fixed 15% so the price arithmetic below has known
                // results. The reload in the next session proves the override was stored.
                payment.TaxRate = 0.15m;
                session.CommitChanges();
                paymentId = payment.ID;
            }
            using (ExpandSession session = db.System())
            {
                DealerPayment payment = session.GetObjectByKey<DealerPayment>(paymentId);
                Assert.Equal(0.15m, payment.TaxRate);
                // At 0.15: 115 / 1.15 = 100 ex GST, 100 * 1.15 = 115 inc GST, GST on 100 ex is 15,
                // and GST on 115 inc is 115 - 100 = 15.
                Assert.Equal(100m, 115m.GetGSTExPrice(payment));
                Assert.Equal(115m, 100m.GetGSTIncPrice(payment));
                Assert.Equal(15m, 100m.GetGSTOnExPrice(payment));
                Assert.Equal(15m, 115m.GetGSTOnIncPrice(payment));
            }

            // With no object passed, the same extensions fall back to the system setting rate.
            Assert.Equal(100m * (1 + settingRate), 100m.GetGSTIncPrice());
            Assert.Equal(100m * settingRate, (100m * (1 + settingRate)).GetGSTOnIncPrice());
        }

        private int CountProducts(string code)
        {
            using (ExpandSession session = db.System())
            {
                // Counts the stored products with the given code in a fresh session, so only
                // committed rows are seen.
                return new XPCollection<VendorServiceProduct>(session, VendorServiceProduct.Fields.ProductCode == code).Count;
            }
        }

        [Fact]
        public void ServiceProductIsCreatedOnceWithoutCommittingTheCallersChanges()
        {
            using (ExpandSession session = db.System())
            {
                // Existing TBS-MAINT rows are deleted first so the helper has to take its creation
                // path.
                foreach (VendorServiceProduct old in new XPCollection<VendorServiceProduct>(session, VendorServiceProduct.Fields.ProductCode == "TBS-MAINT").ToList())
                {
                    old.Delete();
                }
                session.CommitChanges();
            }

            string pending = Unique("pending");
            int productId;
            using (ExpandSession session = db.System())
            {
                // This object is created and left uncommitted in the caller's session. The later
                // null lookup shows the helper saved its product without committing it.
                new PasswordBlacklist(session) { Password = pending };
                VendorServiceProduct product = session.GetTBSPTMaintenanceVendorServiceProduct();
                // The returned product belongs to the caller's session, not to a private one.
                Assert.Same(session, product.Session);
                Assert.Equal("TBS-MAINT", product.ProductCode);
                Assert.Equal("TBS", product.CommissionRateGroup);
                Assert.Equal("Maintenance", product.Group);
                Assert.Equal("TBS Maintenance Commission", product.Title);
                productId = product.ID;
            }
            using (ExpandSession session = db.System())
            {
                Assert.Null(session.FindObject<PasswordBlacklist>(new BinaryOperator("Password", pending)));
                // A second call finds the stored product rather than making another one.
                Assert.Equal(productId, session.GetTBSPTMaintenanceVendorServiceProduct().ID);
            }
            // The static form with a null session resolves to the same stored product.
            Assert.Equal(productId, VendorProductHelper.GetTBSPTMaintenanceVendorServiceProduct(null).ID);
            // The creation and every later lookup left exactly one row with the code.
            Assert.Equal(1, CountProducts("TBS-MAINT"));
        }

        [Fact]
        public void ServiceProductsHaveTheirOwnCodes()
        {
            using (ExpandSession session = db.System())
            {
                // Each getter returns its own product. The repeated calls for RevenuePlan and
                // Maintenance Sale check a second field of the same product.
                Assert.Equal("LoyaltyBonus", session.GetLoyaltyBonusVendorServiceProduct().ProductCode);
                Assert.Equal("RevenuePlan", session.GetRevenuePlanVendorServiceProduct().ProductCode);
                Assert.Equal("Revenue Plan", session.GetRevenuePlanVendorServiceProduct().CommissionRateGroup);
                Assert.Equal("TBS-OEM", session.GetTBSPTOemVendorServiceProduct().ProductCode);
                Assert.Equal("TBS-INSTALL", session.GetTBSPTInstallVendorServiceProduct().ProductCode);
                Assert.Equal("TBS-SALE", session.GetTBSPTSaleVendorServiceProduct().ProductCode);
                Assert.Equal("TBS-MAINTSALE", session.GetTBSPTMaintenanceSaleVendorServiceProduct().ProductCode);
                Assert.Equal("Maintenance Sale", session.GetTBSPTMaintenanceSaleVendorServiceProduct().Group);
            }
        }

        [Fact]
        public void BandScoresTheBestPatternForAProduct()
        {
            using (ExpandSession session = db.System())
            {
                // A product stores no sale category; the info copy carries one.
                VendorServiceProduct stored = new VendorServiceProduct(session) { CommissionRateGroup = "Mobile", Group = "Plans", Data1 = "24M" };
                VendorServiceProductInfo product = new VendorServiceProductInfo(stored) { SaleCategoryId = 7 };
                DealerBand band = new DealerBand(session);
                // A band with no patterns scores -1.
                Assert.Equal(-1, band.GetProductMatchScore(product));

                // Group: -2*5 + 2*2*5 for "Pl"; Data1: -2, no part matches; category: -20 + 40.
                DealerBandPattern close = new DealerBandPattern(session) { CommissionRateGroup = " mobile ", Group = "Pl;Zz", Data1 = "12" };
                close.SaleCategoryId = 7;
                DealerBandPattern blank = new DealerBandPattern(session);
                band.Patterns.Add(close);
                band.Patterns.Add(blank);
                // The rate group " mobile " still matches "Mobile", so case and surrounding spaces
                // are ignored. Its 10 plus group 10, category 20 and Data1 -2 makes 38.
                Assert.Equal(10 + 20 + 10 - 2, close.GetProductMatchScore(product));
                // A pattern with nothing set still scores 1 against this product.
                Assert.Equal(1, blank.GetProductMatchScore(product));
                // The band takes its best pattern: max(38, 1) = 38.
                Assert.Equal(38, band.GetProductMatchScore(product));

                // A rate tied to another category, or a product without one, loses 20.
                product.SaleCategoryId = 8;
                Assert.Equal(10 - 20 + 10 - 2, close.GetProductMatchScore(product));
                // The stored product carries no sale category, so it scores like a mismatched one:
                // 10 - 20 + 10 - 2 = -2.
                Assert.Equal(10 - 20 + 10 - 2, close.GetProductMatchScore(stored));
                // With no product only the rate group counts.
                Assert.Equal(0, close.GetProductMatchScore(null));
                // The blank pattern scores 11 with no product, against 1 with one.
                Assert.Equal(11, blank.GetProductMatchScore(null));
            }
        }

        [Fact]
        public void EqualsPlusMinusIncludesBothBounds()
        {
            // Differences exactly equal to the tolerance count as equal on both sides.
            Assert.True(10.00m.EqualsPlusMinus(10.02m, 0.02m));
            Assert.True(10.00m.EqualsPlusMinus(9.98m, 0.02m));
            // 0.021 is past the 0.02 tolerance.
            Assert.False(10.00m.EqualsPlusMinus(10.021m, 0.02m));
            Assert.False(10.00m.EqualsPlusMinus(9.979m, 0.02m));
            // A negative tolerance rejects even identical values.
            Assert.False(10.00m.EqualsPlusMinus(10.00m, -0.01m));
        }

        [Fact]
        public void SaleFindsTheWorkflowOfItsCategoryForItsStatus()
        {
            int saleId;
            int quotedWorkflowId;
            using (ExpandSession session = db.System())
            {
                SaleStatus quoted = new SaleStatus(session) { Title = Unique("Quoted") };
                SaleStatus won = new SaleStatus(session) { Title = Unique("Won") };
                SaleStatus lost = new SaleStatus(session) { Title = Unique("Lost") };
                SaleCategory category = new SaleCategory(session) { Title = Unique("Category") };
                // Only quoted and won get a workflow step in this category; lost is left without
                // one so that the lookup can miss.
                SaleCategoryWorkflow quotedStep = new SaleCategoryWorkflow(session) { Category = category, Status = quoted };
                new SaleCategoryWorkflow(session) { Category = category, Status = won };
                Sale sale = new Sale(session) { Client = new Entity(session) { TradingName = Unique("Client") } };
                sale.Category = category;
                sale.Status = quoted;
                // The step matching both category and status is found before anything is
                // committed.
                Assert.Same(quotedStep, sale.GetCurrentCategoryWorkflow());
                session.CommitChanges();
                saleId = sale.ID;
                quotedWorkflowId = quotedStep.ID;

                sale.Status = lost;
                // A status with no step in the category gives null.
                Assert.Null(sale.GetCurrentCategoryWorkflow());
                sale.Category = null;
                sale.Status = won;
                // Without a category the lookup gives null even for a status that has a step.
                Assert.Null(WorkflowHelper.GetCurrentSaleCategoryWorkflow(sale));
            }
            using (ExpandSession session = db.System())
            {
                // After a reload the lookup still resolves from stored category and status.
                Assert.Equal(quotedWorkflowId, session.GetObjectByKey<Sale>(saleId).GetCurrentCategoryWorkflow().ID);
            }
        }

        [Fact]
        public void TaskLinkTypeFollowsTheExactType()
        {
            Assert.Equal(ItemValue.ItemValueLinkTypeEnum.Sale, TaskHelper.GetTaskLinkType(typeof(Sale)));
            Assert.Equal(ItemValue.ItemValueLinkTypeEnum.Dealer, TaskHelper.GetTaskLinkType(typeof(Dealer)));
            Assert.Equal(ItemValue.ItemValueLinkTypeEnum.Entity, TaskHelper.GetTaskLinkType(typeof(Entity)));
            Assert.Equal(ItemValue.ItemValueLinkTypeEnum.Project, TaskHelper.GetTaskLinkType(typeof(Project)));
            Assert.Equal(ItemValue.ItemValueLinkTypeEnum.Job, TaskHelper.GetTaskLinkType(typeof(Job)));
            Assert.Equal(ItemValue.ItemValueLinkTypeEnum.User, TaskHelper.GetTaskLinkType(typeof(User)));
            Assert.Equal(ItemValue.ItemValueLinkTypeEnum.Supplier, TaskHelper.GetTaskLinkType(typeof(Supplier)));
            // SuperUser maps to SysAdmin, not to User.
            Assert.Equal(ItemValue.ItemValueLinkTypeEnum.SysAdmin, TaskHelper.GetTaskLinkType(typeof(SuperUser)));
            // A type with no mapping, and null, both fall back to SysAdmin.
            Assert.Equal(ItemValue.ItemValueLinkTypeEnum.SysAdmin, TaskHelper.GetTaskLinkType(typeof(Note)));
            Assert.Equal(ItemValue.ItemValueLinkTypeEnum.SysAdmin, TaskHelper.GetTaskLinkType(null));
        }

        [Fact]
        public void ReminderColumnsReadANoteThroughAView()
        {
            // TZ fixes the local zone so the overdue count does not depend on the machine.
            // ClearCachedData makes TimeZoneInfo read it again, and the finally block restores
            // both.
            string originalTz = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Australia/Brisbane");
            TimeZoneInfo.ClearCachedData();
            try
            {
                string text = Unique("Call back");
                // Due 15:00 UTC three days ago: the stored time moved on by a day less a minute is on
                // the day before yesterday (UTC), while in Brisbane time it is already yesterday.
                DateTime due = DateTime.UtcNow.Date.AddDays(-3).AddHours(15).ToLocalTime();
                int noteId;
                int userId;
                using (ExpandSession session = db.System())
                {
                    User created = new User(session) { Username = Unique("rem"), Fullname = "Rita Reminder", Initials = "RR" };
                    // The new user is given the dealer whose code is OFFICE.
                    created.Dealer = session.FindObject<Dealer>(Dealer.Fields.Code == "OFFICE");
                    session.CommitChanges();
                    userId = created.ID;
                }
                // A note's author is the user of the session that creates it.
                using (ExpandSession session = db.Db.GetSession(userId))
                {
                    User user = session.GetObjectByKey<User>(userId);
                    Note note = new Note(session) { Notes = text, ReminderAction = "Call", ReminderDue = due };
                    note.ReminderFor = user;
                    note.User = user;
                    session.CommitChanges();
                    noteId = note.ID;
                }
                using (ExpandSession session = db.System())
                {
                    // The view is restricted to this one note, and its columns come from
                    // ReminderHelper's property list.
                    XPView view = new XPView(session, typeof(Note), "", Note.Fields.ID == noteId);
                    foreach (OperandProperty column in ReminderHelper.GetViewProperties())
                    {
                        view.Properties.Add(column.ToViewProperty());
                    }
                    Assert.Equal(1, view.Count);
                    ViewRecord row = view[0];
                    Assert.Equal(noteId, row[Note.Fields.ID]);
                    Assert.Equal(text, row["Notes"]);
                    // The note title is built from the linked user's initials.
                    Assert.Equal("User: RR", row[Note.Fields.NoteTitle]);
                    Assert.Equal(userId, row[Note.Fields.LinkID]);
                    Assert.Equal(6, row[Note.Fields.LinkType]);
                    Assert.Equal("Rita Reminder", row[Note.Fields.NoteBy.Fullname]);
                    Assert.Equal("Rita Reminder", row[Note.Fields.ReminderFor.Fullname]);
                    Assert.Equal(userId, row[Note.Fields.ReminderFor.ID]);
                    Assert.Equal(userId, row[Note.Fields.User.ID]);
                    // A note with no sale yields a null sale ID rather than a missing column.
                    Assert.Null(row[Note.Fields.Sale.ID]);
                    Assert.Equal("Call", row[Note.Fields.ReminderAction]);
                    // Both times are formatted to the second, so fractional seconds lost or kept
                    // in storage do not fail the check.
                    Assert.Equal(due.ToString("yyyy-MM-dd HH:mm:ss"), ((DateTime)row[Note.Fields.ReminderDue]).ToString("yyyy-MM-dd HH:mm:ss"));
                    // Convert.ToInt32 accepts whatever numeric type the view returns for the
                    // computed column.
                    Assert.Equal(2, Convert.ToInt32(row[Note.Fields.OverdueDays]));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", originalTz);
                TimeZoneInfo.ClearCachedData();
            }
        }
    }
}
