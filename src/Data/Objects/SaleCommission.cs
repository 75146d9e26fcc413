/*
 * Records one dealer's share of a vendor service commission on a sale, as an XPO object stored in
 * its own table. Most values are read through the linked VendorServiceCommission and its
 * VendorService, and each computed property carries a PersistentAlias so criteria and sorting can
 * use it. Amount multiplies quantity, base commission, multiplier, commission percent and the
 * dealer assignment percent, rounds to cents, then splits by submitted and paid state, with
 * GST-inclusive versions from GSTModule. Setting the links propagates Sale and CommissionType, and
 * UpdateMultiplierOverride or RefreshValues must be called to raise change notifications for the
 * derived values. FieldsClass supplies typed operands for building criteria over these properties.
 */
using Expand.Attributes.Data;
using Expand.Data.Helpers;
using Expand.Extensions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.ComponentModel;

namespace Expand.Data.Objects
{
    [Persistent("tblSaleCommission")]
    public class SaleCommission : BaseTaxableObject
    {
        public SaleCommission(UnitOfWork Session) : base(Session) { }

        /// <summary>
        /// Builds a commission in the VendorServiceCommission's session and adds it to both
        /// association collections, which sets its VendorServiceCommission and SaleDealerAssignment
        /// back references. The dealer assignment link goes in second, and its setter may also fill
        /// Sale. Either argument being null throws when it is dereferenced.
        /// </summary>
        public static SaleCommission Create(VendorServiceCommission VendorServiceCommission, SaleDealerAssignment DealerAssignemnt) {

            SaleCommission saleCommission = new SaleCommission(VendorServiceCommission.Session);
            VendorServiceCommission.SaleCommissions.Add(saleCommission);
            DealerAssignemnt.Commissions.Add(saleCommission);

            return saleCommission;
        }

        /// <summary>
        /// Neither persisted nor shown in the UI; a plain field with no change notification, so
        /// setting it never marks the object modified.
        /// </summary>
        [NonPersistent]
        [Browsable(false)]
        public Guid UpdateSeq
        {
            get
            {
                return fUpdateSeq;
            }

            set
            {
                fUpdateSeq = value;
            }
        }

        /// <summary>
        /// Claim flags and reference are read from the shared VendorServiceCommission. Without one
        /// the flags are false and the reference is null, matching the IsNull defaults in the
        /// aliases.
        /// </summary>
        [PersistentAlias("IsNull(VendorServiceCommission.ClaimSubmitted, 0)")]
        public bool ClaimSubmitted {
            get {
                return VendorServiceCommission?.ClaimSubmitted ?? false;
            }
        }

        [PersistentAlias("IsNull(VendorServiceCommission.ClaimRequired, 0)")]
        public bool ClaimRequired {
            get {
                return VendorServiceCommission?.ClaimRequired ?? false;
            }
        }

        [PersistentAlias("VendorServiceCommission.ClaimReference")]
        public string ClaimReference {
            get {
                return VendorServiceCommission?.ClaimReference;
            }
        }

        /// <summary>
        /// Only calls the base, so stored fields such as CommissionType, ManualBaseSaleCommission
        /// and MultiplierOverride start at their type defaults.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Falls back to 1 without a VendorServiceCommission, so Amount then depends only on the
        /// other factors.
        /// </summary>
        [Format("n2")]
        [PersistentAlias("IsNull(VendorServiceCommission.Quantity,ToDecimal(1))")]
        public decimal Quantity
        {
            get
            {
                return VendorServiceCommission?.Quantity ?? 1;
            }
        }

        /// <summary>
        /// Writes through to the VendorService; with no VendorServiceCommission or VendorService
        /// the assigned value is dropped and the getter keeps returning false.
        /// </summary>
        [PersistentAlias("IsNull(VendorService.IsReadyForProcessing,0)")]
        public bool IsReadyForProcessing
        {
            get
            {
                return VendorService?.IsReadyForProcessing ?? false;
            }
            set
            {
                if(VendorService != null)
                    VendorService.IsReadyForProcessing = value;
            }
        }

