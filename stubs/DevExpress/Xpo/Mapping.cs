// Stand-in for DevExpress XPO (persistence on SQLite): only the members this project calls.
// How classes map to tables and columns, and how values are stored in SQLite.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DevExpress.Xpo.DB;

namespace DevExpress.Xpo.DB
{
    /// <summary>The definition of one table (columns and indexes) as the SQLite store creates it.</summary>
    public sealed class DBTable
    {
        /// <summary>
        /// Unlike XPO, whose DBTable has a public constructor and public column and index lists,
        /// this stub keeps the constructor, Columns and Indexes internal, so code outside this
        /// assembly cannot build or inspect a table definition here.
        /// </summary>
        internal DBTable(string name)
        {
            Name = name;
        }

        public string Name { get; }

        internal List<DBColumn> Columns { get; } = new List<DBColumn>();

        internal List<DBIndex> Indexes { get; } = new List<DBIndex>();

        /// <summary>
        /// XPO's DBTable.AddColumn takes a ready DBColumn object. This one instead builds the
        /// column from a name and the literal SQL type text. It also skips any name already
        /// present, compared case-insensitively.
        /// </summary>
        internal void AddColumn(string name, string sqlType)
        {
            if (!Columns.Any(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                Columns.Add(new DBColumn(name, sqlType));
            }
        }

        /// <summary>
        /// XPO's DBTable.AddIndex takes a DBIndex object. This one takes a single column and builds
        /// the index name itself, skipping a name already present.
        /// </summary>
        internal void AddIndex(string column, bool unique)
        {
            string name = "i" + column + "_" + Name;
            if (!Indexes.Any(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                Indexes.Add(new DBIndex(name, column, unique));
            }
        }
    }

    /// <summary>
    /// XPO's DBColumn is public and describes a column by a column-type enumeration, a size and key
    /// flags. This stub keeps it internal and holds only a name and raw SQL type text.
    /// </summary>
    internal sealed class DBColumn
    {
        public DBColumn(string name, string sqlType)
        {
            Name = name;
            SqlType = sqlType;
        }

        public string Name { get; }

        public string SqlType { get; }
    }

    /// <summary>
    /// XPO's DBIndex is public and covers a collection of columns. This stub keeps it internal and
    /// holds exactly one column per index.
    /// </summary>
    internal sealed class DBIndex
    {
        public DBIndex(string name, string column, bool unique)
        {
            Name = name;
            Column = column;
            IsUnique = unique;
        }

        public string Name { get; }

        public string Column { get; }

        public bool IsUnique { get; }
    }
}

namespace DevExpress.Xpo.Metadata
{
    /// <summary>One table of a class: the root table or the own table of a derived class.</summary>
    internal sealed class TableMap
    {
        public TableMap(string name, bool isRoot)
        {
            Name = name;
            IsRoot = isRoot;
        }

        public string Name { get; }

        public bool IsRoot { get; }

        /// <summary>The non-key columns of this table that the class uses (ObjectType included in the root).</summary>
        public List<XPMemberInfo> Members { get; } = new List<XPMemberInfo>();
    }

    /// <summary>The intermediate table of a many-to-many association.</summary>
    internal sealed class LinkMap
    {
        public string Table;
        public XPMemberInfo First;
        public XPMemberInfo Second;
        public string FirstColumn;
        public string SecondColumn;

        /// <summary>The column that holds the key of the owner of this collection member.</summary>
        public string OwnerColumn(XPMemberInfo member)
        {
            return ReferenceEquals(member, First) ? FirstColumn : SecondColumn;
        }

        public string OtherColumn(XPMemberInfo member)
        {
            return ReferenceEquals(member, First) ? SecondColumn : FirstColumn;
        }
    }

    /// <summary>The storage layout of one persistent class.</summary>
    internal sealed class Mapping
    {
        private static readonly string[] DateFormats =
        {
            "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd",
            "yyyyMMdd HH:mm:ss.FFFFFFF", "yyyyMMdd HH:mm:ss", "yyyyMMdd HH:mm", "yyyyMMdd",
            "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss.FFFFFFFK"
        };

        private static readonly object LinkSync = new object();

        private readonly Dictionary<XPMemberInfo, TableMap> memberTables = new Dictionary<XPMemberInfo, TableMap>(ReferenceEqualityComparer.Instance);

