/*
 * Tests the agreement, call plan and mobile contract objects of the Expand data layer against the
 * shared test database. Each test opens ExpandSession units of work from the fixture. Most tests
 * build objects in memory and assert the values the objects work out when a related property
 * changes: copied product terms, instalment totals, commissions, phone prices and payment totals.
 * Where storage matters, a test commits, keeps only the integer keys, and reopens a fresh session
 * to check what was written or deleted. Titles and codes go through the statically imported
 * TestDatabase.Unique.
 */
using System;
using DevExpress.Data.Filtering;
using Expand.Data;
using Expand.Data.Objects;
using Xunit;
using static Expand.Tests.TestDatabase;

namespace Expand.Tests
{
    /// <summary>
    /// xUnit does not run classes in the "db" collection in parallel with each other. The
    /// TestDatabase passed to the constructor provides the System() and Admin() sessions used
    /// below.
    /// </summary>
    [Collection("db")]
    public class AgreementTests
    {
        private readonly TestDatabase db;

        public AgreementTests(TestDatabase db)
        {
            this.db = db;
        }

        // Agreements and call plans.
        [Fact]
        public void AgreementIdIsTheTypeLetterAndTheAssignedKey()
        {
            // Only the keys outlive the first session, so each later session loads fresh copies
            // from the database.
            int agreementId;
            int callPlanId;
            using (ExpandSession session = db.System())
            {
                Agreement agreement = new Agreement(session);
                CallPlan callPlan = new CallPlan(session);
                // Keys are assigned by the commit, so AgreementID is read only after it. The
                // expected strings are "A" or "C" followed by that key.
                session.CommitChanges();
                agreementId = agreement.ID;
                callPlanId = callPlan.ID;
                Assert.Equal("A" + agreementId, agreement.AgreementID);
                Assert.Equal("C" + callPlanId, callPlan.AgreementID);
            }

            using (ExpandSession session = db.System())
            {
                Assert.Equal("A" + agreementId, session.GetObjectByKey<Agreement>(agreementId).AgreementID);
                // The test expects the C prefix even though the call plan's key is looked up
                // through the base Agreement type.
                Assert.Equal("C" + callPlanId, session.GetObjectByKey<Agreement>(callPlanId).AgreementID);
                // The criteria on AgreementID must find the stored row, not only match the
                // in-memory property.
                Assert.NotNull(session.FindObject<Agreement>(Agreement.Fields.AgreementID == "A" + agreementId));
                // A coverage and an order number set on a stored agreement are written by the update.
                Agreement stored = session.GetObjectByKey<Agreement>(agreementId);
                stored.Coverage = new AgreementCoverage(session) { Title = Unique("Cover") };
                stored.ContractOrderNumber = "PO-17";
                // This commit is an update of an existing row. The third session checks that both
                // the coverage and the order number came back.
                session.CommitChanges();
            }

            using (ExpandSession session = db.System())
            {
                Assert.NotNull(session.GetObjectByKey<Agreement>(agreementId).Coverage);
                Assert.Equal("PO-17", session.GetObjectByKey<Agreement>(agreementId).ContractOrderNumber);
            }
        }