        [Size(255)]
        public string Comment
        {
            get => fComment;
            set => SetPropertyValue(nameof(Comment), ref fComment, value);
        }

        /// <summary>
        /// A non-zero manual base wins, otherwise the VendorServiceCommission base is used,
        /// otherwise 0. With a manual value of 0 and a base of 50 the result is 50; with a manual
        /// value of 40 it is 40. A manual zero therefore can't override a non-zero base.
        /// </summary>
        [PersistentAlias("iif(IsNull(ManualBaseSaleCommission,0) <> 0, ManualBaseSaleCommission, IsNull(VendorServiceCommission.BaseSaleCommission,ToDecimal(0)))")]
        public decimal BaseSaleCommission
        {
            get => ManualBaseSaleCommission != 0 ? ManualBaseSaleCommission : VendorServiceCommission?.BaseSaleCommission ?? 0;
        }

        /// <summary>
        /// Multiplies the VendorServiceCommission's own base by its percent and by the assignment
        /// percent, without ManualBaseSaleCommission, Quantity, Multiplier or rounding. For
        /// example, a base of 100, percent 0.1 and assignment 0.5 give 5. It returns 0 when there
        /// is no VendorServiceCommission or no dealer assignment.
        /// </summary>
        public decimal GetBaseCommissionAmount() {
            if (VendorServiceCommission == null)
                return 0;

            return VendorServiceCommission.BaseSaleCommission * VendorServiceCommission.CommissionPercent * (SaleDealerAssignment?.AssignmentPercent ?? 0);
        }

        /// <summary>
        /// Zero means no manual base, as BaseSaleCommission reads it.
        /// </summary>
        public decimal ManualBaseSaleCommission
        {
            get => fManualBaseSaleCommission;
            set => SetPropertyValue(nameof(ManualBaseSaleCommission), ref fManualBaseSaleCommission, value);
        }

        [Key(true)]
        public int ID
        {
            get => fID;
            set => SetPropertyValue(nameof(ID), ref fID, value);
        }



        /// <summary>
        /// For example, Quantity 2, base 100, Multiplier 1.5, CommissionPercent 0.1 and
        /// AssignmentPercent 0.5 give 200, 300, 30, then 15.00. Without a dealer assignment the
        /// result is 0. In memory a half cent rounds away from zero, so 0.125 becomes 0.13.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("Round(IsNull(Quantity * BaseSaleCommission * Multiplier * CommissionPercent * SaleDealerAssignment.AssignmentPercent,ToDecimal(0)),2)")]
        public decimal Amount => Math.Round(Quantity * BaseSaleCommission * Multiplier * CommissionPercent * (SaleDealerAssignment?.AssignmentPercent ?? 0), 2, MidpointRounding.AwayFromZero);

        /// <summary>
        /// Same formula as Amount, but counted only when the VendorService is submitted. Otherwise
        /// it is 0.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("Iif(VendorService.IsSubmitted,Round(IsNull(Quantity * BaseSaleCommission * Multiplier * CommissionPercent * SaleDealerAssignment.AssignmentPercent,ToDecimal(0)),2),0)")]
        public decimal AmountSubmitted => VendorService?.IsSubmitted ?? false ? Math.Round(Quantity * BaseSaleCommission * Multiplier * CommissionPercent * (SaleDealerAssignment?.AssignmentPercent ?? 0), 2, MidpointRounding.AwayFromZero) : 0;

        /// <summary>
        /// The complement of AmountSubmitted, so for every row exactly one of the two equals Amount
        /// and the other is 0.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("Iif(VendorService.IsSubmitted, ToDecimal(0), Amount)")]
        public decimal AmountPending => VendorService?.IsSubmitted ?? false ? 0 : Amount;

        /// <summary>
        /// AmountAwaitingPayment and AmountPaid split AmountSubmitted by IsPaid, so they always add
        /// up to it.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("Iif(IsPaid, 0, AmountSubmitted)")]
        public decimal AmountAwaitingPayment => IsPaid ? 0 : AmountSubmitted;

