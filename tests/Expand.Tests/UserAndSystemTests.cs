/*
 * Drives the user, role, dealer, layout, session, setting and lookup business objects through
 * ExpandSessions on the one shared test database, and asserts the rules they keep when properties
 * are set and changes are saved. Most tests create objects in a system session, commit, then open
 * a fresh session to read back what was stored, so in-memory state cannot mask a missing save.
 * Names come from Unique because every test writes into the same file. Tests whose objects should
 * never be saved end with DropIdentityMap instead of a commit. Users the other objects point to
 * are made first through NewUser, which commits them and hands back only their stored id.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Security.Claims;
using DevExpress.Xpo;
using Expand.Data;
using Expand.Data.Objects;
using Expand.Security;
using Expand.Security.Authentication;
using Xunit;
using static Expand.Tests.TestDatabase;

namespace Expand.Tests
{
    /// <summary>
    /// Joining the "db" collection makes xUnit pass this class the same TestDatabase instance as
    /// every other class in that collection, so rows written here stay visible to later tests.
    /// </summary>
    [Collection("db")]
    public class UserAndSystemTests
    {
        /// <summary>
        /// Shared with the other test classes, so each test finds its own rows by the ids or unique
        /// names it created rather than by counts or fixed values.
        /// </summary>
        private readonly TestDatabase db;

        public UserAndSystemTests(TestDatabase db)
        {
            this.db = db;
        }

        /// <summary>
        /// The setup callback runs with the same session before the commit, so anything it creates
        /// or assigns is saved together with the user; the ID is read after the commit, when the
        /// stored key is known.
        /// </summary>
        private int NewUser(string name, Action<User, ExpandSession> setup = null)
        {
            using (ExpandSession session = db.System())
            {
                // Fullname keeps the bare name, so tests can compare display names such as "snap
                // Test" without the random suffix.
                User user = new User(session) { Username = Unique(name), Fullname = name + " Test" };
                setup?.Invoke(user, session);
                session.CommitChanges();
                return user.ID;
            }
        }

        // A new password is hashed with the user's GUID on save, the plain text is dropped,
        // and the user can sign in with it; a later change on a stored user replaces the hash.
        [Fact]
        public void PasswordIsHashedOnSaveAndSignsInAfterwards()
        {
            string username = Unique("pw").ToLower();
            int id;
            using (ExpandSession session = db.System())
            {
                // The plain password is set on a new object; the hashing is expected to happen
                // when the commit runs, checked just below.
                User user = new User(session) { Username = username, Password = "Harbour-Light-42" };
                session.CommitChanges();
                Assert.Null(user.Password);
                // The expected hash is rebuilt from the user's own GUID and the plain text, which
                // shows the stored hash is keyed to that user and not to the password alone.
                Assert.Equal(AuthenticationModule.HashPassword(user.GUID, "Harbour-Light-42"), user.PasswordHash);
                id = user.ID;
            }

            // A new session makes ValidateUserPassword work from the stored hash rather than the
            // object still held by the first session.
            using (ExpandSession session = db.System())
            {
                Assert.True(AuthenticationModule.ValidateUserPassword(session, username, "Harbour-Light-42"));
                User user = session.GetObjectByKey<User>(id);
                // The old change date is kept so the second save can be shown to move it; >= is
                // used because the clock may not tick between the two saves.
                DateTime before = user.LastPasswordChangedDate;
                user.Password = "Second-Harbour-43";
                session.CommitChanges();
                Assert.True(user.LastPasswordChangedDate >= before);
            }

            using (ExpandSession session = db.System())
            {
                Assert.True(AuthenticationModule.ValidateUserPassword(session, username, "Second-Harbour-43"));
                // The old password failing shows the hash was replaced, not kept alongside the new
                // one.
                Assert.False(AuthenticationModule.ValidateUserPassword(session, username, "Harbour-Light-42"));
            }
        }

        // Reset requests and tokens stamp their times and persist on a stored user;
        // Inactive withdraws login; the user name reads lower-case.
        [Fact]
        public void ResetRequestTokenInactiveAndUsernameRules()
        {
            // AllowLogin starts true so that setting Inactive below can be seen to turn it off.
            int id = NewUser("Mixed.Case", (u, s) => u.AllowLogin = true);
            Guid request = Guid.NewGuid();
            using (ExpandSession session = db.System())
            {
                User user = session.GetObjectByKey<User>(id);
                // StartsWith because Unique appends eight hex characters; the lower-case prefix
                // shows "Mixed.Case" is read back lowered.
                Assert.StartsWith("mixed.case", user.Username);
                user.PasswordResetRequest = request;
                user.TokenHash = "token-hash";
                // Inactive is set before the commit, and AllowLogin already reads false on the
                // next line, before anything is saved.
                user.Inactive = true;
                Assert.False(user.AllowLogin);
                session.CommitChanges();
            }

            using (ExpandSession session = db.System())
            {
                User user = session.GetObjectByKey<User>(id);
                Assert.Equal(request, user.PasswordResetRequest);
                // The five-minute window allows for a slow run; only that the request time was
                // stamped near now matters.
                Assert.True(DateTime.Now - user.PasswordResetRequestOn.Value < TimeSpan.FromMinutes(5));
                Assert.Equal("token-hash", user.TokenHash);
                Assert.True(DateTime.Now - user.TokenCreatedOn < TimeSpan.FromMinutes(5));
                Assert.False(user.AllowLogin);
                user.Inactive = false;
                // Clearing Inactive does not bring login back: AllowLogin stays false until set
                // again.
                Assert.False(user.AllowLogin);
                // Guid.Empty counts as no request, so the request time is cleared at once, before
                // the commit.
                user.PasswordResetRequest = Guid.Empty;
                Assert.Null(user.PasswordResetRequestOn);
                session.CommitChanges();
            }

            using (ExpandSession session = db.System())
            {
                Assert.Null(session.GetObjectByKey<User>(id).PasswordResetRequestOn);
            }
        }

        // Role ids follow the BaseRole chain and stop at a cycle; each permission of the role
        // itself becomes a claim.
        [Fact]
        public void RoleIdsFollowTheBaseRoleChainAndPermissionsBecomeClaims()
        {
            using (ExpandSession session = db.System())
            {
                UserRole top = new UserRole(session) { Title = Unique("top") };
                UserRole middle = new UserRole(session) { Title = Unique("middle"), BaseRole = top };
                UserRole leaf = new UserRole(session) { Title = Unique("leaf"), BaseRole = middle };
                // The permission sits on the leaf, while middle gets a different one; the single
                // claim asserted below shows only the role's own permissions become claims, not
                // those of its base roles.
                new UserRolePermission(session) { Role = leaf, Code = SecuritySystem.Structure.Sale.ApproveSales.CodeKey, Value = 7 };
                new UserRolePermission(session) { Role = middle, Code = "JobModify", Value = 1 };
                session.CommitChanges();

                // The called role comes first, then each BaseRole upward: leaf, middle, top.
                Assert.Equal(new[] { leaf.ID, middle.ID, top.ID }, leaf.GetRoleIds());
                // Closing the loop top to leaf makes a cycle; each role still appears once, in
                // walking order from the role called on: for middle that is middle, top, leaf, and
                // the walk stops before middle would repeat.
                top.BaseRole = leaf;
                Assert.Equal(new[] { leaf.ID, middle.ID, top.ID }, leaf.GetRoleIds());
                Assert.Equal(new[] { middle.ID, top.ID, leaf.ID }, middle.GetRoleIds());

                RoleInfo info = leaf.ToRoleInfo();
                Claim claim = Assert.Single(info.Claims);
                Assert.Equal(SecuritySystem.Structure.Sale.ApproveSales.ClaimType, claim.Type);
                // The permission value 7 becomes the claim's string value "7".
                Assert.Equal("7", claim.Value);
                Assert.Equal("http://www.w3.org/2001/XMLSchema#integer32", claim.ValueType);
                Assert.Equal("pririVel", claim.Issuer);
                // The cycle set at top.BaseRole was never committed; dropping the identity map
                // discards those cached objects before the session closes.
                session.DropIdentityMap();
            }
        }

        // The user snapshot carries the user's fields, dealer, whole role chain and everyone
        // below the user;
        // UpdateUser writes back changes, reports them, and refuses another user.
        [Fact]
        public void UserInfoSnapshotsAndUpdatesTheUser()
        {
            // Filled from inside the setup callback, since NewUser only returns the user's id.
            int roleId = 0;
            int baseRoleId = 0;
            int[] supervisedIds = null;
            int id = NewUser("snap", (u, s) =>
            {
                // Three extra users: the first two are supervised by the new user directly, the
                // third only through below[1], so the snapshot is expected to reach everyone under
                // the user at any depth.
                User[] below = Enumerable.Range(0, 3).Select(i => new User(s) { Username = Unique("below"), Fullname = "below Test" }).ToArray();
                u.Supervises.Add(below[0]);
                u.Supervises.Add(below[1]);
                below[1].Supervises.Add(below[2]);
                u.Phone = "02 5550 1234";
                u.Position = "Team lead";
                UserRole baseRole = new UserRole(s) { Title = Unique("base") };
                u.Role = new UserRole(s) { Title = Unique("role"), BaseRole = baseRole };
                u.Dealer = s.FindObject<Dealer>(Dealer.Fields.Code == "OFFICE");
                u.EmailAddress = "snap@example.test";
                u.IsSalesPerson = true;
                // Committed inside setup so the role and supervised users have stored ids to
                // capture; NewUser commits again afterwards.
                s.CommitChanges();
                roleId = u.Role.ID;
                baseRoleId = baseRole.ID;
                supervisedIds = below.Select(b => b.ID).ToArray();
            });
            int otherId = NewUser("other");

            using (ExpandSession session = db.System())
            {
                User user = session.GetObjectByKey<User>(id);
                UserInfo info = user.ToUserInfo();
                Assert.Equal(id, info.ID);
                Assert.Equal(user.Username, info.Username);
                // Fullname followed by the dealer code in brackets: "snap Test" and "OFFICE" give
                // "snap Test [OFFICE]".
                Assert.Equal("snap Test [OFFICE]", info.DisplayName);
                Assert.Equal("snap@example.test", info.EmailAddress);
                Assert.True(info.IsSalesPerson);
                Assert.Equal(user.Dealer.ID, info.Dealer.ID);
                // Roles is keyed by role id and holds both the user's role and its base role; keys
                // are sorted because their order is not asserted.
                Assert.Equal(new[] { baseRoleId, roleId }, info.Roles.Keys.OrderBy(k => k).ToArray());
                Assert.Equal(supervisedIds, info.Supervises.Select(s => s.ID).OrderBy(k => k).ToArray());
                Assert.Equal("02 5550 1234", info.Phone);
                Assert.Equal("Team lead", info.Position);

                // With nothing changed UpdateUser reports false; after the two edits it reports
                // true and writes them onto the user.
                Assert.False(info.UpdateUser(user));
                info.EmailAddress = "renamed@example.test";
                info.IsSalesPerson = false;
                Assert.True(info.UpdateUser(user));
                Assert.Equal("renamed@example.test", user.EmailAddress);
                Assert.False(user.IsSalesPerson);
                // A snapshot only updates the user it was taken from; another user's object makes
                // it throw.
                Assert.Throws<InvalidOperationException>(() => info.UpdateUser(session.GetObjectByKey<User>(otherId)));

                // ToMainUserInfo takes the setting snapshot as well; Assert.Same then shows
                // ToUserInfo on the user returns that very object afterwards.
                MainUserInfo main = user.ToMainUserInfo(session.GetSetting().ToSettingInfo());
                Assert.Equal("snap Test", main.Fullname);
                Assert.Same(main, user.ToUserInfo());
            }
        }

        // Taking a role fills the dealer's empty primary slot, never displaces another holder,
        // and giving the role up clears the slot only for its holder.
        [Fact]
        public void PrimaryPositionsFollowTheUsersRoles()
        {
            using (ExpandSession session = db.System())
            {
                // Nothing here is committed until the end, so each primary slot is filled or
                // cleared as soon as a flag or dealer is set.
                Dealer dealer = new Dealer(session) { Code = Unique("PP"), TradingName = "Primary dealer" };
                User first = new User(session) { Username = Unique("first"), Dealer = dealer };
                User second = new User(session) { Username = Unique("second"), Dealer = dealer };
                // Order matters: first takes the accounts officer role before second, so second's
                // later flag finds the slot held and leaves it.
                first.IsAccountsOfficer = true;
                first.IsDealerPrincipal = true;
                second.IsAccountsOfficer = true;
                second.IsSalesCoordinator = true;
                Assert.Same(first, dealer.PrimaryAccountsOfficer);
                Assert.Same(first, dealer.PrimaryDealerPrincipal);
                Assert.Same(second, dealer.PrimarySalesCoordinator);

                // Giving up a role the user does not hold the slot for leaves the holder in place.
                second.IsAccountsOfficer = false;
                Assert.Same(first, dealer.PrimaryAccountsOfficer);
                first.IsAccountsOfficer = false;
                Assert.Null(dealer.PrimaryAccountsOfficer);
                // Leaving the dealer clears the principal slot that first held, without touching
                // the IsDealerPrincipal flag.
                first.Dealer = null;
                Assert.Null(dealer.PrimaryDealerPrincipal);
                session.CommitChanges();
                Assert.True(first.IsPrimaryDealerPrincipal == false);
            }
        }

        // A layout is writable by its owner and by shares with CanWrite for the user, the
        // user's dealer or one of the user's dealer groups.
        [Fact]
        public void UICustomisationCanWriteFollowsOwnerAndShares()
        {
            // Created and committed in their own sessions so they have stored ids before the
            // layout and its shares point at them.
            int ownerId = NewUser("layoutowner");
            int sharedUser = NewUser("shareduser");
            int readOnlyUser = NewUser("readonlyuser");
            int dealerUser = 0;
            int groupUser = 0;
            int layoutId;
            using (ExpandSession session = db.System())
            {
                Dealer dealer = new Dealer(session) { Code = Unique("UI"), TradingName = "Layout dealer" };
                Dealer grouped = new Dealer(session) { Code = Unique("UG"), TradingName = "Grouped dealer" };
                DealerGroup group = new DealerGroup(session) { Name = Unique("group") };
                // The layout dealer belongs to a group that has no share, so the dealer user can
                // reach write access only through the share naming its dealer.
                new DealerGroupMembership(session) { Dealer = dealer, DealerGroup = new DealerGroup(session) { Name = Unique("unshared") } };
                session.CommitChanges();
                // The membership's own id must differ from the group's id.
                DealerGroupMembership membership = new DealerGroupMembership(session) { Dealer = grouped, DealerGroup = group };
                session.CommitChanges();
                if (membership.ID == group.ID)
                {
                    // The clashing membership is deleted and a fresh one added, which is saved
                    // with the layout at the next commit.
                    membership.Delete(false);
                    new DealerGroupMembership(session) { Dealer = grouped, DealerGroup = group };
                }

                User du = new User(session) { Username = Unique("dealeruser"), Dealer = dealer };
                User gu = new User(session) { Username = Unique("groupuser"), Dealer = grouped };
                UICustomisation layout = new UICustomisation(session) { Title = Unique("layout"), Key = "grid" };
                layout.Owner = session.GetObjectByKey<User>(ownerId);
                layout.SharedWith.Add(new UICustomisationShare(session) { User = session.GetObjectByKey<User>(sharedUser), CanWrite = true });
                layout.SharedWith.Add(new UICustomisationShare(session) { User = session.GetObjectByKey<User>(readOnlyUser), CanWrite = false });
                // One share per route: a user share with write, a user share without, a dealer
                // share and a dealer-group share.
                layout.SharedWith.Add(new UICustomisationShare(session) { Dealer = dealer, CanWrite = true });
                layout.SharedWith.Add(new UICustomisationShare(session) { DealerGroup = group, CanWrite = true });
                session.CommitChanges();
                dealerUser = du.ID;
                groupUser = gu.ID;
                layoutId = layout.ID;
            }

            // Clearing the user cache lets the per-user sessions below see the users, dealers and
            // groups just committed.
            SecuritySystem.ClearUserCache();
            // Each check opens a session as that user, so CanWrite runs under the same user it is
            // asked about.
            Func<int, bool> canWrite = userId =>
            {
                using (ExpandSession session = db.Db.GetSession(userId))
                {
                    return session.GetObjectByKey<UICustomisation>(layoutId).CanWrite(userId);
                }
            };
            Assert.True(canWrite(ownerId));
            Assert.True(canWrite(sharedUser));
            // A share without CanWrite gives no write access, even though it names the user.
            Assert.False(canWrite(readOnlyUser));
            Assert.True(canWrite(dealerUser));
            // The group user's dealer is a member of the shared group, so the group share reaches
            // it.
            Assert.True(canWrite(groupUser));
        }

        // Notification groups are selected by owner.
        [Fact]
        public void NotificationGroupCriteriaSelectsTheOwnersGroups()
        {
            int ownerId = NewUser("groupowner");
            int otherId = NewUser("groupother");
            using (ExpandSession session = db.System())
            {
                // One group per owner, so the criteria has one row to keep and one to leave out.
                new UserNotificationGroup(session) { Title = "mine", Owner = session.GetObjectByKey<User>(ownerId) };
                new UserNotificationGroup(session) { Title = "theirs", Owner = session.GetObjectByKey<User>(otherId) };
                session.CommitChanges();
                // The criteria is run as a query through XPCollection, so it must select by owner
                // in the database, not in memory.
                string[] titles = new XPCollection<UserNotificationGroup>(session, UserNotificationGroup.GetCriteria(session.GetObjectByKey<User>(ownerId))).Select(g => g.Title).ToArray();
                Assert.Equal(new[] { "mine" }, titles);
            }
        }

        // A forced daily or weekly run builds its sections from the user's settings; nothing
        // is sent, so no sent date is stamped. The report lists the user's notes since the last
        // report, HTML-encoded, under the selected heading only.
        [Fact]
        public void ActivityReportRunsFromTheUsersSettingsWithoutStamping()
        {
            int id = NewUser("report");
            // The note is created in a session for the new user, which makes it that user's
            // activity for the report.
            using (ExpandSession session = db.Db.GetSession(id))
            {
                new Note(session) { Notes = "Fish & chips" };
                session.CommitChanges();
            }
            using (ExpandSession session = db.System())
            {
                User user = session.GetObjectByKey<User>(id);
                // Forced runs, with and without explicit arguments; the asserts below show none of
                // them stamps a sent date.
                user.SendUserActivityReport(1);
                user.SendUserActivityReport(2);
                user.SendUserActivityReport(1, new UserActivityReportArgs { IncludeNotesCreated = true });
                Assert.Null(user.LastUserActivityDailyReportSentOn);
                Assert.Null(user.LastUserActivityWeeklyReportSentOn);
                string html = user.GetUserActivityReportHtml(new UserActivityReportArgs { IncludeNotesCreated = true });
                Assert.Contains("<h3>Notes Created</h3>", html);
                // The ampersand comes out as &amp;, so note text is HTML-encoded in the table
                // cell.
                Assert.Contains("<td>Fish &amp; chips</td>", html);
                // Only IncludeNotesCreated is set, so no Sales section appears.
                Assert.DoesNotContain("Sales", html);
                // Moving the last daily report time past the note's creation leaves the note out,
                // since only notes after the last report are listed.
                user.LastUserActivityDailyReportSentOn = DateTime.Now.AddMinutes(1);
                Assert.DoesNotContain("chips", user.GetUserActivityReportHtml(new UserActivityReportArgs { IncludeNotesCreated = true }));
            }
        }

        // A session's connection key joins hardware key and session id (each cut to its
        // column) and can be queried; a disconnect is stamped now, or at the last activity when
        // that is older than five minutes.
        [Fact]
        public void UserSessionConnectionKeyAndDisconnectStamp()
        {
            string hardware = Unique("hw");
            using (ExpandSession session = db.System())
            {
                // Key parts are split at "|": the session id is cut to ten characters,
                // "ABCDEFGHIJKL" becoming "ABCDEFGHIJ", and the third part "extra" is dropped.
                UserSession recent = new UserSession(session) { ConnectionKey = hardware + "|ABCDEFGHIJKL|extra", LastActivity = DateTime.Now.AddMinutes(-1) };
                Assert.Equal("ABCDEFGHIJ", recent.SessionId);
                Assert.Equal(hardware + "|ABCDEFGHIJ", recent.ConnectionKey);
                // A key with no separator leaves the hardware key as it was.
                recent.ConnectionKey = "no separator";
                Assert.Equal(hardware, recent.HardwareKey);
                session.CommitChanges();

                // Last activity one minute ago is within five minutes, so the disconnect is
                // stamped with the current time.
                recent.IsDisconnected = true;
                Assert.True(DateTime.Now - recent.DisconnectedOn.Value < TimeSpan.FromSeconds(30));
                // Two hours idle is older than five minutes, so the disconnect takes the last
                // activity time exactly.
                DateTime idleSince = DateTime.Now.AddHours(-2);
                UserSession idle = new UserSession(session) { HardwareKey = hardware + "-idle", SessionId = "s2", LastActivity = idleSince };
                idle.IsDisconnected = true;
                Assert.Equal(idleSince, idle.DisconnectedOn);
                session.CommitChanges();
            }

            using (ExpandSession session = db.System())
            {
                // Found by the joined key in a new session, so the key is queryable and stored as
                // rebuilt before the "no separator" assignment.
                UserSession found = session.FindObject<UserSession>(UserSession.Fields.ConnectionKey == hardware + "|ABCDEFGHIJ");
                Assert.NotNull(found);
                Assert.True(found.IsDisconnected);
                Assert.NotNull(found.DisconnectedOn);
            }
        }

        // Authorising hardware stamps the time; clearing the authoriser clears it.
        [Fact]
        public void UserHardwareAuthorisationStampsTheTime()
        {
            using (ExpandSession session = db.System())
            {
                UserHardware hardware = new UserHardware(session) { HardwareKey = Unique("hk") };
                // Setting an authoriser stamps AuthorisedOn; clearing it removes the stamp again.
                hardware.AuthorisedBy = session.GetCurrentUser();
                Assert.True(DateTime.Now - hardware.AuthorisedOn.Value < TimeSpan.FromSeconds(30));
                hardware.AuthorisedBy = null;
                Assert.Null(hardware.AuthorisedOn);
                // The hardware row is never saved; the identity map is dropped instead of
                // committing.
                session.DropIdentityMap();
            }
        }

        // A new setting takes its defaults, a stored 0 upload size reads as 5, and the
        // snapshot carries the values; an update of the stored setting keeps its RCTI report.
        [Fact]
        public void SettingDefaultsAndSnapshot()
        {
            using (ExpandSession session = db.System())
            {
                // A new, unsaved Setting shows the defaults: auto-authorise on, tax rate 0.1 and a
                // 5 MB upload limit.
                Setting setting = new Setting(session);
                Assert.True(setting.AutoAuthoriseClientHardware);
                Assert.Equal(0.1m, setting.CurrentTaxRate);
                Assert.Equal(5, setting.MaxFileSizeUploadMb);
                setting.MaxFileSizeUploadMb = 20;
                setting.ClientVersion = 712;
                setting.TBSPricingToolServer = "pricing-host";

                SettingInfo info = setting.ToSettingInfo();
                Assert.Equal(20, info.MaxFileSizeUploadMb);
                Assert.Equal(712, info.ClientVersion);
                Assert.Equal("pricing-host", info.TBSPricingToolServer);
                // TBSVendorID was never set, so the snapshot carries 0.
                Assert.Equal(0, info.TBSVendorID);
                Assert.True(info.AutoAuthoriseClientHardware);
                // The unsaved setting is dropped so GetSetting returns the stored one; two calls
                // giving the same ID shows they reach the same row.
                session.DropIdentityMap();
                Assert.Equal(session.GetSetting().ID, session.GetSetting().ToSettingInfo().ID);
            }
            using (ExpandSession session = db.System())
            {
                // The report is created and saved in the same commit as the setting that points to
                // it.
                session.GetSetting().DefaultRCTIReport = new ReportInfo(session) { Title = Unique("rcti") };
                session.CommitChanges();
            }
            using (ExpandSession session = db.System())
            {
                // A third session proves the report link was stored with the setting.
                Assert.NotNull(session.GetSetting().DefaultRCTIReport);
            }
        }

        // An e-mail queue row gets a Guid key, and marking a stored row processed persists.
        [Fact]
        public void EmailQueueRowHasAGuidKeyAndProcessedPersists()
        {
            Guid id;
            using (ExpandSession session = db.System())
            {
                // The Guid key is assigned when the object is built, before any commit.
                EmailMessageItem item = new EmailMessageItem(session) { EmailSize = 123 };
                Assert.NotEqual(Guid.Empty, item.ID);
                Assert.False(item.IsProcessed);
                session.CommitChanges();
                id = item.ID;
            }

            using (ExpandSession session = db.System())
            {
                EmailMessageItem item = session.GetObjectByKey<EmailMessageItem>(id);
                Assert.Equal(123, item.EmailSize);
                // SetProcessed sets the flag and the processed time, both read back from a new
                // session below.
                item.SetProcessed();
                Assert.True(item.IsProcessed);
                session.CommitChanges();
            }

            using (ExpandSession session = db.System())
            {
                EmailMessageItem item = session.GetObjectByKey<EmailMessageItem>(id);
                Assert.True(item.IsProcessed);
                Assert.True(DateTime.Now - item.ProcessedOn.Value < TimeSpan.FromMinutes(5));
            }
        }

        // A lead source's title change refreshes its children's DisplayName; parents can be
        // set by id.
        [Fact]
        public void LeadSourceTitleRefreshesChildDisplayNames()
        {
            using (ExpandSession session = db.System())
            {
                // The parent is committed first so ParentID can name its stored id.
                LeadSource parent = new LeadSource(session) { Title = Unique("web") };
                session.CommitChanges();
                LeadSource child = new LeadSource(session) { Title = "search" };
                // Setting the id resolves Parent to the same in-session object and adds the child
                // to the parent's Details.
                child.ParentID = parent.ID;
                Assert.Same(parent, child.Parent);
                Assert.Contains(child, parent.Details);
                string changed = null;
                ((INotifyPropertyChanged)child).PropertyChanged += (s, e) => changed = e.PropertyName;
                parent.Title = "online";
                Assert.Equal("DisplayName", changed);
                // DisplayName joins parent and child titles: "online" and "search" give "online -
                // search".
                Assert.Equal("online - search", child.DisplayName);
                session.CommitChanges();
            }
        }

        // Deal split, skill entry and vendor product rules.
        [Fact]
        public void SmallLookupRules()
        {
            int splitId;
            using (ExpandSession session = db.System())
            {
                // Rep2Percent is the rest of 1: 1 - 0.7 = 0.3.
                SaleDealSplit split = new SaleDealSplit(session) { Title = Unique("70/30"), Rep1Percent = 0.7m };
                Assert.Equal(0.3m, split.Rep2Percent);
                session.CommitChanges();
                splitId = split.ID;

                UserSkill skill = new UserSkill(session) { Title = Unique("skill"), Description = "Forklift licence" };
                UserSkillEntry entry = new UserSkillEntry(session) { Skill = skill };
                Assert.Equal("Forklift licence", entry.Description);
                entry.Skill = null;
                // With no skill the description falls back to an empty string, not null.
                Assert.Equal("", entry.Description);

                string code = Unique("PC");
                VendorServiceProductDescriptor descriptor = new VendorServiceProductDescriptor(session) { ProductCode = code };
                // The descriptor is committed so the product can find it by code.
                session.CommitChanges();
                VendorServiceProduct product = new VendorServiceProduct(session) { Title = Unique("product") };
                product.AnnualRetailRevenue = 1200m;
                // Monthly is a twelfth of annual: 1200 / 12 = 100; setting monthly to 50 gives 50
                // × 12 = 600 annual.
                Assert.Equal(100m, product.MonthlyRetailRevenue);
                product.MonthlyRetailRevenue = 50m;
                Assert.Equal(600m, product.AnnualRetailRevenue);
                product.IsObsolete = true;
                Assert.True(DateTime.Now - product.ObsoleteOn.Value < TimeSpan.FromSeconds(30));
                // Setting ProductCode looks up the descriptor with that code.
                product.ProductCode = code;
                Assert.Same(descriptor, product.Descriptor);
                // The product and skill rows are dropped unsaved; the split was already committed.
                session.DropIdentityMap();
            }

            using (ExpandSession session = db.System())
            {
                // Read in a new session, the split still gives 0.3, so the derived share holds
                // after a reload.
                Assert.Equal(0.3m, session.GetObjectByKey<SaleDealSplit>(splitId).Rep2Percent);
            }
        }
    }
}
