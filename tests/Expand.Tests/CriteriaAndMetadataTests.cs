/*
 * Integration tests for the Expand data layer, run against a shared test database. They cover
 * member-path checks, lookup display properties, criteria-builder extensions, field extraction
 * from criteria and the syncing between the agreement and call-plan collections. They also cover
 * date and colour converters, active and default filtering, audit attributes, secure fields,
 * persistent aliases and vendor-product lookup. Most tests write rows in one ExpandSession from
 * db.System(), commit, then read them back through a new session. Unique(...) values keep each
 * test's rows apart from rows written by other tests in the same database.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Expand.Attributes.Data;
using Expand.Data;
using Expand.Data.Helpers;
using Expand.Data.Objects;
using Expand.Extensions;
using Xunit;
using static Expand.Tests.TestDatabase;

namespace Expand.Tests
{
    /// <summary>
    /// Joins the xUnit collection named db: tests in one collection do not run in parallel, and the
    /// TestDatabase constructor argument is that collection's shared fixture.
    /// </summary>
    [Collection("db")]
    public class CriteriaAndMetadataTests
    {
        /// <summary>
        /// Shared fixture; every test here takes its sessions, admin id and raw SQL access from it.
        /// </summary>
        private readonly TestDatabase db;

        public CriteriaAndMetadataTests(TestDatabase db)
        {
            this.db = db;
        }

        [Fact]
        public void ValidateMemberFollowsReferencePaths()
        {
            Assert.True(HelpersModule.ValidateMember<Sale>("Client.Dealer.TradingName"));
            Assert.False(HelpersModule.ValidateMember<Sale>("Client.NoSuchMember"));
            Assert.False(HelpersModule.ValidateMember<Sale>("Notes.Length"));
            Assert.True(HelpersModule.ValidateMember(typeof(Sale), "PrimarySale"));
            Assert.False(HelpersModule.ValidateMember(typeof(Dealer), "PrimarySale"));
            // With string as the root type the call throws InvalidOperationException instead of
            // returning false.
            Assert.Throws<InvalidOperationException>(() => HelpersModule.ValidateMember(typeof(string), "Length"));

            using (ExpandSession session = db.System())
            {
                DevExpress.Xpo.Metadata.XPClassInfo sale = session.GetClassInfo(typeof(Sale));
                // FindMemberEx accepts segments carrying a !Key or ! suffix and still resolves to
                // the last member of the path.
                Assert.Equal("TradingName", sale.FindMemberEx("Client!Key.Dealer!.TradingName").Name);
                Assert.Equal("Client", sale.FindPrimaryMemberEx("Client").Name);
                // An unknown member gives null here, not an exception.
                Assert.Null(sale.FindMemberEx("Client.NoSuchMember"));
            }
        }

        [Fact]
        public void LookupDisplayPropertyIsTheMarkedOne()
        {
            // SuperUser resolves to the same Fullname property as User; Note has no display
            // property and yields null rather than throwing.
            Assert.Equal("Fullname", HelpersModule.GetLookupDisplayProperty<User>().Name);
            Assert.Equal("Fullname", HelpersModule.GetLookupDisplayProperty<SuperUser>().Name);
            Assert.Equal("Title", HelpersModule.GetLookupDisplayProperty(typeof(SalePaymentType)).Name);
            Assert.Equal("TradingName", HelpersModule.GetLookupDisplayProperty<Dealer>().Name);
            Assert.Null(HelpersModule.GetLookupDisplayProperty<Note>());
        }

        [Fact]
        public void CriteriaBuildersFilterSortAndProjectRealQueries()
        {
            // Every query below is ANDed with a LIKE on this prefix, so only this test's three
            // rows are seen, whatever else the shared table holds.
            string prefix = Unique("CB");
            using (ExpandSession session = db.System())
            {
                new VendorServiceProduct(session) { ProductCode = prefix + "-1", Title = "Alpha One", Term = 3, Data1 = null };
                new VendorServiceProduct(session) { ProductCode = prefix + "-2", Title = "Beta Two", Term = 7, Data1 = "" };
                new VendorServiceProduct(session) { ProductCode = prefix + "-3", Title = "Alphabet", Term = 4, Data1 = "x" };
                session.CommitChanges();
            }

            using (ExpandSession session = db.System())
            {
                OperandProperty code = VendorServiceProduct.Fields.ProductCode;
                OperandProperty term = VendorServiceProduct.Fields.Term;
                OperandProperty data1 = VendorServiceProduct.Fields.Data1;
                OperandProperty title = VendorServiceProduct.Fields.Title;
                CriteriaOperator mine = code.Like(prefix + "%");
                // Runs the extra criteria ANDed with the prefix filter, sorted by ProductCode, and
                // returns the suffixes joined by commas; Substring(prefix.Length + 1) also skips
                // the hyphen, so "<prefix>-2" becomes "2".
                Func<CriteriaOperator, string> codes = criteria =>
                {
                    XPCollection<VendorServiceProduct> found = new XPCollection<VendorServiceProduct>(session, mine.AddWith(criteria), VendorServiceProduct.Fields.ProductCode.ToSortProperty());
                    return string.Join(",", found.Select(p => p.ProductCode.Substring(prefix.Length + 1)));
                };

                // AddWith(null) leaves only the prefix filter, so all three rows come back.
                Assert.Equal("1,2,3", codes(null));
                // Terms are 3 (binary 011), 7 (111) and 4 (100); only 3 and 7 contain both bits of
                // 3, so rows 1 and 2 match.
                Assert.Equal("1,2", codes(term.HasFlag(3)));
                // IsNullOrEmpty matches row 1 (null) and row 2 (""); IsEmpty matches only the
                // empty string.
                Assert.Equal("1,2", codes(data1.IsNullOrEmpty()));
                Assert.Equal("2", codes(data1.IsEmpty()));
                Assert.Equal("1,3", codes(title.Like("Alpha%")));
                // "pha" occurs in "Alpha One" and "Alphabet" but not in "Beta Two".
                Assert.Equal("1,3", codes(title.ContainsText("pha")));
                // With terms 3, 7 and 4, the boundary value 4 separates the strict and inclusive
                // comparisons.
                Assert.Equal("1", codes(term.LessThan(4)));
                Assert.Equal("1,3", codes(term.LessEqualThan(4)));
                Assert.Equal("2", codes(term.GreaterThan(4)));
                Assert.Equal("2,3", codes(term.GreaterEqualThan(4)));
                Assert.Equal("1,3", codes(term.In(new OperandValue(3), new OperandValue(4))));

                // Descending sort on Term orders the rows 7, 4, 3.
                XPCollection<VendorServiceProduct> byTerm = new XPCollection<VendorServiceProduct>(session, mine, term.ToSortProperty(SortingDirection.Descending));
                Assert.Equal(new[] { 7, 4, 3 }, byTerm.Select(p => p.Term).ToArray());

                // AppendWhere calls are ANDed together, and a null condition adds nothing, so the
                // result is the prefix rows with Term of 4 or more.
                List<string> queried = session.Query<VendorServiceProduct>().AppendWhere(mine).AppendWhere(term.GreaterEqualThan(4)).AppendWhere(null)
                    .Select(p => p.ProductCode).OrderBy(c => c).ToList();
                Assert.Equal(new[] { prefix + "-2", prefix + "-3" }, queried);

                XPView view = new XPView(session, typeof(VendorServiceProduct), "", mine);
                view.Properties.Add(title.ToViewProperty());
                // Computed column Term * 10, so the view has an expression property as well as
                // plain ones.
                CriteriaOperator tenTimes = new BinaryOperator(term, new OperandValue(10), BinaryOperatorType.Multiply);
                // The descending sort on the expression puts Beta Two first (70), then Alphabet
                // (40) and Alpha One (30).
                view.Properties.Add(tenTimes.ToViewProperty(SortDirection.Descending));
                view.Properties.Add(term.ToViewProperty("Months"));
                Assert.Equal("Title", view.Properties[0].Name);
                // A plain property becomes a view column named after its field; an expression
                // becomes a column named by its ToString text.
                Assert.Equal(tenTimes.ToString(), view.Properties[1].Name);
                Assert.Equal(new object[] { "Beta Two", "Alphabet", "Alpha One" }, view.Cast<ViewRecord>().Select(r => r["Title"]).ToArray());
                // The first row is Beta Two, with Term 7 × 10 = 70; Convert absorbs whatever
                // numeric type the provider returns.
                Assert.Equal(70, Convert.ToInt32(view[0][1]));
                // The named overload gives the column the alias Months, so it can be read by that
                // name.
                Assert.Equal(7, view[0]["Months"]);
            }
        }

        [Fact]
        public void PropertyExtractorListsEachFieldOnceWithoutParameters()
        {
            // Reads the alias expression of Note.LinkID so the extractor is tested on real model
            // text.
            PersistentAliasAttribute linkId = (PersistentAliasAttribute)typeof(Note).GetProperty("LinkID").GetCustomAttributes(typeof(PersistentAliasAttribute), false)[0];
            List<string> fields = CriteriaPropertyExtractor.ProcessFields(CriteriaOperator.Parse(linkId.AliasExpression));
            // The alias references seven distinct X.ID paths; the list is sorted only so the
            // comparison does not depend on extraction order.
            Assert.Equal(new[] { "Client.ID", "Dealer.ID", "Job.ID", "Project.ID", "Sale.ID", "Supplier.ID", "User.ID" }, fields.OrderBy(f => f).ToArray());

            // The parameter ? is bound to "x". Client.TradingName appears twice, and a
            // Parameters.Id path is included to check how it is handled.
            CriteriaOperator criteria = CriteriaOperator.Parse("[Client.TradingName] = ? And [Parameters.Id] = 1 And Not IsNull([Client.TradingName]) And [Status.Title] In ('a', 'b')", "x");
            // Client.TradingName is listed once, and the Parameters path does not appear in the
            // result.
            Assert.Equal(new[] { "Client.TradingName", "Status.Title" }, CriteriaPropertyExtractor.ProcessFields(criteria).OrderBy(f => f).ToArray());
            // A null criteria gives an empty list rather than throwing.
            Assert.Empty(CriteriaPropertyExtractor.ProcessFields(null));
        }

        [Fact]
        public void CallPlansOfAClientFollowItsAgreements()
        {
            int clientId;
            // The client starts with one plain Agreement and one CallPlan, so Callplans should
            // hold only the call-plan subset of Agreements.
            using (ExpandSession session = db.System())
            {
                Entity client = new Entity(session) { TradingName = Unique("CP client") };
                client.Agreements.Add(new Agreement(session));
                client.Agreements.Add(new CallPlan(session));
                session.CommitChanges();
                clientId = client.ID;
            }

            using (ExpandSession session = db.System())
            {
                Entity client = session.GetObjectByKey<Entity>(clientId);
                Assert.Equal(2, client.Agreements.Count);
                Assert.Single(client.Callplans);

                // Added on the parent: reaches the child when it is a call plan.
                CallPlan viaAgreements = new CallPlan(session);
                client.Agreements.Add(viaAgreements);
                client.Agreements.Add(new Agreement(session));
                // After the two additions Agreements holds 4 and Callplans 2, because only the
                // CallPlan added to Agreements reaches Callplans.
                Assert.Equal(2, client.Callplans.Count);
                Assert.Contains(viaAgreements, client.Callplans);

                // Added on the child: reaches the parent.
                CallPlan viaCallplans = new CallPlan(session);
                client.Callplans.Add(viaCallplans);
                Assert.Contains(viaCallplans, client.Agreements);
                Assert.Same(client, viaCallplans.Client);
                // 4 agreements plus the call plan added through Callplans gives 5, and that call
                // plan's Client is set to the client.
                Assert.Equal(5, client.Agreements.Count);

                client.Agreements.Remove(viaAgreements);
                // Removing from Agreements also drops the item from Callplans; after commit 4
                // agreements and 2 call plans remain.
                Assert.DoesNotContain(viaAgreements, client.Callplans);
                session.CommitChanges();
            }

            using (ExpandSession session = db.System())
            {
                Entity client = session.GetObjectByKey<Entity>(clientId);
                Assert.Equal(4, client.Agreements.Count);
                Assert.Equal(2, client.Callplans.Count);
                Assert.All(client.Callplans, c => Assert.Same(client, c.Client));
            }
        }

        [Fact]
        public void ConvertersStoreUtcAndArgbAndReadThemBack()
        {
            // TZ is swapped for a fixed zone and TimeZoneInfo's cached data cleared so
            // TimeZoneInfo.Local picks it up; the finally block restores both so other tests see
            // the original zone.
            string originalTz = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Australia/Sydney");
            TimeZoneInfo.ClearCachedData();
            try
            {
                DateTime due = new DateTime(2025, 1, 15, 9, 30, 0, DateTimeKind.Local);
                // Guards the setup: the conversion checks below assume an 11-hour offset at this
                // local time.
                Assert.Equal(11, TimeZoneInfo.Local.GetUtcOffset(due).TotalHours);
                Color background = Color.FromArgb(200, 10, 20, 30);
                int noteId;
                int categoryId;
                using (ExpandSession session = db.System())
                {
                    Note note = new Note(session) { Notes = Unique("tz"), ReminderDue = due };
                    AnnouncementCategory category = new AnnouncementCategory(session) { BackgroundColor = background };
                    session.CommitChanges();
                    noteId = note.ID;
                    categoryId = category.Id;
                }

                using (ExpandSession session = db.System())
                {
                    DateTime stored = Convert.ToDateTime(db.Sql("SELECT ReminderDue FROM tblNote WHERE ID = $p0", noteId));
                    // Raw SQL shows the stored value is UTC: local 9:30 minus 11 hours is 22:30 on
                    // the previous day, and ticks are compared to ignore Kind.
                    Assert.Equal(new DateTime(2025, 1, 14, 22, 30, 0).Ticks, stored.Ticks);
                    Note note = session.GetObjectByKey<Note>(noteId);
                    // Reading back converts to local time with Kind Local, matching the value that
                    // was written.
                    Assert.Equal(due, note.ReminderDue.Value);
                    Assert.Equal(DateTimeKind.Local, note.ReminderDue.Value.Kind);
                    // A criteria comparing ReminderDue with the local value still finds the row,
                    // so the query parameter is converted as well.
                    Assert.Equal(noteId, session.FindObject<Note>(Note.Fields.ID == noteId & Note.Fields.ReminderDue == due)?.ID);

                    AnnouncementCategory category = session.GetObjectByKey<AnnouncementCategory>(categoryId);
                    Assert.Equal(background.ToArgb(), category.BackgroundColor.ToArgb());
                    // A colour never set reads back as Transparent, compared by ARGB value.
                    Assert.Equal(Color.Transparent.ToArgb(), category.ForegroundColor.ToArgb());
                    // The column holds the colour's ARGB integer; both sides are widened to Int64
                    // so the provider's integer type does not matter.
                    Assert.Equal((long)background.ToArgb(), Convert.ToInt64(db.Sql("SELECT BackgroundColor FROM tblAnnouncementCategory WHERE ID = $p0", categoryId)));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", originalTz);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void ConvertersPassNullThrough()
        {
            int noteId;
            int dealerId;
            using (ExpandSession session = db.System())
            {
                Note note = new Note(session) { Notes = Unique("null due") };
                Dealer dealer = NewDealer(session, Unique("NoLogo"));
                session.CommitChanges();
                noteId = note.ID;
                dealerId = dealer.ID;
            }
            using (ExpandSession session = db.System())
            {
                Assert.Null(session.GetObjectByKey<Note>(noteId).ReminderDue);
                // `?? DBNull.Value` accepts either a null or a DBNull result from db.Sql, as long
                // as the column holds no value.
                Assert.Equal(DBNull.Value, db.Sql("SELECT ReminderDue FROM tblNote WHERE ID = $p0", noteId) ?? DBNull.Value);
                Assert.Null(session.GetObjectByKey<Dealer>(dealerId).Logo);
            }
        }

        [Fact]
        public void ActiveFlagAndDefaultFieldShapeQueries()
        {
            string name = Unique("Inactive");
            using (ExpandSession session = db.System())
            {
                Dealer dealer = NewDealer(session, name);
                // The dealer gets a status whose state has IsActive false, which is what the
                // active filter below acts on.
                dealer.Status = new DealerStatus(session) { Title = name, State = new DealerStatusState(session) { Title = name, IsActive = false } };
                new PurchaseOrderPaymentType(session) { Title = Unique("PO default"), IsDefault = true };
                session.CommitChanges();
            }
            using (ExpandSession session = db.Admin())
            {
                // With the flag false the inactive dealer is left out; with it true the dealer is
                // returned.
                Assert.Empty(HelpersModule.GetCollectionFromSession<Dealer>(session, Dealer.Fields.Code == name, false, (SortProperty[])null));
                Assert.Single(HelpersModule.GetCollectionFromSession<Dealer>(session, Dealer.Fields.Code == name, true, (SortProperty[])null));

                PurchaseOrderPaymentType paymentType = HelpersModule.GetDefaultObject<PurchaseOrderPaymentType>(session);
                // Other default rows may exist in the shared table, so only IsDefault is checked,
                // not which row came back.
                Assert.True(paymentType.IsDefault);
                using (ExpandNestedSession nested = (ExpandNestedSession)session.BeginNestedSession())
                {
                    PurchaseOrderPaymentType nestedType = HelpersModule.GetDefaultObject<PurchaseOrderPaymentType>(nested);
                    Assert.Equal(paymentType.ID, nestedType.ID);
                    // Inside a nested session the same record (same ID) is returned, bound to the
                    // nested session rather than its parent.
                    Assert.Same(nested, nestedType.Session);
                }
            }
        }

        [Fact]
        public void AuditAttributesShapeTheTrail()
        {
            int userId;
            using (ExpandSession session = db.System())
            {
                User user = new User(session) { Username = Unique("aud"), Fullname = "Audrey Audit" };
                session.CommitChanges();
                userId = user.ID;
            }
            using (ExpandSession session = db.System())
            {
                User user = session.GetObjectByKey<User>(userId);
                user.Fullname = "Audrey Changed";
                // FailedPasswordAttemptCount changes alongside Fullname, but only Fullname may
                // appear in the trail.
                user.FailedPasswordAttemptCount = 3;
                Entity client = new Entity(session) { TradingName = Unique("Audited") };
                client.AccountManager = user;
                PasswordBlacklist excluded = new PasswordBlacklist(session) { Password = Unique("pw") };
                session.CommitChanges();

                List<string> userTrail = user.GetAuditTrail().Select(i => i.PropertyName).ToList();
                Assert.Contains("Fullname", userTrail);
                Assert.DoesNotContain("FailedPasswordAttemptCount", userTrail);

                // The reference change is listed under the display name "Account Manager", and its
                // new value is the user's Fullname as it stands after the rename.
                AuditItem manager = client.GetAuditTrail().Single(i => i.PropertyName == "Account Manager");
                Assert.Equal("Audrey Changed", manager.NewValue);
                // A PasswordBlacklist row yields no trail items at all.
                Assert.Empty(excluded.GetAuditTrail());
            }
        }

        [Fact]
        public void SecureFieldAllowsBySecurityCode()
        {
            int plainId;
            using (ExpandSession session = db.System())
            {
                User plain = new User(session) { Username = Unique("plain"), Fullname = "Plain User" };
                session.CommitChanges();
                plainId = plain.ID;
            }
            SecureFieldAttribute secure = typeof(VendorServiceCommission).GetProperty("AmountPaid").GetCustomAttribute<SecureFieldAttribute>();
            Assert.Equal("SupplierCommissionPaymentAccessView", secure.Code);
            // The admin id passes the AmountPaid code. A plain user, the id -1 and an unknown code
            // (even for the admin) are all refused.
            Assert.True(secure.IsAllowed(db.AdminId));
            Assert.False(secure.IsAllowed(plainId));
            Assert.False(secure.IsAllowed(-1));
            Assert.False(new SecureFieldAttribute("NoSuchSecurityCode").IsAllowed(db.AdminId));
        }

        [Fact]
        public void AliasesEvaluateAggregatesIifIsNullAndFreeJoins()
        {
            int paymentId;
            int dealerId;
            int rootId;
            int replyId;
            using (ExpandSession session = db.System())
            {
                SupplierCommissionPayment payment = new SupplierCommissionPayment(session);
                DealerPayment open = new DealerPayment(session);
                // SetAmount's arguments other than the amount are kept identical across both
                // payments so only the amounts and the Held flag differ.
                open.SetAmount(1, 100m, 1, 1, 1);
                DealerPayment held = new DealerPayment(session);
                held.SetAmount(1, 40m, 1, 1, 1);
                held.Held = true;
                payment.DealerPayments.Add(open);
                payment.DealerPayments.Add(held);

                Dealer dealer = NewDealer(session, Unique("Joined"));
                // Two sales assigned to one dealer give the SaleCount of 2 checked later.
                for (int i = 0; i < 2; i++)
                {
                    Sale sale = new Sale(session) { Client = new Entity(session) { TradingName = Unique("Join client") } };
                    sale.AssignDealer(dealer, null);
                }

                // Thread shape: root → reply → reply to reply, plus a Notification-category note
                // under root; only root links to a dealer.
                Note root = new Note(session) { Notes = Unique("root"), Dealer = dealer };
                Note reply = new Note(session) { Notes = "reply", ParentNote = root };
                new Note(session) { Notes = "notice", ParentNote = root, Category = Note.NoteCategoryEnum.Notification };
                new Note(session) { Notes = "reply to reply", ParentNote = reply };
                session.CommitChanges();
                paymentId = payment.ID;
                dealerId = dealer.ID;
                rootId = root.ID;
                replyId = reply.ID;
            }

            using (ExpandSession session = db.System())
            {
                SupplierCommissionPayment payment = session.GetObjectByKey<SupplierCommissionPayment>(paymentId);
                // The total is 100 while the held total is 40, so the held payment counts only in
                // the held alias; EvaluateAlias and the typed properties must agree.
                Assert.Equal(100m, Convert.ToDecimal(payment.EvaluateAlias("DealerPaymentsTotalAmountExGST")));
                Assert.Equal(40m, Convert.ToDecimal(payment.EvaluateAlias("DealerPaymentsHeldTotalAmountExGST")));
                Assert.Equal(100m, payment.DealerPaymentsTotalAmountExGST);
                Assert.Equal(40m, payment.DealerPaymentsHeldTotalAmountExGST);

                Dealer dealer = session.GetObjectByKey<Dealer>(dealerId);
                Assert.Equal(2, dealer.SaleCount);

                Note root = session.GetObjectByKey<Note>(rootId);
                Assert.Equal(dealerId, root.LinkID);
                // The notification child is counted by NotificationCount, not ReplyCount, so root
                // has one of each.
                Assert.Equal(1, root.ReplyCount);
                Assert.Equal(1, root.NotificationCount);
                // The view selects root, reply, and any note whose parent is reply, which is the
                // reply to reply.
                XPView view = new XPView(session, typeof(Note), "ID;ThreadLevel;ReplyCount;LinkID", Note.Fields.ID.In(new OperandValue(rootId), new OperandValue(replyId)) | new OperandProperty("ParentNote.ID") == replyId);
                // Replacing the ID column with one sorted ascending fixes the row order the three
                // arrays below rely on.
                view.Properties[0] = Note.Fields.ID.ToViewProperty(SortDirection.Ascending);
                Assert.Equal(new[] { 0, 1, 2 }, view.Cast<ViewRecord>().Select(r => Convert.ToInt32(r["ThreadLevel"])).ToArray());
                Assert.Equal(new[] { 1, 1, 0 }, view.Cast<ViewRecord>().Select(r => Convert.ToInt32(r["ReplyCount"])).ToArray());
                // Notes with no linked record give -1 for LinkID, while root gives the dealer's
                // ID.
                Assert.Equal(new[] { dealerId, -1, -1 }, view.Cast<ViewRecord>().Select(r => Convert.ToInt32(r["LinkID"])).ToArray());
            }
        }

        [Fact]
        public void VendorProductLookupKeepsItsDateFilterThroughTextRoundTrips()
        {
            // A random uppercase code keeps these four products apart from any others sharing the
            // table.
            string code = "RT" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
            // The extra 123 ms means the filter has to keep millisecond precision: product E ends
            // only 50 ms before this moment.
            DateTime effective = new DateTime(2024, 6, 15, 10, 30, 0).AddMilliseconds(123);
            int[] currentIds = new int[2];
            int termTwelveId;
            using (ExpandSession session = db.System())
            {
                Func<string, int, DateTime?, VendorServiceProduct> product = (suffix, term, till) => new VendorServiceProduct(session)
                {
                    ProductCode = code + suffix,
                    CommissionCode = code + suffix,
                    Term = term,
                    EffectiveFrom = effective.AddYears(-1),
                    EffectiveTill = till
                };
                VendorServiceProduct first = product("-A", 24, null);
                VendorServiceProduct second = product("-B", 24, null);
                VendorServiceProduct termTwelve = product("-C", 12, null);
                // Ended 50ms before the effective date, and first in the EffectiveTill order if it
                // got back in: the date filter must survive each round trip.
                product("-E", 24, effective.AddMilliseconds(-50));
                session.CommitChanges();
                currentIds[0] = first.ID;
                currentIds[1] = second.ID;
                termTwelveId = termTwelve.ID;
            }

            using (ExpandSession session = db.System())
            {
                SupplierCommissionPayment line = new SupplierCommissionPayment(session) { PartNumber = code, SubmissionDate = effective, ContractTerm = 24 };
                // Either open 24-month product may be chosen. The expired E and the 12-month C
                // must never be.
                Assert.Contains(line.FindVendorProduct().ID, currentIds);
                // The one product with the line's term is taken.
                line.ContractTerm = 12;
                Assert.Equal(termTwelveId, line.FindVendorProduct().ID);
            }
        }
    }
}
