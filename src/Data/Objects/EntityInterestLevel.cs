/*
 * Persists one interest record for a client in tblEntityInterestLevel, with an optional follow-up
 * date and comment. It ties the client to an interest level, a lead source, a dealer, a sales
 * person, a product group and a sale. Each property only stores its value through
 * SetPropertyValue, with no logic across properties, so callers set the related objects
 * independently. The legacy lead source column stays mapped but is marked obsolete. The nested
 * FieldsClass returns nested FieldsClass instances for related objects so criteria can reach into
 * them, and the static Fields instance is shared.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace Expand.Data.Objects;

[Persistent("tblEntityInterestLevel")]
public class EntityInterestLevel : BaseObject
{
    public class FieldsClass : BaseObject.FieldsClass
    {
        public FieldsClass()
        {
        }

        public FieldsClass(string propertyName) : base(propertyName)
        {
        }

        public Entity.FieldsClass Client => new(GetNestedName("Client"));

        public OperandProperty ID => new(GetNestedName("ID"));

        public InterestLevel.FieldsClass InterestLevel => new(GetNestedName("InterestLevel"));

        /// <summary>
        /// Marked obsolete like the property it names, so any use of this path also raises a
        /// compiler warning.
        /// </summary>
        [Obsolete]
        public LeadSourceLegacy.FieldsClass LeadSourceLegacy => new(GetNestedName("LeadSourceLegacy"));

        public OperandProperty FollowUpOn => new(GetNestedName("FollowUpOn"));

        public OperandProperty Comment => new(GetNestedName("Comment"));

        public Dealer.FieldsClass Dealer => new(GetNestedName("Dealer"));

        public LeadSource.FieldsClass LeadSource => new(GetNestedName("LeadSource"));

        public OperandProperty LeadSourceCustom => new(GetNestedName("LeadSourceCustom"));

        public User.FieldsClass SalePerson => new(GetNestedName("SalePerson"));

        public ProductGroup.FieldsClass ProductGroup => new(GetNestedName("ProductGroup"));

        public Sale.FieldsClass Sale => new(GetNestedName("Sale"));

        /// <summary>
        /// The new keyword hides constants of the same name in the base FieldsClass.
        /// </summary>
        public new const string ClientFieldName = "Client";

        public new const string IDFieldName = "ID";

        public const string InterestLevelFieldName = "InterestLevel";

        public const string LeadSourceLegacyFieldName = "LeadSourceLegacy";

        public const string FollowUpOnFieldName = "FollowUpOn";

        public const string CommentFieldName = "Comment";

        public const string DealerFieldName = "Dealer";

        public const string LeadSourceFieldName = "LeadSource";

        public const string LeadSourceCustomFieldName = "LeadSourceCustom";

        public const string SalePersonFieldName = "SalePerson";

        public const string ProductGroupFieldName = "ProductGroup";

        public const string SaleFieldName = "Sale";
    }

    /// <summary>
    /// Nullable, so a record can exist with no follow-up date.
    /// </summary>
    private DateTime? fFollowUpOn;

    private string fComment;
    private Entity fClient;

    private int fID;
    private InterestLevel fInterestLevel;
    private LeadSourceLegacy fLeadSourceLegacy;
    private Dealer _dealer;
    private LeadSource fLeadSource;
    private string _leadSourceCustom;

    private User fSalePerson;

    private ProductGroup fProductGroup;

    private Sale fSale;

    /// <summary>
    /// Stored in the CLID column; the association name pairs it with the interest level collection
    /// on Entity.
    /// </summary>
    [Persistent("CLID")]
    [Association("Client-InterestLevels", typeof(Entity))]
    public Entity Client
    {
        get => fClient;
        set => SetPropertyValue(nameof(Client), ref fClient, value);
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

    public InterestLevel InterestLevel
    {
        get => fInterestLevel;
        set => SetPropertyValue(nameof(InterestLevel), ref fInterestLevel, value);
    }

    /// <summary>
    /// Still mapped to the intLeadSourceID column, so existing data loads and saves, but any code
    /// that uses it gets an obsolete warning.
    /// </summary>
    [Obsolete("Replaced by tblLeadsource")]
    [Persistent("intLeadSourceID")]
    public LeadSourceLegacy LeadSourceLegacy
    {
        get => fLeadSourceLegacy;
        set => SetPropertyValue(nameof(LeadSourceLegacy), ref fLeadSourceLegacy, value);
    }

    public DateTime? FollowUpOn
    {
        get => fFollowUpOn;
        set => SetPropertyValue(nameof(FollowUpOn), ref fFollowUpOn, value);
    }

    /// <summary>
    /// Unlimited size, so the comment has no fixed length cap.
    /// </summary>
    [Size(SizeAttribute.Unlimited)]
    public string Comment
    {
        get => fComment;
        set => SetPropertyValue(nameof(Comment), ref fComment, value);
    }

    public Dealer Dealer
    {
        get => _dealer;
        set => SetPropertyValue(nameof(Dealer), ref _dealer, value);
    }

    public LeadSource LeadSource
    {
        get => fLeadSource;
        set => SetPropertyValue(nameof(LeadSource), ref fLeadSource, value);
    }

    /// <summary>
    /// Free text stored beside the LeadSource reference; nothing here keeps the two in step.
    /// </summary>
    public string LeadSourceCustom
    {
        get => _leadSourceCustom;
        set => SetPropertyValue(nameof(LeadSourceCustom), ref _leadSourceCustom, value);
    }

    /// <summary>
    /// Sales Rep associated with this level
    /// </summary>
    [Persistent("intRepID")]
    public User SalePerson
    {
        get => fSalePerson;
        set => SetPropertyValue(nameof(SalePerson), ref fSalePerson, value);
    }

    /// <summary>
    /// Product Group that this Interest Level field value applies
    /// </summary>
    public ProductGroup ProductGroup
    {
        get => fProductGroup;
        set => SetPropertyValue(nameof(ProductGroup), ref fProductGroup, value);
    }

    /// <summary>
    /// Stored in the SID column.
    /// </summary>
    [Persistent("SID")]
    public Sale Sale
    {
        get => fSale;
        set => SetPropertyValue(nameof(Sale), ref fSale, value);
    }

    public EntityInterestLevel(UnitOfWork Session) : base(Session)
    {
    }

    public override void AfterConstruction()
    {
        base.AfterConstruction();
    }

    /// <summary>
    /// Always returns an empty string, so anything that shows records through ToString displays
    /// nothing for them.
    /// </summary>
    public override string ToString() => "";

    private static FieldsClass _fields;

    /// <summary>
    /// Built on first read and then reused.
    /// </summary>
    public new static FieldsClass Fields => _fields ??= new FieldsClass();
}
