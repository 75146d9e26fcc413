/*
 * Maps one row of tblMobPhonesAvailableLink to XPO, tying a Part (phone) to a MobilePlan and a
 * MobilePlanCallSpend. Every setter goes through SetPropertyValue, so the owning session sees each
 * change. The static Fields tree supplies typed criteria paths. OnGetPropertyError lets bound
 * editors flag any of the three references left empty as a critical error.
 */
using Expand.Extensions;
using DevExpress.Xpo;

namespace Expand.Data.Objects
{
    [Persistent("tblMobPhonesAvailableLink")]
    public class MobilePlanPhoneAvailability : BaseObject
    {
        int _iD;
        Part _phone;
        MobilePlan _plan;
        MobilePlanCallSpend _callspend;

        static FieldsClass _fields;
        /// <summary>
        /// Builds typed criteria paths: each member wraps GetNestedName, so a set created with a
        /// prefix yields nested paths. Reference members return the target class's own FieldsClass,
        /// so paths can chain. For example, Fields.Plan returns a MobilePlan.FieldsClass built from
        /// the nested name "Plan", and its members extend that path.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass
        {
            /// <summary>
            /// Kept as a constant so the PhoneCostCodeID operand below and any caller needing the
            /// literal field name share one spelling.
            /// </summary>
            public const string PhoneCostCodeIDFieldName = "PhoneCostCodeID";
            public FieldsClass()
            {
            }

            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public DevExpress.Data.Filtering.OperandProperty ID { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName("ID")); } }

            public DevExpress.Data.Filtering.OperandProperty PhoneCostCodeID { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(PhoneCostCodeIDFieldName)); } }

            public Part.FieldsClass Phone { get { return new Part.FieldsClass(GetNestedName("Phone")); } }

            public MobilePlan.FieldsClass Plan { get { return new MobilePlan.FieldsClass(GetNestedName("Plan")); } }

            public MobilePlanCallSpend.FieldsClass Callspend { get { return new MobilePlanCallSpend.FieldsClass(GetNestedName("Callspend")); } }

        }

        static FieldsClass fFields;

        public MobilePlanPhoneAvailability(UnitOfWork Session) : base(Session) { }
        /// <summary>
        /// Key(true) lets XPO generate the identifier when the row is first saved.
        /// </summary>
        [Key(true)]
        public int ID
        {
            get { return _iD; }
            set
            {
                SetPropertyValue(nameof(ID), ref _iD, value);
            }
        }

        [Association]
        public Part Phone
        {
            get { return _phone; }
            set
            {
                SetPropertyValue(nameof(Phone), ref _phone, value);
            }
        }

        /// <summary>
        /// Stored in the PlanID column rather than a column named after the property, and Callspend
        /// likewise maps to PlanCallSpendID.
        /// </summary>
        [Persistent("PlanID")]
        public MobilePlan Plan
        {
            get { return _plan; }
            set
            {
                SetPropertyValue(nameof(Plan), ref _plan, value);
            }
        }

        [Persistent("PlanCallSpendID")]
        public MobilePlanCallSpend Callspend
        {
            get { return _callspend; }
            set
            {
                SetPropertyValue(nameof(Callspend), ref _callspend, value);
            }
        }

        /// <summary>
        /// The checks run in order and return on the first hit, so each query reports at most one
        /// message. A property name matching none of the three, or a reference that is already set,
        /// leaves info untouched.
        /// </summary>
        public override void OnGetPropertyError(string propertyName, DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
        {
            if (Fields.Callspend.Is(propertyName) && Callspend == null)
            {
                info.ErrorText = "Callspend must be entered";
                info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                return;
            }
            if (Fields.Phone.Is(propertyName) && Phone == null)
            {
                info.ErrorText = "Phone must be entered";
                info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                return;
            }
            if (Fields.Plan.Is(propertyName) && Plan == null)
            {
                info.ErrorText = "Plan must be entered";
                info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                return;
            }
        }

        /// <summary>
        /// Created on first access, then shared by every instance and caller.
        /// </summary>
        public static FieldsClass Fields
        {
            get
            {
                if (_fields == null)
                    _fields = new FieldsClass();
                return _fields;
            }
        }
    }
}
