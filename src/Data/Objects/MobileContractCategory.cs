/*
 * Persistent XPO object for a row of tblMobTypes: a category with availability flags, a title and
 * two separate links to MobilePlan. Each setter goes through SetPropertyValue so the session sees
 * the change. Setting IsMROAvailable to true can also switch IsPlanAvailable on. Plans are reached
 * either through PlanRelations, which holds explicit link objects, or through Plans, a
 * many-to-many whose intermediate table is named after its association. The nested FieldsClass,
 * reached through the lazily created static Fields, builds criteria operands so queries can name
 * properties without string literals.
 */
namespace Expand.Data.Objects
{
    using Attributes.Data;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;

    /// <summary>
    /// Maps the class to table tblMobTypes and names Inactive as the property given to
    /// ActiveFlagField.
    /// </summary>
    [PersistentAttribute("tblMobTypes"), ActiveFlagField("Inactive")]
    public class MobileContractCategory : BaseObject
    {
        /// <summary>
        /// Shared FieldsClass instance, created on the first read of Fields and reused after that.
        /// </summary>
        private static MobileContractCategory.FieldsClass _fields;
        private int _iD;
        private bool _inactive;
        private bool _isMROAvailable;
        private bool _isPhoneAvailable;
        private bool _isPhonePlan;
        private bool _isPlanAvailable;
        private bool _isSimCardAvailable;
        private string _title;

        public MobileContractCategory(UnitOfWork Session)
            : base(Session)
        {
        }

        public static MobileContractCategory.FieldsClass Fields
        {
            get
            {
                if (_fields == null) { _fields = new MobileContractCategory.FieldsClass(); }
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
        /// Turning this flag on also turns IsPlanAvailable on, but only when IsReady() returns
        /// true. Turning it off leaves IsPlanAvailable as it was. For example, setting true on a
        /// ready object gives IsMROAvailable=true and IsPlanAvailable=true, and a later false still
        /// leaves IsPlanAvailable=true.
        /// </summary>
        public bool IsMROAvailable
        {
            get
            {
                return _isMROAvailable;
            }
            set
            {
                SetPropertyValue<bool>("IsMROAvailable", ref _isMROAvailable, value);
                // The cascade is gated on the base class's IsReady(). A value assigned while that
                // check is false is stored without touching IsPlanAvailable.
                if (IsReady())
                {
                    if (IsMROAvailable == true)
                    {
                        IsPlanAvailable = true;
                    }
                }
            }
        }
        public bool IsPhoneAvailable
        {
            get
            {
                return _isPhoneAvailable;
            }
            set
            {
                SetPropertyValue<bool>("IsPhoneAvailable", ref _isPhoneAvailable, value);
            }
        }
        public bool IsPhonePlan
        {
            get
            {
                return _isPhonePlan;
            }
            set
            {
                SetPropertyValue<bool>("IsPhonePlan", ref _isPhonePlan, value);
            }
        }
        public bool IsPlanAvailable
        {
            get
            {
                return _isPlanAvailable;
            }
            set
            {
                SetPropertyValue<bool>("IsPlanAvailable", ref _isPlanAvailable, value);
            }
        }
        public bool IsSimCardAvailable
        {
            get
            {
                return _isSimCardAvailable;
            }

            set
            {
                SetPropertyValue<bool>("IsSimCardAvailable", ref _isSimCardAvailable, value);
            }
        }
        /// <summary>
        /// Collection end of the MobileContractCategory-PlanRelations association. It holds the
        /// MobileContractCategoryPlanRelation objects whose Category points here, and the name must
        /// match the attribute on that property.
        /// </summary>
        [Association("MobileContractCategory-PlanRelations")]
        public XPCollection<MobileContractCategoryPlanRelation> PlanRelations
        {
            get
            {
                return GetCollection<MobileContractCategoryPlanRelation>("PlanRelations");
            }
        }
        /// <summary>
        /// Many-to-many with MobilePlan.Categories. UseAssociationNameAsIntermediateTableName
        /// stores the pairs in a table named tblMobTypes-Plans, apart from the link rows behind
        /// PlanRelations, so a plan added here does not show up there.
        /// </summary>
        [Association("tblMobTypes-Plans", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<MobilePlan> Plans
        {
            get
            {
                return GetCollection<MobilePlan>("Plans");
            }
        }
        /// <summary>
        /// Marked as the lookup display value, with an ascending Title lookup column.
        /// </summary>
        [LookupDisplay]
        [LookupColumn("Title", DevExpress.Data.ColumnSortOrder.Ascending)]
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
        /// Returns Title as it stands, so an object without a title yields null.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// Each getter returns a new OperandProperty built from GetNestedName. The string passed
        /// must equal the property name, since criteria made from it are resolved by name.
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
            public OperandProperty IsMROAvailable
            {
                get
                {
                    return new OperandProperty(GetNestedName("IsMROAvailable"));
                }
            }
            public OperandProperty IsPhoneAvailable
            {
                get
                {
                    return new OperandProperty(GetNestedName("IsPhoneAvailable"));
                }
            }
            public OperandProperty IsPhonePlan
            {
                get
                {
                    return new OperandProperty(GetNestedName("IsPhonePlan"));
                }
            }
            public OperandProperty IsPlanAvailable
            {
                get
                {
                    return new OperandProperty(GetNestedName("IsPlanAvailable"));
                }
            }
            public OperandProperty IsSimCardAvailable
            {
                get
                {
                    return new OperandProperty(GetNestedName("IsSimCardAvailable"));
                }
            }
            public OperandProperty PlanRelations
            {
                get
                {
                    return new OperandProperty(GetNestedName("PlanRelations"));
                }
            }
            public OperandProperty Plans
            {
                get
                {
                    return new OperandProperty(GetNestedName("Plans"));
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
