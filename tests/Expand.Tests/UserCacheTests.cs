/*
 * Tests UserInfoCacheManager, which keeps one MainUserInfo per user id, and the JSON-backed
 * UserSetting exposed by User and MainUserInfo. Also tests lease counting on SessionCachedObject.
 * Helper methods each open and commit their own system session, so the cache, which reads through
 * db.Db.DataLayer, sees only committed rows unless a UnitOfWork is passed to it. One test uses
 * reflection to age a private cache entry, which ties it to that field's name and type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Expand.Data;
using Expand.Data.Objects;
using Expand.Extensions;
using DevExpress.Xpo;
using Xunit;
using static Expand.Tests.TestDatabase;

namespace Expand.Tests
{
    [Collection("db")]
    public class UserCacheTests
    {
        /// <summary>
        /// Shared database fixture injected by the db collection.
        /// </summary>
        private readonly TestDatabase db;

        public UserCacheTests(TestDatabase db)
        {
            this.db = db;
        }

        private int CreateUser(string fullname)
        {
            using (ExpandSession session = db.System())
            {
                // The random username keeps repeated runs from colliding on Username.
                User user = new User(session) { Username = "uc." + Guid.NewGuid().ToString("N").Substring(0, 10), Fullname = fullname };
                // FindObject with null criteria takes any existing dealer, so the user has a
                // Dealer for the cache to load.
                user.Dealer = session.FindObject<Dealer>(null);
                session.CommitChanges();
                return user.ID;
            }
        }

        private void SetFullname(int userId, string fullname)
        {
            using (ExpandSession session = db.System())
            {
                session.GetObjectByKey<User>(userId).Fullname = fullname;
                session.CommitChanges();
            }
        }

        private string ReadSettingsData(int userId)
        {
            using (ExpandSession session = db.System())
            {
                // A new session is used each time, so the value returned is what has been
                // committed, not what some open object holds.
                return session.GetObjectByKey<User>(userId).SettingsData;
            }
        }

        // A reload starts afresh: dealers no longer managed, roles no longer held and band
        // assignments gone are dropped, and the entry counts as fresh again.
        [Fact]
        public void CacheKeepsAUserUntilUpdatedOrRemoved()
        {
            int userId = CreateUser("Cache First");
            int[] dealerIds;
            int managerId, bandId;
            using (ExpandSession session = db.System())
            {
                User user = session.GetObjectByKey<User>(userId);
                // Two managed dealers, a role with a base role, and a band assignment on the first
                // dealer give the reload below things to drop.
                Dealer[] dealers = { NewDealer(session, Unique("DLRA")), NewDealer(session, Unique("DLRB")) };
                user.DealersManaged.Add(dealers[0]);
                user.DealersManaged.Add(dealers[1]);
                user.Dealer = dealers[0];
                user.Role = new UserRole(session) { Title = Unique("Sales"), BaseRole = new UserRole(session) { Title = Unique("Staff") } };
                UserRole manager = new UserRole(session) { Title = Unique("Manager") };
                DealerBandTemplateAssignment band = new DealerBandTemplateAssignment(session) { Dealer = dealers[0], EffectiveFrom = new DateTime(2020, 1, 1) };
                session.CommitChanges();
                dealerIds = dealers.Select(d => d.ID).ToArray();
                managerId = manager.ID;
                bandId = band.ID;
            }
            using (UserInfoCacheManager cache = new UserInfoCacheManager(db.Db.DataLayer))
            {
                MainUserInfo first = cache.GetUser(userId);
                Assert.Equal("Cache First", first.Fullname);
                Assert.NotNull(first.Dealer);

                SetFullname(userId, "Cache Second");
                // The committed rename is not seen; GetUser keeps returning the same cached
                // instance.
                Assert.Same(first, cache.GetUser(userId));
                Assert.Equal("Cache First", cache.GetUser(userId).Fullname);
                using (ExpandSession session = db.System())
                {
                    User user = session.GetObjectByKey<User>(userId);
                    user.DealersManaged.Remove(session.GetObjectByKey<Dealer>(dealerIds[1]));
                    user.Role = session.GetObjectByKey<UserRole>(managerId);
                    session.CommitChanges();
                }
                // Reaches the private Cache dictionary declared on the generic base type; renaming
                // that field or changing its type breaks this lookup.
                UserInfoCacheItem<MainUserInfo> entry = ((Dictionary<int, UserInfoCacheItem<MainUserInfo>>)typeof(UserInfoCacheManager<MainUserInfo>)
                    .GetField("Cache", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cache))[userId];
                // Backdating the entry by an hour lets the check after the reload prove that
                // LastUpdated was refreshed.
                entry.LastUpdated = DateTime.Now.AddHours(-1);

                // UpdateUser reloads the cached entry in place.
                cache.UpdateUser(userId);
                Assert.Same(first, cache.GetUser(userId));
                // The same instance now carries the new name, only the dealer still managed, and
                // only the manager role; the staff base role is gone too.
                Assert.Equal("Cache Second", first.Fullname);
                Assert.Equal(new[] { dealerIds[0] }, first.DealersManaged.Keys);
                Assert.Equal(new[] { managerId }, first.Roles.Keys);
                Assert.True(entry.LastUpdated > DateTime.Now.AddMinutes(-1));
                using (UnitOfWork uow = new UnitOfWork(db.Db.DataLayer))
                {
                    // With a UnitOfWork the reload reads through that unit, so its uncommitted
                    // change to the band's Dealer is seen on the second call.
                    cache.UpdateUser(uow, userId);
                    Assert.Single(first.Dealer.BandAssignments);
                    uow.GetObjectByKey<DealerBandTemplateAssignment>(bandId).Dealer = null;
                    cache.UpdateUser(uow, userId);
                    Assert.Empty(first.Dealer.BandAssignments);
                }

                SetFullname(userId, "Cache Third");
                cache.RemoveUser(userId);
                MainUserInfo reloaded = cache.GetUser(userId);
                // After RemoveUser the next GetUser builds a new instance from the latest
                // committed row.
                Assert.NotSame(first, reloaded);
                Assert.Equal("Cache Third", reloaded.Fullname);
            }
        }

        [Fact]
        public void CacheThrowsForAnUnknownUserOnGetButNotOnUpdate()
        {
            using (UserInfoCacheManager cache = new UserInfoCacheManager(db.Db.DataLayer))
            {
                // int.MaxValue - 7 is used as an id no user has.
                InvalidOperationException error = Assert.Throws<InvalidOperationException>(() => cache.GetUser(int.MaxValue - 7));
                Assert.Contains("user not found", error.Message);
                // UpdateUser and RemoveUser return quietly for the unknown id and cache nothing,
                // so GetUser still throws afterwards.
                cache.UpdateUser(int.MaxValue - 7);
                cache.RemoveUser(int.MaxValue - 7);
                Assert.Throws<InvalidOperationException>(() => cache.GetUser(int.MaxValue - 7));

                // UpdateUser adds a user that is not cached yet.
                int userId = CreateUser("Cache Added");
                cache.UpdateUser(userId);
                Assert.Equal("Cache Added", cache.GetUser(userId).Fullname);
            }
        }

        [Fact]
        public void SettingsChangedThroughAUserAreSavedWithIt()
        {
            int userId = CreateUser("Settings User");
            List<string> changed = new List<string>();
            int settingChangedCalls = 0;
            using (ExpandSession session = db.System())
            {
                User user = session.GetObjectByKey<User>(userId);
                user.Settings.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
                user.Settings.OnSettingChanged = s => settingChangedCalls++;
                user.Settings.ShowHeader = true;
                // Setting the same value again raises no change, so ShowHeader appears once in the
                // list checked below.
                user.Settings.ShowHeader = true;
                user.Settings.ShowNoteDiscussionView = true;
                user.Settings.UserActivityReportSettings.SalesSoldReport = UserActivityReportSetting.ReportFrequencyEnum.Weekly;
                user.Settings.UserActivityReportSettings.NotesCreatedReport = UserActivityReportSetting.ReportFrequencyEnum.Both;
                user.Settings.Save();
                session.CommitChanges();
            }
            // An unchanged value raises nothing; a child change goes through the same handling.
            Assert.Equal(new[] { "ShowHeader", "ShowNoteDiscussionView", "SalesSoldReport", "NotesCreatedReport" }, changed);
            // OnSettingChanged runs once for each of the four real changes, child report settings
            // included.
            Assert.Equal(4, settingChangedCalls);

            using (ExpandSession session = db.System())
            {
                User user = session.GetObjectByKey<User>(userId);
                UserSetting settings = user.Settings;
                Assert.True(settings.ShowHeader);
                // Values never set keep their defaults: false for flags and None for report
                // frequencies.
                Assert.False(settings.ShowThumbnails);
                Assert.True(settings.ShowNoteDiscussionView);
                Assert.Equal(UserActivityReportSetting.ReportFrequencyEnum.Weekly, settings.UserActivityReportSettings.SalesSoldReport);
                Assert.Equal(UserActivityReportSetting.ReportFrequencyEnum.Both, settings.UserActivityReportSettings.NotesCreatedReport);
                Assert.Equal(UserActivityReportSetting.ReportFrequencyEnum.None, settings.UserActivityReportSettings.SalesWatchedReport);

                // Settings loaded from stored data signal and save a child change too.
                settings.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
                settings.UserActivityReportSettings.SalesWatchedReport = UserActivityReportSetting.ReportFrequencyEnum.Daily;
                Assert.Equal("SalesWatchedReport", changed.Last());
                // Without calling Save, user.SettingsData already holds the child change, as
                // decoding it shows.
                Assert.Equal(UserActivityReportSetting.ReportFrequencyEnum.Daily, UserSetting.FromJson(null, user.SettingsData).UserActivityReportSettings.SalesWatchedReport);
            }

            // Reading the stored settings writes nothing back to the user.
            using (ExpandSession session = db.System())
            {
                User user = session.GetObjectByKey<User>(userId);
                user.SettingsData = "{\"ShowHeader\":true}";
                Assert.True(user.Settings.ShowHeader);
                // Reading Settings from the assigned JSON leaves SettingsData exactly as it was
                // written, not re-serialized.
                Assert.Equal("{\"ShowHeader\":true}", user.SettingsData);
            }
        }

        [Fact]
        public void SettingsOfAUserInfoTrackItsJsonAndSaveByUserId()
        {
            int userId = CreateUser("Settings Info");
            using (UserInfoCacheManager cache = new UserInfoCacheManager(db.Db.DataLayer))
            {
                MainUserInfo info = cache.GetUser(userId);
                info.UserSettings.ShowThumbnails = true;
                info.UserSettings.UserActivityReportSettings.SalesCreatedReport = UserActivityReportSetting.ReportFrequencyEnum.Daily;
                // The info's UserSettingsData is updated in memory as soon as a setting changes.
                Assert.True(UserSetting.FromJson(info, info.UserSettingsData).ShowThumbnails);
                // Not written until Save.
                Assert.Null(ReadSettingsData(userId));
                // Save writes the settings to the user's row by id, with no session opened in this
                // test.
                info.UserSettings.Save();
            }

            UserSetting stored = UserSetting.FromJson(null, ReadSettingsData(userId));
            Assert.True(stored.ShowThumbnails);
            Assert.Equal(UserActivityReportSetting.ReportFrequencyEnum.Daily, stored.UserActivityReportSettings.SalesCreatedReport);

            // Bad or empty JSON gives defaults rather than null.
            Assert.False(UserSetting.FromJson(null, "{not json").ShowThumbnails);
            Assert.False(UserSetting.FromJson(null, "").ShowHeader);
        }

        [Fact]
        public void SettingsOfAUserInfoLoadedWithDefaultJsonStillSave()
        {
            int userId = CreateUser("Settings Default");
            using (ExpandSession session = db.System())
            {
                User user = session.GetObjectByKey<User>(userId);
                // Storing serialized defaults makes the stored data non-null, unlike the null data
                // of a new user.
                user.SettingsData = new UserSetting().ToJson();
                session.CommitChanges();
            }
            using (UserInfoCacheManager cache = new UserInfoCacheManager(db.Db.DataLayer))
            {
                MainUserInfo info = cache.GetUser(userId);
                info.UserSettings.ShowHeader = true;
                Assert.True(UserSetting.FromJson(null, info.UserSettingsData).ShowHeader);
                info.UserSettings.Save();
            }
            Assert.True(UserSetting.FromJson(null, ReadSettingsData(userId)).ShowHeader);
        }

        private class DisposeProbe : IDisposable
        {
            /// <summary>
            /// Number of times Dispose has run; it shows whether the UnitOfWork disposed the probe
            /// passed to it.
            /// </summary>
            public int Count;

            public void Dispose()
            {
                Count++;
            }
        }

        [Fact]
        public void SessionCacheIsDisposedOnlyAfterTheLastLease()
        {
            DisposeProbe probe = new DisposeProbe();
            // The probe is passed as a disposable the UnitOfWork disposes along with itself, so
            // probe.Count reveals when the session is disposed.
            UnitOfWork session = new UnitOfWork(db.Db.DataLayer, probe);
            SessionCachedObject<UnitOfWork> cached = session.CreateSessionCacheObject<UnitOfWork>();
            CachedObjectLease<UnitOfWork> first = cached.ObtainLease();
            CachedObjectLease<UnitOfWork> second = cached.ObtainLease();
            Assert.Same(session, first.Item);
            Assert.Equal(2, cached.LeaseCount);

            // Disposing the cache while leases are outstanding only marks it; the session
            // survives.
            cached.Dispose();
            Assert.Equal(0, probe.Count);
            first.Dispose();
            // A second Dispose of the same lease does not lower the count again, so one lease
            // remains.
            first.Dispose();
            Assert.Equal(1, cached.LeaseCount);
            Assert.Equal(0, probe.Count);
            second.Dispose();
            Assert.Equal(0, cached.LeaseCount);
            // Releasing the last lease after the cache's Dispose is what finally disposes the
            // session.
            Assert.Equal(1, probe.Count);
        }

        [Fact]
        public void SessionCacheWithoutLeasesIsDisposedAtOnceAndLeasesAloneDisposeNothing()
        {
            DisposeProbe probe = new DisposeProbe();
            SessionCachedObject<UnitOfWork> cached = new UnitOfWork(db.Db.DataLayer, probe).CreateSessionCacheObject<UnitOfWork>();
            // A lease obtained and released before the cache is disposed disposes nothing.
            cached.ObtainLease().Dispose();
            Assert.Equal(0, probe.Count);
            // With no leases outstanding, Dispose on the cache disposes the session at once.
            cached.Dispose();
            Assert.Equal(1, probe.Count);
        }
    }
}
