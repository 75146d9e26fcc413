/*
 * Checks database start-up and seeding, the static hooks of DataModule, and how audit rows and
 * audit trails are written. The seeding tests build their own ExpandDb, either on the fixture's
 * file or on a new temporary SQLite file, and compare the seeded rows. Other tests replace
 * DataModule statics for a while. Because those statics are process-wide and shared with the other
 * tests in the collection, each test that touches them saves the old values and puts them back in
 * a finally block. The audit tests write through admin sessions and read back through a fresh
 * system session.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Expand.Core.Setting;
using Expand.Data;
using Expand.Data.Db;
using Expand.Data.Objects;
using Expand.Security.Authentication;
using Xunit;

namespace Expand.Tests
{
    /// <summary>
    /// Shares the collection's TestDatabase with CollaborationTests, and with it the database file
    /// and the DataModule hooks.
    /// </summary>
    [Collection("db")]
    public class DatabaseTests
    {
        private readonly TestDatabase db;

        public DatabaseTests(TestDatabase db)
        {
            this.db = db;
        }

        /// <summary>
        /// Counts the seed rows in a fixed order through QuerySystem, so two arrays taken before
        /// and after a second start-up can be compared element by element. A row added by seeding
        /// again would change one of the counts.
        /// </summary>
        private static int[] SeededCounts(ExpandSession session)
        {
            return new[]
            {
                session.QuerySystem<Setting>().Count(),
                session.QuerySystem<User>().Count(u => u.Username == "bms.system" || u.Username == "admin"),
                session.QuerySystem<Dealer>().Count(d => d.Code == "OFFICE"),
                session.QuerySystem<SaleDealSplit>().Count(s => s.Title == "100%"),
                session.QuerySystem<ActionCategory>().Count(a => a.ID == "LAB"),
                session.QuerySystem<EntityAccountStatus>().Count(s => s.Title == "COD"),
                session.QuerySystem<SaleStatusCategory>().Count(c => c.Title == "Main Process"),
                session.QuerySystem<JobStatusCategory>().Count(c => c.Title == "Main Process")
            };
        }

        // A second ExpandDb on an initialised file connects, seeds nothing new, and the seeded admin signs in.
        [Fact]
        public void SecondExpandDbOnSameFileAddsNoSeedRowsAndAdminSignsIn()
        {
            // The session hook is saved and restored in finally, so the other tests keep using the
            // fixture's hook after this ExpandDb has been built.
            Func<int, ExpandSession> hook = DataModule.OnCreateSession;
            try
            {
                int[] before;
                using (ExpandSession session = db.System())
                {
                    before = SeededCounts(session);
                }

                // A second ExpandDb over the same file finds the schema and the seed rows already
                // there.
                ExpandDb second = new ExpandDb(null, new eXpandDbSetting(new TestSiteSetting { ConnectionString = "Data Source=" + db.FilePath }));
                using (ExpandSession session = second.GetSystemSession())
                {
                    Assert.Equal(before, SeededCounts(session));
                    // The seeded admin signs in with its default password; the check is
                    // case-sensitive, so Admin fails.
                    Assert.True(AuthenticationModule.ValidateUserPassword(session, "admin", "admin"));
                    Assert.False(AuthenticationModule.ValidateUserPassword(session, "admin", "Admin"));
                }
            }
            finally
            {
                DataModule.OnCreateSession = hook;
            }
        }

        // ExpandDb on a file with no database creates the schema and seeds every default row;
        // on a file that can't be opened it reports an error.
        [Fact]
        public void ExpandDbOnNewFileCreatesSchemaAndSeedsDefaults()
        {
            Func<int, ExpandSession> hook = DataModule.OnCreateSession;
            // A GUID in the file name gives a new file under the temp folder, so the ExpandDb
            // below starts from nothing.
            string path = Path.Combine(Path.GetTempPath(), "expand-seed-" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                ExpandDb fresh = new ExpandDb(null, new eXpandDbSetting(new TestSiteSetting { ConnectionString = "Data Source=" + path }));
                using (ExpandSession session = fresh.GetSystemSession())
                {
                    // FindObject with null criteria takes a row of the table, which the asserts
                    // expect to be the seeded default on a new file.
                    Setting setting = session.FindObject<Setting>(null);
                    Assert.True(setting.AutoAuthoriseClientHardware);
                    // The seeded settings auto-authorise client hardware and use a tax rate of
                    // 0.1.
                    Assert.Equal(0.1m, setting.CurrentTaxRate);

                    SuperUser admin = session.FindObject<SuperUser>(SuperUser.Fields.Username == "admin");
                    Assert.True(admin.AllowLogin);
                    Assert.True(AuthenticationModule.ValidateUserPassword(session, "admin", "admin"));
                    Assert.NotNull(session.FindObject<User>(User.Fields.Username == "bms.system"));

                    Dealer dealer = session.FindObject<Dealer>(null);
                    Assert.Equal("OFFICE", dealer.Code);
                    // The seeded dealer comes with an active Current status and a General
                    // category.
                    Assert.Equal("Current", dealer.Status.Title);
                    Assert.True(dealer.Status.State.IsActive);
                    Assert.Equal("General", dealer.Category.Title);

                    SaleDealSplit split = session.FindObject<SaleDealSplit>(SaleDealSplit.Fields.IsDefault == true);
                    Assert.Equal("100%", split.Title);
                    Assert.Equal(1m, split.Rep1Percent);

                    SaleStatus saleStatus = session.FindObject<SaleStatus>(SaleStatus.Fields.IsDefault == true);
                    Assert.Equal("Active", saleStatus.Title);
                    Assert.Equal("Main Process", saleStatus.Category.Title);
                    JobStatus jobStatus = session.FindObject<JobStatus>(JobStatus.Fields.IsDefault == true);
                    Assert.Equal("Active", jobStatus.Title);
                    Assert.Equal("Main Process", jobStatus.Category.Title);

                    ActionCategory labour = session.FindObject<ActionCategory>(null);
                    Assert.Equal("LAB", labour.ID);
                    Assert.True(labour.IsTimed);
                    Assert.Equal("COD", session.FindObject<EntityAccountStatus>(EntityAccountStatus.Fields.IsDefault == true).Title);
                }
                // The path lies in a directory that does not exist, so the file cannot be opened;
                // Initialize reports Error rather than throwing.
                ExpandDb broken = new ExpandDb(null, new eXpandDbSetting(new TestSiteSetting { ConnectionString = "Data Source=/no-such-dir/x.db" }));
                Assert.Equal(eXpandDbInitializeResultEnum.Error, broken.Initialize());
            }
            finally
            {
                DataModule.OnCreateSession = hook;
                // Pooled SQLite connections keep the file open, so clearing the pools first lets
                // File.Delete remove it.
                Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
                File.Delete(path);
            }
        }

        // The seed steps promote an existing row to the default instead of adding one, and leave the admin alone while another super user exists.
        [Fact]
        public void SeedStepsReuseExistingRows()
        {
            Func<int, ExpandSession> hook = DataModule.OnCreateSession;
            string path = Path.Combine(Path.GetTempPath(), "expand-seed-" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                ExpandDb fresh = new ExpandDb(null, new eXpandDbSetting(new TestSiteSetting { ConnectionString = "Data Source=" + path }));
                using (ExpandSession session = fresh.GetSystemSession())
                {
                    // Renaming the admin leaves a super user in place with no user named admin,
                    // and unsetting the job status default leaves no default at all.
                    session.FindObject<SuperUser>(SuperUser.Fields.Username == "admin").Username = "boss";
                    JobStatus jobDefault = session.FindObject<JobStatus>(JobStatus.Fields.IsDefault == true);
                    jobDefault.IsDefault = false;
                    session.CommitChanges();

                    // Rerunning the two seed steps adds no admin while another super user exists,
                    // and it marks the existing job status as default instead of adding a second
                    // one.
                    DbDataInitializer.InitializeSystemAndAdminUsers(session);
                    DbDataInitializer.InitializeJobStatus(session);

                    Assert.Null(session.FindObject<User>(User.Fields.Username == "admin"));
                    Assert.Equal(1, session.QuerySystem<JobStatus>().Count());
                    Assert.True(session.FindObject<JobStatus>(null).IsDefault);
                }
            }
            finally
            {
                DataModule.OnCreateSession = hook;
                Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
                File.Delete(path);
            }
        }

        // The current-user hook feeds DataModule.CreateSession, and with no hooks the defaults are -1 and null.
        [Fact]
        public void CurrentUserHookDrivesDataModuleSessions()
        {
            Func<int> userHook = DataModule.OnGetCurrentUserId;
            Func<int, ExpandSession> sessionHook = DataModule.OnCreateSession;
            try
            {
                // The fixture's CurrentUserId is what DataModule.GetCurrentUserId returns here,
                // and CreateSession opens its session for that user.
                db.CurrentUserId = db.AdminId;
                Assert.Equal(db.AdminId, DataModule.GetCurrentUserId());
                using (ExpandSession session = DataModule.CreateSession())
                {
                    Assert.Equal(db.AdminId, session.UserId);
                    Assert.Equal(db.AdminId, session.GetCurrentUser().ID);
                }

                // Without the user hook the ID falls back to -1, and the session CreateSession
                // then opens has the same UserId as a system session.
                DataModule.OnGetCurrentUserId = null;
                Assert.Equal(-1, DataModule.GetCurrentUserId());
                using (ExpandSession session = DataModule.CreateSession())
                using (ExpandSession system = db.System())
                {
                    Assert.Equal(system.UserId, session.UserId);
                }

                // With no session hook, both CreateSession overloads return null.
                DataModule.OnCreateSession = null;
                Assert.Null(DataModule.CreateSession());
                Assert.Null(DataModule.CreateSession(db.AdminId));
            }
            finally
            {
                // CurrentUserId goes back to -1 so later tests do not run as the admin.
                db.CurrentUserId = -1;
                DataModule.OnGetCurrentUserId = userHook;
                DataModule.OnCreateSession = sessionHook;
            }
        }

        // A cached site setting is announced to subscribers and wins over the provider from then on.
        [Fact]
        public void CachedSiteSettingIsAnnouncedAndWinsOverProvider()
        {
            Func<IServerSiteSetting> siteHook = DataModule.OnGetSiteSetting;
            // The setting found at the start is cached again in finally, so the test leaves things
            // as it found them.
            IServerSiteSetting original = DataModule.GetSiteSetting();
            TestSiteSetting cached = new TestSiteSetting { ConnectionString = "cached" };
            object sender = null;
            EventHandler handler = (s, e) => sender = s;
            DataModule.SiteSettingChanged += handler;
            try
            {
                // Caching a setting raises SiteSettingChanged with that setting as the sender, and
                // GetSiteSetting keeps returning it even after a provider is installed.
                DataModule.SetCachedSiteSetting(cached);
                Assert.Same(cached, sender);
                Assert.Same(cached, DataModule.GetSiteSetting());

                DataModule.OnGetSiteSetting = () => new TestSiteSetting { ConnectionString = "provider" };
                Assert.Same(cached, DataModule.GetSiteSetting());

                sender = null;
                // NotifySiteSettingChanged raises the event with the provider's setting as the
                // sender, not the cached one.
                DataModule.NotifySiteSettingChanged();
                Assert.Equal("provider", ((TestSiteSetting)sender).ConnectionString);
            }
            finally
            {
                // The handler is removed before the cache is restored, so restoring does not reach
                // it.
                DataModule.SiteSettingChanged -= handler;
                DataModule.SetCachedSiteSetting(original);
                DataModule.OnGetSiteSetting = siteHook;
            }
        }

        // Audit commits at once through its own session, whatever happens to the caller's pending changes.
        [Fact]
        public void AuditIsWrittenAtOnceIndependentOfPendingChanges()
        {
            string category = "cat-" + Guid.NewGuid().ToString("N");
            string title = "pending-" + Guid.NewGuid().ToString("N");
            // The payment type is never committed, and the session is disposed with it still
            // pending. Audit still writes its row, created by the admin, which the system session
            // below finds while the payment type is absent.
            using (ExpandSession session = db.Admin())
            {
                new PurchaseOrderPaymentType(session) { Title = title };
                session.Audit(category, "exported list");
            }

            using (ExpandSession session = db.System())
            {
                Audit audit = session.FindObject<Audit>(Audit.Fields.AuditEvent == category);
                Assert.Equal("exported list", audit.Comment);
                Assert.Equal(db.AdminId, audit.CreatedBy.ID);
                Assert.Null(session.FindObject<PurchaseOrderPaymentType>(PurchaseOrderPaymentType.Fields.Title == title));
            }
        }

        // In a nested unit the audit is saved into the parent (Save commits the nested unit) and reaches the database only with the parent's commit.
        [Fact]
        public void NestedAuditIsSavedOnlyWithTheParentUnit()
        {
            string lost = "lost-" + Guid.NewGuid().ToString("N");
            string kept = "kept-" + Guid.NewGuid().ToString("N");
            // The nested unit and then the outer session are disposed without any commit, so lost
            // never reaches the database.
            using (ExpandSession session = db.Admin())
            using (ExpandNestedSession nested = session.BeginNestedSession())
            {
                nested.Audit(lost, "dropped");
            }

            using (ExpandSession session = db.Admin())
            {
                using (ExpandNestedSession nested = session.BeginNestedSession())
                {
                    nested.Audit(kept, "committed");
                }

                // Until the parent commits, kept is invisible to another session.
                using (ExpandSession other = db.System())
                {
                    Assert.Null(other.FindObject<Audit>(Audit.Fields.AuditEvent == kept));
                }

                session.CommitChanges();
            }

            using (ExpandSession session = db.System())
            {
                Assert.Null(session.FindObject<Audit>(Audit.Fields.AuditEvent == lost));
                Audit audit = session.FindObject<Audit>(Audit.Fields.AuditEvent == kept);
                Assert.Equal("committed", audit.Comment);
                Assert.Equal(db.AdminId, audit.CreatedBy.ID);
            }
        }

        // Each committed change adds the changed members, with author and time, to the object's trail.
        [Fact]
        public void AuditTrailListsEachCommittedChange()
        {
            string title = "trail-" + Guid.NewGuid().ToString("N");
            int id;
            using (ExpandSession session = db.Admin())
            {
                // Two commits, one creating the row and one setting IsDefault, each add entries to
                // the trail, all by the admin and all within the last few minutes.
                PurchaseOrderPaymentType type = new PurchaseOrderPaymentType(session) { Title = title };
                session.CommitChanges();
                id = type.ID;
                type.IsDefault = true;
                session.CommitChanges();
            }

            using (ExpandSession session = db.System())
            {
                AuditItemCollection trail = session.GetObjectByKey<PurchaseOrderPaymentType>(id).GetAuditTrail();
                Assert.Contains(trail, i => i.PropertyName == "Title" && i.NewValue == title);
                Assert.Contains(trail, i => i.PropertyName == "IsDefault" && i.NewValue == "True");
                // GUID is excluded from auditing.
                Assert.DoesNotContain(trail, i => i.PropertyName == "GUID");
                Assert.All(trail, i => Assert.Equal("BMS Admin", i.CreatedBy));
                Assert.All(trail, i => Assert.True(DateTime.Now - i.CreatedOn < TimeSpan.FromMinutes(5)));
            }
        }

        // Auditing switched off, or changes saved in a nested unit only, leave no trail of their own.
        [Fact]
        public void AuditTrailSkipsUnauditedSaves()
        {
            using (ExpandSession session = db.Admin())
            {
                PurchaseOrderPaymentType quiet = new PurchaseOrderPaymentType(session) { Title = "quiet-" + Guid.NewGuid().ToString("N") };
                // quiet and audited are committed together, and only audited gets trail entries.
                quiet.Save(false, false, true);
                PurchaseOrderPaymentType audited = new PurchaseOrderPaymentType(session) { Title = "loud-" + Guid.NewGuid().ToString("N") };
                session.CommitChanges();
                Assert.Empty(quiet.GetAuditTrail());
                Assert.NotEmpty(audited.GetAuditTrail());

                using (ExpandNestedSession nested = session.BeginNestedSession())
                {
                    // The nested commit passes the change to the parent only; the trail gains
                    // IsInactive once the parent commits.
                    nested.GetObjectForThisSession(audited).IsInactive = true;
                    nested.CommitChanges();
                }

                Assert.DoesNotContain(audited.GetAuditTrail(), i => i.PropertyName == "IsInactive");
                session.CommitChanges();
                Assert.Contains(audited.GetAuditTrail(), i => i.PropertyName == "IsInactive" && i.NewValue == "True");
            }
        }

        // Monitor-export audits stored by the host come back per exported type; unreadable XML gives an empty item.
        [Fact]
        public void MonitorExportTrailReadsStoredExports()
        {
            // A unique filter string singles out this test's export among any others in the table.
            string filter = "[Title] = '" + Guid.NewGuid().ToString("N") + "'";
            AuditMonitorExportItem export = new AuditMonitorExportItem { ExportedBy = "BMS Admin", TableExported = "tblMonitor", RowsExported = 42, FilterUsed = filter, ExportType = "csv" };
            using (ExpandSession session = db.Admin())
            {
                // Two monitor-export rows, one of them with unreadable XML, plus another event
                // with the same XML, all linked to this class's name.
                new Audit(session) { AuditEvent = "monitor export", LinkTable = nameof(DatabaseTests), Value = export.GetXML() };
                new Audit(session) { AuditEvent = "monitor export", LinkTable = nameof(DatabaseTests), Value = "<not xml" };
                new Audit(session) { AuditEvent = "record change", LinkTable = nameof(DatabaseTests), Value = export.GetXML() };
                session.CommitChanges();
            }

            using (ExpandSession session = db.System())
            {
                BindingList<AuditMonitorExportItem> trail = BaseObject.GetAuditTrail(session, typeof(DatabaseTests));
                // Only the two monitor-export events are read, looked up by the type's name as
                // LinkTable, so the record change is skipped. The unreadable row becomes an item
                // with no filter and zero rows.
                Assert.Equal(2, trail.Count);
                AuditMonitorExportItem read = trail.Single(i => i.FilterUsed == filter);
                Assert.Equal(42, read.RowsExported);
                Assert.Equal("tblMonitor", read.TableExported);
                Assert.Equal("csv", read.ExportType);
                Assert.Contains(trail, i => i.FilterUsed == null && i.RowsExported == 0);
                // With a null type, the export is still among the items returned.
                Assert.Contains(BaseObject.GetAuditTrail(session, (Type)null), i => i.FilterUsed == filter);
            }
        }
    }
}
