/*
 * Central static hooks for the data layer. The host assigns delegates that create sessions, supply
 * the current user id and supply site settings, and the rest of the code calls through here.
 * Session and user-id lookups log a request entry and a completion entry tagged with the caller's
 * member, file and line. Site settings can be pushed in with SetCachedSiteSetting, which also
 * notifies SiteSettingChanged subscribers.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Expand.Data.Helpers;
using Expand.Core.Setting;
using Expand.Data.Objects;
using DevExpress.Data.Filtering;
using Expand.Extensions;
using Expand.Security;
using System.Reflection;

namespace Expand.Data
{
    public static class DataModule
    {
        static ReflectionDictionary fObjectsDict = null;

        public static ReflectionDictionary ObjectsDict
        {
            get
            {
                // Built lazily on first access by scanning the assembly that holds BaseObject for
                // persistent classes.
                if (fObjectsDict == null)
                {
                    fObjectsDict = new ReflectionDictionary();
                    fObjectsDict.GetDataStoreSchema(typeof(BaseObject).Assembly);
                }
                return fObjectsDict;
            }
        }


        public static Func<int, ExpandSession> OnCreateSession = null;

        public static Func<int> OnGetCurrentUserId = null;

        private static IServerSiteSetting cachedSiteSetting = null;


        public static Func<IServerSiteSetting> OnGetSiteSetting = null;

        public static event EventHandler SiteSettingChanged;

        public static void SetCachedSiteSetting(IServerSiteSetting siteSetting)
        {
            cachedSiteSetting = siteSetting;
            // Replaces the hook with one that reads the static field, so GetSiteSetting and later
            // notifications see the value last passed here.
            OnGetSiteSetting=()=> { return cachedSiteSetting; };
            
            NotifySiteSettingChanged();
        }


        public static void NotifySiteSettingChanged()
        {
            // The sender is whatever the site-setting hook returns at that moment. Because of the
            // null-conditional call, the hook is only invoked when there is at least one
            // subscriber.
            SiteSettingChanged?.Invoke(OnGetSiteSetting(), new EventArgs());
        }


        public static int GetCurrentUserId
        (
[CallerMemberName] string key = "NA",
[CallerFilePath] string caller = "NA",
[CallerLineNumber] int line = int.MinValue
)
        {
            // Returns -1 when no hook is set, which is the same value ExpandLoginIdentity uses for
            // the anonymous user.
            int result = -1;
            DateTime start = DateTime.Now;

            if (OnGetCurrentUserId != null)
            {
                ExpandModule.xInfo("GetCurrentUserId Requested", key, caller, line);
                result = OnGetCurrentUserId.Invoke();
                ExpandModule.xInfo("GetCurrentUserId Created", start, key, caller, line);
            }
            return result;
        }

        public static ExpandSession CreateSession
            (
[CallerMemberName] string key = "NA",
[CallerFilePath] string caller = "NA",
[CallerLineNumber] int line = int.MinValue
)


        {
            ExpandSession result = null;
            DateTime start = DateTime.Now;
            if (OnCreateSession != null)
            {
                ExpandModule.xInfo("UserSession Requested", key, caller, line);

                // The nested GetCurrentUserId call records this method, not the original caller,
                // as its caller information.
                result = OnCreateSession.Invoke(GetCurrentUserId());
                ExpandModule.xInfo("UserSession Created", start, key, caller, line); ;
            }
            return result;
        }


        public static ExpandSession CreateSession
            (
int UserId,
[CallerMemberName] string key = "NA",
[CallerFilePath] string caller = "NA",
[CallerLineNumber] int line = int.MinValue
)


        {
            ExpandSession result = null;
            DateTime start = DateTime.Now;
            if (OnCreateSession != null)
            {
                ExpandModule.xInfo("Session Requested", key, caller, line);

                result = OnCreateSession.Invoke(UserId);
                ExpandModule.xInfo("Session Created", start, key, caller, line); ;
            }
            return result;
            
           
        }

        public static IServerSiteSetting GetSiteSetting()
        {
            // The cached value takes precedence over the hook, and null results only when neither
            // is set.
            if (cachedSiteSetting != null)
                return cachedSiteSetting;

            if (OnGetSiteSetting != null)
                return OnGetSiteSetting.Invoke();

            return null;
        }
    }
}
