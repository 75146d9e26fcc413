/*
 * Gathers static data-access helpers around XPO sessions: metadata lookups over a lazily built
 * reflection dictionary, validation of dotted member paths, and factories for views, collections,
 * counts and aggregate evaluations on an IExpandSession. The query helpers pass the caller's
 * criteria through SecuritySystem.GetCriteria with the session's user id and inactive/archived
 * switches before querying the underlying session (ISession.This). On views and collections, the
 * SystemView flag skips that step. Default-object lookups read a DefaultFieldAttribute on the data
 * type, or defer to the parent session when the session is nested. A session-keyed cache of
 * timestamped values is also exposed.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Reflection;
using Expand.Data.Objects;
using DevExpress.Xpo.DB;
using Expand.Security;
using Expand.Attributes.Data;

namespace Expand.Data.Helpers
{
    public static class HelpersModule
    {
        #region Checks

        /// <summary>
        /// Walks the session's pending deletions and then its pending saves, casting each to
        /// BaseObject. The session's pending lists are left as they were.
        /// </summary>
        public static void DisplayObjectsInTransaction(UnitOfWork session)
        {
            IEnumerator enumerator = session.GetObjectsToDelete().GetEnumerator();
            while (enumerator.MoveNext())
            {
                var item = enumerator.Current as BaseObject;
            }

            enumerator = session.GetObjectsToSave().GetEnumerator();
            while (enumerator.MoveNext())
            {
                var item = enumerator.Current as BaseObject;
            }
        }

        public static PropertyInfo GetLookupDisplayProperty<T>() where T : BaseObject
        {
            return GetLookupDisplayProperty(typeof(T));
        }

        /// <summary>
        /// Returns the first public property that declares LookupDisplay itself, or null when none
        /// does. Inherited attribute declarations are not searched because inherit is false.
        /// </summary>
        public static PropertyInfo GetLookupDisplayProperty(Type DataType)
        {
            foreach (var item in DataType.GetProperties())
            {
                if (item.GetCustomAttributes(typeof(Expand.Attributes.Data.LookupDisplay), false).Length > 0)
                    return item;
            }
            return null;
        }

        #endregion

        #region Accessors

        private static ReflectionDictionary fClassDictionary = null;
        /// <summary>
        /// Built on first access from the assembly that defines BaseObject, then reused for every
        /// later call. Every class-info lookup in this class goes through it.
        /// </summary>
        public static ReflectionDictionary ClassDictionary
        {
            get
            {
                if (fClassDictionary == null)
                {
                    fClassDictionary = new ReflectionDictionary();
                    fClassDictionary.CollectClassInfos(new System.Reflection.Assembly[] { typeof(Expand.Data.Objects.BaseObject).Assembly });
                }

                return fClassDictionary;
            }
        }

        #endregion

        /// <summary>
        /// Function to validate the parameter against the specified type and returns a boolean indicating whether the member exists or not
        /// </summary>
        public static bool ValidateMember<T>(string Fieldname) where T : BaseObject
        {
            // Goes straight to the XPClassInfo overload, so the Sale "PrimarySale" case handled in
            // the Type overload does not apply here.
            return ValidateMember(ClassDictionary.GetClassInfo(typeof(T)), Fieldname);
        }

        /// <summary>
        /// Rejects types outside the BaseObject hierarchy and accepts "PrimarySale" on Sale before
        /// any metadata check. Otherwise it resolves the class info from ClassDictionary.
        /// </summary>
        public static bool ValidateMember(Type ClassType, string FieldName)
        {
            if (!typeof(BaseObject).IsAssignableFrom(ClassType))
            {
                throw new InvalidOperationException("ValidateMember requires a ClassInfo based on Expand.Data.Objects.BaseObject");
            }
            if (ClassType == typeof(Sale))
            {
                if ((FieldName ?? "") == "PrimarySale")
                {
                    return true;
                }
            }

            return ValidateMember(ClassDictionary.GetClassInfo(ClassType), FieldName);
        }

        /// <summary>
        /// Checks a dotted member path one segment per recursion. For example,
        /// "Status.State.IsActive" on Dealer finds Status, follows its ReferenceType, then
        /// validates "State.IsActive" on that class, and so on until one segment is left.
        /// </summary>
        public static bool ValidateMember(XPClassInfo ClassInfo, string Fieldname)
        {
            // split the field name on dots (.)
            String[] parts = Fieldname.Split(".".ToCharArray());

            // if there are no parts given then there is nothing to check
            if (parts.Length == 0)
            {
                ClassInfo = null;
                return false;
            }

            XPMemberInfo MemberInfo = null;

            try
            {
                // A lookup that throws is treated the same as a missing member and yields false.
                MemberInfo = ClassInfo.GetMember(parts[0]);
            }
            catch (Exception)
            {
            }

            if (MemberInfo == null)
            {
                return false;
            }

            // if we have child parts and child parts can be travelled down
            if (parts.Length > 1)
            {
                // if there are children to continue follow but the reference is nothing then
                // we are unable to continue down this parts path and return false immediately
                if (MemberInfo.ReferenceType == null)
                {
                    return false;
                }

                // build the child field name from everything after the first dot
                String ChildFieldName = Fieldname.Substring(Fieldname.IndexOf(".") + 1, Fieldname.Length - Fieldname.IndexOf(".") - 1);

                // ReferenceType is itself an XPClassInfo, so the recursion stays in this overload
                // with the shorter path.
                return ValidateMember(MemberInfo.ReferenceType, ChildFieldName);
            }

            // if we have no children then return true;
            return true;
        }

        /// <summary>
        /// With SystemView, AdditionalCriteria is used unchanged. Otherwise the security system
        /// combines it with the user's restrictions and the inactive/archived switches.
        /// </summary>
        public static XPView GetViewFromSession(IExpandSession ISession, Type DataType, CriteriaOperator AdditionalCriteria = null, bool ShowInactive = false, bool ShowArchive = false, bool SystemView = false)
        {
            return new XPView(ISession.This, DataType, "", SystemView ? AdditionalCriteria : SecuritySystem.GetCriteria(DataType, ISession.UserId, AdditionalCriteria, ShowInactive, ShowArchive));
        }

        public static XPCollection GetCollectionFromSession(IExpandSession ISession, Type DataType, CriteriaOperator AdditionalCriteria = null, bool ShowInactive = false, SortProperty[] SortProperties = null, bool ShowArchived = false, bool SystemView = false)
        {
            return GetCollectionFromSession(ISession, DataType, AdditionalCriteria, ShowInactive, false, SortProperties, ShowArchived, SystemView);
        }

        public static XPCollection GetCollectionFromSession(IExpandSession ISession, Type DataType, CriteriaOperator AdditionalCriteria = null, bool ShowInactive = false, bool IncludeInTransaction = false, SortProperty[] SortProperties = null, bool ShowArchived = false, bool SystemView = false)
        {
            // Criteria are built the same way as in GetViewFromSession. Sort properties, when
            // given, are appended after construction.
            XPCollection Result = new XPCollection(ISession.This, DataType, SystemView ? AdditionalCriteria : SecuritySystem.GetCriteria(DataType, ISession.UserId, AdditionalCriteria, ShowInactive, ShowArchived));
            if (SortProperties != null)
            {
                Result.Sorting.AddRange(SortProperties);
            }
            return Result;
        }

        public static XPCollection<T> GetCollectionFromSession<T>(IExpandSession ISession, CriteriaOperator AdditionalCriteria = null, bool ShowInactive = false, SortProperty[] SortProperties = null, bool ShowArchived = false, bool SystemView = false) where T : BaseObject
        {
            return GetCollectionFromSession<T>(ISession, AdditionalCriteria, ShowInactive, false, SortProperties, ShowArchived, SystemView);
        }

        public static XPCollection<T> GetCollectionFromSession<T>(IExpandSession ISession, CriteriaOperator AdditionalCriteria = null, bool ShowInactive = false, bool IncludeInTransaction = false, SortProperty[] SortProperties = null, bool ShowArchived = false, bool SystemView = false) where T : BaseObject
        {
            // IncludeInTransaction selects whether criteria are evaluated against uncommitted
            // changes held in the session (InTransaction) or only against state before those
            // changes (BeforeTransaction).
            XPCollection<T> Result = new XPCollection<T>(IncludeInTransaction ? PersistentCriteriaEvaluationBehavior.InTransaction : PersistentCriteriaEvaluationBehavior.BeforeTransaction, ISession.This, SystemView ? AdditionalCriteria : SecuritySystem.GetCriteria<T>(ISession.UserId, AdditionalCriteria, ShowInactive, ShowArchived));
            if (SortProperties != null)
            {
                Result.Sorting.AddRange(SortProperties);
            }
            return Result;
        }

        public static T GetDefaultObject<T>(IExpandSession ISession)
        {
            return (T)GetDefaultObject(ISession, typeof(T));
        }

        public static async Task<T> GetDefaultObjectAsync<T>(IExpandSession ISession)
        {
            return (T)await GetDefaultObjectAsync(ISession, typeof(T));
        }

        /// <summary>
        /// For a nested session, the parent session supplies the default, which is mapped to this
        /// session's copy through GetNestedObject; null from the parent gives null. Otherwise the
        /// type's DefaultFieldAttribute, inherited ones included, names a boolean field. A field
        /// "IsDefault", for example, yields the criteria IsDefault = true, and the first matching
        /// object is returned. A missing attribute or empty field name gives null.
        /// </summary>
        public static object GetDefaultObject(IExpandSession ISession, Type DataType)
        {
            if (ISession is ExpandNestedSession)
            {
                object objectParent = ((ExpandNestedSession)ISession).Parent.GetDefault(DataType);
                if (objectParent != null)
                {
                    return ((ExpandNestedSession)ISession).GetNestedObject(objectParent);
                }
                return null;
            }
            else
            {
                var attrib = (DefaultFieldAttribute)DataType.GetCustomAttributes(typeof(DefaultFieldAttribute), true).FirstOrDefault();
                if (attrib != null && !string.IsNullOrEmpty(attrib.FieldName))
                {
                    OperandProperty opr = new OperandProperty(attrib.FieldName);
                    CriteriaOperator criteria = opr == new OperandValue(true);
                    return ISession.This.FindObject(DataType, criteria);
                }
            }
            return null;
        }

        /// <summary>
        /// Mirrors GetDefaultObject, awaiting GetDefaultAsync on the parent and FindObjectAsync
        /// instead of the blocking calls.
        /// </summary>
        public static async Task<object> GetDefaultObjectAsync(IExpandSession ISession, Type DataType)
        {
            if (ISession is ExpandNestedSession)
            {
                object objectParent = await ((ExpandNestedSession)ISession).Parent.GetDefaultAsync(DataType);
            if (objectParent != null)
            {
                return ((ExpandNestedSession)ISession).GetNestedObject(objectParent);
            }
            return null;
        }
            else
            {
                DefaultFieldAttribute attrib = (DefaultFieldAttribute)DataType.GetCustomAttributes(typeof(DefaultFieldAttribute), true).FirstOrDefault();
                if (attrib != null && !string.IsNullOrEmpty(attrib.FieldName))
                {
                    OperandProperty opr = new OperandProperty(attrib.FieldName);
                    CriteriaOperator criteria = opr == new OperandValue(true);
                    return await ISession.This.FindObjectAsync(DataType, criteria);
                }
            }
            return null;        
}

        public static int GetObjectCountFromSession<T>(IExpandSession ISession, CriteriaOperator Criteria, bool ShowInactive = false, bool ShowArchived = false)
        {
            return GetObjectCountFromSession(ISession, typeof(T), Criteria, ShowInactive, ShowArchived);
        }

        /// <summary>
        /// Counts through a Count aggregate under the security criteria. A null result, or one
        /// whose text does not parse as an int, gives 0; for example, a value beyond int range
        /// returns 0.
        /// </summary>
        public static int GetObjectCountFromSession(IExpandSession ISession, Type DataType, CriteriaOperator Criteria, bool ShowInactive = false, bool ShowArchived = false)
        {
            var count = Evaluate(ISession, DataType, new AggregateOperand(null, null, Aggregate.Count), Criteria, ShowInactive, ShowArchived);
            int r = 0;
            if (count == null || !int.TryParse(count.ToString(), out r))
                return 0;

            return Convert.ToInt32(count);
        }

        static internal object Evaluate<T>(IExpandSession ISession, CriteriaOperator Expression, CriteriaOperator Criteria, bool ShowInactive = false, bool ShowArchived = false)
        {
            return Evaluate(ISession, typeof(T), Expression, Criteria, ShowInactive, ShowArchived);
        }

        /// <summary>
        /// Always applies the security criteria; unlike the view and collection helpers, there is
        /// no SystemView bypass.
        /// </summary>
        public static object Evaluate(IExpandSession ISession, Type DataType, CriteriaOperator Expression, CriteriaOperator Criteria, bool ShowInactive = false, bool ShowArchived = false)
        {
            return ISession.This.Evaluate(DataType, Expression, SecuritySystem.GetCriteria(DataType, ISession.UserId, Criteria, ShowInactive, ShowArchived));
        }

        public static readonly Decimal Zero = 0m;

        #region CachedDefaults
        /// <summary>
        /// Keyed first by session and then by type; each entry records when it was stored.
        /// </summary>
        public static Dictionary<IExpandSession, Dictionary<Type, CacheItem>> CachedDefaults = new Dictionary<IExpandSession, Dictionary<Type, CacheItem>>();
        public struct CacheItem
        {
            /// <summary>
            /// CachedSince takes the local clock time at construction, marking when the value
            /// entered the cache.
            /// </summary>
            public CacheItem(Object Item)
            {
                Value = Item;
                CachedSince = DateTime.Now;
            }

            public object Value;
            public DateTime CachedSince;
        }
        #endregion
    }
}
