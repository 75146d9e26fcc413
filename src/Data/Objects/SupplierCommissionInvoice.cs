/*
 * Stores a received supplier commission invoice in tblSupplierCommissionInvoice, with its
 * reference, period, received date, invoice attachment and import flags. It collects the
 * SupplierCommissionPayment rows linked to it. TotalAmountIncGST is the stored total, while the
 * ex-tax amount, the tax, the payment sums and the difference are computed. Each computed value
 * exists both as a C# getter for loaded objects and as a PersistentAlias expression that lets
 * criteria and sorting use the same value in the database. TaxRate comes from BaseTaxableObject
 * and drives the ex-tax split, so both forms of each formula must change together.
 */
using DevExpress.Xpo;
using Expand.Attributes.Data;
using System;
using System.Drawing;
using System.Linq;

namespace Expand.Data.Objects
{
    [PersistentAttribute("tblSupplierCommissionInvoice")]
    [AttachmentSupported(AttachmentType.Supplier)]
    public class SupplierCommissionInvoice : BaseTaxableObject
    {
        private decimal fTotalAmountDifferenceExGST;

        private string fPeriod;

        private Attachment fInvoiceAttachment;

        private decimal fTotalAmountIncGST;

        private string fReferenceNumber;

        private DateTime fReceivedDate; public SupplierCommissionInvoice(DevExpress.Xpo.UnitOfWork session) : 
                base(session)
        {
        }

        private int fID;

        private bool fImportInProgress;

        /// <summary>
        /// Declared in this class; the database generates it on first save, so a new invoice reads
        /// 0 until it is committed.
        /// </summary>
        [Key(true)]
        public int ID
        {
            get
            {
                return this.fID;
            }
            set
            {
                SetPropertyValue<int>("ID", ref this.fID, value);
            }
        }

        /// <summary>
        /// ImportInProgress and ImportSucceeded are independent booleans; this class does not tie
        /// one to the other.
        /// </summary>
        public bool ImportInProgress
        {
            get
            {
                return this.fImportInProgress;
            }
            set
            {
                SetPropertyValue<bool>("ImportInProgress", ref this.fImportInProgress, value);
            }
        }

        /// <summary>
        /// Period is free text of up to 50 characters, not a date range.
        /// </summary>
        [Size(50)]
        public string Period
        {
            get
            {
                return this.fPeriod;
            }
            set
            {
                SetPropertyValue<string>("Period", ref this.fPeriod, value);
            }
        }

        private static FieldsClass fFields;

        private bool fImportSucceeded;

        public bool ImportSucceeded
        {
            get
            {
                return this.fImportSucceeded;
            }
            set
            {
                SetPropertyValue<bool>("ImportSucceeded", ref this.fImportSucceeded, value);
            }
        }

        /// <summary>
        /// Not nullable, so an invoice whose received date was never set reads DateTime.MinValue.
        /// </summary>
        public DateTime ReceivedDate
        {
            get
            {
                return this.fReceivedDate;
            }
            set
            {
                SetPropertyValue<DateTime>("ReceivedDate", ref this.fReceivedDate, value);
            }
        }

        /// <summary>
        /// A plain reference to one Attachment row rather than part of an association, so the
        /// attachment holds no collection of invoices.
        /// </summary>
        public Attachment InvoiceAttachment
        {
            get
            {
                return this.fInvoiceAttachment;
            }
            set
            {
                SetPropertyValue<Attachment>("InvoiceAttachment", ref this.fInvoiceAttachment, value);
            }
        }

        /// <summary>
        /// ReferenceNumber allows 100 characters here, while SupplierCommissionClaim allows 250 for
        /// its own.
        /// </summary>
        [Size(100)]
        public string ReferenceNumber
        {
            get
            {
                return this.fReferenceNumber;
            }
            set
            {
                SetPropertyValue<string>("ReferenceNumber", ref this.fReferenceNumber, value);
            }
        }

        /// <summary>
        /// Matches the AttachmentSupported attribute on the class, so code that asks through this
        /// method or through the attribute sees the same Supplier type.
        /// </summary>
        public override AttachmentType GetAttachmentType()
        {
            return AttachmentType.Supplier;
        }

        /// <summary>
        /// Backreference child items of this 'SupplierCommissionInvoice'
        /// </summary>
        [Association("SupplierCommissionPaymentInvoice")]
        public XPCollection<SupplierCommissionPayment> Payments
        {
            get
            {
                // The other end is the SupplierCommissionPayment property that carries the
                // "SupplierCommissionPaymentInvoice" association; GetCollection loads the payments
                // on first access.
                return GetCollection<SupplierCommissionPayment>("Payments");
            }
        }

        /// <summary>
        /// Format("c2") sets only the display, as currency with two decimals.
        /// </summary>
        [Format("c2")]
        public decimal TotalAmountIncGST  
        {
            get
            {
                return this.fTotalAmountIncGST;
            }
            set
            {
                // After the value is stored, change notices go out for the two derived amounts,
                // because their getters read TotalAmountIncGST but have no setter to report a
                // change; bound views refresh them this way.
                SetPropertyValue<decimal>("TotalAmountIncGST", ref this.fTotalAmountIncGST, value);
                OnChanged("TotalAmountGST");
                OnChanged("TotalAmountExGST");
            }
        }

        /// <summary>
        /// The tax part: with TotalAmountIncGST 100.00 and TaxRate 0.1, TotalAmountExGST is 90.91
        /// and this gives 9.09.
        /// </summary>
        [PersistentAlias("TotalAmountIncGST - TotalAmountExGST"), Format("c2")]
        public decimal TotalAmountGST => TotalAmountIncGST - TotalAmountExGST;