        [Fact]
        public void ProductTermsCopyOntoTheAgreementAndSetTheEndDate()
        {
            using (ExpandSession session = db.System())
            {
                // The InstallmentCount of 6 set here is overwritten by the product's 12. The 0.2
                // multiplier is not among the product's settings, so it stays.
                Agreement agreement = new Agreement(session) { InstallmentCount = 6, RepGrossProfitMultiplier = 0.2m };
                // Assigning Product copies its non-zero terms onto the agreement, with
                // InstallmentInterval arriving as InstallmentFrequency.
                agreement.Product = new AgreementProduct(session) { Title = Unique("Prod"), TotalRevenue = 500m, RepGrossProfit = 100m, InstallmentAmount = 50m, InstallmentInterval = 1, InstallmentCount = 12 };
                Assert.Equal(500m, agreement.TotalRevenue);
                Assert.Equal(100m, agreement.RepGrossProfit);
                Assert.Equal(50m, agreement.InstallmentAmount);
                Assert.Equal(1, agreement.InstallmentFrequency);
                Assert.Equal(12, agreement.InstallmentCount);
                // 600 is the 50 instalment times 12 instalments, and the 1100 on the next line
                // adds the 500 revenue to it.
                Assert.Equal(600m, agreement.InstallmentTotalAmount);
                Assert.Equal(1100m, agreement.TotalAmount);
                // With the agreement's 0.2 multiplier the expected total rep gross profit is 120,
                // against the product's 100.
                Assert.Equal(120m, agreement.TotalRepGrossProfit);

                // Zero values on a product keep the agreement's own terms.
                agreement.Product = new AgreementProduct(session) { Title = Unique("Prod"), InstallmentAmount = 70m };
                // The second product has zero revenue, so the 500 from the first product stays.
                // Only its 70 instalment replaces the old 50.
                Assert.Equal(500m, agreement.TotalRevenue);
                Assert.Equal(70m, agreement.InstallmentAmount);
                Assert.Equal(12, agreement.InstallmentCount);

                // A call plan product's plan period sets the period, and the end date follows.
                agreement.StartDate = new DateTime(2024, 3, 1);
                agreement.Product = new CallPlanProduct(session) { Title = Unique("Plan"), PlanPeriod = 24 };
                Assert.Equal(24, agreement.Period);
                // The end date is 24 months after 1 March 2024, less one second: 2026-02-28
                // 23:59:59.
                Assert.Equal(new DateTime(2026, 2, 28, 23, 59, 59), agreement.EndDate);
                // Without a start the end date resets; stored dates never go below 1980-01-01.
                agreement.StartDate = null;
                Assert.Equal(new DateTime(1980, 1, 1), agreement.EndDate);

                // Clearing the product zeroes the copied terms. This differs from a product with
                // zero fields, which leaves the old values in place.
                agreement.Product = null;
                Assert.Equal(0m, agreement.TotalRevenue);
                Assert.Equal(0m, agreement.InstallmentAmount);
                Assert.Equal(0, agreement.InstallmentCount);
            }
        }

        [Fact]
        public void PaymentsKeepTheStoredTotalsAndBalance()
        {
            int agreementId;
            int paymentId;
            using (ExpandSession session = db.System())
            {
                Agreement agreement = new Agreement(session)
                {
                    TotalRevenue = 100m,
                    InstallmentAmount = 100m,
                    InstallmentFrequency = 3,
                    InstallmentCount = 12,
                    StartDate = DateTime.Now.AddMonths(-7),
                };
                // Seven months in, two whole three-month instalments have fallen due.
                Assert.Equal(200m, agreement.InstallmentTotalToDate);
                // 300 is the TotalRevenue of 100 plus the 200 in instalments to date.
                Assert.Equal(300m, agreement.TotalAmountToDate);

                // Only payments whose type has IsInstallment count towards
                // InstallmentPaymentsReceived. The fee type below leaves that flag false.
                AgreementPaymentType instalment = new AgreementPaymentType(session) { Title = Unique("Inst"), IsInstallment = true };
                AgreementPayment first = new AgreementPayment(session) { Amount = 120m, Category = instalment };
                AgreementPayment second = new AgreementPayment(session) { Amount = 30m, Category = new AgreementPaymentType(session) { Title = Unique("Fee") } };
                // Adding to Payments updates the agreement totals at once, before any commit.
                agreement.Payments.Add(first);
                agreement.Payments.Add(second);
                Assert.Equal(150m, agreement.TotalPayments);
                Assert.Equal(2, agreement.TotalPaymentCount);
                // Balance is TotalAmountToDate less TotalPayments: 300 - 150 = 150.
                Assert.Equal(150m, agreement.Balance);
                Assert.Equal(120m, agreement.InstallmentPaymentsReceived);

                // Editing the amount of a payment already in the collection also refreshes the
                // totals: 170 + 30 = 200, which leaves 300 - 200 = 100.
                first.Amount = 170m;
                Assert.Equal(200m, agreement.TotalPayments);
                Assert.Equal(100m, agreement.Balance);
                session.CommitChanges();
                agreementId = agreement.ID;
                paymentId = second.ID;
            }

            using (ExpandSession session = db.System())
            {
                // A fresh session evaluates this criteria against stored columns. So
                // TotalPayments, TotalPaymentCount and InstallmentTotalToDate must have been
                // written by the commit, not only worked out in memory.
                Assert.NotNull(session.FindObject<Agreement>(CriteriaOperator.Parse("ID = ? And TotalPayments = 200 And TotalPaymentCount = 2 And InstallmentTotalToDate = 200", agreementId)));
                Agreement agreement = session.GetObjectByKey<Agreement>(agreementId);
                Assert.Equal(2, agreement.Payments.Count);
                // Deleting a payment takes it out of the agreement's totals straight away. Delete
                // also commits the unit of work, which the third session confirms by reading 170.
                session.GetObjectByKey<AgreementPayment>(paymentId).Delete();
                Assert.Equal(170m, agreement.TotalPayments);
                Assert.Equal(1, agreement.TotalPaymentCount);
            }

            using (ExpandSession session = db.System())
            {
                Assert.Equal(170m, session.GetObjectByKey<Agreement>(agreementId).TotalPayments);
            }
        }

