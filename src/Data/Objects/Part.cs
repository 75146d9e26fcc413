/*
 * Defines the persisted part record in table tblPart: its code, pricing, stock, mobile-phone and
 * obsolescence data, and its links to barcodes, categories, stock and suppliers. Property setters
 * keep related values in step. Setting the cost or sell price recomputes the stored handling fee
 * from the markup. Marking a part obsolete stamps who and when, and clearing the flag erases them.
 * Choosing a superseding part stamps its date, and the stocktake and mobile-phone flags switch
 * related flags on or off. Most of these side effects run only when IsReady() is true or the
 * object is not loading, so values read from the database stay as stored. The nested FieldsClass
 * supplies typed criteria operands for the properties, including nested paths through related
 * objects.
 */
using System;
using System.Drawing;
using System.Linq;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraEditors.DXErrorProvider;
using Expand.Attributes.Data;
using Expand.Core;
using Expand.Extensions;

namespace Expand.Data.Objects
{
    [Persistent("tblPart")]
    [ActiveFlagField("Obsolete")]
    public class Part : BaseObject
    {
        private static FieldsClass _Fields;
        /// <summary>
        /// Backing field for IsTaxable; newly constructed parts start with it set to true in
        /// AfterConstruction.
        /// </summary>
        private bool _isTaxable;

        public Part(UnitOfWork session) : base(session) { }

        /// <summary>
        /// XPO calls AfterConstruction for newly created objects, not for ones loaded from the
        /// database, so only new parts default to taxable and loaded parts keep their stored value.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            this.IsTaxable = true;
        }

        #region Private variables
        private string fBin;
        private string fCode;
        private string fDescription;
        /// <summary>
        /// Stored in the Handling_Fee column and written only through SetHandlingFee; HandlingFee
        /// exposes it read-only, and that property's alias lets queries refer to this field.
        /// </summary>
        [Persistent("Handling_Fee")]
        private decimal fhandlingFee;
        private bool fHardware;
        private string fImportantNotes;
        private bool fIsLocked;
        private bool fIsMobilePhone;
        private bool fIsNotPurchasable;
        private bool fIsStocktakeItem;
        private bool fIsStocktakeItemSerialised;
        private bool fMajorEquipment;
        private bool fObsolete;
        private User fObsoleteBy;
        private string fObsoleteComment;
        private DateTime? fObsoleteOn;
        private bool fPlanIncludedPhone;
        private int fSeqNum;
        private Part fSupercededBy;

        /// <summary>
        /// Stored in the SupercededOn column; written only through SetSupercededOn, which the
        /// SupercededBy setter calls, and read through the read-only SupercededOn property.
        /// </summary>
        [Persistent("SupercededOn")]
        private DateTime? fSupercededOn;
        private Supplier fSupplier;
        private decimal fUnitCostPrice;
        private decimal fUnitRecommendedRetailPrice;
        private decimal funitSellPrice;
        private string fUnitType;
        private int fVendorID;

        /// <summary>
        /// Cache for IsUniqueCode: the code last queried and the answer it got, so repeated
        /// validation of an unchanged code does not query again. Both start at their defaults, null
        /// and false.
        /// </summary>
        private string LastUniqueCodeChecked;
        private bool LastUniqueCodeResult;
        #endregion

        #region Public methods

