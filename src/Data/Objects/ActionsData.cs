/*
 * Persists two related business objects: ActionCategory, a priced catalogue entry with a code,
 * title, charge, cost and a hidden flag, and Action, a transaction line on a Job that takes its
 * prices from its category. Assigning an action's category copies the unit cost, forces quantity 1
 * for untimed categories and recomputes the sell price. The job's special-rate flag can replace
 * that sell price with a job-level charge. For timed categories, DateOfAction and EndTime set
 * Quantity as elapsed hours. Changes to an action's total sell or cost price are passed on to its
 * Job.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Core;
using Expand.Attributes.Data;
using static Expand.Security.SecuritySystem;
using Expand.Extensions;


namespace Expand.Data.Objects
{
    /// <summary>
    /// Stored in tblActionTypes; ActiveFlagField names Hidden as the activity flag, with true
    /// meaning the category is inactive.
    /// </summary>
    [
    DevExpress.Xpo.Persistent("tblActionTypes"),
    ActiveFlagField(nameof(Hidden), ActiveFlagFieldAttribute.ValueWhenTrueEnum.Inactive)]
    public class ActionCategory : BaseObject
    {
        #region Names
        /// <summary>
        /// Builds criteria paths for category properties. Each getter passes its field name through
        /// GetNestedName with the path given to the constructor, so Action's FieldsClass can hand
        /// out an instance created with GetNestedName("Category") and reach the same properties
        /// from an action.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass
        {
            /// <summary>
            /// These constants are property names, not column names: UnitCharge, for example, is
            /// stored in the ActionCharge column and Code in ActionName.
            /// </summary>
            public new const string UnitChargeFieldName = "UnitCharge";
            public new const string UnitCostFieldName = "UnitCost";
            public new const string TitleFieldName = "Title";
            public new const string IDFieldName = "ID";
            public new const string CodeFieldName = "Code";
            public new const string HiddenFieldName = "Hidden";
            public new const string HiddenOnFieldName = "HiddenOn";
            public new const string IsHelpdeskFieldName = "IsHelpdesk";
            public new const string IsTimedFieldName = "IsTimed";
            public new const string SpecialRateFieldName = "SpecialRate";


            public FieldsClass()
            {
            }

            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public OperandProperty UnitCharge
            {
                get
                {
                    return new OperandProperty(GetNestedName(UnitChargeFieldName));
                }
            }

            public OperandProperty UnitCost
            {
                get
                {
                    return new OperandProperty(GetNestedName(UnitCostFieldName));
                }
            }
            public OperandProperty Title
            {
                get
                {
                    return new OperandProperty(GetNestedName(TitleFieldName));
                }
            }
            public OperandProperty ID
            {
                get
                {
                    return new OperandProperty(GetNestedName(IDFieldName));
                }
            }
            public OperandProperty Code
            {
                get
                {
                    return new OperandProperty(GetNestedName(CodeFieldName));
                }
            }
            public OperandProperty Hidden
            {
                get
                {
                    return new OperandProperty(GetNestedName(HiddenFieldName));
                }
            }
            /// <summary>
            /// Returns a nested User.FieldsClass rather than an OperandProperty so criteria can
            /// reach fields of the user who hid the category; it has no name constant.
            /// </summary>
            public User.FieldsClass HiddenBy
            {
                get
                {
                    return new User.FieldsClass(GetNestedName("HiddenBy"));
                }
            }
            public OperandProperty HiddenOn
            {
                get
                {
                    return new OperandProperty(GetNestedName(HiddenOnFieldName));
                }
            }
            public OperandProperty IsHelpdesk
            {
                get
                {
                    return new OperandProperty(GetNestedName(IsHelpdeskFieldName));
                }
            }
            public OperandProperty IsTimed
            {
                get
                {
                    return new OperandProperty(GetNestedName(IsTimedFieldName));
                }
            }
            public OperandProperty SpecialRate
            {
                get
                {
                    return new OperandProperty(GetNestedName(SpecialRateFieldName));
                }
            }
        }
        #endregion


        #region Enums
        /// <summary>
        /// Chooses which Job charge replaces UnitCharge in Action.UpdateSellPrice when the job uses
        /// special rates; stored values correspond to these numbers, so existing members must keep
        /// them.
        /// </summary>
        public enum SpecialRateType
        {
            Callout = 1,
            TelAssist = 2,
            Labour = 3,
            Travel = 4,
            TravelKm = 5
        }
        #endregion


        #region Properties

        /// <summary>
        /// Standard price per unit, stored as ActionCharge; Action.UpdateSellPrice copies it into
        /// UnitSellPrice unless a special rate overrides it.
        /// </summary>
        decimal fUnitCharge;
        [DevExpress.Xpo.Persistent("ActionCharge")]
        public decimal UnitCharge
        {
            get { return fUnitCharge; }
            set { SetPropertyValue<decimal>(nameof(UnitCharge), ref fUnitCharge, value); }
        }

        /// <summary>
        /// Cost per unit, stored as ActionCost; copied into Action.UnitCostPrice whenever a ready
        /// action is given this category.
        /// </summary>
        decimal fUnitCost;
        [DevExpress.Xpo.Persistent("ActionCost")]
        public decimal UnitCost
        {
            get { return fUnitCost; }
            set { SetPropertyValue<decimal>(nameof(UnitCost), ref fUnitCost, value); }
        }

        string fTitle;
        /// <summary>
        /// Limited to 50 characters and shown as the second lookup column, after Code.
        /// </summary>
        [DevExpress.Xpo.Size(50)]
        [DevExpress.Xpo.Persistent("ActionDesc")]
        [LookupColumn(nameof(Title), Order = 2, Width = 150)]
        public string Title
        {
            get { return fTitle; }
            set { SetPropertyValue<string>("Title", ref fTitle, value); }
        }

        string fID;
        [DevExpress.Xpo.Key(false)]
        [DevExpress.Xpo.Size(200)]
        [DevExpress.Xpo.Persistent("ActionID")]
        public string ID
        {
            get { return fID; }
            set { SetPropertyValue<string>(nameof(ID), ref fID, value); }
        }

        string fCode;
        /// <summary>
        /// Up to 10 characters; this is the text shown for a category in lookups and the first
        /// lookup column, sorted ascending.
        /// </summary>
        [DevExpress.Xpo.Size(10)]
        [DevExpress.Xpo.Persistent("ActionName")]
        [LookupDisplay]
        [LookupColumn(nameof(Code), Order = 1, Width = 50, SortMode = DevExpress.Data.ColumnSortOrder.Ascending)]
        public string Code
        {
            get { return fCode; }
            set { SetPropertyValue<string>("Code", ref fCode, value); }
        }

        #region Hidden Fields

        bool fHidden;
        public bool Hidden
        {
            get { return fHidden; }
            // Only when IsReady() is true are the audit fields touched. Hiding stamps the current
            // user and date; assigning true again re-stamps them, and un-hiding clears both so a
            // visible category keeps no stale hide data.
            set
            {
                SetPropertyValue(nameof(Hidden), ref fHidden, value);
                if (IsReady())
                    if (Hidden)
                    {
                        HiddenBy = ISession.GetCurrentUser();
                        HiddenOn = CommonModule.GetCurrentDate();
                    }
                    else
                    {
                        HiddenBy = null;
                        HiddenOn = null;
                    }
            }
        }

        User fHiddenBy;
        public User HiddenBy
        {
            get { return fHiddenBy; }
            set
            {
                SetPropertyValue(nameof(HiddenBy), ref fHiddenBy, value);
            }
        }

        DateTime? fHiddenOn;
        public DateTime? HiddenOn
        {
            get { return fHiddenOn; }
            set
            {
                SetPropertyValue(nameof(HiddenOn), ref fHiddenOn, value);
            }
        }

        #endregion


        bool fIsHelpdesk;
        public bool IsHelpdesk
        {
            get { return fIsHelpdesk; }
            set { SetPropertyValue<bool>(nameof(IsHelpdesk), ref fIsHelpdesk, value); }
        }

        bool fIsTimed;
        public bool IsTimed
        {
            get { return fIsTimed; }
            set { SetPropertyValue<bool>(nameof(IsTimed), ref fIsTimed, value); }
        }

        /// <summary>
        /// Null means no special rate: UpdateSellPrice then leaves the sell price at UnitCharge
        /// even for a job with special rates.
        /// </summary>
        ActionCategory.SpecialRateType? fSpecialRate;
        [Persistent]
        public ActionCategory.SpecialRateType? SpecialRate
        {
            get { return fSpecialRate; }
            set { SetPropertyValue(Fields.SpecialRate.PropertyName, ref fSpecialRate, value); }
        }
        #endregion


        #region Methods and Events
        public ActionCategory(UnitOfWork session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        #endregion

        /// <summary>
        /// Created on first access and then shared by all callers; it is a root instance built
        /// without a property path.
        /// </summary>
        static FieldsClass fFields;
        public static new FieldsClass Fields
        {
            get
            {
                if (fFields == null)
                {
                    fFields = new FieldsClass();
                }
                return fFields;
            }
        }
    }

    /// <summary>
    /// MapInheritance(ParentTable) stores action rows in the TransactionBase parent table rather
    /// than in a table of their own.
    /// </summary>
    [
    LegacyType("A", "CostCode_Type"),
    DevExpress.Xpo.MapInheritance(DevExpress.Xpo.MapInheritanceType.ParentTable),
    DevExpress.Xpo.Persistent]
    public class Action : TransactionBase
    {
        #region Names

        /// <summary>
        /// Adds action-specific paths to the TransactionBase paths; Job, Category and Technician
        /// return nested FieldsClass objects so criteria can follow those references, for example
        /// into Category.IsTimed.
        /// </summary>
        public new class FieldsClass : TransactionBase.FieldsClass
        {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
 
            public Job.FieldsClass Job
            {
                get
                {
                    return new Job.FieldsClass(GetNestedName("Job"));
                }
            }

            public ActionCategory.FieldsClass Category
            {
                get
                {
                    return new ActionCategory.FieldsClass(GetNestedName("Category"));
                }
            }

            public OperandProperty DateOfAction
            {
                get
                {
                    return new OperandProperty(GetNestedName("DateOfAction"));
                }
            }

            public OperandProperty EndTime
            {
                get
                {
                    return new OperandProperty(GetNestedName("EndTime"));
                }
            }

            public OperandProperty Reference
            {
                get
                {
                    return new OperandProperty(GetNestedName("Reference"));
                }
            }

            public User.FieldsClass Technician
            {
                get
                {
                    return new User.FieldsClass(GetNestedName("Technician"));
                }
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Stored in the ServiceID column; the "Job-Actions" association pairs this reference with
        /// the matching association on Job.
        /// </summary>
        Job fJob;
        [DevExpress.Xpo.Persistent("ServiceID")]
        [DevExpress.Xpo.Association("Job-Actions")]
        public Job Job
        {
            get { return fJob; }
            // Outside XPO loading, changing the job calls SetTransactionType with an empty string;
            // the IsLoading check leaves values read from the database untouched.
            set
            {
                SetPropertyValue(nameof(Job), ref fJob, value);
                if (!IsLoading) SetTransactionType("");
            }
        }

        /// <summary>
        /// Adds a warning to Description only when all of these hold: the category is timed, the
        /// description is null or empty, and the current user fails the BlankActionDescription
        /// permission. Untimed categories and users with the permission get no extra message.
        /// </summary>
        public override void OnGetPropertyError(string propertyName, DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
        {
            base.OnGetPropertyError(propertyName, info);
            if (Fields.Description.Is(propertyName) && Category != null && Category.IsTimed && string.IsNullOrEmpty(Description))
            {
                var allowed = Structure.Job.BlankActionDescription.Allowed(ISession.UserId);
                if (!allowed)
                {
                    info.ErrorText = "Blank descriptions are not permitted, access denied";
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
                }
            }
        }

        /// <summary>
        /// After the base handling, any change to TotalSellPrice or TotalCostPrice asks the owning
        /// Job to recalculate its action totals; an action with no job skips this.
        /// </summary>
        protected override void OnChanged(string propertyName, object oldValue, object newValue)
        {
            base.OnChanged(propertyName, oldValue, newValue);
            if (propertyName == Fields.TotalSellPrice.PropertyName || propertyName == Fields.TotalCostPrice.PropertyName)
            {
                if (Job != null)
                    Job.UpdateActionsTotalAmounts(true);
            }
        }

        public Action(UnitOfWork Session) : base(Session) { }

        /// <summary>
        /// Stored as the category key in CostCode_ID; NoForeignKey stops XPO from creating a
        /// database foreign-key constraint for it.
        /// </summary>
        [DevExpress.Xpo.Size(200)]
        [DevExpress.Xpo.Persistent("CostCode_ID")]
        [DevExpress.Xpo.NoForeignKey]
        public ActionCategory Category
        {
            get { return fCategory; }
            // When ready, the setter copies UnitCost into UnitCostPrice before recomputing the
            // sell price. For an untimed category, Quantity becomes 1 and EndTime null. The
            // EndTime setter then runs UpdateQuantity, which does nothing for untimed categories,
            // so Quantity stays 1. A timed category leaves Quantity as it was until DateOfAction
            // or EndTime changes.
            set
            {
                SetPropertyValue(nameof(Category), ref fCategory, value);
                if (IsReady())
                {
                    if (Category != null)
                    {
                        UnitCostPrice = Category.UnitCost;
                        if (!Category.IsTimed)
                        {
                            Quantity = 1;
                            EndTime = null;
                        }
                    }
                    else
                    {
                        // Clearing the category zeroes the cost here and the sell price in
                        // UpdateSellPrice.
                        UnitCostPrice = 0;
                    }
                    UpdateSellPrice();
                }
            }
        }

        ActionCategory fCategory;

        /// <summary>
        /// Starts from the category's UnitCharge and, if the job has SpecialRate set, replaces it
        /// with the job charge named by the category's SpecialRate. Example: with UnitCharge 50,
        /// category rate Labour and a job with special rates, UnitSellPrice becomes
        /// Job.Hour_Charge. A null SpecialRate, or no job, keeps 50. Without a category the price
        /// is 0.
        /// </summary>
        public void UpdateSellPrice()
        {
            if (Category == null)
            {
                UnitSellPrice = 0;
            }
            else
            {
                UnitSellPrice = Category.UnitCharge;

                if (Job != null && Job.SpecialRate)//special rates apply
                {
                    var sRate = Category.SpecialRate;

                    switch (sRate)
                    {
                        case ActionCategory.SpecialRateType.Callout:
                            UnitSellPrice = Job.Callout_Charge;
                            break;
                        case ActionCategory.SpecialRateType.Labour:
                            UnitSellPrice = Job.Hour_Charge;
                            break;
                        case ActionCategory.SpecialRateType.TelAssist:
                            UnitSellPrice = Job.TelAssist_Charge;
                            break;
                        case ActionCategory.SpecialRateType.Travel:
                            UnitSellPrice = Job.Travel_Charge;
                            break;
                        case ActionCategory.SpecialRateType.TravelKm:
                            UnitSellPrice = Job.TravelKM_Charge;
                            break;
                    }
                }
            }
        }

        DateTime fDateOfAction;
        [DevExpress.Xpo.Persistent("Transaction_Date")]
        public DateTime DateOfAction
        {
            get { return fDateOfAction; }
            // When ready, Quantity is recomputed first. Then, for a timed category, EndTime is
            // pulled forward to DateOfAction if it is missing or earlier. Example: with EndTime
            // 08:00, a new DateOfAction of 09:00 first gives Quantity -1. EndTime then becomes
            // 09:00 and its setter recomputes Quantity as 0.
            set
            {
                SetPropertyValue(nameof(DateOfAction), ref fDateOfAction, value);
                if (IsReady())
                {
                    UpdateQuantity();
                    if (Category != null)
                        if (Category.IsTimed)
                            if (!EndTime.HasValue || EndTime.Value < DateOfAction)
                            {
                                EndTime = DateOfAction;
                            }
                }
            }
        }
        DateTime? fEndTime;
        public DateTime? EndTime
        {
            get { return fEndTime; }
            // Each ready change recomputes Quantity; this setter does not move EndTime relative to
            // DateOfAction.
            set
            {
                SetPropertyValue(nameof(EndTime), ref fEndTime, value);
                if (IsReady())
                    UpdateQuantity();
            }
        }

        /// <summary>
        /// Acts only for timed categories: Quantity becomes the hours from DateOfAction to EndTime
        /// as a decimal, so 09:00 to 10:30 gives 1.5, or 0 when EndTime is null. Untimed or missing
        /// categories leave Quantity unchanged.
        /// </summary>
        private void UpdateQuantity()
        {
            if (Category != null)
                if (Category.IsTimed)
                {
                    if (EndTime.HasValue)
                    {
                        Quantity = (decimal)(EndTime.Value.Subtract(DateOfAction).TotalHours);
                    }
                    else
                    {
                        Quantity = 0;
                    }
                }
        }

        /// <summary>
        /// New actions start at the current local time; no category is set yet, so the DateOfAction
        /// setter changes no quantity or end time.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            DateOfAction = DateTime.Now;
        }

        /// <summary>
        /// Free text up to 200 characters, stored under its own name.
        /// </summary>
        [DevExpress.Xpo.Size(200)]
        public string Reference
        {
            get { return fReference; }
            set { SetPropertyValue("Reference", ref fReference, value); }
        }
        string fReference;

        /// <summary>
        /// The assigned technician, stored as the user key in TechUserID.
        /// </summary>
        User fTechnician;
        [DevExpress.Xpo.Persistent("TechUserID")]
        public User Technician
        {
            get { return fTechnician; }
            set { SetPropertyValue(nameof(Technician), ref fTechnician, value); }
        }

        #endregion

        /// <summary>
        /// Displays the action by its Description, which may be null or empty.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Shared criteria root for actions, created on first access.
        /// </summary>
        static FieldsClass _fields;
        public static new FieldsClass Fields
        {
            get
            {
                if (_fields == null)
                {
                    _fields = new FieldsClass();
                }
                return _fields;
            }
        }
    }
}