        public Mapping(XPClassInfo classInfo)
        {
            Class = classInfo;
            Root = FindRoot(classInfo);
            Key = classInfo.KeyProperty;
            if (Root == null || !classInfo.IsPersistent)
            {
                return;
            }

            List<XPClassInfo> chain = new List<XPClassInfo>();
            for (XPClassInfo c = classInfo; c != null; c = c.BaseClass)
            {
                if (c.IsPersistent)
                {
                    chain.Insert(0, c);
                }
            }

            Dictionary<XPClassInfo, TableMap> tableOf = new Dictionary<XPClassInfo, TableMap>();
            TableMap current = null;
            foreach (XPClassInfo c in chain)
            {
                if (current == null || c.MapInheritance == MapInheritanceType.OwnTable)
                {
                    current = new TableMap(c.TableName, current == null);
                    Tables.Add(current);
                }

                tableOf[c] = current;
            }

            foreach (XPMemberInfo member in classInfo.Members)
            {
                if (!member.IsPersistent || member.IsKey)
                {
                    continue;
                }

                XPClassInfo holder = chain.FirstOrDefault(c => member.Owner.ClassType.IsAssignableFrom(c.ClassType)) ?? Root;
                TableMap table = tableOf[holder];
                table.Members.Add(member);
                memberTables[member] = table;
            }
        }

        public XPClassInfo Class { get; }

        /// <summary>The topmost persistent class: it owns the root table, the identity and the ObjectType column.</summary>
        public XPClassInfo Root { get; }

        public XPMemberInfo Key { get; }

        /// <summary>Root table first, then the own tables of derived classes.</summary>
        public List<TableMap> Tables { get; } = new List<TableMap>();

        public TableMap RootTable => Tables[0];

        public TableMap TableOf(XPMemberInfo member)
        {
            TableMap table;
            return memberTables.TryGetValue(member, out table) ? table : null;
        }

        public static XPClassInfo FindRoot(XPClassInfo classInfo)
        {
            XPClassInfo root = null;
            for (XPClassInfo c = classInfo; c != null; c = c.BaseClass)
            {
                if (c.IsPersistent)
                {
                    root = c;
                }
            }

            return root;
        }

        public static bool IsStorable(Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            return (t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr)) || t.IsEnum || t == typeof(string) || t == typeof(decimal)
                || t == typeof(DateTime) || t == typeof(Guid) || t == typeof(byte[]) || t == typeof(TimeSpan)
                || XPClassInfo.IsPersistentCapable(t);
        }

        /// <summary>The member at the other end of an association: same name, or for unnamed ones a matching type.</summary>
        public static XPMemberInfo FindPartner(XPMemberInfo member)
        {
            if (member.Association == null)
            {
                return null;
            }

            XPClassInfo other = member.IsCollection
                ? member.Owner.Dictionary.QueryClassInfo(member.CollectionElementType)
                : member.ReferenceType;
            if (other == null)
            {
                return null;
            }

            Type ownerType = member.Owner.ClassType;
            string name = member.Association.Name;
            foreach (XPMemberInfo candidate in other.Members)
            {
                if (ReferenceEquals(candidate, member) || candidate.Association == null || candidate.Association.Name != name)
                {
                    continue;
                }

                Type end = candidate.IsCollection ? candidate.CollectionElementType : candidate.MemberType;
                if (end != null && (end.IsAssignableFrom(ownerType) || ownerType.IsAssignableFrom(end)))
                {
                    return candidate;
                }
            }

            return null;
        }

        /// <summary>The link table of a many-to-many member (one instance shared by both ends).</summary>
        public static LinkMap GetLink(XPMemberInfo member)
        {
            lock (LinkSync)
            {
                if (member.Link != null)
                {
                    return member.Link;
                }

                XPMemberInfo partner = member.AssociationPartner;
                string a = member.Owner.ClassType.Name + member.Name;
                string b = partner.Owner.ClassType.Name + partner.Name;
                XPMemberInfo first = string.CompareOrdinal(a, b) <= 0 ? member : partner;
                XPMemberInfo second = ReferenceEquals(first, member) ? partner : member;
                bool sameName = first.Name == second.Name;
                LinkMap link = new LinkMap
                {
                    Table = member.Association.UseAssociationNameAsIntermediateTableName && member.Association.Name.Length > 0
                        ? member.Association.Name
                        : (ReferenceEquals(first, member) ? a + "_" + b : b + "_" + a),
                    First = first,
                    Second = second,
                    FirstColumn = sameName ? first.Owner.ClassType.Name + first.Name : first.Name,
                    SecondColumn = sameName ? second.Owner.ClassType.Name + second.Name : second.Name
                };
                member.Link = link;
                partner.Link = link;
                return link;
            }
        }

