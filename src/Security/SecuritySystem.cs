/*
 * Answers permission questions for users and roles: numeric permission values per code key,
 * visibility checks on a few lookup record types, and query criteria that limit which records a
 * user may read. Per-user data (role ids and the like) comes from GetInfo, which keeps it in a
 * cache and rebuilds entries older than one minute. Role ids are expanded through each role's
 * BaseRole chain, so a user inherits the values stored on every ancestor role. GetCriteria joins
 * the active, archived, per-type provider and caller criteria with And. The per-type providers are
 * registered in the static constructor.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Attributes.Data;
using Expand.Data;
using Expand.Data.Objects;
using Expand.Extensions;
using Expand.Security;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
#pragma warning restore IDE0005 // Using directive is unnecessary.
using System.Linq;
using static Expand.Data.Objects.UserRoleObjectAccess;

namespace Expand.Security
{
    /// <summary>
    /// All state is static, so every caller in the process shares the caches and provider table.
    /// </summary>
    public class SecuritySystem
    {
        /// <summary>
        /// Runs once before first use, so CriteriaProviders is filled before any GetObjectCriteria
        /// lookup. Because RegisterProvider uses Dictionary.Add, two concrete providers reporting
        /// the same DataType make this constructor throw, and the type then fails to initialise.
        /// </summary>
        static SecuritySystem()
        {
            //Register all security object criteria providers in security assembly automatically
            foreach (System.Type type in typeof(SecuritySystem).Assembly.GetTypes().Where(Type => Type.IsSubclassOf(typeof(BaseObjectCriteriaProvider))).ToList())
            {
                //Only create instances of the objects that are not abstract.
                if (!type.IsAbstract)
                    RegisterProvider((BaseObjectCriteriaProvider)Activator.CreateInstance(type));
            }
        }

        /// <summary>
        /// Builds a claim type by appending the code to a fixed namespace URI; the code is not
        /// escaped or checked.
        /// </summary>
        public static String GetClaimType(String code)
        { 
            return "http://claims.example/claims/"+code;
        }

        /// <summary>
        /// Keys the provider by its own DataType. A second registration for the same type throws
        /// rather than replacing the first.
        /// </summary>
        public static void RegisterProvider(BaseObjectCriteriaProvider Provider)
        {
            SecuritySystem.CriteriaProviders.Add(Provider.DataType, Provider);
        }

        /// <summary>
        /// Created lazily on first access. This is a plain Dictionary, so registering while lookups
        /// run on other threads is not synchronised.
        /// </summary>
        public static Dictionary<Type, BaseObjectCriteriaProvider> CriteriaProviders
        {
            get
            {
                if (fCriteriaProviders == null)
                    fCriteriaProviders = new Dictionary<Type, BaseObjectCriteriaProvider>();
                return SecuritySystem.fCriteriaProviders;
            }
        }

        private static Dictionary<Type, BaseObjectCriteriaProvider> fCriteriaProviders;

        /// <summary>
        /// Maps a user id to its UserSecurityInfo. GetInfo refreshes an entry once it is over a
        /// minute old, and ClearUserCache empties the map.
        /// </summary>
        private static ConcurrentDictionary<int, UserSecurityInfo> UserCache = new ConcurrentDictionary<int, UserSecurityInfo>();

        /// <summary>
        /// Super-user flags cached per user id with no expiry in this class, so a later change to
        /// User.IsSuperUser is not seen until the process restarts.
        /// </summary>
        private static ConcurrentDictionary<int, bool> SuperUserList = new ConcurrentDictionary<int, bool>();

        /// <summary>
        /// Id of the user named "bms.system". Zero means it has not been looked up yet, or that the
        /// lookup found no such user.
        /// </summary>
        private static int _bmsSystemUserId = 0;

        /// <summary>
        /// Resolves the user through the cache and then does the same check as the overload below.
        /// </summary>
        public static Boolean HasAccess(int UserId, VisibilityEnum Visibility, Type dataType, params int[] Ids)
        {

            return SecuritySystem.HasAccess(SecuritySystem.GetInfo(UserId), Visibility, dataType, Ids);
        }

        /// <summary>
        /// Returns false only if some access row, for one of the user's roles and one of the given
        /// ids, has a visibility below the one asked for. When no rows match, All over an empty set
        /// gives true, so ids with no configured rows pass.
        /// </summary>
        public static Boolean HasAccess(UserSecurityInfo User, VisibilityEnum Visibility, Type dataType, params int[] Ids)
        {
            if (Ids.Length == 0)
                throw new InvalidOperationException("Security.HasAccess - No Ids parsed");
            if (dataType == null)
                throw new InvalidOperationException("Security.HasAccess - No DataType parsed");
            using (ExpandSession Session = DataModule.CreateSession(User.Id))
            {
                // Only rows linked to one of the user's roles (inherited roles included in
                // RoleIds) are considered.
                System.Linq.IQueryable<UserRoleObjectAccess> ObjectAccess = Session.QuerySystem<UserRoleObjectAccess>().Where(a => a.Role != null && User.RoleIds.Contains(a.Role.ID));
                // The type is matched by its simple Name, and only five lookup types are
                // supported. Each has its own reference column on UserRoleObjectAccess.
                switch (dataType.Name)
                {
                    case nameof(SaleCategory):
                        ObjectAccess = ObjectAccess.Where(a => a.SaleCategory != null && Ids.Contains(a.SaleCategory.ID));
                        break;
                    case nameof(SaleStatus):
                        ObjectAccess = ObjectAccess.Where(a => a.SaleStatus != null && Ids.Contains(a.SaleStatus.ID));
                        break;
                    case nameof(SaleEngagementType):
                        ObjectAccess = ObjectAccess.Where(a => a.SaleEngagementType != null && Ids.Contains(a.SaleEngagementType.ID));
                        break;
                    case nameof(JobStatus):
                        ObjectAccess = ObjectAccess.Where(a => a.JobStatus != null && Ids.Contains(a.JobStatus.ID));
                        break;
                    case nameof(JobCategory):
                        ObjectAccess = ObjectAccess.Where(a => a.JobCategory != null && Ids.Contains(a.JobCategory.ID));
                        break;
                    default:
                        throw new InvalidOperationException("Security.HasAccess - Invalid datatype of " + dataType.Name);
                }
                // Example: a row for id 7 at a visibility below the one asked for makes the whole
                // call false, even when another of the user's roles grants a higher visibility on
                // id 7.
                return ObjectAccess.All(a => (a.Visibility >= Visibility));
            }
        }

        public static Boolean HasAccess<ObjType>(UserSecurityInfo User, VisibilityEnum Visibility, params int[] Ids) where ObjType : Expand.Data.Objects.BaseObject
        {
            return HasAccess(User, Visibility, typeof(ObjType), Ids);
        }

        /// <summary>
        /// Lists the ids of one lookup type for which any of the user's roles has an access row at
        /// or above the given visibility. Unsupported types throw, as in HasAccess.
        /// </summary>
        public static IEnumerable<int> GetAccessIds(UserSecurityInfo User, VisibilityEnum Visibility, Type dataType)
        {
            using (ExpandSession Session = DataModule.CreateSession(User.Id))
            {
                // The visibility filter is applied here, before the per-type column is chosen, so
                // it holds in every case below.
                IQueryable<UserRoleObjectAccess> query = Session.QuerySystem<UserRoleObjectAccess>().Where(a => (a.Role != null && User.RoleIds.Contains(a.Role.ID)) && a.Visibility >= Visibility);
                IEnumerable<int> keys = Enumerable.Empty<int>();
                switch (dataType.Name)
                {
                    case nameof(SaleCategory):
                        keys = query.Where(a => a.SaleCategory != null).Select(a => a.SaleCategory.ID).ToArray();
                        break;
                    case nameof(SaleStatus):
                        keys = query.Where(a => a.SaleStatus != null).Select(a => a.SaleStatus.ID).ToArray();
                        break;
                    case nameof(SaleEngagementType):
                        keys = query.Where(a => a.SaleEngagementType != null).Select(a => a.SaleEngagementType.ID).ToArray();
                        break;
                    case nameof(JobStatus):
                        keys = query.Where(a => a.JobStatus != null).Select(a => a.JobStatus.ID).ToArray();
                        break;
                    case nameof(JobCategory):
                        keys = query.Where(a => a.JobCategory != null).Select(a => a.JobCategory.ID).ToArray();
                        break;
                    default:
                        throw new InvalidOperationException("Security.GetAccessIds - Invalid datatype of " + dataType.Name);
                }
                // ToArray above runs the query while the session is still open, so the returned
                // ids stay usable after it is disposed. Ids can repeat when several roles grant
                // the same record.
                return keys;
            }
        }

        public static IEnumerable<int> GetAccessIds<T>(UserSecurityInfo User, VisibilityEnum Visibility) where T : Expand.Data.Objects.BaseObject
        {
            return GetAccessIds(User, Visibility, typeof(T));
        }

        /// <summary>
        /// Stores one permission value for a role under a code key. It updates the existing row for
        /// that key and role, or creates one if there is none.
        /// </summary>
        public static void SetValue(String CodeKey, int RoleID, int Value)
        {
            using (ExpandSession Session = DataModule.CreateSession())
            {
                UserRolePermission RoleDefault = Session.QuerySystem<UserRolePermission>().Where(p => p.Code == CodeKey && p.Role != null && p.Role.ID == RoleID).FirstOrDefault();
                // A value of -1 is the "not set" marker, so an existing row is deleted instead of
                // being given -1.
                if ((Value == -1) && (RoleDefault != null))
                {
                    RoleDefault.Delete(true);
                    Session.CommitChanges();
                    return;
                }
                // New rows load the role by key in the same session so the reference belongs to
                // it.
                if (RoleDefault == null)
                {
                    RoleDefault = new UserRolePermission(Session);
                    RoleDefault.Code = CodeKey;
                    RoleDefault.Role = Session.GetObjectByKey<UserRole>(RoleID);
                }
                RoleDefault.Value = Value;
                Session.CommitChanges();
            }
        }


        /// <summary>
        /// The overall value is the highest stored value across the given roles, or -1 when none
        /// of them holds the key.
        /// </summary>
        public static PermissionResult GetPermissionValue(String Key, params int[] RoleIds)
        {
            List<PermissionResult.PermissionResultItem> values = new List<PermissionResult.PermissionResultItem>();

            using (ExpandSession Session = DataModule.CreateSession())
            {
                // The code match here is exact and case-sensitive, unlike GetRoleValue, which
                // lower-cases both sides. The query returns one item per stored row for the listed
                // roles.
                var res = Session.QuerySystem<UserRolePermission>().Where(p => p.Role != null && p.Code == Key && RoleIds.Contains(p.Role.ID)).Select(p => new { RoleID = p.Role.ID, Title = p.Role.Title, p.Value });
                foreach (var item in res)
                {
                    values.Add(new PermissionResult.PermissionResultItem(item.Title, item.Value, !RoleIds.Contains(item.RoleID)));
                }

                return new PermissionResult(values.Select(v => v.Value).DefaultIfEmpty(-1).Max(), values);
            }
        }

        /// <summary>
        /// Finds the user's single Role and expands it with its BaseRole ancestors. A user with no
        /// role maps to 0, which GetInheritedRoleIds skips, giving an empty array.
        /// </summary>
        public static int[] GetUserRoleIds(int UserId)
        {
            using (ExpandSession Session = DataModule.CreateSession(UserId))
            {
                var FirstRoleId = Session.QuerySystem<User>().Where(u => u.ID == UserId).Select(u => new { ID = u.Role == null ? 0 : u.Role.ID }).FirstOrDefault();
                return GetInheritedRoleIds(FirstRoleId.ID);
            }
        }

        /// <summary>
        /// For each id, walks up the BaseRole chain and adds each role not already listed. The
        /// result keeps first-seen order. Ids of 0, and ids with no matching role, add nothing.
        /// </summary>
        public static int[] GetInheritedRoleIds(params int[] roleIds)
        {
            using (ExpandSession Session = DataModule.CreateSession())
            {
                var roles = Session.QuerySystem<UserRole>().Select(r => new { r.ID, ParentID = (r.BaseRole == null) ? 0 : r.BaseRole.ID });
                var RolesList = new List<int>();
                foreach (int RoleId in roleIds)
                {
                    if (RoleId != 0)
                    {
                        var currentItem = roles.FirstOrDefault(r => r.ID == RoleId);
                        if (currentItem != null)
                        {
                            // Example: role 5 has base 3, and 3 has base 1. Asking for (5, 3)
                            // yields [5, 3, 1], because the second walk finds 3 and 1 already
                            // listed.
                            do
                            {
                                if (!RolesList.Contains(currentItem.ID))
                                    RolesList.Add(currentItem.ID);
                                if (currentItem != null && currentItem.ParentID != 0)
                                {
                                    currentItem = roles.FirstOrDefault(r => r.ID == currentItem.ParentID);
                                }
                                else
                                {
                                    currentItem = null;
                                }
                            } while (currentItem != null);
                        }
                    }
                }
                return RolesList.ToArray();
            }
        }

        /// <summary>
        /// Returns the cached info unless UpdateCache is true or the entry is over a minute old. In
        /// those cases a fresh UserSecurityInfo is built and stored over the old one.
        /// </summary>
        public static UserSecurityInfo GetInfo(int UserId, bool UpdateCache = false)
        {
            UserSecurityInfo Result = null;
            if (!UpdateCache)
                Result = UserCache.GetOrAdd(UserId, (userId) => { return UserSecurityInfo.Create(userId); });
            
            // With UpdateCache true, Result is still null here, so the entry is always rebuilt.
            if (Result == null || Result.RecordAge.TotalMinutes > 1)
                Result = UserCache.AddOrUpdate(UserId, (userId) => UserSecurityInfo.Create(userId),
                                                                (userId, current) => UserSecurityInfo.Create(userId));

            return Result;
        }

        /// <summary>
        /// Empties the cache so each user's next GetInfo builds fresh info. It does not clear
        /// SuperUserList or the system user id.
        /// </summary>
        public static void ClearUserCache()
        {
            UserCache.Clear();
        }

        /// <summary>
        /// Uses the cached role ids and includes values from default groups (RoleOnly is false).
        /// </summary>
        public static int GetUserValue(String Key, UserSecurityInfo User)
        {
            return SecuritySystem.GetRoleValue(Key, false, User.RoleIds);
        }

        public static int GetUserValue(string Key, int UserId)
        {
            return SecuritySystem.GetUserValue(Key, SecuritySystem.GetInfo(UserId));
        }

        public static int GetRoleValue(string Key, params int[] RoleIds)
        {
            return SecuritySystem.GetRoleValue(Key, false, RoleIds);
        }

        /// <summary>
        /// Reads the permission as a day count added to a fixed base date. Example: a stored value
        /// of 31 gives the base date plus 31 days.
        /// </summary>
        public static DateTime? GetRoleDateValue(String Key, Boolean RoleOnly, params int[] RoleIds)
        {
            int val = SecuritySystem.GetRoleValue(Key, RoleOnly, RoleIds);
            // Both -1 (nothing stored) and 0 mean "no date".
            if (val == -1 || val == 0)
                return null;
            else
                return new DateTime(2010, 1, 1).AddDays(val);
        }

        /// <summary>
        /// The result is the highest value stored under Key for any of the roles, matched
        /// case-insensitively, or -1 when none is stored. Unless RoleOnly is set, a value stored
        /// under the matching item of a default group can raise it.
        /// </summary>
        public static int GetRoleValue(String Key, Boolean RoleOnly, params int[] RoleIds)
        {
            using (ExpandSession Session = DataModule.CreateSession(-1))
            {

                int Result = -1;
                // The values are fetched with ToList before DefaultIfEmpty and Max are applied, so
                // an empty result gives -1 instead of failing.
                int max = Session.QuerySystem<UserRolePermission>().Where(p => p.Role != null && RoleIds.Contains(p.Role.ID) && p.Code.ToLower() == Key.ToLower()).Select(p => p.Value).ToList().DefaultIfEmpty(-1).Max();

                Result = max;

                if (!RoleOnly)
                {
                    // A key not found in Structure skips the default-group step, and the role-only
                    // maximum is returned.
                    SecurityItem Item = Structure.FindItemRecursive(Key);
                    if (Item != null)
                    {
                        List<String> DefaultGroupKeys = new List<string>();
                        SecurityGroupBase Group = Item.Group;
                        // Climbs from the item's group through every parent. At each level, the
                        // group's default group is searched for the item with the same
                        // InheritedCode, and its key is collected.
                        while (Group != null)
                        {
                            SecurityGroupBase DefaultGroup = Group.FindDefaultGroup();
                            if (DefaultGroup != null)
                            {
                                SecurityItem DefaultItem = DefaultGroup.FindItem(Item.InheritedCode);
                                if (DefaultItem != null)
                                {
                                    DefaultGroupKeys.Add(DefaultItem.CodeKey.ToLower());
                                }
                            }
                            Group = Group.Parent;
                        }

                        // Takes the highest value stored under any collected default key for the
                        // same roles, or -1 when there is none.
                        int DefaultValue = Session.QuerySystem<UserRolePermission>().Where(p => p.Role != null &&
                                                                                             RoleIds.Contains(p.Role.ID) &&
                                                                                             DefaultGroupKeys.Contains(p.Code.ToLower())).Select(p => p.Value).ToList().DefaultIfEmpty(-1).Max();

                        // Example: the roles store 2 for the key itself and 4 for a default-group
                        // key, so the result is 4. If the key holds 5 instead, the result stays 5.
                        if (DefaultValue > Result)
                            Result = DefaultValue;
                    }
                }

                return Result;
            }
        }

        /// <summary>
        /// The permission tree used by GetRoleValue, created lazily on first access.
        /// </summary>
        public static SecurityRootGroup Structure
        {
            get
            {
                if (fStructure == null)
                    fStructure = new SecurityRootGroup();
                return fStructure;
            }
        }

        private static SecurityRootGroup fStructure;

        public static CriteriaOperator GetCriteria<T>(int UserId) where T : Expand.Data.Objects.BaseObject
        {
            return SecuritySystem.GetCriteria<T>(UserId, null, false, false);
        }

        public static CriteriaOperator GetCriteria<T>(int UserId, CriteriaOperator AdditionalCriteria) where T : Expand.Data.Objects.BaseObject
        {
            return SecuritySystem.GetCriteria<T>(UserId, AdditionalCriteria, false, false);
        }

        public static CriteriaOperator GetObjectCriteria<T>(int UserId)
        {
            return SecuritySystem.GetObjectCriteria<T>(UserId, null);
        }
        public static CriteriaOperator GetObjectCriteria<T>(UserSecurityInfo User)
        {
            return SecuritySystem.GetObjectCriteria<T>(User, null);
        }

        public static CriteriaOperator GetObjectCriteria<T>(int UserId, Expand.Data.Objects.BaseObject.FieldsClass FieldsClass)
        {
            return SecuritySystem.GetObjectCriteria(typeof(T), UserId, FieldsClass);
        }

        public static CriteriaOperator GetObjectCriteria<T>(UserSecurityInfo User, Expand.Data.Objects.BaseObject.FieldsClass FieldsClass)
        {
            return SecuritySystem.GetObjectCriteria(typeof(T), User, FieldsClass);
        }

        public static CriteriaOperator GetObjectCriteria(Type DataType, int UserId)
        {
            return GetObjectCriteria(DataType, UserId, null);
        }
        public static CriteriaOperator GetObjectCriteria(Type DataType, UserSecurityInfo User)
        {
            return GetObjectCriteria(DataType, User, null);
        }
        public static CriteriaOperator GetObjectCriteria(Type DataType, int UserId, Expand.Data.Objects.BaseObject.FieldsClass FieldsClass)
        {
            return GetObjectCriteria(DataType, GetInfo(UserId), FieldsClass);
        }

        /// <summary>
        /// Looks up the provider by the exact type and does not search base types. It returns null
        /// when no provider is registered, and callers then apply no object-level restriction.
        /// </summary>
        public static CriteriaOperator GetObjectCriteria(Type DataType, UserSecurityInfo User, Expand.Data.Objects.BaseObject.FieldsClass FieldsClass)
        {
            if (CriteriaProviders.ContainsKey(DataType))
                return CriteriaProviders[DataType].GetCriteria(User, FieldsClass);
            else
                return null;
        }

        public static CriteriaOperator GetCriteria<T>(int UserId, CriteriaOperator AdditionalCriteria, Boolean ShowInactive, Boolean ShowArchived) where T : Expand.Data.Objects.BaseObject
        {
            return SecuritySystem.GetCriteria(typeof(T), UserId, AdditionalCriteria, ShowInactive, ShowArchived);
        }
        /// <summary>
        /// A null id is never a super user. A missing user reads as false, and that false is also
        /// cached.
        /// </summary>
        public static Boolean IsSuperUser(int? UserId)
        {
            if (UserId == null)
                return false;
            // GetOrAdd may run the query more than once for the same id under concurrent calls,
            // but only one result is kept.
            return SuperUserList.GetOrAdd((int)UserId, (id) =>
            {
                using (ExpandSession Session = DataModule.CreateSession(-1))
                {
                    return Session.QuerySystem<User>().Where(u => u.ID == id).Select(u => u.IsSuperUser).FirstOrDefault();
                }
            });
        }

        /// <summary>
        /// The lookup is cached only after it finds the user. While no "bms.system" user exists,
        /// the query runs again on every call.
        /// </summary>
        public static bool IsBmsSystemUser(int UserId)
        {
            if (_bmsSystemUserId == 0)
                using (var session = DataModule.CreateSession(-1))
                {
                    _bmsSystemUserId = session.QuerySystem<User>().Where(u => u.Username == "bms.system").Select(u => u.ID).FirstOrDefault();
                }
            return (_bmsSystemUserId == UserId);
        }

        /// <summary>
        /// Builds the read filter for a data type. It starts from null and adds each applicable
        /// condition with And through AddWith. Types that are not BaseObject get null, which is no
        /// filter at all.
        /// </summary>
        public static CriteriaOperator GetCriteria(Type DataType, int UserId, CriteriaOperator AdditionalCriteria, Boolean ShowInactive, Boolean ShowArchived)
        {
            if (!typeof(BaseObject).IsAssignableFrom(DataType))
                return null;

            // An id of 0 means no current user, so an exception is thrown before any criteria are
            // built.
            if (UserId == 0) throw new InvalidOperationException("Security Exception, No current user set");

            CriteriaOperator Result = null;

            // Inactive records
            if (!ShowInactive)
            {
                // Add the active criteria fields
                ActiveFlagFieldAttribute ActiveFlag = (ActiveFlagFieldAttribute)Enumerable.FirstOrDefault(DataType.GetCustomAttributes(typeof(ActiveFlagFieldAttribute), false));
                // The flag field is compared with true when the attribute says true means active,
                // and with false otherwise. Either way, only active records remain. Records that
                // are archived (flag neither false nor null) are excluded next unless ShowArchived
                // is set.
                if (ActiveFlag != null)
                    Result = Result.AddWith(new BinaryOperator((new OperandProperty(ActiveFlag.FieldName)), new OperandValue(ActiveFlag.ValueWhenTrue == ActiveFlagFieldAttribute.ValueWhenTrueEnum.Active), BinaryOperatorType.Equal), GroupOperatorType.And);
            }


            // Archived Records
            if (!ShowArchived)
                Result = Result.AddWith(BaseObject.Fields.IsRecordArchived == ExtensionModule.ToOperandValue(false) | BaseObject.Fields.IsRecordArchived.IsNull(), GroupOperatorType.And);

            // Super users normally skip the per-type provider criteria. This attribute on the type
            // takes that exemption away. The "bms.system" user skips them in every case.
            DenySuperUserCriteriaOverrideAttribute DenyOverride = (DenySuperUserCriteriaOverrideAttribute)Enumerable.FirstOrDefault(DataType.GetCustomAttributes(typeof(DenySuperUserCriteriaOverrideAttribute), false));
            // Deny Super Users
            if ((!SecuritySystem.IsSuperUser(UserId) || DenyOverride != null) & !SecuritySystem.IsBmsSystemUser(UserId))
            {
                // GetObjectCriteria resolves the user through the cache, so this uses role data
                // that may be up to a minute old.
                Result = Result.AddWith(GetObjectCriteria(DataType, UserId), GroupOperatorType.And);
            }

            // Caller criteria are always added, even for super users and the system user.
            Result = Result.AddWith(AdditionalCriteria, GroupOperatorType.And);

            // Always deny the admin user.
            if (DataType == typeof(User))
                Result = Result.AddWith(new NotOperator(User.Fields.Username == "bms.system"), GroupOperatorType.And);

            // For the User type, the "bms.system" account was removed from the result just above,
            // whatever the caller asked for.
            return Result;
        }


        /// <summary>
        /// Immutable pair of a data type and a record id.
        /// </summary>
        public class ObjectAccessInfo
        {
            public Type DataType { get { return fDataType; } }
            public int ID { get { return fID; } }

            public ObjectAccessInfo(Type DataType, int ID)
            {
                this.fDataType = DataType;
                this.fID = ID;
            }
            private Type fDataType;
            private int fID;
        }

        /// <summary>
        /// Takes the type from T, so only the id is passed in.
        /// </summary>
        public class ObjectAccessInfo<T> : ObjectAccessInfo where T : Expand.Data.Objects.BaseObject
        {
            public ObjectAccessInfo(int ID) : base(typeof(T), ID) { }
        }
    }
}
