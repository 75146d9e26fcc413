/*
 * Persists to tblDealerRCTI a record that ties a Dealer and a DealerRecipient to one
 * DealerPaymentRun and to the DealerPayment rows linked through the DealerPaymentRCTI association.
 * When a new object is created, AfterConstruction gives it a ReferenceNumber built from the
 * current year, month and week plus a running count of numbers with the same prefix, counting both
 * stored rows and rows still pending in the unit of work. The issue date and the three totals are
 * not stored: each is read from the payment run or summed from Payments in memory, and a matching
 * PersistentAlias lets criteria evaluate the same expression in a query. The nested FieldsClass,
 * reached through the static Fields, builds the typed operands used for such criteria.
 */
namespace Expand.Data.Objects {
    using System;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
  using DevExpress.Xpo.Metadata;
    using DevExpress.Xpo.DB;
    using Expand.Attributes.Data;
    using System.Linq;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Globalization;

    [PersistentAttribute("tblDealerRCTI")]
  public partial class DealerRCTI : BaseTaxableObject {
        private DateTime? fDateIssued;

        private DealerPaymentRun fPaymentRun;

        private Dealer fDealerRecipient;

        private Dealer fDealer;

        private string fReferenceNumber;

        private int fID;

        public DealerRCTI(UnitOfWork Session) : 
                base(Session) {
        }

        [KeyAttribute(true)]
        public int ID {
            get {
                return this.fID;
            }
            set {
                this.SetPropertyValue("ID", ref this.fID, value);
            }
        }

        /// <summary>
        /// Read-only and not stored: returns the linked run's DateProcessed, or null when
        /// PaymentRun is null, and the alias lets queries filter and sort on the same path.
        /// </summary>
        [PersistentAliasAttribute("PaymentRun.DateProcessed")]
        public DateTime? DateIssued {
            get {
                return this.PaymentRun?.DateProcessed;
            }
        }

    /// <summary>
    /// XPO runs this only for newly created objects, not for ones loaded from the database, so a
    /// stored ReferenceNumber is not recomputed on load.
    /// </summary>
    public override void AfterConstruction() {
      base.AfterConstruction();
            var yearMonth = DateTime.Now.ToString("yyyyMM");
            // Appends the week number, computed with the current culture's week rule but with
            // Monday as the first day and padded to two digits; a moment in month 03 that falls in
            // week 9 gives the four-digit year, then "03", then "09".
            yearMonth += DateTimeFormatInfo.CurrentInfo.Calendar.GetWeekOfYear(DateTime.Now, DateTimeFormatInfo.CurrentInfo.CalendarWeekRule, DayOfWeek.Monday).ToString("00");
            var count = 1;
            // Without an ISession no lookup happens and the count stays 1, so the reference ends
            // in "-1".
            if (this.ISession != null)
            {
                // Counts stored rows whose ReferenceNumber starts with "RCTI" plus the year, month
                // and week digits, then adds one; with two such rows already stored the count
                // becomes 3.
                count = this.ISession.GetObjectCount<DealerRCTI>(new FunctionOperator(FunctionOperatorType.StartsWith, DealerRCTI.Fields.ReferenceNumber, new OperandValue("RCTI" + yearMonth)), true, false) + 1;
                // Also counts unsaved invoices with this prefix already created in the same unit of work.
                count += this.Session.GetObjectsToSave().OfType<DealerRCTI>().Count(r => r != this && this.Session.IsNewObject(r) && r.ReferenceNumber != null && r.ReferenceNumber.StartsWith("RCTI" + yearMonth, StringComparison.Ordinal));
            }
            // Joins prefix and count with a hyphen and no padding, so the third number in a week
            // ends "-3" and the tenth ends "-10"; changing this shape stops the StartsWith counts
            // above from finding earlier numbers.
            this.ReferenceNumber = "RCTI" + yearMonth + "-" + count.ToString();
    }

        [SizeAttribute(50)]
        public string ReferenceNumber {
            get {
                return this.fReferenceNumber;
            }
            set {
                this.SetPropertyValue("ReferenceNumber", ref this.fReferenceNumber, value);
            }
        }

        /// <summary>
        /// Sums AmountExGST over the Payments collection, so reading it loads the related payments;
        /// an empty collection gives 0. The alias computes the same sum in the database for
        /// criteria and sorting.
        /// </summary>
        [Format("c2")]
        [PersistentAliasAttribute("Payments[].Sum(AmountExGST)")]
        public decimal TotalAmountExGST {
            get {
                return this.Payments.Sum(p=>p.AmountExGST);
            }
        }

        /// <summary>
        /// Same pattern as the ex-GST total, applied to AmountIncGST.
        /// </summary>
        [Format("c2")]
        [PersistentAliasAttribute("Payments[].Sum(AmountIncGST)")]
        public decimal TotalAmountIncGST {
            get {
                return this.Payments.Sum(p => p.AmountIncGST);
            }
        }



