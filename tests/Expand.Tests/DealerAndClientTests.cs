/*
 * Integration tests for dealer, vendor, client, supplier and contact business objects, run through
 * XPO sessions against a shared test database. Most tests build objects in one session and commit.
 * They then open a fresh session, usually db.System() and sometimes a session for a created user,
 * so the asserts read what was stored rather than what is still in memory. NewUser, CreateUser,
 * NewGeozone, FreshPostCode and HealthyDealer build the fixtures. HealthyDealer fills every field
 * the dealer health check inspects, so a test can break one item at a time.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.XtraEditors.DXErrorProvider;
using Expand.Data;
using Expand.Data.Objects;
using Expand.Security;
using Xunit;
using static Expand.Tests.TestDatabase;

namespace Expand.Tests
{
    /// <summary>
    /// Joining the "db" collection lets xUnit pass the shared TestDatabase into the constructor and
    /// keeps these tests from running in parallel with other classes in that collection.
    /// </summary>
    [Collection("db")]
    public class DealerAndClientTests
    {
        /// <summary>
        /// Static so all tests draw from one generator; FreshPostCode is its only user and handles
        /// collisions by retrying.
        /// </summary>
        private static readonly Random random = new Random();

        private readonly TestDatabase db;

        public DealerAndClientTests(TestDatabase db)
        {
            this.db = db;
        }

        /// <summary>
        /// Returns an unsaved user owned by the session; the caller commits it. AllowLogin starts
        /// true because the health check counts only users allowed to log in, as the third
        /// health-check test shows.
        /// </summary>
        private static User NewUser(ExpandSession session, Dealer dealer, string name)
        {
            User user = new User(session);
            user.Username = name;
            user.Fullname = name + " Person";
            user.Dealer = dealer;
            user.AllowLogin = true;
            return user;
        }

        /// <summary>
        /// Each call makes a new dealer carrying the user's name, so every created user belongs to
        /// its own dealer. The returned ID is later passed to db.Db.GetSession so a test can act as
        /// that user.
        /// </summary>
        private int CreateUser(string name, Action<ExpandSession, User> setup = null)
        {
            using (ExpandSession session = db.System())
            {
                Dealer dealer = NewDealer(session, name);
                User user = NewUser(session, dealer, name);
                // The optional setup runs before the commit, so objects it creates, such as a
                // dealer group, are saved in the same commit as the user.
                setup?.Invoke(session, user);
                session.CommitChanges();
                return user.ID;
            }
        }

        /// <summary>
        /// The SuburbData row created here is not returned, but it belongs to the session and is
        /// saved on the next commit. Dealer and client geozone lookups map a post code to a zone
        /// through that row.
        /// </summary>
        private static ElteraGeozone NewGeozone(ExpandSession session, string postCode, string name)
        {
            ElteraGeozone zone = new ElteraGeozone(session);
            zone.Display = name;
            SuburbData suburb = new SuburbData(session);
            suburb.PostCode = postCode;
            suburb.Suburb = name;
            suburb.Geozone = zone;
            return zone;
        }

        private static string FreshPostCode(ExpandSession session)
        {
            while (true)
            {
                // Random.Next excludes its upper bound, so codes run from 1000 to 9998 and always
                // have four digits. DealerGeozoneAndReviewDueRules relies on this when it swaps
                // the first digit for "0".
                string code = random.Next(1000, 9999).ToString();
                if (session.FindObject<SuburbData>(SuburbData.Fields.PostCode == code) == null)
                {
                    return code;
                }
            }
        }

        /// <summary>
        /// Sets every field the health check reads: legal name, ABN, street and postal address, all
        /// four Eltera agreement statuses as NotApplicable, one user with every role and primary
        /// slot, and one vendor. Commits itself and returns the ID so callers can reload the dealer
        /// elsewhere.
        /// </summary>
        private static int HealthyDealer(ExpandSession session, string name)
        {
            Dealer dealer = NewDealer(session, name);
            dealer.LegalName = name + " Pty Ltd";
            dealer.ABN = "12345678901";
            dealer.Address1 = "1 Main St";
            dealer.Suburb = "Town";
            dealer.State = "VIC";
            dealer.PostalAddress1 = "PO Box 1";
            dealer.ElteraTDAStatus = DealerElteraStatusEnum.NotApplicable;
            dealer.ElteraTNDAStatus = DealerElteraStatusEnum.NotApplicable;
            dealer.ElteraTPSAStatus = DealerElteraStatusEnum.NotApplicable;
            dealer.ElteraTPSNAStatus = DealerElteraStatusEnum.NotApplicable;
            // One user holding all five roles satisfies every role count, as long as it is active
            // and allowed to log in.
            User user = NewUser(session, dealer, name + ".all");
            user.IsDealerBmsAdministrator = true;
            user.IsDealerPrincipal = true;
            user.IsAccountsOfficer = true;
            user.IsSalesCoordinator = true;
            user.IsSalesPerson = true;
            dealer.PrimaryDealerPrincipal = user;
            dealer.PrimaryAccountsOfficer = user;
            dealer.PrimarySalesCoordinator = user;
            DealerVendor vendor = new DealerVendor(session);
            vendor.Dealer = dealer;
            vendor.ExperienceLevel = DealerVendor.VendorExperienceLevelEnum.Intermediate;
            session.CommitChanges();
            return dealer.ID;
        }

        [Fact]
        public void HealthCheckPerformAndUpdateWritesTheResultToTheDealer()
        {
            int id;
            using (ExpandSession session = db.System())
            {
                id = HealthyDealer(session, Unique("HC"));
            }

            // Goes by ID and also writes the outcome back to the dealer, which the block below
            // reads from a fresh session.
            DealerHealthCheckResult result = DealerHealthCheck.PerformAndUpdate(id);

            // The failure message lists the failed fields, so a broken fixture shows which item
            // tripped.
            Assert.True(result.Success, string.Join(", ", result.Items.Where(i => !i.Success).Select(i => i.Field)));
            Assert.Equal(15, result.Items.Count);
            using (ExpandSession session = db.System())
            {
                Dealer dealer = session.GetObjectByKey<Dealer>(id);
                Assert.True(dealer.LastHealthCheckResult);
                // The window allows two minutes before and one after, to absorb clock differences
                // and slow runs.
                Assert.InRange(dealer.LastHealthCheck.Value, DateTime.UtcNow.AddMinutes(-2), DateTime.UtcNow.AddMinutes(1));
            }
        }

        [Fact]
        public void HealthCheckFailsOnUnknownAgreementsAndInactiveUsersAndUnknownIdThrows()
        {
            int id;
            using (ExpandSession session = db.System())
            {
                id = HealthyDealer(session, Unique("HCF"));
                Dealer dealer = session.GetObjectByKey<Dealer>(id);
                dealer.ElteraTNDAStatus = DealerElteraStatusEnum.Unknown;
                // The raw value 1 is used as it stands; the later assert shows TDA appearing by
                // name in the agreements item.
                dealer.ElteraTDAStatus = (DealerElteraStatusEnum)1;
                // A chained assignment that clears all four address fields at once, failing both
                // Address and PostalAddress.
                dealer.Address1 = dealer.Suburb = dealer.State = dealer.PostalAddress1 = null;
                // Single also confirms that HealthyDealer made exactly one user. Deactivating that
                // user fails all five role counts together.
                User user = dealer.Users.Single();
                user.Inactive = true;
                session.CommitChanges();
            }

            DealerHealthCheckResult result = DealerHealthCheck.PerformAndUpdate(id);

            Assert.False(result.Success);
            string[] failed = result.Items.Where(i => !i.Success).Select(i => i.Field).ToArray();
            // The failed fields come back in item order, with ElteraAgreements last; the next
            // line's Last() depends on that order.
            Assert.Equal(new[] { "Address", "PostalAddress", "DealerAdministratorCount", "DealerPrincipalCount", "AccountsOfficerCount", "SalesCoordinatorCount", "SalePersonCount", "ElteraAgreements" }, failed);
            // The Unknown TNDA status adds the advisory text after the listed agreement name, and
            // that status is what fails the item.
            Assert.Equal("TDA, Some Agreements are unknown please advise", result.Items.Last().Value);
            using (ExpandSession session = db.System())
            {
                Assert.False(session.GetObjectByKey<Dealer>(id).LastHealthCheckResult);
            }

            // Perform(int) throws for an ID with no dealer, Perform(Dealer) returns null for a
            // null dealer, and a result built from null reports failure.
            Assert.Throws<InvalidOperationException>(() => DealerHealthCheck.Perform(int.MaxValue));
            Assert.Null(DealerHealthCheck.Perform((Dealer)null));
            Assert.False(new DealerHealthCheckResult(null).Success);
        }

        [Fact]
        public void HealthCheckOfALoadedDealerCountsOnlyUsersAllowedToLogInAndUpdateDealerRecordCommits()
        {
            int id;
            using (ExpandSession session = db.System())
            {
                id = HealthyDealer(session, Unique("HCD"));
            }

            // Both the XPView path and the in-memory path count only users allowed to log in.
            using (ExpandSession session = db.System())
            {
                Dealer dealer = session.GetObjectByKey<Dealer>(id);
                Assert.True(DealerHealthCheck.Perform(dealer).Success);
                // The user stays active; clearing AllowLogin alone is enough to drop it from every
                // count.
                dealer.Users.Single().AllowLogin = false;
                session.CommitChanges();
            }

            Assert.False(DealerHealthCheck.Perform(id).Success);
            DealerHealthCheckResult result;
            using (ExpandSession session = db.System())
            {
                // This result outlives its session. Args and UpdateDealerRecord are used after
                // disposal, and the next block confirms the record was still committed.
                result = DealerHealthCheck.Perform(session.GetObjectByKey<Dealer>(id));
            }

            Assert.False(result.Success);
            Assert.Equal(0, result.Args.SalePersonCount);
            result.UpdateDealerRecord();
            using (ExpandSession session = db.System())
            {
                Dealer dealer = session.GetObjectByKey<Dealer>(id);
                Assert.False(dealer.LastHealthCheckResult);
                Assert.InRange(dealer.LastHealthCheck.Value, DateTime.Now.AddMinutes(-2), DateTime.Now.AddMinutes(1));
            }

            // Perform(args) needs no stored dealer. Here three agreements use value 1 and TNPSA
            // uses NoAgreement. The item lists the three names joined by ", " and still succeeds,
            // unlike the Unknown case above.
            DealerHealthCheckArgs args = new DealerHealthCheckArgs { ElteraTDA = (DealerElteraStatusEnum)1, ElteraTNDA = (DealerElteraStatusEnum)1, ElteraTPSA = (DealerElteraStatusEnum)1, ElteraTNPSA = DealerElteraStatusEnum.NoAgreement };
            DealerHealthCheckResult pure = DealerHealthCheck.Perform(args);
            Assert.Equal("TDA, TNDA, TPSA", pure.Items.Single(i => i.Field == "ElteraAgreements").Value);
            Assert.True(pure.Items.Single(i => i.Field == "ElteraAgreements").Success);
        }

        [Fact]
        public void NewDealerTakesTheUsersGroupAndManagerAndPostCodeSetsTheGeozone()
        {
            string name = Unique("DG");
            int groupId = 0;
            // The group is created inside CreateUser's session, so it is committed together with
            // the user.
            int userId = CreateUser(name, (session, user) =>
            {
                DealerGroup group = new DealerGroup(session) { Name = name };
                user.DealerGroup = group;
            });
            string postCode;
            int dealerId;
            int zoneId;
            // Working in the user's own session is what lets the new dealer take that user as
            // account manager and copy the user's group.
            using (ExpandSession session = db.Db.GetSession(userId))
            {
                groupId = session.GetObjectByKey<User>(userId).DealerGroup.ID;
                postCode = FreshPostCode(session);
                ElteraGeozone zone = NewGeozone(session, postCode, name);
                // Committing first gives the zone a real ID and stores its suburb row before the
                // dealer's post code is looked up.
                session.CommitChanges();
                zoneId = zone.ID;

                Dealer dealer = NewDealer(session, name + "-new");
                dealer.PostCode = postCode;
                // The geozone is resolved as soon as PostCode is assigned, before any commit.
                Assert.Equal(zoneId, dealer.Geozone?.ID);
                session.CommitChanges();
                dealerId = dealer.ID;
            }

            using (ExpandSession session = db.System())
            {
                Dealer dealer = session.GetObjectByKey<Dealer>(dealerId);
                Assert.Equal(userId, dealer.AccountManager.ID);
                // The dealer gets exactly one group link, pointing at the creating user's group.
                Assert.Equal(new[] { groupId }, dealer.DealerGroups.Select(m => m.DealerGroup.ID).ToArray());
                Assert.Equal(zoneId, dealer.Geozone.ID);
                // ToDealerInfo carries the same data, with DealerGroups keyed by group ID.
                Assert.Equal(groupId, dealer.ToDealerInfo().DealerGroups.Keys.Single());
                Assert.Equal(userId, dealer.ToDealerInfo().AccountManagerId);
            }
        }

        [Fact]
        public void DealerGeozoneAndReviewDueRules()
        {
            using (ExpandSession session = db.System())
            {
                string postCode = FreshPostCode(session);
                // The stored code has its first digit replaced by "0"; for example, 4821 becomes
                // 0821, and the dealer below is given 821.
                ElteraGeozone zone = NewGeozone(session, "0" + postCode.Substring(1), Unique("GZ"));
                session.CommitChanges();

                Dealer dealer = NewDealer(session, Unique("GZD"));
                // Compared as numbers, so the stored "0xyz" matches "xyz".
                dealer.PostCode = postCode.Substring(1);
                Assert.Equal(zone.ID, dealer.Geozone?.ID);
                // A post code that is not numeric matches no suburb and clears the geozone rather
                // than keeping the old one.
                dealer.PostCode = "ABC";
                Assert.Null(dealer.Geozone);
                dealer.PostCode = "0" + postCode.Substring(1);
                Assert.Equal(zone.ID, dealer.Geozone?.ID);

                // With no review date, the due date is about one day before now, so a new dealer
                // reads as already due.
                Assert.InRange(dealer.DealerReviewDue, DateTime.Now.AddDays(-1).AddMinutes(-1), DateTime.Now.AddDays(-1).AddMinutes(1));
                // The due date is three months later. A day-30 review lands on the 28th because
                // February is shorter, so the month arithmetic clamps to month end.
                dealer.DealerReviewedOn = new DateTime(2024, 11, 30);
                Assert.Equal(new DateTime(2025, 2, 28), dealer.DealerReviewDue);
            }
        }

        [Fact]
        public void GetQuoteToolIdsCollectsManufacturerAndTbsptToolsOnce()
        {
            using (ExpandSession session = db.System())
            {
                Dealer dealer = NewDealer(session, Unique("QT"));
                QuoteTool t1 = new QuoteTool(session) { Title = "t1" };
                QuoteTool t2 = new QuoteTool(session) { Title = "t2" };
                QuoteTool t3 = new QuoteTool(session) { Title = "t3" };
                DealerManufacturer manufacturer = new DealerManufacturer(session) { Title = Unique("M") };
                manufacturer.QuoteTools.Add(t1);
                manufacturer.QuoteTools.Add(t2);
                // t2 reaches the dealer twice, through the manufacturer's tools and as this
                // vendor's TBSPT, but the expected list holds it once.
                new DealerVendor(session) { Dealer = dealer, Manufacturer = manufacturer, TBSPT = t2 };
                // A vendor with no manufacturer still contributes its TBSPT tool.
                new DealerVendor(session) { Dealer = dealer, TBSPT = t3 };
                session.CommitChanges();
                int dealerId = dealer.ID;
                int[] expected = { t1.ID, t2.ID, t3.ID };

                using (ExpandSession other = db.System())
                {
                    // Loading in a second session makes the tool IDs come from the stored data
                    // rather than the objects just built.
                    Dealer loaded = other.GetObjectByKey<Dealer>(dealerId);
                    Assert.Equal(expected.OrderBy(i => i), loaded.GetQuoteToolIds().OrderBy(i => i));
                    Assert.Equal(2, loaded.ToDealerInfo().Vendors.Count);
                }
            }
        }

        [Fact]
        public void DealerVendorCertificationAndValidationStamps()
        {
            int userId = CreateUser(Unique("DV"));
            int vendorId;
            using (ExpandSession session = db.Db.GetSession(userId))
            {
                Dealer dealer = session.GetObjectByKey<User>(userId).Dealer;
                DealerVendor vendor = new DealerVendor(session) { Dealer = dealer };
                // Certifying a fresh vendor leaves its level at Basic, as the next assert checks.
                vendor.IsCertified = true;
                Assert.Equal(DealerVendor.VendorExperienceLevelEnum.Basic, vendor.ExperienceLevel);
                // Lowering the level to None clears certification, so certifying again requires a
                // level above None.
                vendor.ExperienceLevel = DealerVendor.VendorExperienceLevelEnum.None;
                Assert.False(vendor.IsCertified);
                vendor.IsCertified = true;
                vendor.ExperienceLevel = DealerVendor.VendorExperienceLevelEnum.Advanced;
                // Setting IsValidated stamps the session's user as ValidatedBy and the current
                // time as ValidatedOn.
                vendor.IsValidated = true;
                Assert.Equal(userId, vendor.ValidatedBy.ID);
                session.CommitChanges();
                vendorId = vendor.ID;
            }

            using (ExpandSession session = db.System())
            {
                DealerVendor vendor = session.GetObjectByKey<DealerVendor>(vendorId);
                // Loading neither lowers the level nor restamps the validation.
                Assert.True(vendor.IsCertified);
                Assert.Equal(DealerVendor.VendorExperienceLevelEnum.Advanced, vendor.ExperienceLevel);
                Assert.Equal(userId, vendor.ValidatedBy.ID);
                Assert.InRange(vendor.ValidatedOn.Value, DateTime.Now.AddMinutes(-2), DateTime.Now.AddMinutes(1));
                // Clearing validation clears both stamps.
                vendor.IsValidated = false;
                Assert.Null(vendor.ValidatedBy);
                Assert.Null(vendor.ValidatedOn);
            }
        }

        [Fact]
        public void ManufacturerDealerListsFilterOnVendorTypeAndDeletingAQuoteToolDeletesItsVendors()
        {
            using (ExpandSession session = db.System())
            {
                DealerManufacturer manufacturer = new DealerManufacturer(session) { Title = Unique("MF") };
                Dealer direct = NewDealer(session, Unique("DIR"));
                Dealer tbs = NewDealer(session, Unique("TBS"));
                QuoteTool tool = new QuoteTool(session) { Title = Unique("QTD") };
                new DealerVendor(session) { Dealer = direct, Manufacturer = manufacturer, VendorType = DealerVendor.VendorTypeEnum.Direct };
                new DealerVendor(session) { Dealer = tbs, Manufacturer = manufacturer, VendorType = DealerVendor.VendorTypeEnum.TBS, TBSPT = tool };
                // This Indirect vendor has no manufacturer, so the manufacturer's indirect list
                // stays empty.
                new DealerVendor(session) { Dealer = direct, VendorType = DealerVendor.VendorTypeEnum.Indirect, TBSPT = tool };
                session.CommitChanges();

                Assert.Equal(new[] { direct.ID }, manufacturer.DirectDealers.Select(d => d.ID).ToArray());
                Assert.Equal(new[] { tbs.ID }, manufacturer.TBSDealers.Select(d => d.ID).ToArray());
                Assert.Empty(manufacturer.IndirectDealer);

                int toolId = tool.ID;
                // The tool is the TBSPT of the TBS vendor and the Indirect vendor. Deleting it
                // removes both vendors, leaving the direct dealer with only its Direct vendor.
                tool.Delete();
                session.CommitChanges();

                using (ExpandSession other = db.System())
                {
                    Assert.Null(other.GetObjectByKey<QuoteTool>(toolId));
                    Assert.Empty(new XPCollection<DealerVendor>(other, DealerVendor.Fields.TBSPT.ID == toolId));
                    // The direct dealer had two vendors before the delete; one remains.
                    Assert.Equal(1, other.GetObjectByKey<Dealer>(direct.ID).Vendors.Count);
                }
            }
        }

        [Fact]
        public void NewClientTakesTheUsersDealerAndDefaultStatusAndLinksAsASite()
        {
            string name = Unique("CL");
            int userId = CreateUser(name);
            int parentId;
            int childId;
            int dealerId;
            using (ExpandSession session = db.Db.GetSession(userId))
            {
                dealerId = session.GetObjectByKey<User>(userId).Dealer.ID;
                // Created in the user's session, each new Entity takes that user's dealer and the
                // default account status.
                Entity parent = new Entity(session) { TradingName = name };
                Entity child = new Entity(session) { TradingName = name + " site" };
                Assert.Equal(dealerId, child.Dealer.ID);
                Assert.True(child.AccountStatus.IsDefault);
                // Linking makes parent the child's ParentEntity. After the reload this shows as
                // IsSite on the child and HasSites on the parent.
                child.LinkEntity(parent);
                EntityRemoteAccess access = new EntityRemoteAccess(session) { RemoteAddress = "rd-1", Username = "u", Password = "p" };
                child.RemoteAccess.Add(access);
                session.CommitChanges();
                parentId = parent.ID;
                childId = child.ID;
            }

            using (ExpandSession session = db.System())
            {
                Entity parent = session.GetObjectByKey<Entity>(parentId);
                Entity child = session.GetObjectByKey<Entity>(childId);
                Assert.Equal(parentId, child.ParentEntity.ID);
                Assert.True(child.IsSite);
                Assert.True(parent.HasSites);
                // SitesCount and HasSites work inside a parsed criteria as well, so they can be
                // evaluated in a query and not only on a loaded object.
                Assert.NotNull(session.FindObject<Entity>(DevExpress.Data.Filtering.CriteriaOperator.Parse("ID = ? And SitesCount = 1 And HasSites", parentId)));
                Assert.Equal("rd-1", child.RemoteAccess.Single().RemoteAddress);
                Assert.Equal(0, child.RemoteAccess.Single().AttachmentCount);
            }
        }

        [Fact]
        public void ClientGeozoneFallsBackToKey65()
        {
            using (ExpandSession session = db.System())
            {
                // Key 65 is the fallback zone that SetGeozone uses when nothing matches. It is
                // inserted with raw SQL only when it is absent.
                if (session.GetObjectByKey<ElteraGeozone>(65) == null)
                {
                    // The $p0..$p2 placeholders take the three trailing arguments in order.
                    db.Sql("INSERT INTO tblElteraGeozone (ID, Display, Inactive) VALUES ($p0, $p1, $p2)", 65, "Fallback", false);
                }

                string postCode = FreshPostCode(session);
                ElteraGeozone zone = NewGeozone(session, postCode, Unique("CGZ"));
                session.CommitChanges();

                Entity client = new Entity(session) { TradingName = Unique("CG"), PostCode = postCode };
                client.SetGeozone();
                Assert.Equal(zone.ID, client.Geozone.ID);
                // Prefixing "X" matches no suburb row, so SetGeozone falls back to key 65 instead
                // of leaving the geozone null.
                client.PostCode = "X" + postCode;
                client.SetGeozone();
                Assert.Equal(65, client.Geozone.ID);
            }
        }

        [Fact]
        public void NoSpamFlagMasksContactValuesAndIgnoresWritesButKeepsTheStoredValue()
        {
            int clientId;
            using (ExpandSession session = db.System())
            {
                Entity client = new Entity(session) { TradingName = Unique("SP") };
                client.Contact1Phone = "0712345678";
                client.Contact1Email = "a@b.c";
                // A full name splits at its first space: the first word becomes the first name and
                // everything after it the last name.
                client.Contact1FullName = "Ann de Vries";
                Assert.Equal("Ann", client.Contact1FirstName);
                Assert.Equal("de Vries", client.Contact1LastName);
                // The no-spam flag masks only the phone; the email on the next line is unaffected.
                client.Contact1PhoneNoSPAM = true;
                Assert.Equal("<blocked>", client.Contact1Phone);
                Assert.Equal("a@b.c", client.Contact1Email);
                // While masked, this write is ignored; the override below reveals that the
                // original value is still stored.
                client.Contact1Phone = "0799999999";
                // OverrideNoSPAM unmasks reads without clearing the flag. It is reset before
                // committing, and the reload shows the mask persists.
                client.OverrideNoSPAM = true;
                Assert.Equal("0712345678", client.Contact1Phone);
                client.OverrideNoSPAM = false;
                session.CommitChanges();
                clientId = client.ID;
            }

            using (ExpandSession session = db.System())
            {
                Entity client = session.GetObjectByKey<Entity>(clientId);
                Assert.Equal("<blocked>", client.Contact1Phone);
                client.OverrideNoSPAM = true;
                Assert.Equal("0712345678", client.Contact1Phone);
                Assert.Equal("Ann de Vries", client.Contact1FullName);
                client.Contact1FullName = "Bea";
                // Reading joins first and last name with a space, so a one-word name comes back
                // with a trailing space.
                Assert.Equal("Bea ", client.Contact1FullName);
            }
        }

        [Fact]
        public void SupplierStartsWithMultiplierOneKeepsItsStoredValueAndBuildsAddresses()
        {
            int id;
            using (ExpandSession session = db.System())
            {
                Supplier supplier = new Supplier(session) { Company = Unique("SUP") };
                // A new supplier starts at multiplier 1; the stored 1.25 must survive the reload
                // below, not be reset to 1 on load.
                Assert.Equal(1M, supplier.DefaultVendorCommissionMultiplier);
                supplier.DefaultVendorCommissionMultiplier = 1.25M;
                supplier.AddressLine1 = "1 Main St";
                supplier.Suburb = "Darwin";
                supplier.State = "NT";
                // Address pads this three-digit code to four digits, giving "0800", while
                // AddressLine3 shows it unpadded.
                supplier.PostCode = "800";
                ErrorInfo info = new ErrorInfo();
                // Through the DevExpress error-info call, a null Category reports "Type is
                // required". Assigning a category below clears the error.
                supplier.GetPropertyError("Category", info);
                Assert.Equal("Type is required", info.ErrorText);
                session.CommitChanges();
                id = supplier.ID;
            }

            using (ExpandSession session = db.System())
            {
                Supplier supplier = session.GetObjectByKey<Supplier>(id);
                Assert.Equal(1.25M, supplier.DefaultVendorCommissionMultiplier);
                Assert.Equal("1 Main St, Darwin NT 0800", supplier.Address);
                Assert.Equal("Darwin, NT 800", supplier.AddressLine3);
                supplier.Category = new SupplierCategory(session) { Title = "c" };
                ErrorInfo info = new ErrorInfo();
                supplier.GetPropertyError("Category", info);
                Assert.True(string.IsNullOrEmpty(info.ErrorText));
            }
        }

        [Fact]
        public void ContactKeepsExactlyOnePrimaryEmailAndPhone()
        {
            int id;
            using (ExpandSession session = db.System())
            {
                Contact contact = new Contact(session) { FullName = Unique("CT") };
                ContactEmail e1 = new ContactEmail(session) { EmailAddress = "one@x.com" };
                ContactEmail e2 = new ContactEmail(session) { EmailAddress = "two@x.com" };
                contact.EmailAddresses.Add(e1);
                contact.EmailAddresses.Add(e2);
                ContactPhone p1 = new ContactPhone(session) { Number = "0711111111" };
                ContactPhone p2 = new ContactPhone(session) { Number = "0722222222" };
                contact.PhoneNumbers.Add(p1);
                contact.PhoneNumbers.Add(p2);
                // Marking e2 primary unmarks e1, so at most one email is primary at a time.
                e1.IsPrimary = true;
                e2.IsPrimary = true;
                Assert.Same(e2, contact.PrimaryEmail);
                Assert.False(e1.IsPrimary);
                // Setting PrimaryPhone from the contact side sets the chosen phone's flag and
                // clears the other's.
                contact.PrimaryPhone = p1;
                Assert.True(p1.IsPrimary);
                Assert.False(p2.IsPrimary);
                session.CommitChanges();
                id = contact.ID;
            }

            using (ExpandSession session = db.System())
            {
                Contact contact = session.GetObjectByKey<Contact>(id);
                Assert.Equal("two@x.com", contact.EmailAddress);
                Assert.Equal("0711111111", contact.PhoneNumber);
                Assert.Equal(id, session.FindObject<Contact>(Contact.Fields.EmailAddress == "two@x.com" & Contact.Fields.ID == id)?.ID);
                // Setting PrimaryEmail to null clears every email's flag, and EmailAddress then
                // reads as an empty string, not null.
                contact.PrimaryEmail = null;
                Assert.All(contact.EmailAddresses, e => Assert.False(e.IsPrimary));
                Assert.Equal(string.Empty, contact.EmailAddress);
            }
        }
    }
}