        /// <summary>
        /// Returns whether no Part found by the session query has this part's Code, treating a null
        /// code as empty on both sides. The query runs only when Code differs from the cached
        /// LastUniqueCodeChecked; otherwise the cached answer is returned. Because the cache starts
        /// as null, which compares as empty, calling this with an empty Code before any check
        /// returns the default false without querying. OnGetPropertyError calls it only for a
        /// non-empty code.
        /// </summary>
        public bool IsUniqueCode()
        {
            // Null and empty codes compare equal here, so switching between them does not rerun
            // the query.
            if ((this.LastUniqueCodeChecked ?? "") != (this.Code ?? ""))
            {
                this.LastUniqueCodeChecked = this.Code;
                // Counts parts with the same code. For example, code "ABC" with one stored part
                // coded "ABC" gives a count of 1, so the result is false.
                this.LastUniqueCodeResult = (from part in new XPQuery<Part>(base.Session) where (part.Code ?? "") == (this.Code ?? "") select part).Count() == 0;
            }
            return this.LastUniqueCodeResult;
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Supplies validation errors for the Code property only. The uniqueness check runs just
        /// for new parts with a non-empty code, so editing an existing part never reports a
        /// duplicate here. An empty code is reported as critical whether the part is new or not.
        /// </summary>
        public override void OnGetPropertyError(string propertyName, ErrorInfo info)
        {
            if (this.IsNew && Fields.Code.Is(propertyName) && !string.IsNullOrEmpty(Code))
            {
                if (!IsUniqueCode())
                {
                    info.ErrorType = ErrorType.Critical;
                    info.ErrorText = "Code must be unique, this code already exists";
                    return;
                }
            }
            else if (Fields.Code.Is(propertyName) && string.IsNullOrEmpty(Code))
            {
                info.ErrorType = ErrorType.Critical;
                info.ErrorText = "A unique code must be entered";
            }
        }
        /// <summary>
        /// Shows the part by its Code, which may be null.
        /// </summary>
        public override string ToString()
        {
            return this.Code;
        }
        #endregion

        #region Properties

        [Persistent("ID")]
        [Key(true)]
        public int ID
        {
            get { return fSeqNum; }
            set { SetPropertyValue(nameof(ID), ref fSeqNum, value); }
        }

        /// <summary>
        /// Pairs with PartBarcode.Part through the "Part-Barcodes" association; Aggregated makes
        /// the barcodes part of this object, so XPO deletes them together with the part.
        /// </summary>
        [Association("Part-Barcodes")]
        [Aggregated]
        public XPCollection<PartBarcode> Barcodes
        {
            get { return GetCollection<PartBarcode>(nameof(Barcodes)); }
        }

        [Size(50)]
        public string Bin
        {
            get { return fBin; }
            set { SetPropertyValue(nameof(Bin), ref fBin, value); }
        }

        /// <summary>
        /// Many-to-many link to categories; the intermediate table takes the association name,
        /// tblPartCategoryLinks.
        /// </summary>
        [Association("tblPartCategoryLinks", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<PartCategory> Categories
        {
            get { return GetCollection<PartCategory>(nameof(Categories)); }
        }

        /// <summary>
        /// Besides the check in OnGetPropertyError, the unique index makes the database itself
        /// reject a second part with the same code when saving.
        /// </summary>
        [Size(200)]
        [Indexed(Unique = true)]
        [LookupDisplay]
        [LookupColumn("Code", ColumnSortOrder.Ascending, Order = 1)]
        public string Code
        {
            get { return fCode; }
            set { SetPropertyValue(nameof(Code), ref fCode, value); }
        }

        [Size(255)]
        public string Description
        {
            get { return fDescription; }
            set { SetPropertyValue(nameof(Description), ref fDescription, value); }
        }

        /// <summary>
        /// The getter and the PersistentAlias express the same rule, so in-memory reads and
        /// server-side criteria or sorting agree. An obsolete part described "Cable" yields "Cable
        /// (obs)", and a current one yields "Cable". The getter turns a null description into empty
        /// first.
        /// </summary>
        [LookupColumn("Description", ColumnSortOrder.None, Order = 2)]
        [PersistentAlias("Iif(Obsolete = True, Concat([Description],' (obs)'),[Description])")]
        public string DescriptionWithStatus
        {
            get
            {
                string description = string.IsNullOrEmpty(Description) ? string.Empty : Description;
                if (Obsolete)
                    return description + " (obs)";
                return description;
            }
        }

        /// <summary>
        /// Read-only. It holds sell price divided by cost price, recomputed by SetHandlingFee
        /// whenever either price is set outside loading. The alias maps criteria on HandlingFee to
        /// the stored fhandlingFee field.
        /// </summary>
        [PersistentAlias("fhandlingFee")]
        public decimal HandlingFee
        {
            get { return fhandlingFee; }
        }

        public bool Hardware
        {
            get { return fHardware; }
            set { SetPropertyValue(Fields.Hardware.PropertyName, ref fHardware, value); }
        }

        /// <summary>
        /// Unlimited-length text stored in the ProductInfo column.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        [Persistent("ProductInfo")]
        public string ImportantNotes
        {
            get { return fImportantNotes; }
            set { SetPropertyValue(nameof(ImportantNotes), ref fImportantNotes, value); }
        }

        /// <summary>
        /// Stored in the Confirmed column.
        /// </summary>
        [Persistent("Confirmed")]
        public bool IsLocked
        {
            get { return fIsLocked; }
            set { SetPropertyValue(nameof(IsLocked), ref fIsLocked, value); }
        }

        public bool IsMobilePhone
        {
            get { return fIsMobilePhone; }
            set
            {
                SetPropertyValue(nameof(IsMobilePhone), ref fIsMobilePhone, value);
                // IsMobilePrepaid is derived from this flag, so a change notification is raised
                // for it as well.
                OnChanged(Fields.IsMobilePrepaid);
            }
        }

        /// <summary>
        /// Stored in the PlanIncludedPhone column. Setting it to either value also turns
        /// IsMobilePhone on when IsReady() is true, and then notifies the derived IsMobilePrepaid.
        /// </summary>
        [Persistent("PlanIncludedPhone")]
        public bool IsMobilePhonePlanAvailable
        {
            get { return fPlanIncludedPhone; }
            set
            {
                SetPropertyValue(Fields.IsMobilePhonePlanAvailable.PropertyName, ref fPlanIncludedPhone, value);
                if (IsReady() && !IsMobilePhone)
                    IsMobilePhone = true;
                OnChanged(Fields.IsMobilePrepaid);
            }
        }

        /// <summary>
        /// True only for a mobile phone with no plan available: phone with plan false gives true,
        /// phone with plan true gives false, and a non-phone gives false. Setting it writes the
        /// inverse to IsMobilePhonePlanAvailable, whose setter also turns IsMobilePhone on when
        /// ready, so setting true yields a phone that reads as prepaid. The alias repeats the rule
        /// for server-side criteria.
        /// </summary>
        [PersistentAlias("Iif(IsMobilePhone,Not IsMobilePhonePlanAvailable,False)")]
        public bool IsMobilePrepaid
        {
            get
            {
                if (!IsMobilePhone)
                    return false;
                return !IsMobilePhonePlanAvailable;
            }
            set { IsMobilePhonePlanAvailable = !value; }
        }

        [Indexed]
        public bool IsNotPurchasable
        {
            get { return fIsNotPurchasable; }
            set { SetPropertyValue(Fields.IsNotPurchasable, ref fIsNotPurchasable, value); }
        }

        /// <summary>
        /// Stored in the StocktakeItem column. Clearing it outside loading also clears
        /// IsStocktakeItemSerialised, keeping the pair consistent. The IsLoading check leaves
        /// values read from the database untouched.
        /// </summary>
        [Persistent("StocktakeItem")]
        public bool IsStocktakeItem
        {
            get { return fIsStocktakeItem; }
            set
            {
                SetPropertyValue(nameof(IsStocktakeItem), ref fIsStocktakeItem, value);
                if (!base.IsLoading && !IsStocktakeItem)
                    IsStocktakeItemSerialised = false;
            }
        }

        /// <summary>
        /// Stored in the StocktakeSerialItem column. Setting it true while IsReady() is true
        /// switches IsStocktakeItem on. That setter then leaves this flag alone because
        /// IsStocktakeItem is now true, so the two setters do not loop.
        /// </summary>
        [Persistent("StocktakeSerialItem")]
        public bool IsStocktakeItemSerialised
        {
            get { return fIsStocktakeItemSerialised; }
            set
            {
                SetPropertyValue(nameof(IsStocktakeItemSerialised), ref fIsStocktakeItemSerialised, value);
                if (IsReady() && IsStocktakeItemSerialised && !IsStocktakeItem)
                    IsStocktakeItem = true;
            }
        }

        public bool IsTaxable
        {
            get { return _isTaxable; }
            set { SetPropertyValue(nameof(IsTaxable), ref _isTaxable, value); }
        }

        public bool MajorEquipment
        {
            get { return fMajorEquipment; }
            set { SetPropertyValue(Fields.MajorEquipment.PropertyName, ref fMajorEquipment, value); }
        }

        /// <summary>
        /// When IsReady() is true, setting true records the current user, looked up by
        /// ISession.UserId, and the local time. Setting false clears the superseding part, the
        /// user, the time and the comment, and clearing SupercededBy in turn clears SupercededOn
        /// through its own setter. The return keeps the true branch from reaching the clearing
        /// steps.
        /// </summary>
        public bool Obsolete
        {
            get { return fObsolete; }
            set
            {
                SetPropertyValue(nameof(Obsolete), ref fObsolete, value);
                if (IsReady())
                {
                    if (Obsolete)
                    {
                        ObsoleteBy = ISession.GetObjectByKey<User>(ISession.UserId);
                        ObsoleteOn = DateTime.Now;
                        return;
                    }
                    SupercededBy = null;
                    ObsoleteBy = null;
                    ObsoleteOn = null;
                    ObsoleteComment = string.Empty;
                }
            }
        }

        public User ObsoleteBy
        {
            get { return fObsoleteBy; }
            set { SetPropertyValue(nameof(ObsoleteBy), ref fObsoleteBy, value); }
        }

        /// <summary>
        /// Read in memory from the related user, or empty when there is none; the alias lets
        /// queries use ObsoleteBy.Fullname directly.
        /// </summary>
        [PersistentAlias("ObsoleteBy.Fullname")]
        public string ObsoleteByName
        {
            get
            {
                if (ObsoleteBy != null)
                    return ObsoleteBy.Fullname;
                return string.Empty;
            }
        }

        [Size(255)]
        public string ObsoleteComment
        {
            get { return fObsoleteComment; }
            set { SetPropertyValue(nameof(ObsoleteComment), ref fObsoleteComment, value); }
        }

        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? ObsoleteOn
        {
            get { return fObsoleteOn; }
            set { SetPropertyValue(nameof(ObsoleteOn), ref fObsoleteOn, value); }
        }

        [Association]
        public XPCollection<MobilePlanPhoneAvailability> PhonePlans
        {
            get { return GetCollection<MobilePlanPhoneAvailability>(nameof(PhonePlans)); }
        }

        [Association("tblSaleFeeCategoryParts", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<SaleFeeCategory> SaleFeeCategories
        {
            get { return GetCollection<SaleFeeCategory>(nameof(SaleFeeCategories)); }
        }

        [Association("PartStock")]
        public XPCollection<PartStock> Stock
        {
            get { return GetCollection<PartStock>(nameof(Stock)); }
        }

        [Association]
        public XPCollection<StockItem> StockItems
        {
            get { return GetCollection<StockItem>(nameof(StockItems)); }
        }

        /// <summary>
        /// Setting it while IsReady() is true stamps SupercededOn with
        /// CommonModule.GetCurrentDate(), or clears it when the value is null. SupercededByCode and
        /// SupercededByDescription read through this reference, so both are notified on every set,
        /// ready or not.
        /// </summary>
        public Part SupercededBy
        {
            get { return fSupercededBy; }
            set
            {
                SetPropertyValue(nameof(SupercededBy), ref fSupercededBy, value);
                if (IsReady())
                {
                    if (SupercededBy == null)
                        SetSupercededOn(null);
                    else
                        SetSupercededOn(CommonModule.GetCurrentDate());
                }
                OnChanged(Fields.SupercededByCode);
                OnChanged(Fields.SupercededByDescription);
            }
        }

        /// <summary>
        /// Read through the superseding part, or empty when there is none. The setter does nothing,
        /// so assigning this property leaves SupercededBy unchanged.
        /// </summary>
        [PersistentAlias("SupercededBy.Code")]
        public string SupercededByCode
        {
            get
            {
                if (SupercededBy != null)
                    return SupercededBy.Code;
                return string.Empty;
            }
            set { }
        }

        /// <summary>
        /// Empty when no superseding part is set; the alias gives queries SupercededBy.Description.
        /// </summary>
        [PersistentAlias("SupercededBy.Description")]
        public string SupercededByDescription
        {
            get
            {
                if (SupercededBy != null)
                    return SupercededBy.Description;
                return string.Empty;
            }
        }

        /// <summary>
        /// Read-only view of fSupercededOn, which changes only through SetSupercededOn.
        /// </summary>
        [PersistentAlias("fSupercededOn")]
        public DateTime? SupercededOn
        {
            get { return fSupercededOn; }
        }

        public Supplier Supplier
        {
            get { return fSupplier; }
            set { SetPropertyValue(Fields.Supplier.PropertyName, ref fSupplier, value); }
        }

        /// <summary>
        /// Stored in the Unit_Cost column. Each change outside loading recomputes HandlingFee, so
        /// loading a part leaves its stored fee as it was.
        /// </summary>
        [Persistent("Unit_Cost")]
        public decimal UnitCostPrice
        {
            get { return fUnitCostPrice; }
            set
            {
                SetPropertyValue(nameof(UnitCostPrice), ref fUnitCostPrice, value);
                if (!base.IsLoading)
                    SetHandlingFee();
            }
        }

        /// <summary>
        /// Markup as a fraction, not a percentage: sell 150 and cost 100 give 150 / 100 - 1 = 0.5.
        /// If either price is zero or negative the result is 0, which also avoids dividing by zero.
        /// The alias repeats the rule for server-side evaluation.
        /// </summary>
        [PersistentAlias("iif(UnitSellPrice > 0 AND UnitCostPrice > 0, (UnitSellPrice / UnitCostPrice) - 1 , ToDecimal(0))")]
        public decimal UnitMarkupPercentage
        {
            get
            {
                if (UnitSellPrice > decimal.Zero && UnitCostPrice > decimal.Zero)
                    return UnitSellPrice / UnitCostPrice - decimal.One;
                return decimal.Zero;
            }
        }

        public decimal UnitRecommendedRetailPrice
        {
            get { return fUnitRecommendedRetailPrice; }
            set { SetPropertyValue(nameof(UnitRecommendedRetailPrice), ref fUnitRecommendedRetailPrice, value); }
        }

        /// <summary>
        /// Stored in the Unit_Retail column; like UnitCostPrice, each change outside loading
        /// recomputes HandlingFee.
        /// </summary>
        [Persistent("Unit_Retail")]
        public decimal UnitSellPrice
        {
            get { return funitSellPrice; }
            set
            {
                SetPropertyValue(nameof(UnitSellPrice), ref funitSellPrice, value);
                if (!base.IsLoading)
                    SetHandlingFee();
            }
        }

        [Size(255)]
        [Persistent("Unit_Type")]
        public string UnitType
        {
            get { return fUnitType; }
            set { SetPropertyValue(nameof(UnitType), ref fUnitType, value); }
        }

        [Persistent("Vendor_ID")]
        public int VendorID
        {
            get { return fVendorID; }
            set { SetPropertyValue(nameof(VendorID), ref fVendorID, value); }
        }
        #endregion

        #region Fields

        /// <summary>
        /// Created on first use and cached in fFields; the new modifier hides BaseObject.Fields, so
        /// Part.Fields returns Part's operands.
        /// </summary>
        public static new FieldsClass Fields
        {
            get
            {
                if (fFields == null)
                    fFields = new FieldsClass();
                return fFields;
            }
        }
        /// <summary>
        /// Our cached version of Fields
        /// </summary>
        private static FieldsClass fFields;

        /// <summary>
        /// A strongly typed  field class for properties with row level persistence, as distinct
        /// static property
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass
        {
            /// <summary>
            /// Property names used to build operands; each must match its property's name, since
            /// criteria and the SetPropertyValue calls that use PropertyName address properties by
            /// name.
            /// </summary>
            public const string BarcodesFieldName = "Barcodes";
            public const string BinFieldName = "Bin";
            public const string CategoriesFieldName = "Categories";
            public const string CodeFieldName = "Code";
            public const string DescriptionFieldName = "Description";
            public const string DescriptionWithStatusFieldName = "DescriptionWithStatus";
            public const string fhandlingFeeFieldName = "fhandlingFee";
            public const string fSupercededOnFieldName = "fSupercededOn";
            public const string HandlingFeeFieldName = "HandlingFee";
            public const string HardwareFieldName = "Hardware";
            public const string IDFieldName = "ID";
            public const string ImportantNotesFieldName = "ImportantNotes";
            public const string IsLockedFieldName = "IsLocked";
            public const string IsMobilePhoneFieldName = "IsMobilePhone";
            public const string IsMobilePhonePlanAvailableFieldName = "IsMobilePhonePlanAvailable";
            public const string IsMobilePrepaidFieldName = "IsMobilePrepaid";
            public const string IsNotPurchasableFieldName = "IsNotPurchasable";
            public const string IsStocktakeItemFieldName = "IsStocktakeItem";
            public const string IsStocktakeItemSerialisedFieldName = "IsStocktakeItemSerialised";
            public const string IsTaxableFieldName = "IsTaxable";
            public const string MajorEquipmentFieldName = "MajorEquipment";
            public const string ObsoleteByFieldName = "ObsoleteBy";
            public const string ObsoleteByNameFieldName = "ObsoleteByName";
            public const string ObsoleteCommentFieldName = "ObsoleteComment";
            public const string ObsoleteFieldName = "Obsolete";
            public const string ObsoleteOnFieldName = "ObsoleteOn";
            public const string PhonePlansFieldName = "PhonePlans";
            public const string SaleFeeCategoriesFieldName = "SaleFeeCategories";
            public const string StockFieldName = "Stock";
            public const string StockItemsFieldName = "StockItems";
            public const string SupercededByCodeFieldName = "SupercededByCode";
            public const string SupercededByDescriptionFieldName = "SupercededByDescription";
            public const string SupercededByFieldName = "SupercededBy";
            public const string SupercededOnFieldName = "SupercededOn";
            public const string SupplierFieldName = "Supplier";
            public const string UnitCostPriceFieldName = "UnitCostPrice";
            public const string UnitMarkupPercentageFieldName = "UnitMarkupPercentage";
            public const string UnitRecommendedRetailPriceFieldName = "UnitRecommendedRetailPrice";
            public const string UnitSellPriceFieldName = "UnitSellPrice";
            public const string UnitTypeFieldName = "UnitType";
            public const string VendorIDFieldName = "VendorID";

            /// <summary>
            /// Parameterless form used for the cached Part.Fields instance.
            /// </summary>
            public FieldsClass()
            {
            }

            /// <summary>
            /// Used when Part is reached through a reference, as in SupercededBy here or
            /// PartBarcode.Fields.Part; operands are then built by GetNestedName from that property
            /// name.
            /// </summary>
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }
            public OperandProperty Barcodes
            {
                get { return new OperandProperty(this.GetNestedName(BarcodesFieldName)); }
            }
            public OperandProperty Bin
            {
                get { return new OperandProperty(this.GetNestedName(BinFieldName)); }
            }
            public OperandProperty Categories
            {
                get { return new OperandProperty(this.GetNestedName(CategoriesFieldName)); }
            }
            public OperandProperty Code
            {
                get { return new OperandProperty(this.GetNestedName(CodeFieldName)); }
            }
            public OperandProperty Description
            {
                get { return new OperandProperty(this.GetNestedName(DescriptionFieldName)); }
            }
            public OperandProperty DescriptionWithStatus
            {
                get { return new OperandProperty(this.GetNestedName(DescriptionWithStatusFieldName)); }
            }
            public OperandProperty fhandlingFee
            {
                get { return new OperandProperty(this.GetNestedName(fhandlingFeeFieldName)); }
            }
            public OperandProperty fSupercededOn
            {
                get { return new OperandProperty(this.GetNestedName(fSupercededOnFieldName)); }
            }
            public OperandProperty HandlingFee
            {
                get { return new OperandProperty(this.GetNestedName(HandlingFeeFieldName)); }
            }
            public OperandProperty Hardware
            {
                get { return new OperandProperty(this.GetNestedName(HardwareFieldName)); }
            }
            public OperandProperty ID
            {
                get { return new OperandProperty(this.GetNestedName(IDFieldName)); }
            }
            public OperandProperty ImportantNotes
            {
                get { return new OperandProperty(this.GetNestedName(ImportantNotesFieldName)); }
            }
            public OperandProperty IsLocked
            {
                get { return new OperandProperty(this.GetNestedName(IsLockedFieldName)); }
            }
            public OperandProperty IsMobilePhone
            {
                get { return new OperandProperty(this.GetNestedName(IsMobilePhoneFieldName)); }
            }
            public OperandProperty IsMobilePhonePlanAvailable
            {
                get { return new OperandProperty(this.GetNestedName(IsMobilePhonePlanAvailableFieldName)); }
            }
            public OperandProperty IsMobilePrepaid
            {
                get { return new OperandProperty(this.GetNestedName(IsMobilePrepaidFieldName)); }
            }
            public OperandProperty IsNotPurchasable
            {
                get { return new OperandProperty(this.GetNestedName(IsNotPurchasableFieldName)); }
            }
            public OperandProperty IsStocktakeItem
            {
                get { return new OperandProperty(this.GetNestedName(IsStocktakeItemFieldName)); }
            }
            public OperandProperty IsStocktakeItemSerialised
            {
                get { return new OperandProperty(this.GetNestedName(IsStocktakeItemSerialisedFieldName)); }
            }
            public OperandProperty IsTaxable
            {
                get { return new OperandProperty(this.GetNestedName(IsTaxableFieldName)); }
            }
            public OperandProperty MajorEquipment
            {
                get { return new OperandProperty(this.GetNestedName(MajorEquipmentFieldName)); }
            }
            public OperandProperty Obsolete
            {
                get { return new OperandProperty(this.GetNestedName(ObsoleteFieldName)); }
            }
            /// <summary>
            /// Returns the User field class rooted at ObsoleteBy, so criteria can reach the user's
            /// properties.
            /// </summary>
            public User.FieldsClass ObsoleteBy
            {
                get { return new User.FieldsClass(this.GetNestedName(ObsoleteByFieldName)); }
            }
            public OperandProperty ObsoleteByName
            {
                get { return new OperandProperty(this.GetNestedName(ObsoleteByNameFieldName)); }
            }
            public OperandProperty ObsoleteComment
            {
                get { return new OperandProperty(this.GetNestedName(ObsoleteCommentFieldName)); }
            }
            public OperandProperty ObsoleteOn
            {
                get { return new OperandProperty(this.GetNestedName(ObsoleteOnFieldName)); }
            }
            public OperandProperty PhonePlans
            {
                get { return new OperandProperty(this.GetNestedName(PhonePlansFieldName)); }
            }
            public OperandProperty SaleFeeCategories
            {
                get { return new OperandProperty(this.GetNestedName(SaleFeeCategoriesFieldName)); }
            }
            public OperandProperty Stock
            {
                get { return new OperandProperty(this.GetNestedName(StockFieldName)); }
            }
            public OperandProperty StockItems
            {
                get { return new OperandProperty(this.GetNestedName(StockItemsFieldName)); }
            }
            /// <summary>
            /// Returns another Part FieldsClass rooted at SupercededBy, so nested paths such as the
            /// superseding part's Code can be built.
            /// </summary>
            public FieldsClass SupercededBy
            {
                get { return new FieldsClass(this.GetNestedName(SupercededByFieldName)); }
            }
            public OperandProperty SupercededByCode
            {
                get { return new OperandProperty(this.GetNestedName(SupercededByCodeFieldName)); }
            }
            public OperandProperty SupercededByDescription
            {
                get { return new OperandProperty(this.GetNestedName(SupercededByDescriptionFieldName)); }
            }
            public OperandProperty SupercededOn
            {
                get { return new OperandProperty(this.GetNestedName(SupercededOnFieldName)); }
            }
            /// <summary>
            /// Returns the Supplier field class rooted at Supplier for nested supplier criteria.
            /// </summary>
            public Supplier.FieldsClass Supplier
            {
                get { return new Supplier.FieldsClass(this.GetNestedName(SupplierFieldName)); }
            }
            public OperandProperty UnitCostPrice
            {
                get { return new OperandProperty(this.GetNestedName(UnitCostPriceFieldName)); }
            }
            public OperandProperty UnitMarkupPercentage
            {
                get { return new OperandProperty(this.GetNestedName(UnitMarkupPercentageFieldName)); }
            }
            public OperandProperty UnitRecommendedRetailPrice
            {
                get { return new OperandProperty(this.GetNestedName(UnitRecommendedRetailPriceFieldName)); }
            }
            public OperandProperty UnitSellPrice
            {
                get { return new OperandProperty(this.GetNestedName(UnitSellPriceFieldName)); }
            }
            public OperandProperty UnitType
            {
                get { return new OperandProperty(this.GetNestedName(UnitTypeFieldName)); }
            }
            public OperandProperty VendorID
            {
                get { return new OperandProperty(this.GetNestedName(VendorIDFieldName)); }
            }
        }

        #endregion
        /// <summary>
        /// Stores 1 plus the markup. That equals sell price divided by cost price when both are
        /// positive, and 1 otherwise: cost 100 and sell 150 give 1.5, and cost 0 gives 1. Called
        /// from both price setters outside loading; it is virtual, so a subclass can replace the
        /// rule.
        /// </summary>
        protected virtual void SetHandlingFee()
        {
            this.SetPropertyValue(nameof(HandlingFee), ref this.fhandlingFee, decimal.One + UnitMarkupPercentage);
        }

        /// <summary>
        /// Writes fSupercededOn with change notification; SupercededOn has no setter, so in this
        /// class this is the value's only writer.
        /// </summary>
        protected virtual void SetSupercededOn(DateTime? Value)
        {
            this.SetPropertyValue(Fields.SupercededOn.PropertyName, ref this.fSupercededOn, Value);
        }
    }
}
