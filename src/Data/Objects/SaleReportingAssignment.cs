/*
 * Records one user's percentage share of a Sale and derives that user's portion of the sale's
 * retained earnings and supplier commissions, both expected and to date. Each derived amount
 * multiplies a Sale total by Percent: in memory through the getter, and in database criteria
 * through its PersistentAlias. A missing Sale counts as zero. Setting Percent calls
 * RefreshAmounts, which raises change notifications for the four derived amounts so bound views
 * read them again.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Drawing;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    [Persistent("tblSaleReportingAssignment")]
    public class SaleReportingAssignment : BaseObject
    {
        public SaleReportingAssignment(UnitOfWork Session) : base(Session) { }
        int fID;
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue("ID", ref fID, value); }
        }
        Sale fSale;
        /// <summary>
        /// The association name must match the one on the Sale side, so that XPO pairs this
        /// reference with the matching collection.
        /// </summary>
        [Association("SaleReportingAssignment")]
        public Sale Sale
        {
            get { return fSale; }
            set { SetPropertyValue("Sale", ref fSale, value); }
        }

        /// <summary>
        /// The derived amounts have no backing fields and are never set, so nothing else signals
        /// that they changed; this method raises OnChanged for each of them by name. Because it is
        /// public, it can also be called after the Sale's totals change, since the getters only
        /// read those totals on access.
        /// </summary>
        public void RefreshAmounts()
        {
            OnChanged(nameof(RetainedEarningsExpected));
            OnChanged(nameof(RetainedEarningsToDate));
            OnChanged(nameof(TotalCommissionExpected));
            OnChanged(nameof(TotalVendorCommissionsToDate));
        }
        
        User fAssignedTo;
        public User AssignedTo
        {
            get { return fAssignedTo; }
            set { SetPropertyValue("AssignedTo", ref fAssignedTo, value); }
        }
        string fComment;
        [Size(250)]
        public string Comment
        {
            get { return fComment; }
            set { SetPropertyValue("Comment", ref fComment, value); }
        }
        /// <summary>
        /// Held as a fraction. With format p2, a value of 0.25 displays as 25.00% and is multiplied
        /// directly into the Sale totals.
        /// </summary>
        decimal fPercent;
        [Format("p2")]
        public decimal Percent
        {
            get { return fPercent; }
            // RefreshAmounts runs after every assignment, even when SetPropertyValue found the
            // value unchanged.
            set { SetPropertyValue("Percent", ref fPercent, value); RefreshAmounts(); }
        }

        /// <summary>
        /// Example: Percent 0.25 and TotalRetainedEarningsSubmitted 1,000 give 250. With no Sale
        /// the getter yields 0, and the alias's IsNull likewise substitutes ToDecimal(0), so
        /// database-side filtering and sorting agree with the getter.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("IsNull(Sale.TotalRetainedEarningsSubmitted,ToDecimal(0)) * Percent")]
        public decimal RetainedEarningsExpected
        {
            get
            {
                return ((Sale?.TotalRetainedEarningsSubmitted ?? 0) * Percent);
            }
        }

        [Format("c2")]
        [PersistentAlias("IsNull(Sale.TotalRetainedEarningsPaymentsToDate, ToDecimal(0)) * Percent")]
        public decimal RetainedEarningsToDate
        {
            get
            {
                return ((Sale?.TotalRetainedEarningsPaymentsToDate ?? 0) * Percent);
            }
        }

        [Format("c2")]
        [PersistentAlias("IsNull(Sale.TotalSupplierCommissionsSubmitted, ToDecimal(0)) * Percent")]
        public decimal TotalCommissionExpected
        {
            get
            {
                return ((Sale?.TotalSupplierCommissionsSubmitted ?? 0) * Percent);
            }
        }
        /// <summary>
        /// Computed from the Sale's TotalSupplierCommissionsReceived, which is the received
        /// counterpart of the submitted total behind TotalCommissionExpected.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("IsNull(Sale.TotalSupplierCommissionsReceived, ToDecimal(0)) * Percent")]
        public decimal TotalVendorCommissionsToDate
        {
            get
            {
                return ((Sale?.TotalSupplierCommissionsReceived ?? 0) * Percent);
            }
        }

        /// <summary>
        /// Created on first access and then shared. The new modifier hides the base Fields, so
        /// callers get this type's operands.
        /// </summary>
        private static FieldsClass fFields;
        public static new FieldsClass Fields
        {
            get
            {
                if (fFields == null)
                    fFields = new FieldsClass();
                return fFields;
            }
        }
        public class FieldsClass : BaseObject.FieldsClass
        {
            public const string IDFieldName = "ID";
            public const string SaleFieldName = "Sale";
            public const string AssignedToFieldName = "AssignedTo";
            public const string PercentFieldName = "Percent";
            public const string RetainedEarningsExpectedFieldName = "RetainedEarningsExpected";
            public const string RetainedEarningsToDateFieldName = "RetainedEarningsToDate";
            public const string TotalCommissionExpectedFieldName = "TotalCommissionExpected";
            public const string TotalVendorCommissionsToDateFieldName = "TotalVendorCommissionsToDate";

            public FieldsClass() : base() { }
            public FieldsClass(string propertyName) : base(propertyName) { }

            public OperandProperty ID { get => new OperandProperty(GetNestedName(IDFieldName)); }
            /// <summary>
            /// Sale and AssignedTo return the related types' FieldsClass built from this property's
            /// name, which lets criteria reach into the Sale or User.
            /// </summary>
            public Expand.Data.Objects.Sale.FieldsClass Sale { get { return new Expand.Data.Objects.Sale.FieldsClass(GetNestedName(SaleFieldName)); } }
            public Expand.Data.Objects.User.FieldsClass AssignedTo { get { return new Expand.Data.Objects.User.FieldsClass(GetNestedName(AssignedToFieldName)); } }
            public OperandProperty Percent { get => new OperandProperty(GetNestedName(PercentFieldName)); }
            public OperandProperty RetainedEarningsExpected { get => new OperandProperty(GetNestedName(RetainedEarningsExpectedFieldName)); }
            public OperandProperty RetainedEarningsToDate { get => new OperandProperty(GetNestedName(RetainedEarningsToDateFieldName)); }
            public OperandProperty TotalCommissionExpected { get => new OperandProperty(GetNestedName(TotalCommissionExpectedFieldName)); }
            public OperandProperty TotalVendorCommissionsToDate { get => new OperandProperty(GetNestedName(TotalVendorCommissionsToDateFieldName)); }
        }
    }
}