        /// <summary>
        /// The GST-inclusive figure comes from GSTModule, which receives this object as the taxable
        /// context. The alias applies TaxRate from the base class for queries.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("AmountSubmitted * (1 + TaxRate)")]
        public decimal AmountSubmittedIncGST => GSTModule.GetGSTIncPrice(AmountSubmitted, this);

        [Format("c2")]
        [PersistentAlias("Iif(IsPaid, AmountSubmitted, ToDecimal(0))")]
        public decimal AmountPaid => IsPaid ? AmountSubmitted : 0;

        [Format("c2")]
        [PersistentAlias("AmountPaid * (1 + TaxRate)")]
        public decimal AmountPaidIncGST => GSTModule.GetGSTIncPrice(AmountPaid,this);

        /// <summary>
        /// A stored column named AmountPaidIncGST, kept apart from the computed property of the
        /// same name. FieldsClass exposes it as fAmountPaidIncGST for criteria.
        /// </summary>
        [Persistent("AmountPaidIncGST")]
        private decimal fAmountPaidIncGST;

        public bool IsManualCommission
        {
            get => fIsManualCommission;
            set => SetPropertyValue(nameof(IsManualCommission), ref fIsManualCommission, value);
        }

        public PaymentTypeEnum CommissionType
        {
            get => fCommissionType;
            set => SetPropertyValue(nameof(CommissionType), ref fCommissionType, value);
        }

        public DateTime? DateExpected
        {
            get => fDateExpected;
            set => SetPropertyValue(nameof(DateExpected), ref fDateExpected, value);
        }

        [Format("p0")]
        [PersistentAlias("IsNull(VendorServiceCommission.CommissionPercent,0)")]
        public decimal CommissionPercent
        {
            get => VendorServiceCommission?.CommissionPercent ?? 0;
        }

        /// <summary>
        /// Paid state lives on the VendorServiceCommission, so setting it changes IsPaid for every
        /// SaleCommission sharing that commission. Without one the set is ignored. Only AmountPaid
        /// is notified here, while the dependent awaiting-payment and GST values are refreshed
        /// through RefreshValues.
        /// </summary>
        [PersistentAlias("IsNull(VendorServiceCommission.IsPaid,False)")]
        public bool IsPaid
        {
            get
            {
                return VendorServiceCommission?.IsPaid ?? false;
            }
            set
            {
                if (VendorServiceCommission != null)
                {
                    VendorServiceCommission.IsPaid = value;
                    OnChanged(nameof(AmountPaid));
                }
            }
        }

        /// <summary>
        /// With a VendorServiceCommission the product title is returned, or null if it has no
        /// product, and the stored fDescription is used only when none is linked. The setter always
        /// writes fDescription, whatever the getter shows.
        /// </summary>
        [Size(255)]
        [PersistentAlias("IsNull(VendorServiceCommission.Product.Title, fDescription)")]
        public string Description
        {
            get
            {
                if (VendorServiceCommission != null)
                    return VendorServiceCommission.Product?.Title;
                else
                    return fDescription;
            }
            set => SetPropertyValue(nameof(Description), ref fDescription, value);
        }

        [Persistent("Description")]
        private string fDescription;

        /// <summary>
        /// The override wins even when it is 0, because it is nullable. Without one the
        /// VendorService multiplier is used, otherwise 0, which makes Amount 0.
        /// </summary>
        [Format("n2")]
        [PersistentAlias("IsNull(MultiplierOverride,IsNull(VendorService.SaleCommissionMultiplier,0))")]
        public decimal Multiplier
        {
            get => MultiplierOverride ?? VendorService?.SaleCommissionMultiplier ?? 0;
        }

        /// <summary>
        /// Null means no override. UpdateMultiplierOverride sets it from the product type.
        /// </summary>
        public decimal? MultiplierOverride
        {
            get => fMultiplierOverride;
            set => SetPropertyValue(nameof(MultiplierOverride), ref fMultiplierOverride, value);
        }

        /// <summary>
        /// Usually filled from the dealer assignment's Sale by the SaleDealerAssignment setter.
        /// </summary>
        [Association("SaleCommissions")]
        public Sale Sale
        {
            get => fSale;
            set => SetPropertyValue(nameof(Sale), ref fSale, value);
        }

