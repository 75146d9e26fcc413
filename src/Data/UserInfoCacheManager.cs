/*
 * Keeps an in-memory cache, keyed by user id, of user info objects of type T, each built from a
 * User record by calling LoadUser, and refreshes entries in the background. GetUser loads a
 * missing entry on first request, UpdateUser reloads or inserts an entry, and RemoveUser drops it.
 * A 30-second timer gathers the ids of entries not updated for more than five minutes and reloads
 * them together on a worker task, stopping itself until that batch ends. When both locks are held,
 * the per-user lock object is taken first and the Cache dictionary's lock second.
 */
using System;
using System.Collections.Generic;
using Expand.Data.Objects;
using System.Linq;
using DevExpress.Xpo;
using Expand.Extensions;
using DevExpress.Data.Filtering;
using System.Threading.Tasks;

namespace Expand.Data
{
    /// <summary>
    /// Non-generic form that fixes the cached type to MainUserInfo, so callers need no type
    /// argument.
    /// </summary>
    public class UserInfoCacheManager : UserInfoCacheManager<MainUserInfo>
    {
        
        public UserInfoCacheManager(ThreadSafeDataLayer dataLayer) : base(dataLayer)
        {

        }
    }
    public class UserInfoCacheManager<T> : IDisposable
        where T : MainUserInfo, new()
    {

        /// <summary>
        /// Entries keyed by user id; every read or write of the dictionary happens under lock
        /// (Cache).
        /// </summary>
        private System.Collections.Generic.Dictionary<int, UserInfoCacheItem<T>> Cache;
        bool disposedValue;
        ThreadSafeDataLayer fDataLayer;
        /// <summary>
        /// One lock object per user id, created on first use and kept for the life of the manager,
        /// so the same id always maps to the same lock.
        /// </summary>
        Dictionary<int, object> Locks;
        System.Timers.Timer tmr;



        public UserInfoCacheManager(ThreadSafeDataLayer dataLayer)
        {


            fDataLayer = dataLayer;
            Cache = new Dictionary<int, UserInfoCacheItem<T>>();
            Locks = new Dictionary<int, object>();

            // Interval in milliseconds: the stale-entry scan runs every 30 seconds.
            tmr = new System.Timers.Timer(30000);
            tmr.Elapsed += tmr_Elapsed;
            tmr.Start();
        }



        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    tmr.Stop();
                    tmr.Elapsed -= tmr_Elapsed;
                    tmr.Dispose();
                    fDataLayer = null;
                    Cache.Clear();
                    Cache = null;
                    Locks.Clear();
                    Locks = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }

        /// <summary>
        /// Serialises loading per user id: two threads asking for the same uncached id both wait on
        /// one lock, and the second finds the entry already added, so the database is read once.
        /// </summary>
        public T GetUser(int userId)
        {
            lock (GetLock(userId))
            {
                if (!CacheContains(userId))
                {
                    using (UnitOfWork uow = new UnitOfWork(fDataLayer))
                    {
                        User user = null;
                        try
                        {
                            user = uow.GetObjectByKey<User>(userId);
                        }
                        catch (Exception ex)
                        {
                            // Database failures are wrapped so callers see one exception type for
                            // both a failed read and a missing user.
                            throw new InvalidOperationException("Error getting user from database",ex);
                        }

                        if (user == null)
                        {
                            throw new InvalidOperationException("UserInfoCacheManager, GetUser, Error, user not found");
                        }
                        else
                        {
                            var lInfo = new T();
                            lInfo.LoadUser(user);
                            // Taken while the per-user lock is still held, which keeps the same
                            // order as UpdateUser and RemoveUser.
                            lock (Cache)
                                Cache.Add(userId, new UserInfoCacheItem<T>(lInfo));
                        }
                    }
                }
            }

            // This read happens outside the per-user lock, so a concurrent RemoveUser can make it throw
            // KeyNotFoundException.
            lock (Cache)
                return Cache[userId].User;
        }

        public void UpdateUser(int userId)
        {
            using (UnitOfWork uow = new UnitOfWork(fDataLayer))
            {
                UpdateUser(uow, userId);
            }
        }


