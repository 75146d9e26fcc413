using DevExpress.Xpo;
using Expand.Attributes.Data;
using System;
using System.Drawing;
using System.Linq;

namespace Expand.Data.Objects
{
    /// <summary>
    /// A lookup list of supplier account types. The IsDefault flag marks the entry offered by
    /// default, and Inactive hides an entry from active lists without deleting it. Nothing here
    /// stops more than one type from being marked as the default.
    /// </summary>
    [PersistentAttribute("tblSupplierAccountType")]
    [DefaultField(nameof(IsDefault))]
    [ActiveFlagField(nameof(Inactive))]
    public class SupplierAccountType : BaseObject
    {
        public SupplierAccountType(UnitOfWork Session) :base(Session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        int fID;
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue(nameof(ID), ref fID, value); }
        }
        string _title;
        [Size(50), LookupDisplay, LookupColumn(nameof(Title), SortMode = DevExpress.Data.ColumnSortOrder.Ascending, Width = 350, Order = 1)]
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(nameof(Title), ref _title, value); }
        }
        bool _isDefault;
        public bool IsDefault
        {
            get { return _isDefault; }
            set { SetPropertyValue(nameof(IsDefault), ref _isDefault, value); }
        }

        bool _inactive;
        public bool Inactive
        {
            get { return _inactive; }
            set { SetPropertyValue(nameof(Inactive), ref _inactive, value); }
        }

        /// <summary>
        /// The Fields instance is created lazily without locking, so two threads may each build
        /// one; that is harmless because FieldsClass carries no state beyond its nested path.
        /// </summary>
        public static new FieldsClass Fields
        {
            get
            {
                if ((object)_Fields == null)
                {
                    _Fields = new FieldsClass();
                }
                return ((FieldsClass)(_Fields));
            }
        }
        public new class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass() { }
            /// <summary>
            /// The path constructor lets another class's FieldsClass refer to these fields through
            /// a reference property, building nested criteria names.
            /// </summary>
            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }
            public DevExpress.Data.Filtering.OperandProperty ID => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(ID)));
            public DevExpress.Data.Filtering.OperandProperty Title => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Title)));
            public DevExpress.Data.Filtering.OperandProperty IsDefault => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(IsDefault)));
            public DevExpress.Data.Filtering.OperandProperty Inactive => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Inactive)));
        }
        private static FieldsClass _Fields;
    }

    /// <summary>
    /// A named set of commission rates for one supplier, valid from EffectiveFrom. A null
    /// EffectiveTill leaves the band open-ended. Nothing here stops bands for the same supplier
    /// from overlapping or EffectiveTill from coming before EffectiveFrom.
    /// </summary>
    [PersistentAttribute("tblSupplierBand")]
    public class SupplierBand : BaseObject
    {
        private static FieldsClass fFields;

        private DateTime fEffectiveFrom;

        private DateTime? fEffectiveTill;

        private int fID;

        private Supplier fSupplier;

        private string fTitle; public SupplierBand(UnitOfWork session) : 
                base(session)
        {
        }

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

        public DateTime EffectiveFrom
        {
            get
            {
                return this.fEffectiveFrom;
            }
            set
            {
                SetPropertyValue<DateTime>("EffectiveFrom", ref this.fEffectiveFrom, value);
            }
        }

        public DateTime? EffectiveTill
        {
            get
            {
                return this.fEffectiveTill;
            }
            set
            {
                SetPropertyValue<DateTime?>("EffectiveTill", ref this.fEffectiveTill, value);
            }
        }

        /// <summary>
        /// This is the other end of the "SupplierBandRates" association on
        /// SupplierBandRate.SupplierBand. Setting that reference adds the rate to this collection,
        /// so the two association names must stay identical.
        /// </summary>
        [Association("SupplierBandRates")]
        public XPCollection<SupplierBandRate> Rates
        {
            get
            {
                return GetCollection<SupplierBandRate>("Rates");
            }
        }

        /// <summary>
        /// The association name must match the collection on Supplier that lists its bands, or XPO
        /// cannot pair the two ends.
        /// </summary>
        [Association("SupplierBands")]
        public Supplier Supplier
        {
            get
            {
                return this.fSupplier;
            }
            set
            {
                SetPropertyValue<Supplier>("Supplier", ref this.fSupplier, value);
            }
        }

        [Size(50)]
        public string Title
        {
            get
            {
                return this.fTitle;
            }
            set
            {
                SetPropertyValue<string>("Title", ref this.fTitle, value);
            }
        }


        public new static FieldsClass Fields
        {
            get
            {
                if ((fFields == null))
                {
                    fFields = new FieldsClass();
                }

                return fFields;
            }
        }

        public new class FieldsClass : BaseObject.FieldsClass
        {
            public const string IDFieldName = "ID";

            public const string EffectiveFromFieldName = "EffectiveFrom";

            public const string EffectiveTillFieldName = "EffectiveTill";

            public const string RatesFieldName = "Rates";

            public const string SupplierFieldName = "Supplier";

            public const string TitleFieldName = "Title";

            public FieldsClass()
            {
            }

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

            public DevExpress.Data.Filtering.OperandProperty EffectiveFrom
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(EffectiveFromFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty EffectiveTill
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(EffectiveTillFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Rates
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(RatesFieldName));
                }
            }

            public Supplier.FieldsClass Supplier
            {
                get
                {
                    return new Supplier.FieldsClass(this.GetNestedName(SupplierFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Title
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(TitleFieldName));
                }
            }
        }
    }

    /// <summary>
    /// One rate line inside a supplier band. The Data1 to Data5 and Group strings are free-form
    /// columns with no rules applied here.
    /// </summary>
    [PersistentAttribute("tblSupplierBandRate")]
    public class SupplierBandRate : BaseObject, IVendorServiceProductInfo
    {

        private static FieldsClass fFields;
        
        private string fCommissionRateGroup;
        
        private string fData1;
        
        private string fData2;
        
        private string fData3;
        
        private string fData4;
        
        private string fData5;
        
        private string fGroup;
        
        private int fID;
        
        private decimal fMultiplier;
        
        private SupplierBand fSupplierBand;
        
        private string fTitle;
        private string fComment;
        private int? fSaleCategoryId;

        public SupplierBandRate(DevExpress.Xpo.UnitOfWork session) : 
                base(session)
        {
        }

        /// <summary>
        /// Every new rate starts with a multiplier of 1, so a rate saved without setting it has no
        /// scaling effect instead of zeroing the value. Rows loaded from the database keep their
        /// stored value, because AfterConstruction runs only for new objects.
        /// </summary>
        public override void AfterConstruction() {
            base.AfterConstruction();
            Multiplier = 1m;
        }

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

        [Size(100)]
        public string Title
        {
            get
            {
                return this.fTitle;
            }
            set
            {
                SetPropertyValue<string>("Title", ref this.fTitle, value);
            }
        }

        [Size(255)]
        public string Comment
        {
            get
            {
                return this.fComment;
            }
            set
            {
                SetPropertyValue<string>("Comment", ref this.fComment, value);
            }
        }

        [Size(50)]
        public string CommissionRateGroup
        {
            get
            {
                return this.fCommissionRateGroup;
            }
            set
            {
                SetPropertyValue<string>("CommissionRateGroup", ref this.fCommissionRateGroup, value);
            }
        }

        [Size(100)]
        public string Data1
        {
            get
            {
                return this.fData1;
            }
            set
            {
                SetPropertyValue<string>("Data1", ref this.fData1, value);
            }
        }

        [Size(100)]
        public string Data2
        {
            get
            {
                return this.fData2;
            }
            set
            {
                SetPropertyValue<string>("Data2", ref this.fData2, value);
            }
        }

        [Size(100)]
        public string Data3
        {
            get
            {
                return this.fData3;
            }
            set
            {
                SetPropertyValue<string>("Data3", ref this.fData3, value);
            }
        }

        [Size(100)]
        public string Data4
        {
            get
            {
                return this.fData4;
            }
            set
            {
                SetPropertyValue<string>("Data4", ref this.fData4, value);
            }
        }

        [Size(100)]
        public string Data5
        {
            get
            {
                return this.fData5;
            }
            set
            {
                SetPropertyValue<string>("Data5", ref this.fData5, value);
            }
        }

        [Size(100)]
        public string Group
        {
            get
            {
                return this.fGroup;
            }
            set
            {
                SetPropertyValue<string>("Group", ref this.fGroup, value);
            }
        }

        public decimal Multiplier
        {
            get
            {
                return this.fMultiplier;
            }
            set
            {
                SetPropertyValue<decimal>("Multiplier", ref this.fMultiplier, value);
            }
        }

        [Association("SupplierBandRates")]
        public SupplierBand SupplierBand
        {
            get
            {
                return this.fSupplierBand;
            }
            set
            {
                SetPropertyValue<SupplierBand>("SupplierBand", ref this.fSupplierBand, value);
            }
        }

        public new static FieldsClass Fields
        {
            get
            {
                if ((fFields == null))
                {
                    fFields = new FieldsClass();
                }

                return fFields;
            }
        }

        public new class FieldsClass : BaseObject.FieldsClass
        {
            public const string IDFieldName = "ID";

            public const string TitleFieldName = "Title";

            public const string CommentFieldName = "Comment";

            public const string CommissionRateGroupFieldName = "CommissionRateGroup";

            public const string Data1FieldName = "Data1";

            public const string Data2FieldName = "Data2";

            public const string Data3FieldName = "Data3";

            public const string Data4FieldName = "Data4";

            public const string Data5FieldName = "Data5";

            public const string GroupFieldName = "Group";

            public const string MultiplierFieldName = "Multiplier";

            public const string SupplierBandFieldName = "SupplierBand";

            public const string SaleCategoryIdFieldName = "SaleCategoryId";

            public FieldsClass()
            {
            }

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

            public DevExpress.Data.Filtering.OperandProperty Title
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(TitleFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Comment
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(CommentFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty CommissionRateGroup
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(CommissionRateGroupFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Data1
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(Data1FieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Data2
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(Data2FieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Data3
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(Data3FieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Data4
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(Data4FieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Data5
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(Data5FieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Group
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(GroupFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty Multiplier
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(MultiplierFieldName));
                }
            }

            public SupplierBand.FieldsClass SupplierBand
            {
                get
                {
                    return new SupplierBand.FieldsClass(this.GetNestedName(SupplierBandFieldName));
                }
            }

            public DevExpress.Data.Filtering.OperandProperty SaleCategoryId
            {
                get
                {
                    return new DevExpress.Data.Filtering.OperandProperty(this.GetNestedName(SaleCategoryIdFieldName));
                }
            }
        }

        /// <summary>
        /// SaleCategoryId is a plain nullable id, not an association, so nothing here checks that
        /// it refers to an existing category. Null means no category.
        /// </summary>
        public int? SaleCategoryId
        {
            get
            {
                return fSaleCategoryId;
            }
            set
            {
                SetPropertyValue(nameof(SaleCategoryId), ref fSaleCategoryId, value);
            }
        }
    }

    /// <summary>
    /// A lookup list of supplier categories. Inactive entries stay stored but are marked as not in
    /// use.
    /// </summary>
    [PersistentAttribute("tblSupplierCategory")]
    [ActiveFlagField(nameof(Inactive))]
    public class SupplierCategory : BaseObject
    {
        public SupplierCategory(UnitOfWork Session) :base(Session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        int fID;
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue(nameof(ID), ref fID, value); }
        }
        string _title;
        [Size(50), LookupDisplay, LookupColumn(nameof(Title), Order = 1, SortMode = DevExpress.Data.ColumnSortOrder.Ascending, Width = 350)]
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(nameof(Title), ref _title, value); }
        }

        bool _inactive;
        public bool Inactive
        {
            get { return _inactive; }
            set { SetPropertyValue(nameof(Inactive), ref _inactive, value); }
        }

        public static new FieldsClass Fields
        {
            get
            {
                if ((object)_Fields == null)
                {
                    _Fields = new FieldsClass();
                }
                return ((FieldsClass)(_Fields));
            }
        }
        public new class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass() { }
            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }
            public DevExpress.Data.Filtering.OperandProperty ID => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(ID)));
            public DevExpress.Data.Filtering.OperandProperty Title => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Title)));
            public DevExpress.Data.Filtering.OperandProperty Inactive => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(nameof(Inactive)));
        }
        private static FieldsClass _Fields;
    }

    /// <summary>
    /// A commission claim made to a supplier, holding a status, an optional submission date and its
    /// items. A null DateSubmitted means no submission date has been recorded, whatever the status
    /// says.
    /// </summary>
    [PersistentAttribute("tblSupplierCommissionClaim")]
    [AttachmentSupported(AttachmentType.SupplierCommissionClaim)]
    public class SupplierCommissionClaim : BaseObjectWithID
    {

        public SupplierCommissionClaim(UnitOfWork Session) :
                base(Session)
        {
        }

        private SupplierCommissionClaimStatusEnum fStatus;

        DateTime? fDateSubmitted;
        public DateTime? DateSubmitted
        {
            get { return fDateSubmitted; }
            set { SetPropertyValue(nameof(DateSubmitted), ref fDateSubmitted, value); }
        }
        [Size(250)]
        public string ReferenceNumber
        {
            get { return fReferenceNumber; }
            set { SetPropertyValue(nameof(ReferenceNumber), ref fReferenceNumber, value); }
        }

        string fReferenceNumber;

        public SupplierCommissionClaimStatusEnum Status
        {
            get { return fStatus; }
            set { SetPropertyValue(nameof(Status), ref fStatus, value); }
        }

        /// <summary>
        /// Backreference child items of this 'SupplierCommissionClaim' ('tblSupplierCommissionClaimItem')
        /// </summary>
        [Association("SupplierCommissionClaim-Items")]
        public XPCollection<SupplierCommissionClaimItem> Items => GetCollection<SupplierCommissionClaimItem>("Items");
    }

    [PersistentAttribute("tblSupplierCommissionClaimItem")]
    public class SupplierCommissionClaimItem : BaseObjectWithID
    {
        #region ' Constructors '

        public SupplierCommissionClaimItem(UnitOfWork Session) :
                base(Session)
        {
        }
        #endregion

        /// <summary>
        /// The association name "SupplierCommissionClaim-Items" must match the Items collection on
        /// the claim; setting Claim here adds the item to that claim's Items.
        /// </summary>
        private SupplierCommissionClaim fClaim;

        /// <summary>
        /// Parent 'SupplierCommissionClaim' Objects ('tblSupplierCommissionClaim')
        /// </summary>
        [Association("SupplierCommissionClaim-Items")]
        public SupplierCommissionClaim Claim
        {
            get { return fClaim; }
            set { SetPropertyValue("Claim", ref fClaim, value); }
        }
    }

    /// <summary>
    /// A supplier's commission invoice as received, holding the tax-inclusive total and the
    /// payments made against it. The tax-exclusive amount, the tax and the unpaid difference are
    /// all derived, so none of them is stored.
    /// </summary>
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
        /// ImportInProgress and ImportSucceeded are separate flags, so an invoice can have both
        /// false; nothing in this class keeps them consistent with each other.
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
        /// This must match the AttachmentSupported attribute on the class so attachments from
        /// either route are filed under the same type.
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
                return GetCollection<SupplierCommissionPayment>("Payments");
            }
        }

        [Format("c2")]
        public decimal TotalAmountIncGST  
        {
            get
            {
                return this.fTotalAmountIncGST;
            }
            // TotalAmountGST and TotalAmountExGST have no setters, so they are announced as
            // changed here; otherwise bound views showing them would keep the old values after the
            // inclusive total is edited.
            set
            {
                SetPropertyValue<decimal>("TotalAmountIncGST", ref this.fTotalAmountIncGST, value);
                // The inclusive total is the only stored amount on the invoice; tax and the
                // exclusive amount are always worked out from it and TaxRate.
                OnChanged("TotalAmountGST");
                OnChanged("TotalAmountExGST");
            }
        }

        /// <summary>
        /// Tax is found by subtraction rather than by multiplying, so TotalAmountExGST plus
        /// TotalAmountGST always equals TotalAmountIncGST to the cent; with 110.00 inclusive and
        /// 100.00 exclusive the tax is 10.00.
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
        /// An invoice with no payments sums to zero in memory, so the difference then equals the
        /// whole tax-exclusive amount.
        /// </summary>
        [PersistentAlias("Payments[].Sum(AmountExGST)"), Format("c2")]
        public decimal TotalPaymentsAmountExGST => Payments.Sum(p => p.AmountExGST);

        [PersistentAlias("Payments[].Sum(AmountIncGST)"), Format("c2")]
        public decimal TotalPaymentsAmountIncGST => Payments.Sum(p => p.AmountIncGST);

        [PersistentAlias("Payments[].Sum(AmountGST)"), Format("c2")]
        public decimal TotalPaymentsAmountGST => Payments.Sum(p => p.AmountGST);

        /// <summary>
        /// A positive difference means the supplier's invoice, excluding tax, is more than the
        /// payments recorded against it; a negative one means more was paid. With an invoice of
        /// 100.00 exclusive and payments of 60.00 and 30.00, the difference is 10.00.
        /// </summary>
        [PersistentAlias("TotalAmountExGST - TotalPaymentsAmountExGST"), Format("c2")]
        public decimal TotalAmountDifferenceExGST => TotalAmountExGST - TotalPaymentsAmountExGST;

        public new static FieldsClass Fields
        {
            get
            {
                if ((fFields == null))
                {
                    fFields = new FieldsClass();
                }

                return fFields;
            }
        }

        /// <summary>
        /// The FieldsClass constants must match the property names exactly, because criteria built
        /// from them are resolved by name; renaming a property without its constant breaks queries
        /// without a compile error.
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