        /// <summary>
        /// After storing the assignment, and only when IsReady() is true, Sale is copied from it.
        /// Assigning null then clears Sale too.
        /// </summary>
        [Association("SaleDealerAssignmentSaleCommission")]
        public SaleDealerAssignment SaleDealerAssignment
        {
            get => fSaleDealerAssignment;
            set 
            { 
                SetPropertyValue(nameof(SaleDealerAssignment), ref fSaleDealerAssignment, value);
                if(IsReady())
                {
                    Sale = SaleDealerAssignment?.Sale;
                }
            }
        }

        [PersistentAlias("SaleDealerAssignment.Dealer")]
        public Dealer Dealer
        {
            get => SaleDealerAssignment?.Dealer;
           
        }
        /// <summary>
        /// Sets MultiplierOverride from the product type. VendorServiceCommission must not be null
        /// because it is read without a check. AroProduct, MroProduct and DeviceProduct get 1, and
        /// BonusProduct gets the dealer's multiplier, or null without one. Any other type keeps its
        /// current override.
        /// </summary>
        public void UpdateMultiplierOverride()
        {
            // The value 1 applies to the Aro, Mro and Device branch.
            int multiplierOverride=1;
            if (VendorServiceCommission.ProductType == VendorServiceCommission.ProductTypeEnum.AroProduct
            || VendorServiceCommission.ProductType == VendorServiceCommission.ProductTypeEnum.MroProduct
            || VendorServiceCommission.ProductType == VendorServiceCommission.ProductTypeEnum.DeviceProduct)
            {
                MultiplierOverride = multiplierOverride;
            }
            else if (VendorServiceCommission.ProductType == VendorServiceCommission.ProductTypeEnum.BonusProduct)
            {
                if (VendorService != null && VendorService.Sale != null && VendorService.Sale.Dealer != null)
                    MultiplierOverride = VendorService.Sale.Dealer.GetMultiplier(VendorService?.BonusProduct?.ForVendorService(VendorService), VendorService.GetBestSubmissionDate(), decimal.MinValue);
                else
                    MultiplierOverride = null;
                // decimal.MinValue marks a dealer with no matching band, which falls back the
                // same way.
                if (MultiplierOverride == decimal.MinValue)
                    MultiplierOverride = null;
            }

            // Runs after the type branch and overrides it: a DeviceProduct whose VendorService
            // also has an MroProduct ends with an override of 0. That makes Multiplier 0, and so
            // Amount 0.
            if (VendorServiceCommission.ProductType == VendorServiceCommission.ProductTypeEnum.DeviceProduct)
            {
                if (VendorServiceCommission.VendorService?.MroProduct != null)
                {
                    decimal o;
                    o = 0;
                    MultiplierOverride = o;
                }
            }
            // The override feeds Multiplier and every amount, so the notifications are raised once
            // the final value is set.
            RefreshValues();

            
        }

        /// <summary>
        /// Raises change notifications for each derived value. These values have no setter of their
        /// own, so nothing else signals that they changed. Call it after changing anything they
        /// read through VendorServiceCommission, VendorService or the dealer assignment.
        /// </summary>
        public void RefreshValues()
        {
            OnChanged(nameof(CommissionPercent));
            OnChanged(nameof(BaseSaleCommission));
            OnChanged(nameof(Multiplier));
            OnChanged(nameof(Quantity));
            OnChanged(nameof(Amount));
            OnChanged(nameof(AmountSubmitted));
            OnChanged(nameof(AmountPaidIncGST));
            OnChanged(nameof(AmountSubmittedIncGST));
            OnChanged(nameof(AmountPending));
            OnChanged(nameof(AmountAwaitingPayment));
            OnChanged(nameof(AmountPaid));
        }