        /// <summary>
        /// Summed independently over AmountGST; nothing here checks that it equals the difference
        /// of the other two totals.
        /// </summary>
        [Format("c2")]
        [PersistentAliasAttribute("Payments[].Sum(AmountGST)")]
        public decimal TotalAmountGST {
            get {
                return this.Payments.Sum(p => p.AmountGST);
            }
        }

        public Dealer Dealer {
            get {
                return this.fDealer;
            }
            set {
                this.SetPropertyValue("Dealer", ref this.fDealer, value);
            }
        }

        public Dealer DealerRecipient {
            get {
                return this.fDealerRecipient;
            }
            set {
                this.SetPropertyValue("DealerRecipient", ref this.fDealerRecipient, value);
            }
        }

        /// <summary>
        /// The association name must match the one on the DealerPaymentRun side so that XPO pairs
        /// this reference with that run's collection.
        /// </summary>
        [AssociationAttribute("DealerRCTIPaymentRun")]
        public DealerPaymentRun PaymentRun {
            get {
                return this.fPaymentRun;
            }
            set {
                this.SetPropertyValue("PaymentRun", ref this.fPaymentRun, value);
            }
        }

        /// <summary>
        /// Returns the XPO collection for the DealerPaymentRCTI association; all three totals and
        /// their aliases read from it.
        /// </summary>
        [AssociationAttribute("DealerPaymentRCTI")]
        public XPCollection<DealerPayment> Payments {
            get {
                return this.GetCollection<DealerPayment>("Payments");
            }
        }
  }

  public partial class DealerRCTI
  {
    public partial class FieldsClass : Expand.Data.Objects.BaseObject.FieldsClass
    {
      /// <summary>
      /// Property-name constants used by the operand getters below; each must equal the property it
      /// stands for, or criteria built from Fields name a missing member.
      /// </summary>
      public const string IDFieldName = "ID";

      public const string DateIssuedFieldName = "DateIssued";

      public const string ReferenceNumberFieldName = "ReferenceNumber";


      public const string TotalAmountExGSTFieldName = "TotalAmountExGST";

            public const string TotalAmountIncGSTFieldName = "TotalAmountIncGST";

            public const string TotalAmountGSTFieldName = "TotalAmountGST";

      public const string DealerFieldName = "Dealer";

      public const string DealerRecipientFieldName = "DealerRecipient";

      public const string PaymentRunFieldName = "PaymentRun";

      public const string PaymentsFieldName = "Payments";

      public FieldsClass() : 
        base() {
      }

      public FieldsClass(string propertyName) : 
        base(propertyName) {
      }

      public OperandProperty ID {
        get {
          return new OperandProperty(this.GetNestedName(IDFieldName));
        }
      }

      public OperandProperty DateIssued {
        get {
          return new OperandProperty(this.GetNestedName(DateIssuedFieldName));
        }
      }

      public OperandProperty ReferenceNumber {
        get {
          return new OperandProperty(this.GetNestedName(ReferenceNumberFieldName));
        }
      }

      public OperandProperty TotalAmountExGST
      {
        get
        {
          return new OperandProperty(this.GetNestedName(TotalAmountExGSTFieldName));
        }
      }

            public OperandProperty TotalAmountIncGST {
                get {
                    return new OperandProperty(this.GetNestedName(TotalAmountIncGSTFieldName));
                }
            }

            public OperandProperty TotalAmountGST {
                get {
                    return new OperandProperty(this.GetNestedName(TotalAmountGSTFieldName));
                }
            }

      /// <summary>
      /// Returns the Dealer field set rooted at this path, so Fields.Dealer can chain into Dealer's
      /// own properties when criteria are built.
      /// </summary>
      public Dealer.FieldsClass Dealer {
        get {
          return new Dealer.FieldsClass(this.GetNestedName(DealerFieldName));
        }
      }

      public Dealer.FieldsClass DealerRecipient {
        get {
          return new Dealer.FieldsClass(this.GetNestedName(DealerRecipientFieldName));
        }
      }

      public DealerPaymentRun.FieldsClass PaymentRun {
        get {
          return new DealerPaymentRun.FieldsClass(this.GetNestedName(PaymentRunFieldName));
        }
      }

      public OperandProperty Payments {
        get {
          return new OperandProperty(this.GetNestedName(PaymentsFieldName));
        }
      }
    }

    private static FieldsClass fFields;

    /// <summary>
    /// Created on first access and then shared by every caller as the root with no property path.
    /// </summary>
    public static FieldsClass Fields {
      get {
        if ((fFields == null)) {
          fFields = new FieldsClass();
        }
        return fFields;
      }
    }
  }
}
