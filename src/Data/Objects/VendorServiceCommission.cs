/*
 * Holds one vendor commission line of a sale's vendor service. It works out what the vendor pays
 * from quantity, base amount, multiplier and percent, and keeps one per-dealer SaleCommission for
 * each of the sale's dealer assignments. Changing the base amounts, the percent, the multiplier or
 * the vendor service runs UpdateCommissions, which matches or creates dealer records, deletes
 * stale ones and then asks the sale to recompute its totals. Each derived amount is computed
 * twice: by its C# getter for loaded objects and by its PersistentAlias criteria string when
 * queried. The claim flags and IsPaid rewrite ClaimReference, and FieldsClass supplies typed
 * criteria operands for every property.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using Expand.Extensions;
using Expand.Attributes.Data;
using System.Linq;
using System.Diagnostics;
using Expand.Data.Objects;

namespace Expand.Data.Objects {
    [Persistent("tblVendorServiceCommission")]
    public class VendorServiceCommission : BaseTaxableObject {
        /// <summary>
        /// Each member is one more than the previous one, so ServiceProduct is 1 and BonusProduct
        /// is 7. No member is 0, so an unset fProductType holds no named value.
        /// </summary>
        public enum ProductTypeEnum {
            ServiceProduct = 1,
            InstallationProduct = ServiceProduct + 1,
            MroProduct = InstallationProduct + 1,
            AroProduct = MroProduct + 1,
            DeviceProduct = AroProduct + 1,
            UpgradeProduct = DeviceProduct + 1,
            BonusProduct = UpgradeProduct + 1
        }

        /// <summary>
        /// Reads and writes through to the vendor service's SaleCommissionMultiplier. With no
        /// vendor service the getter returns 0 and a set is dropped. The alias gives 0 in queries
        /// as well.
        /// </summary>
        [PersistentAlias("IsNull(VendorService.SaleCommissionMultiplier,0)"), Format("n2")]
        public decimal Multiplier {
            get {
                return VendorService != null ? VendorService.SaleCommissionMultiplier : decimal.Zero;
            }

            set {
                if (VendorService != null)
                    VendorService.SaleCommissionMultiplier = value;
            }
        }

        /// <summary>
        /// For a loaded object with no product the getter returns null. The query alias falls back
        /// to the fDescription column instead, so a query result can show text where the getter
        /// shows none.
        /// </summary>
        [PersistentAlias("IsNull(Product.Title, fDescription)")]
        public string Description {
            get {
                return Product != null ? Product.Title : null;
            }
        }

        /// <summary>
        /// Hooks the aggregated collection's change event in every constructor call. This covers
        /// loaded objects as well as new ones.
        /// </summary>
        public VendorServiceCommission(UnitOfWork session) : base(session) {
            SaleCommissions.CollectionChanged += SaleCommissionsChanged;
        }

        /// <summary>
        /// Runs only for newly created objects. CommissionPercent starts at 1, which shows as
        /// 100.0% under the "p1" format, so by default Amount is Quantity × BaseVendorCommission ×
        /// VendorCommissionMultiplier.
        /// </summary>
        public override void AfterConstruction() {
            base.AfterConstruction();
            Sequence = 1;
            CommissionPercent = decimal.One;
        }

        /// <summary>
        /// Set for the whole of an UpdateCommissions pass. It is internal so that other classes in
        /// the assembly can see that a sync is running.
        /// </summary>
        internal bool UpdateCommissionsInProgress;
        /// <summary>
        /// Records that another request arrived during a pass. Any number of such requests collapse
        /// into a single extra pass.
        /// </summary>
        bool UpdateCommissionsQueued;
        /// <summary>
        /// Syncs SaleCommissions with the sale's dealer assignments: one record per assignment,
        /// each stamped with this pass's Guid, and unstamped leftovers deleted. ClearCommissions is
        /// only handed on to the queued rerun.
        /// </summary>
        public void UpdateCommissions(bool ClearCommissions = false) {
            if (!IsReady())
                return;
            if (VendorService == null)
                return;
            Trace.WriteLineIf(ExpandModule.TraceSwitch.TraceInfo, "UpdateCommissions");
            // With no sale there are no dealer assignments to match against, so the existing
            // commissions are left as they are.
            if (VendorService.Sale == null)
                return;

            // Adding, deleting or refreshing records below can set properties that call back into
            // this method. Rather than recursing, the call is noted and replayed once the current
            // pass ends.
            if (UpdateCommissionsInProgress) {
                UpdateCommissionsQueued = true;
                return;
            }

            UpdateCommissionsInProgress = true;
            // A fresh stamp for this pass. Every record matched or created below receives it, and
            // anything still carrying an older stamp afterwards is treated as stale.
            Guid UpdateSeq = Guid.NewGuid();
            foreach (SaleDealerAssignment DealerAssignment in VendorService.Sale.DealerAssignments) {
                // Matches by reference to this object within the assignment's own commissions.
                // Only the first match is reused and stamped.
                SaleCommission saleCommission = DealerAssignment.Commissions.Where(c =>
                    c.VendorServiceCommission == this
                ).FirstOrDefault();
                if (saleCommission == null) {
                    // No record exists yet for this dealer, so the factory builds one from this
                    // line and the assignment. It is added to the aggregated collection.
                    saleCommission = SaleCommission.Create(this, DealerAssignment);
                    SaleCommissions.Add(saleCommission);
                } else {
                    // The record already exists, so its multiplier override is recalculated rather
                    // than a new record being built.
                    saleCommission.UpdateMultiplierOverride();
                }
                saleCommission.UpdateSeq = UpdateSeq;
            }
            // ToList takes a snapshot first, because Delete changes the collection being
            // enumerated. Example: assignments A and B with existing records for A and C; A is
            // stamped, B is created and stamped, and C keeps its old stamp and is deleted.
            foreach (SaleCommission DealerAssignment in SaleCommissions.Where(c => c.UpdateSeq != UpdateSeq).ToList())
                DealerAssignment.Delete(false);
            // Uses this object's own Sale reference, which the VendorService setter copies from
            // the vendor service.
            if (Sale != null)
                Sale.UpdateCommissionAmounts();
            // The flag is cleared before the replay so that the replayed call runs instead of
            // queueing itself again.
            UpdateCommissionsInProgress = false;
            if (UpdateCommissionsQueued) {
                UpdateCommissionsQueued = false;
                UpdateCommissions(ClearCommissions);
            }
        }

        protected override void OnDeleting() {
            base.OnDeleting();
        }

        void SaleCommissionsChanged(object sender, XPCollectionChangedEventArgs e) {
        }

        /// <summary>
        /// Key(true) makes XPO generate the integer key when the object is first saved.
        /// </summary>
        [Key(true)]
        public int ID {
            get {
                return fID;
            }
            set {
                SetPropertyValue("ID", ref fID, value);
            }
        }

        /// <summary>
        /// Rounds to cents with midpoint away from zero. Example: 3 × 12.345 × 1 × 1 = 37.035,
        /// which becomes 37.04. An empty vendor service gives Quantity 0 and so Amount 0.
        /// </summary>
        [PersistentAlias("Round(IsNull(Quantity * BaseVendorCommission * VendorCommissionMultiplier * CommissionPercent, ToDecimal(0)),2)"), Format("c2"), SecureField("SupplierCommissionPaymentAccessView", default(double), true)]
        public decimal Amount {
            get {
                return Math.Round(Quantity * BaseVendorCommission * VendorCommissionMultiplier * CommissionPercent, 2, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// Equals AmountSubmitted once IsPaid is set and 0 otherwise. A line marked paid whose
        /// vendor service is not submitted therefore still shows 0 paid.
        /// </summary>
        [PersistentAlias("Iif(IsPaid, AmountSubmitted, ToDecimal(0))"), Format("c2"), SecureField("SupplierCommissionPaymentAccessView", default(double), true)]
        public decimal AmountPaid {
            get {
                if (IsPaid)
                    return AmountSubmitted;
                else
                    return decimal.Zero;
            }
        }

        /// <summary>
        /// The getter hands the tax work to GSTModule with this object as context, while the query
        /// alias multiplies by (1 + TaxRate).
        /// </summary>
        [PersistentAlias("AmountPaid * (1 + TaxRate)"), Format("c2"), SecureField("SupplierCommissionPaymentAccessView", default(double), true)]
        public decimal AmountPaidIncGST {
            get {
                return GSTModule.GetGSTIncPrice(AmountPaid, this);
            }
        }

        /// <summary>
        /// The complement of AmountPaid. For any state, AmountPaid + AmountAwaitingPayment equals
        /// AmountSubmitted.
        /// </summary>
        [PersistentAlias("Iif(IsPaid, ToDecimal(0), AmountSubmitted)"), Format("c2"), SecureField("SupplierCommissionPaymentAccessView", default(double), true)]
        public decimal AmountAwaitingPayment {
            get {
                if (IsPaid)
                    return decimal.Zero;
                else
                    return AmountSubmitted;
            }
        }

        /// <summary>
        /// Reports 0 until something has been submitted. After that it reports the gap between the
        /// computed Amount and the submitted figure.
        /// </summary>
        [PersistentAlias("iif(AmountSubmitted <> 0, Amount - AmountSubmitted, ToDecimal(0))"), Format("c2"), SecureField("SupplierCommissionPaymentAccessView", default(double), true)]
        public decimal AmountPending {
            get {
                if (AmountSubmitted == decimal.Zero)
                    return decimal.Zero;
                else
                    return Amount - AmountSubmitted;
            }
        }

        /// <summary>
        /// Uses the same formula and rounding as Amount, but only while the vendor service is
        /// submitted. A null vendor service counts as not submitted through the ?? false.
        /// </summary>
        [PersistentAlias("IIf(VendorService.IsSubmitted, Round(IsNull(Quantity * BaseVendorCommission * VendorCommissionMultiplier * CommissionPercent, ToDecimal(0)),2),ToDecimal(0))"), Format("c2"), SecureField("SupplierCommissionPaymentAccessView", default(double), true)]
        public decimal AmountSubmitted {
            get {
                if (VendorService?.IsSubmitted ?? false)
                    return Math.Round(Quantity * BaseVendorCommission * VendorCommissionMultiplier * CommissionPercent, 2, MidpointRounding.AwayFromZero);
                else
                    return decimal.Zero;
            }
        }

        /// <summary>
        /// Not part of this object's Amount formula. A change only starts a resync of the dealer
        /// records.
        /// </summary>
        [Format("c2")]
        public decimal BaseSaleCommission {
            get {
                return fBaseSaleCommission;
            }
            set {
                SetPropertyValue("BaseSaleCommission", ref fBaseSaleCommission, value);
                if (IsReady())
                    UpdateCommissions();
            }
        }

        /// <summary>
        /// AmountSubmitted is computed, so SetPropertyValue raises no change for it. It is raised
        /// by hand here before the dealer records are resynced.
        /// </summary>
        [Format("c2"), SecureField("SupplierCommissionPaymentAccessView", default(double), true)]
        public decimal BaseVendorCommission {
            get {
                return fBaseVendorCommission;
            }
            set {
                SetPropertyValue("BaseVendorCommission", ref fBaseVendorCommission, value);
                if (IsReady()) {
                    OnChanged("AmountSubmitted");
                    UpdateCommissions();
                }
            }
        }

        /// <summary>
        /// The database column is limited to 100 characters.
        /// </summary>
        [Size(100)]
        public string ClaimReference {
            get {
                return fClaimReference;
            }
            set {
                SetPropertyValue("ClaimReference", ref fClaimReference, value);
            }
        }

        public bool ClaimRequired {
            get {
                return fClaimRequired;
            }
            set {
                SetPropertyValue("ClaimRequired", ref fClaimRequired, value);
                // Setting the flag true always overwrites ClaimReference with "Claim". Clearing it
                // blanks the reference only when it still reads exactly "Claim", so a reference a
                // user typed survives. A null reference counts as not matching.
                if (IsReady())
                    if (ClaimRequired)
                        ClaimReference = "Claim";
                    else if ((ClaimReference ?? "") == "Claim")
                        ClaimReference = "";
            }
        }

        public bool ClaimSubmitted {
            get {
                return fClaimSubmitted;
            }
            set {
                SetPropertyValue("ClaimSubmitted", ref fClaimSubmitted, value);
                // true writes "Claim Paid" if the line is already paid and "Claimed" if not. false
                // reverts only a reference that reads "Claimed", back to "Claim" or "" depending
                // on ClaimRequired. Example: a submitted claim on a paid line reads "Claim Paid",
                // and unsetting ClaimSubmitted leaves that text unchanged.
                if (IsReady())
                    if (ClaimSubmitted)
                        if (IsPaid)
                            ClaimReference = "Claim Paid";
                        else
                            ClaimReference = "Claimed";
                    else if ((ClaimReference ?? "") == "Claimed")
                        if (ClaimRequired)
                            ClaimReference = "Claim";
                        else
                            ClaimReference = "";
            }
        }

        /// <summary>
        /// Size(-1) maps the column to unlimited-length text.
        /// </summary>
        [Size(-1)]
        public string Comment {
            get {
                return fComment;
            }
            set {
                SetPropertyValue("Comment", ref fComment, value);
            }
        }

        /// <summary>
        /// A fraction, not a whole-number percent: 0.5 shows as 50.0% and halves Amount. Changing
        /// it resyncs the dealer records.
        /// </summary>
        [Format("p1")]
        public decimal CommissionPercent {
            get {
                return fCommissionPercent;
            }
            set {
                SetPropertyValue("CommissionPercent", ref fCommissionPercent, value);
                if (IsReady())
                    UpdateCommissions();
            }
        }

        public PaymentTypeEnum CommissionType {
            get {
                return fCommissionType;
            }
            set {
                SetPropertyValue("CommissionType", ref fCommissionType, value);
            }
        }

        [Indexed]
        public DateTime? DateExpected {
            get {
                return fDateExpected;
            }
            set {
                SetPropertyValue("DateExpected", ref fDateExpected, value);
            }
        }

        public bool IsManualCommission {
            get {
                return fIsManualCommission;
            }
            set {
                SetPropertyValue("IsManualCommission", ref fIsManualCommission, value);
            }
        }

        /// <summary>
        /// Marking the line paid while ClaimSubmitted is set rewrites the reference to "Claim
        /// Paid"; marking it unpaid leaves the reference alone. In both cases every dealer record
        /// refreshes, because their paid figures follow this flag.
        /// </summary>
        [SecureField("SupplierCommissionPaymentAccessView", default(double), true)]
        public bool IsPaid {
            get {
                return fIsPaid;
            }
            set {
                SetPropertyValue("IsPaid", ref fIsPaid, value);
                if (IsReady()) {
                    if (IsPaid & ClaimSubmitted)
                        ClaimReference = "Claim Paid";
                    foreach (SaleCommission SaleCommission in SaleCommissions) {
                        SaleCommission.RefreshValues();
                    }
                }
            }
        }

        public VendorServiceProduct Product {
            get {
                return fProduct;
            }
            set {
                SetPropertyValue("Product", ref fProduct, value);
            }
        }

        public ProductTypeEnum ProductType {
            get {
                return fProductType;
            }
            set {
                SetPropertyValue("ProductType", ref fProductType, value);
            }
        }

        /// <summary>
        /// Read-only and taken from the vendor service, giving 0 when there is none. Changing the
        /// vendor service's quantity does not call UpdateCommissions from here.
        /// </summary>
        [PersistentAlias("IsNull(VendorService.Quantity,ToDecimal(0))"), Format("n2")]
        public decimal Quantity {
            get {
                return VendorService != null ? VendorService.Quantity : decimal.Zero;
            }

        }

        /// <summary>
        /// What the line keeps after paying dealers. Example: Amount 100.00 with dealer amounts of
        /// 30.00 and 20.00 leaves 50.00.
        /// </summary>
        [PersistentAlias("Amount - TotalSaleCommissions"), Format("c2"), SecureField("SupplierCommissionPaymentAccessView", default(double), true)]
        public decimal RetainedEarnings {
            get {
                return Amount - TotalSaleCommissions;
            }
        }

        /// <summary>
        /// The same split as RetainedEarnings, restricted to submitted figures on both sides.
        /// </summary>
        [PersistentAlias("AmountSubmitted - TotalSaleCommissionsSubmitted"), Format("c2"), SecureField("SupplierCommissionPaymentAccessView", default(double), true)]
        public decimal RetainedEarningsSubmitted {
            get {
                return AmountSubmitted - TotalSaleCommissionsSubmitted;
            }
        }

        /// <summary>
        /// The same split, restricted to paid figures on both sides.
        /// </summary>
        [PersistentAlias("AmountPaid - TotalSaleCommissionsPaid"), Format("c2"), SecureField("SupplierCommissionPaymentAccessView", default(double), true)]
        public decimal RetainedEarningsPaid {
            get {
                return AmountPaid - TotalSaleCommissionsPaid;
            }
        }

        /// <summary>
        /// Normally assigned by the VendorService setter from the vendor service's own sale.
        /// UpdateCommissions reads it when recomputing sale totals.
        /// </summary>
        [Association("tblSaleVendorCommissions")]
        public Sale Sale {
            get {
                return fSale;
            }
            set {
                SetPropertyValue("Sale", ref fSale, value);
            }
        }

        /// <summary>
        /// Aggregated means XPO deletes these dealer records together with this line.
        /// </summary>
        [Association("VendorServiceCommissionSaleCommission"), Aggregated]
        public XPCollection<SaleCommission> SaleCommissions {
            get {
                return GetCollection<SaleCommission>("SaleCommissions");
            }
        }

        public int Sequence {
            get {
                return fSequence;
            }
            set {
                SetPropertyValue("Sequence", ref fSequence, value);
            }
        }

        /// <summary>
        /// Summed in memory over the loaded collection, so an empty collection gives 0. The alias
        /// performs the same sum in queries.
        /// </summary>
        [PersistentAlias("SaleCommissions[].Sum(Amount)"), Format("c2"), SecureField("SaleCommissionAccessView", default(double), true)]
        public decimal TotalSaleCommissions {
            get {
                return SaleCommissions.Sum(c => c.Amount);
            }
        }

        [PersistentAlias("SaleCommissions[].Sum(AmountPaid)"), Format("c2"), SecureField("SaleCommissionAccessView", default(double), true)]
        public decimal TotalSaleCommissionsPaid {
            get {
                return SaleCommissions.Sum(c => c.AmountPaid);
            }
        }

        /// <summary>
        /// Stays 0 until some dealer amount has been submitted. After that it is the unsubmitted
        /// remainder of the dealer total.
        /// </summary>
        [PersistentAlias("Iif(TotalSaleCommissionsSubmitted <> 0, TotalSaleCommissions - TotalSaleCommissionsSubmitted, ToDecimal(0))"), Format("c2"), SecureField("SaleCommissionAccessView", default(double), true)]
        public decimal TotalSaleCommissionsPending {
            get {
                if (TotalSaleCommissionsSubmitted == decimal.Zero)
                    return decimal.Zero;
                else
                    return TotalSaleCommissions - TotalSaleCommissionsSubmitted;
            }
        }

        [PersistentAlias("SaleCommissions[].Sum(AmountSubmitted)"), Format("c2"), SecureField("SaleCommissionAccessView", default(double), true)]
        public decimal TotalSaleCommissionsSubmitted {
            get {
                return SaleCommissions.Sum(c => c.AmountSubmitted);
            }
        }

        /// <summary>
        /// Kept only in memory. The setter bypasses SetPropertyValue, so assigning it neither marks
        /// the object modified nor raises a change.
        /// </summary>
        [NonPersistent, Browsable(false)]
        public Guid UpdateSeq {
            get {
                return fUpdateSeq;
            }
            set {
                fUpdateSeq = value;
            }
        }

        /// <summary>
        /// Raises the AmountSubmitted change by hand, as BaseVendorCommission does, and then
        /// resyncs the dealer records.
        /// </summary>
        [Format("n2"), SecureField("SupplierCommissionPaymentAccessView", default(double), true)]
        public decimal VendorCommissionMultiplier {
            get {
                return fVendorCommissionMultiplier;
            }
            set {
                SetPropertyValue("VendorCommissionMultiplier", ref fVendorCommissionMultiplier, value);
                if (IsReady()) {
                    OnChanged("AmountSubmitted");
                    UpdateCommissions();
                }
            }
        }

        [Association("VendorServiceCommissions")]
        public VendorService VendorService {
            get {
                return fVendorService;
            }
            set {
                // Once the object is ready, Sale and Product are copied from the new vendor
                // service, and a null vendor service clears both. The sync runs on every set,
                // relying on its own readiness guard.
                SetPropertyValue("VendorService", ref fVendorService, value);
                if (IsReady()) {
                    Sale = VendorService?.Sale;
                    Product = VendorService?.Product;
                }
                UpdateCommissions();
            }
        }

        /// <summary>
        /// Created on first use and then shared by all instances, because the backing field is
        /// static.
        /// </summary>
        public static FieldsClass Fields {
            get {
                if (fFields == null)
                    fFields = new FieldsClass();
                return fFields;
            }
        }

        /// <summary>
        /// Each constant is the exact property name, and each property wraps it in a criteria
        /// operand through GetNestedName. Reference properties return the related type's
        /// FieldsClass built from that nested name, so criteria can chain into VendorService, Sale
        /// or Product.
        /// </summary>
        public class FieldsClass : BaseTaxableObject.FieldsClass {
            public const string MultiplierFieldName = "Multiplier";
            public const string DescriptionFieldName = "Description";
            public const string IDFieldName = "ID";
            public const string AmountFieldName = "Amount";
            public const string AmountPaidFieldName = "AmountPaid";
            public const string AmountPaidIncGSTFieldName = "AmountPaidIncGST";
            public const string AmountAwaitingPaymentFieldName = "AmountAwaitingPayment";
            public const string AmountPendingFieldName = "AmountPending";
            public const string AmountSubmittedFieldName = "AmountSubmitted";
            public const string BaseSaleCommissionFieldName = "BaseSaleCommission";
            public const string BaseVendorCommissionFieldName = "BaseVendorCommission";
            public const string ClaimReferenceFieldName = "ClaimReference";
            public const string ClaimRequiredFieldName = "ClaimRequired";
            public const string ClaimSubmittedFieldName = "ClaimSubmitted";
            public const string CommentFieldName = "Comment";
            public const string CommissionPercentFieldName = "CommissionPercent";
            public const string CommissionTypeFieldName = "CommissionType";
            public const string DateExpectedFieldName = "DateExpected";
            public const string IsManualCommissionFieldName = "IsManualCommission";
            public const string IsPaidFieldName = "IsPaid";
            public const string ProductFieldName = "Product";
            public const string ProductTypeFieldName = "ProductType";
            public const string QuantityFieldName = "Quantity";
            public const string RetainedEarningsFieldName = "RetainedEarnings";
            public const string RetainedEarningsSubmittedFieldName = "RetainedEarningsSubmitted";
            public const string RetainedEarningsPaidFieldName = "RetainedEarningsPaid";
            public const string SaleFieldName = "Sale";
            public const string SaleCommissionsFieldName = "SaleCommissions";
            public const string SequenceFieldName = "Sequence";
            public const string TotalSaleCommissionsFieldName = "TotalSaleCommissions";
            public const string TotalSaleCommissionsPaidFieldName = "TotalSaleCommissionsPaid";
            public const string TotalSaleCommissionsPendingFieldName = "TotalSaleCommissionsPending";
            public const string TotalSaleCommissionsSubmittedFieldName = "TotalSaleCommissionsSubmitted";
            public const string VendorCommissionMultiplierFieldName = "VendorCommissionMultiplier";
            public const string VendorServiceFieldName = "VendorService";

            public FieldsClass() {
            }

            /// <summary>
            /// Takes the name of the property path that leads to this type when it is reached
            /// through a reference.
            /// </summary>
            public FieldsClass(string propertyName) : base(propertyName) {
            }

            public OperandProperty Multiplier { get { return new OperandProperty(GetNestedName(MultiplierFieldName)); } }
            public OperandProperty Description { get { return new OperandProperty(GetNestedName(DescriptionFieldName)); } }
            public OperandProperty ID { get { return new OperandProperty(GetNestedName(IDFieldName)); } }
            public OperandProperty Amount { get { return new OperandProperty(GetNestedName(AmountFieldName)); } }
            public OperandProperty AmountPaid { get { return new OperandProperty(GetNestedName(AmountPaidFieldName)); } }
            public OperandProperty AmountPaidIncGST { get { return new OperandProperty(GetNestedName(AmountPaidIncGSTFieldName)); } }
            public OperandProperty AmountAwaitingPayment { get { return new OperandProperty(GetNestedName(AmountAwaitingPaymentFieldName)); } }
            public OperandProperty AmountPending { get { return new OperandProperty(GetNestedName(AmountPendingFieldName)); } }
            public OperandProperty AmountSubmitted { get { return new OperandProperty(GetNestedName(AmountSubmittedFieldName)); } }
            public OperandProperty BaseSaleCommission { get { return new OperandProperty(GetNestedName(BaseSaleCommissionFieldName)); } }
            public OperandProperty BaseVendorCommission { get { return new OperandProperty(GetNestedName(BaseVendorCommissionFieldName)); } }
            public OperandProperty ClaimReference { get { return new OperandProperty(GetNestedName(ClaimReferenceFieldName)); } }
            public OperandProperty ClaimRequired { get { return new OperandProperty(GetNestedName(ClaimRequiredFieldName)); } }
            public OperandProperty ClaimSubmitted { get { return new OperandProperty(GetNestedName(ClaimSubmittedFieldName)); } }
            public OperandProperty Comment { get { return new OperandProperty(GetNestedName(CommentFieldName)); } }
            public OperandProperty CommissionPercent { get { return new OperandProperty(GetNestedName(CommissionPercentFieldName)); } }
            public OperandProperty CommissionType { get { return new OperandProperty(GetNestedName(CommissionTypeFieldName)); } }
            public OperandProperty DateExpected { get { return new OperandProperty(GetNestedName(DateExpectedFieldName)); } }
            public OperandProperty IsManualCommission { get { return new OperandProperty(GetNestedName(IsManualCommissionFieldName)); } }
            public OperandProperty IsPaid { get { return new OperandProperty(GetNestedName(IsPaidFieldName)); } }
            /// <summary>
            /// Returns the product type's own FieldsClass rather than a plain operand, so product
            /// fields can be addressed under this path.
            /// </summary>
            public VendorServiceProduct.FieldsClass Product { get { return new VendorServiceProduct.FieldsClass(GetNestedName(ProductFieldName)); } }
            public OperandProperty ProductType { get { return new OperandProperty(GetNestedName(ProductTypeFieldName)); } }
            public OperandProperty Quantity { get { return new OperandProperty(GetNestedName(QuantityFieldName)); } }
            public OperandProperty RetainedEarnings { get { return new OperandProperty(GetNestedName(RetainedEarningsFieldName)); } }
            public OperandProperty RetainedEarningsSubmitted { get { return new OperandProperty(GetNestedName(RetainedEarningsSubmittedFieldName)); } }
            public OperandProperty RetainedEarningsPaid { get { return new OperandProperty(GetNestedName(RetainedEarningsPaidFieldName)); } }
            public Sale.FieldsClass Sale { get { return new Sale.FieldsClass(GetNestedName(SaleFieldName)); } }
            public OperandProperty SaleCommissions { get { return new OperandProperty(GetNestedName(SaleCommissionsFieldName)); } }
            public OperandProperty Sequence { get { return new OperandProperty(GetNestedName(SequenceFieldName)); } }
            public OperandProperty TotalSaleCommissions { get { return new OperandProperty(GetNestedName(TotalSaleCommissionsFieldName)); } }
            public OperandProperty TotalSaleCommissionsPaid { get { return new OperandProperty(GetNestedName(TotalSaleCommissionsPaidFieldName)); } }
            public OperandProperty TotalSaleCommissionsPending { get { return new OperandProperty(GetNestedName(TotalSaleCommissionsPendingFieldName)); } }
            public OperandProperty TotalSaleCommissionsSubmitted { get { return new OperandProperty(GetNestedName(TotalSaleCommissionsSubmittedFieldName)); } }
            public OperandProperty VendorCommissionMultiplier { get { return new OperandProperty(GetNestedName(VendorCommissionMultiplierFieldName)); } }
            public VendorService.FieldsClass VendorService { get { return new VendorService.FieldsClass(GetNestedName(VendorServiceFieldName)); } }
        }

        /// <summary>
        /// Backing store for the lazily built Fields instance. It is shared across all objects of
        /// this class.
        /// </summary>
        static FieldsClass fFields;
        int fID;
        decimal fBaseSaleCommission;
        decimal fBaseVendorCommission;
        string fClaimReference;
        bool fClaimRequired;
        bool fClaimSubmitted;
        decimal fCommissionPercent;
        string fComment;
        PaymentTypeEnum fCommissionType;
        DateTime? fDateExpected;
        bool fIsManualCommission;
        bool fIsPaid;
        VendorServiceProduct fProduct;
        ProductTypeEnum fProductType;
        Sale fSale;
        int fSequence;
        /// <summary>
        /// Backing field for the in-memory UpdateSeq. XPO does not persist it.
        /// </summary>
        Guid fUpdateSeq;
        VendorService fVendorService;
        decimal fVendorCommissionMultiplier;
    }
}