        /// <summary>
        /// TotalAmountExGST divides the tax-inclusive total by 1 + TaxRate; with TaxRate 0.1 and
        /// TotalAmountIncGST 110.00 the result is 100.00.
        /// </summary>
        [PersistentAlias("Round(TotalAmountIncGST / (1 + TaxRate),2)"), Format("c2")]
        public decimal TotalAmountExGST => Math.Round(TotalAmountIncGST / (1 + TaxRate), 2, MidpointRounding.AwayFromZero);

        /// <summary>
        /// Summed in memory over the loaded payments, or by the alias in the database; with no
        /// payments the sum is 0.
        /// </summary>
        [PersistentAlias("Payments[].Sum(AmountExGST)"), Format("c2")]
        public decimal TotalPaymentsAmountExGST => Payments.Sum(p => p.AmountExGST);

        /// <summary>
        /// The tax-inclusive payment total; for example, payments of 55.00 and 44.00 give 99.00.
        /// </summary>
        [PersistentAlias("Payments[].Sum(AmountIncGST)"), Format("c2")]
        public decimal TotalPaymentsAmountIncGST => Payments.Sum(p => p.AmountIncGST);

        /// <summary>
        /// Sums each payment's own AmountGST rather than working it out from the two totals above.
        /// </summary>
        [PersistentAlias("Payments[].Sum(AmountGST)"), Format("c2")]
        public decimal TotalPaymentsAmountGST => Payments.Sum(p => p.AmountGST);

        /// <summary>
        /// The ex-tax amount still unmatched: an invoice of 100.00 including GST at TaxRate 0.1 is
        /// 90.91 ex-tax, and payments of 50.00 and 40.00 ex-tax leave 0.91; a negative result means
        /// the payments exceed the invoice.
        /// </summary>
        [PersistentAlias("TotalAmountExGST - TotalPaymentsAmountExGST"), Format("c2")]
        public decimal TotalAmountDifferenceExGST => TotalAmountExGST - TotalPaymentsAmountExGST;

        public new static FieldsClass Fields
        {
            get
            {
                // Created on first use and reused on every later call.
                if ((fFields == null))
                {
                    fFields = new FieldsClass();
                }

                return fFields;
            }
        }

        /// <summary>
        /// The constants name both stored and alias properties, so a criterion such as
        /// TotalAmountDifferenceExGST != 0 is evaluated from the alias expression in the database.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass
        {
            public const string IDFieldName = "ID";

            public const string ImportInProgressFieldName = "ImportInProgress";

            public const string PeriodFieldName = "Period";

            public const string ImportSucceededFieldName = "ImportSucceeded";

            public const string ReceivedDateFieldName = "ReceivedDate";

            public const string InvoiceAttachmentFieldName = "InvoiceAttachment";

            public const string ReferenceNumberFieldName = "ReferenceNumber";

            public const string TotalAmountIncGSTFieldName = "TotalAmountIncGST";

            public const string TotalAmountGSTFieldName = "TotalAmountGST";

            public const string TotalAmountExGSTFieldName = "TotalAmountExGST";

            public const string TotalPaymentsAmountExGSTFieldName = "TotalPaymentsAmountExGST";

            public const string TotalPaymentsAmountIncGSTFieldName = "TotalPaymentsAmountIncGST";

            public const string TotalPaymentsAmountGSTFieldName = "TotalPaymentsAmountGST";

            public const string TotalAmountDifferenceExGSTFieldName = "TotalAmountDifferenceExGST";

            public const string PaymentsFieldName = "Payments";

            public FieldsClass()
            {
            }

            /// <summary>
            /// A prefix such as "Invoice" turns every path below into "Invoice.ID" and so on, for
            /// criteria that reach this class through a reference.
            /// </summary>
            public FieldsClass(string propertyName) :
                    base(propertyName)
            {
            }

            public DevExpress.Data.Filtering.OperandProperty ID
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(IDFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty ImportInProgress
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(ImportInProgressFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Period
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(PeriodFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty ImportSucceeded
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(ImportSucceededFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty ReceivedDate
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(ReceivedDateFieldName));
                }
            }

            /// <summary>
            /// Returns Attachment's own tree prefixed with "InvoiceAttachment", so attachment
            /// properties are reached as "InvoiceAttachment.X".
            /// </summary>
            public Attachment.FieldsClass InvoiceAttachment
            {
                get
                {
                    return new Attachment.FieldsClass(this.GetNestedName(InvoiceAttachmentFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty ReferenceNumber
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(ReferenceNumberFieldName));
                }
            }

            /// <summary>
            /// Filtering on TotalAmountIncGST reads the stored column directly, unlike the alias
            /// paths that follow.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty TotalAmountIncGST
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(TotalAmountIncGSTFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty TotalAmountGST
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(TotalAmountGSTFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty TotalAmountExGST
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(TotalAmountExGSTFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty TotalPaymentsAmountExGST
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(TotalPaymentsAmountExGSTFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty TotalPaymentsAmountIncGST
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(TotalPaymentsAmountIncGSTFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty TotalPaymentsAmountGST
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(TotalPaymentsAmountGSTFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty TotalAmountDifferenceExGST
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(TotalAmountDifferenceExGSTFieldName));
                }
            }

            /// <summary>
            /// Payments names a collection, so this path is used inside collection criteria such as
            /// the Payments[].Sum form in the aliases above.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty Payments
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(PaymentsFieldName));
                }
            }
        }
    }
}
