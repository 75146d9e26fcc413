/*
 * Stores a mobile phone contract through XPO and works out its prices, gross profit and payment
 * totals from several sources: the linked category, plan, MRO rate, phone stock item, accessory
 * materials and payment rows. Stored fields hold the chosen lookups and a few entered amounts.
 * Most money values are computed getters paired with PersistentAlias expressions, so the same
 * figures can also be used in database criteria. Setters cascade: a Category change clears choices
 * the category does not allow, a Plan, PlanTerm or PlanCallSpend change looks up the plan
 * commission, and a StockItem or Phone change creates or updates a one-unit Material for the
 * handset. The two-way links to StockItem and the phone Material, and the deletion of a dropped
 * Material, run only when IsReady() returns true. Changes to the accessory collection and to the
 * phone Material's fields are passed on as change notifications for the totals that depend on
 * them.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System.Linq;
using Expand.Attributes.Data;
using Expand.Extensions;

namespace Expand.Data.Objects
{
    /// <summary>
    /// Maps to the tblMobContract table and is tagged for attachments of the MobileContract type,
    /// which GetAttachmentType also returns. Obsolete only makes the compiler warn where the class
    /// is used; it does not stop records from loading, saving or computing.
    /// </summary>
    [Obsolete("No longer used, VendorServiceMobile is now used")]
    [AttachmentSupported(AttachmentType.MobileContract)]
    [Persistent("tblMobContract")]
    public class MobileContract : BaseObject, ITaxableObject
    {
        #region Constructor

        /// <summary>
        /// Subscribes to the Materials collection, so adding or removing an accessory raises change
        /// notifications for every accessory figure and for the totals built on them. The finalizer
        /// removes this handler again.
        /// </summary>
        public MobileContract(UnitOfWork Session)
            : base(Session)
        {
            this.Materials.CollectionChanged += MaterialsChanged;
        }

        #endregion Constructor

        #region Static Methods & Properties

        private static FieldsClass fFields;
        /// <summary>
        /// The new modifier hides BaseObject.Fields, so callers get this class's FieldsClass with
        /// the contract's own operands. The instance is created on the first read and reused after
        /// that.
        /// </summary>
        public static new FieldsClass Fields => fFields ?? (fFields = new FieldsClass());

        /// <summary>
        /// Builds criteria operands for the contract's properties. Each member returns a fresh
        /// OperandProperty, or another class's FieldsClass for a reference property, built from the
        /// matching name constant through GetNestedName. This lets criteria reach related objects
        /// such as Plan or StockItem through typed members instead of hand-written strings.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass
        {
            #region Constructor

            /// <summary>
            /// The parameterless form is the one the static Fields uses. The string form matches
            /// how this file builds other classes' FieldsClass for its own reference properties.
            /// </summary>
            public FieldsClass()
            {
            }

            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }

            #endregion Constructor

            /// <summary>
            /// Reference properties return the related class's FieldsClass, so criteria can go on
            /// into that class's fields.
            /// </summary>
            public VendorService.FieldsClass VendorService => new VendorService.FieldsClass(GetNestedName(VendorServiceFieldName));

            public OperandProperty IsUpgraded => new OperandProperty(GetNestedName(IsUpgradedFieldName));
            public OperandProperty ID => new OperandProperty(GetNestedName(IDFieldName));
            public OperandProperty AccessoryCostPriceEx => new OperandProperty(GetNestedName(AccessoryCostPriceExFieldName));
            public OperandProperty AccessoryCostPriceInc => new OperandProperty(GetNestedName(AccessoryCostPriceIncFieldName));
            public OperandProperty AccessoryGrossProfit => new OperandProperty(GetNestedName(AccessoryGrossProfitFieldName));
            public OperandProperty AccessorySellPriceEx => new OperandProperty(GetNestedName(AccessorySellPriceExFieldName));
            public OperandProperty AccessorySellPriceInc => new OperandProperty(GetNestedName(AccessorySellPriceIncFieldName));
            public OperandProperty BonusPayments => new OperandProperty(GetNestedName(BonusPaymentsFieldName));
            public MobileContractCategory.FieldsClass Category => new MobileContractCategory.FieldsClass(GetNestedName(CategoryFieldName));
            public OperandProperty CategoryTitle => new OperandProperty(GetNestedName(CategoryTitleFieldName));
            public OperandProperty ClientReference => new OperandProperty(GetNestedName(ClientReferenceFieldName));
            public OperandProperty Comments => new OperandProperty(GetNestedName(CommentsFieldName));
            public OperandProperty ContractDate => new OperandProperty(GetNestedName(ContractDateFieldName));
            public OperandProperty ContractEndDate => new OperandProperty(GetNestedName(ContractEndDateFieldName));
            public OperandProperty EquipmentGrossProfit => new OperandProperty(GetNestedName(EquipmentGrossProfitFieldName));
            public OperandProperty IsIneligibleForContractGP => new OperandProperty(GetNestedName(IsIneligibleForContractGPFieldName));
            public OperandProperty IsSimCardSupplied => new OperandProperty(GetNestedName(IsSimCardSuppliedFieldName));
            public OperandProperty Materials => new OperandProperty(GetNestedName(MaterialsFieldName));
            public OperandProperty MobileNumber => new OperandProperty(GetNestedName(MobileNumberFieldName));
            public OperandProperty MROPriceEx => new OperandProperty(GetNestedName(MROPriceExFieldName));
            public OperandProperty MROPriceInc => new OperandProperty(GetNestedName(MROPriceIncFieldName));
            public MobileMRORate.FieldsClass MRORate => new MobileMRORate.FieldsClass(GetNestedName(MRORateFieldName));
            public MobileMROTerm.FieldsClass MROTerm => new MobileMROTerm.FieldsClass(GetNestedName(MROTermFieldName));
            public OperandProperty OrderReference => new OperandProperty(GetNestedName(OrderReferenceFieldName));
            public OperandProperty Payments => new OperandProperty(GetNestedName(PaymentsFieldName));
            public Part.FieldsClass Phone => new Part.FieldsClass(GetNestedName(PhoneFieldName));
            public OperandProperty PhoneCostPrice => new OperandProperty(GetNestedName(PhoneCostPriceFieldName));
            public OperandProperty PhoneDescription => new OperandProperty(GetNestedName(PhoneDescriptionFieldName));
            public OperandProperty PhoneGrossProfit => new OperandProperty(GetNestedName(PhoneGrossProfitFieldName));
            public Material.FieldsClass PhoneMaterial => new Material.FieldsClass(GetNestedName(PhoneMaterialFieldName));
            public OperandProperty PhoneSellPriceEx => new OperandProperty(GetNestedName(PhoneSellPriceExFieldName));
            public OperandProperty PhoneSellPriceInc => new OperandProperty(GetNestedName(PhoneSellPriceIncFieldName));
            public OperandProperty PhoneSerialNumber => new OperandProperty(GetNestedName(PhoneSerialNumberFieldName));
            public OperandProperty PhoneStockLocationTitle => new OperandProperty(GetNestedName(PhoneStockLocationTitleFieldName));
            public MobilePlan.FieldsClass Plan => new MobilePlan.FieldsClass(GetNestedName(PlanFieldName));
            public MobilePlanBonusOption.FieldsClass PlanBonusOption => new MobilePlanBonusOption.FieldsClass(GetNestedName(PlanBonusOptionFieldName));
            public MobilePlanCallSpend.FieldsClass PlanCallSpend => new MobilePlanCallSpend.FieldsClass(GetNestedName(PlanCallSpendFieldName));
            public OperandProperty PlanCallSpendTitle => new OperandProperty(GetNestedName(PlanCallSpendTitleFieldName));
            public OperandProperty PlanGPBalance => new OperandProperty(GetNestedName(PlanGPBalanceFieldName));
            public OperandProperty PlanGPPayments => new OperandProperty(GetNestedName(PlanGPPaymentsFieldName));
            public OperandProperty PlanGrossProfit => new OperandProperty(GetNestedName(PlanGrossProfitFieldName));
            public MobilePlanTerm.FieldsClass PlanTerm => new MobilePlanTerm.FieldsClass(GetNestedName(PlanTermFieldName));
            public OperandProperty PlanTermTitle => new OperandProperty(GetNestedName(PlanTermTitleFieldName));
            public OperandProperty PlanTitle => new OperandProperty(GetNestedName(PlanTitleFieldName));
            public OperandProperty ReimbursementAmount => new OperandProperty(GetNestedName(ReimbursementAmountFieldName));
            public OperandProperty ReimbursementBalance => new OperandProperty(GetNestedName(ReimbursementBalanceFieldName));
            public OperandProperty ReimbursementPayments => new OperandProperty(GetNestedName(ReimbursementPaymentsFieldName));
            public Sale.FieldsClass Sale => new Sale.FieldsClass(GetNestedName(SaleFieldName));
            public OperandProperty SimCard => new OperandProperty(GetNestedName(SimCardFieldName));
            public StockItem.FieldsClass StockItem => new StockItem.FieldsClass(GetNestedName(StockItemFieldName));
            public OperandProperty TaxRate => new OperandProperty(GetNestedName(TaxRateFieldName));
            public OperandProperty TotalCostPriceEx => new OperandProperty(GetNestedName(TotalCostPriceExFieldName));
            public OperandProperty TotalCostPriceInc => new OperandProperty(GetNestedName(TotalCostPriceIncFieldName));
            public OperandProperty TotalExpectedPayments => new OperandProperty(GetNestedName(TotalExpectedPaymentsFieldName));
            public OperandProperty TotalExpectedPaymentsBalance => new OperandProperty(GetNestedName(TotalExpectedPaymentsBalanceFieldName));
            public OperandProperty TotalExpectedPaymentsPaid => new OperandProperty(GetNestedName(TotalExpectedPaymentsPaidFieldName));
            public OperandProperty TotalGrossProfit => new OperandProperty(GetNestedName(TotalGrossProfitFieldName));
            public OperandProperty TotalPayments => new OperandProperty(GetNestedName(TotalPaymentsFieldName));
            public OperandProperty TotalSellPriceEx => new OperandProperty(GetNestedName(TotalSellPriceExFieldName));
            public OperandProperty TotalSellPriceInc => new OperandProperty(GetNestedName(TotalSellPriceIncFieldName));
            public OperandProperty UsagePayments => new OperandProperty(GetNestedName(UsagePaymentsFieldName));

            /// <summary>
            /// Each constant uses nameof on this FieldsClass's member of the same name, and that
            /// name matches the contract property it describes. Renaming a contract property
            /// therefore needs the operand here renamed as well, or criteria built from it will
            /// name a property that no longer exists.
            /// </summary>
            public const string VendorServiceFieldName = nameof(VendorService);
            public const string IsUpgradedFieldName = nameof(IsUpgraded);
            public const string IDFieldName = nameof(ID);
            public const string AccessoryCostPriceExFieldName = nameof(AccessoryCostPriceEx);
            public const string AccessoryCostPriceIncFieldName = nameof(AccessoryCostPriceInc);
            public const string AccessoryGrossProfitFieldName = nameof(AccessoryGrossProfit);
            public const string AccessorySellPriceExFieldName = nameof(AccessorySellPriceEx);
            public const string AccessorySellPriceIncFieldName = nameof(AccessorySellPriceInc);
            public const string BonusPaymentsFieldName = nameof(BonusPayments);
            public const string CategoryFieldName = nameof(Category);
            public const string CategoryTitleFieldName = nameof(CategoryTitle);
            public const string ClientReferenceFieldName = nameof(ClientReference);
            public const string CommentsFieldName = nameof(Comments);
            public const string ContractDateFieldName = nameof(ContractDate);
            public const string ContractEndDateFieldName = nameof(ContractEndDate);
            public const string EquipmentGrossProfitFieldName = nameof(EquipmentGrossProfit);
            public const string IsIneligibleForContractGPFieldName = nameof(IsIneligibleForContractGP);
            public const string IsSimCardSuppliedFieldName = nameof(IsSimCardSupplied);
            public const string MaterialsFieldName = nameof(Materials);
            public const string MobileNumberFieldName = nameof(MobileNumber);
            public const string MROPriceExFieldName = nameof(MROPriceEx);
            public const string MROPriceIncFieldName = nameof(MROPriceInc);
            public const string MRORateFieldName = nameof(MRORate);
            public const string MROTermFieldName = nameof(MROTerm);
            public const string OrderReferenceFieldName = nameof(OrderReference);
            public const string PaymentsFieldName = nameof(Payments);
            public const string PhoneFieldName = nameof(Phone);
            public const string PhoneCostPriceFieldName = nameof(PhoneCostPrice);
            public const string PhoneDescriptionFieldName = nameof(PhoneDescription);
            public const string PhoneGrossProfitFieldName = nameof(PhoneGrossProfit);
            public const string PhoneMaterialFieldName = nameof(PhoneMaterial);
            public const string PhoneSellPriceExFieldName = nameof(PhoneSellPriceEx);
            public const string PhoneSellPriceIncFieldName = nameof(PhoneSellPriceInc);
            public const string PhoneSerialNumberFieldName = nameof(PhoneSerialNumber);
            public const string PhoneStockLocationTitleFieldName = nameof(PhoneStockLocationTitle);
            public const string PlanFieldName = nameof(Plan);
            public const string PlanBonusOptionFieldName = nameof(PlanBonusOption);
            public const string PlanCallSpendFieldName = nameof(PlanCallSpend);
            public const string PlanCallSpendTitleFieldName = nameof(PlanCallSpendTitle);
            public const string PlanGPBalanceFieldName = nameof(PlanGPBalance);
            public const string PlanGPPaymentsFieldName = nameof(PlanGPPayments);
            public const string PlanGrossProfitFieldName = nameof(PlanGrossProfit);
            public const string PlanTermFieldName = nameof(PlanTerm);
            public const string PlanTermTitleFieldName = nameof(PlanTermTitle);
            public const string PlanTitleFieldName = nameof(PlanTitle);
            public const string ReimbursementAmountFieldName = nameof(ReimbursementAmount);
            public const string ReimbursementBalanceFieldName = nameof(ReimbursementBalance);
            public const string ReimbursementPaymentsFieldName = nameof(ReimbursementPayments);
            public const string SaleFieldName = nameof(Sale);
            public const string SimCardFieldName = nameof(SimCard);
            public const string StockItemFieldName = nameof(StockItem);
            public const string TaxRateFieldName = nameof(TaxRate);
            public const string TotalCostPriceExFieldName = nameof(TotalCostPriceEx);
            public const string TotalCostPriceIncFieldName = nameof(TotalCostPriceInc);
            public const string TotalExpectedPaymentsFieldName = nameof(TotalExpectedPayments);
            public const string TotalExpectedPaymentsBalanceFieldName = nameof(TotalExpectedPaymentsBalance);
            public const string TotalExpectedPaymentsPaidFieldName = nameof(TotalExpectedPaymentsPaid);
            public const string TotalGrossProfitFieldName = nameof(TotalGrossProfit);
            public const string TotalPaymentsFieldName = nameof(TotalPayments);
            public const string TotalSellPriceExFieldName = nameof(TotalSellPriceEx);
            public const string TotalSellPriceIncFieldName = nameof(TotalSellPriceInc);
            public const string UsagePaymentsFieldName = nameof(UsagePayments);
        }

        #endregion Static Methods & Properties

        #region Instance Methods & Properties

        #region VendorService

        private VendorService fVendorService;

        public VendorService VendorService
        {
            get
            {
                return fVendorService;
            }
            set
            {
                // When ready, IsMigrated follows whether a VendorService is linked: setting one
                // marks the record as migrated and clearing it unmarks it. When IsReady() is
                // false, the stored IsMigrated value is left as it is.
                SetPropertyValue(nameof(VendorService), ref fVendorService, value);

                if (IsReady())
                {
                    IsMigrated = VendorService != null;
                }
            }
        }

        #endregion VendorService

        #region IsMigrated

        private bool fIsMigrated;

        public bool IsMigrated
        {
            get
            {
                return fIsMigrated;
            }
            set
            {
                SetPropertyValue(nameof(IsMigrated), ref fIsMigrated, value);
            }
        }

        #endregion IsMigrated

        #region ID

        private int cID;

        /// <summary>
        /// Key(true) makes XPO generate the integer value when the object is first saved.
        /// </summary>
        [Key(true)]
        public int ID
        {
            get
            {
                return cID;
            }
            set
            {
                SetPropertyValue(nameof(ID), ref cID, value);
            }
        }

        #endregion ID

        #region AccessoryCostPriceEx

        /// <summary>
        /// Adds up TotalCostPrice over every accessory Material held in memory; an empty collection
        /// gives 0. The alias gives the same sum for use in criteria.
        /// </summary>
        [PersistentAlias("[Materials][].Sum([TotalCostPrice])")]
        public decimal AccessoryCostPriceEx
        {
            get
            {
                decimal val = 0;
                foreach (Material obj in Materials)
                {
                    val += obj.TotalCostPrice;
                }

                return val;
            }
        }

        #endregion AccessoryCostPriceEx

        #region AccessoryCostPriceInc

        /// <summary>
        /// TaxRate is used as a fraction, so with a rate of 0.1 an ex-tax cost of 100 becomes 110.
        /// </summary>
        [PersistentAlias("AccessoryCostPriceEx * (1 + TaxRate)")]
        public decimal AccessoryCostPriceInc => AccessoryCostPriceEx * (1 + TaxRate);

        #endregion AccessoryCostPriceInc

        #region AccessoryGrossProfit

        /// <summary>
        /// Profit on accessories before tax; for example a sell total of 50 and a cost total of 30
        /// give 20. Each read goes through Materials twice, once for each operand.
        /// </summary>
        [PersistentAlias("AccessorySellPriceEx - AccessoryCostPriceEx")]
        public decimal AccessoryGrossProfit => AccessorySellPriceEx - AccessoryCostPriceEx;

        #endregion AccessoryGrossProfit

        #region AccessorySellPriceEx

        /// <summary>
        /// Adds up TotalSellPrice over every accessory Material in memory, and gives 0 when there
        /// are none.
        /// </summary>
        [PersistentAlias("[Materials][].Sum([TotalSellPrice])")]
        public decimal AccessorySellPriceEx
        {
            get
            {
                decimal val = 0;
                foreach (Material obj in Materials)
                {
                    val += obj.TotalSellPrice;
                }

                return val;
            }
        }

        #endregion AccessorySellPriceEx

        #region AccessorySellPriceInc

        /// <summary>
        /// Same conversion as the cost figure: a sell total of 50 at a rate of 0.1 becomes 55.
        /// </summary>
        [PersistentAlias("AccessorySellPriceEx * (1 + TaxRate)")]
        public decimal AccessorySellPriceInc => AccessorySellPriceEx * (1 + TaxRate);

        #endregion AccessorySellPriceInc

        #region BonusPayments

        /// <summary>
        /// Sums the Amount of payments whose category is a bonus; payments with no category are
        /// skipped. The alias wraps the sum in Iif/IsNull because an aggregate over no matching
        /// rows is null in criteria, while the getter simply starts from 0.
        /// </summary>
        [PersistentAlias("Iif(IsNull(Payments[Category.IsBonus=True].Sum(Amount)),0,Payments[Category.IsBonus=True].Sum(Amount))")]
        public decimal BonusPayments
        {
            get
            {
                decimal val = 0;
                foreach (MobileContractPayment obj in Payments)
                {
                    if (obj.Category != null && obj.Category.IsBonus) val += obj.Amount;
                }

                return val;
            }
        }

        #endregion BonusPayments

        #region Category

        /// <summary>
        /// Stored in the ContractTypeID column.
        /// </summary>
        [Persistent("ContractTypeID")]
        public MobileContractCategory Category
        {
            get
            {
                return fCategory;
            }
            set
            {
                SetPropertyValue(nameof(Category), ref fCategory, value);

                // When ready, a category change removes every selection the new category does not
                // allow. Plan, term, call spend and bonus option need IsPlanAvailable; MRO term
                // and rate need IsMROAvailable; the SIM fields need IsSimCardAvailable; the stock
                // item needs IsPhoneAvailable. A null category clears all of them. Each value goes
                // back through its setter even when unchanged, so SetPlanCommission runs again,
                // clearing MRORate sets MROPriceInc to 0, and clearing StockItem unlinks it from
                // this contract.
                if (IsReady())
                {
                    Plan = Category == null || !Category.IsPlanAvailable ? null : Plan;
                    PlanTerm = Category == null || !Category.IsPlanAvailable ? null : PlanTerm;
                    PlanCallSpend = Category == null || !Category.IsPlanAvailable ? null : PlanCallSpend;
                    PlanBonusOption = Category == null || !Category.IsPlanAvailable ? null : PlanBonusOption;
                    MROTerm = Category == null || !Category.IsMROAvailable ? null : MROTerm;
                    MRORate = Category == null || !Category.IsMROAvailable ? null : MRORate;
                    IsSimCardSupplied = (Category != null) && (Category.IsSimCardAvailable) && (IsSimCardSupplied);
                    SimCard = Category == null || !Category.IsSimCardAvailable ? null : SimCard;
                    StockItem = Category == null || !Category.IsPhoneAvailable ? null : StockItem;
                    // StockItem can still be set after the line above only if Category is non-null
                    // and allows a phone, so Category is safe to read here. For a phone plan, the
                    // handset sell price becomes the stock item's cost: a stock item costing 300
                    // makes PhoneSellPriceEx 300. TotalSellPriceEx then leaves the phone sell
                    // price out for phone-plan categories.
                    PhoneSellPriceEx = (StockItem != null) && (Category.IsPhonePlan) ? StockItem.Cost : PhoneSellPriceEx;
                }
            }
        }

        #endregion Category

        #region CategoryTitle

        /// <summary>
        /// Gives an empty string rather than null when no category is set.
        /// </summary>
        [PersistentAlias("Category.Title")]
        public string CategoryTitle
        {
            get
            {
                if (Category != null)
                    return Category.Title;

                return string.Empty;
            }
        }

        #endregion CategoryTitle

        #region ClientReference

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

        #endregion ClientReference

        #region Comments

        public string Comments
        {
            get
            {
                return fComments;
            }
            set
            {
                SetPropertyValue(nameof(Comments), ref fComments, value);
            }
        }

        #endregion Comments

        #region ContractDate

        public DateTime? ContractDate
        {
            get
            {
                return fContractDate;
            }
            set
            {
                SetPropertyValue(nameof(ContractDate), ref fContractDate, value);
            }
        }

        #endregion ContractDate

        #region ContractEndDate

        /// <summary>
        /// Null unless there is a contract date and a term with a positive month count. A 24-month
        /// term gives ContractDate moved forward by 24 months, and a term of 0 months gives null.
        /// </summary>
        [PersistentAlias("AddMonths(ContractDate, PlanTerm.Months)")]
        public DateTime? ContractEndDate
        {
            get
            {
                if (ContractDate != null && PlanTerm != null && PlanTerm.Months > 0)
                    return ContractDate?.AddMonths(PlanTerm.Months);

                return null;
            }
        }

        #endregion ContractEndDate

        #region EquipmentGrossProfit

        /// <summary>
        /// The part of the total profit that does not come from the plan. With a TotalGrossProfit
        /// of 140 and a PlanGrossProfit of 40, the equipment profit is 100.
        /// </summary>
        [PersistentAlias("TotalGrossProfit - PlanGrossProfit")]
        public decimal EquipmentGrossProfit => TotalGrossProfit - PlanGrossProfit;

        #endregion EquipmentGrossProfit

        #region IsIneligibleForContractGP

        /// <summary>
        /// Stored in the NoContractGP column.
        /// </summary>
        [Persistent("NoContractGP")]
        public bool IsIneligibleForContractGP
        {
            get
            {
                return fIsInEligibleForContractGP;
            }
            set
            {
                SetPropertyValue(nameof(IsIneligibleForContractGP), ref fIsInEligibleForContractGP, value);
                // Turning the flag on sets PlanGrossProfit to zero. Turning it off looks the
                // commission up again only when PlanGrossProfit is still 0 and a Plan is set, so a
                // nonzero amount that was entered by hand is left alone.
                if (IsReady())
                {
                    if (IsIneligibleForContractGP)
                        PlanGrossProfit = 0;
                    else if ((PlanGrossProfit == 0) && (Plan != null))
                    {
                        SetPlanCommission();
                    }
                }
            }
        }

        #endregion IsIneligibleForContractGP

        #region IsSimCardSupplied

        /// <summary>
        /// Stored in the SimCardSupplied column. The Category setter forces it to false when the
        /// category does not allow a SIM card.
        /// </summary>
        [Persistent("SimCardSupplied")]
        public bool IsSimCardSupplied
        {
            get
            {
                return fSimCardSupplied;
            }
            set
            {
                SetPropertyValue(nameof(IsSimCardSupplied), ref fSimCardSupplied, value);
            }
        }

        #endregion IsSimCardSupplied

        #region Materials

        /// <summary>
        /// In XPO, members of an aggregated collection are saved and deleted together with their
        /// owner. The association name must match the one on the Material side.
        /// </summary>
        [Aggregated]
        [Association("MobileContract-Materials")]
        public XPCollection<Material> Materials => GetCollection<Material>(nameof(Materials));

        #endregion Materials

        #region MobileNumber

        public string MobileNumber
        {
            get
            {
                return fMobileNumber;
            }
            set
            {
                SetPropertyValue(nameof(MobileNumber), ref fMobileNumber, value);
            }
        }

        #endregion MobileNumber

        #region MROPriceEx

        /// <summary>
        /// Derived from the stored tax-inclusive price: an MROPriceInc of 110 at a rate of 0.1
        /// gives 100. The value is not stored, so it follows TaxRate changes.
        /// </summary>
        [PersistentAlias("MROPriceInc / (1 + TaxRate)")]
        public decimal MROPriceEx => MROPriceInc / (1 + TaxRate);

        #endregion MROPriceEx

        #region MROPriceInc

        /// <summary>
        /// Stored in the MROPrice column as the tax-inclusive amount.
        /// </summary>
        [Persistent("MROPrice")]
        public decimal MROPriceInc
        {
            get
            {
                return fMROPriceInc;
            }
            set
            {
                SetPropertyValue(nameof(MROPriceInc), ref fMROPriceInc, value);

                // When ready, announces the totals that read this price so that bound views
                // refresh them.
                if (IsReady())
                {
                    OnChanged(nameof(TotalSellPriceEx));
                    OnChanged(nameof(TotalSellPriceInc));
                    OnChanged(nameof(TotalGrossProfit));
                }
            }
        }

        #endregion MROPriceInc

        #region MRORate

        [Persistent("MRORateID")]
        public MobileMRORate MRORate
        {
            get
            {
                return fMRORate;
            }
            set
            {
                SetPropertyValue(nameof(MRORate), ref fMRORate, value);

                // Picking a rate copies its AmountInc into MROPriceInc, which then announces the
                // totals; clearing the rate sets the price to 0. Editing MROPriceInc directly
                // afterwards overrides the copied amount until the rate is set again.
                if (IsReady())
                    MROPriceInc = MRORate == null ? 0 : MRORate.AmountInc;
            }
        }

        #endregion MRORate

        #region MROTerm

        /// <summary>
        /// Stored in the MROTermID column. It only changes through the Category setter, and it does
        /// not affect any price here.
        /// </summary>
        [Persistent("MROTermID")]
        public MobileMROTerm MROTerm
        {
            get
            {
                return fMROTerm;
            }
            set
            {
                SetPropertyValue(nameof(MROTerm), ref fMROTerm, value);
            }
        }

        #endregion MROTerm

        #region OrderReference

        /// <summary>
        /// Stored in the OrderNumber column.
        /// </summary>
        [Persistent("OrderNumber")]
        public string OrderReference
        {
            get
            {
                return fOrderReference;
            }
            set
            {
                SetPropertyValue(nameof(OrderReference), ref fOrderReference, value);
            }
        }

        #endregion OrderReference

        #region Payments

        /// <summary>
        /// Every payment total below is computed by walking this collection in memory.
        /// </summary>
        [Association]
        public XPCollection<MobileContractPayment> Payments => GetCollection<MobileContractPayment>(nameof(Payments));

        #endregion Payments

        #region Phone

        /// <summary>
        /// Reads the handset Part from the phone Material. If there is no Material but a StockItem
        /// is set, the getter first builds one through SetPart from the stock item's part. Reading
        /// Phone can therefore create a new Material in the session and copy that part's unit cost
        /// and sell price into the contract.
        /// </summary>
        [PersistentAlias("PhoneMaterial.Part")]
        public Part Phone
        {
            get
            {
                if (PhoneMaterial != null)
                    return PhoneMaterial.Part;
                else
                if (StockItem != null)
                {
                    SetPart(StockItem.Part);
                    return PhoneMaterial.Part;
                }
                else
                    return null;
            }
            // Every assignment goes through SetPart; null clears both the stock item and the phone
            // Material.
            set
            {
                SetPart(value);
            }
        }

        #endregion Phone

        #region PhoneCostPrice

        /// <summary>
        /// The value lives on the phone Material as its unit cost, not on the contract. With no
        /// Material the getter gives 0 and the setter drops the value.
        /// </summary>
        [PersistentAlias("Iif(IsNull(PhoneMaterial),0,Iif(IsNull(PhoneMaterial.UnitCostPrice),0,PhoneMaterial.UnitCostPrice))")]
        public decimal PhoneCostPrice
        {
            get
            {
                if (PhoneMaterial != null)
                    return PhoneMaterial.UnitCostPrice;
                else
                    return 0;
            }
            set
            {
                if (PhoneMaterial != null)
                    PhoneMaterial.UnitCostPrice = value;
            }
        }

        #endregion PhoneCostPrice

        #region PhoneDescription

        /// <summary>
        /// Goes through Phone, so reading the description can also create the phone Material from
        /// the stock item, as described for Phone.
        /// </summary>
        [PersistentAlias("PhoneMaterial.Description")]
        public string PhoneDescription
        {
            get
            {
                if (Phone != null)
                    return Phone.Description;
                else
                    return string.Empty;
            }
        }

        #endregion PhoneDescription

        #region PhoneGrossProfit

        /// <summary>
        /// The Material's own total profit; 0 when there is no phone Material.
        /// </summary>
        [PersistentAlias("PhoneMaterial.TotalGrossProfit")]
        public decimal PhoneGrossProfit
        {
            get
            {
                if (PhoneMaterial != null)
                    return PhoneMaterial.TotalGrossProfit;
                else
                    return 0;
            }
        }

        #endregion PhoneGrossProfit

        #region PhoneMaterial

        public Material PhoneMaterial
        {
            get
            {
                return _phoneMaterial;
            }
            set
            {
                // Kept so that a material being dropped can be deleted after the new value is
                // stored.
                Material oldValue = _phoneMaterial;

                // Detaches the handler from the outgoing material before it is replaced. The flag
                // records whether a handler is attached, so each material is subscribed at most
                // once and a replaced one stops passing its field changes to this contract.
                if ((PhoneMaterialChangedEventHandled) && (_phoneMaterial != null))
                {
                    _phoneMaterial.Changed -= PhoneMaterialFieldChanged;
                    PhoneMaterialChangedEventHandled = false;
                }

                SetPropertyValue(nameof(PhoneMaterial), ref _phoneMaterial, value);

                // These notifications run whether or not IsReady() is true, so bound views refresh
                // every phone figure whenever the material is swapped.
                OnChanged(Fields.PhoneCostPrice);
                OnChanged(Fields.PhoneSellPriceEx);
                OnChanged(Fields.PhoneSellPriceInc);
                OnChanged(Fields.PhoneGrossProfit);
                OnChanged(Fields.PhoneDescription);
                OnChanged(Fields.Phone);

                if ((!PhoneMaterialChangedEventHandled) && (_phoneMaterial != null))
                {
                    _phoneMaterial.Changed += PhoneMaterialFieldChanged;
                    PhoneMaterialChangedEventHandled = true;
                }

                // When ready, a new material is pointed back at this contract through
                // MobileContractPhone. Setting null instead deletes the previous material unless
                // it is already deleted or being deleted, so clearing the phone removes the
                // handset line, including when OnDeleting or SetPart clears it. Replacing one
                // material with another does not delete the old one.
                if (IsReady())
                {
                    if (value != null)
                        value.MobileContractPhone = this;
                    else if ((oldValue != null) && (oldValue != _phoneMaterial) && (!oldValue.IsDeleted) && (!oldValue.IsDeleting))
                    {
                        oldValue.Delete();
                        oldValue = null;
                    }
                }
            }
        }

        #endregion PhoneMaterial

        #region PhoneSellPriceEx

        /// <summary>
        /// Stored in the PhoneSalePrice column as the ex-tax amount; the tax-inclusive figure is
        /// always derived from it.
        /// </summary>
        [Persistent("PhoneSalePrice")]
        public decimal PhoneSellPriceEx
        {
            get
            {
                return fPhoneSellPriceEx;
            }
            set
            {
                SetPropertyValue(nameof(PhoneSellPriceEx), ref fPhoneSellPriceEx, value);

                // PhoneSellPriceInc is announced along with the totals because it is computed from
                // this field.
                if (IsReady())
                {
                    OnChanged(nameof(TotalSellPriceEx));
                    OnChanged(nameof(TotalSellPriceInc));
                    OnChanged(nameof(TotalGrossProfit));
                    OnChanged(nameof(PhoneSellPriceInc));
                }
            }
        }

        #endregion PhoneSellPriceEx

        #region PhoneSellPriceInc

        /// <summary>
        /// Only the ex-tax price is stored. Setting the inclusive price divides by 1 + TaxRate, so
        /// 110 at a rate of 0.1 stores 100, and reading it multiplies back to 110.
        /// </summary>
        [PersistentAlias("IiF(PhoneSellPriceEx IS NULL,0,PhoneSellPriceEx)*(1 + IiF(TaxRate IS NULL,0,TaxRate))")]
        public decimal PhoneSellPriceInc
        {
            get => PhoneSellPriceEx * (1 + TaxRate);
            set => PhoneSellPriceEx = value / (1 + TaxRate);
        }

        #endregion PhoneSellPriceInc

        #region PhoneSerialNumber

        /// <summary>
        /// Empty string when no stock item is linked.
        /// </summary>
        [PersistentAlias("StockItem.SerialNumber")]
        public string PhoneSerialNumber
        {
            get
            {
                if (StockItem != null)
                    return StockItem.SerialNumber;
                else
                    return string.Empty;
            }
        }

        #endregion PhoneSerialNumber

        #region PhoneStockLocationTitle

        /// <summary>
        /// Needs both a stock item and its stock location; otherwise gives an empty string.
        /// </summary>
        [PersistentAlias("StockItem.StockLocation.Title")]
        public string PhoneStockLocationTitle
        {
            get
            {
                if ((StockItem != null) && (StockItem.StockLocation != null))
                    return StockItem.StockLocation.Title;
                else
                    return string.Empty;
            }
        }

        #endregion PhoneStockLocationTitle

        #region Plan

        /// <summary>
        /// Stored in the PlanID column.
        /// </summary>
        [Persistent("PlanID")]
        public MobilePlan Plan
        {
            get
            {
                return fPlan;
            }
            set
            {
                SetPropertyValue(nameof(Plan), ref fPlan, value);
                // When ready, every plan assignment, even of the same plan, looks PlanGrossProfit
                // up again in the commission table.
                if (IsReady())
                    SetPlanCommission();
            }
        }

        #endregion Plan

        #region PlanBonusOption

        /// <summary>
        /// Stored only; it plays no part in the commission lookup.
        /// </summary>
        [Persistent("PlanBonusOptionID")]
        public MobilePlanBonusOption PlanBonusOption
        {
            get
            {
                return fPlanBonusOption;
            }
            set
            {
                SetPropertyValue(nameof(PlanBonusOption), ref fPlanBonusOption, value);
            }
        }

        #endregion PlanBonusOption

        #region PlanCallSpend

        [Persistent("PlanCallSpendID")]
        public MobilePlanCallSpend PlanCallSpend
        {
            get
            {
                return fPlanCallSpend;
            }
            set
            {
                SetPropertyValue(nameof(PlanCallSpend), ref fPlanCallSpend, value);
                // The call spend is one of the three keys of the commission lookup, so changing it
                // looks PlanGrossProfit up again.
                if (IsReady())
                    SetPlanCommission();
            }
        }

        #endregion PlanCallSpend

        #region PlanCallSpendTitle

        /// <summary>
        /// Empty string when no call spend is chosen.
        /// </summary>
        [PersistentAlias("PlanCallSpend.Title")]
        public string PlanCallSpendTitle
        {
            get
            {
                if (PlanCallSpend != null)
                    return PlanCallSpend.Title;
                else
                    return string.Empty;
            }
        }

        #endregion PlanCallSpendTitle

        #region PlanGPBalance

        /// <summary>
        /// Plan profit still to be paid: a PlanGrossProfit of 40 with 25 received as plan payments
        /// leaves 15.
        /// </summary>
        [PersistentAlias("PlanGrossProfit - PlanGPPayments")]
        public decimal PlanGPBalance => PlanGrossProfit - PlanGPPayments;

        #endregion PlanGPBalance

        #region PlanGPPayments

        /// <summary>
        /// The null-conditional check skips payments that have no category, as the other filtered
        /// sums do.
        /// </summary>
        [PersistentAlias("Iif(IsNull(Payments[Category.IsPlan=True].Sum(Amount)),0,Payments[Category.IsPlan=True].Sum(Amount))")]
        public decimal PlanGPPayments => Payments.Where(p => p.Category?.IsPlan == true).Sum(p => p.Amount);

        #endregion PlanGPPayments

        #region PlanGrossProfit

        [Persistent("ElteraGP")]
        public decimal PlanGrossProfit
        {
            get
            {
                return fPlanGrossProfit;
            }
            set
            {
                // When ready and the contract is flagged ineligible, any value is replaced by 0
                // before it is stored, so neither SetPlanCommission nor a direct edit can give
                // such a contract plan profit.
                if (IsReady() && IsIneligibleForContractGP)
                    value = 0;

                SetPropertyValue(nameof(PlanGrossProfit), ref fPlanGrossProfit, value);

                // Plan profit feeds the totals, so they are announced for bound views.
                if (IsReady())
                {
                    OnChanged(nameof(TotalSellPriceEx));
                    OnChanged(nameof(TotalSellPriceInc));
                    OnChanged(nameof(TotalGrossProfit));
                    OnChanged(nameof(PhoneSellPriceInc));
                }
            }
        }

        #endregion PlanGrossProfit

        #region PlanTerm

        [Persistent("PlanTermID")]
        public MobilePlanTerm PlanTerm
        {
            get
            {
                return fPlanTerm;
            }
            set
            {
                SetPropertyValue(nameof(PlanTerm), ref fPlanTerm, value);
                // The term is a key of the commission lookup, so changing it looks PlanGrossProfit
                // up again. ContractEndDate also reads the term.
                if (IsReady())
                    SetPlanCommission();
            }
        }

        #endregion PlanTerm

        #region PlanTermTitle

        /// <summary>
        /// Empty string when no term is chosen.
        /// </summary>
        [PersistentAlias("PlanTerm.Title")]
        public string PlanTermTitle
        {
            get
            {
                if (PlanTerm != null)
                    return PlanTerm.Title;
                else
                    return string.Empty;
            }
        }

        #endregion PlanTermTitle

        #region PlanTitle

        /// <summary>
        /// Empty string when no plan is chosen.
        /// </summary>
        [PersistentAlias("Plan.Title")]
        public string PlanTitle
        {
            get
            {
                if (Plan != null)
                    return Plan.Title;
                else
                    return string.Empty;
            }
        }

        #endregion PlanTitle

        #region ReimbursementAmount

        /// <summary>
        /// Phone-plan contracts are reimbursed the phone cost, MRO contracts the ex-tax MRO price,
        /// and other contracts nothing. When a category has both flags, the phone plan takes
        /// precedence.
        /// </summary>
        [PersistentAlias("Iif(Category.IsPhonePlan,PhoneCostPrice,Iif(Category.IsMROAvailable,MROPriceEx,0))")]
        public decimal ReimbursementAmount
        {
            get
            {
                if (Category.IsPhonePlan)
                    return PhoneCostPrice;
                else if (Category.IsMROAvailable)
                    return MROPriceEx;
                else
                    return 0;
            }
        }

        #endregion ReimbursementAmount

        #region ReimbursementBalance

        /// <summary>
        /// Reimbursement still owed: a phone cost of 300 with 120 received as reimbursement
        /// payments leaves 180.
        /// </summary>
        [PersistentAlias("ReimbursementAmount - ReimbursementPayments")]
        public decimal ReimbursementBalance => ReimbursementAmount - ReimbursementPayments;

        #endregion ReimbursementBalance

        #region ReimbursementPayments

        /// <summary>
        /// Sums the Amount of payments whose category is a reimbursement; payments with no category
        /// are skipped.
        /// </summary>
        [PersistentAlias("Iif(IsNull(Payments[Category.IsReimbursement=True].Sum(Amount)),0,Payments[Category.IsReimbursement=True].Sum(Amount))")]
        public decimal ReimbursementPayments
        {
            get
            {
                decimal val = 0;
                foreach (MobileContractPayment obj in Payments)
                {
                    if (obj.Category != null && obj.Category.IsReimbursement) val += obj.Amount;
                }

                return val;
            }
        }

        #endregion ReimbursementPayments

        #region Sale

        /// <summary>
        /// Stored in the SaleID column; the association name must match the collection on Sale.
        /// IsReadOnly follows the linked sale.
        /// </summary>
        [Persistent("SaleID")]
        [Association("Sale-MobileContracts")]
        public Sale Sale
        {
            get
            {
                return fSale;
            }
            set
            {
                SetPropertyValue(nameof(Sale), ref fSale, value);
            }
        }

        #endregion Sale

        #region SimCard

        /// <summary>
        /// Stored in the SimCardSN column. The Category setter clears it when the category does not
        /// allow a SIM card.
        /// </summary>
        [Persistent("SimCardSN")]
        public string SimCard
        {
            get
            {
                return fSimCard;
            }
            set
            {
                SetPropertyValue(nameof(SimCard), ref fSimCard, value);
            }
        }

        #endregion SimCard

        #region StockItem

        /// <summary>
        /// Stored in the PhoneSNID column.
        /// </summary>
        [Persistent("PhoneSNID")]
        public StockItem StockItem
        {
            get
            {
                return fStockItem;
            }
            set
            {
                // Captured before the new value is stored, so the previous item's link can be
                // cleared.
                StockItem oldValue = fStockItem;

                SetPropertyValue(nameof(StockItem), ref fStockItem, value);

                if (IsReady())
                {
                    // Unlink the previous stock item only if it still points at this contract, so
                    // another contract's claim on it is never cleared, and not when the same item is
                    // set again (the Category setter does that). The new item is linked only
                    // when it does not already point here, so no redundant change is raised.
                    if ((oldValue != null) && (oldValue != StockItem) && (oldValue.MobileContract == this))
                        oldValue.MobileContract = null;
                    if (IsReady())
                        if ((StockItem != null) && (StockItem.MobileContract != this))
                            StockItem.MobileContract = this;

                    // Reading Phone may itself build the Material from StockItem.Part; after that
                    // the IDs match and no second assignment happens. Otherwise the stock item's
                    // part is applied through SetPart, which also copies that part's unit cost and
                    // sell price.
                    if (StockItem != null)
                    {
                        if ((Phone == null) || (Phone.ID != StockItem.Part.ID))
                            Phone = StockItem.Part;
                    }

                    // Runs after the Phone update so that the stock item's own cost replaces the
                    // part's unit cost copied by SetPart. For example, a part at 250 with a stock
                    // item costing 230 leaves PhoneCostPrice at 230.
                    if (StockItem != null)
                        PhoneCostPrice = StockItem.Cost;

                    OnChanged(Fields.PhoneSerialNumber);
                }
            }
        }

        #endregion StockItem

        #region TaxRate

        /// <summary>
        /// Used as a fraction by every ex-tax and tax-inclusive conversion in this class.
        /// </summary>
        public decimal TaxRate
        {
            get
            {
                return fTaxRate;
            }
            set
            {
                SetPropertyValue(nameof(TaxRate), ref fTaxRate, value);
            }
        }

        #endregion TaxRate

        #region TotalCostPriceEx

        /// <summary>
        /// Accessory cost plus the phone cost, except for phone-plan categories, where
        /// ReimbursementAmount and TotalExpectedPayments carry the phone cost instead. With no
        /// category, the phone cost is included. Accessories at 30 and a phone at 120 give 150, or
        /// 30 on a phone plan.
        /// </summary>
        [PersistentAlias("AccessoryCostPriceEx + IiF(Category IS NULL,0,Iif(Category.IsPhonePlan,0,PhoneCostPrice))")]
        public decimal TotalCostPriceEx => AccessoryCostPriceEx + (Category == null ? PhoneCostPrice : (Category.IsPhonePlan ? 0 : PhoneCostPrice));

        #endregion TotalCostPriceEx

        #region TotalCostPriceInc

        /// <summary>
        /// Total cost converted to the tax-inclusive figure: 150 at a rate of 0.1 gives 165.
        /// </summary>
        [PersistentAlias("IiF(TotalCostPriceEx IS NULL,0,TotalCostPriceEx)*(1 + IiF(TaxRate IS NULL,0,TaxRate))")]
        public decimal TotalCostPriceInc => TotalCostPriceEx * (1 + TaxRate);

        #endregion TotalCostPriceInc

        #region TotalExpectedPayments

        /// <summary>
        /// Plan profit, plus the phone cost on phone plans, plus the tax-inclusive MRO price. A
        /// plan profit of 40, a phone cost of 300 on a phone plan and an MRO price of 110 give 450.
        /// </summary>
        [PersistentAlias("PlanGrossProfit + Iif(Category.IsPhonePlan, PhoneCostPrice, 0) + MROPriceInc")]
        public decimal TotalExpectedPayments => PlanGrossProfit + (Category.IsPhonePlan ? PhoneCostPrice : 0) + MROPriceInc;

        #endregion TotalExpectedPayments

        #region TotalExpectedPaymentsBalance

        /// <summary>
        /// What is still expected: 450 expected with 200 of plan and reimbursement payments
        /// received leaves 250.
        /// </summary>
        [PersistentAlias("TotalExpectedPayments - TotalExpectedPaymentsPaid")]
        public decimal TotalExpectedPaymentsBalance => TotalExpectedPayments - TotalExpectedPaymentsPaid;

        #endregion TotalExpectedPaymentsBalance

        #region TotalExpectedPaymentsPaid

        /// <summary>
        /// Sums payments whose category is either a plan payment or a reimbursement, which match
        /// the plan-profit and phone-cost parts of TotalExpectedPayments. Bonus and usage payments
        /// are left out.
        /// </summary>
        [PersistentAlias("Iif(IsNull(Payments[Category.IsPlan=True Or Category.IsReimbursement=True].Sum(Amount)),0,Payments[Category.IsPlan=True Or Category.IsReimbursement=True].Sum(Amount))")]
        public decimal TotalExpectedPaymentsPaid
        {
            get
            {
                decimal val = 0;
                foreach (MobileContractPayment obj in Payments)
                {
                    if (obj.Category.IsPlan || obj.Category.IsReimbursement)
                    {
                        val += obj.Amount;
                    }
                }

                return val;
            }
        }

        #endregion TotalExpectedPaymentsPaid

        #region TotalGrossProfit

        /// <summary>
        /// Adds the ex-tax MRO amount back to the sell-minus-cost margin, which balances its
        /// subtraction in TotalSellPriceEx. Sell 150, cost 150, plan profit 40 and an MRO price of
        /// 110 at 0.1 give 0 + 40 + 100 = 140. An MRO price of 0 or less adds nothing.
        /// </summary>
        [PersistentAlias("TotalSellPriceEx - TotalCostPriceEx + PlanGrossProfit + MROPriceEx")]
        public decimal TotalGrossProfit => TotalSellPriceEx - TotalCostPriceEx + PlanGrossProfit + (MROPriceInc > 0 ? MROPriceInc / (1 + TaxRate) : 0);

        #endregion TotalGrossProfit

        #region TotalPayments

        /// <summary>
        /// Sums every payment whatever its category, including payments that have none.
        /// </summary>
        [PersistentAlias("Iif(IsNull(Payments.Sum(Amount)),0,Payments.Sum(Amount))")]
        public decimal TotalPayments
        {
            get
            {
                decimal val = 0;

                foreach (MobileContractPayment obj in Payments)
                {
                    val += obj.Amount;
                }
                return val;
            }
        }

        #endregion TotalPayments

        #region TotalSellPriceEx

        /// <summary>
        /// Accessory sales, plus the phone sell price unless the category is a phone plan, minus
        /// the ex-tax MRO price when it is positive. Accessories at 50, a phone at 200 and an MRO
        /// price of 110 at a rate of 0.1 give 50 + 200 - 100 = 150.
        /// </summary>
        [PersistentAlias("AccessorySellPriceEx + Iif(Category is null or Category.IsPhonePlan ,0,PhoneSellPriceEx) - (MROPriceInc / (1 + Iif(TaxRate IS NULL,0,TaxRate)))")]
        public decimal TotalSellPriceEx => AccessorySellPriceEx + ((Category != null && Category.IsPhonePlan) ? 0 : PhoneSellPriceEx) - (MROPriceInc > 0 ? MROPriceInc / (1 + TaxRate) : 0);

        #endregion TotalSellPriceEx

        #region TotalSellPriceInc

        /// <summary>
        /// The ex-tax total converted to the tax-inclusive figure: 150 at 0.1 gives 165.
        /// </summary>
        [PersistentAlias("IiF(TotalSellPriceEx IS NULL,0,TotalSellPriceEx)*(1 + IiF(TaxRate IS NULL,0,TaxRate))")]
        public decimal TotalSellPriceInc => TotalSellPriceEx * (1 + TaxRate);

        #endregion TotalSellPriceInc

        #region UsagePayments

        /// <summary>
        /// Sums the Amount of payments whose category is usage; payments with no category are
        /// skipped.
        /// </summary>
        [PersistentAlias("Iif(IsNull(Payments[Category.IsUsage=True].Sum(Amount)),0,Payments[Category.IsUsage=True].Sum(Amount))")]
        public decimal UsagePayments
        {
            get
            {
                decimal val = 0;
                foreach (MobileContractPayment obj in Payments)
                {
                    if (obj.Category != null && obj.Category.IsUsage) val += obj.Amount;
                }

                return val;
            }
        }

        #endregion UsagePayments

        #region EventHandling

        /// <summary>
        /// Reacts only after an add or a remove. Editing prices on an existing material does not
        /// come through here, but UpdateAccessoryPrices is public and can be called after such an
        /// edit.
        /// </summary>
        private void MaterialsChanged(object sender, XPCollectionChangedEventArgs e)
        {
            if ((e.CollectionChangedType == XPCollectionChangedType.AfterAdd) ||
                (e.CollectionChangedType == XPCollectionChangedType.AfterRemove))
                UpdateAccessoryPrices();
        }

        /// <summary>
        /// Runs only when the garbage collector finalizes the object, and removes the handler that
        /// the constructor added.
        /// </summary>
        ~MobileContract()
        {
            Materials.CollectionChanged -= MaterialsChanged;
        }

        /// <summary>
        /// Raises change notifications for every accessory figure and the totals built on them. It
        /// computes nothing itself, because all of these are computed getters that are read again
        /// on demand.
        /// </summary>
        public void UpdateAccessoryPrices()
        {
            OnChanged(nameof(AccessoryCostPriceEx));
            OnChanged(nameof(AccessoryCostPriceInc));
            OnChanged(nameof(AccessorySellPriceEx));
            OnChanged(nameof(AccessorySellPriceInc));
            OnChanged(nameof(AccessoryGrossProfit));
            OnChanged(nameof(TotalSellPriceEx));
            OnChanged(nameof(TotalSellPriceInc));
            OnChanged(nameof(TotalCostPriceEx));
            OnChanged(nameof(TotalGrossProfit));
        }

        /// <summary>
        /// Passes changes on the phone Material to the contract properties that read from it: cost
        /// changes to the phone cost and profit, sell price changes to the phone sell price and
        /// profit, and description or part changes to the matching contract properties. Any other
        /// property name is ignored.
        /// </summary>
        private void PhoneMaterialFieldChanged(object Sender, ObjectChangeEventArgs e)
        {
            if (Material.Fields.UnitCostPrice.Is(e.PropertyName))
            {
                OnChanged(Fields.PhoneCostPrice);
                OnChanged(Fields.PhoneGrossProfit);
            }
            else
            if (Material.Fields.UnitSellPrice.Is(e.PropertyName))
            {
                OnChanged(Fields.PhoneSellPriceEx);
                OnChanged(Fields.PhoneGrossProfit);
            }
            else
            if (Material.Fields.Description.Is(e.PropertyName))
                OnChanged(Fields.PhoneDescription);
            else
            if (Material.Fields.Part.Is(e.PropertyName))
                OnChanged(Fields.Phone);
        }

        /// <summary>
        /// Clears the stock item and the phone Material through their setters, so the stock item is
        /// unlinked and the material deleted by the same rules used for manual clearing.
        /// </summary>
        protected override void OnDeleting()
        {
            base.OnDeleting();
            StockItem = null;
            PhoneMaterial = null;
        }

        #endregion EventHandling

        #region Private variables

        private MobileContractCategory fCategory;
        private string fClientReference;
        private string fComments;
        private DateTime? fContractDate;
        private bool fIsInEligibleForContractGP = false;
        private string fMobileNumber;
        private decimal fMROPriceInc = 0;
        private MobileMRORate fMRORate;
        private MobileMROTerm fMROTerm;
        private string fOrderReference;
        private decimal fPhoneSellPriceEx = decimal.Zero;
        private MobilePlan fPlan;
        private MobilePlanBonusOption fPlanBonusOption;
        private MobilePlanCallSpend fPlanCallSpend;
        private decimal fPlanGrossProfit = 0;
        private MobilePlanTerm fPlanTerm;
        private Sale fSale;
        private string fSimCard;
        private bool fSimCardSupplied;
        private StockItem fStockItem;
        private decimal fTaxRate;
        /// <summary>
        /// Backs PhoneMaterial. PhoneMaterialChangedEventHandled is true while
        /// PhoneMaterialFieldChanged is attached to this material.
        /// </summary>
        private Material _phoneMaterial;
        private bool PhoneMaterialChangedEventHandled;

        #endregion Private variables

        #region Methods

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        public override AttachmentType GetAttachmentType()
        {
            return AttachmentType.MobileContract;
        }

        /// <summary>
        /// A contract attached to a sale follows that sale's read-only state; otherwise the base
        /// rule applies.
        /// </summary>
        public override bool IsReadOnly()
        {
            if (Sale != null)
                return Sale.IsReadOnly();
            else
                return base.IsReadOnly();
        }

        /// <summary>
        /// Shown by its mobile number, which may be null when none has been entered.
        /// </summary>
        public override string ToString()
        {
            return MobileNumber;
        }

        /// <summary>
        /// Applies a handset part to the contract. Null clears both the stock item and the phone
        /// Material, which deletes the material when ready. Otherwise the one-unit phone Material
        /// is created if needed, the part is set on it, and prices are copied from the part.
        /// </summary>
        private void SetPart(Part value)
        {
            if (value == null)
            {
                StockItem = null;
                PhoneMaterial = null;
            }
            else
            {
                // A new Material starts with a quantity of 1. Assigning it through the
                // PhoneMaterial setter attaches the change handler and, when ready, links it back
                // to this contract.
                if (PhoneMaterial == null)
                {
                    PhoneMaterial = new Material(Session);
                    PhoneMaterial.Quantity = 1;
                }
                PhoneMaterial.Part = value;

                // Phone reads the part back from the material. With no part, the cost is set to
                // zero and any stock item is dropped. Otherwise the part's unit cost and sell
                // price are copied in, and a stock item belonging to a different part is dropped,
                // so switching models clears the old handset's serial-numbered item.
                if (Phone == null)
                {
                    PhoneCostPrice = 0;
                    StockItem = null;
                }
                else
                {
                    PhoneCostPrice = Phone.UnitCostPrice;
                    PhoneSellPriceEx = Phone.UnitSellPrice;
                    if ((StockItem != null) && (StockItem.Part.ID != Phone.ID))
                        StockItem = null;
                }
                OnChanged(Fields.PhoneDescription);
            }
        }

        /// <summary>
        /// Sets PlanGrossProfit from the commission table for the current plan, call spend and
        /// term. The result is zero if the contract is ineligible or any of the three choices is
        /// missing.
        /// </summary>
        private void SetPlanCommission()
        {
            object cMP;
            if ((!IsIneligibleForContractGP) && (Plan != null) && (PlanCallSpend != null) && (PlanTerm != null))
            {
                // Takes the minimum Amount over MobilePlanCommission rows whose CallSpend, Plan
                // and Term match the current choices. When no row matches, the aggregate is null
                // and plan profit becomes 0.
                cMP = Session.Evaluate<MobilePlanCommission>(new AggregateOperand(null, MobilePlanCommission.Fields.Amount, Aggregate.Min, null),
                                CriteriaOperator.Parse("CallSpend=? And Plan=? And Term=?", PlanCallSpend, Plan, PlanTerm));
                if (cMP != null)
                {
                    // TryParse always overwrites val, so the preloaded PlanGrossProfit is not
                    // kept, and a result that does not parse gives 0. The round trip through
                    // ToString turns the object result into a decimal.
                    decimal val = PlanGrossProfit;
                    decimal.TryParse(cMP.ToString(), out val);
                    PlanGrossProfit = val;
                }
                else
                    PlanGrossProfit = decimal.Zero;
            }
            else
                PlanGrossProfit = decimal.Zero;

            // These repeat what the PlanGrossProfit setter announces when ready, and they also run
            // when IsReady() is false.
            OnChanged(nameof(TotalSellPriceEx));
            OnChanged(nameof(TotalSellPriceInc));
            OnChanged(nameof(TotalGrossProfit));
            OnChanged(nameof(PhoneSellPriceInc));
        }

        #endregion Methods

        #endregion Instance Methods & Properties
    }
}