        [Fact]
        public void InstalmentsToDateStopAtTheTotalAndStartAfterAMonth()
        {
            using (ExpandSession session = db.System())
            {
                // With no StartDate, nothing has fallen due.
                Agreement agreement = new Agreement(session) { InstallmentAmount = 100m, InstallmentFrequency = 1, InstallmentCount = 4 };
                Assert.Equal(0m, agreement.InstallmentTotalToDate);
                agreement.StartDate = DateTime.Now.AddMonths(-10);
                // Ten monthly instalments would come to 1000, but the total stops at 4 × 100 =
                // 400.
                Assert.Equal(400m, agreement.InstallmentTotalToDate);
                agreement.StartDate = DateTime.Now.AddMonths(2);
                // A start date two months ahead gives zero.
                Assert.Equal(0m, agreement.InstallmentTotalToDate);
            }
        }

        [Fact]
        public void CancellingStampsAndReinstatingClears()
        {
            // The Admin session's user is the one expected in CancelledBy.
            using (ExpandSession session = db.Admin())
            {
                Agreement agreement = new Agreement(session);
                // Setting IsCancelled records who cancelled and when. The reason is set
                // separately.
                agreement.IsCancelled = true;
                agreement.CancelledReason = "Moved away";
                Assert.True(agreement.IsCancelled);
                Assert.Equal(db.AdminId, agreement.CancelledBy.ID);
                Assert.NotNull(agreement.CancelledOn);

                // Clearing the flag also resets the reason, to an empty string rather than null.
                agreement.IsCancelled = false;
                Assert.False(agreement.IsCancelled);
                Assert.Null(agreement.CancelledBy);
                Assert.Null(agreement.CancelledOn);
                Assert.Equal(string.Empty, agreement.CancelledReason);
            }
        }

        [Fact]
        public void CallPlanTakesItsCategoryClientAndMigrationFlag()
        {
            int callPlanId;
            using (ExpandSession session = db.System())
            {
                CallPlan callPlan = new CallPlan(session);
                // A new CallPlan starts with the CallPlan category without one being assigned.
                Assert.Equal(AgreementCategoryEnum.CallPlan, callPlan.Category);

                // IsMigrated follows whether a VendorService is set.
                callPlan.VendorService = new VendorService(session);
                Assert.True(callPlan.IsMigrated);
                callPlan.VendorService = null;
                Assert.False(callPlan.IsMigrated);

                Entity client = new Entity(session) { TradingName = Unique("Client ") };
                Sale sale = new Sale(session) { Client = client };
                // Setting Sale brings the sale's client over as the call plan's Client, and the
                // call plan's read-only state matches the sale's.
                callPlan.Sale = sale;
                Assert.Equal(client, callPlan.Client);
                Assert.Equal(sale.IsReadOnly(), callPlan.IsReadOnly());
                session.CommitChanges();
                callPlanId = callPlan.ID;
                // SaleId is checked only after the commit, once the sale has its key.
                Assert.Equal(sale.ID, callPlan.SaleId);

                // Clearing Sale clears the client it supplied.
                callPlan.Sale = null;
                Assert.Null(callPlan.Client);
            }

            using (ExpandSession session = db.System())
            {
                CallPlan callPlan = session.GetObjectByKey<CallPlan>(callPlanId);
                Assert.Equal(AgreementCategoryEnum.CallPlan, callPlan.Category);
                Assert.NotNull(callPlan.Client);
                // After the reload, the sale's reverse collection includes the call plan.
                Assert.Contains(callPlan, callPlan.Sale.Callplans);
            }
        }