        /// <summary>
        /// Reads the User outside the locks, so the database call doesn't block other users' cache
        /// access, then inserts a new entry or reloads the existing one in place. Any exception is
        /// caught and dropped, so the call returns without a sign of failure.
        /// </summary>
        public void UpdateUser(UnitOfWork uow, int userId)
        {
            try
            {
                User user = null;
                user = uow.GetObjectByKey<User>(userId);

                lock (GetLock(userId))
                lock (Cache)
                {
                    if (!Cache.ContainsKey(userId))
                    {
                        var lInfo = new T();
                        lInfo.LoadUser(user);
                        Cache.Add(userId, new UserInfoCacheItem<T>(lInfo));
                    }
                    else
                    {
                        Cache[userId].User.LoadUser(user);
                        // Marks the entry fresh so the timer skips it for the next five minutes.
                        Cache[userId].LastUpdated = DateTime.Now;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void RemoveUser(int userId)
        {

            lock (GetLock(userId))
            lock (Cache)
            {
                if (Cache.ContainsKey(userId))
                {
                    Cache.Remove(userId);
                }
            }


        }


        /// <summary>
        /// Holds the Locks dictionary's lock only for the lookup or insert, not while the caller
        /// uses the returned object.
        /// </summary>
        private object GetLock(int userId)
        {

            lock (Locks)
            {
                if (!Locks.ContainsKey(userId))
                {
                    Locks.Add(userId, new object());
                }

                return Locks[userId];
            }

        }

        private bool CacheContains(int userId)
        {
            lock (Cache)
                return Cache.ContainsKey(userId);
        }

        /// <summary>
        /// Copies the entries under the lock, then filters outside it so the Cache lock isn't held
        /// during the scan.
        /// </summary>
        private void tmr_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {

            List<UserInfoCacheItem<T>> lItems;
            lock (Cache)
                lItems = Cache.Values.ToList();
            // An entry last updated 5.5 minutes ago gives TotalMinutes 5.5 > 5 and is refreshed;
            // one updated exactly 5 minutes ago isn't.
            var lUserIdsToBeUpdated = (from c in lItems
                                       where DateTime.Now.Subtract(c.LastUpdated).TotalMinutes > 5
                                       select c.User.ID).ToList();

            if (lUserIdsToBeUpdated.Count > 0)
            {
                // Stops the timer so no second batch starts while this one runs; UpdateUsers
                // starts it again when done.
                tmr.Stop();
                Task.Run(() => UpdateUsers(lUserIdsToBeUpdated));


            }






        }

        private void UpdateUsers(List<int> userIds)
        {
            try
            {
                using (UnitOfWork uow = new UnitOfWork(fDataLayer))
                {
                    // Loading the whole list in one query first means the per-user GetObjectByKey
                    // calls in the loop can use objects already loaded in this unit of work. The
                    // count itself is not used.
                    var lUsers = new XPCollection<User>(uow, User.Fields.ID.In(userIds.ConvertTo(i => new OperandValue(i)).ToArray())).Count;
                    foreach (var lUserId in userIds)
                    {
                        UpdateUser(uow, lUserId);
                    }
                }
            }
            catch (Exception)
            {
            }

            // Runs even when the batch threw, so the periodic scan always resumes.
            tmr.Start();
        }
    }


    /// <summary>
    /// Cache entry pairing the user info with the time it was last loaded; the constructor sets
    /// that time to now.
    /// </summary>
    public class UserInfoCacheItem<T> where T : MainUserInfo, new()
    {
        public UserInfoCacheItem(T user)
        {
            fUser = user;
            LastUpdated = DateTime.Now;
        }

        DateTime fLastUpdated;

        public DateTime LastUpdated
        {
            get { return fLastUpdated; }
            set { fLastUpdated = value; }
        }


        T fUser;

        /// <summary>
        /// Assigning User resets LastUpdated, as does UpdateUser when it reloads the entry in place.
        /// </summary>
        public T User
        {
            get { return fUser; }
            set { fUser = value;
                LastUpdated = DateTime.Now;
            }
        }
    }

}
