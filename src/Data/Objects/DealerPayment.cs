/*
 * Stores one dealer's share of a supplier commission payment, linked to a sale, that sale's dealer
 * assignment, an optional payment run and an optional RCTI. Create copies the quantity, base
 * amount, percentage and multiplier from the supplier payment and the deal share from the
 * assignment. SetAmount multiplies these into a rounded ex-GST amount, and the GST and inc-GST
 * figures are worked out on read from the inherited TaxRate. Once an RCTI is attached the amounts
 * are locked: SetAmount throws unless forced, and the RCTI setter ignores a change to a different
 * value. FieldsClass supplies property names and typed criteria operands for building queries.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    [Persistent("tblDealerPayment")]
    public class DealerPayment : BaseTaxableObject
    {
        /// <summary>
        /// Cache behind the static Fields property, created on first use.
        /// </summary>
        private static FieldsClass fFields;
        /// <summary>
        /// Stored result of SetAmount's rounded product; AmountExGST exposes it read-only, so
        /// within this class only SetAmount changes it.
        /// </summary>
        [Persistent("AmountExGST")]
        private decimal fAmountExGST;
        /// <summary>
        /// These fields hold the factors last passed to SetAmount, kept so the amount can be shown
        /// with its inputs; each is exposed read-only through a PersistentAlias property.
        /// </summary>
        [Persistent("BaseAmount")]
        private decimal fBaseAmount;
        [Persistent("CommissionPercent")]
        private decimal fCommissionPercent;
        [Persistent("DealPercent")]
        private decimal fDealPercent;
        private string fDescription;
        private int fID;
        [Persistent("Multiplier")]
        private decimal fMultiplier;
        private DealerPaymentRun fPaymentRun;
        [Persistent("Quantity")]
        private decimal fQuantity;
        private DealerRCTI fRCTI;
        private Sale fSale;
        private SaleDealerAssignment fSaleDealerAssignment;
        private SupplierCommissionPayment fSupplierCommissionPayment;

        public DealerPayment(UnitOfWork Session) : base(Session) { }

        /// <summary>
        /// Builds a payment from a supplier commission payment and one dealer's assignment share,
        /// linked to that assignment and its sale. The quantity, base amount, percentage and
        /// multiplier come from the supplier payment. The deal share comes from the assignment.
        /// </summary>
        public static DealerPayment Create(SupplierCommissionPayment SupplierCommissionPayment, SaleDealerAssignment DealerAssignment)
        {
            // The new payment is built in the supplier payment's unit of work, so both are
            // committed together.
            DealerPayment This = new DealerPayment(SupplierCommissionPayment.Session);
            // Registers the payment in the supplier payment's DealerPayments collection; the
            // factors below are read from the arguments directly rather than through the
            // SupplierCommissionPayment property.
            SupplierCommissionPayment.DealerPayments.Add(This);
            This.SaleDealerAssignment = DealerAssignment;
            // Sale is taken from the assignment, so the payment and its assignment point at the
            // same sale.
            This.Sale = DealerAssignment.Sale;
            var s = SupplierCommissionPayment;
            var q = s.Quantity;
            // A new object has no RCTI, so this call cannot hit the processed-payment guard.
            // Example: quantity 2, base 150, percentage 0.1, multiplier 1.5 and assignment 0.5
            // give 2×150×0.1×1.5×0.5 = 22.50.
            This.SetAmount(q, s.DealerBaseAmount, s.PaymentPercentage, s.DealerMultiplier, DealerAssignment.AssignmentPercent);
            return This;
        }

        /// <summary>
        /// Recomputes the amount from the currently linked supplier payment and assignment, for
        /// example after either has changed. It does nothing when either link is null, and it
        /// throws like the overload below once an RCTI is attached, since it never passes
        /// ForceUpdate.
        /// </summary>
        public void SetAmount()
        {
            if (SupplierCommissionPayment != null && SaleDealerAssignment != null)
            {
                var s = SupplierCommissionPayment;
                SetAmount(s.Quantity, s.DealerBaseAmount, s.PaymentPercentage, s.DealerMultiplier, SaleDealerAssignment.AssignmentPercent);
            }
        }

	    /// <summary>
	    /// Stores the five factors and their rounded product. Parameter names shadow the
	    /// properties, so inside this method Quantity and the rest mean the arguments, and nameof
	    /// still yields the property names. ForceUpdate is the only way past the guard once an RCTI
	    /// is set.
	    /// </summary>
	    public void SetAmount(decimal Quantity, decimal BaseAmount, decimal CommissionPercent, decimal Multiplier, decimal DealPercent, bool ForceUpdate = false)
	    {
		    // An attached RCTI marks the payment as processed; without ForceUpdate nothing is
		    // written and the caller gets the exception.
		    if (RCTI != null && !ForceUpdate) throw new InvalidOperationException("DealerPayment has been processed, cannot adjust amounts once it has been processed");
		    SetPropertyValue(nameof(Quantity), ref fQuantity, Quantity);
		    SetPropertyValue(nameof(BaseAmount), ref fBaseAmount, BaseAmount);
		    SetPropertyValue(nameof(CommissionPercent), ref fCommissionPercent, CommissionPercent);
		    SetPropertyValue(nameof(Multiplier), ref fMultiplier, Multiplier);
		    SetPropertyValue(nameof(DealPercent), ref fDealPercent, DealPercent);
		    // Multiplies the factors and rounds to cents with halves away from zero: a product of
		    // 10.125 becomes 10.13 and -10.125 becomes -10.13, where banker's rounding would give
		    // 10.12.
		    SetPropertyValue(nameof(AmountExGST), ref fAmountExGST, Math.Round(Quantity * BaseAmount * CommissionPercent * Multiplier * DealPercent, 2, MidpointRounding.AwayFromZero));

		    // AmountGST and AmountIncGST have no backing field, so change notifications for them
		    // are raised by hand after AmountExGST moves.
		    OnChanged(nameof(AmountGST));
		    OnChanged(nameof(AmountIncGST));
	    }

	    #region Fields...
	    /// <summary>
	    /// Key(true) has the database generate the ID on first save.
	    /// </summary>
	    [Key(true)]
        public int ID { get => fID; set => SetPropertyValue(nameof(ID), ref fID, value); }
        [Association("DealerPaymentSaleDealerAssignment")]
        public SaleDealerAssignment SaleDealerAssignment { get => fSaleDealerAssignment; set => SetPropertyValue(nameof(SaleDealerAssignment), ref fSaleDealerAssignment, value); }
        [Association("SaleDealerPayments")]
        public Sale Sale { get => fSale; set => SetPropertyValue(nameof(Sale), ref fSale, value); }
        [Association("DealerPaymentSupplierCommissionPayment")]
        [SecureField("SupplierCommissionPaymentAccessView")]
        public SupplierCommissionPayment SupplierCommissionPayment
        {
            get => fSupplierCommissionPayment;
            set
            {
                SetPropertyValue(nameof(SupplierCommissionPayment), ref fSupplierCommissionPayment, value);
                // When IsReady() is true, assigning a supplier payment also replaces Description
                // with that payment's Description, and clearing it sets Description to null; any
                // text entered before is overwritten.
                if (IsReady())
                    Description = SupplierCommissionPayment?.Description;
            }
        }

	    /// <summary>
	    /// Read-only; in this class the value changes only through SetAmount.
	    /// </summary>
	    [Format("c2")][PersistentAlias("fAmountExGST")] public decimal AmountExGST => fAmountExGST;
        /// <summary>
        /// GST is the difference of the two amounts rather than a separately rounded tax, so
        /// AmountExGST plus AmountGST always equals AmountIncGST to the cent.
        /// </summary>
        [Format("c2")][PersistentAlias("AmountIncGST - AmountExGST")] public decimal AmountGST => AmountIncGST - AmountExGST;
        /// <summary>
        /// Example with TaxRate 0.1: 10.05 ex-GST gives 11.055, rounded to 11.06, so AmountGST is
        /// 1.01; 22.50 gives 24.75 and 2.25.
        /// </summary>
        [Format("c2")][PersistentAlias("Round(AmountExGST * (1 + TaxRate), 2)")] public decimal AmountIncGST => Math.Round(AmountExGST * (decimal.One + TaxRate), 2, MidpointRounding.AwayFromZero);
        [Format("c2")][PersistentAlias(nameof(fBaseAmount))] public decimal BaseAmount => fBaseAmount;
        [Format("p0")][PersistentAlias(nameof(fCommissionPercent))] public decimal CommissionPercent => fCommissionPercent;
        [Format("p0")][PersistentAlias(nameof(fDealPercent))] public decimal DealPercent => fDealPercent;

        [Size(200)]
        public string Description { get => fDescription; set => SetPropertyValue(nameof(Description), ref fDescription, value); }

        /// <summary>
        /// Setting Held runs no other logic here; it does not fill HeldBy or HeldOn, which have no
        /// setters in this class.
        /// </summary>
        private bool fHeld;
        [SecureField("DealerPaymentShowHelds")]
        public bool Held
        {
            get => fHeld;
            set
            {
                SetPropertyValue(nameof(Held), ref fHeld, value);
            }
        }

        /// <summary>
        /// Who held the payment and when are stored in private fields and exposed read-only through
        /// HeldBy and HeldOn.
        /// </summary>
        [Persistent("HeldBy")]
        private User fHeldBy;
        [PersistentAlias(nameof(fHeldBy))]
        [SecureField("DealerPaymentShowHelds")]
        public User HeldBy => fHeldBy;

        private string fHeldReasonInternal;
        [Size(200)]
        [SecureField("SupplierCommissionPaymentAccessView")]
        [SecureField("DealerPaymentShowHelds")]
        public string HeldReasonInternal { get => fHeldReasonInternal; set => SetPropertyValue(nameof(HeldReasonInternal), ref fHeldReasonInternal, value); }

        [Persistent("HeldOn")]
        private DateTime? fHeldOn;
        [PersistentAlias(nameof(fHeldOn))]
        [SecureField("DealerPaymentShowHelds")]
        public DateTime? HeldOn => fHeldOn;

        private string fHeldReason;
        [Size(200)]
        [SecureField("DealerPaymentShowHelds")]
        public string HeldReason { get => fHeldReason; set => SetPropertyValue(nameof(HeldReason), ref fHeldReason, value); }

        /// <summary>
        /// ImportID and ImportRef are indexed in the database, which speeds lookups by these import
        /// identifiers.
        /// </summary>
        string fImportID;
        [Size(50)]
        [Indexed]
        public string ImportID { get => fImportID; set => SetPropertyValue(nameof(ImportID), ref fImportID, value); }

        string fImportRef;
        [Size(250)]
        [Indexed]
        public string ImportRef { get => fImportRef; set => SetPropertyValue(nameof(ImportRef), ref fImportRef, value); }

        [Format("n2")][PersistentAlias(nameof(fMultiplier))] public decimal Multiplier => fMultiplier;

        [Association(@"DealerPaymentPaymentRun")]
        public DealerPaymentRun PaymentRun { get => fPaymentRun; set => SetPropertyValue(nameof(PaymentRun), ref fPaymentRun, value); }

        /// <summary>
        /// A missing supplier payment reads as Other in memory, while the query alias substitutes
        /// 0.
        /// </summary>
        [PersistentAlias("IsNull(SupplierCommissionPayment.PaymentType,0)")]
        public PaymentTypeEnum PaymentType => SupplierCommissionPayment?.PaymentType ?? PaymentTypeEnum.Other;
        [PersistentAlias("SupplierCommissionPayment.Product")]
        public VendorServiceProduct Product => SupplierCommissionPayment?.Product;
        /// <summary>
        /// Falls back from the product's title to the supplier payment's ProductDesc and then to an
        /// empty string, in the same order in memory and in the query alias.
        /// </summary>
        [PersistentAlias("IsNull(Product.Title,IsNull(SupplierCommissionPayment.ProductDesc,''))")]
        public string ProductDescription => Product?.Title ?? SupplierCommissionPayment?.ProductDesc ?? string.Empty;
        /// <summary>
        /// Part number reads as an empty string, not null, when there is no supplier payment or it
        /// has no part number.
        /// </summary>
        [PersistentAlias("IsNull(SupplierCommissionPayment.PartNumber,'')")]
        public string ProductPartNumber => SupplierCommissionPayment?.PartNumber ?? string.Empty;
        [Format("n2")]
        [PersistentAlias(nameof(fQuantity))]
        public decimal Quantity => fQuantity;
        [Association(@"DealerPaymentRCTI")]
        public DealerRCTI RCTI
        {
            get => fRCTI;
            set
            {
                // Once IsReady() is true and an RCTI is attached, assigning a different RCTI or
                // null is ignored without error; the same RCTI, or any value before IsReady() is
                // true, goes through. Together with the guard in SetAmount this keeps a processed
                // payment tied to its RCTI and its amounts.
                if (IsReady() && RCTI != null && RCTI != value)
                    return;
                SetPropertyValue(nameof(RCTI), ref fRCTI, value);
            }
        }
        /// <summary>
        /// Stored as the numbers 0, 10 and 20.
        /// </summary>
        public enum PaymentStatusEnum
        {
            ReadyForPayment = 0,
            Held = 10,
            Paid = 20
        }

        /// <summary>
        /// Status can be set freely; this setter does not update StatusModifiedBy or
        /// StatusModifiedOn.
        /// </summary>
        PaymentStatusEnum fStatus;
        public PaymentStatusEnum Status { get => fStatus; set => SetPropertyValue(nameof(Status), ref fStatus, value); }

        [Persistent("StatusModifiedBy")]
        User fStatusModifiedBy;
        [PersistentAlias(nameof(fStatusModifiedBy))]
        public User StatusModifiedBy => fStatusModifiedBy;

        /// <summary>
        /// Stored through DateTimeZoneConverter and exposed read-only through StatusModifiedOn.
        /// </summary>
        [Persistent("StatusModifiedOn")]
        [ValueConverter(typeof(DateTimeZoneConverter))]
        private DateTime fStatusModifiedOn;
        [PersistentAlias(nameof(fStatusModifiedOn))]
        public DateTime StatusModifiedOn => fStatusModifiedOn;
        #endregion

        /// <summary>
        /// Built once on first access and reused for every later call.
        /// </summary>
        public static FieldsClass Fields { get => fFields ?? (fFields = new FieldsClass()); }
        /// <summary>
        /// Mirrors each property as a name constant and as a criteria operand. Reference properties
        /// return the target type's FieldsClass built with this property's nested name, so a path
        /// such as Fields.Sale can be extended to the sale's own members.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            /// <summary>
            /// The f-prefixed names point at the private persistent fields behind the read-only
            /// aliases, for criteria that must address the stored columns directly.
            /// </summary>
            public const string fAmountExGSTFieldName = "fAmountExGST";
            public const string fBaseAmountFieldName = "fBaseAmount";
            public const string fCommissionPercentFieldName = "fCommissionPercent";
            public const string fDealPercentFieldName = "fDealPercent";
            public const string fHeldByFieldName = "fHeldBy";
            public const string fHeldOnFieldName = "fHeldOn";
            public const string fMultiplierFieldName = "fMultiplier";
            public const string fQuantityFieldName = "fQuantity";
            public const string fStatusModifiedByFieldName = "fStatusModifiedBy";
            public const string fStatusModifiedOnFieldName = "fStatusModifiedOn";
            public const string IDFieldName = "ID";
            public const string AmountExGSTFieldName = "AmountExGST";
            public const string AmountGSTFieldName = "AmountGST";
            public const string AmountIncGSTFieldName = "AmountIncGST";
            public const string BaseAmountFieldName = "BaseAmount";
            public const string CommissionPercentFieldName = "CommissionPercent";
            public const string DealPercentFieldName = "DealPercent";
            public const string DescriptionFieldName = "Description";
            public const string HeldFieldName = "Held";
            public const string HeldByFieldName = "HeldBy";
            public const string HeldReasonInternalFieldName = "HeldReasonInternal";
            public const string HeldOnFieldName = "HeldOn";
            public const string HeldReasonFieldName = "HeldReason";
            public const string ImportIDFieldName = "ImportID";
            public const string ImportRefFieldName = "ImportRef";
            public const string MultiplierFieldName = "Multiplier";
            public const string PaymentRunFieldName = "PaymentRun";
            public const string PaymentTypeFieldName = "PaymentType";
            public const string ProductFieldName = "Product";
            public const string ProductDescriptionFieldName = "ProductDescription";
            public const string ProductPartNumberFieldName = "ProductPartNumber";
            public const string QuantityFieldName = "Quantity";
            public const string RCTIFieldName = "RCTI";
            public const string SaleFieldName = "Sale";
            public const string SaleDealerAssignmentFieldName = "SaleDealerAssignment";
            public const string StatusFieldName = "Status";
            public const string StatusModifiedByFieldName = "StatusModifiedBy";
            public const string StatusModifiedOnFieldName = "StatusModifiedOn";
            public const string SupplierCommissionPaymentFieldName = "SupplierCommissionPayment";

            public FieldsClass() { }
            /// <summary>
            /// Takes the name of the reference property that GetNestedName uses when it builds
            /// member paths for a nested FieldsClass.
            /// </summary>
            public FieldsClass(string propertyName) : base(propertyName) { }
            #region Properties
            /// <summary>
            /// Each access creates a new OperandProperty; none are cached.
            /// </summary>
            public OperandProperty fAmountExGST => new OperandProperty(GetNestedName(fAmountExGSTFieldName));
            public OperandProperty fBaseAmount => new OperandProperty(GetNestedName(fBaseAmountFieldName));
            public OperandProperty fCommissionPercent => new OperandProperty(GetNestedName(fCommissionPercentFieldName));
            public OperandProperty fDealPercent => new OperandProperty(GetNestedName(fDealPercentFieldName));
            public User.FieldsClass fHeldBy => new User.FieldsClass(GetNestedName(fHeldByFieldName));
            public OperandProperty fHeldOn => new OperandProperty(GetNestedName(fHeldOnFieldName));
            public OperandProperty fMultiplier => new OperandProperty(GetNestedName(fMultiplierFieldName));
            public OperandProperty fQuantity => new OperandProperty(GetNestedName(fQuantityFieldName));
            public User.FieldsClass fStatusModifiedBy => new User.FieldsClass(GetNestedName(fStatusModifiedByFieldName));
            public OperandProperty fStatusModifiedOn => new OperandProperty(GetNestedName(fStatusModifiedOnFieldName));
            public OperandProperty ID => new OperandProperty(GetNestedName(IDFieldName));
            public OperandProperty AmountExGST => new OperandProperty(GetNestedName(AmountExGSTFieldName));
            public OperandProperty AmountGST => new OperandProperty(GetNestedName(AmountGSTFieldName));
            public OperandProperty AmountIncGST => new OperandProperty(GetNestedName(AmountIncGSTFieldName));
            public OperandProperty BaseAmount => new OperandProperty(GetNestedName(BaseAmountFieldName));
            public OperandProperty CommissionPercent => new OperandProperty(GetNestedName(CommissionPercentFieldName));
            public OperandProperty DealPercent => new OperandProperty(GetNestedName(DealPercentFieldName));
            public OperandProperty Description => new OperandProperty(GetNestedName(DescriptionFieldName));
            public OperandProperty Held => new OperandProperty(GetNestedName(HeldFieldName));
            public User.FieldsClass HeldBy => new User.FieldsClass(GetNestedName(HeldByFieldName));
            public OperandProperty HeldReasonInternal => new OperandProperty(GetNestedName(HeldReasonInternalFieldName));
            public OperandProperty HeldOn => new OperandProperty(GetNestedName(HeldOnFieldName));
            public OperandProperty HeldReason => new OperandProperty(GetNestedName(HeldReasonFieldName));
            public OperandProperty ImportID => new OperandProperty(GetNestedName(ImportIDFieldName));
            public OperandProperty ImportRef => new OperandProperty(GetNestedName(ImportRefFieldName));
            public OperandProperty Multiplier => new OperandProperty(GetNestedName(MultiplierFieldName));
            public DealerPaymentRun.FieldsClass PaymentRun => new DealerPaymentRun.FieldsClass(GetNestedName(PaymentRunFieldName));
            public OperandProperty PaymentType => new OperandProperty(GetNestedName(PaymentTypeFieldName));
            public VendorServiceProduct.FieldsClass Product => new VendorServiceProduct.FieldsClass(GetNestedName(ProductFieldName));
            public OperandProperty ProductDescription => new OperandProperty(GetNestedName(ProductDescriptionFieldName));
            public OperandProperty ProductPartNumber => new OperandProperty(GetNestedName(ProductPartNumberFieldName));
            public OperandProperty Quantity => new OperandProperty(GetNestedName(QuantityFieldName));
            public DealerRCTI.FieldsClass RCTI => new DealerRCTI.FieldsClass(GetNestedName(RCTIFieldName));
            public Sale.FieldsClass Sale => new Sale.FieldsClass(GetNestedName(SaleFieldName));
            public SaleDealerAssignment.FieldsClass SaleDealerAssignment => new SaleDealerAssignment.FieldsClass(GetNestedName(SaleDealerAssignmentFieldName));
            public OperandProperty Status => new OperandProperty(GetNestedName(StatusFieldName));
            public User.FieldsClass StatusModifiedBy => new User.FieldsClass(GetNestedName(StatusModifiedByFieldName));
            public OperandProperty StatusModifiedOn => new OperandProperty(GetNestedName(StatusModifiedOnFieldName));
            public SupplierCommissionPayment.FieldsClass SupplierCommissionPayment => new SupplierCommissionPayment.FieldsClass(GetNestedName(SupplierCommissionPaymentFieldName));
            #endregion
        }
    }
}
