/*
 * Persistent call spend level in tblMobPlanCallSpend: a titled decimal amount that belongs to one
 * MobilePlan and can be marked Inactive. Its Plan reference is stored in PlanID and paired with
 * MobilePlan.CallSpends, so assigning it adds the row to that plan's collection. GetSortField
 * returns the path of Amount from the shared static Fields. Ordering therefore goes by amount even
 * though Title is the lookup display.
 */
namespace Expand.Data.Objects
{
    using Attributes.Data;
    using DevExpress.Data;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
    using Newtonsoft.Json;

    [PersistentAttribute("tblMobPlanCallSpend"), ActiveFlagField("Inactive")]
    public class MobilePlanCallSpend : BaseObject
    {
        private decimal _amount;
        private static MobilePlanCallSpend.FieldsClass _fields;
        private int _iD;
        private bool _inactive;
        private MobilePlan _plan;
        private string _title;

        public MobilePlanCallSpend(UnitOfWork Session) : base(Session) { }

        /// <summary>
        /// Decimal amount stored in a column of the same name. MobilePlanCommission points at rows
        /// of this type through its CallSpend reference.
        /// </summary>
        public decimal Amount
        {
            get
            {
                return _amount;
            }
            set
            {
                SetPropertyValue<decimal>("Amount", ref _amount, value);
            }
        }

        public static MobilePlanCallSpend.FieldsClass Fields
        {
            get
            {
                if (_fields == null) { _fields = new MobilePlanCallSpend.FieldsClass(); }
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
        /// The name Plan-CallSpend must match the attribute on MobilePlan.CallSpends for the two
        /// ends to pair.
        /// </summary>
        [PersistentAttribute("PlanID"), Association("Plan-CallSpend")]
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

        [LookupColumn("Title", ColumnSortOrder.Ascending), LookupDisplay]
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
        /// Unlike the MRO classes, this reads Amount through the shared Fields, so a first call
        /// here also creates that instance. For example, call spends of 10 and 25 sort 10 first
        /// whatever their titles.
        /// </summary>
        public static string GetSortField()
        {
            return Fields.Amount.PropertyName;
        }

        public override string ToString()
        {
            return Title;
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

            public OperandProperty Amount
            {
                get
                {
                    return new OperandProperty(GetNestedName("Amount"));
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

            /// <summary>
            /// Returns a MobilePlan.FieldsClass rooted at Plan, letting criteria reach plan
            /// properties from a call spend.
            /// </summary>
            public MobilePlan.FieldsClass Plan
            {
                get
                {
                    return new MobilePlan.FieldsClass(GetNestedName("Plan"));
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
