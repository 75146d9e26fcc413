/*
 * Exercises the session layer against the shared test database. Each test first commits its rows
 * through a system session, using names that are unique to this run. It then opens sessions for a
 * chosen user (by id, admin or system) and asserts what those sessions return: their queries,
 * defaults, settings, user info, nested units and commits. Tests share only the database fixture
 * and keep apart through GUID-made names rather than cleanup. The nested-session tests depend on
 * call order, because a nested change reaches its parent only after the nested commit and reaches
 * the database only after the parent's commit.
 */
using System;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Data;
using Expand.Data.Objects;
using Expand.Security;
using Xunit;

namespace Expand.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time and hands each instance the
    /// collection's TestDatabase through the constructor.
    /// </summary>
    [Collection("db")]
    public class SessionTests
    {
        /// <summary>
        /// Fixture that supplies session factories (System, Admin, Db.GetSession) and raw SQL
        /// access; it is shared by every test in the collection.
        /// </summary>
        private readonly TestDatabase db;

        public SessionTests(TestDatabase db)
        {
            this.db = db;
        }

        /// <summary>
        /// Commits a new user through a system session and returns its key, so a test can then open
        /// a session as that user. The "N" format gives 32 hex digits with no hyphens, so the name
        /// looks like "self-" followed by those digits and does not clash across runs.
        /// </summary>
        private int CreatePlainUser(string prefix)
        {
            using (ExpandSession session = db.System())
            {
                string name = prefix + "-" + Guid.NewGuid().ToString("N");
                User user = new User(session) { Username = name, Fullname = name };
                session.CommitChanges();
                // The key is read after CommitChanges, so the caller gets the id of a stored row.
                return user.ID;
            }
        }

        /// <summary>
        /// Seeds one payment type with the given flags and returns its key. The title is stored as
        /// passed, so callers make it unique themselves.
        /// </summary>
        private int CreatePaymentType(string title, bool inactive = false, bool archived = false)
        {
            using (ExpandSession session = db.System())
            {
                PurchaseOrderPaymentType type = new PurchaseOrderPaymentType(session) { Title = title, IsInactive = inactive, IsRecordArchived = archived };
                session.CommitChanges();
                return type.ID;
            }
        }

        // User, system, string-id and nested sessions all carry the right user.
        [Fact]
        public void SessionsCarryTheirUser()
        {
            // The admin session is opened through the string overload with the numeric id as text;
            // the next test shows that a non-numeric string is refused.
            using (ExpandSession system = db.System())
            using (ExpandSession admin = db.Db.GetSession(db.AdminId.ToString()))
            {
                Assert.Equal(ExpandSession.BmsSystemUsername, system.GetCurrentUser().Username);
                Assert.Equal(db.AdminId, admin.UserId);
                Assert.Equal("admin", admin.GetCurrentUser().Username);

                // Nesting twice and then calling CreateSession from the innermost level checks
                // that the user id carries through every level, and that CreateSession gives a
                // plain ExpandSession rather than another nested one.
                using (ExpandNestedSession nested = admin.BeginNestedSession())
                using (ExpandNestedSession inner = nested.BeginNestedSession())
                using (IExpandSession fresh = inner.CreateSession())
                {
                    Assert.Equal(db.AdminId, nested.UserId);
                    Assert.Equal(db.AdminId, inner.UserId);
                    Assert.IsType<ExpandSession>(fresh);
                    Assert.Equal(db.AdminId, fresh.UserId);
                }

                // The static DataModule path must give the same user as the fixture's session
                // factory.
                using (ExpandSession viaModule = DataModule.CreateSession(db.AdminId))
                {
                    Assert.Equal(db.AdminId, viaModule.UserId);
                }
            }
        }

        // A user id that is not an integer is refused, and id 0 fails on the first secured query.
        [Fact]
        public void BadUserIdsAreRefused()
        {
            // "admin" is a username, not an id, so the string overload must refuse it instead of
            // looking it up.
            Assert.Throws<InvalidOperationException>(() => db.Db.GetSession("admin"));
            // Opening a session with id 0 does not fail; the failure only comes on the first
            // secured query.
            using (ExpandSession session = db.Db.GetSession(0))
            {
                // ToList forces the Dealer query to run, which is where the missing-user check is
                // hit.
                InvalidOperationException ex = Assert.Throws<InvalidOperationException>(() => session.Query<Dealer>().ToList());
                Assert.Contains("No current user set", ex.Message);
            }
        }

        // Queries carry the user's row security; super users and SystemView see past it.
        [Fact]
        public void QueriesApplyTheUsersRowSecurity()
        {
            int self = CreatePlainUser("self");
            int other = CreatePlainUser("other");
            // Both ids go in one IN criterion, so every query form gets the same question; without
            // row security each form would return 2.
            CriteriaOperator both = new InOperator(new OperandProperty("ID"), new OperandValue(self), new OperandValue(other));
            using (ExpandSession session = db.Db.GetSession(self))
            {
                // The LINQ path is filtered too: a plain user sees only its own row, not the other
                // user's.
                Assert.Equal(new[] { self }, session.Query<User>().Where(u => u.ID == self || u.ID == other).Select(u => u.ID).ToArray());
                Assert.Equal(1, session.GetCollection<User>(both).Count);
                Assert.Equal(1, session.GetCollection(typeof(User), both).Count);
                Assert.Equal(1, session.GetView<User>(both).Count);
                Assert.Equal(1, session.GetObjectCount<User>(both));
                // SystemView lifts the row security, so the SystemView forms here return both
                // users (2), while the forms above return only 1.
                Assert.Equal(2, session.GetView<User>(both, SystemView: true).Count);
                Assert.Equal(2, session.GetCollection(typeof(User), both, SystemView: true).Count);
                Assert.Equal(2, session.GetCollection<User>(both, SystemView: true).Count);
                // FindObject and GetObjectByKey apply no security.
                Assert.NotNull(session.GetObjectByKey<User>(other));
            }

            // The admin session sees past row security, and so does the system session, so both
            // count 2.
            using (ExpandSession admin = db.Admin())
            using (ExpandSession system = db.System())
            {
                Assert.Equal(2, admin.GetObjectCount<User>(both));
                Assert.Equal(2, system.GetObjectCount<User>(both));
                // The system account never lists itself.
                Assert.Equal(0, system.GetObjectCount<User>(User.Fields.Username == ExpandSession.BmsSystemUsername));
            }
        }

        // Inactive and archived rows stay hidden unless their flag is passed, in every query form.
        [Fact]
        public void InactiveAndArchivedRowsNeedTheirFlags()
        {
            // A fresh prefix keeps other runs' payment types out, so each count below is exact:
            // one active, one inactive and one archived row.
            string prefix = "flags-" + Guid.NewGuid().ToString("N");
            CreatePaymentType(prefix + "-active");
            CreatePaymentType(prefix + "-inactive", inactive: true);
            CreatePaymentType(prefix + "-archived", archived: true);
            // Criteria form of the same StartsWith filter that the LINQ lambdas use, so both paths
            // filter the same rows.
            CriteriaOperator mine = new FunctionOperator(FunctionOperatorType.StartsWith, new OperandProperty("Title"), new OperandValue(prefix));
            // A Count aggregate with no collection and no condition counts the matching rows of
            // the class that Evaluate is called for.
            AggregateOperand count = new AggregateOperand(null, null, Aggregate.Count);
            using (ExpandSession session = db.Admin())
            {
                Assert.Equal(1, session.Query<PurchaseOrderPaymentType>().Count(t => t.Title.StartsWith(prefix)));
                Assert.Equal(1, session.GetCollection<PurchaseOrderPaymentType>(mine).Count);
                // ShowInactive adds the inactive row, giving 1 + 1 = 2; ShowArchived on the next
                // line adds the archived row in the same way.
                Assert.Equal(2, session.GetCollection<PurchaseOrderPaymentType>(mine, ShowInactive: true).Count);
                Assert.Equal(2, session.GetCollection(typeof(PurchaseOrderPaymentType), mine, ShowArchived: true).Count);
                // With both positional flags true, all three rows show, whichever flag comes
                // first.
                Assert.Equal(3, session.GetView<PurchaseOrderPaymentType>(mine, true, true).Count);
                Assert.Equal(3, session.GetView<PurchaseOrderPaymentType>(mine, SystemView: true).Count);
                Assert.Equal(1, session.GetObjectCount<PurchaseOrderPaymentType>(mine));
                // Evaluate honours ShowArchived too, counting the active row and the archived row
                // as 2.
                Assert.Equal(2, Convert.ToInt32(session.Evaluate<PurchaseOrderPaymentType>(count, mine, ShowArchived: true)));

                // A nested session applies the same default filters and flags as its parent.
                using (ExpandNestedSession nested = session.BeginNestedSession())
                {
                    Assert.Equal(1, nested.Query<PurchaseOrderPaymentType>().Count(t => t.Title.StartsWith(prefix)));
                    Assert.Equal(2, nested.GetView<PurchaseOrderPaymentType>(mine, ShowArchived: true).Count);
                    Assert.Equal(2, Convert.ToInt32(nested.Evaluate<PurchaseOrderPaymentType>(count, mine, ShowArchived: true)));
                }
            }
        }

        // The default is the row with the default flag, found without security or inactive filter; a nested session gets its own copy.
        [Fact]
        public void GetDefaultFindsTheFlaggedRow()
        {
            // A plain user, so the lookup below must get past row security.
            int user = CreatePlainUser("default");
            int id;
            using (ExpandSession session = db.System())
            {
                // An unflagged row is stored next to the default, so the lookup has to choose by
                // IsDefault. The default row itself is Inactive, so the lookup must also skip the
                // inactive filter.
                new SalePaymentStatus(session) { Title = "plain-" + Guid.NewGuid().ToString("N") };
                SalePaymentStatus status = new SalePaymentStatus(session) { Title = "default-" + Guid.NewGuid().ToString("N"), IsDefault = true, Inactive = true };
                session.CommitChanges();
                id = status.ID;
            }

            using (ExpandSession session = db.Db.GetSession(user))
            {
                Assert.Equal(id, session.GetDefault<SalePaymentStatus>().ID);
                Assert.Equal(id, session.GetDefaultAsync<SalePaymentStatus>().Result.ID);
                // Setting has no row that the lookup finds as a default, so the result is null
                // rather than an exception.
                Assert.Null(session.GetDefault<Setting>());

                using (ExpandNestedSession nested = session.BeginNestedSession())
                {
                    // The default comes back as the nested session's own copy, not the parent's
                    // object.
                    SalePaymentStatus copy = nested.GetDefault<SalePaymentStatus>();
                    Assert.Same(nested, copy.Session);
                    Assert.Equal(id, copy.ID);
                    // The async overload that takes a Type returns the very instance the nested
                    // session already holds.
                    Assert.Same(copy, nested.GetDefaultAsync(typeof(SalePaymentStatus)).Result);
                }
            }
        }

        // The settings row and the current user come from the session, the user's row through security.
        [Fact]
        public void SettingAndCurrentUserComeFromTheSession()
        {
            int user = CreatePlainUser("current");
            int settingId;
            using (ExpandSession system = db.System())
            {
                // Takes the key of the first settings row; First throws if none exists.
                settingId = system.QuerySystem<Setting>().Select(s => s.ID).First();
                // The system account's user query is empty, which matches the system user being
                // hidden from listings.
                Assert.Empty(system.GetUserQuery());
            }

            using (ExpandSession session = db.Db.GetSession(user))
            {
                Assert.Equal(settingId, session.GetSetting().ID);
                Assert.Equal(user, session.GetCurrentUser().ID);
                Assert.Equal(new[] { user }, session.GetUserQuery().Select(u => u.ID).ToArray());
                // session.User is the cached UserSecurityInfo, which matches the loaded user row.
                Assert.Equal(user, session.User.Id);
                using (ExpandNestedSession nested = session.BeginNestedSession())
                {
                    Assert.Same(nested, nested.GetSetting().Session);
                    Assert.Equal(settingId, nested.GetSetting().ID);
                    Assert.Same(nested, nested.GetCurrentUser().Session);
                    // A nested session shares its parent's UserSecurityInfo instance rather than
                    // loading its own.
                    Assert.Same(session.User, nested.User);
                }
            }
        }

        // The session keeps its user snapshot; GetUserInfo(true) reloads it.
        [Fact]
        public void SessionUserInfoIsKeptUntilRefreshed()
        {
            int user = CreatePlainUser("renamed");
            using (ExpandSession session = db.Db.GetSession(user))
            {
                // Snapshot taken before the rename; the next test step checks that it is not
                // replaced on its own.
                UserSecurityInfo first = session.User;
                using (ExpandSession system = db.System())
                {
                    // The rename goes through a separate session, so the user's session is not
                    // told about it.
                    system.GetObjectByKey<User>(user).Fullname = "Renamed Person";
                    system.CommitChanges();
                }

                Assert.Same(first, session.User);
                Assert.NotEqual("Renamed Person", session.User.Fullname);
                // GetUserInfo(true) goes back to the database and sees the new name; the cached
                // snapshot does not.
                Assert.Equal("Renamed Person", session.GetUserInfo(true).Fullname);
            }
        }

        // An UPDATE writes only the members changed in the session, so a column changed behind its back survives.
        [Fact]
        public void UpdateWritesOnlyChangedColumns()
        {
            int id = CreatePaymentType("partial-" + Guid.NewGuid().ToString("N"));
            string raw = "raw-" + Guid.NewGuid().ToString("N");
            using (ExpandSession session = db.Admin())
            {
                PurchaseOrderPaymentType type = session.GetObjectByKey<PurchaseOrderPaymentType>(id);
                // Raw SQL changes Title after the object was loaded, so the object in memory still
                // holds the old title.
                db.Sql("UPDATE tblPurchaseOrderPaymentType SET Title = $p0 WHERE ID = $p1", raw, id);
                // Only IsInactive is changed in the session, so that is the member the UPDATE
                // should write.
                type.IsInactive = true;
                session.CommitChanges();
            }

            using (ExpandSession session = db.System())
            {
                PurchaseOrderPaymentType type = session.GetObjectByKey<PurchaseOrderPaymentType>(id);
                // The raw title survives, which shows the UPDATE left the Title column alone.
                Assert.Equal(raw, type.Title);
                Assert.True(type.IsInactive);
                // Saving also records the admin as the last modifier.
                Assert.Equal(db.AdminId, type.LastModifiedBy.ID);
            }
        }

        // A nested unit commits into its parent only, and the parent's commit writes the nested changes.
        [Fact]
        public void NestedUnitCommitsIntoItsParent()
        {
            int id = CreatePaymentType("nested-" + Guid.NewGuid().ToString("N"));
            string changed = "changed-" + Guid.NewGuid().ToString("N");
            string created = "created-" + Guid.NewGuid().ToString("N");
            string dropped = "dropped-" + Guid.NewGuid().ToString("N");
            using (ExpandSession session = db.Admin())
            {
                PurchaseOrderPaymentType type = session.GetObjectByKey<PurchaseOrderPaymentType>(id);
                // This nested unit is disposed without CommitChanges, so its edit is thrown away,
                // as the next assertion checks.
                using (ExpandNestedSession nested = session.BeginNestedSession())
                {
                    nested.GetObjectForThisSession(type).Title = dropped;
                }

                Assert.NotEqual(dropped, type.Title);
                using (ExpandNestedSession nested = session.BeginNestedSession())
                {
                    nested.GetObjectForThisSession(type).Title = changed;
                    new PurchaseOrderPaymentType(nested) { Title = created };
                    // The commit moves the edit and the new row into the parent session only.
                    nested.CommitChanges();
                }

                Assert.Equal(changed, type.Title);
                using (ExpandSession other = db.System())
                {
                    // The database still has neither change, as a separate system session shows.
                    Assert.NotEqual(changed, other.GetObjectByKey<PurchaseOrderPaymentType>(id).Title);
                    Assert.Null(other.FindObject<PurchaseOrderPaymentType>(PurchaseOrderPaymentType.Fields.Title == created));
                }

                // The parent's commit writes both the nested edit and the nested insert.
                session.CommitChanges();
            }

            using (ExpandSession session = db.System())
            {
                Assert.Equal(changed, session.GetObjectByKey<PurchaseOrderPaymentType>(id).Title);
                Assert.NotNull(session.FindObject<PurchaseOrderPaymentType>(PurchaseOrderPaymentType.Fields.Title == created));
            }
        }

        // GetObjectForThisSession keeps an own object, reloads another session's by key, and gives null for one not stored.
        [Fact]
        public void GetObjectForThisSessionMapsBetweenSessions()
        {
            int id = CreatePaymentType("mapped-" + Guid.NewGuid().ToString("N"));
            using (ExpandSession first = db.Admin())
            using (ExpandSession second = db.Admin())
            {
                PurchaseOrderPaymentType mine = first.GetObjectByKey<PurchaseOrderPaymentType>(id);
                // Passing a session's own object back to it returns the same instance.
                Assert.Same(mine, first.GetObjectForThisSession(mine));
                PurchaseOrderPaymentType theirs = second.GetObjectForThisSession(mine);
                Assert.Same(second, theirs.Session);
                Assert.Equal(id, theirs.ID);
                // A null object gives null.
                Assert.Null(second.GetObjectForThisSession<PurchaseOrderPaymentType>(null));
                // The object is new in the first session and never committed, so there is no
                // stored row to load by key and the result is null.
                Assert.Null(second.GetObjectForThisSession(new PurchaseOrderPaymentType(first) { Title = "unsaved" }));
                using (ExpandNestedSession nested = first.BeginNestedSession())
                {
                    // A nested session also gets its own copy, loaded by key from its parent.
                    PurchaseOrderPaymentType copy = nested.GetObjectForThisSession(mine);
                    Assert.Same(nested, copy.Session);
                    Assert.Equal(id, copy.ID);
                }
            }
        }
    }
}
