/*
 * Holds one imported supplier commission line, stored in tblSupplierCommissionPayment, with GST
 * amounts and dealer payment totals derived from its own fields. Setters write through
 * SetPropertyValue and raise change notices for the aliased properties that depend on them. The
 * Sale, Status, VendorService and UniqueID side effects run only when IsReady() is true.
 * FindVendorProduct finds the matching VendorServiceProduct by adding conditions to a collection
 * filter one at a time, and UpdateDetails uses that product and the imported amounts to set
 * BaseAmount, Multiplier, the dealer amounts and Description. The search methods query sales or
 * services on a background task through this object's Session.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json.Linq;
using DevExpress.Data;
using Expand.Attributes;
using Expand.Attributes.Data;
using Expand.Extensions;

namespace Expand.Data.Objects
{
    /// <summary>
    /// Each PersistentAlias below pairs a criteria expression, which XPO can use in queries and
    /// sorting, with a C# getter that computes the same value in memory. A change to one side must
    /// be made to the other as well, or filters and displayed values will disagree.
    /// </summary>
    [Persistent("tblSupplierCommissionPayment")]
    public class SupplierCommissionPayment : BaseTaxableObject
    {
        /// <summary>
        /// Backing fields for the persistent properties below. Each one is written through
        /// SetPropertyValue, so XPO tracks the change for saving and raises property change
        /// notices.
        /// </summary>
        private string fAccessType;
        private decimal fAmountExGST;
        private Dealer fAssignedDealer;
        private decimal fBaseAmount;
        private decimal fBaseREM;
        private string fBillingAccount;
        private decimal fBundleBonus;
        private string fBundleServicesAdded;
        private decimal fCommissionGST;
        private decimal fCommissionPayable;
        private decimal fCommissionPayableIncGST;
        private string fCommissionType;
        private int fCompensationWeek;
        private int fContractTerm;
        private string fCustomerBusinessUnit;
        private string fCustomerName;
        private int fDaysRemainingInPriorContractOfProvisioningDate;
        private decimal fDealerBaseAmount;
        private string fDealerComment;
        private decimal fDealerMultiplier;
        private string fDescription;
        private string fDistributorCode;
        private bool fHardwareSuppliedFlag;
        private int fID;
        private string fImportID;
        private string fImportRef;
        private SupplierCommissionInvoice fInvoice;
        private bool fIsQueried;
        private int fLineNumber;
        private decimal fMultiplier;
        private string fNetwork;
        private string fOrderLineNumber;
        private string fOrderNumber;
        private string fPartNumber;
        private PaymentTypeEnum fPaymentType;
        private string fPayPointCode;
        private string fPayPointName;
        private string fPeriod;
        private string fPlanElement;
        private string fPremiseCode;
        private string fPremiseName;
        private decimal fPrice;
        private VendorServiceProduct fProduct;
        private string fProductCategory;
        private string fProductDesc;
        private string fProductFamilyCode;
        private string fProductFamilyDescription;
        private int fProposedSaleFileNumber;
        /// <summary>
        /// Nullable, because GetEffectiveDate checks whether a value is present before using it.
        /// </summary>
        private DateTime? fProvisionDate;
        private decimal fQuantity;
        private Sale fSale;
        private decimal fSalePrice;
        private string fSalesType;
        private string fSerialNumber;
        private string fServiceIdentifier;
        private string fShaped;
        /// <summary>
        /// Changed only through the Status setter, which also stamps fStatusModifiedOn.
        /// </summary>
        private PaymentStatusEnum fStatus;
        private string fSubmissionCompletionPercent;
        private DateTime? fSubmissionDate;
        private string fSubscriptionCategory;
        private string fSuperDistributorCode;
        private string fVendorComments;
        private VendorService fVendorService;

        /// <summary>
        /// The UnitOfWork becomes the Session that FindVendorProduct, GetEffectiveDate and the
        /// search methods query through.
        /// </summary>
        public SupplierCommissionPayment(UnitOfWork Session) : base(Session) { }

        /// <summary>
        /// The database assigns the key on save, so it is 0 before that, and a UniqueID built at
        /// that point ends in eight zeros.
        /// </summary>
        [Key(AutoGenerate = true)]
        public int ID { get => fID; set => SetPropertyValue("ID", ref fID, value); }

        [Size(50)]
        public string AccessType { get => fAccessType; set => SetPropertyValue("AccessType", ref fAccessType, value); }

        /// <summary>
        /// The balance is what is still unallocated to dealer payments. It counts only dealer
        /// payments that are not held, through DealerPaymentsTotalAmountExGST.
        /// </summary>
        [PersistentAlias("AmountExGST - DealerPaymentsTotalAmountExGST")]
        public decimal AmountBalanceExGST => AmountExGST - DealerPaymentsTotalAmountExGST;

        /// <summary>
        /// AmountGST and AmountIncGST have no backing field and are computed from this value, so
        /// the setter raises their change notices by hand after storing it.
        /// </summary>
        [SecureField("SupplierCommissionPaymentAccessView", 0d, true), Format("c2")]
        public decimal AmountExGST { get => fAmountExGST; set { SetPropertyValue("AmountExGST", ref fAmountExGST, value); OnChanged(nameof(AmountGST)); OnChanged(nameof(AmountIncGST)); } }

        /// <summary>
        /// With TaxRate 0.1 and AmountExGST 10.05, AmountIncGST is 11.06 and this difference is
        /// 1.01. The GST therefore carries the rounding applied to the inclusive amount.
        /// </summary>
        [SecureField("SupplierCommissionPaymentAccessView", 0d, true)]
        [PersistentAlias("AmountIncGST - AmountExGST"), Format("c2")]
        public decimal AmountGST => AmountIncGST - AmountExGST;

        /// <summary>
        /// TaxRate comes from BaseTaxableObject. The getter rounds half away from zero, so 10.05 ×
        /// 1.1 = 11.055 becomes 11.06.
        /// </summary>
        [SecureField("SupplierCommissionPaymentAccessView", 0d, true)]
        [PersistentAlias("Round(AmountExGST * (1 + TaxRate), 2)"), Format("c2")]
        public decimal AmountIncGST => Math.Round((AmountExGST * (1 + TaxRate)), 2, MidpointRounding.AwayFromZero);

        public Dealer AssignedDealer { get => fAssignedDealer; set => SetPropertyValue("AssignedDealer", ref fAssignedDealer, value); }

        /// <summary>
        /// UpdateDetails can overwrite this value at several steps: from BaseREM, from the
        /// product's commission, or by working back from CommissionPayable.
        /// </summary>
        [SecureField("SupplierCommissionPaymentAccessView", 0d, true), Format("c2")]
        public decimal BaseAmount { get => fBaseAmount; set => SetPropertyValue("BaseAmount", ref fBaseAmount, value); }

        /// <summary>
        /// When non-zero, UpdateDetails copies this into BaseAmount before any other base rule
        /// runs.
        /// </summary>
        [SecureField("SupplierCommissionPaymentAccessView", 0d, true), Format("c2")]
        public decimal BaseREM { get => fBaseREM; set => SetPropertyValue("BaseREM", ref fBaseREM, value); }

        [Size(50)]
        public string BillingAccount { get => fBillingAccount; set => SetPropertyValue("BillingAccount", ref fBillingAccount, value); }

        [SecureField("SupplierCommissionPaymentAccessView", 0d, true), Format("c2")]
        public decimal BundleBonus { get => fBundleBonus; set => SetPropertyValue("BundleBonus", ref fBundleBonus, value); }

        [Size(50)]
        public string BundleServicesAdded { get => fBundleServicesAdded; set => SetPropertyValue("BundleServicesAdded", ref fBundleServicesAdded, value); }

        /// <summary>
        /// UpdateDetails sets this when it splits CommissionPayableIncGST into an ex-GST part and a
        /// GST part.
        /// </summary>
        [SecureField("SupplierCommissionPaymentAccessView", 0d, true), Format("c2")]
        public decimal CommissionGST { get => fCommissionGST; set => SetPropertyValue("CommissionGST", ref fCommissionGST, value); }

        [SecureField("SupplierCommissionPaymentAccessView", 0d, true), Format("c2")]
        public decimal CommissionPayable { get => fCommissionPayable; set => SetPropertyValue("CommissionPayable", ref fCommissionPayable, value); }

        /// <summary>
        /// When this equals CommissionPayable, UpdateDetails treats the value as GST-inclusive and
        /// divides it by 1.1.
        /// </summary>
        [SecureField("SupplierCommissionPaymentAccessView", 0d, true), Format("c2")]
        public decimal CommissionPayableIncGST { get => fCommissionPayableIncGST; set => SetPropertyValue("CommissionPayableIncGST", ref fCommissionPayableIncGST, value); }

        [Size(50)]
        public string CommissionType { get => fCommissionType; set => SetPropertyValue("CommissionType", ref fCommissionType, value); }

        public int CompensationWeek { get => fCompensationWeek; set => SetPropertyValue("CompensationWeek", ref fCompensationWeek, value); }

        /// <summary>
        /// Used by FindVendorProduct only when greater than zero, to choose among several candidate
        /// products by Term or Data1 to Data5.
        /// </summary>
        public int ContractTerm { get => fContractTerm; set => SetPropertyValue("ContractTerm", ref fContractTerm, value); }

        [Size(50)]
        public string CustomerBusinessUnit { get => fCustomerBusinessUnit; set => SetPropertyValue("CustomerBusinessUnit", ref fCustomerBusinessUnit, value); }

        [Size(200)]
        public string CustomerName { get => fCustomerName; set => SetPropertyValue("CustomerName", ref fCustomerName, value); }

        public int DaysRemainingInPriorContractOfProvisioningDate { get => fDaysRemainingInPriorContractOfProvisioningDate; set => SetPropertyValue("DaysRemainingInPriorContractOfProvisioningDate", ref fDaysRemainingInPriorContractOfProvisioningDate, value); }

        /// <summary>
        /// UpdateDetails sets this from BaseAmount, and clears it when the dealer's share would
        /// reach CommissionPayable.
        /// </summary>
        [SecureField("SupplierCommissionPaymentAccessView", 0d, true), Format("c2")]
        public decimal DealerBaseAmount { get => fDealerBaseAmount; set => SetPropertyValue("DealerBaseAmount", ref fDealerBaseAmount, value); }

        [Size(200)]
        public string DealerComment { get => fDealerComment; set => SetPropertyValue("DealerComment", ref fDealerComment, value); }

        /// <summary>
        /// Set by the VendorService setter when that service has a positive multiplier.
        /// UpdateDetails then replaces it with the sale dealer's multiplier when the sale has a
        /// dealer.
        /// </summary>
        [Format("n2")]
        public decimal DealerMultiplier { get => fDealerMultiplier; set => SetPropertyValue("DealerMultiplier", ref fDealerMultiplier, value); }

        /// <summary>
        /// The Sale setter copies this line's Sale onto every payment in this collection.
        /// </summary>
        [Association("DealerPaymentSupplierCommissionPayment")]
        public XPCollection<DealerPayment> DealerPayments => GetCollection<DealerPayment>(nameof(DealerPayments));

        /// <summary>
        /// Counts only dealer payments with Held = False. Keep the alias and the getter in step
        /// when the rules for held payments change.
        /// </summary>
        [PersistentAlias("DealerPayments[Held = False].Sum(AmountExGST)")]
        public decimal DealerPaymentsTotalAmountExGST => DealerPayments.Where(p => !p.Held).Sum(p => p.AmountExGST);

        /// <summary>
        /// Added to DealerPaymentsTotalAmountExGST, this gives the sum over every dealer payment,
        /// held or not.
        /// </summary>
        [PersistentAlias("DealerPayments[Held = True].Sum(AmountExGST)")]
        public decimal DealerPaymentsHeldTotalAmountExGST => DealerPayments.Where(p => p.Held).Sum(p => p.AmountExGST);

        /// <summary>
        /// UpdateDetails sets this from the product title, then from ProductDesc, then from
        /// ProductFamilyDescription.
        /// </summary>
        [Size(200)]
        public string Description { get => fDescription; set => SetPropertyValue("Description", ref fDescription, value); }

        [Size(20)]
        public string DistributorCode { get => fDistributorCode; set => SetPropertyValue("DistributorCode", ref fDistributorCode, value); }

        /// <summary>
        /// Stored in the StatusModifiedBy column and exposed only through the read-only property
        /// below. The alias lets criteria refer to it by the public name.
        /// </summary>
        [Persistent("StatusModifiedBy")]
        private User fStatusModifiedBy;
        [PersistentAlias("fStatusModifiedBy")]
        public User StatusModifiedBy => fStatusModifiedBy;

        /// <summary>
        /// The Status setter stamps this with local DateTime.Now. DateTimeZoneConverter converts
        /// the value between memory and the database.
        /// </summary>
        [Persistent("StatusModifiedOn")]
        [ValueConverter(typeof(DateTimeZoneConverter))]
        private DateTime fStatusModifiedOn;
        [PersistentAlias("fStatusModifiedOn")]
        public DateTime StatusModifiedOn => fStatusModifiedOn;

        public bool HardwareSuppliedFlag { get => fHardwareSuppliedFlag; set => SetPropertyValue("HardwareSuppliedFlag", ref fHardwareSuppliedFlag, value); }

        /// <summary>
        /// Read-only from outside. Only UpdateUniqueID writes the backing field.
        /// </summary>
        [PersistentAlias("fUniqueID")]
        public string UniqueID => fUniqueID;
        /// <summary>
        /// Indexed so lookups by the composite key use an index. It holds "invoice-line-id", for
        /// example "5012-0003-00000042".
        /// </summary>
        [Indexed, Size(100), Persistent("UniqueID")]
        private string fUniqueID;

        /// <summary>
        /// Indexed so lookups by the import key use an index.
        /// </summary>
        [Size(50), Indexed]
        public string ImportID { get => fImportID; set => SetPropertyValue("ImportID", ref fImportID, value); }

        [Size(250), Indexed]
        public string ImportRef { get => fImportRef; set => SetPropertyValue("ImportRef", ref fImportRef, value); }

        /// <summary>
        /// GetEffectiveDate uses the invoice's received date as its third choice, and
        /// UpdateUniqueID takes the invoice reference from here.
        /// </summary>
        [Association("SupplierCommissionPaymentInvoice")]
        public SupplierCommissionInvoice Invoice { get => fInvoice; set => SetPropertyValue("Invoice", ref fInvoice, value); }

        public bool IsQueried { get => fIsQueried; set => SetPropertyValue("IsQueried", ref fIsQueried, value); }

        /// <summary>
        /// The setter rebuilds UniqueID after storing the value. For the id to carry the invoice
        /// reference, Invoice must already be set when LineNumber is assigned.
        /// </summary>
        [Indexed]
        public int LineNumber { get => fLineNumber; set { SetPropertyValue("LineNumber", ref fLineNumber, value); UpdateUniqueID(); } }

        /// <summary>
        /// UpdateDetails sets this from the supplier's rules, forces it to 1 or 0 in several cases,
        /// or parses it from a "multiplier = " note in VendorComments.
        /// </summary>
        [Format("n2"), SecureField("SupplierCommissionPaymentAccessView", 0d, true)]
        public decimal Multiplier { get => fMultiplier; set => SetPropertyValue("Multiplier", ref fMultiplier, value); }

        [Size(20)]
        public string Network { get => fNetwork; set => SetPropertyValue("Network", ref fNetwork, value); }

        [Size(50)]
        public string OrderLineNumber { get => fOrderLineNumber; set => SetPropertyValue("OrderLineNumber", ref fOrderLineNumber, value); }

        [Size(50)]
        public string OrderNumber { get => fOrderNumber; set => SetPropertyValue("OrderNumber", ref fOrderNumber, value); }

        /// <summary>
        /// The starting code for FindVendorProduct, which returns null when it is empty.
        /// </summary>
        [Size(50)]
        public string PartNumber { get => fPartNumber; set => SetPropertyValue("PartNumber", ref fPartNumber, value); }

        /// <summary>
        /// Both the alias and the getter give 1 when the text is null or empty, and "30" gives 0.3
        /// on both. Nothing limits the range, so "150" gives 1.5.
        /// </summary>
        [PersistentAlias("ToDecimal(ToDecimal(Iif(IsNullOrEmpty(SubmissionCompletionPercent),'100',SubmissionCompletionPercent)) / 100)")]
        [Format("p2")]
        public decimal PaymentPercentage
        {
            get
            {
                // Any text that does not parse as a decimal, not only empty text, falls through to
                // 1.
                if (decimal.TryParse(SubmissionCompletionPercent, out var per))
                {
                    return Convert.ToDecimal(per / 100m);
                }
                else
                {
                    return 1;
                }
            }
        }

        public PaymentTypeEnum PaymentType { get => fPaymentType; set => SetPropertyValue("PaymentType", ref fPaymentType, value); }

        [Size(20)]
        public string PayPointCode { get => fPayPointCode; set => SetPropertyValue("PayPointCode", ref fPayPointCode, value); }

        [Size(200)]
        public string PayPointName { get => fPayPointName; set => SetPropertyValue("PayPointName", ref fPayPointName, value); }

        [Size(50)]
        public string Period { get => fPeriod; set => SetPropertyValue("Period", ref fPeriod, value); }

        /// <summary>
        /// A value starting with "PPM Casual" makes FindVendorProduct also match SalesType inside
        /// the product's Data4.
        /// </summary>
        [Size(50)]
        public string PlanElement { get => fPlanElement; set => SetPropertyValue("PlanElement", ref fPlanElement, value); }

        /// <summary>
        /// Extracts the reference that follows a "TBS" prefix, from index 4 up to the next space or
        /// the end. For example, "TBS PON123 Install" gives "PON123". Comments without the prefix
        /// give an empty string. The getter trims the result, but the database alias does not.
        /// </summary>
        [PersistentAlias("Iif( StartsWith(VendorComments, 'TBS') , SubString( VendorComments, 4, CharIndex(VendorComments, ' ',4) - 4 ), '')")]
        public string PONRef
        {
            get
            {
                var ret = string.Empty;
                // "TBS" alone or "TBS " gives an empty result because of the length check. The
                // character at index 3 is skipped whatever it is, so "TBS-PON1 x" gives "PON1".
                if (!string.IsNullOrEmpty(VendorComments) && VendorComments.StartsWith("TBS") && VendorComments.Length > 4)
                {
                    var end = VendorComments.IndexOf(" ", 4);
                    ret = (end < 0 ? VendorComments.Substring(4) : VendorComments.Substring(4, end - 4)).Trim();
                }

                return ret;
            }
        }

        [Size(20)]
        public string PremiseCode { get => fPremiseCode; set => SetPropertyValue("PremiseCode", ref fPremiseCode, value); }

        [Size(200)]
        public string PremiseName { get => fPremiseName; set => SetPropertyValue("PremiseName", ref fPremiseName, value); }

        public decimal Price { get => fPrice; set => SetPropertyValue("Price", ref fPrice, value); }

        /// <summary>
        /// ProductDescription is derived from Product, so the setter raises its change notice after
        /// storing the value.
        /// </summary>
        public VendorServiceProduct Product
        {
            get => fProduct;
            set
            {
                SetPropertyValue("Product", ref fProduct, value);
                OnChanged(nameof(ProductDescription));
            }
        }

        /// <summary>
        /// The exact text "Revenue Plan" makes FindVendorProduct return the revenue plan product
        /// before any code matching.
        /// </summary>
        [Size(50)]
        public string ProductCategory { get => fProductCategory; set => SetPropertyValue("ProductCategory", ref fProductCategory, value); }

        /// <summary>
        /// Used as the fallback for ProductDescription and Description, and to match the candidate
        /// product's Title when several products remain.
        /// </summary>
        [Size(100)]
        public string ProductDesc { get => fProductDesc; set => SetPropertyValue("ProductDesc", ref fProductDesc, value); }

        /// <summary>
        /// When there is no product and ProductDesc is null, the alias gives an empty string but
        /// the getter gives null.
        /// </summary>
        [PersistentAlias("IsNull(Product.Title,IsNull(ProductDesc,''))")]
        public string ProductDescription => Product?.Title ?? ProductDesc;

        [Size(50)]
        public string ProductFamilyCode { get => fProductFamilyCode; set => SetPropertyValue("ProductFamilyCode", ref fProductFamilyCode, value); }

        [Size(50)]
        public string ProductFamilyDescription { get => fProductFamilyDescription; set => SetPropertyValue("ProductFamilyDescription", ref fProductFamilyDescription, value); }

        public int ProposedSaleFileNumber { get => fProposedSaleFileNumber; set => SetPropertyValue("ProposedSaleFileNumber", ref fProposedSaleFileNumber, value); }

        public DateTime? ProvisionDate { get => fProvisionDate; set => SetPropertyValue("ProvisionDate", ref fProvisionDate, value); }

        /// <summary>
        /// UpdateDetails sets this to 1 when it is 0, because later steps divide by it.
        /// </summary>
        public decimal Quantity { get => fQuantity; set => SetPropertyValue("Quantity", ref fQuantity, value); }

        /// <summary>
        /// Assigning a sale, including null, always replaces Status with Unassigned, Withheld or
        /// Assigned when the object is ready. This overwrites statuses such as Released or Queried.
        /// </summary>
        [Association("SaleSupplierCommissionPayment")]
        public Sale Sale
        {
            get => fSale;
            set
            {
                SetPropertyValue("Sale", ref fSale, value);
                // SaleId and SalePrimaryDealer are read through Sale, so their change notices are
                // raised here.
                OnChanged(nameof(SaleId));
                OnChanged(nameof(SalePrimaryDealer));
                // Outside IsReady(), only the field and the notices change. Dealer payments and
                // Status are left as they are.
                if (IsReady())
                {
                    // Keeps each dealer payment on the same sale as the commission line it belongs
                    // to.
                    foreach (var pay in DealerPayments)
                    {
                        pay.Sale = Sale;
                    }

                    // Setting Status through its setter also stamps StatusModifiedOn.
                    if (Sale == null)
                    {
                        Status = PaymentStatusEnum.Unassigned;
                    }
                    else
                    {
                        // A hold on the sale takes precedence over a hold on the sale's dealer.
                        // Either one gives Withheld, and otherwise the line is Assigned. A sale
                        // without a dealer has no dealer hold.
                        if (Sale.CommissionPaymentStatus == Sale.SaleCommissionPaymentStatusEnum.WithholdPayment)
                        {
                            Status = PaymentStatusEnum.Withheld;
                        }
                        else if (Sale.Dealer?.CommissionPaymentStatus == Dealer.DealerPaymentStatusEnum.WithholdPayments)
                        {
                            Status = PaymentStatusEnum.Withheld;
                        }
                        else
                        {
                            Status = PaymentStatusEnum.Assigned;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives 0 when there is no sale, both in memory and in queries.
        /// </summary>
        [PersistentAlias("IsNull(Sale.ID,0)")]
        public int SaleId => Sale?.ID ?? 0;

        public decimal SalePrice { get => fSalePrice; set => SetPropertyValue("SalePrice", ref fSalePrice, value); }

        [PersistentAlias("Sale.Dealer")]
        public Dealer SalePrimaryDealer => Sale?.Dealer;

        /// <summary>
        /// Read by UpdateDetails to default SubmissionCompletionPercent, and by FindVendorProduct
        /// to match against Data4.
        /// </summary>
        [Size(50)]
        public string SalesType { get => fSalesType; set => SetPropertyValue("SalesType", ref fSalesType, value); }

        [Size(50)]
        public string SerialNumber { get => fSerialNumber; set => SetPropertyValue("SerialNumber", ref fSerialNumber, value); }

        /// <summary>
        /// The value that SearchIdentifiersForSale and SearchIdentifiersForService look for.
        /// </summary>
        [Size(50)]
        public string ServiceIdentifier { get => fServiceIdentifier; set => SetPropertyValue("ServiceIdentifier", ref fServiceIdentifier, value); }

        [Size(50)]
        public string Shaped { get => fShaped; set => SetPropertyValue("Shaped", ref fShaped, value); }

        /// <summary>
        /// Every assignment while ready stamps the time, even when the value does not change.
        /// StatusModifiedBy is not changed here.
        /// </summary>
        public PaymentStatusEnum Status
        {
            get => fStatus;
            set
            {
                SetPropertyValue("Status", ref fStatus, value);
                if (IsReady())
                {
                    // Written through SetPropertyValue so the timestamp is tracked and saved along
                    // with the status.
                    SetPropertyValue("StatusModifiedOn", ref fStatusModifiedOn, DateTime.Now);
                }
            }
        }

        /// <summary>
        /// Kept as text, and read through PaymentPercentage. UpdateDetails fills it with "30", "70"
        /// or "100" when it is empty or "0".
        /// </summary>
        [Size(50)]
        public string SubmissionCompletionPercent { get => fSubmissionCompletionPercent; set => SetPropertyValue("SubmissionCompletionPercent", ref fSubmissionCompletionPercent, value); }

        /// <summary>
        /// GetEffectiveDate tries this date first, before ProvisionDate and the invoice date.
        /// </summary>
        public DateTime? SubmissionDate { get => fSubmissionDate; set => SetPropertyValue("SubmissionDate", ref fSubmissionDate, value); }

        [Size(50)]
        public string SubscriptionCategory { get => fSubscriptionCategory; set => SetPropertyValue("SubscriptionCategory", ref fSubscriptionCategory, value); }

        [Size(20)]
        public string SuperDistributorCode { get => fSuperDistributorCode; set => SetPropertyValue("SuperDistributorCode", ref fSuperDistributorCode, value); }

        /// <summary>
        /// Drives several branches: the "TBS" product shortcuts and the "Copper to Fibre" suffix in
        /// FindVendorProduct, PONRef, and the multiplier and base overrides in UpdateDetails.
        /// </summary>
        [Size(200), SecureField("SupplierCommissionPaymentAccessView", 0d, true)]
        public string VendorComments { get => fVendorComments; set => SetPropertyValue("VendorComments", ref fVendorComments, value); }

        /// <summary>
        /// A missing service, or a multiplier of zero or less, leaves DealerMultiplier unchanged.
        /// </summary>
        public VendorService VendorService
        {
            get => fVendorService;
            set
            {
                SetPropertyValue("VendorService", ref fVendorService, value);
                if (IsReady())
                {
                    if ((VendorService?.SaleCommissionMultiplier ?? 0) > 0)
                    {
                        DealerMultiplier = VendorService.SaleCommissionMultiplier;
                    }
                }
            }
        }

        /// <summary>
        /// For example, ("INV1", 7, 42) gives "INV1-0007-00000042". PadLeft only adds characters,
        /// so a line number of 12345 stays "12345".
        /// </summary>
        public static string GetUniqueID(string InvoiceNumber, int LineNumber, int ID)
        {
            return GetUniqueIDInvoicePart(InvoiceNumber, LineNumber) + "-" + ID.ToString().PadLeft(8, '0');
        }

        /// <summary>
        /// Gives the prefix that GetUniqueID builds on, for example "INV1-0007".
        /// </summary>
        public static string GetUniqueIDInvoicePart(string InvoiceNumber, int LineNumber)
        {
            return InvoiceNumber + "-" + LineNumber.ToString().PadLeft(4, '0');
        }

        /// <summary>
        /// The search goes in this order: special cases from comments, commission type and
        /// category; then a match on CommissionCode within the effective dates, narrowed in steps;
        /// then a single-object lookup; and finally a digit-based match for MBL codes. It returns
        /// null when nothing matches.
        /// </summary>
        public VendorServiceProduct FindVendorProduct()
        {
            // Conditions are added to this criteria through AddWith. Later steps narrow the loaded
            // collection by setting its Filter, and the query itself is not changed.
            CriteriaOperator criteria = null;
            // This check comes before the comment and type shortcuts, so a line without a part
            // number gets no product, even for TBS or loyalty lines.
            if (string.IsNullOrEmpty(PartNumber))
            {
                return null;
            }

            var code = PartNumber;
            // BUP and BUL codes are searched as MBL. Replace changes every occurrence, so "BUP12"
            // becomes "MBL12".
            if (code.StartsWith("BUP"))
            {
                code = code.Replace("BUP", "MBL");
            }

            if (code.StartsWith("BUL"))
            {
                code = code.Replace("BUL", "MBL");
            }

            // The phrase can appear anywhere in the comments, and matching is case-sensitive. For
            // example, "MBL100" becomes "MBL100C2F".
            if (VendorComments?.Contains("Copper to Fibre") == true)
            {
                code += "C2F";
            }

            // The keywords are checked in this order, with exact, case-sensitive matching.
            // "Equipment Sale" wins over "Maint Sale", and "Maint Sale" is tried before "Maint". A
            // TBS comment with none of these keywords goes on to the general search.
            if (VendorComments?.StartsWith("TBS") == true)
            {
                if (VendorComments.Contains("Dealer Equipt"))
                {
                    return VendorProductHelper.GetTBSPTOemVendorServiceProduct(Session);
                }
                else
                {
                    if (VendorComments.Contains("Instalation"))
                    {
                        return VendorProductHelper.GetTBSPTInstallVendorServiceProduct(Session);
                    }
                    else
                    {
                        if (VendorComments.Contains("Equipment Sale"))
                        {
                            return VendorProductHelper.GetTBSPTSaleVendorServiceProduct(Session);
                        }
                        else
                        {
                            if (VendorComments.Contains("Maint Sale"))
                            {
                                return VendorProductHelper.GetTBSPTMaintenanceSaleVendorServiceProduct(Session);
                            }
                            else
                            {
                                if (VendorComments.Contains("Maint"))
                                {
                                    return VendorProductHelper.GetTBSPTMaintenanceVendorServiceProduct(Session);
                                }
                            }
                        }
                    }
                }
            }

            // Exact, case-sensitive comparison, whereas UpdateDetails compares commission types in
            // lower case.
            if ((CommissionType ?? "") == "Loyalty Bonus Redemption")
            {
                return VendorProductHelper.GetLoyaltyBonusVendorServiceProduct(Session);
            }

            if ((ProductCategory ?? "") == "Revenue Plan")
            {
                return VendorProductHelper.GetRevenuePlanVendorServiceProduct(Session);
            }

            // A code that merely contains the searched code counts as a candidate, for example
            // "MBL100" inside "MBL1005". The results are sorted by EffectiveTill descending, so
            // First() picks the candidate with the latest end date.
            criteria = criteria.AddWith(new FunctionOperator(FunctionOperatorType.Contains, VendorServiceProduct.Fields.CommissionCode, new OperandValue(code)));
            // The same date bounds every later search in this method, including the MBL fallback.
            var firstAttempt = GetEffectiveDate();
            criteria = criteria.AddWith(new BinaryOperator(VendorServiceProduct.Fields.EffectiveFrom, new OperandValue(firstAttempt), BinaryOperatorType.LessOrEqual));
            var ret = new XPCollection<VendorServiceProduct>(Session, criteria, new SortProperty(VendorServiceProduct.Fields.EffectiveTill, SortingDirection.Descending));
            // When candidates exist, the filter first keeps those still effective on the date. If
            // that leaves none, clearing the filter returns to all candidates with an earlier
            // start date.
            if (ret.Count > 0)
            {
                ret.Filter = ret.Filter.AddWith(CriteriaOperator.Or(new BinaryOperator(VendorServiceProduct.Fields.EffectiveTill, new OperandValue(firstAttempt), BinaryOperatorType.GreaterOrEqual), new FunctionOperator(FunctionOperatorType.IsNull, VendorServiceProduct.Fields.EffectiveTill)));
                if (ret.Count == 0)
                {
                    ret.Filter = null;
                }
                else if (ret.Count == 1)
                {
                    return ret.First();
                }
            }

            // Next it tries an exact code match. The current filter is copied first, so a match
            // that finds nothing can be undone without losing the date narrowing.
            if (ret.Count > 0)
            {
                var oldFilter = CriteriaOperator.Parse(ret.Filter?.ToString());
                ret.Filter = ret.Filter.AddWith(new BinaryOperator(VendorServiceProduct.Fields.CommissionCode, new OperandValue(code), BinaryOperatorType.Equal));
                if (ret.Count == 0)
                {
                    ret.Filter = oldFilter;
                }
                else if (ret.Count == 1)
                {
                    return ret.First();
                }
            }

            if (ret.Count == 1)
            {
                return ret.First();
            }

            // Several candidates remain, so the method tries ProductDesc against Title, then
            // ProductFamilyCode inside ProductCode, then the PPM Casual rule, then the contract
            // term.
            if (ret.Count > 1)
            {
                if (!string.IsNullOrEmpty(ProductDesc))
                {
                    ret.Filter = ret.Filter.AddWith(new BinaryOperator(VendorServiceProduct.Fields.Title, new OperandValue(ProductDesc), BinaryOperatorType.Equal));
                }

                // Clearing the filter here also drops the date and exact-code narrowing added
                // above, so later steps work on every candidate again.
                if (ret.Count == 0)
                {
                    ret.Filter = null;
                }
                else if (ret.Count == 1)
                {
                    return ret.First();
                }

                if (!string.IsNullOrEmpty(ProductFamilyCode))
                {
                    ret.Filter = ret.Filter.AddWith(new FunctionOperator(FunctionOperatorType.Contains, VendorServiceProduct.Fields.ProductCode, new OperandValue(ProductFamilyCode)));
                }

                if (ret.Count == 1)
                {
                    return ret.First();
                }

                // As above, an empty result clears every filter added so far, not only the product
                // family condition.
                if (ret.Count == 0)
                {
                    ret.Filter = null;
                }

                if (this.PlanElement?.StartsWith("PPM Casual") == true)
                {
                    ret.Filter = ret.Filter.AddWith(new FunctionOperator(FunctionOperatorType.Contains, VendorServiceProduct.Fields.Data4, new OperandValue(this.SalesType)));
                    if (ret.Count == 1)
                    {
                        return ret.First();
                    }

                    if (ret.Count == 0)
                    {
                        ret.Filter = null;
                    }
                }

                // The contract term is tried in turn against Term and then Data1 to Data5, each on
                // top of the filter saved before this block. A field is taken as soon as it leaves
                // any row, and the first row in EffectiveTill order is returned.
                if (ContractTerm > 0)
                {
                    // Each term attempt is built on a fresh copy of this saved filter, so a failed
                    // attempt does not narrow the next one.
                    var oldFilter = CriteriaOperator.Parse(ret.Filter?.ToString());
                    ret.Filter = CriteriaOperator.Parse(oldFilter?.ToString()).AddWith(new BinaryOperator(VendorServiceProduct.Fields.Term, new OperandValue(ContractTerm), BinaryOperatorType.Equal));
                    if (ret.Count > 0)
                    {
                        return ret.First();
                    }

                    ret.Filter = CriteriaOperator.Parse(oldFilter?.ToString()).AddWith(new BinaryOperator(VendorServiceProduct.Fields.Data1, new OperandValue(ContractTerm), BinaryOperatorType.Equal));
                    if (ret.Count > 0)
                    {
                        return ret.First();
                    }

                    ret.Filter = CriteriaOperator.Parse(oldFilter?.ToString()).AddWith(new BinaryOperator(VendorServiceProduct.Fields.Data2, new OperandValue(ContractTerm), BinaryOperatorType.Equal));
                    if (ret.Count > 0)
                    {
                        return ret.First();
                    }

                    ret.Filter = CriteriaOperator.Parse(oldFilter?.ToString()).AddWith(new BinaryOperator(VendorServiceProduct.Fields.Data3, new OperandValue(ContractTerm), BinaryOperatorType.Equal));
                    if (ret.Count > 0)
                    {
                        return ret.First();
                    }

                    ret.Filter = CriteriaOperator.Parse(oldFilter?.ToString()).AddWith(new BinaryOperator(VendorServiceProduct.Fields.Data4, new OperandValue(ContractTerm), BinaryOperatorType.Equal));
                    if (ret.Count > 0)
                    {
                        return ret.First();
                    }

                    ret.Filter = CriteriaOperator.Parse(oldFilter?.ToString()).AddWith(new BinaryOperator(VendorServiceProduct.Fields.Data5, new OperandValue(ContractTerm), BinaryOperatorType.Equal));
                    if (ret.Count > 0)
                    {
                        return ret.First();
                    }
                }

                ret.Filter = new FunctionOperator(FunctionOperatorType.Contains, VendorServiceProduct.Fields.Data4, new OperandValue(SalesType));
            }

            // Reached when no step above returned. It looks up a single object by the base
            // criteria alone, the code match and start date, without the filters applied to ret.
            // When several rows match, which one comes back is not fixed.
            var singleObject = Session.FindObject<VendorServiceProduct>(criteria);
            if (singleObject == null)
            {
                // Only MBL codes, including those rewritten from BUP or BUL, get the digit-based
                // fallback. Other codes return null here.
                if (code.StartsWith("MBL"))
                {
                    // Keeps only the digits in order. For example, "MBL100C2F" gives "1002".
                    var digits = string.Empty;
                    for (var i = 0; i <= code.Length - 1; i++)
                    {
                        if (char.IsNumber(code[i]))
                        {
                            digits += code[i];
                        }
                    }

                    // The new search needs a code that contains those digits and starts with MBL
                    // or BU, and it applies both date bounds at once.
                    criteria = null;
                    criteria = criteria.AddWith(new FunctionOperator(FunctionOperatorType.Contains, VendorServiceProduct.Fields.CommissionCode, new OperandValue(digits)));
                    criteria = criteria.AddWith(CriteriaOperator.Or(new FunctionOperator(FunctionOperatorType.StartsWith, VendorServiceProduct.Fields.CommissionCode, new OperandValue("MBL")),
                                                        new FunctionOperator(FunctionOperatorType.StartsWith, VendorServiceProduct.Fields.CommissionCode, new OperandValue("BU"))));
                    criteria = criteria.AddWith(new BinaryOperator(VendorServiceProduct.Fields.EffectiveFrom, new OperandValue(firstAttempt), BinaryOperatorType.LessOrEqual));
                    criteria = criteria.AddWith(CriteriaOperator.Or(new BinaryOperator(VendorServiceProduct.Fields.EffectiveTill, new OperandValue(firstAttempt), BinaryOperatorType.GreaterOrEqual),
                                                        new FunctionOperator(FunctionOperatorType.IsNull, VendorServiceProduct.Fields.EffectiveTill)));
                    var d = new XPCollection<VendorServiceProduct>(Session, criteria);
                    // One match is returned directly. With no matches, control falls through and
                    // returns the null singleObject.
                    if (d.Count == 1)
                    {
                        return d.First();
                    }
                    else
                    {
                        if (d.Count > 1)
                        {
                            // Scores each candidate by counting positions where its stripped code
                            // equals the digits. Only the first digits.Length − 1 positions are
                            // compared, and mismatches do not reset the count. With digits "100",
                            // "MBL1005" ("1005") scores 2 and "BUP2100" ("2100") scores 0, so
                            // MBL1005 wins. A later item must score higher to replace an earlier
                            // one. When every candidate scores 0, including any single-digit case,
                            // the result is null.
                            VendorServiceProduct retVal = null;
                            var longestOccurance = 0;
                            foreach (var item in d)
                            {
                                var mdlCode = item.CommissionCode;
                                // Only "MBL" and "BUP" are removed. Codes with other BU prefixes
                                // keep their letters, which then line up against the digits.
                                mdlCode = mdlCode.Replace("MBL", string.Empty).Replace("BUP", string.Empty);
                                var consequentialCharacters = 0;
                                for (var mdlIndex = 0; mdlIndex <= mdlCode.Length - 1; mdlIndex++)
                                {
                                    if (mdlIndex < digits.Length - 1)
                                    {
                                        if (mdlCode[mdlIndex] == digits[mdlIndex])
                                        {
                                            consequentialCharacters += 1;
                                        }
                                    }

                                    if (consequentialCharacters <= longestOccurance)
                                    {
                                        continue;
                                    }

                                    longestOccurance = consequentialCharacters;
                                    retVal = item;
                                }
                            }

                            return retVal;
                        }
                    }
                }
            }

            return singleObject;
        }

        /// <summary>
        /// The order is submission date, then provision date, then invoice received date, then the
        /// current local time.
        /// </summary>
        public DateTime GetEffectiveDate()
        {
            var returnDate = DateTime.Now;
            if (SubmissionDate.HasValue)
            {
                returnDate = SubmissionDate.Value;
            }
            else if (ProvisionDate.HasValue)
            {
                returnDate = ProvisionDate.Value;
            }
            else if (Invoice?.ReceivedDate != null)
            {
                returnDate = Invoice.ReceivedDate;
            }

            return returnDate;
        }

        /// <summary>
        /// An empty or null argument falls back to CustomerName. A sale matches when its client's
        /// CIDN contains BillingAccount, or when any of the client's three names contains the name.
        /// </summary>
        public Task<XPCollection<Sale>> SearchClientForSale(string CustomCustomerName = "")
        {
            if (string.IsNullOrEmpty(CustomCustomerName))
            {
                CustomCustomerName = CustomerName;
            }

            return Task.Run(() =>
            {
                var ret = new XPCollection<Sale>(Session);
                ret.Criteria = CriteriaOperator.Or(
                    new FunctionOperator(FunctionOperatorType.Contains, Sale.Fields.Client.CIDN, new OperandValue(BillingAccount)),
                    new FunctionOperator(FunctionOperatorType.Contains, Sale.Fields.Client.TradingName, new OperandValue(CustomCustomerName)),
                    new FunctionOperator(FunctionOperatorType.Contains, Sale.Fields.Client.LegalName, new OperandValue(CustomCustomerName)),
                    new FunctionOperator(FunctionOperatorType.Contains, Sale.Fields.Client.DisplayName, new OperandValue(CustomCustomerName))
                );
                // Reading Count loads the collection inside the task, so the caller gets results
                // that are already fetched.
                var count = ret.Count;
                return ret;
            });
        }

        public Task<XPCollection<Sale>> SearchIdentifiersForSale()
        {
            return Task.Run(() =>
            {
                var ret = new XPCollection<Sale>(Session);
                // Matches sales whose PON reference or order number contains the identifier, or
                // that have any call plan or mobile contract whose value contains it. The mobile
                // value is built by the Concat function from MobileNumber and the two extra
                // operands.
                ret.Criteria = CriteriaOperator.Or(
                    new FunctionOperator(FunctionOperatorType.Contains, Sale.Fields.PONReference, new OperandValue(ServiceIdentifier)),
                    new FunctionOperator(FunctionOperatorType.Contains, Sale.Fields.OrderNumber, new OperandValue(ServiceIdentifier)),
                    new ContainsOperator(Sale.Fields.Callplans, new FunctionOperator(FunctionOperatorType.Contains, CallPlan.Fields.ClientReference, new OperandValue(ServiceIdentifier))),
                    new ContainsOperator(Sale.Fields.MobileContracts, new FunctionOperator(FunctionOperatorType.Contains, new FunctionOperator(FunctionOperatorType.Concat, MobileContract.Fields.MobileNumber, " ".ToOperandValue(), string.Empty.ToOperandValue()), new OperandValue(ServiceIdentifier)))
                );
                var count = ret.Count;
                return ret;
            });
        }

        public Task<XPCollection<VendorService>> SearchIdentifiersForService()
        {
            return Task.Run(() =>
            {
                var ret = new XPCollection<VendorService>(Session);
                // Matches vendor services whose ServiceNumber contains ServiceIdentifier. The Or
                // wraps that single condition.
                ret.Criteria = CriteriaOperator.Or(
                    new FunctionOperator(FunctionOperatorType.Contains, VendorService.Fields.ServiceNumber, new OperandValue(ServiceIdentifier))
                );
                var count = ret.Count;
                return ret;
            });
        }

        public Task<XPCollection<Sale>> SearchOrderForSale()
        {
            return Task.Run(() =>
                {
                    var ret = new XPCollection<Sale>(Session);
                    // Matches a sale on its order number, any call plan client reference, any
                    // mobile contract order reference, or any project task value containing
                    // OrderNumber.
                    var critList = new List<CriteriaOperator>();
                    critList.Add(new FunctionOperator(FunctionOperatorType.Contains, Sale.Fields.OrderNumber, new OperandValue(OrderNumber)));
                    critList.Add(new ContainsOperator(Sale.Fields.Callplans, new FunctionOperator(FunctionOperatorType.Contains, CallPlan.Fields.ClientReference, new OperandValue(OrderNumber))));
                    critList.Add(new ContainsOperator(Sale.Fields.MobileContracts, new FunctionOperator(FunctionOperatorType.Contains, MobileContract.Fields.OrderReference, new OperandValue(OrderNumber))));
                    critList.Add(new ContainsOperator(Sale.Fields.Project.Tasks, new FunctionOperator(FunctionOperatorType.Contains, ItemValue.Fields.Value, new OperandValue(OrderNumber))));
                    // Added only when the vendor comments give a TBS reference, so an empty PONRef
                    // never widens the search.
                    if (!string.IsNullOrEmpty(this.PONRef))
                        critList.Add(new FunctionOperator(FunctionOperatorType.Contains, Sale.Fields.PONReference, new OperandValue(PONRef)));

                    ret.Criteria = CriteriaOperator.Or(critList.ToArray()
                    );
                    var count = ret.Count;
                    return ret;
                });
        }

        public Task<XPCollection<VendorService>> SearchOrderForService()
        {
            return Task.Run(() =>
            {
                var ret = new XPCollection<VendorService>(Session);
                // Matches a service on its own order number, or on its sale's order number, PON
                // reference or TRN reference. PONRef is added as an extra PON match when it is
                // present.
                var critList = new List<CriteriaOperator>();
                critList.Add(new FunctionOperator(FunctionOperatorType.Contains, VendorService.Fields.Sale.OrderNumber, new OperandValue(OrderNumber)));
                critList.Add(new FunctionOperator(FunctionOperatorType.Contains, VendorService.Fields.OrderNumber, new OperandValue(OrderNumber)));
                critList.Add(new FunctionOperator(FunctionOperatorType.Contains, VendorService.Fields.Sale.PONReference, new OperandValue(OrderNumber)));
                critList.Add(new FunctionOperator(FunctionOperatorType.Contains, VendorService.Fields.Sale.TRNReference, new OperandValue(OrderNumber)));
                if (!string.IsNullOrEmpty(this.PONRef))
                    critList.Add(new FunctionOperator(FunctionOperatorType.Contains, VendorService.Fields.Sale.PONReference, new OperandValue(this.PONRef)));

                ret.Criteria = CriteriaOperator.Or(critList.ToArray()
                );
                var count = ret.Count;
                return ret;
            });
        }

        /// <summary>
        /// Derives the payment figures in a fixed order, and each step reads values set by the
        /// steps before it. Sale, Invoice, VendorComments and the imported amounts should be set
        /// before calling. The method changes Product, Description, BaseAmount, CommissionPayable,
        /// CommissionGST, Quantity, SubmissionCompletionPercent, Multiplier, DealerBaseAmount and
        /// DealerMultiplier.
        /// </summary>
        public void UpdateDetails()
        {
            // A product that is already set is kept. The search runs only when there is none.
            if (this.Product == null)
            {
                this.Product = this.FindVendorProduct();
            }

            // If the product has no title, ProductDesc is used when non-empty, then
            // ProductFamilyDescription, which may still leave Description null.
            this.Description = this.Product?.Title;
            if (this.Description == null)
            {
                this.Description = !string.IsNullOrEmpty(this.ProductDesc) ? this.ProductDesc : this.ProductFamilyDescription;
            }

            var mult = this.Invoice?.InvoiceAttachment?.Name;
            var pLookupCode = this.Product?.LookupCode;
            // The product's base commission, or 0 without a product. It is used here and again in
            // the GST-inclusive check further down.
            var productAmount = this.Product?.TotalBaseVendorCommission ?? 0;
            if (this.BaseREM != 0)
            {
                this.BaseAmount = this.BaseREM;
            }

            // The product's commission fills in only a base that is still zero after the BaseREM
            // step.
            if (this.BaseAmount == 0 & this.Product != null)
            {
                this.BaseAmount = productAmount;
                var mulTest = this.Product.Supplier;
            }

            // Equal values are treated as GST-inclusive and split with a fixed 10% rate, not
            // TaxRate. For example, 110 gives CommissionPayable 100 and CommissionGST 10. The
            // result is not rounded, so 100 gives 90.9090… and 9.0909…
            if (this.CommissionPayableIncGST == this.CommissionPayable)
            {
                this.CommissionPayable = this.CommissionPayableIncGST / 1.1m;
                this.CommissionGST = this.CommissionPayableIncGST - this.CommissionPayable;
            }

            // A zero quantity becomes 1, so the divisions by Quantity below are not by zero.
            if (this.Quantity == 0)
            {
                this.Quantity = 1;
            }

            // SalesType is checked for "submission" before "completion", so a type containing both
            // gets "30".
            if (string.IsNullOrEmpty(this.SubmissionCompletionPercent) | (this.SubmissionCompletionPercent ?? "") == "0")
            {
                if (this.SalesType?.ToLower().Contains("submission") == true)
                {
                    this.SubmissionCompletionPercent = "30";
                }
                else if (this.SalesType?.ToLower().Contains("completion") == true)
                {
                    this.SubmissionCompletionPercent = "70";
                }
                else
                {
                    this.SubmissionCompletionPercent = "100";
                }
            }

            // When EqualsPlusMinus reports the base and the payable as equal within 0.02, no
            // multiplier is applied. Otherwise the supplier's multiplier for this product and date
            // is used, falling back to 1 without a product or supplier.
            if (this.BaseAmount.EqualsPlusMinus(this.CommissionPayable, 0.02m))
            {
                this.Multiplier = 1;
            }
            else
            {
                this.Multiplier = this.Product?.Supplier?.GetMultiplier(this.Product, this.GetEffectiveDate(), 1) ?? 1;
            }

            // These commission types always use 1, compared in lower case, whatever the supplier
            // rule gave.
            if ((this.CommissionType?.ToLower() ?? "") == "reimbursement" | (this.CommissionType?.ToLower() ?? "") == "buyback" | (this.CommissionType?.ToLower() ?? "") == "loyalty bonus redemption")
            {
                this.Multiplier = 1;
            }

            // A note such as "multiplier = 1.5 extra" sets Multiplier to 1.5. When no space
            // follows, the value runs to the end of the comments, so "multiplier = 2" gives 2.
            if (this.VendorComments?.ToLower().Contains("multiplier = ") == true)
            {
                var i = this.VendorComments.ToLower().IndexOf("multiplier = ") + "multiplier = ".Length;
                var k = this.VendorComments.ToLower().IndexOf(" ", i);
                var len = k == -1 ? this.VendorComments.ToLower().Length - i : k - i;
                // An unreadable value leaves the multiplier as it was.
                if (decimal.TryParse(this.VendorComments.Substring(i, len), out var parsedMulti))
                {
                    this.Multiplier = parsedMulti;
                }
            }

            // A base that matches the GST-inclusive payable is replaced by the product's
            // commission without GST. For example, 110 gives 100. Without a product this gives 0,
            // which the fallback step below recomputes.
            if (this.BaseAmount.EqualsPlusMinus(this.CommissionPayableIncGST, 0.02m))
            {
                this.BaseAmount = productAmount / 1.1m;
            }

            // A zero payable means nothing is paid, so base and multiplier are both zeroed and the
            // adjustments in the else branch are skipped.
            if (this.CommissionPayable == 0)
            {
                this.BaseAmount = 0;
                this.Multiplier = 0;
            }
            else
            {
                // Gives a negative payable, such as a clawback, a base with the same sign.
                if (this.CommissionPayable < 0 && this.BaseAmount > 0)
                {
                    this.BaseAmount *= -1;
                }

                // For this exact comment, the base is worked back from the payable. For example,
                // −90 / 1.5 / 1 / 1 gives −60.
                if ((this.VendorComments ?? "") == "Clawback due to Copper to Fibre Migration Bonus")
                {
                    this.BaseAmount = this.CommissionPayable / this.Multiplier / this.PaymentPercentage / this.Quantity;
                }

                if (this.VendorComments?.ToLower().Contains("tactical recontract bonus offer") == true)
                {
                    this.BaseAmount = this.CommissionPayable;
                    this.Multiplier = 1;
                }

                if ((this.Product?.LookupCode ?? "") == "custom")
                {
                    this.BaseAmount = this.CommissionPayable;
                    this.Multiplier = 1;
                }

                // For DOT products, when |payable| is exactly 250 more than the computed amount,
                // that 250 is folded into the base. For example, base 100, multiplier 2,
                // percentage 1, quantity 1 and payable 450 give 100 + 250 / 2 = 225, and 225 × 2 =
                // 450. A negative base gets −125 added.
                if ((this.Product?.Category ?? "") == "DOT" && Math.Abs(this.CommissionPayable) - Convert.ToDecimal(250) == Math.Abs(this.BaseAmount * this.Multiplier * this.PaymentPercentage * this.Quantity))
                {
                    this.BaseAmount = this.BaseAmount + Convert.ToDecimal(250) / this.Multiplier * (this.BaseAmount < 0 ? -1 : 1);
                }
            }

            // Works back a missing base. For example, payable 90, multiplier 1.5, quantity 2 and
            // percentage 0.3 give 90 / 1.5 / 2 / 0.3 = 100. A zero Multiplier or PaymentPercentage
            // here raises DivideByZeroException, since decimal division throws.
            if (this.BaseAmount == 0 & this.CommissionPayable != 0)
            {
                this.BaseAmount = this.CommissionPayable / this.Multiplier / this.Quantity / this.PaymentPercentage;
            }

            // The dealer's rate comes from the sale's dealer, with 0 as the fallback, and replaces
            // any value the VendorService setter gave. Without a sale dealer, the earlier
            // DealerMultiplier stays.
            this.DealerBaseAmount = this.BaseAmount;
            if (this.Sale?.Dealer != null)
            {
                this.DealerMultiplier = this.Sale.Dealer.GetMultiplier(this.Product, this.GetEffectiveDate(), 0);
            }

            // When the line pays no multiplier, the dealer gets no multiplier either.
            if (this.Multiplier == 0)
            {
                this.DealerMultiplier = 0;
            }

            // Repeated here because the steps above can set a base again. A zero payable always
            // leaves both bases at zero.
            if (this.CommissionPayable == 0)
            {
                this.BaseAmount = 0;
                this.DealerBaseAmount = 0;
            }

            // Clears the dealer base when the dealer's share would reach or pass the payable. For
            // example, 100 × 1.2 × 1 × 1 = 120 ≥ 100. The comparison is signed, so base −60 with
            // multiplier 1 against payable −90 also clears, since −60 ≥ −90.
            if (this.DealerBaseAmount * this.DealerMultiplier * this.Quantity * this.PaymentPercentage >= this.CommissionPayable)
            {
                this.DealerBaseAmount = 0;
            }
        }

        public void UpdateUniqueID()
        {
            // Only when the object is ready. Otherwise the stored id stays as it was.
            if (IsReady())
            {
                SetPropertyValue("UniqueID", ref fUniqueID, GetUniqueID(this.Invoice?.ReferenceNumber.ToString() ?? "0", this.LineNumber, this.ID));
            }
        }

        /// <summary>
        /// Created on first access and reused by every later call to Fields.
        /// </summary>
        private static FieldsClass fFields;
        public static FieldsClass Fields => fFields ?? (fFields = new FieldsClass());
        /// <summary>
        /// Builds criteria operands by name, for use in filters such as Fields.Sale.OrderNumber.
        /// The string constructor carries a property path down to the base class, so nested members
        /// resolve through GetNestedName.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
            /// <summary>
            /// These strings must match the property names exactly. The compiler does not check
            /// them, so renaming a property means changing its constant here too.
            /// </summary>
            public const string AccessTypeFieldName = "AccessType";
            public const string AmountBalanceExGSTFieldName = "AmountBalanceExGST";
            public const string AmountExGSTFieldName = "AmountExGST";
            public const string AmountGSTFieldName = "AmountGST";
            public const string AmountIncGSTFieldName = "AmountIncGST";
            public const string AssignedDealerFieldName = "AssignedDealer";
            public const string BaseAmountFieldName = "BaseAmount";
            public const string BaseREMFieldName = "BaseREM";
            public const string BillingAccountFieldName = "BillingAccount";
            public const string BundleBonusFieldName = "BundleBonus";
            public const string BundleServicesAddedFieldName = "BundleServicesAdded";
            public const string CommissionGSTFieldName = "CommissionGST";
            public const string CommissionPayableFieldName = "CommissionPayable";
            public const string CommissionPayableIncGSTFieldName = "CommissionPayableIncGST";
            public const string CommissionTypeFieldName = "CommissionType";
            public const string CompensationWeekFieldName = "CompensationWeek";
            public const string ContractTermFieldName = "ContractTerm";
            public const string CustomerBusinessUnitFieldName = "CustomerBusinessUnit";
            public const string CustomerNameFieldName = "CustomerName";
            public const string DaysRemainingInPriorContractOfProvisioningDateFieldName = "DaysRemainingInPriorContractOfProvisioningDate";
            public const string DealerBaseAmountFieldName = "DealerBaseAmount";
            public const string DealerCommentFieldName = "DealerComment";
            public const string DealerMultiplierFieldName = "DealerMultiplier";
            public const string DealerPaymentsFieldName = "DealerPayments";
            public const string DealerPaymentsTotalAmountExGSTFieldName = "DealerPaymentsTotalAmountExGST";
            public const string DescriptionFieldName = "Description";
            public const string DistributorCodeFieldName = "DistributorCode";
            /// <summary>
            /// These name the private persistent fields, so criteria can reach the stored members
            /// behind StatusModifiedBy, StatusModifiedOn and UniqueID.
            /// </summary>
            public const string fStatusModifiedByFieldName = "fStatusModifiedBy";
            public const string fStatusModifiedOnFieldName = "fStatusModifiedOn";
            public const string HardwareSuppliedFlagFieldName = "HardwareSuppliedFlag";
            public const string fUniqueIDFieldName = "fUniqueID";
            public const string IDFieldName = "ID";
            public const string ImportIDFieldName = "ImportID";
            public const string ImportRefFieldName = "ImportRef";
            public const string InvoiceFieldName = "Invoice";
            public const string IsQueriedFieldName = "IsQueried";
            public const string LineNumberFieldName = "LineNumber";
            public const string MultiplierFieldName = "Multiplier";
            public const string NetworkFieldName = "Network";
            public const string OrderLineNumberFieldName = "OrderLineNumber";
            public const string OrderNumberFieldName = "OrderNumber";
            public const string PartNumberFieldName = "PartNumber";
            public const string PaymentPercentageFieldName = "PaymentPercentage";
            public const string PaymentTypeFieldName = "PaymentType";
            public const string PayPointCodeFieldName = "PayPointCode";
            public const string PayPointNameFieldName = "PayPointName";
            public const string PeriodFieldName = "Period";
            public const string PlanElementFieldName = "PlanElement";
            public const string PONRefFieldName = "PONRef";
            public const string PremiseCodeFieldName = "PremiseCode";
            public const string PremiseNameFieldName = "PremiseName";
            public const string PriceFieldName = "Price";
            public const string ProductFieldName = "Product";
            public const string ProductCategoryFieldName = "ProductCategory";
            public const string ProductDescFieldName = "ProductDesc";
            public const string ProductDescriptionFieldName = "ProductDescription";
            public const string ProductFamilyCodeFieldName = "ProductFamilyCode";
            public const string ProductFamilyDescriptionFieldName = "ProductFamilyDescription";
            public const string ProposedSaleFileNumberFieldName = "ProposedSaleFileNumber";
            public const string ProvisionDateFieldName = "ProvisionDate";
            public const string QuantityFieldName = "Quantity";
            public const string SaleFieldName = "Sale";
            public const string SaleIdFieldName = "SaleId";
            public const string SalePriceFieldName = "SalePrice";
            public const string SalePrimaryDealerFieldName = "SalePrimaryDealer";
            public const string SalesTypeFieldName = "SalesType";
            public const string SerialNumberFieldName = "SerialNumber";
            public const string ServiceIdentifierFieldName = "ServiceIdentifier";
            public const string ShapedFieldName = "Shaped";
            public const string StatusFieldName = "Status";
            public const string StatusModifiedByFieldName = "StatusModifiedBy";
            public const string StatusModifiedOnFieldName = "StatusModifiedOn";
            public const string SubmissionCompletionPercentFieldName = "SubmissionCompletionPercent";
            public const string SubmissionDateFieldName = "SubmissionDate";
            public const string SubscriptionCategoryFieldName = "SubscriptionCategory";
            public const string SuperDistributorCodeFieldName = "SuperDistributorCode";
            public const string UniqueIDFieldName = "UniqueID";
            public const string VendorCommentsFieldName = "VendorComments";
            public const string VendorServiceFieldName = "VendorService";

            /// <summary>
            /// Each access creates a new OperandProperty, so the returned operands can be combined
            /// and kept without being shared.
            /// </summary>
            public OperandProperty AccessType => new OperandProperty(GetNestedName(AccessTypeFieldName));
            public OperandProperty AmountBalanceExGST => new OperandProperty(GetNestedName(AmountBalanceExGSTFieldName));
            public OperandProperty AmountExGST => new OperandProperty(GetNestedName(AmountExGSTFieldName));
            public OperandProperty AmountGST => new OperandProperty(GetNestedName(AmountGSTFieldName));
            public OperandProperty AmountIncGST => new OperandProperty(GetNestedName(AmountIncGSTFieldName));
            /// <summary>
            /// Reference properties return the related type's FieldsClass, so further members can
            /// be chained into a path such as AssignedDealer.&lt;member&gt;.
            /// </summary>
            public Dealer.FieldsClass AssignedDealer => new Dealer.FieldsClass(GetNestedName(AssignedDealerFieldName));
            public OperandProperty BaseAmount => new OperandProperty(GetNestedName(BaseAmountFieldName));
            public OperandProperty BaseREM => new OperandProperty(GetNestedName(BaseREMFieldName));
            public OperandProperty BillingAccount => new OperandProperty(GetNestedName(BillingAccountFieldName));
            public OperandProperty BundleBonus => new OperandProperty(GetNestedName(BundleBonusFieldName));
            public OperandProperty BundleServicesAdded => new OperandProperty(GetNestedName(BundleServicesAddedFieldName));
            public OperandProperty CommissionGST => new OperandProperty(GetNestedName(CommissionGSTFieldName));
            public OperandProperty CommissionPayable => new OperandProperty(GetNestedName(CommissionPayableFieldName));
            public OperandProperty CommissionPayableIncGST => new OperandProperty(GetNestedName(CommissionPayableIncGSTFieldName));
            public OperandProperty CommissionType => new OperandProperty(GetNestedName(CommissionTypeFieldName));
            public OperandProperty CompensationWeek => new OperandProperty(GetNestedName(CompensationWeekFieldName));
            public OperandProperty ContractTerm => new OperandProperty(GetNestedName(ContractTermFieldName));
            public OperandProperty CustomerBusinessUnit => new OperandProperty(GetNestedName(CustomerBusinessUnitFieldName));
            public OperandProperty CustomerName => new OperandProperty(GetNestedName(CustomerNameFieldName));
            public OperandProperty DaysRemainingInPriorContractOfProvisioningDate => new OperandProperty(GetNestedName(DaysRemainingInPriorContractOfProvisioningDateFieldName));
            public OperandProperty DealerBaseAmount => new OperandProperty(GetNestedName(DealerBaseAmountFieldName));
            public OperandProperty DealerComment => new OperandProperty(GetNestedName(DealerCommentFieldName));
            public OperandProperty DealerMultiplier => new OperandProperty(GetNestedName(DealerMultiplierFieldName));
            public OperandProperty DealerPayments => new OperandProperty(GetNestedName(DealerPaymentsFieldName));
            public OperandProperty DealerPaymentsTotalAmountExGST => new OperandProperty(GetNestedName(DealerPaymentsTotalAmountExGSTFieldName));
            public OperandProperty Description => new OperandProperty(GetNestedName(DescriptionFieldName));
            public OperandProperty DistributorCode => new OperandProperty(GetNestedName(DistributorCodeFieldName));
            public User.FieldsClass fStatusModifiedBy => new User.FieldsClass(GetNestedName(fStatusModifiedByFieldName));
            public OperandProperty fStatusModifiedOn => new OperandProperty(GetNestedName(fStatusModifiedOnFieldName));
            public OperandProperty HardwareSuppliedFlag => new OperandProperty(GetNestedName(HardwareSuppliedFlagFieldName));
            public OperandProperty fUniqueID => new OperandProperty(GetNestedName(fUniqueIDFieldName));
            public OperandProperty ID => new OperandProperty(GetNestedName(IDFieldName));
            public OperandProperty ImportID => new OperandProperty(GetNestedName(ImportIDFieldName));
            public OperandProperty ImportRef => new OperandProperty(GetNestedName(ImportRefFieldName));
            public SupplierCommissionInvoice.FieldsClass Invoice => new SupplierCommissionInvoice.FieldsClass(GetNestedName(InvoiceFieldName));
            public OperandProperty IsQueried => new OperandProperty(GetNestedName(IsQueriedFieldName));
            public OperandProperty LineNumber => new OperandProperty(GetNestedName(LineNumberFieldName));
            public OperandProperty Multiplier => new OperandProperty(GetNestedName(MultiplierFieldName));
            public OperandProperty Network => new OperandProperty(GetNestedName(NetworkFieldName));
            public OperandProperty OrderLineNumber => new OperandProperty(GetNestedName(OrderLineNumberFieldName));
            public OperandProperty OrderNumber => new OperandProperty(GetNestedName(OrderNumberFieldName));
            public OperandProperty PartNumber => new OperandProperty(GetNestedName(PartNumberFieldName));
            public OperandProperty PaymentPercentage => new OperandProperty(GetNestedName(PaymentPercentageFieldName));
            public OperandProperty PaymentType => new OperandProperty(GetNestedName(PaymentTypeFieldName));
            public OperandProperty PayPointCode => new OperandProperty(GetNestedName(PayPointCodeFieldName));
            public OperandProperty PayPointName => new OperandProperty(GetNestedName(PayPointNameFieldName));
            public OperandProperty Period => new OperandProperty(GetNestedName(PeriodFieldName));
            public OperandProperty PlanElement => new OperandProperty(GetNestedName(PlanElementFieldName));
            public OperandProperty PONRef => new OperandProperty(GetNestedName(PONRefFieldName));
            public OperandProperty PremiseCode => new OperandProperty(GetNestedName(PremiseCodeFieldName));
            public OperandProperty PremiseName => new OperandProperty(GetNestedName(PremiseNameFieldName));
            public OperandProperty Price => new OperandProperty(GetNestedName(PriceFieldName));
            public VendorServiceProduct.FieldsClass Product => new VendorServiceProduct.FieldsClass(GetNestedName(ProductFieldName));
            public OperandProperty ProductCategory => new OperandProperty(GetNestedName(ProductCategoryFieldName));
            public OperandProperty ProductDesc => new OperandProperty(GetNestedName(ProductDescFieldName));
            public OperandProperty ProductDescription => new OperandProperty(GetNestedName(ProductDescriptionFieldName));
            public OperandProperty ProductFamilyCode => new OperandProperty(GetNestedName(ProductFamilyCodeFieldName));
            public OperandProperty ProductFamilyDescription => new OperandProperty(GetNestedName(ProductFamilyDescriptionFieldName));
            public OperandProperty ProposedSaleFileNumber => new OperandProperty(GetNestedName(ProposedSaleFileNumberFieldName));
            public OperandProperty ProvisionDate => new OperandProperty(GetNestedName(ProvisionDateFieldName));
            public OperandProperty Quantity => new OperandProperty(GetNestedName(QuantityFieldName));
            public Sale.FieldsClass Sale => new Sale.FieldsClass(GetNestedName(SaleFieldName));
            public OperandProperty SaleId => new OperandProperty(GetNestedName(SaleIdFieldName));
            public OperandProperty SalePrice => new OperandProperty(GetNestedName(SalePriceFieldName));
            public Dealer.FieldsClass SalePrimaryDealer => new Dealer.FieldsClass(GetNestedName(SalePrimaryDealerFieldName));
            public OperandProperty SalesType => new OperandProperty(GetNestedName(SalesTypeFieldName));
            public OperandProperty SerialNumber => new OperandProperty(GetNestedName(SerialNumberFieldName));
            public OperandProperty ServiceIdentifier => new OperandProperty(GetNestedName(ServiceIdentifierFieldName));
            public OperandProperty Shaped => new OperandProperty(GetNestedName(ShapedFieldName));
            public OperandProperty Status => new OperandProperty(GetNestedName(StatusFieldName));
            public User.FieldsClass StatusModifiedBy => new User.FieldsClass(GetNestedName(StatusModifiedByFieldName));
            public OperandProperty StatusModifiedOn => new OperandProperty(GetNestedName(StatusModifiedOnFieldName));
            public OperandProperty SubmissionCompletionPercent => new OperandProperty(GetNestedName(SubmissionCompletionPercentFieldName));
            public OperandProperty SubmissionDate => new OperandProperty(GetNestedName(SubmissionDateFieldName));
            public OperandProperty SubscriptionCategory => new OperandProperty(GetNestedName(SubscriptionCategoryFieldName));
            public OperandProperty SuperDistributorCode => new OperandProperty(GetNestedName(SuperDistributorCodeFieldName));
            public OperandProperty UniqueID => new OperandProperty(GetNestedName(UniqueIDFieldName));
            public OperandProperty VendorComments => new OperandProperty(GetNestedName(VendorCommentsFieldName));
            public VendorService.FieldsClass VendorService => new VendorService.FieldsClass(GetNestedName(VendorServiceFieldName));
        }

        /// <summary>
        /// The numbers are set explicitly and are what gets stored, so existing values must keep
        /// their numbers. New states can use the gaps. The Sale setter uses only Unassigned,
        /// Assigned and Withheld.
        /// </summary>
        public enum PaymentStatusEnum
        {
            Unassigned = 0,
            Assigned = 10,
            ReadyToRelease = 20,
            InternalQueried = 30,
            DealerQueried = 31,
            Withheld = 40,
            Absorbed = 41,
            Released = 50,
            DirectPayment = 90
        }
    }
}
