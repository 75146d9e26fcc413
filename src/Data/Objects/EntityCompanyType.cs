/*
 * Persists a company type lookup row in tblEntityCompanyType, with a title shown in lookups and an
 * Inactive flag named in the ActiveFlagField attribute.
 */
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Attributes.Data;

namespace Expand.Data.Objects;

[Persistent("tblEntityCompanyType")]
[ActiveFlagField("Inactive")]
public class EntityCompanyType : BaseObject
{
    private string _iD;

    private string _title;

    private bool _inactive;

    private int fID;


    public bool Inactive
    {
        get => _inactive;
        set => SetPropertyValue(nameof(Inactive), ref _inactive, value);
    }

    [Size(50)]
    [LookupColumn("Company Type", ColumnSortOrder.Ascending)]
    [LookupDisplay]
    public string Title
    {
        get => _title;
        set => SetPropertyValue(nameof(Title), ref _title, value);
    }

    /// <summary>
    /// Key(false) means the database does not generate this value, so the ID must be assigned
    /// before the row is saved.
    /// </summary>
    [Key(false)]
    public int ID
    {
        get => fID;
        set => SetPropertyValue(nameof(ID), ref fID, value);
    }

    public EntityCompanyType(UnitOfWork session) : base(session)
    {
    }

    /// <summary>
    /// Returns the title, which is null until one is set.
    /// </summary>
    public override string ToString() => Title;
}
