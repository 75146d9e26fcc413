/*
 * Persistent link object in tblMobPlanTypeLink that joins one MobilePlan to one
 * MobileContractCategory, with its own generated ID. Its Plan and Category references are the
 * reference ends of the associations whose collection ends are MobilePlan.CategoryRelations and
 * MobileContractCategory.PlanRelations. XPO keeps both ends in step, so assigning either reference
 * also places this object in the matching collection.
 */
namespace Expand.Data.Objects
{
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;

    [PersistentAttribute("tblMobPlanTypeLink")]
    public class MobileContractCategoryPlanRelation : BaseObject
    {
        private static MobileContractCategoryPlanRelation.FieldsClass _fields;
        private int _iD;
        private MobilePlan _plan;
        private MobileContractCategory _category;

        public MobileContractCategoryPlanRelation(UnitOfWork Session)
            : base(Session)
        {
        }


        public static MobileContractCategoryPlanRelation.FieldsClass Fields
        {
            get
            {
                if (_fields == null) { _fields = new MobileContractCategoryPlanRelation.FieldsClass(); }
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
        /// <summary>
        /// Stored in column PlanID. The association name must equal the one on
        /// MobilePlan.CategoryRelations, or the two ends will not pair.
        /// </summary>
        [Association("MobilePlan-CategoryRelations")]
        [PersistentAttribute("PlanID")]
        public MobilePlan Plan
        {
            get
            {
                return _plan;
            }
            set
            {
                SetPropertyValue<MobilePlan>("Plan", ref _plan, value);
            }
        }
        /// <summary>
        /// Stored in column TypeID, not a column named after the property, so SQL against the table
        /// uses TypeID for the category.
        /// </summary>
        [Association("MobileContractCategory-PlanRelations")]
        [PersistentAttribute("TypeID")]
        public MobileContractCategory Category
        {
            get
            {
                return _category;
            }
            set
            {
                SetPropertyValue<MobileContractCategory>("Category", ref _category, value);
            }

        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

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
            /// <summary>
            /// Hands GetNestedName("Plan") to MobilePlan.FieldsClass as its prefix, so operands
            /// such as the plan's Title can be built for queries over link rows.
            /// </summary>
            public MobilePlan.FieldsClass Plan
            {
                get
                {
                    return new MobilePlan.FieldsClass(GetNestedName("Plan"));
                }
            }
            public MobileContractCategory.FieldsClass Category
            {
                get
                {
                    return new MobileContractCategory.FieldsClass(GetNestedName("Category"));
                }
            }
        }
    }
}
