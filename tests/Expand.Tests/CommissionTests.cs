/*
 * Tests for commission calculation in the sales data model: vendor service commission rows and
 * their per-dealer splits, the product slots on a service, manual mode, the submit, cancel,
 * supersede and withhold workflows, dealer and supplier multiplier lookup, supplier commission
 * payment matching and status, dealer payment amounts and RCTI locking, and run and RCTI
 * numbering. Each test builds its objects in a fresh admin session from the shared fixture,
 * asserts derived values straight away, and often commits and reopens a session to check that the
 * values survive a reload. The helpers build sales, products and suppliers with known bases and
 * multipliers, so each expected amount can be traced by hand.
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
    /// Tests in the "db" collection share one TestDatabase fixture, and xUnit never runs tests of
    /// one collection in parallel with each other.
    /// </summary>
    [Collection("db")]
    public class CommissionTests
    {
        /// <summary>
        /// Effective-from date for every helper-made product and supplier band, so each version is
        /// in force for any later date unless a test sets an end.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2000, 1, 1);

        /// <summary>
        /// Fixture that opens admin sessions and exposes the admin's ID, which the tests compare
        /// against the SubmittedBy, CancelledBy and WithheldBy stamps.
        /// </summary>
        private readonly TestDatabase db;

        public CommissionTests(TestDatabase db)
        {
            this.db = db;
        }

        /// <summary>
        /// The sale's MultiplierOverride becomes the service's SaleCommissionMultiplier; the first
        /// test reads back 1.5 from it.
        /// </summary>
        private static Sale NewSale(ExpandSession session, decimal multiplier)
        {
            Sale sale = new Sale(session) { Client = new Entity(session) { TradingName = Unique("Client") } };
            sale.MultiplierOverride = multiplier;
            return sale;
        }

        /// <summary>
        /// No CommissionRateGroup is set here, so a supplier's "G2" band rate applies only when a
        /// test sets the group itself. Without it, the second test's vendor total is 100 less 40 =
        /// 60, with no factor of 2.
        /// </summary>
        private static VendorServiceProduct NewProduct(ExpandSession session, Supplier supplier, decimal vendorBase, decimal saleBase)
        {
            return new VendorServiceProduct(session)
            {
                Title = Unique("Product"),
                CommissionCode = Unique("CC"),
                EffectiveFrom = Start,
                Supplier = supplier,
                TotalBaseVendorCommission = vendorBase,
                TotalBaseSaleCommission = saleBase,
            };
        }

        /// <summary>A supplier whose band (from 2000) pays rate group "G2" at the given multiplier.</summary>
        private static Supplier NewSupplier(ExpandSession session, decimal multiplier)
        {
            Supplier supplier = new Supplier(session) { Company = Unique("Supplier") };
            SupplierBand band = new SupplierBand(session) { Title = "B", EffectiveFrom = Start, Supplier = supplier };
            // The rate is reachable only through its SupplierBand link, so no local variable holds
            // it.
            new SupplierBandRate(session) { Title = "R", CommissionRateGroup = "G2", Multiplier = multiplier, SupplierBand = band };
            return supplier;
        }

        /// <summary>
        /// One rate-group product with a 30% submission share, quantity 2, supplier multiplier 2
        /// and sale multiplier 1.5, split between a full dealer and a quarter dealer.
        /// </summary>
        [Fact]
        public void VendorServiceCommissionsSplitByDescriptorAndDealerShares()
        {
            int serviceId;
            using (ExpandSession session = db.Admin())
            {
                VendorServiceProductDescriptor descriptor = new VendorServiceProductDescriptor(session) { ProductCode = Unique("PC") };
                descriptor.PaymentPercents.Add(new VendorServiceProductDescriptorPaymentPercent(Start, 30, null));
                VendorServiceProduct product = NewProduct(session, NewSupplier(session, 2m), 100m, 60m);
                product.CommissionRateGroup = "G2";
                product.ServiceType = VendorServiceTypeEnum.ComplexData;
                product.Descriptor = descriptor;
                Sale sale = NewSale(session, 1.5m);
                SaleDealerAssignment a = sale.AssignDealer(NewDealer(session, Unique("D")), null);
                SaleDealerAssignment b = sale.AssignDealer(NewDealer(session, Unique("D")), null, 0.25m);
                VendorService service = new VendorService(session) { Sale = sale, Quantity = 2 };
                service.Product = product;

                Assert.Equal(1.5m, service.SaleCommissionMultiplier);
                // A ComplexData product with a descriptor gives exactly two rows, one submission
                // and one completion.
                VendorServiceCommission submission = Assert.Single(service.Commissions, c => c.CommissionType == PaymentTypeEnum.Submission);
                VendorServiceCommission completion = Assert.Single(service.Commissions, c => c.CommissionType == PaymentTypeEnum.Completion);
                Assert.Equal(2, service.Commissions.Count);
                Assert.Equal(0.3m, submission.CommissionPercent);
                Assert.Equal(2m, submission.VendorCommissionMultiplier);
                // Submission: base 100 × multiplier 2 × quantity 2 × 0.3 = 120. Completion takes
                // the remaining 0.7: 100 × 2 × 2 × 0.7 = 280.
                Assert.Equal(120m, submission.Amount);
                Assert.Equal(280m, completion.Amount);
                Assert.Equal(2, submission.SaleCommissions.Count);
                // The sale-side submission pool is 60 × 1.5 × 2 × 0.3 = 54. Dealer b asked for
                // 0.25, giving 13.5, and dealer a takes the remaining 0.75, giving 40.5.
                Assert.Equal(40.5m, submission.SaleCommissions.Single(c => c.SaleDealerAssignment == a).Amount);
                Assert.All(submission.SaleCommissions, c => Assert.Equal(PaymentTypeEnum.Submission, c.CommissionType));
                Assert.Equal(13.5m, submission.SaleCommissions.Single(c => c.SaleDealerAssignment == b).Amount);
                Assert.Equal(400m, sale.TotalSupplierCommissions);
                // Sale commissions: 60 × 1.5 × 2 = 180 over both rows. Retained earnings are 400 −
                // 180 = 220.
                Assert.Equal(180m, sale.TotalSaleCommissions);
                Assert.Equal(220m, sale.TotalRetainedEarnings);
                // Other service types pay both split rows as incentives.
                VendorService plain = new VendorService(session) { Sale = sale, OverrideServiceCommissionPercent = 70 };
                plain.Product = NewProduct(session, null, 100m, 50m);
                Assert.Equal(new[] { 0.7m, 0.3m }, plain.Commissions.Select(c => c.CommissionPercent).ToArray());
                // With no supplier, the two rows together pay the base of 100.
                Assert.Equal(100m, plain.TotalVendorCommissions);
                session.CommitChanges();
                serviceId = service.ID;
            }

            // After the reload, the rows, totals and sale links are rebuilt from the database; 2
            // rows × 2 dealers gives the 4 sale commission rows.
            using (ExpandSession session = db.Admin())
            {
                VendorService service = session.GetObjectByKey<VendorService>(serviceId);
                Assert.Equal(2, service.Commissions.Count);
                Assert.Equal(400m, service.TotalVendorCommissions);
                Assert.Equal(180m, service.TotalSaleCommissions);
                Assert.Equal(4, service.Commissions.Sum(c => c.SaleCommissions.Count));
                Assert.All(service.Commissions, c => Assert.Same(service.Sale, c.Sale));
            }
        }

        /// <summary>
        /// Walks through the product slots on one service and checks how setting or clearing each
        /// one adds, reprices or removes commission lines.
        /// </summary>
        [Fact]
        public void ProductSlotsSetBasesMultipliersAndObsoleteRowsGo()
        {
            using (ExpandSession session = db.Admin())
            {
                Supplier supplier = NewSupplier(session, 2m);
                Sale sale = NewSale(session, 1m);
                sale.AssignDealer(NewDealer(session, Unique("D")), null);
                VendorService service = new VendorService(session) { Sale = sale };
                service.Product = NewProduct(session, supplier, 100m, 50m);
                service.UpgradeFromService = NewProduct(session, supplier, 40m, 20m);
                VendorServiceCommission upgrade = service.Commissions.Single(c => c.ProductType == VendorServiceCommission.ProductTypeEnum.UpgradeProduct);
                // An upgrade-from product is credited back, so its bases appear negated.
                Assert.Equal(-40m, upgrade.BaseVendorCommission);
                Assert.Equal(-20m, upgrade.BaseSaleCommission);
                Assert.Equal(60m, service.TotalVendorCommissions);
                // The dealer has no band for the bonus product, so its line takes the service multiplier.
                service.BonusProduct = NewProduct(session, supplier, 30m, 20m);
                // Sale total 50 = main 50 − upgrade 20 + bonus 20, all at the sale multiplier of
                // 1.
                Assert.Equal(50m, sale.TotalSaleCommissions);

                // An MRO product clears the installation product and zeroes the device line.
                VendorServiceProduct installation = NewProduct(session, NewSupplier(session, 1.2m), 10m, 5m);
                installation.CommissionRateGroup = "G2";
                service.InstallationProduct = installation;
                // A new contract type re-applies each line's own supplier multiplier.
                service.ContractType = "Renewal";
                // The installation product carries group "G2" and a supplier band of 1.2, so its
                // line takes 1.2 rather than the main product's supplier figure.
                Assert.Equal(1.2m, service.Commissions.Single(c => c.ProductType == VendorServiceCommission.ProductTypeEnum.InstallationProduct).VendorCommissionMultiplier);
                service.MroProduct = NewProduct(session, supplier, 30m, 30m);
                // Setting an MRO product empties both the installation and bonus slots.
                Assert.Null(service.InstallationProduct);
                Assert.Null(service.BonusProduct);
                VendorServiceProduct device = NewProduct(session, supplier, 500m, 500m);
                device.Data1 = "75";
                service.DeviceProductStock = new VendorServiceProductStock(session) { ProductCost = 320m };
                service.DeviceProduct = device;
                VendorServiceCommission deviceLine = service.Commissions.Single(c => c.ProductType == VendorServiceCommission.ProductTypeEnum.DeviceProduct);
                Assert.Equal(PaymentTypeEnum.Reimbursement, deviceLine.CommissionType);
                Assert.Equal(0m, deviceLine.VendorCommissionMultiplier);
                // The device line is a reimbursement with a vendor multiplier of 0. Its sale base
                // of 180 equals the product's 500 less the stock cost of 320.
                Assert.Equal(180m, deviceLine.BaseSaleCommission);
                // The expected device cost of 75 matches the product's Data1 text, not the stock's
                // ProductCost.
                Assert.Equal(75m, service.DeviceProductCost);
                // The installation line has gone because the MRO product cleared that slot
                // earlier.
                Assert.Empty(service.Commissions.Where(c => c.ProductType == VendorServiceCommission.ProductTypeEnum.InstallationProduct));

                // An upgrade with no version for the submission date is kept.
                VendorServiceProduct ended = NewProduct(session, supplier, 40m, 20m);
                // This version ends one year after Start, so no version covers a later submission
                // date, yet the assignment still sticks.
                ended.EffectiveTill = Start.AddYears(1);
                service.UpgradeFromService = ended;
                Assert.Same(ended, service.UpgradeFromService);
                service.UpgradeFromService = null;
                // Clearing the upgrade slot removes its credit line.
                Assert.Empty(service.Commissions.Where(c => c.ProductType == VendorServiceCommission.ProductTypeEnum.UpgradeProduct));

                // Clearing the product alias keeps the product it chose.
                VendorServiceProduct main = service.Product;
                // An alias pointing at the current main product via BaseProduct; the next lines
                // check that undoing it leaves that product in place.
                service.ProductAlias = new VendorServiceProduct(session) { BaseProduct = main };
                service.ProductAlias = null;
                Assert.Same(main, service.Product);

                // An upgrade is paid on a service without a main product.
                VendorService upgradeOnly = new VendorService(session) { Sale = sale };
                upgradeOnly.UpgradeFromService = NewProduct(session, null, 40m, 20m);
                // Only the credit line exists, so the service total is negative.
                Assert.Equal(-40m, upgradeOnly.TotalVendorCommissions);
            }
        }

        /// <summary>
        /// Covers manual-commission recalculation and the freezing of totals when a submitted
        /// service is cancelled.
        /// </summary>
        [Fact]
        public void ManualModeOnlySplitsAndCancelledServicesFreezeTheirTotals()
        {
            using (ExpandSession session = db.Admin())
            {
                Sale sale = NewSale(session, 1m);
                sale.AssignDealer(NewDealer(session, Unique("D")), null);
                VendorService service = new VendorService(session) { Sale = sale };
                service.Product = NewProduct(session, null, 100m, 50m);
                VendorServiceCommission row = Assert.Single(service.Commissions);

                // In manual mode only rows marked manual survive a recalculation.
                service.IsManualCommission = true;
                row.IsManualCommission = true;
                row.BaseVendorCommission = 80m;
                service.OverrideServiceCommissionPercent = 60;
                // An explicit recalculation in manual mode keeps the manual row, resets its
                // percent to 60, and adds a manual split for the remaining 40 that copies the 80
                // base: 0.6 × 80 + 0.4 × 80 = 80.
                service.UpdateCommissions();
                Assert.Equal(2, service.Commissions.Count);
                Assert.Equal(0.6m, row.CommissionPercent);
                VendorServiceCommission split = service.Commissions.Single(c => c != row);
                Assert.True(split.IsManualCommission);
                Assert.Equal(0.4m, split.CommissionPercent);
                Assert.Equal(80m, split.BaseVendorCommission);
                Assert.Equal(80m, service.TotalVendorCommissions);

                // Cancelling a submitted service freezes what was submitted and drops its rows.
                VendorService other = new VendorService(session) { Sale = sale };
                other.Product = NewProduct(session, null, 100m, 50m);
                other.UpgradeFromService = NewProduct(session, null, 30m, 10m);
                other.IsSubmitted = true;
                // Submitted supplier total is 100 − 30 = 70, from the product less the upgrade
                // credit.
                Assert.Equal(70m, sale.TotalSupplierCommissionsSubmitted);
                other.IsCancelled = true;
                Assert.Empty(other.Commissions);
                // The historic totals hold what was submitted: vendor 100 − 30 = 70 and sale 50 −
                // 10 = 40, even though the rows are gone.
                Assert.Equal(70m, other.HistoricTotalVendorCommission);
                Assert.Equal(40m, other.HistoricTotalSaleCommission);
                // The sale total now counts only the manual service from above, at 80.
                Assert.Equal(80m, sale.TotalSupplierCommissions);
                Assert.NotNull(other.CancelledOn);
                Assert.Equal(db.AdminId, other.CancelledBy.ID);
            }
        }

        /// <summary>
        /// Checks the stamps and expected dates that submitting sets, that submitting is one-way,
        /// and that deleting a submitted service cancels it instead of removing it.
        /// </summary>
        [Fact]
        public void SubmittingStampsAndDeletingASubmittedServiceCancelsIt()
        {
            int saleId;
            int submittedId;
            int draftId;
            using (ExpandSession session = db.Admin())
            {
                Sale sale = NewSale(session, 1m);
                sale.AssignDealer(NewDealer(session, Unique("D")), null);
                VendorServiceProduct product = NewProduct(session, null, 100m, 50m);
                product.ServiceType = VendorServiceTypeEnum.ComplexData;
                VendorService service = new VendorService(session) { Sale = sale, OverrideServiceCommissionPercent = 40 };
                service.Product = product;
                VendorService draft = new VendorService(session) { Sale = sale };
                draft.Product = NewProduct(session, null, 10m, 5m);

                service.IsSubmitted = true;
                Assert.Equal(db.AdminId, service.SubmittedBy.ID);
                DateTime submittedOn = service.SubmittedOn.Value;
                VendorServiceCommission submission = service.Commissions.Single(c => c.CommissionType == PaymentTypeEnum.Submission);
                // A submission row and its dealer split are expected one month after the
                // submission time; a completion row gets no date.
                Assert.Equal(submittedOn.AddMonths(1), submission.DateExpected);
                Assert.Equal(submittedOn.AddMonths(1), submission.SaleCommissions.Single().DateExpected);
                Assert.Null(service.Commissions.Single(c => c.CommissionType == PaymentTypeEnum.Completion).DateExpected);
                // With the 40 override on a ComplexData product, the submitted service's two rows
                // still total its full base: 100 vendor and 50 sale. The unsubmitted draft adds 10
                // to the pending total.
                Assert.Equal(100m, sale.TotalSupplierCommissionsSubmitted);
                Assert.Equal(50m, sale.TotalSaleCommissionsSubmitted);
                Assert.Equal(10m, sale.TotalSupplierCommissionsPending);
                service.IsSubmitted = false;
                // Setting IsSubmitted back to false is ignored once a service is submitted.
                Assert.True(service.IsSubmitted);
                session.CommitChanges();
                saleId = sale.ID;
                submittedId = service.ID;
                draftId = draft.ID;
            }

            using (ExpandSession session = db.Admin())
            {
                // Both deletes run in the same session and commit together; the checks below show
                // different outcomes for the submitted service and the draft.
                session.GetObjectByKey<VendorService>(submittedId).Delete();
                session.GetObjectByKey<VendorService>(draftId).Delete();
                session.CommitChanges();
            }

            using (ExpandSession session = db.Admin())
            {
                VendorService service = session.GetObjectByKey<VendorService>(submittedId);
                Assert.True(service.IsCancelled);
                Assert.Equal(db.AdminId, service.CancelledBy.ID);
                Assert.Equal(100m, service.HistoricTotalVendorCommission);
                Assert.Null(session.GetObjectByKey<VendorService>(draftId));
                // The cancelled service has no rows left, and the draft is gone, so the sale's
                // supplier total drops to 0.
                Assert.Equal(0m, session.GetObjectByKey<Sale>(saleId).TotalSupplierCommissions);
                service.Delete();
                // Deleting an already cancelled service still leaves it in the database.
                Assert.NotNull(session.GetObjectByKey<VendorService>(submittedId));
                // A service without a sale is submitted too.
                Assert.Equal(db.AdminId, new VendorService(session) { IsSubmitted = true }.SubmittedBy.ID);
            }
        }

        /// <summary>
        /// Checks the sale's revision counter as services are superseded, and that a submitted
        /// service refuses the flag.
        /// </summary>
        [Fact]
        public void SupersedingMovesTheSaleRevision()
        {
            using (ExpandSession session = db.Admin())
            {
                Sale sale = NewSale(session, 1m);
                VendorService old = new VendorService(session) { Sale = sale };
                VendorService live = new VendorService(session) { Sale = sale };
                VendorService submitted = new VendorService(session) { Sale = sale, IsSubmitted = true };
                // A new service takes the sale's current revision, which starts at 1.
                Assert.Equal(1, live.SaleRevision);

                old.IsSuperceded = true;
                Assert.Equal(1, old.SaleRevision);
                // Superseding one service bumps the sale counter to 2 and carries the live service
                // along, while the superseded one keeps 1.
                Assert.Equal(2, live.SaleRevision);
                Assert.Equal(2, sale.VendorServiceSaleRevision);
                submitted.IsSuperceded = true;
                // A submitted service cannot be superseded; the setter leaves the flag false.
                Assert.False(submitted.IsSuperceded);
                session.CommitChanges();

                // After the save the counter is recomputed from the superseded services.
                Assert.Equal(2, sale.VendorServiceSaleRevision);
                VendorService added = new VendorService(session) { Sale = sale };
                Assert.Equal(2, added.SaleRevision);
                // Without a sale there is no counter to move, and the flag is kept.
                Assert.True(new VendorService(session) { IsSuperceded = true }.IsSuperceded);
            }
        }

        /// <summary>
        /// Checks that withholding stamps and clears its audit fields, and that a commission row's
        /// claim text follows its claim and paid flags.
        /// </summary>
        [Fact]
        public void WithholdingStampsAndClaimTextFollowsTheClaimFlags()
        {
            using (ExpandSession session = db.Admin())
            {
                Sale sale = NewSale(session, 1m);
                sale.AssignDealer(NewDealer(session, Unique("D")), null);
                VendorService service = new VendorService(session) { Sale = sale };
                service.Product = NewProduct(session, null, 20m, 10m);
                // The installation product's own supplier has a multiplier of 2 but no matching
                // group, so its line pays the bare base of 100.
                service.InstallationProduct = NewProduct(session, NewSupplier(session, 2m), 100m, 50m);
                service.IsWithheld = true;
                service.WithheldReason = "Query";
                Assert.Equal(db.AdminId, service.WithheldBy.ID);
                Assert.NotNull(service.WithheldOn);
                service.IsWithheld = false;
                Assert.Null(service.WithheldBy);
                Assert.Null(service.WithheldOn);
                // Releasing the hold clears the user, the time and the reason, and the reason
                // becomes an empty string rather than null.
                Assert.Equal(string.Empty, service.WithheldReason);

                VendorServiceCommission row = service.Commissions.Single(c => c.ProductType == VendorServiceCommission.ProductTypeEnum.InstallationProduct);
                row.ClaimRequired = true;
                // With ClaimRequired set, the reference reads "Claim". Each later flag change
                // moves it between "Claim", "Claimed" and "Claim Paid".
                Assert.Equal("Claim", row.ClaimReference);
                row.ClaimSubmitted = true;
                Assert.Equal("Claimed", row.ClaimReference);
                row.ClaimSubmitted = false;
                Assert.Equal("Claim", row.ClaimReference);
                row.ClaimSubmitted = true;
                service.IsSubmitted = true;
                row.IsPaid = true;
                Assert.Equal("Claim Paid", row.ClaimReference);
                // Marking the row paid copies its amount into AmountPaid on both sides: 100 for
                // the supplier and 50 for the dealer split. Retained earnings paid is 100 − 50 =
                // 50.
                Assert.Equal(100m, row.AmountPaid);
                Assert.Equal(50m, row.SaleCommissions.Single().AmountPaid);
                Assert.Equal(100m, sale.TotalSupplierCommissionsPaid);
                Assert.Equal(50m, sale.TotalRetainedEarningsPaid);
                // Withholding and releasing recalculate, and the paid line is updated in place.
                service.IsWithheld = true;
                service.IsWithheld = false;
                Assert.Contains(row, service.Commissions);
                Assert.Equal(100m, sale.TotalSupplierCommissionsPaid);
                row.ClaimReference = "INV-7";
                row.ClaimRequired = false;
                // A typed reference survives clearing ClaimRequired, so the flags only rewrite the
                // automatic texts.
                Assert.Equal("INV-7", row.ClaimReference);
            }
        }

        /// <summary>A template assignment (2020 to 2021) giving the dealer one band per pattern group.</summary>
        private static void AddBand(ExpandSession session, Dealer dealer, DealerBandPattern pattern, decimal multiplier)
        {
            // Each call builds its own template, band and template assignment, so bands added for
            // one dealer by separate calls never share a template.
            DealerBandTemplate template = new DealerBandTemplate(session) { Title = Unique("T"), Group = DealerBandCategoryGroupEnum.ComplexData };
            DealerBand band = new DealerBand(session) { Code = Unique("B") };
            pattern.Band = band;
            new DealerBandAssignment(session) { Template = template, Band = band, Multiplier = multiplier };
            new DealerBandTemplateAssignment(session) { Dealer = dealer, Template = template, EffectiveFrom = new DateTime(2020, 1, 1), EffectiveTill = new DateTime(2021, 1, 1) };
        }

        /// <summary>
        /// Two bands, one matched by product group and one by rate group plus Data1, are both in
        /// force during 2020.
        /// </summary>
        [Fact]
        public void DealerMultiplierComesFromTheBestScoringBandInForce()
        {
            int dealerId;
            using (ExpandSession session = db.Admin())
            {
                Dealer dealer = NewDealer(session, Unique("D"));
                AddBand(session, dealer, new DealerBandPattern(session) { Group = "NBN" }, 1.2m);
                AddBand(session, dealer, new DealerBandPattern(session) { CommissionRateGroup = "X", Data1 = "24" }, 1.8m);
                session.CommitChanges();
                dealerId = dealer.ID;
            }

            using (ExpandSession session = db.Admin())
            {
                Dealer dealer = session.GetObjectByKey<Dealer>(dealerId);
                DateTime inForce = new DateTime(2020, 6, 1);
                VendorServiceProduct nbn = new VendorServiceProduct(session) { Group = "NBN Fibre" };
                VendorServiceProduct plan = new VendorServiceProduct(session) { CommissionRateGroup = "X", Data1 = "24 months" };
                VendorServiceProduct neither = new VendorServiceProduct(session) { CommissionRateGroup = "Y", Group = "Mobile", Data1 = "12" };
                // The pattern "NBN" matches the product group "NBN Fibre", and "24" matches "24
                // months", so each pattern matches a product whose text starts with it.
                Assert.Equal(1.2m, dealer.GetMultiplier(nbn, inForce));
                Assert.Equal(1.8m, dealer.GetMultiplier(plan, inForce));
                Assert.Equal(0m, dealer.GetMultiplier(neither, inForce));
                // When no band matches, the optional last argument is returned, and 0 is returned
                // when it is left out.
                Assert.Equal(-1m, dealer.GetMultiplier(neither, inForce, -1m));
                // The range starts inclusive and ends exclusive.
                Assert.Equal(1.2m, dealer.GetMultiplier(nbn, new DateTime(2020, 1, 1)));
                Assert.Equal(0m, dealer.GetMultiplier(nbn, new DateTime(2021, 1, 1)));
            }
        }

        /// <summary>
        /// Checks supplier rate matching inside a dated band and the fallbacks when no band
        /// applies.
        /// </summary>
        [Fact]
        public void SupplierMultiplierComesFromTheBandRatesOrTheDefaults()
        {
            using (ExpandSession session = db.Admin())
            {
                Supplier supplier = new Supplier(session) { Company = Unique("Supplier") };
                SupplierBand band = new SupplierBand(session) { Title = "B", EffectiveFrom = new DateTime(2020, 1, 1), EffectiveTill = new DateTime(2021, 1, 1), Supplier = supplier };
                new SupplierBandRate(session) { Title = "A", CommissionRateGroup = "G2", Multiplier = 2m, SupplierBand = band };
                new SupplierBandRate(session) { Title = "B", CommissionRateGroup = "G3", Data1 = "24", Multiplier = 3m, SupplierBand = band };
                DateTime inForce = new DateTime(2020, 6, 1);
                VendorServiceProduct g3 = new VendorServiceProduct(session) { CommissionRateGroup = "G3", Data1 = "24m" };
                VendorServiceProduct unknown = new VendorServiceProduct(session) { CommissionRateGroup = "Z" };

                // Rate B needs both "G3" and Data1 "24", and the product's "24m" is accepted,
                // giving 3.
                Assert.Equal(3m, supplier.GetMultiplier(g3, inForce));
                Assert.Equal(1.5m, supplier.GetMultiplier(unknown, inForce, 1.5m));
                supplier.DefaultVendorCommissionMultiplier = 1.25m;
                // On the band's end date the band no longer applies, and a non-zero supplier
                // default of 1.25 wins over the 1.5 passed in.
                Assert.Equal(1.25m, supplier.GetMultiplier(g3, new DateTime(2021, 1, 1), 1.5m));
                supplier.DefaultVendorCommissionMultiplier = 0m;
                // Before the band starts and with the default at 0, the passed-in fallback of 1.5
                // is used.
                Assert.Equal(1.5m, supplier.GetMultiplier(g3, new DateTime(2019, 1, 1), 1.5m));
            }
        }

        [Fact]
        public void SupplierPaymentFindsItsProductAndDerivesAmounts()
        {
            int paymentId;
            // A random 10-character suffix shared by the product's commission code, the sale's PON
            // reference and the payment's part number, so the lookups below can find only this
            // test's rows.
            string code = "Q" + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant();
            using (ExpandSession session = db.Admin())
            {
                VendorServiceProduct product = NewProduct(session, NewSupplier(session, 2m), 100m, 100m);
                product.CommissionCode = "MBL" + code;
                product.CommissionRateGroup = "G2";
                Sale sale = NewSale(session, 1m);
                sale.PONReference = "PON" + code;
                Dealer dealer = NewDealer(session, Unique("D"));
                AddBand(session, dealer, new DealerBandPattern(session) { CommissionRateGroup = "G2" }, 3m);
                sale.AssignDealer(dealer, null);
                session.CommitChanges();
                SupplierCommissionPayment payment = new SupplierCommissionPayment(session)
                {
                    PartNumber = "BUP" + code,
                    SubmissionDate = new DateTime(2020, 6, 1),
                    CommissionPayableIncGST = 220m,
                    CommissionPayable = 220m,
                    SalesType = "Completion payment",
                };
                // The product is found from the part number even though its commission code has a
                // different prefix; only the suffix is shared.
                Assert.Same(product, payment.FindVendorProduct());
                payment.Sale = sale;
                // Assigning a sale whose dealer has no hold sets the status to Assigned.
                Assert.Equal(SupplierCommissionPayment.PaymentStatusEnum.Assigned, payment.Status);
                payment.UpdateDetails();

                Assert.Same(product, payment.Product);
                Assert.Equal(product.Title, payment.Description);
                Assert.Equal(200m, payment.CommissionPayable);
                // The payable of 220 including GST splits into 200 ex GST and 20 GST, since 200 ×
                // 1.1 = 220.
                Assert.Equal(20m, payment.CommissionGST);
                Assert.Equal(1m, payment.Quantity);
                // "Completion payment" maps to the 70 share. The product's group "G2" picks the
                // supplier rate of 2, and the dealer band gives 3.
                Assert.Equal("70", payment.SubmissionCompletionPercent);
                Assert.Equal(2m, payment.Multiplier);
                Assert.Equal(100m, payment.BaseAmount);
                Assert.Equal(3m, payment.DealerMultiplier);
                // 100 x 3 x 0.7 = 210 would reach the payable of 200, so the dealer base is dropped.
                Assert.Equal(0m, payment.DealerBaseAmount);
                session.CommitChanges();
                paymentId = payment.ID;
            }

            using (ExpandSession session = db.Admin())
            {
                SupplierCommissionPayment payment = session.GetObjectByKey<SupplierCommissionPayment>(paymentId);
                Assert.Equal(SupplierCommissionPayment.PaymentStatusEnum.Assigned, payment.Status);
                Assert.NotEqual(default(DateTime), payment.StatusModifiedOn);
                Assert.Equal(2m, payment.Multiplier);
                // A payment with no part number finds no product.
                Assert.Null(new SupplierCommissionPayment(session).FindVendorProduct());
                // A multiplier written in the vendor's comments overrides the supplier's.
                payment.VendorComments = "Paid at multiplier = 1.5 by agreement";
                payment.UpdateDetails();
                // A number after "multiplier =" in the comments overrides the supplier rate. Text
                // that is not a number leaves the supplier's 2 in place.
                Assert.Equal(1.5m, payment.Multiplier);
                payment.VendorComments = "Paid at multiplier = n/a";
                payment.UpdateDetails();
                Assert.Equal(2m, payment.Multiplier);
                // The order search takes a PON reference that ends the comments, and none from a bare prefix.
                payment.VendorComments = "TBS PON" + code;
                // The awaited result lists the sale whose PON reference ends the comments. A bare
                // "TBS" does not bring it in.
                Assert.Contains(payment.Sale, payment.SearchOrderForSale().Result);
                payment.VendorComments = "TBS";
                Assert.DoesNotContain(payment.Sale, payment.SearchOrderForSale().Result);
            }
        }

        /// <summary>
        /// Checks how the supplier payment's status and its dealer payments follow the assigned
        /// sale and the holds on the dealer and the sale.
        /// </summary>
        [Fact]
        public void SupplierPaymentStatusFollowsTheSaleAndItsDealer()
        {
            using (ExpandSession session = db.Admin())
            {
                Sale sale = NewSale(session, 1m);
                Dealer dealer = NewDealer(session, Unique("D"));
                sale.AssignDealer(dealer, null);
                SupplierCommissionPayment payment = new SupplierCommissionPayment(session);
                DealerPayment dealerPayment = new DealerPayment(session);
                payment.DealerPayments.Add(dealerPayment);

                payment.Sale = sale;
                // Assigning the sale also sets it on each dealer payment already in the
                // collection; clearing it below sets them back to null.
                Assert.Same(sale, dealerPayment.Sale);
                Assert.Equal(SupplierCommissionPayment.PaymentStatusEnum.Assigned, payment.Status);
                dealer.CommissionPaymentStatus = Dealer.DealerPaymentStatusEnum.WithholdPayments;
                // The same sale is assigned again so that the status is re-evaluated after the
                // dealer's hold changes.
                payment.Sale = sale;
                Assert.Equal(SupplierCommissionPayment.PaymentStatusEnum.Withheld, payment.Status);
                dealer.CommissionPaymentStatus = Dealer.DealerPaymentStatusEnum.Ready;
                sale.CommissionPaymentStatus = Sale.SaleCommissionPaymentStatusEnum.WithholdPayment;
                payment.Sale = sale;
                Assert.Equal(SupplierCommissionPayment.PaymentStatusEnum.Withheld, payment.Status);
                payment.Sale = null;
                Assert.Equal(SupplierCommissionPayment.PaymentStatusEnum.Unassigned, payment.Status);
                Assert.Null(dealerPayment.Sale);
                // A sale without a dealer has no dealer hold, and the line's details still update.
                payment.Sale = NewSale(session, 1m);
                Assert.Equal(SupplierCommissionPayment.PaymentStatusEnum.Assigned, payment.Status);
                payment.UpdateDetails();

                // The unique ID joins the reference, the line number padded to 4 digits and the ID
                // padded to 8 digits.
                Assert.Equal("INV9-0007-00000042", SupplierCommissionPayment.GetUniqueID("INV9", 7, 42));
                payment.Invoice = new SupplierCommissionInvoice(session) { ReferenceNumber = "INV9", TotalAmountIncGST = 187m };
                // 187 including GST is 170 ex GST (170 × 1.1 = 187), and the persistent alias
                // evaluated through XPO gives the same value.
                Assert.Equal(170m, payment.Invoice.TotalAmountExGST);
                Assert.Equal(170m, Convert.ToDecimal(payment.Invoice.EvaluateAlias("TotalAmountExGST")));
                payment.LineNumber = 7;
                Assert.Equal(SupplierCommissionPayment.GetUniqueID("INV9", 7, payment.ID), payment.UniqueID);
            }
        }

        /// <summary>
        /// Checks how a dealer payment is priced from its supplier line, and that the amounts lock
        /// once an RCTI is attached.
        /// </summary>
        [Fact]
        public void DealerPaymentAmountsLockOnceAnRctiIsAttached()
        {
            int paymentId;
            using (ExpandSession session = db.Admin())
            {
                Sale sale = NewSale(session, 1m);
                sale.AssignDealer(NewDealer(session, Unique("D")), null);
                SaleDealerAssignment half = sale.AssignDealer(NewDealer(session, Unique("D")), null, 0.5m);
                SupplierCommissionPayment source = new SupplierCommissionPayment(session)
                {
                    Description = "Line",
                    Quantity = 3m,
                    DealerBaseAmount = 100m,
                    SubmissionCompletionPercent = "10",
                    DealerMultiplier = 1.5m,
                };
                DealerPayment payment = DealerPayment.Create(source, half);
                Assert.Same(source, payment.SupplierCommissionPayment);
                Assert.Equal("Line", payment.Description);
                // 100 dealer base × 3 quantity × 10% × multiplier 1.5 × deal share 0.5 = 22.5.
                Assert.Equal(22.5m, payment.AmountExGST);
                // The amount including GST is rounded to cents, away from zero, and the GST is
                // whatever is left over.
                Assert.Equal(Math.Round(22.5m * (1 + payment.TaxRate), 2, MidpointRounding.AwayFromZero), payment.AmountIncGST);
                Assert.Equal(payment.AmountIncGST - 22.5m, payment.AmountGST);

                // Create links the assignment and its sale, so a plain SetAmount recalculates.
                Assert.Equal(22.5m, sale.TotalDealerPayments);
                source.DealerMultiplier = 2m;
                payment.SetAmount();
                // With the source multiplier raised to 2: 100 × 3 × 0.1 × 2 × 0.5 = 30.
                Assert.Equal(30m, payment.AmountExGST);
                session.CommitChanges();
                paymentId = payment.ID;
            }

            using (ExpandSession session = db.Admin())
            {
                DealerPayment payment = session.GetObjectByKey<DealerPayment>(paymentId);
                Assert.Equal(30m, payment.AmountExGST);
                Assert.Equal(2m, payment.Multiplier);
                Assert.Equal(0.5m, payment.DealPercent);
                DealerRCTI rcti = new DealerRCTI(session);
                payment.RCTI = rcti;
                payment.RCTI = new DealerRCTI(session);
                // Once an RCTI is attached, assigning a different one is ignored.
                Assert.Same(rcti, payment.RCTI);
                // The plain recalculation throws when an RCTI is attached. The overload with
                // explicit figures and the trailing true still applies, giving 1 × 10 × 1 × 1 × 1
                // = 10, and the RCTI total follows.
                Assert.Throws<InvalidOperationException>(() => payment.SetAmount());
                payment.SetAmount(1m, 10m, 1m, 1m, 1m, true);
                Assert.Equal(10m, payment.AmountExGST);
                Assert.Equal(10m, rcti.TotalAmountExGST);
            }
        }

        [Fact]
        public void PaymentRunCodesAndRctiReferencesCount()
        {
            // A fixed August 2031 date, so the expected run codes do not depend on the clock.
            DateTime processed = new DateTime(2031, 8, 5);
            using (ExpandSession session = db.Admin())
            {
                DealerPaymentRun first = new DealerPaymentRun(session);
                // Before a processing date is set, the run code shows the ID followed by " - not
                // processed"; it is 0 until the run is saved.
                Assert.Equal("0 - not processed", first.RunCode);
                first.DateProcessed = processed;
                // For a date in August 2031 the code reads FY2032, so the year label runs one
                // ahead of the calendar year at this point. The number after the dash counts runs
                // on the same date.
                Assert.Equal("FY2032W06-1", first.RunCode);
                DealerPaymentRun second = new DealerPaymentRun(session) { DateProcessed = processed };
                Assert.Equal("FY2032W06-2", second.RunCode);
                session.CommitChanges();
            }

            string firstReference;
            using (ExpandSession session = db.Admin())
            {
                DealerPaymentRun third = new DealerPaymentRun(session) { DateProcessed = processed };
                // The count carries on across sessions from the runs already saved.
                Assert.Equal("FY2032W06-3", third.RunCode);
                DealerRCTI rcti = new DealerRCTI(session);
                firstReference = rcti.ReferenceNumber;
                // A new RCTI reference is "RCTI", the current year and month, two more digits, a
                // dash and a counter.
                Assert.Matches("^RCTI" + DateTime.Now.ToString("yyyyMM") + "[0-9]{2}-[0-9]+$", firstReference);
                session.CommitChanges();
            }

            using (ExpandSession session = db.Admin())
            {
                string prefix = firstReference.Substring(0, firstReference.IndexOf('-') + 1);
                int count = int.Parse(firstReference.Substring(prefix.Length));
                // Each new RCTI takes the next counter value, even before the previous one is
                // committed.
                Assert.Equal(prefix + (count + 1), new DealerRCTI(session).ReferenceNumber);
                Assert.Equal(prefix + (count + 2), new DealerRCTI(session).ReferenceNumber);
                DealerPaymentRun open = new DealerPaymentRun(session);
                session.CommitChanges();
                // Once saved, an unprocessed run's code shows its real ID.
                Assert.Equal(open.ID + " - not processed", open.RunCode);
            }
        }
    }
}
