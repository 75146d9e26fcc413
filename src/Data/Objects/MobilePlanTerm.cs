/*
 * Maps a contract term row in tblMobPlanTerms to XPO, holding a month count and a display title.
 * Terms link to plans many-to-many through an intermediate table. They carry an Inactive flag,
 * whose name is also given to the ActiveFlagField attribute. Lookup attributes mark Title as the
 * displayed value and Months as an ascending column. The static Fields tree and GetSortField give
 * callers property paths for criteria and sorting without hard-coded strings.
 */
using DevExpress.Data;
using Expand.Attributes.Data;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace Expand.Data.Objects
{
    [Persistent("tblMobPlanTerms"), ActiveFlagField("Inactive")]
    public class MobilePlanTerm : BaseObject
    {
        public MobilePlanTerm(UnitOfWork Session) : base(Session) { }
        static FieldsClass _fields;

        int _iD;
        bool _inactive;
        int _months;
        string _title;

        public static FieldsClass Fields
        {
            get
            {
                if (_fields == null)
                    _fields = new FieldsClass();
                return _fields;
            }
        }

        [Key(true)]
        public int ID
        {
            get { return _iD; }
            set
            {
                SetPropertyValue(nameof(ID), ref _iD, value);
            }
        }

        public bool Inactive
        {
            get { return _inactive; }
            set
            {
                SetPropertyValue(nameof(Inactive), ref _inactive, value);
            }
        }

        /// <summary>
        /// Months is the ascending column in lookups, and GetSortField hands the same property name
        /// to other callers.
        /// </summary>
        [LookupColumn("Months", ColumnSortOrder.Ascending, Width = 0)]
        public int Months
        {
            get { return _months; }
            set
            {
                SetPropertyValue(nameof(Months), ref _months, value);
            }
        }

        /// <summary>
        /// UseAssociationNameAsIntermediateTableName makes XPO keep the many-to-many links in a
        /// table named tblMobPlanTermLink. GetCollection returns the session-tracked collection for
        /// this association.
        /// </summary>
        [Association("tblMobPlanTermLink", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<MobilePlan> Plans
        {
            get { return GetCollection<MobilePlan>(nameof(Plans)); }
        }

        [LookupDisplay, LookupColumn("Title", ColumnSortOrder.None)]
        public string Title
        {
            get { return _title; }
            set
            {
                SetPropertyValue(nameof(Title), ref _title, value);
            }
        }

        /// <summary>
        /// XPO calls this once for newly created objects, not for ones loaded from the database. It
        /// currently adds nothing beyond the base behaviour.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Takes the name from the shared root Fields set rather than a literal, so renaming the
        /// Months operand keeps sorting in step.
        /// </summary>
        public static string GetSortField()
        {
            return Fields.Months.PropertyName;
        }

        /// <summary>
        /// Returns Title as stored, so a term with no title yields null.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// Mirrors the properties as OperandProperty paths, and each getter builds a fresh operand
        /// from GetNestedName.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }

            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public OperandProperty ID { get { return new OperandProperty(GetNestedName("ID")); } }

            public OperandProperty Inactive { get { return new OperandProperty(GetNestedName("Inactive")); } }

            public OperandProperty Months { get { return new OperandProperty(GetNestedName("Months")); } }

            public OperandProperty PlanRelations { get { return new OperandProperty(GetNestedName("PlanRelations")); } }

            public OperandProperty Plans { get { return new OperandProperty(GetNestedName("Plans")); } }

            public OperandProperty Title { get { return new OperandProperty(GetNestedName("Title")); } }

        }
    }
}
