/*
 * Maps an agreement row to the tblAgreement table through XPO. It combines stored columns (client,
 * product, dates, charges, installment terms, revenue and gross-profit figures, cancellation
 * details) with calculated values. Each calculated value is declared twice: as a PersistentAlias
 * expression that criteria can evaluate in the database, and as a getter that works out the same
 * figure in memory. The nested FieldsClass and the shared static Fields instance build typed
 * criteria operands; reference properties return the target type's own FieldsClass, so paths can
 * be chained. Setters write through SetPropertyValue and then announce the derived values that
 * depend on them. Payment additions and removals run UpdatePaymentDetails, which stores the
 * payment sum and count that Balance reads.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB.Exceptions;
using System.ComponentModel;
using System.Globalization;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;
using System.Threading;

namespace Expand.Data.Objects
{
    /// <summary>
    /// The table key is the integer ID stored in column AID. AgreementID is a separate text code
    /// built from that number.
    /// </summary>
    [Persistent("tblAgreement")]
    [AttachmentSupported(AttachmentType.Agreement)]
    [ExcludeFromReferentialCheck]
    public class Agreement : BaseObject, IClientObject
    {
        /// <summary>
        /// Criteria helper. Each member returns an OperandProperty or a nested FieldsClass named
        /// through GetNestedName. Reference members hand their nested name on to the target type's
        /// FieldsClass, so a path can continue into, for example, the client's own fields.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass() { }

            /// <summary>
            /// The reference getters below construct child FieldsClass instances through this
            /// overload, passing the name that GetNestedName produced.
            /// </summary>
            public FieldsClass(string propertyName) : base(propertyName) { }

            public const string AgreementIDFieldName = "AgreementID";

            public OperandProperty AgreementID
            {
                get { return new OperandProperty(GetNestedName(AgreementIDFieldName)); }
            }

            public User.FieldsClass ApprovedBy
            {
                get { return new User.FieldsClass(GetNestedName("ApprovedBy")); }
            }

            public OperandProperty ApprovedOn
            {
                get { return new OperandProperty(GetNestedName("ApprovedOn")); }
            }

            public OperandProperty Balance
            {
                get { return new OperandProperty(GetNestedName("Balance")); }
            }

            public Entity.FieldsClass BillToClient
            {
                get { return new Entity.FieldsClass(GetNestedName("BillToClient")); }
            }

            public OperandProperty Callout_Charge
            {
                get { return new OperandProperty(GetNestedName("Callout_Charge")); }
            }

            public User.FieldsClass CancelledBy
            {
                get { return new User.FieldsClass(GetNestedName("CancelledBy")); }
            }
            public const string CancelledByFullnameFieldName = "CancelledByFullname";
            public OperandProperty CancelledByFullname
            {
                get { return new OperandProperty(GetNestedName(CancelledByFullnameFieldName)); }
            }

            public OperandProperty CancelledOn
            {
                get { return new OperandProperty(GetNestedName("CancelledOn")); }
            }
            public const string CancelledReasonFieldName = "CancelledReason";
            public OperandProperty CancelledReason
            {
                get { return new OperandProperty(GetNestedName(CancelledReasonFieldName)); }
            }

            public OperandProperty Category
            {
                get { return new OperandProperty(GetNestedName("Category")); }
            }

            public Entity.FieldsClass Client
            {
                get { return new Entity.FieldsClass(GetNestedName("Client")); }
            }

            public const string ClientReferenceFieldName = "ClientReference";
            public OperandProperty ClientReference
            {
                get { return new OperandProperty(GetNestedName(ClientReferenceFieldName)); }
            }
            public const string ClientTradingNameFieldName = "ClientTradingName";
            public OperandProperty ClientTradingName
            {
                get { return new OperandProperty(GetNestedName(ClientTradingNameFieldName)); }
            }

            /// <summary>
            /// The constant is named after the column but holds the property name
            /// ContractOrderNumber. That property is stored in the OrderNumber column.
            /// </summary>
            public const string OrderNumberFieldName = "ContractOrderNumber";
            public OperandProperty ContractOrderNumber
            {
                get { return new OperandProperty(GetNestedName(OrderNumberFieldName)); }
            }

            public AgreementCoverage.FieldsClass Coverage
            {
                get { return new AgreementCoverage.FieldsClass(GetNestedName("Coverage")); }
            }

            public OperandProperty EndDate
            {
                get { return new OperandProperty(GetNestedName("EndDate")); }
            }


            public OperandProperty EquippedEnds
            {
                get { return new OperandProperty(GetNestedName("EquippedEnds")); }
            }
            /// <summary>
            /// Names the private backing field rather than a public property; the AgreementID alias
            /// below points at this field.
            /// </summary>
            public const string fAgreementIDFieldName = "fAgreementID";
            public OperandProperty fAgreementID
            {
                get { return new OperandProperty(GetNestedName(fAgreementIDFieldName)); }
            }

            public OperandProperty FixedTravel
            {
                get { return new OperandProperty(GetNestedName("FixedTravel")); }
            }

            public OperandProperty Hour_Charge
            {
                get { return new OperandProperty(GetNestedName("Hour_Charge")); }
            }

            public OperandProperty ID
            {
                get { return new OperandProperty(GetNestedName("ID")); }
            }

            public OperandProperty InstallmentAmount
            {
                get { return new OperandProperty(GetNestedName("InstallmentAmount")); }
            }

            public OperandProperty InstallmentCount
            {
                get { return new OperandProperty(GetNestedName("InstallmentCount")); }
            }

            public OperandProperty InstallmentEndDate
            {
                get { return new OperandProperty(GetNestedName("InstallmentEndDate")); }
            }

            public OperandProperty InstallmentFrequency
            {
                get { return new OperandProperty(GetNestedName("InstallmentFrequency")); }
            }

            public OperandProperty InstallmentPaymentsReceived
            {
                get { return new OperandProperty(GetNestedName("InstallmentPaymentsReceived")); }
            }

            public OperandProperty InstallmentTotalAmount
            {
                get { return new OperandProperty(GetNestedName("InstallmentTotalAmount")); }
            }

            public OperandProperty InstallmentTotalMonths
            {
                get { return new OperandProperty(GetNestedName("InstallmentTotalMonths")); }
            }

            public OperandProperty InstallmentTotalToDate
            {
                get { return new OperandProperty(GetNestedName("InstallmentTotalToDate")); }
            }

            public OperandProperty InterestPA
            {
                get { return new OperandProperty(GetNestedName("InterestPA")); }
            }

            public OperandProperty IsCancelled
            {
                get { return new OperandProperty(GetNestedName("IsCancelled")); }
            }

            public OperandProperty Minimum_Charge
            {
                get { return new OperandProperty(GetNestedName("Minimum_Charge")); }
            }

            public const string NotesFieldName = "Notes";
            public OperandProperty Notes
            {
                get { return new OperandProperty(GetNestedName(NotesFieldName)); }
            }

            public OperandProperty OrderNumber
            {
                get { return new OperandProperty(GetNestedName("OrderNumber")); }
            }


            public OperandProperty PaidUpTo
            {
                get { return new OperandProperty(GetNestedName("PaidUpTo")); }
            }

            public OperandProperty PartMarkup_Charge
            {
                get { return new OperandProperty(GetNestedName("PartMarkup_Charge")); }
            }

            public const string PaymentsFieldName = "Payments";
            public OperandProperty Payments
            {
                get { return new OperandProperty(GetNestedName(PaymentsFieldName)); }
            }

            public OperandProperty Period
            {
                get { return new OperandProperty(GetNestedName("Period")); }
            }

            public AgreementProduct.FieldsClass Product
            {
                get { return new AgreementProduct.FieldsClass(GetNestedName("Product")); }
            }

            public const string ProductDescriptionFieldName = "ProductDescription";

            public OperandProperty ProductDescription
            {
                get { return new OperandProperty(GetNestedName(ProductDescriptionFieldName)); }
            }
            public const string ProductTitleFieldName = "ProductTitle";

            public OperandProperty ProductTitle
            {
                get { return new OperandProperty(GetNestedName(ProductTitleFieldName)); }
            }

            public OperandProperty RepGrossProfit
            {
                get { return new OperandProperty(GetNestedName("RepGrossProfit")); }
            }

            public OperandProperty RepGrossProfitMultiplier
            {
                get { return new OperandProperty(GetNestedName("RepGrossProfitMultiplier")); }
            }

            public Sale.FieldsClass Sale
            {
                get { return new Sale.FieldsClass(GetNestedName("Sale")); }
            }

            public OperandProperty SaleId
            {
                get { return new OperandProperty(GetNestedName("SaleId")); }
            }

            public OperandProperty SalePrice
            {
                get { return new OperandProperty(GetNestedName("SalePrice")); }
            }

            public const string SignedByFieldName = "SignedBy";
            public OperandProperty SignedBy
            {
                get { return new OperandProperty(GetNestedName(SignedByFieldName)); }
            }

            public OperandProperty SignedOn
            {
                get { return new OperandProperty(GetNestedName("SignedOn")); }
            }

            public User.FieldsClass SoldBy
            {
                get { return new User.FieldsClass(GetNestedName("SoldBy")); }
            }

            public OperandProperty SoldOn
            {
                get { return new OperandProperty(GetNestedName("SoldOn")); }
            }

            public OperandProperty SpecialRate
            {
                get { return new OperandProperty(GetNestedName("SpecialRate")); }
            }

            public OperandProperty StartDate
            {
                get { return new OperandProperty(GetNestedName("StartDate")); }
            }

            public AgreementStatus.FieldsClass Status
            {
                get { return new AgreementStatus.FieldsClass(GetNestedName("Status")); }
            }

            public OperandProperty TelAssist_Charge
            {
                get { return new OperandProperty(GetNestedName("TelAssist_Charge")); }
            }


            public OperandProperty TotalAmount
            {
                get { return new OperandProperty(GetNestedName("TotalAmount")); }
            }

            public OperandProperty TotalAmountToDate
            {
                get { return new OperandProperty(GetNestedName("TotalAmountToDate")); }
            }

            public OperandProperty TotalPaymentCount
            {
                get { return new OperandProperty(GetNestedName("TotalPaymentCount")); }
            }

            public OperandProperty TotalPayments
            {
                get { return new OperandProperty(GetNestedName("TotalPayments")); }
            }

            public OperandProperty TotalRepGrossProfit
            {
                get { return new OperandProperty(GetNestedName("TotalRepGrossProfit")); }
            }

            public OperandProperty TotalRevenue
            {
                get { return new OperandProperty(GetNestedName("TotalRevenue")); }
            }

            public OperandProperty Travel_Charge
            {
                get { return new OperandProperty(GetNestedName("Travel_Charge")); }
            }

            public OperandProperty TravelKM_Charge
            {
                get { return new OperandProperty(GetNestedName("TravelKM_Charge")); }
            }

            public OperandProperty UpfrontAmount
            {
                get { return new OperandProperty(GetNestedName("UpfrontAmount")); }
            }

            public Vendor.FieldsClass Vendor
            {
                get { return new Vendor.FieldsClass(GetNestedName("Vendor")); }
            }
            public const string VendorIDFieldName = "VendorID";
            public OperandProperty VendorID
            {
                get { return new OperandProperty(GetNestedName(VendorIDFieldName)); }
            }
        }

        /// <summary>
        /// Shared by all callers once created.
        /// </summary>
        static Agreement.FieldsClass fFields;
        /// <summary>
        /// Built on the first read and reused afterwards. The new modifier hides the base class's
        /// Fields, so callers get the Agreement-specific operands and nested paths.
        /// </summary>
        public static new Agreement.FieldsClass Fields
        {
            get
            {
                if (fFields == null)
                    fFields = new Agreement.FieldsClass();
                return fFields;
            }
        }
        /// <summary>
        /// Read-only alias over the private field, so criteria on AgreementID resolve to the stored
        /// column. The only writer is SetAgreementID, reached from the ID setter.
        /// </summary>
        [PersistentAlias("fAgreementID")]
        public string AgreementID
        {
            get
            {
                return fAgreementID;
            }
        }
        /// <summary>
        /// The attribute makes XPO persist this private field in the AgreementID column.
        /// </summary>
        [PersistentAttribute("AgreementID")]
        private string fAgreementID;

        public User ApprovedBy
        {
            get
            {
                return fApprovedBy;
            }
            set
            {
                SetPropertyValue(nameof(ApprovedBy), ref fApprovedBy, value);
            }
        }
        private User fApprovedBy;
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime ApprovedOn
        {
            get
            {
                return fApprovedOn;
            }
            set
            {
                SetPropertyValue(nameof(ApprovedOn), ref fApprovedOn, value);
            }
        }
        private DateTime fApprovedOn;

        /// <summary>
        /// Outstanding amount: what has fallen due so far minus what has been paid. For example,
        /// TotalRevenue 200 plus InstallmentTotalToDate 300 gives TotalAmountToDate 500; with
        /// TotalPayments 350 the balance is 150. TotalPayments is a stored sum, so the figure is
        /// only as current as the last UpdatePaymentDetails call.
        /// </summary>
        [PersistentAlias("TotalAmountToDate - TotalPayments")]
        public decimal Balance
        {
            get
            {
                return TotalAmountToDate - TotalPayments;

            }
        }
        /// <summary>
        /// The billing entity is kept in column BillingID, apart from Client in ClientID, so the
        /// two references can differ.
        /// </summary>
        [PersistentAttribute("BillingID")]
        public Entity BillToClient
        {
            get
            {
                return fBillToClient;
            }
            set
            {
                SetPropertyValue(nameof(BillToClient), ref fBillToClient, value);

            }
        }
        private Entity fBillToClient;
        public decimal Callout_Charge
        {
            get
            {
                return fCallout_Charge;
            }
            set
            {
                SetPropertyValue(nameof(Callout_Charge), ref fCallout_Charge, value);
            }
        }
        private decimal fCallout_Charge;
        public User CancelledBy
        {
            get
            {
                return fCancelledBy;
            }
            set
            {
                SetPropertyValue(nameof(CancelledBy), ref fCancelledBy, value);
            }
        }
        private User fCancelledBy;

        /// <summary>
        /// The alias lets criteria and sorting reach the canceller's name through the reference. In
        /// memory, an agreement with no canceller yields an empty string rather than null.
        /// </summary>
        [PersistentAlias("CancelledBy.Fullname")]
        public string CancelledByFullname
        {
            get
            {
                if (CancelledBy != null)
                {
                    return CancelledBy.Fullname;
                }

                return string.Empty;
            }
        }

        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? CancelledOn
        {
            get
            {
                return fCancelledOn;
            }
            set
            {
                SetPropertyValue(nameof(CancelledOn), ref fCancelledOn, value);
                // IsCancelled is computed from CancelledOn, so it is announced here as well.
                // Otherwise, bindings to IsCancelled would not refresh when the date is set or
                // cleared directly.
                OnChanged(nameof(IsCancelled));
            }
        }


        private DateTime? fCancelledOn;
        /// <summary>
        /// Size -1 requests an unlimited-length text column.
        /// </summary>
        [Size(-1)]
        public string CancelledReason
        {
            get
            {
                return fCancelledReason;
            }
            set
            {
                SetPropertyValue(Fields.CancelledReason.PropertyName, ref fCancelledReason, value);
            }
        }
        private string fCancelledReason;
        /// <summary>
        /// The integer category lives in column TypeID.
        /// </summary>
        [PersistentAttribute("TypeID")]
        public int Category
        {
            get
            {
                return fCategory;
            }
            set
            {
                SetPropertyValue(nameof(Category), ref fCategory, value);
            }
        }
        private int fCategory;
        [Association]
        [PersistentAttribute("ClientID")]
        public Entity Client
        {
            get
            {
                return fClient;
            }
            set
            {
                SetPropertyValue(nameof(Client), ref fClient, value);
            }
        }
        private Entity fClient;
        [Size(50)]
        [PersistentAttribute("ClientRef")]
        public string ClientReference
        {
            get
            {
                return fClientReference;
            }
            set
            {
                SetPropertyValue(nameof(ClientReference), ref fClientReference, value);
            }
        }
        private string fClientReference;

        [PersistentAlias("Client.TradingName")]
        public string ClientTradingName
        {
            get
            {
                if (Client != null)
                {
                    return Client.TradingName;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The property is ContractOrderNumber but its column is OrderNumber; criteria must use the
        /// property name.
        /// </summary>
        [PersistentAttribute("OrderNumber")]
        public string ContractOrderNumber
        {
            get
            {
                return fcontractOrderNumber;
            }
            set
            {
                SetPropertyValue(nameof(ContractOrderNumber), ref fcontractOrderNumber, value);
            }
        }
        private string fcontractOrderNumber;
        /// <summary>
        /// Coverage reference stored in column CoverID.
        /// </summary>
        [PersistentAttribute("CoverID")]
        public AgreementCoverage Coverage
        {
            get
            {
                return fCoverage;
            }
            set
            {
                SetPropertyValue(nameof(Coverage), ref fCoverage, value);
            }
        }
        private AgreementCoverage fCoverage;
        /// <summary>
        /// Normally written by UpdateEndDate from StartDate and Period. A value set directly stays
        /// until one of those two properties is assigned again.
        /// </summary>
        public DateTime EndDate
        {
            get
            {
                return fEndDate;
            }
            set
            {
                SetPropertyValue(nameof(EndDate), ref fEndDate, value);
            }
        }
        private DateTime fEndDate;
        public int EquippedEnds
        {
            get
            {
                return fEquippedEnds;
            }
            set
            {
                SetPropertyValue(nameof(EquippedEnds), ref fEquippedEnds, value);
            }
        }
        private int fEquippedEnds;
        public bool FixedTravel
        {
            get
            {
                return fFixedTravel;
            }
            set
            {
                SetPropertyValue(nameof(FixedTravel), ref fFixedTravel, value);
            }
        }
        private bool fFixedTravel;
        public decimal Hour_Charge
        {
            get
            {
                return fHour_Charge;
            }
            set
            {
                SetPropertyValue(nameof(Hour_Charge), ref fHour_Charge, value);
            }
        }
        private decimal fHour_Charge;
        /// <summary>
        /// Generated key stored in column AID. Outside loading, every assignment rebuilds
        /// AgreementID so the text code follows the number. While XPO is loading, the stored
        /// AgreementID is kept as read.
        /// </summary>
        [Key(true)]
        [PersistentAttribute("AID")]
        public int ID
        {
            get
            {
                return fID;
            }
            set
            {
                SetPropertyValue(nameof(ID), ref fID, value);
                if (!IsLoading)
                {
                    SetAgreementID();
                }
            }
        }
        private int fID;
        /// <summary>
        /// Amount per installment, stored in column Trailings. nameof(Fields.X) evaluates to just
        /// "X", so the names passed here equal the property names. The totals built from this
        /// amount are announced after the write.
        /// </summary>
        [PersistentAttribute("Trailings")]
        public decimal InstallmentAmount
        {
            get
            {
                return fTrailings;
            }
            set
            {
                SetPropertyValue(nameof(Fields.InstallmentAmount), ref fTrailings, value);
                OnChanged(nameof(Fields.TotalAmount));
                OnChanged(nameof(Fields.InstallmentTotalAmount));

            }
        }
        private decimal fTrailings;
        /// <summary>
        /// Number of installments, stored in column TrailingsPeriod. It feeds the total amount, the
        /// end date and the month span, hence the three notifications.
        /// </summary>
        [PersistentAttribute("TrailingsPeriod")]
        public int InstallmentCount
        {
            get
            {
                return fInstallmentCount;
            }
            set
            {
                SetPropertyValue(nameof(Fields.InstallmentCount), ref fInstallmentCount, value);
                OnChanged(nameof(Fields.InstallmentTotalAmount));
                OnChanged(nameof(Fields.InstallmentEndDate));
                OnChanged(nameof(Fields.InstallmentTotalMonths));
            }
        }
        private int fInstallmentCount;


        /// <summary>
        /// StartDate moved forward by frequency times count months. A start on the 15th with
        /// frequency 3 and count 4 ends on the 15th twelve months later. With no StartDate the
        /// result is null; with a zero frequency or count it equals StartDate. The StartDate setter
        /// does not announce this property.
        /// </summary>
        [PersistentAlias("AddMonths(StartDate, (InstallmentFrequency * InstallmentCount))")]
        public DateTime? InstallmentEndDate
        {
            get
            {
                return StartDate?.AddMonths(InstallmentFrequency * InstallmentCount);
            }
        }

        /// <summary>
        /// Months between installments, stored in column TrailingsFrequency. It multiplies the
        /// count for the end date and divides the elapsed months in InstallmentTotalToDate.
        /// </summary>
        [PersistentAttribute("TrailingsFrequency")]
        public int InstallmentFrequency
        {
            get
            {
                return fTrailingFrequency;
            }
            set
            {
                SetPropertyValue(nameof(Fields.InstallmentFrequency), ref fTrailingFrequency, value);
                OnChanged(nameof(Fields.InstallmentEndDate));
                OnChanged(nameof(Fields.InstallmentTotalMonths));
            }
        }
        private int fTrailingFrequency;

        /// <summary>
        /// Sums Amount over payments whose category is flagged as an installment. Each payment
        /// needs a Category, since it is dereferenced for every row. The in-memory loop walks the
        /// whole collection, including rows flagged as deleting.
        /// </summary>
        [PersistentAlias("Payments[Category.IsInstallment=True].Sum(Amount)")]
        public decimal InstallmentPaymentsReceived
        {
            get
            {
                decimal value = decimal.Zero;
                foreach (AgreementPayment irow in Payments)
                {
                    if (irow.Category.IsInstallment)
                        value += irow.Amount;
                }

                return value;
            }
        }
        /// <summary>
        /// Full installment value: 50 per installment over 12 installments gives 600.
        /// </summary>
        [PersistentAlias(nameof(InstallmentAmount) + " * " + nameof(InstallmentCount))]
        public decimal InstallmentTotalAmount
        {
            get
            {
                return InstallmentAmount * InstallmentCount;
            }
        }
        /// <summary>
        /// Total span in months, for example count 4 times frequency 3 gives 12. This is the same
        /// offset InstallmentEndDate adds to StartDate.
        /// </summary>
        [PersistentAlias(nameof(InstallmentCount) + " * " + nameof(InstallmentFrequency))]
        public int InstallmentTotalMonths
        {
            get
            {
                return InstallmentCount * InstallmentFrequency;
            }
        }
        /// <summary>
        /// Database form of the installment value due so far. It is zero without a start date, and
        /// the full installment total once today reaches the end date. Otherwise it is zero for a
        /// zero frequency, else whole elapsed months divided by the frequency, floored, times the
        /// installment amount.
        /// </summary>
        [PersistentAlias("Iif(IsNull(StartDate), 0, " +
                         "Iif(Today() >= InstallmentEndDate," + //If agreement has finished
                            nameof(InstallmentTotalAmount) + "," + //..then charge the total amount
                                    "Iif(" + nameof(InstallmentFrequency) + " = 0, 0, " + //..if a period is entered
                                            "Floor(DateDiffMonth(StartDate,Today()) / " + nameof(InstallmentFrequency) + ") * " +
                                                nameof(InstallmentAmount) + "))" +
                                            ")")]



        public decimal InstallmentTotalToDate
        {
            get
            {
                // Same rules in memory, but compared against DateTime.Now, including the time of
                // day, where the alias uses Today().
                if (StartDate != null)
                {
                    // With frequency 0, InstallmentEndDate equals StartDate, so once the start has
                    // passed this branch already returns the full total. The zero-frequency return
                    // below is reached only while the start is still in the future.
                    if (DateTime.Now >= InstallmentEndDate)
                    {
                        return InstallmentTotalAmount;
                    }
                    // Keeps the division below from using a zero frequency.
                    if (InstallmentFrequency == 0)
                        return decimal.Zero;

                    // The month difference counts calendar month boundaries and ignores the day,
                    // so a start on the 31st and a current date on the 1st of the next month
                    // already give 1. Example: start seven months back, frequency 3 and amount 50
                    // give Floor(7/3) = 2 installments, so 100.
                    Calendar calendar = Thread.CurrentThread.CurrentCulture.Calendar;
                    int monthsApart = (calendar.GetYear(DateTime.Now) - calendar.GetYear(StartDate.Value)) * 12 + calendar.GetMonth(DateTime.Now) - calendar.GetMonth(StartDate.Value);
                    // A start later in the current month or in a future month gives zero or a
                    // negative difference; both count as nothing due.
                    if (monthsApart > 0)
                    {
                        // The floor and multiplication run in double, and the result is converted
                        // back to decimal.
                        double result = Math.Floor((double)monthsApart / InstallmentFrequency) * (double)InstallmentAmount;
                        return (decimal)result;
                    }

                    return decimal.Zero;
                }

                return decimal.Zero;
            }
        }
        public decimal InterestPA
        {
            get
            {
                return fInterestPA;
            }
            set
            {
                SetPropertyValue(nameof(InterestPA), ref fInterestPA, value);
            }
        }
        private decimal fInterestPA;

        /// <summary>
        /// True exactly when CancelledOn has a value, in the database and in memory alike.
        /// </summary>
        [PersistentAlias("Not IsNull(CancelledOn)")]
        public bool IsCancelled
        {
            get
            {
                return CancelledOn.HasValue;
            }
            set
            {
                // Setting true stamps the current session user and time, replacing any earlier
                // canceller and date. Repeating it re-stamps rather than keeping the first
                // cancellation.
                if (value)
                {
                    // Loads the User whose key is ISession.UserId through this agreement's own
                    // Session, so the reference belongs to the same session.
                    CancelledBy = Session.GetObjectByKey<User>(ISession.UserId);
                    CancelledOn = DateTime.Now;

                }
                else
                {
                    // Clearing reverses the whole cancellation: canceller, date and reason are
                    // reset together.
                    CancelledBy = null;
                    CancelledOn = null;
                    // The reason becomes an empty string, not null.
                    CancelledReason = string.Empty;
                }

                OnChanged(nameof(IsCancelled));
            }
        }

        public decimal Minimum_Charge
        {
            get
            {
                return fMinimum_Charge;
            }
            set
            {
                SetPropertyValue(nameof(Minimum_Charge), ref fMinimum_Charge, value);
            }
        }
        private decimal fMinimum_Charge;
        /// <summary>
        /// Unlimited-length text column.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string Notes
        {
            get
            {
                return fNotes;
            }
            set
            {
                SetPropertyValue(nameof(Notes), ref fNotes, value);
            }
        }
        private string fNotes;
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime PaidUpTo
        {
            get
            {
                return fPaidUpTo;
            }
            set
            {
                SetPropertyValue(nameof(PaidUpTo), ref fPaidUpTo, value);
            }
        }
        private DateTime fPaidUpTo;
        public decimal PartMarkup_Charge
        {
            get
            {
                return fPartMarkup_Charge;
            }
            set
            {
                SetPropertyValue(nameof(PartMarkup_Charge), ref fPartMarkup_Charge, value);
            }
        }
        private decimal fPartMarkup_Charge;
        /// <summary>
        /// Payments linked to this agreement through an XPO association. Additions and removals are
        /// watched by the handler attached in the constructor.
        /// </summary>
        [Association]
        public XPCollection<AgreementPayment> Payments
        {
            get
            {
                return GetCollection<AgreementPayment>(nameof(Payments));
            }
        }

        /// <summary>
        /// Recomputes the stored totals only after an item has actually been added or removed.
        /// Before-change and other notifications are ignored, so the sums read the collection in
        /// its changed state.
        /// </summary>
        private void PaymentsChanged(object sender, XPCollectionChangedEventArgs e)
        {
            if (e.CollectionChangedType == XPCollectionChangedType.AfterRemove ||
               e.CollectionChangedType == XPCollectionChangedType.AfterAdd)
                UpdatePaymentDetails();
        }

        /// <summary>
        /// Agreement length in months. Every assignment asks UpdateEndDate to recompute EndDate,
        /// which it does only when IsReady() returns true.
        /// </summary>
        public int Period
        {
            get
            {
                return fPeriod;
            }
            set
            {
                SetPropertyValue(nameof(Period), ref fPeriod, value);
                UpdateEndDate();
            }
        }
        private int fPeriod;
        /// <summary>
        /// Product stored in column ProductID. Title and description are read through it, so both
        /// are announced. When IsReady() returns true, UpdateAgreementProductGrossProfit copies the
        /// product's pricing onto the agreement; assigning null zeroes the revenue and installment
        /// terms.
        /// </summary>
        [PersistentAttribute("ProductID")]
        public AgreementProduct Product
        {
            get
            {
                return fProduct;
            }
            set
            {
                SetPropertyValue(nameof(Product), ref fProduct, value);
                OnChanged(nameof(ProductTitle));
                OnChanged(nameof(ProductDescription));
                if (IsReady())
                {
                    UpdateAgreementProductGrossProfit();
                }
            }
        }
        /// <summary>
        /// The alias lets criteria reach the product text. In memory, no product yields an empty
        /// string.
        /// </summary>
        [PersistentAlias("Product.Description")]
        public string ProductDescription
        {
            get
            {
                if (Product != null)
                {
                    return Product.Description;
                }

                return string.Empty;
            }
        }
        [PersistentAlias("Product.Title")]
        public string ProductTitle
        {
            get
            {
                if (Product != null)
                {
                    return Product.Title;
                }

                return string.Empty;
            }
        }
        private AgreementProduct fProduct;

        /// <summary>
        /// Set to 1 for new agreements in AfterConstruction.
        /// </summary>
        public int Quantity
        {
            get
            {
                return fQuantity;
            }
            set
            {
                SetPropertyValue(nameof(Quantity), ref fQuantity, value);
            }
        }
        private int fQuantity;
        /// <summary>
        /// Base figure for TotalRepGrossProfit. The setter also announces TotalRevenue and
        /// TotalAmount, although neither getter reads this value.
        /// </summary>
        public decimal RepGrossProfit
        {
            get
            {
                return fRepGrossProfit;
            }
            set
            {
                SetPropertyValue(nameof(Fields.RepGrossProfit), ref fRepGrossProfit, value);
                OnChanged(nameof(Fields.TotalRepGrossProfit));
                OnChanged(nameof(Fields.TotalRevenue));
                OnChanged(nameof(Fields.TotalAmount));
            }
        }
        private decimal fRepGrossProfit;
        /// <summary>
        /// Fractional uplift on RepGrossProfit: 0.2 adds twenty percent in TotalRepGrossProfit.
        /// </summary>
        public decimal RepGrossProfitMultiplier
        {
            get
            {
                return fRepGrossProfitMultiplier;
            }
            set
            {
                SetPropertyValue(nameof(Fields.RepGrossProfitMultiplier), ref fRepGrossProfitMultiplier, value);
                OnChanged(nameof(Fields.TotalRepGrossProfit));
                OnChanged(nameof(Fields.TotalAmount));
            }
        }
        private decimal fRepGrossProfitMultiplier;
        /// <summary>
        /// Stored in column Total_Amount. The TotalAmount property is a separate calculated value
        /// and never reads this column.
        /// </summary>
        [PersistentAttribute("Total_Amount")]
        public decimal SalePrice
        {
            get
            {
                return fSalePrice;
            }
            set
            {
                SetPropertyValue(nameof(SalePrice), ref fSalePrice, value);
            }
        }
        private decimal fSalePrice;
        /// <summary>
        /// Free-text name limited to 50 characters, unlike the User references used for approval
        /// and cancellation.
        /// </summary>
        [Size(50)]
        public string SignedBy
        {
            get
            {
                return fSignedBy;
            }
            set
            {
                SetPropertyValue(nameof(SignedBy), ref fSignedBy, value);
            }
        }
        private string fSignedBy;
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? SignedOn
        {
            get
            {
                return fSignedOn;
            }
            set
            {
                SetPropertyValue(nameof(SignedOn), ref fSignedOn, value);
            }
        }
        private DateTime? fSignedOn;
        /// <summary>
        /// Delayed tells XPO to load this reference on first access instead of with the agreement
        /// row.
        /// </summary>
        [Delayed]
        public User SoldBy
        {
            get
            {
                return fSoldBy;
            }
            set
            {
                SetPropertyValue(nameof(SoldBy), ref fSoldBy, value);
            }
        }
        private User fSoldBy;
        public int SoldOn
        {
            get
            {
                return fSoldOn;
            }
            set
            {
                SetPropertyValue(nameof(SoldOn), ref fSoldOn, value);
            }
        }
        private int fSoldOn;
        public bool SpecialRate
        {
            get
            {
                return fSpecialRate;
            }
            set
            {
                SetPropertyValue(nameof(SpecialRate), ref fSpecialRate, value);
            }
        }
        private bool fSpecialRate;
        /// <summary>
        /// Setting the start recomputes EndDate. InstallmentEndDate and InstallmentTotalToDate also
        /// depend on it but are not announced here.
        /// </summary>
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? StartDate
        {
            get
            {
                return fStartDate;
            }
            set
            {
                SetPropertyValue(nameof(StartDate), ref fStartDate, value);
                UpdateEndDate();
            }
        }
        private DateTime? fStartDate;
        [PersistentAttribute("StatusID")]
        public AgreementStatus Status
        {
            get
            {
                return fStatus;
            }
            set
            {
                SetPropertyValue(nameof(Status), ref fStatus, value);
            }
        }
        private AgreementStatus fStatus;
        public decimal TelAssist_Charge
        {
            get
            {
                return fTelAssist_Charge;
            }
            set
            {
                SetPropertyValue(nameof(TelAssist_Charge), ref fTelAssist_Charge, value);
            }
        }
        private decimal fTelAssist_Charge;
        /// <summary>
        /// Contract value: revenue plus all installments. The alias adds UpfrontAmount, itself an
        /// alias of TotalRevenue, so database and memory agree; for example 200 + 12 × 50 = 800.
        /// </summary>
        [PersistentAlias("UpfrontAmount + InstallmentTotalAmount")]
        public decimal TotalAmount
        {
            get
            {
                return TotalRevenue + InstallmentTotalAmount;

            }
        }

        /// <summary>
        /// Value fallen due so far: installments due to date plus revenue. The alias nests
        /// InstallmentTotalToDate's expression, so in criteria it is evaluated against the
        /// database's Today().
        /// </summary>
        [PersistentAlias("(InstallmentTotalToDate + TotalRevenue)"), SecureField("SupplierCommissionPaymentAccessView", 0d, true)]
        public decimal TotalAmountToDate
        {
            get
            {
                return InstallmentTotalToDate + TotalRevenue;

            }
        }

        /// <summary>
        /// The alias names the private persisted field, so criteria read the stored count rather
        /// than counting payments. The private setter leaves UpdatePaymentDetails as the writer.
        /// </summary>
        [PersistentAlias("_totalPaymentCount")]
        public int TotalPaymentCount
        {
            get
            {
                return _totalPaymentCount;
            }
            private set
            {
                SetPropertyValue(Fields.TotalPaymentCount, ref _totalPaymentCount, value);
            }
        }

        /// <summary>
        /// Stored payment sum, read by Balance. It is written only through the private setter from
        /// UpdatePaymentDetails, so it reflects the collection as of the last recompute.
        /// </summary>
        [PersistentAlias("_totalPayments")]
        public decimal TotalPayments
        {
            get
            {
                return _totalPayments;
            }
            private set
            {
                SetPropertyValue(Fields.TotalPayments, ref _totalPayments, value);
            }

        }

        /// <summary>
        /// Gross profit with its uplift: RepGrossProfit 100 with multiplier 0.2 gives 100 × 1.2 =
        /// 120.
        /// </summary>
        [PersistentAlias(nameof(RepGrossProfit) + " * (1 + " + nameof(RepGrossProfitMultiplier) + ")")]
        public decimal TotalRepGrossProfit
        {
            get
            {

                return RepGrossProfit * (decimal.One + RepGrossProfitMultiplier);
            }

        }

        /// <summary>
        /// Revenue left after the uplifted gross profit: 500 − 120 = 380. It has no column of its
        /// own; criteria evaluate the alias.
        /// </summary>
        [PersistentAlias(nameof(TotalRevenue) + " - " + nameof(TotalRepGrossProfit)), 
            SecureField("SupplierCommissionPaymentAccessView", 0d, true)]
        public decimal TotalRetainedEarnings
        {
            get
            {

                return TotalRevenue - TotalRepGrossProfit;
            }

        }

        /// <summary>
        /// Stored in column GrossMargin. UpfrontAmount wraps this value and TotalAmount adds it, so
        /// both are announced after a write.
        /// </summary>
        [PersistentAttribute("GrossMargin"), 
            SecureField("SupplierCommissionPaymentAccessView", 0d, true)]
        public decimal TotalRevenue
        {
            get
            {
                return fTotalRevenue;
            }
            set
            {
                SetPropertyValue(Fields.TotalRevenue, ref fTotalRevenue, value);
                OnChanged(Fields.TotalAmount);
                OnChanged(Fields.UpfrontAmount);
            }
        }
        private decimal fTotalRevenue;

        public decimal Travel_Charge
        {
            get
            {
                return fTravel_Charge;
            }
            set
            {
                SetPropertyValue(nameof(Travel_Charge), ref fTravel_Charge, value);
            }
        }
        private decimal fTravel_Charge;
        public decimal TravelKM_Charge
        {
            get
            {
                return fTravelKM_Charge;
            }
            set
            {
                SetPropertyValue(nameof(TravelKM_Charge), ref fTravelKM_Charge, value);
            }
        }
        private decimal fTravelKM_Charge;
        /// <summary>
        /// Obsolete wrapper over TotalRevenue. Writes go through TotalRevenue's setter, so its
        /// notifications still fire.
        /// </summary>
        [Obsolete("Use TotalGrossProfit instead")]
        [PersistentAlias(nameof(TotalRevenue))]
        public decimal UpfrontAmount
        {
            get
            {
                return TotalRevenue;
            }
            set
            {
                TotalRevenue = value;
            }
        }
        public Vendor Vendor
        {
            get { return fVendor; }
            set { SetPropertyValue(Fields.Vendor.PropertyName, ref fVendor, value); }
        }
        private Vendor fVendor;
        /// <summary>
        /// Obsolete string reference kept alongside Vendor; nothing here copies values between the
        /// two.
        /// </summary>
        [Obsolete("This has been replaced with Vendor with Int Reference")]
        [Size(50)]
        public string VendorID
        {
            get
            {
                return fvendorID;
            }
            set
            {
                SetPropertyValue(nameof(VendorID), ref fvendorID, value);
            }
        }
        private string fvendorID;

        /// <summary>
        /// Backing fields for the stored payment count and sum, written through the private setters
        /// of TotalPaymentCount and TotalPayments.
        /// </summary>
        [PersistentAttribute("TotalPaymentCount")]
        private int _totalPaymentCount;
        [PersistentAttribute("TotalPayments")]
        private decimal _totalPayments;
        /// <summary>
        /// Subscribes to the payments collection, so the stored totals follow additions and
        /// removals made through it.
        /// </summary>
        public Agreement(UnitOfWork Session)
            : base(Session)
        {
            Payments.CollectionChanged += PaymentsChanged;
        }
        /// <summary>
        /// XPO calls AfterConstruction for newly created objects, not for ones loaded from the
        /// database, so this sets Quantity only on new agreements.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            Quantity = 1;
        }
        public override AttachmentType GetAttachmentType()
        {
            return AttachmentType.NotSupported;
        }
        /// <summary>
        /// Builds the text code from the first letter of the runtime type name and the numeric ID.
        /// An Agreement with ID 42 becomes "A42", while a subclass uses its own initial.
        /// SetPropertyValue raises the change for AgreementID.
        /// </summary>
        public void SetAgreementID()
        {
            string prefix = string.Empty;
            prefix = this.GetType().Name.Substring(0, 1) + ID.ToString();
            SetPropertyValue(nameof(AgreementID), ref fAgreementID, prefix);
        }
        public override string ToString()
        {
            return ID.ToString();
        }

        /// <summary>
        /// Detaches the payment handler when the finalizer runs.
        /// </summary>
        ~Agreement()
        {
            Payments.CollectionChanged -= PaymentsChanged;
        }
        protected override void OnSaved()
        {
            base.OnSaved();
        }


        /// <summary>
        /// Copies the product's pricing onto the agreement field by field, and only where the
        /// product's value is positive. A product revenue of 0 keeps an agreement revenue of 250,
        /// while 300 replaces it. Each assignment goes through the property setter, so the usual
        /// notifications fire.
        /// </summary>
        public virtual void UpdateAgreementProductGrossProfit()
        {
            if (Product != null)
            {
                TotalRevenue = Product.TotalRevenue > decimal.Zero ? Product.TotalRevenue : TotalRevenue;
                RepGrossProfit = Product.RepGrossProfit > decimal.Zero ? Product.RepGrossProfit : RepGrossProfit;
                InstallmentAmount = Product.InstallmentAmount > decimal.Zero ? Product.InstallmentAmount : InstallmentAmount;
                InstallmentFrequency = Product.InstallmentInterval > 0 ? Product.InstallmentInterval : InstallmentFrequency;
                InstallmentCount = Product.InstallmentCount > 0 ? Product.InstallmentCount : InstallmentCount;

                // Call-plan products also supply a plan length in months; assigning Period then
                // recomputes EndDate.
                if (Product is CallPlanProduct callPlan && callPlan.PlanPeriod > 0)
                {
                    Period = callPlan.PlanPeriod > 0 ? callPlan.PlanPeriod : Period;
                }


            }
            else
            {
                // With no product, revenue and installment terms drop to zero, while
                // RepGrossProfit and Period keep their values.
                TotalRevenue = decimal.Zero;
                InstallmentAmount = decimal.Zero; ;
                InstallmentFrequency = 0;
                InstallmentCount = 0;
            }

        }
        /// <summary>
        /// EndDate is the last second before StartDate plus Period months. A start at midnight on
        /// the 1st with Period 12 ends at 23:59:59 on the final day of the eleventh month after the
        /// start month. Without a start or a positive period, EndDate resets to default(DateTime).
        /// Nothing changes unless IsReady() returns true.
        /// </summary>
        private void UpdateEndDate()
        {
            if (IsReady())
            {
                if (StartDate.HasValue && Period > 0)
                {
                    EndDate = (StartDate.Value).AddMonths(Period).AddSeconds(-1);
                }
                else
                    EndDate = default(DateTime);
            }
        }



        /// <summary>
        /// Recomputes the stored sum and count from the collection, skipping payments that are
        /// deleted or being deleted. It then announces Balance, which subtracts the new sum.
        /// Payments of 100 and 50, with the 50 being deleted, give a total of 100 and a count of 1.
        /// </summary>
        public virtual void UpdatePaymentDetails()
        {
            TotalPayments = Payments.Sum(o => (o.IsDeleted || o.IsDeleting) ? decimal.Zero : o.Amount);
            TotalPaymentCount = Payments.Where(o => !o.IsDeleted && !o.IsDeleting).Count();
           
            OnChanged(Fields.Balance);
        }
    }
}