        /// <summary>True when the property getter calls GetDelayedPropertyValue (the value lives in a delayed container).</summary>
        public static bool CallsDelayedGetter(PropertyInfo property)
        {
            MethodInfo getter = property.GetGetMethod(true);
            byte[] il = getter?.GetMethodBody()?.GetILAsByteArray();
            if (il == null)
            {
                return false;
            }

            Type[] typeArgs = property.DeclaringType.IsGenericType ? property.DeclaringType.GetGenericArguments() : null;
            for (int i = 0; i + 4 < il.Length; i++)
            {
                if (il[i] != 0x28 && il[i] != 0x6F)
                {
                    continue;
                }

                try
                {
                    MethodBase called = getter.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1), typeArgs, null);
                    if (called != null && called.Name == "GetDelayedPropertyValue")
                    {
                        return true;
                    }
                }
                catch (ArgumentException)
                {
                }
                catch (BadImageFormatException)
                {
                }
            }

            return false;
        }

        /// <summary>The type a member is stored as: the key type for references, the converter's type, else its own.</summary>
        public static Type StorageTypeOf(XPMemberInfo member)
        {
            XPClassInfo reference = member.ReferenceType;
            if (reference != null && reference.KeyProperty != null)
            {
                return reference.KeyProperty.StorageType;
            }

            return member.StorageType;
        }

        public static string SqlType(Type storageType, int size)
        {
            Type t = Nullable.GetUnderlyingType(storageType) ?? storageType;
            if (t.IsEnum)
            {
                t = Enum.GetUnderlyingType(t);
            }

            if (t == typeof(int) || t == typeof(short) || t == typeof(byte) || t == typeof(sbyte) || t == typeof(ushort))
            {
                return "INT";
            }

            if (t == typeof(long) || t == typeof(uint) || t == typeof(ulong))
            {
                return "BIGINT";
            }

            if (t == typeof(bool))
            {
                return "BIT";
            }

            if (t == typeof(string))
            {
                return (size > 0 ? "NVARCHAR(" + size + ")" : "NTEXT") + " COLLATE NOCASE";
            }

            if (t == typeof(char))
            {
                return "NCHAR(1)";
            }

            if (t == typeof(DateTime))
            {
                return "DATETIME";
            }

            if (t == typeof(Guid))
            {
                return "CHAR(36)";
            }

            if (t == typeof(decimal))
            {
                // Kept as text so that decimals read back exactly.
                return "TEXT";
            }

            if (t == typeof(double) || t == typeof(TimeSpan))
            {
                return "DOUBLE";
            }

            if (t == typeof(float))
            {
                return "REAL";
            }

            return "BLOB";
        }

        private static string KeySqlType(XPClassInfo owner)
        {
            return owner.KeyProperty != null ? SqlType(owner.KeyProperty.StorageType, owner.KeyProperty.MappingFieldSize) : "INT";
        }

        /// <summary>A storage value as the SQLite parameter value.</summary>
        public static object ToDb(object value)
        {
            if (value == null)
            {
                return DBNull.Value;
            }

            if (value is DateTime)
            {
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture);
            }

            if (value is Guid)
            {
                return ((Guid)value).ToString("D");
            }

            if (value is decimal)
            {
                return ((decimal)value).ToString(CultureInfo.InvariantCulture);
            }

            if (value is bool)
            {
                return (bool)value ? 1L : 0L;
            }

            if (value is Enum)
            {
                return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }

            if (value is TimeSpan)
            {
                return ((TimeSpan)value).TotalSeconds;
            }

            if (value is char)
            {
                return value.ToString();
            }

            if (value is ulong)
            {
                return unchecked((long)(ulong)value);
            }

