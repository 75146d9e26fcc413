// Stand-in for DevExpress XPO (persistence on SQLite): only the members this project calls.
// The mapping attributes read by the metadata (XPClassInfo/XPMemberInfo).
using System;

namespace DevExpress.Xpo
{
    /// <summary>On a class: the table name. On a property or field: the column name; makes a private field persistent.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = false)]
    public sealed class PersistentAttribute : Attribute
    {
        public PersistentAttribute()
        {
        }

        public PersistentAttribute(string mapTo)
        {
            MapTo = mapTo;
        }

        internal string MapTo { get; }
    }

    /// <summary>Excludes a class or member from storage.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = false)]
    public sealed class NonPersistentAttribute : Attribute
    {
    }

    /// <summary>The column size of a string member; Unlimited (-1) is unbounded text.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class SizeAttribute : Attribute
    {
        public const int Unlimited = -1;

        public SizeAttribute(int size)
        {
            Size = size;
        }

        public int Size { get; }
    }

    /// <summary>Marks the key member; AutoGenerate on an int key makes it an identity column.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class KeyAttribute : Attribute
    {
        public KeyAttribute()
        {
        }

        public KeyAttribute(bool autoGenerate)
        {
            AutoGenerate = autoGenerate;
        }

        public bool AutoGenerate { get; set; }
    }

    /// <summary>Links a reference and a collection (one-to-many) or two collections (many-to-many) by name.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class AssociationAttribute : Attribute
    {
        public AssociationAttribute()
        {
            Name = string.Empty;
        }

        public AssociationAttribute(string name)
        {
            Name = name ?? string.Empty;
        }

        public AssociationAttribute(string name, Type elementType)
            : this(name)
        {
            ElementType = elementType;
        }

        internal string Name { get; }

        internal Type ElementType { get; }

        public bool UseAssociationNameAsIntermediateTableName { get; set; }
    }

    /// <summary>The referenced or collected objects are owned: they are deleted with the owner.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class AggregatedAttribute : Attribute
    {
    }

    /// <summary>The member is loaded on first access (GetDelayedPropertyValue).</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class DelayedAttribute : Attribute
    {
        public DelayedAttribute()
        {
        }

        public DelayedAttribute(bool updateModifiedOnly)
        {
            UpdateModifiedOnly = updateModifiedOnly;
        }

        internal bool UpdateModifiedOnly { get; }
    }

    /// <summary>Converts the member value to and from a storage type.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ValueConverterAttribute : Attribute
    {
        public ValueConverterAttribute(Type converterType)
        {
            Converter = (Metadata.ValueConverter)Activator.CreateInstance(converterType);
        }

        internal Metadata.ValueConverter Converter { get; }
    }

    public enum MapInheritanceType
    {
        ParentTable,
        OwnTable
    }

    /// <summary>ParentTable stores a derived class in its parent's table; OwnTable (the default) in a table of its own joined on the key.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class MapInheritanceAttribute : Attribute
    {
        public MapInheritanceAttribute(MapInheritanceType mapType)
        {
            MapType = mapType;
        }

        internal MapInheritanceType MapType { get; }
    }

    /// <summary>Creates an index on the column; Unique makes it a unique index.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class IndexedAttribute : Attribute
    {
        public bool Unique { get; set; }
    }

    /// <summary>No foreign key constraint for the reference (the SQLite store creates none anyway).</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class NoForeignKeyAttribute : Attribute
    {
    }

    /// <summary>This member value is stored as NULL (and NULL reads back as it).</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class NullValueAttribute : Attribute
    {
        public NullValueAttribute(string value)
        {
            Value = value;
        }

        internal object Value { get; }
    }

    /// <summary>The member is computed from a criteria expression; it is not stored.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class PersistentAliasAttribute : Attribute
    {
        public PersistentAliasAttribute(string aliasExpression)
        {
            AliasExpression = aliasExpression;
        }

        public string AliasExpression { get; }
    }

    /// <summary>A caption for a member.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public DisplayNameAttribute(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; }
    }
}
