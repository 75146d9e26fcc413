/*
 * Persistent plan row in tblMobPlans and the hub of the plan objects: it owns collections of bonus
 * options, call spends and commissions, and links to categories and terms. Each owned collection
 * is an XPO association whose other end is a Plan reference on the child, so assigning the child's
 * Plan adds it here. Categories are reached two ways, through CategoryRelations link objects and
 * through the Categories many-to-many, and the two are stored apart. The static Fields, created on
 * first read, supplies criteria operands.
 */
namespace Expand.Data.Objects
{
    using Attributes.Data;
    using DevExpress.Data;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;

    [PersistentAttribute("tblMobPlans"), ActiveFlagField("Inactive")]
    public class MobilePlan : BaseObject
    {
        private static MobilePlan.FieldsClass _fields;
        private int _iD;
        private bool _inactive;
        private string _title;

        public MobilePlan(UnitOfWork Session) : base(Session) { }

        /// <summary>
        /// Paired with MobilePlanBonusOption.Plan by the Plan-BonusOption name. The
        /// expression-bodied getter calls GetCollection on each read, keyed by nameof so key and
        /// property stay matched.
        /// </summary>
        [Association("Plan-BonusOption")]
        public XPCollection<MobilePlanBonusOption> BonusOptions => GetCollection<MobilePlanBonusOption>(nameof(BonusOptions));

        /// <summary>
        /// Paired with MobilePlanCallSpend.Plan through the Plan-CallSpend association name.
        /// </summary>
        [Association("Plan-CallSpend")]
        public XPCollection<MobilePlanCallSpend> CallSpends => GetCollection<MobilePlanCallSpend>(nameof(CallSpends));

        /// <summary>
        /// Unnamed association, which XPO pairs by type with MobilePlanCommission.Plan.
        /// </summary>
        [Association]
        public XPCollection<MobilePlanCommission> Commissions => GetCollection<MobilePlanCommission>(nameof(Commissions));

        public static MobilePlan.FieldsClass Fields
        {
            get
            {
                if (_fields == null) { _fields = new MobilePlan.FieldsClass(); }
                return _fields;
            }
        }

        [Key(true)]
        public int ID
        {
            get
            {
                return _iD;
            }
            set
            {
                SetPropertyValue<int>("ID", ref _iD, value);
            }
        }

        public bool Inactive
        {
            get
            {
                return _inactive;
            }
            set
            {
                SetPropertyValue<bool>("Inactive", ref _inactive, value);
            }
        }

        /// <summary>
        /// Collection end of MobilePlan-CategoryRelations, holding the
        /// MobileContractCategoryPlanRelation rows whose Plan is this object.
        /// </summary>
        [Association("MobilePlan-CategoryRelations")]
        public XPCollection<MobileContractCategoryPlanRelation> CategoryRelations
        {
            get
            {
                return GetCollection<MobileContractCategoryPlanRelation>("CategoryRelations");
            }
        }

        /// <summary>
        /// Other end of MobileContractCategory.Plans. The shared name tblMobTypes-Plans is also the
        /// intermediate table's name, so both attributes must keep the same name and flag.
        /// </summary>
        [Association("tblMobTypes-Plans", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<MobileContractCategory> Categories
        {
            get
            {
                return GetCollection<MobileContractCategory>("Categories");
            }
        }

        /// <summary>
        /// Many-to-many with MobilePlanTerm whose pairs sit in an intermediate table named
        /// tblMobPlanTermLink. The other side must carry the same association name.
        /// </summary>
        [Association("tblMobPlanTermLink", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<MobilePlanTerm> Terms
        {
            get
            {
                return GetCollection<MobilePlanTerm>("Terms");
            }
        }

        /// <summary>
        /// Lookup display value, with an ascending Title lookup column.
        /// </summary>
        [LookupDisplay]
        [LookupColumn("Title", ColumnSortOrder.Ascending)]
        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                SetPropertyValue<string>("Title", ref _title, value);
            }
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Operands for collection properties name the collection itself. In criteria they are used
        /// with aggregates such as Exists or Count.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }

            public FieldsClass(string propertyName) :
                base(propertyName)
            {
            }

            public OperandProperty BonusOptions
            {
                get
                {
                    return new OperandProperty(GetNestedName("BonusOptions"));
                }
            }

            public OperandProperty CallSpends
            {
                get
                {
                    return new OperandProperty(GetNestedName("CallSpends"));
                }
            }

            public OperandProperty ID
            {
                get
                {
                    return new OperandProperty(GetNestedName("ID"));
                }
            }

            public OperandProperty Inactive
            {
                get
                {
                    return new OperandProperty(GetNestedName("Inactive"));
                }
            }

            public OperandProperty TermRelations
            {
                get
                {
                    return new OperandProperty(GetNestedName("TermRelations"));
                }
            }

            public OperandProperty CategoryRelations
            {
                get
                {
                    return new OperandProperty(GetNestedName("CategoryRelations"));
                }
            }

            public OperandProperty Categories
            {
                get
                {
                    return new OperandProperty(GetNestedName("Categories"));
                }
            }

            public OperandProperty Terms
            {
                get
                {
                    return new OperandProperty(GetNestedName("Terms"));
                }
            }

            public OperandProperty Title
            {
                get
                {
                    return new OperandProperty(GetNestedName("Title"));
                }
            }
        }
    }
}