            return value;
        }

        /// <summary>A value read from SQLite as the storage type.</summary>
        public static object FromDb(object raw, Type storageType)
        {
            if (raw == null || raw is DBNull)
            {
                return null;
            }

            Type t = Nullable.GetUnderlyingType(storageType) ?? storageType;
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (t.IsInstanceOfType(raw) && !(raw is string && t == typeof(object)))
            {
                return raw;
            }

            if (t.IsEnum)
            {
                return Enum.ToObject(t, raw is string ? long.Parse((string)raw, inv) : Convert.ToInt64(raw, inv));
            }

            if (t == typeof(string))
            {
                return raw is byte[] ? System.Text.Encoding.UTF8.GetString((byte[])raw) : Convert.ToString(raw, inv);
            }

            if (t == typeof(bool))
            {
                string text = raw as string;
                if (text != null)
                {
                    return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
                }

                return Convert.ToDouble(raw, inv) != 0;
            }

            if (t == typeof(DateTime))
            {
                string text = Convert.ToString(raw, inv);
                DateTime parsed;
                if (DateTime.TryParseExact(text, DateFormats, inv, DateTimeStyles.None, out parsed))
                {
                    return DateTime.SpecifyKind(parsed, DateTimeKind.Unspecified);
                }

                return DateTime.SpecifyKind(DateTime.Parse(text, inv), DateTimeKind.Unspecified);
            }

            if (t == typeof(Guid))
            {
                return raw is byte[] ? new Guid((byte[])raw) : Guid.Parse(Convert.ToString(raw, inv));
            }

            if (t == typeof(decimal))
            {
                if (raw is string)
                {
                    return decimal.Parse((string)raw, NumberStyles.Float, inv);
                }

                return Convert.ToDecimal(raw, inv);
            }

            if (t == typeof(TimeSpan))
            {
                return TimeSpan.FromSeconds(Convert.ToDouble(raw, inv));
            }

            if (t == typeof(char))
            {
                string text = Convert.ToString(raw, inv);
                return text.Length > 0 ? text[0] : '\0';
            }

            if (t == typeof(byte[]))
            {
                return raw as byte[] ?? System.Text.Encoding.UTF8.GetBytes(Convert.ToString(raw, inv));
            }

            if (t.IsPrimitive)
            {
                if (raw is string && (t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte)))
                {
                    return Convert.ChangeType(decimal.Parse((string)raw, NumberStyles.Float, inv), t, inv);
                }

                return Convert.ChangeType(raw, t, inv);
            }

            return raw;
        }

        /// <summary>The table definitions of the classes: their tables, ObjectType columns, indexes and link tables.</summary>
        public static DBTable[] BuildSchema(IEnumerable<XPClassInfo> classes)
        {
            Dictionary<string, DBTable> tables = new Dictionary<string, DBTable>(StringComparer.OrdinalIgnoreCase);
            List<DBTable> ordered = new List<DBTable>();
            Func<string, DBTable> get = name =>
            {
                DBTable table;
                if (!tables.TryGetValue(name, out table))
                {
                    table = new DBTable(name);
                    tables.Add(name, table);
                    ordered.Add(table);
                }

                return table;
            };

            foreach (XPClassInfo classInfo in classes)
            {
                Mapping mapping = classInfo.Mapping;
                if (mapping.Tables.Count == 0 || mapping.Key == null)
                {
                    continue;
                }

                foreach (TableMap map in mapping.Tables)
                {
                    DBTable table = get(map.Name);
                    string keyType = map.IsRoot && mapping.Key.IsIdentity
                        ? "INTEGER PRIMARY KEY AUTOINCREMENT"
                        : SqlType(StorageTypeOf(mapping.Key), mapping.Key.MappingFieldSize) + " PRIMARY KEY";
                    table.AddColumn(mapping.Key.MappingField, keyType);
                    foreach (XPMemberInfo member in map.Members)
                    {
                        table.AddColumn(member.MappingField, SqlType(StorageTypeOf(member), member.MappingFieldSize));
                        if (member.IsIndexed || member.ReferenceType != null)
                        {
                            table.AddIndex(member.MappingField, member.IsUniqueIndex);
                        }
                    }
                }

                foreach (XPMemberInfo member in classInfo.Members)
                {
                    if (!member.IsManyToMany)
                    {
                        continue;
                    }

                    LinkMap link = GetLink(member);
                    DBTable table = get(link.Table);
                    table.AddColumn("OID", "INTEGER PRIMARY KEY AUTOINCREMENT");
                    table.AddColumn(link.FirstColumn, KeySqlType(link.First.Owner));
                    table.AddColumn(link.SecondColumn, KeySqlType(link.Second.Owner));
                    table.AddIndex(link.FirstColumn, false);
                    table.AddIndex(link.SecondColumn, false);
                }
            }

            return ordered.ToArray();
        }
    }
}