        /// <summary>
        /// When IsReady() is true and a commission is linked, the commission's CommissionType is
        /// copied unless this row is already a Clawback, which keeps its type. Multiplier is
        /// notified because it may now come from a different VendorService. Assigning null leaves
        /// CommissionType as it was.
        /// </summary>
        [Association("VendorServiceCommissionSaleCommission"), SecureField("SupplierCommissionPaymentAccessView")]
        public VendorServiceCommission VendorServiceCommission
        {
            get => fVendorServiceCommission;
            set 
            { 
                SetPropertyValue(nameof(VendorServiceCommission), ref fVendorServiceCommission, value);

                if (IsReady() && VendorServiceCommission != null)
                {
                    if (CommissionType != PaymentTypeEnum.Clawback)
                        CommissionType = value.CommissionType;

                    OnChanged(nameof(Multiplier));
                }
            }
        }

        [PersistentAlias("VendorServiceCommission.VendorService")]
        public VendorService VendorService
        {
            get => VendorServiceCommission?.VendorService;
        }

        /// <summary>
        /// Created on first use and then reused for every later call.
        /// </summary>
        public static FieldsClass Fields => fFields ?? (fFields = new FieldsClass());

        private bool fIsPaid;

        private decimal? fMultiplierOverride;

        private Guid fUpdateSeq;

        private decimal fManualBaseSaleCommission;

        /// <summary>
        /// Stored in the CommissionPercent column, while the CommissionPercent property reads the
        /// VendorServiceCommission. Criteria reach the stored value through fCommissionPercent in
        /// FieldsClass.
        /// </summary>
        [Persistent("CommissionPercent")]
        private decimal fCommissionPercent;

        private static FieldsClass fFields;

        private PaymentTypeEnum fCommissionType;

        private DateTime? fDateExpected;

        private int fID;

        private Sale fSale;

        private SaleDealerAssignment fSaleDealerAssignment;

        private VendorServiceCommission fVendorServiceCommission;

        private string fComment;

        private bool fIsManualCommission;

        /// <summary>
        /// Each property has a name constant and an OperandProperty built with GetNestedName.
        /// Reference properties return the related type's FieldsClass, built from this level's
        /// nested name, so paths like Fields.SaleDealerAssignment can be chained into criteria.
        /// </summary>
        public class FieldsClass : BaseTaxableObject.FieldsClass
        {
            public FieldsClass() { }

            public FieldsClass(string propertyName) : base(propertyName) { }

            public const string fAmountPaidIncGSTFieldName = "fAmountPaidIncGST";
            public OperandProperty fAmountPaidIncGST => new OperandProperty(GetNestedName(fAmountPaidIncGSTFieldName));

            public const string fCommissionPercentFieldName = "fCommissionPercent";
            public OperandProperty fCommissionPercent => new OperandProperty(GetNestedName(fCommissionPercentFieldName));
            public const string ClaimSubmittedFieldName = "ClaimSubmitted";
            public OperandProperty ClaimSubmitted => new OperandProperty(GetNestedName(ClaimSubmittedFieldName));

            public const string ClaimRequiredFieldName = "ClaimRequired";
            public OperandProperty ClaimRequired => new OperandProperty(GetNestedName(ClaimRequiredFieldName));

            public const string ClaimReferenceFieldName = "ClaimReference";
            public OperandProperty ClaimReference => new OperandProperty(GetNestedName(ClaimReferenceFieldName));

            public const string QuantityFieldName = "Quantity";
            public OperandProperty Quantity => new OperandProperty(GetNestedName(QuantityFieldName));

            public const string IsReadyForProcessingFieldName = "IsReadyForProcessing";
            public OperandProperty IsReadyForProcessing => new OperandProperty(GetNestedName(IsReadyForProcessingFieldName));

            public const string CommentFieldName = "Comment";
            public OperandProperty Comment => new OperandProperty(GetNestedName(CommentFieldName));

            public const string BaseSaleCommissionFieldName = "BaseSaleCommission";
            public OperandProperty BaseSaleCommission => new OperandProperty(GetNestedName(BaseSaleCommissionFieldName));

            public const string ManualBaseSaleCommissionFieldName = "ManualBaseSaleCommission";
            public OperandProperty ManualBaseSaleCommission => new OperandProperty(GetNestedName(ManualBaseSaleCommissionFieldName));

            public const string IDFieldName = "ID";
            public OperandProperty ID => new OperandProperty(GetNestedName(IDFieldName));

