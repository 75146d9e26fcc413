/*
 * Persistent commission row in tblMobCommission giving a decimal amount against a plan, a plan
 * term and a call spend. Only the Plan reference takes part in an association, the unnamed one
 * matched with MobilePlan.Commissions. CallSpend and Term are stored in CallSpendID and PlanTermID
 * and declared without Association. The static Fields, created on first read, returns a nested
 * FieldsClass for each reference so criteria can reach into the plan, call spend and term.
 */
namespace Expand.Data.Objects
{
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;

    [PersistentAttribute("tblMobCommission")]
    public class MobilePlanCommission : BaseObject
    {
        private static MobilePlanCommission.FieldsClass _fields;
        private MobilePlanCallSpend _callSpend;
        /// <summary>
        /// Backs Amount, whose column is Commission.
        /// </summary>
        private decimal _commission;
        private int _iD;
        private MobilePlan _plan;
        private MobilePlanTerm _term;

        public MobilePlanCommission(UnitOfWork Session) : base(Session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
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
        /// Property Amount is stored in column Commission, so criteria use Amount while SQL uses
        /// Commission.
        /// </summary>
        [PersistentAttribute("Commission")]
        public decimal Amount
        {
            get
            {
                return _commission;
            }
            set
            {
                SetPropertyValue<decimal>("Amount", ref _commission, value);
            }
        }

        /// <summary>
        /// Has no Association attribute, so setting it changes only CallSpendID and adds nothing to
        /// any collection on MobilePlanCallSpend.
        /// </summary>
        [PersistentAttribute("CallSpendID")]
        public MobilePlanCallSpend CallSpend
        {
            get
            {
                return _callSpend;
            }
            set
            {
                SetPropertyValue<MobilePlanCallSpend>("CallSpend", ref _callSpend, value);
            }
        }

        /// <summary>
        /// Stored in PlanID. The unnamed Association pairs by type with MobilePlan.Commissions, so
        /// setting this adds the commission to that plan's collection.
        /// </summary>
        [PersistentAttribute("PlanID"), Association]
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
        /// Reference stored in PlanTermID, also declared without an association.
        /// </summary>
        [PersistentAttribute("PlanTermID")]
        public MobilePlanTerm Term
        {
            get
            {
                return _term;
            }
            set
            {
                SetPropertyValue<MobilePlanTerm>("Term", ref _term, value);
            }
        }

        public static MobilePlanCommission.FieldsClass Fields
        {
            get
            {
                if (_fields == null) { _fields = new MobilePlanCommission.FieldsClass(); }
                return _fields;
            }
        }
        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }

            /// <summary>
            /// Const names for Amount and ID for places that need a compile-time string. The
            /// reference members have none.
            /// </summary>
            public const string AmountFieldName = "Amount";
            public FieldsClass(string propertyName) :
                base(propertyName)
            {
            }
            public OperandProperty Amount
            {
                get
                {
                    return new OperandProperty(GetNestedName(AmountFieldName));
                }
            }
            /// <summary>
            /// Nested FieldsClass rooted at CallSpend, so criteria can test the call spend's Amount
            /// or Title from a commission.
            /// </summary>
            public MobilePlanCallSpend.FieldsClass CallSpend
            {
                get
                {
                    return new MobilePlanCallSpend.FieldsClass(GetNestedName("CallSpend"));
                }
            }
            public const string IDFieldName = "ID";
            public OperandProperty ID
            {
                get
                {
                    return new OperandProperty(GetNestedName(IDFieldName));
                }
            }
            public MobilePlan.FieldsClass Plan
            {
                get
                {
                    return new MobilePlan.FieldsClass(GetNestedName("Plan"));
                }
            }
            public MobilePlanTerm.FieldsClass Term
            {
                get
                {
                    return new MobilePlanTerm.FieldsClass(GetNestedName("Term"));
                }
            }
        }
    }
}
