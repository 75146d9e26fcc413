/*
 * Defines a persisted account status lookup row, mapped to tblEntityAccountStatus, with a title,
 * description, colours and flags for default and inactive. When IsDefault is set to true on a live
 * object, the setter walks every status the session returns. It clears the flag on each of the
 * others and saves them, so only this row keeps it. The nested FieldsClass builds criteria
 * operands for each property, and the static Fields instance is created on first use and then
 * shared.
 */
using System.ComponentModel;
using System.Data.SqlTypes;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Expand.Attributes.Data;
using System.Drawing;
using DevExpress.Utils;
namespace Expand.Data.Objects;

[Persistent("tblEntityAccountStatus")]
[DefaultField("IsDefault")]
[ActiveFlagField("Inactive")]
public class EntityAccountStatus : BaseObject
{
    private bool _isDefault;

    private int fID;

    private string fDescription;

    private string fTitle;

    private bool _inactive;

    /// <summary>
    /// Cached criteria helper behind Fields; it stays null until Fields is first read.
    /// </summary>
    private static FieldsClass fFields = null;

    public bool IsDefault
    {
        get => _isDefault;
        set
        {
            SetPropertyValue("IsDefault", ref _isDefault, value);
            // IsLoading stops the reset from running while XPO fills the object from the database,
            // and only a true value starts it. The other rows are cleared by passing false, so
            // their setters do not repeat the loop.
            if (!IsLoading && value)
                using (var labourGradings = new XPCollection<EntityAccountStatus>(Session))
                {
                    foreach (EntityAccountStatus tblAccStatus in labourGradings)
                        if (!ReferenceEquals(tblAccStatus, this) && tblAccStatus.IsDefault)
                        {
                            tblAccStatus.IsDefault = false;
                            // Each demoted row is saved at once, while this object itself is not
                            // saved here.
                            tblAccStatus.Save();
                        }
                }
        }
    }

    /// <summary>
    /// Returns the operand for the IsDefault column, which is the same field named in the
    /// DefaultField attribute on the class.
    /// </summary>
    public static OperandProperty GetDefaultProperty() => Fields.IsDefault;

    /// <summary>
    /// Key(true) lets the database generate the value, which is stored in the ASID column.
    /// </summary>
    [Key(true)]
    [Persistent("ASID")]
    public int ID
    {
        get => fID;
        set => SetPropertyValue("ID", ref fID, value);
    }

    public string Description
    {
        get => fDescription;
        set => SetPropertyValue("Description", ref fDescription, value);
    }

    /// <summary>
    /// Capped at 50 characters and used as the sorted display text in lookups. ToString returns it
    /// too, so a status with no title gives null.
    /// </summary>
    [Size(50)]
    [LookupDisplay]
    [LookupColumn("Account Status", ColumnSortOrder.Ascending)]
    public string Title
    {
        get => fTitle;
        set => SetPropertyValue("Title", ref fTitle, value);
    }

    public bool Inactive
    {
        get => _inactive;
        set => SetPropertyValue("Inactive", ref _inactive, value);
    }

    /// <summary>
    /// Both colours start as Transparent until they are set or loaded, and ColorConverter turns
    /// them to and from a storable form.
    /// </summary>
    private Color fBackColor = Color.Transparent;

    [ValueConverter(typeof(ColorConverter))]
    [Persistent]
    public Color BackColor
    {
        get => fBackColor;
        set => SetPropertyValue(Fields.BackColor.PropertyName, ref fBackColor, value);
    }

    private Color fForeColor = Color.Transparent;

    [Persistent]
    [ValueConverter(typeof(ColorConverter))]
    public Color ForeColor
    {
        get => fForeColor;
        set => SetPropertyValue(Fields.ForeColor.PropertyName, ref fForeColor, value);
    }

    /// <summary>
    /// The constants give the property names as strings, and each operand property passes them
    /// through GetNestedName using the name given to the constructor, so the same class serves
    /// criteria on related objects.
    /// </summary>
    public class FieldsClass : BaseObject.FieldsClass
    {
        public const string IsDefaultFieldName = "IsDefault";

        public const string IDFieldName = "ID";

        public const string DescriptionFieldName = "Description";

        public const string TitleFieldName = "Title";

        public const string InactiveFieldName = "Inactive";
        public const string BackColorFieldName = "BackColor";
        public const string ForeColorFieldName = "ForeColor";
        public FieldsClass()
        {
        }

        public FieldsClass(string propertyName) : base(propertyName)
        {
        }

        public OperandProperty IsDefault => new(GetNestedName(IsDefaultFieldName));

        public OperandProperty ID => new(GetNestedName(IDFieldName));

        public OperandProperty Description => new(GetNestedName(DescriptionFieldName));

        public OperandProperty Title => new(GetNestedName(TitleFieldName));

        public OperandProperty Inactive => new(GetNestedName(InactiveFieldName));

        public OperandProperty BackColor => new(GetNestedName(BackColorFieldName));

        public OperandProperty ForeColor => new(GetNestedName(ForeColorFieldName));
    }

    public EntityAccountStatus(UnitOfWork Session) : base(Session)
    {
    }

    public override void AfterConstruction()
    {
        base.AfterConstruction();
    }

    public override string ToString() => Title;

    /// <summary>
    /// Created on first read and then reused; the new keyword hides the base class's Fields.
    /// </summary>
    public new static FieldsClass Fields => fFields ??= new FieldsClass();
}
