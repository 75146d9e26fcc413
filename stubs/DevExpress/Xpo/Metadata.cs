// Stand-in for DevExpress XPO (persistence on SQLite): only the members this project calls.
// Class and member metadata built by reflection from the mapping attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo.Metadata
{
    /// <summary>Converts a member value to the type stored in the database and back.</summary>
    public abstract class ValueConverter
    {
        public abstract Type StorageType { get; }

        public abstract object ConvertToStorageType(object value);

        public abstract object ConvertFromStorageType(object value);
    }

    /// <summary>A list of members of one class, e.g. the columns to write for one object.</summary>
    public class MemberInfoCollection : List<XPMemberInfo>
    {
        public MemberInfoCollection(XPClassInfo classInfo)
        {
            ClassInfo = classInfo;
        }

        public MemberInfoCollection(XPClassInfo classInfo, params XPMemberInfo[] members)
            : base(members ?? new XPMemberInfo[0])
        {
            ClassInfo = classInfo;
        }

        internal XPClassInfo ClassInfo { get; }
    }

    /// <summary>Holds the class infos of persistent types, built on demand.</summary>
    public abstract class XPDictionary
    {
        private readonly Dictionary<Type, XPClassInfo> classes = new Dictionary<Type, XPClassInfo>();
        private readonly object sync = new object();

        public XPClassInfo GetClassInfo(Type classType)
        {
            XPClassInfo info = QueryClassInfo(classType);
            if (info == null)
            {
                throw new ArgumentException("The type " + classType + " is not a persistent class.");
            }

            return info;
        }

        /// <summary>The class infos of every persistent-capable class in the assemblies.</summary>
        public XPClassInfo[] CollectClassInfos(params Assembly[] assemblies)
        {
            List<XPClassInfo> result = new List<XPClassInfo>();
            foreach (Assembly assembly in assemblies)
            {
                foreach (Type type in TypesOf(assembly))
                {
                    XPClassInfo info = QueryClassInfo(type);
                    if (info != null)
                    {
                        result.Add(info);
                    }
                }
            }

            return result.ToArray();
        }

        /// <summary>The table definitions of the persistent classes of the assemblies.</summary>
        public DBTable[] GetDataStoreSchema(params Assembly[] assemblies)
        {
            return Mapping.BuildSchema(CollectClassInfos(assemblies).Where(c => c.IsPersistent));
        }

        private static IEnumerable<Type> TypesOf(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }

        internal XPClassInfo QueryClassInfo(Type type)
        {
            if (type == null || !XPClassInfo.IsPersistentCapable(type))
            {
                return null;
            }

            lock (sync)
            {
                XPClassInfo info;
                if (!classes.TryGetValue(type, out info))
                {
                    XPClassInfo baseInfo = XPClassInfo.IsPersistentCapable(type.BaseType) ? QueryClassInfo(type.BaseType) : null;
                    info = new XPClassInfo(this, type, baseInfo);
                    info.BuildMembers();
                    classes.Add(type, info);
                }

                return info;
            }
        }

        /// <summary>Finds a known class by full or short name; searches the assemblies of known classes too.</summary>
        internal XPClassInfo FindClassInfo(string name)
        {
            List<Assembly> assemblies;
            lock (sync)
            {
                XPClassInfo found = classes.Values.FirstOrDefault(c => c.FullName == name)
                    ?? classes.Values.FirstOrDefault(c => c.ClassType.Name == name);
                if (found != null)
                {
                    return found;
                }

                assemblies = classes.Keys.Select(t => t.Assembly).Distinct().ToList();
            }

            foreach (Assembly assembly in assemblies)
            {
                Type type = assembly.GetType(name, false)
                    ?? TypesOf(assembly).FirstOrDefault(t => t.Name == name && XPClassInfo.IsPersistentCapable(t));
                if (type != null && XPClassInfo.IsPersistentCapable(type))
                {
                    return QueryClassInfo(type);
                }
            }

            return null;
        }
    }

    /// <summary>The dictionary that reads metadata from attributes.</summary>
    public class ReflectionDictionary : XPDictionary
    {
    }

    /// <summary>The metadata of one persistent-capable class.</summary>
    public class XPClassInfo
    {
        private readonly List<XPMemberInfo> members = new List<XPMemberInfo>();
        private readonly Dictionary<string, XPMemberInfo> byName = new Dictionary<string, XPMemberInfo>(StringComparer.Ordinal);
        private readonly Dictionary<string, XPMemberInfo> byNameIgnoreCase = new Dictionary<string, XPMemberInfo>(StringComparer.OrdinalIgnoreCase);
        private readonly Lazy<Mapping> mapping;

        internal XPClassInfo(XPDictionary dictionary, Type type, XPClassInfo baseClass)
        {
            Dictionary = dictionary;
            ClassType = type;
            BaseClass = baseClass;
            Attributes = Attribute.GetCustomAttributes(type, true);
            IsPersistent = !type.IsDefined(typeof(NonPersistentAttribute), false);
            PersistentAttribute table = (PersistentAttribute)type.GetCustomAttribute(typeof(PersistentAttribute), false);
            TableName = string.IsNullOrEmpty(table?.MapTo) ? type.Name : table.MapTo;
            MapInheritanceAttribute map = (MapInheritanceAttribute)type.GetCustomAttribute(typeof(MapInheritanceAttribute), false);
            MapInheritance = map?.MapType ?? MapInheritanceType.OwnTable;
            mapping = new Lazy<Mapping>(() => new Mapping(this));
        }

        internal XPDictionary Dictionary { get; }

        public Type ClassType { get; }

        internal string FullName => ClassType.FullName;

        internal XPClassInfo BaseClass { get; }

        public Attribute[] Attributes { get; }

        internal bool IsPersistent { get; }

        internal bool IsAbstract => ClassType.IsAbstract;

        internal string TableName { get; }

        public XPMemberInfo KeyProperty { get; private set; }

        /// <summary>All members, inherited ones first (the same instances as in the base class info).</summary>
        internal IList<XPMemberInfo> Members => members;

        /// <summary>The stored members: key, columns and service fields.</summary>
        public IEnumerable<XPMemberInfo> PersistentProperties => members.Where(m => m.IsPersistent);

        internal MapInheritanceType MapInheritance { get; }

        internal Mapping Mapping => mapping.Value;

        /// <summary>The member with this name; throws when there is none.</summary>
        public XPMemberInfo GetMember(string memberName)
        {
            XPMemberInfo member = FindMember(memberName);
            if (member == null)
            {
                throw new MissingMemberException(ClassType.FullName, memberName);
            }

            return member;
        }

        /// <summary>The member with this name, or null.</summary>
        public XPMemberInfo FindMember(string memberName)
        {
            if (memberName == null)
            {
                return null;
            }

            XPMemberInfo member;
            if (byName.TryGetValue(memberName, out member) || byNameIgnoreCase.TryGetValue(memberName, out member))
            {
                return member;
            }

            return null;
        }

        /// <summary>The stored member with this name, or null when it is missing or not stored.</summary>
        public XPMemberInfo GetPersistentMember(string memberName)
        {
            XPMemberInfo member = FindMember(memberName);
            return member != null && member.IsPersistent ? member : null;
        }

        public override string ToString()
        {
            return FullName;
        }

        internal static bool IsPersistentCapable(Type type)
        {
            return type != null && type.IsClass && !type.ContainsGenericParameters
                && typeof(PersistentBase).IsAssignableFrom(type)
                && type != typeof(PersistentBase) && type != typeof(XPBaseObject) && type != typeof(XPLiteObject);
        }

        internal void BuildMembers()
        {
            if (BaseClass != null)
            {
                foreach (XPMemberInfo inherited in BaseClass.Members)
                {
                    AddMember(inherited);
                }
            }

            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (PropertyInfo property in ClassType.GetProperties(flags))
            {
                if (property.GetIndexParameters().Length > 0 || property.GetGetMethod(true) == null)
                {
                    continue;
                }

                bool isPublic = property.GetGetMethod(false) != null;
                if (!isPublic && !property.IsDefined(typeof(PersistentAttribute), true))
                {
                    continue;
                }

                AddMember(property.IsDefined(typeof(KeyAttribute), true) ? new ServiceField(this, property) : new XPMemberInfo(this, property));
            }

            foreach (FieldInfo field in ClassType.GetFields(flags))
            {
                bool persistentAttr = field.IsDefined(typeof(PersistentAttribute), true);
                if (!persistentAttr && !(field.IsPublic && !field.IsDefined(typeof(NonPersistentAttribute), true)))
                {
                    continue;
                }

                AddMember(field.IsDefined(typeof(KeyAttribute), true) ? new ServiceField(this, field) : new XPMemberInfo(this, field));
            }

            KeyProperty = members.FirstOrDefault(m => m.IsKey);
            if (IsPersistent && (BaseClass == null || Mapping.FindRoot(BaseClass) == null) && KeyProperty != null)
            {
                // The class that owns the root table keeps the type of each row in the ObjectType column.
                AddMember(new ObjectTypeField(this));
            }
        }

        private void AddMember(XPMemberInfo member)
        {
            XPMemberInfo existing;
            if (byName.TryGetValue(member.Name, out existing))
            {
                // A redeclared (new/override) member replaces the inherited one.
                members[members.IndexOf(existing)] = member;
            }
            else
            {
                members.Add(member);
            }

            byName[member.Name] = member;
            byNameIgnoreCase[member.Name] = member;
        }
    }

    /// <summary>The metadata of one property or field.</summary>
    public class XPMemberInfo
    {
        private readonly PropertyInfo property;
        private readonly FieldInfo field;
        private readonly PersistentAliasAttribute alias;
        private readonly bool storable;
        private readonly Lazy<XPClassInfo> referenceType;
        private readonly Lazy<XPMemberInfo> partner;
        private readonly Lazy<bool> delayedContainer;
        private readonly Lazy<CriteriaOperator> aliasCriteria;

        internal XPMemberInfo(XPClassInfo owner, string name, Type memberType)
        {
            Owner = owner;
            Name = name;
            MemberType = memberType;
            StorageType = memberType;
            Attributes = new Attribute[0];
            referenceType = new Lazy<XPClassInfo>(() => IsCollection ? null : Owner.Dictionary.QueryClassInfo(MemberType));
            partner = new Lazy<XPMemberInfo>(() => Mapping.FindPartner(this));
            delayedContainer = new Lazy<bool>(() => IsDelayed && property != null && Mapping.CallsDelayedGetter(property));
            aliasCriteria = new Lazy<CriteriaOperator>(() => alias != null ? CriteriaOperator.Parse(alias.AliasExpression) : null);
        }

        internal XPMemberInfo(XPClassInfo owner, PropertyInfo property)
            : this(owner, property.Name, property.PropertyType, property)
        {
            this.property = property;
            IsReadOnly = property.GetSetMethod(true) == null;
            alias = (PersistentAliasAttribute)GetAttributeInfo(typeof(PersistentAliasAttribute));
            IsPersistent = storable && alias == null && !IsCollection && !HasAttribute(typeof(NonPersistentAttribute))
                && (!IsReadOnly || HasAttribute(typeof(PersistentAttribute)));
        }

        internal XPMemberInfo(XPClassInfo owner, FieldInfo field)
            : this(owner, field.Name, field.FieldType, field)
        {
            this.field = field;
            alias = (PersistentAliasAttribute)GetAttributeInfo(typeof(PersistentAliasAttribute));
            IsPersistent = storable && alias == null && !IsCollection && !HasAttribute(typeof(NonPersistentAttribute));
        }

        private XPMemberInfo(XPClassInfo owner, string name, Type memberType, MemberInfo reflected)
            : this(owner, name, memberType)
        {
            Attributes = Attribute.GetCustomAttributes(reflected, true);
            PersistentAttribute persistent = (PersistentAttribute)GetAttributeInfo(typeof(PersistentAttribute));
            MappingField = string.IsNullOrEmpty(persistent?.MapTo) ? name : persistent.MapTo;
            KeyAttribute key = (KeyAttribute)GetAttributeInfo(typeof(KeyAttribute));
            IsKey = key != null;
            Type keyType = Nullable.GetUnderlyingType(memberType) ?? memberType;
            IsIdentity = key != null && key.AutoGenerate && (keyType == typeof(int) || keyType == typeof(long));
            Converter = ((ValueConverterAttribute)GetAttributeInfo(typeof(ValueConverterAttribute)))?.Converter;
            Association = (AssociationAttribute)GetAttributeInfo(typeof(AssociationAttribute));
            IsAggregated = HasAttribute(typeof(AggregatedAttribute));
            DelayedAttribute delayed = (DelayedAttribute)GetAttributeInfo(typeof(DelayedAttribute));
            IsDelayed = delayed != null;
            NullValue = ((NullValueAttribute)GetAttributeInfo(typeof(NullValueAttribute)))?.Value;
            IndexedAttribute indexed = (IndexedAttribute)GetAttributeInfo(typeof(IndexedAttribute));
            IsIndexed = indexed != null;
            IsUniqueIndex = indexed != null && indexed.Unique;
            if (typeof(XPBaseCollection).IsAssignableFrom(memberType))
            {
                IsCollection = true;
                CollectionElementType = Association?.ElementType
                    ?? (memberType.IsGenericType ? memberType.GetGenericArguments()[0] : null);
            }

            StorageType = Converter?.StorageType ?? memberType;
            storable = Converter != null || Mapping.IsStorable(memberType);
            if ((Nullable.GetUnderlyingType(StorageType) ?? StorageType) == typeof(string))
            {
                SizeAttribute size = (SizeAttribute)GetAttributeInfo(typeof(SizeAttribute));
                MappingFieldSize = size != null ? size.Size : 100;
            }
        }

        public string Name { get; }

        /// <summary>The class info that declares the member.</summary>
        public XPClassInfo Owner { get; }

        internal Type MemberType { get; }

        public Attribute[] Attributes { get; }

        internal bool IsPersistent { get; set; }

        internal bool IsKey { get; }

        public bool IsAliased => alias != null;

        internal bool IsDelayed { get; }

        internal bool IsAggregated { get; }

        internal bool IsReadOnly { get; }

        /// <summary>The column name.</summary>
        internal string MappingField { get; set; }

        /// <summary>The size of a string column (-1 unlimited, 100 by default); 0 for other types.</summary>
        public int MappingFieldSize { get; }

        internal ValueConverter Converter { get; }

        /// <summary>The class info of a reference member's type, else null.</summary>
        public XPClassInfo ReferenceType => referenceType.Value;

        internal bool IsIdentity { get; }

        internal bool IsCollection { get; }

        internal Type CollectionElementType { get; }

        internal Type StorageType { get; }

        internal AssociationAttribute Association { get; }

        internal object NullValue { get; }

        internal bool IsIndexed { get; }

        internal bool IsUniqueIndex { get; }

        /// <summary>The link table of a many-to-many member, set by Mapping.GetLink.</summary>
        internal LinkMap Link { get; set; }

        internal bool IsManyToMany => IsCollection && AssociationPartner != null && AssociationPartner.IsCollection;

        /// <summary>The member at the other end of the association (the reference of a one-to-many collection, etc.).</summary>
        internal XPMemberInfo AssociationPartner => partner.Value;

        /// <summary>A [Delayed] member whose property reads its value through GetDelayedPropertyValue.</summary>
        internal bool IsDelayedContainer => delayedContainer.Value;

        /// <summary>The parsed [PersistentAlias] expression, or null.</summary>
        internal CriteriaOperator AliasCriteria => aliasCriteria.Value;

        public bool HasAttribute(Type attributeType)
        {
            return GetAttributeInfo(attributeType) != null;
        }

        public Attribute GetAttributeInfo(Type attributeType)
        {
            foreach (Attribute attribute in Attributes)
            {
                if (attributeType.IsInstanceOfType(attribute))
                {
                    return attribute;
                }
            }

            return null;
        }

        public virtual object GetValue(object theObject)
        {
            if (property != null)
            {
                return property.GetValue(theObject);
            }

            return field?.GetValue(theObject);
        }

        internal virtual void SetValue(object theObject, object theValue)
        {
            if (theValue == null && MemberType.IsValueType && Nullable.GetUnderlyingType(MemberType) == null)
            {
                theValue = Activator.CreateInstance(MemberType);
            }

            if (property != null)
            {
                if (!IsReadOnly)
                {
                    property.SetValue(theObject, theValue);
                }
            }
            else if (field != null)
            {
                field.SetValue(theObject, theValue);
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}

namespace DevExpress.Xpo.Metadata.Helpers
{
    /// <summary>A member the framework itself relies on: the key, and the ObjectType column.</summary>
    public class ServiceField : XPMemberInfo
    {
        internal ServiceField(XPClassInfo owner, PropertyInfo property)
            : base(owner, property)
        {
        }

        internal ServiceField(XPClassInfo owner, FieldInfo field)
            : base(owner, field)
        {
        }

        internal ServiceField(XPClassInfo owner, string name, Type memberType)
            : base(owner, name, memberType)
        {
        }
    }

    /// <summary>The ObjectType column of a root table: the XPObjectType id of each row's class.</summary>
    internal sealed class ObjectTypeField : ServiceField
    {
        internal ObjectTypeField(XPClassInfo owner)
            : base(owner, "ObjectType", typeof(int?))
        {
            IsPersistent = true;
            MappingField = "ObjectType";
        }

        /// <summary>
        /// In this stub the ObjectType member has no storage of its own: GetValue always returns
        /// null and SetValue below ignores its value, so code that writes or reads rows must supply
        /// and interpret the ObjectType column itself. In XPO, this service member holds the
        /// object's XPObjectType.
        /// </summary>
        public override object GetValue(object theObject)
        {
            return null;
        }

        internal override void SetValue(object theObject, object theValue)
        {
        }
    }
}
