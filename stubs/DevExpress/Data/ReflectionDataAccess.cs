// Stand-in for the DevExpress criteria language (default member access by reflection): only the members this project calls.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace DevExpress.Data.Filtering.Helpers
{
    /// <summary>
    /// Reads plain objects by reflection: properties and fields of any visibility (exact name first, then ignoring case),
    /// aliases from an attribute named PersistentAliasAttribute (its AliasExpression), keys from a member marked with an
    /// attribute named KeyAttribute. Free joins need a session, so they are not supported here.
    /// </summary>
    internal sealed class ReflectionDataAccess : ICriteriaDataAccess
    {
        private const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly ConcurrentDictionary<(Type, string), MemberInfo> members = new ConcurrentDictionary<(Type, string), MemberInfo>();
        private readonly ConcurrentDictionary<(Type, string), CriteriaOperator> aliases = new ConcurrentDictionary<(Type, string), CriteriaOperator>();
        private readonly ConcurrentDictionary<Type, MemberInfo> keys = new ConcurrentDictionary<Type, MemberInfo>();

        public CriteriaOperator GetAlias(object target, string memberName)
        {
            return aliases.GetOrAdd((target.GetType(), memberName), k =>
            {
                var member = FindMember(k.Item1, k.Item2);
                var attribute = member?.GetCustomAttributes(true).FirstOrDefault(a => a.GetType().Name == "PersistentAliasAttribute");
                var expression = attribute?.GetType().GetProperty("AliasExpression")?.GetValue(attribute) as string;
                return expression is null ? null : CriteriaOperator.Parse(expression);
            });
        }

        public object GetMemberValue(object target, string memberName)
        {
            var member = members.GetOrAdd((target.GetType(), memberName), k => FindMember(k.Item1, k.Item2));
            if (member is null)
                throw new ArgumentException("'" + target.GetType().FullName + "' has no member '" + memberName + "'.");
            return ReadMember(member, target);
        }

        /// <summary>Plain objects have no value converters, so the value is stored as it is.</summary>
        public object ToStoredValue(object target, string memberName, object value)
        {
            return value;
        }

        public object GetKeyValue(object value)
        {
            if (value is null || value is string || value.GetType().IsPrimitive || value is decimal || value is DateTime || value is Guid || value is Enum)
                return value;
            var key = keys.GetOrAdd(value.GetType(), FindKey);
            return key is null ? value : ReadMember(key, value);
        }

        public IEnumerable GetJoinObjects(object contextObject, string typeName)
        {
            throw new NotSupportedException("Free joins need a session: [<" + typeName + ">].");
        }

        private static object ReadMember(MemberInfo member, object target)
        {
            return member is PropertyInfo property ? property.GetValue(target) : ((FieldInfo)member).GetValue(target);
        }

        private static MemberInfo FindMember(Type type, string name)
        {
            return FindMember(type, name, StringComparison.Ordinal) ?? FindMember(type, name, StringComparison.OrdinalIgnoreCase);
        }

        private static MemberInfo FindMember(Type type, string name, StringComparison comparison)
        {
            for (var t = type; t is not null; t = t.BaseType)
            {
                var member = t.GetMembers(AllInstance).FirstOrDefault(m =>
                    (m is FieldInfo || (m is PropertyInfo p && p.GetIndexParameters().Length == 0 && p.CanRead))
                    && string.Equals(m.Name, name, comparison));
                if (member is not null)
                    return member;
            }
            return null;
        }

        private static MemberInfo FindKey(Type type)
        {
            for (var t = type; t is not null; t = t.BaseType)
            {
                var member = t.GetMembers(AllInstance).FirstOrDefault(m =>
                    (m is FieldInfo || m is PropertyInfo) && m.GetCustomAttributes(true).Any(a => a.GetType().Name == "KeyAttribute"));
                if (member is not null)
                    return member;
            }
            return null;
        }
    }
}