        // Mobile contracts.
        [Fact]
        public void PlanCommissionIsTheLowestMatchingAmount()
        {
            using (ExpandSession session = db.System())
            {
                MobilePlan plan = new MobilePlan(session) { Title = Unique("Plan") };
                MobilePlanCallSpend spend = new MobilePlanCallSpend(session) { Title = Unique("Spend") };
                MobilePlanTerm term = new MobilePlanTerm(session) { Title = Unique("24m"), Months = 24 };
                MobilePlanTerm otherTerm = new MobilePlanTerm(session) { Title = Unique("12m"), Months = 12 };
                // Two commission rows match the same plan, spend and term. The contract must pick
                // the lower one, 60, whatever order the rows were created in.
                new MobilePlanCommission(session) { Plan = plan, CallSpend = spend, Term = term, Amount = 80m };
                new MobilePlanCommission(session) { Plan = plan, CallSpend = spend, Term = term, Amount = 60m };
                session.CommitChanges();

                MobileContract contract = new MobileContract(session) { Plan = plan, PlanCallSpend = spend };
                // Without a term, no commission row matches.
                Assert.Equal(0m, contract.PlanGrossProfit);
                contract.PlanTerm = term;
                Assert.Equal(60m, contract.PlanGrossProfit);

                // While the contract is ineligible, PlanGrossProfit reads 0 and a value written to
                // it is not kept. Clearing the flag looks the 60 up again.
                contract.IsIneligibleForContractGP = true;
                Assert.Equal(0m, contract.PlanGrossProfit);
                contract.PlanGrossProfit = 25m;
                Assert.Equal(0m, contract.PlanGrossProfit);
                contract.IsIneligibleForContractGP = false;
                Assert.Equal(60m, contract.PlanGrossProfit);

                // No commission row for the selection means no plan gross profit.
                contract.PlanTerm = otherTerm;
                Assert.Equal(0m, contract.PlanGrossProfit);
            }
        }

        [Fact]
        public void CategoryClearsWhatItDoesNotAllowAndMroRateSetsThePrice()
        {
            using (ExpandSession session = db.System())
            {
                // full allows every part of a contract. bare allows none, because every
                // availability flag is left false.
                MobileContractCategory full = new MobileContractCategory(session) { Title = Unique("Full"), IsPlanAvailable = true, IsMROAvailable = true, IsSimCardAvailable = true, IsPhoneAvailable = true };
                MobileContractCategory bare = new MobileContractCategory(session) { Title = Unique("Bare") };
                MobileContract contract = new MobileContract(session) { Category = full };
                contract.Plan = new MobilePlan(session) { Title = Unique("Plan") };
                contract.MRORate = new MobileMRORate(session) { Title = Unique("MRO"), AmountInc = 33m };
                Assert.Equal(33m, contract.MROPriceInc);
                contract.IsSimCardSupplied = true;
                contract.SimCard = "8961000";

                // Assigning the same category again keeps everything it allows.
                contract.Category = full;
                Assert.NotNull(contract.Plan);
                Assert.NotNull(contract.MRORate);
                Assert.True(contract.IsSimCardSupplied);

                // Switching to bare clears the plan, the MRO rate and its price, and both the SIM
                // card flag and its number.
                contract.Category = bare;
                Assert.Null(contract.Plan);
                Assert.Null(contract.MRORate);
                Assert.Equal(0m, contract.MROPriceInc);
                Assert.False(contract.IsSimCardSupplied);
                Assert.Null(contract.SimCard);

                // On a phone-plan category the phone sells at the stock item's cost.
                Part phone = new Part(session) { Code = Unique("PH"), UnitCostPrice = 300m, UnitSellPrice = 400m };
                // The stock item's cost of 280 differs from the part's 300 cost, its 400 sell
                // price and the 450 typed below, so the assertion shows which value wins.
                StockItem item = new StockItem(session) { Part = phone, Cost = 280m };
                contract.Category = full;
                contract.StockItem = item;
                contract.PhoneSellPriceEx = 450m;
                // Changing to a phone-plan category resets the phone sell price to the stock
                // item's cost, replacing the 450.
                contract.Category = new MobileContractCategory(session) { Title = Unique("PP"), IsPhoneAvailable = true, IsPhonePlan = true };
                Assert.Equal(280m, contract.PhoneSellPriceEx);
                // bare allows no phone, so the stock item is released on both sides of the link.
                contract.Category = bare;
                Assert.Null(contract.StockItem);
                Assert.Null(item.MobileContract);
            }
        }

