/*
 * Persistent bonus option in tblMobPlanBonusOptions: a titled, described option that belongs to
 * one MobilePlan through column PlanID. Both ends share the Plan-BonusOption association, so
 * setting Plan places the option in that plan's BonusOptions collection. The static Fields,
 * created on first read, offers operands for each property. Its Plan member returns a
 * MobilePlan.FieldsClass so criteria can reach plan properties through the reference.
 */
namespace Expand.Data.Objects
{
    using Attributes.Data;
    using DevExpress.Data.Filtering;
    using DevExpress.Data;
    using DevExpress.Xpo;

    [PersistentAttribute("tblMobPlanBonusOptions")]
    public class MobilePlanBonusOption : BaseObject
    {
        private int _iD;
        private string _title;
        private string _description;
        private MobilePlan _plan;

        private static MobilePlanBonusOption.FieldsClass _fields;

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
        /// Lookup display value, listed by Title in ascending order.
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
                SetPropertyValue<string>(nameof(Title), ref _title, value);
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                SetPropertyValue<string>("Description", ref _description, value);
            }
        }

        /// <summary>
        /// Stored as PlanID. A null Plan leaves the option outside every plan's BonusOptions.
        /// </summary>
        [Association("Plan-BonusOption"), PersistentAttribute("PlanID")]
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

        public MobilePlanBonusOption(UnitOfWork Session) : base(Session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Returns Title unchanged, null when unset.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }

        public static MobilePlanBonusOption.FieldsClass Fields
        {
            get
            {
                if (_fields == null) { _fields = new MobilePlanBonusOption.FieldsClass(); }
                return _fields;
            }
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


            public OperandProperty Title
            {
                get
                {
                    return new OperandProperty(GetNestedName("Title"));
                }
            }

            public OperandProperty Description
            {
                get
                {
                    return new OperandProperty(GetNestedName("Description"));
                }
            }
            /// <summary>
            /// Passes the prefixed name Plan to MobilePlan.FieldsClass, so its operands describe
            /// paths through this reference, such as the plan's Title.
            /// </summary>
            public MobilePlan.FieldsClass Plan
            {
                get
                {
                    return new MobilePlan.FieldsClass(GetNestedName("Plan"));
                }
            }
        }
    }
}
