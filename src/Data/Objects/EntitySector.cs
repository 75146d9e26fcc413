/*
 * Persists a sector lookup row in tblEntitySector with a title and an Inactive flag, the flag
 * being named in the ActiveFlagField attribute. The nested FieldsClass supplies criteria operands
 * for the three properties, and the static Fields instance is created once and then shared.
 */
using System.ComponentModel;
using System.Data.SqlTypes;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Attributes.Data;
using DevExpress.Xpo.DB;

namespace Expand.Data.Objects;

[Persistent("tblEntitySector")]
[ActiveFlagField("Inactive")]
public class EntitySector : BaseObject
{
    public class FieldsClass : BaseObject.FieldsClass
    {
        public FieldsClass()
        {
        }

        public FieldsClass(string propertyName) : base(propertyName)
        {
        }

        public OperandProperty Inactive => new(GetNestedName("Inactive"));

        public OperandProperty Title => new(GetNestedName("Title"));

        public OperandProperty ID => new(GetNestedName("ID"));
    }

    private bool _inactive;

    public bool Inactive
    {
        get => _inactive;
        set => SetPropertyValue(nameof(Inactive), ref _inactive, value);
    }

    private string fTitle;

    private int fID;

    /// <summary>
    /// Called Title in code but stored in the Description column, capped at 50 characters, and used
    /// as the sorted display column in lookups.
    /// </summary>
    [Size(50)]
    [Persistent("Description")]
    [LookupColumn("Sector", ColumnSortOrder.Ascending)]
    [LookupDisplay]
    public string Title
    {
        get => fTitle;
        set => SetPropertyValue(nameof(Title), ref fTitle, value);
    }

    /// <summary>
    /// Key(true) lets the database generate the value.
    /// </summary>
    [Key(true)]
    public int ID
    {
        get => fID;
        set => SetPropertyValue(nameof(ID), ref fID, value);
    }

    public EntitySector(UnitOfWork Session) : base(Session)
    {
    }

    public override void AfterConstruction()
    {
        base.AfterConstruction();
    }

    private static FieldsClass _fields;

    /// <summary>
    /// Built on first read and then reused; it hides the base class's Fields.
    /// </summary>
    public new static FieldsClass Fields => _fields ??= new FieldsClass();

    /// <summary>
    /// Returns the title, which is null until one is set.
    /// </summary>
    public override string ToString() => Title;
}