        [Fact]
        public void PhoneAndStockItemBuildThePhoneMaterial()
        {
            using (ExpandSession session = db.System())
            {
                Part phone = new Part(session) { Code = Unique("PH"), Description = "Phone X", UnitCostPrice = 300m, UnitSellPrice = 400m };
                Part other = new Part(session) { Code = Unique("PH"), Description = "Phone Y", UnitCostPrice = 500m, UnitSellPrice = 650m };
                // The parts are committed before the contract uses them.
                session.CommitChanges();
                MobileContract contract = new MobileContract(session);
                // Setting Phone creates a phone Material of quantity 1 that points back at the
                // contract. It also copies the part's cost, sell price and description.
                contract.Phone = phone;
                Material material = contract.PhoneMaterial;
                Assert.NotNull(material);
                Assert.Equal(1m, material.Quantity);
                Assert.Equal(contract, material.MobileContractPhone);
                Assert.Equal(300m, contract.PhoneCostPrice);
                Assert.Equal(400m, contract.PhoneSellPriceEx);
                Assert.Equal("Phone X", contract.PhoneDescription);

                // A stock item brings its own part, and its cost replaces the part's.
                StockItem item = new StockItem(session) { Part = other, Cost = 450m, SerialNumber = Unique("SN") };
                // The stock item's part replaces the phone, but the existing material object is
                // reused rather than replaced.
                contract.StockItem = item;
                Assert.Equal(contract, item.MobileContract);
                Assert.Equal(other, contract.Phone);
                Assert.Same(material, contract.PhoneMaterial);
                // 450 comes from the stock item, not the 500 cost on its part.
                Assert.Equal(450m, contract.PhoneCostPrice);
                Assert.Equal(item.SerialNumber, contract.PhoneSerialNumber);

                // Linking from the stock item's side reaches the contract as well.
                MobileContract second = new MobileContract(session);
                // Assigning the item to a second contract moves it, so the first contract loses
                // its StockItem.
                item.MobileContract = second;
                Assert.Equal(item, second.StockItem);
                Assert.Null(contract.StockItem);

                // Clearing Phone deletes the phone material instead of leaving it without a
                // contract.
                contract.Phone = null;
                Assert.Null(contract.PhoneMaterial);
                Assert.True(material.IsDeleted);

                // Deleting the phone material itself unhooks it from its contract.
                second.Phone = phone;
                // Delete(false) deletes the material without committing, yet the contract's
                // PhoneMaterial link still clears.
                second.PhoneMaterial.Delete(false);
                Assert.Null(second.PhoneMaterial);
            }
        }

        [Fact]
        public void TotalsCombineAccessoriesPhonePlanAndMro()
        {
            using (ExpandSession session = db.System())
            {
                // The 0.1 tax rate gives the Inc figures below. The category allows a phone and an
                // MRO rate, so neither is cleared when set.
                MobileContract contract = new MobileContract(session) { TaxRate = 0.1m, Category = new MobileContractCategory(session) { Title = Unique("Cat"), IsPhoneAvailable = true, IsMROAvailable = true } };
                contract.Materials.Add(new Material(session) { Quantity = 1m, UnitCostPrice = 60m, UnitSellPrice = 100m });
                contract.PlanGrossProfit = 50m;
                contract.MRORate = new MobileMRORate(session) { Title = Unique("MRO"), AmountInc = 110m };
                // There is one accessory: sell 100, cost 60, gross profit 40.
                Assert.Equal(100m, contract.AccessorySellPriceEx);
                Assert.Equal(40m, contract.AccessoryGrossProfit);
                // Without a phone the total sell price is 0, even though the accessory sells for
                // 100, while the total cost already includes its 60. TotalGrossProfit 90 is the 40
                // accessory profit plus the 50 plan gross profit.
                Assert.Equal(0m, contract.TotalSellPriceEx);
                Assert.Equal(60m, contract.TotalCostPriceEx);
                Assert.Equal(90m, contract.TotalGrossProfit);

                contract.Phone = new Part(session) { Code = Unique("PH"), UnitCostPrice = 300m, UnitSellPrice = 400m };
                // With a phone at cost 300 and sell 400: cost is 60 + 300 = 360, profit is 90 +
                // 100 = 190, sell inc is 400 × 1.1 = 440, and equipment profit is 40 + 100 = 140.
                Assert.Equal(400m, contract.TotalSellPriceEx);
                Assert.Equal(360m, contract.TotalCostPriceEx);
                Assert.Equal(190m, contract.TotalGrossProfit);
                Assert.Equal(440m, contract.TotalSellPriceInc);
                Assert.Equal(140m, contract.EquipmentGrossProfit);

                // On a phone-plan category the phone is reimbursed, not sold.
                contract.Category = new MobileContractCategory(session) { Title = Unique("PP"), IsPhoneAvailable = true, IsPhonePlan = true, IsMROAvailable = true };
                // With the phone reimbursed, sell drops to 0 and cost back to 60. The 300 phone
                // cost becomes ReimbursementAmount.
                Assert.Equal(0m, contract.TotalSellPriceEx);
                Assert.Equal(60m, contract.TotalCostPriceEx);
                Assert.Equal(300m, contract.ReimbursementAmount);
                // The category re-selects the plan, and with no plan there is no plan gross profit.
                Assert.Equal(0m, contract.PlanGrossProfit);
                // Expected payments are the 300 reimbursement plus the 110 MRO amount.
                Assert.Equal(300m + 110m, contract.TotalExpectedPayments);
            }
        }

