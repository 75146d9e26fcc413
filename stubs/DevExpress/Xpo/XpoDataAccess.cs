// Stand-in for DevExpress XPO (persistence on SQLite): only the members this project calls.
// How the criteria evaluator reads persistent objects: aliases, members, keys and free joins from the XPO metadata.
using System.Collections;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    /// <summary>Reads persistent objects through their class infos; anything else goes to the evaluator's previous (reflection) access.</summary>
    internal sealed class XpoDataAccess : ICriteriaDataAccess
    {
        private static readonly object Sync = new object();
        private static XpoDataAccess instance;
        private readonly ICriteriaDataAccess fallback;

        private XpoDataAccess(ICriteriaDataAccess fallback)
        {
            this.fallback = fallback;
        }

        /// <summary>Makes the criteria evaluator use the XPO metadata (called from static constructors).</summary>
        internal static void Register()
        {
            lock (Sync)
            {
                if (instance == null)
                {
                    instance = new XpoDataAccess(CriteriaEvaluator.DataAccess);
                    CriteriaEvaluator.DataAccess = instance;
                }
            }
        }

        public CriteriaOperator GetAlias(object target, string memberName)
        {
            PersistentBase obj = target as PersistentBase;
            if (obj == null)
            {
                return fallback.GetAlias(target, memberName);
            }

            XPMemberInfo member = obj.ClassInfo.FindMember(memberName);
            return member != null ? member.AliasCriteria : null;
        }

        public object GetMemberValue(object target, string memberName)
        {
            PersistentBase obj = target as PersistentBase;
            XPMemberInfo member = obj?.ClassInfo.FindMember(memberName);
            return member != null ? member.GetValue(obj) : fallback.GetMemberValue(target, memberName);
        }

        public object ToStoredValue(object target, string memberName, object value)
        {
            PersistentBase obj = target as PersistentBase;
            XPMemberInfo member = obj?.ClassInfo.FindMember(memberName);
            return value != null && member?.Converter != null ? member.Converter.ConvertToStorageType(value) : value;
        }

        public object GetKeyValue(object value)
        {
            PersistentBase obj = value as PersistentBase;
            if (obj == null)
            {
                return fallback.GetKeyValue(value);
            }

            XPMemberInfo key = obj.ClassInfo.KeyProperty;
            return key != null ? key.GetValue(obj) : value;
        }

        /// <summary>The committed objects of the named class, in the session of the context object.</summary>
        public IEnumerable GetJoinObjects(object contextObject, string typeName)
        {
            PersistentBase obj = contextObject as PersistentBase;
            XPClassInfo classInfo = obj?.Session.Dictionary.FindClassInfo(typeName);
            if (classInfo == null)
            {
                return obj == null ? fallback.GetJoinObjects(contextObject, typeName) : new object[0];
            }

            return obj.Session.LoadObjects(classInfo);
        }
    }
}