            public const string AmountFieldName = "Amount";
            public OperandProperty Amount => new OperandProperty(GetNestedName(AmountFieldName));

            public const string AmountSubmittedFieldName = "AmountSubmitted";
            public OperandProperty AmountSubmitted => new OperandProperty(GetNestedName(AmountSubmittedFieldName));

            public const string AmountPendingFieldName = "AmountPending";
            public OperandProperty AmountPending => new OperandProperty(GetNestedName(AmountPendingFieldName));

            public const string AmountAwaitingPaymentFieldName = "AmountAwaitingPayment";
            public OperandProperty AmountAwaitingPayment => new OperandProperty(GetNestedName(AmountAwaitingPaymentFieldName));

            public const string AmountSubmittedIncGSTFieldName = "AmountSubmittedIncGST";
            public OperandProperty AmountSubmittedIncGST => new OperandProperty(GetNestedName(AmountSubmittedIncGSTFieldName));

            public const string AmountPaidFieldName = "AmountPaid";
            public OperandProperty AmountPaid => new OperandProperty(GetNestedName(AmountPaidFieldName));

            public const string AmountPaidIncGSTFieldName = "AmountPaidIncGST";
            public OperandProperty AmountPaidIncGST => new OperandProperty(GetNestedName(AmountPaidIncGSTFieldName));

            public const string IsManualCommissionFieldName = "IsManualCommission";
            public OperandProperty IsManualCommission => new OperandProperty(GetNestedName(IsManualCommissionFieldName));

            public const string CommissionTypeFieldName = "CommissionType";
            public OperandProperty CommissionType => new OperandProperty(GetNestedName(CommissionTypeFieldName));

            public const string DateExpectedFieldName = "DateExpected";
            public OperandProperty DateExpected => new OperandProperty(GetNestedName(DateExpectedFieldName));

            public const string CommissionPercentFieldName = "CommissionPercent";
            public OperandProperty CommissionPercent => new OperandProperty(GetNestedName(CommissionPercentFieldName));

            public const string IsPaidFieldName = "IsPaid";
            public OperandProperty IsPaid => new OperandProperty(GetNestedName(IsPaidFieldName));

            public const string fDescriptionFieldName = "fDescription";
            public OperandProperty fDescription => new OperandProperty(GetNestedName(fDescriptionFieldName));

            public const string DescriptionFieldName = "Description";
            public OperandProperty Description => new OperandProperty(GetNestedName(DescriptionFieldName));

            public const string MultiplierFieldName = "Multiplier";
            public OperandProperty Multiplier => new OperandProperty(GetNestedName(MultiplierFieldName));

            public const string MultiplierOverrideFieldName = "MultiplierOverride";
            public OperandProperty MultiplierOverride => new OperandProperty(GetNestedName(MultiplierOverrideFieldName));

            /// <summary>
            /// Related-object operands return nested FieldsClass instances rather than a plain
            /// OperandProperty, so further properties of Sale, SaleDealerAssignment, Dealer,
            /// VendorServiceCommission and VendorService can be addressed.
            /// </summary>
            public const string SaleFieldName = "Sale";
            public Sale.FieldsClass Sale => new Sale.FieldsClass(GetNestedName(SaleFieldName));

            public const string SaleDealerAssignmentFieldName = "SaleDealerAssignment";
            public SaleDealerAssignment.FieldsClass SaleDealerAssignment => new SaleDealerAssignment.FieldsClass(GetNestedName(SaleDealerAssignmentFieldName));

            public const string DealerFieldName = "Dealer";
            public Dealer.FieldsClass Dealer => new Dealer.FieldsClass(GetNestedName(DealerFieldName));
            public const string VendorServiceCommissionFieldName = "VendorServiceCommission";
            public VendorServiceCommission.FieldsClass VendorServiceCommission => new VendorServiceCommission.FieldsClass(GetNestedName(VendorServiceCommissionFieldName));
            public const string VendorServiceFieldName = "VendorService";
            public VendorService.FieldsClass VendorService => new VendorService.FieldsClass(GetNestedName(VendorServiceFieldName));
        }
    }
}