        [Fact]
        public void PaymentTotalsSumByPaymentCategory()
        {
            using (ExpandSession session = db.System())
            {
                // This is a phone-plan category. Each payment below gets its own payment type,
                // each with a different category.
                MobileContract contract = new MobileContract(session) { Category = new MobileContractCategory(session) { Title = Unique("Cat"), IsPhonePlan = true } };
                contract.PlanGrossProfit = 100m;
                contract.Payments.Add(new MobileContractPayment(session) { Amount = 40m, Category = new MobileContractPaymentType(session) { Title = Unique("Plan"), Category = MobileContractPaymentType.MobileContractPaymentTypeCategoryEnum.Plan } });
                contract.Payments.Add(new MobileContractPayment(session) { Amount = 25m, Category = new MobileContractPaymentType(session) { Title = Unique("Re"), Category = MobileContractPaymentType.MobileContractPaymentTypeCategoryEnum.Reimbursement } });
                contract.Payments.Add(new MobileContractPayment(session) { Amount = 7m, Category = new MobileContractPaymentType(session) { Title = Unique("Bonus"), Category = MobileContractPaymentType.MobileContractPaymentTypeCategoryEnum.Bonus } });
                contract.Payments.Add(new MobileContractPayment(session) { Amount = 3m, Category = new MobileContractPaymentType(session) { Title = Unique("Use"), Category = MobileContractPaymentType.MobileContractPaymentTypeCategoryEnum.Usage } });
                // 75 is 40 + 25 + 7 + 3.
                Assert.Equal(75m, contract.TotalPayments);
                Assert.Equal(40m, contract.PlanGPPayments);
                // PlanGPBalance is the 100 plan gross profit less the 40 in plan payments.
                Assert.Equal(60m, contract.PlanGPBalance);
                Assert.Equal(25m, contract.ReimbursementPayments);
                Assert.Equal(7m, contract.BonusPayments);
                Assert.Equal(3m, contract.UsagePayments);
                // Only plan and reimbursement payments count as expected payments paid: 40 + 25 =
                // 65. Bonus and usage payments are left out.
                Assert.Equal(65m, contract.TotalExpectedPaymentsPaid);
            }
        }

        [Fact]
        public void DeletingAContractReleasesTheStockItemAndDeletesThePhoneMaterial()
        {
            int contractId;
            int itemId;
            int materialId;
            using (ExpandSession session = db.System())
            {
                MobileContract contract = new MobileContract(session);
                // Assigning the stock item creates the phone material, whose key is kept for the
                // last session.
                StockItem item = new StockItem(session) { Part = new Part(session) { Code = Unique("PH"), UnitCostPrice = 100m }, Cost = 90m, SerialNumber = Unique("SN") };
                contract.StockItem = item;
                session.CommitChanges();
                contractId = contract.ID;
                itemId = item.ID;
                materialId = contract.PhoneMaterial.ID;
            }

            using (ExpandSession session = db.System())
            {
                MobileContract contract = session.GetObjectByKey<MobileContract>(contractId);
                StockItem item = session.GetObjectByKey<StockItem>(itemId);
                // Deleting the contract releases the stock item in memory and, by default, commits
                // the unit of work.
                contract.Delete();
                Assert.Null(item.MobileContract);
            }

            using (ExpandSession session = db.System())
            {
                Assert.Null(session.GetObjectByKey<MobileContract>(contractId));
                // The phone material went with the contract, but the stock item row still exists.
                Assert.Null(session.GetObjectByKey<Material>(materialId));
                Assert.NotNull(session.GetObjectByKey<StockItem>(itemId));
            }
        }
    }
}
