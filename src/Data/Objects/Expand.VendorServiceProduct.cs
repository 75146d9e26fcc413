/*
 * Defines an XPO persistent product record, stored in tblVendorServiceProduct, holding a supplier
 * product's codes, descriptive data fields, effective date window, flags, and revenue and
 * commission figures. Property setters go through SetPropertyValue so the session tracks changes.
 * Several setters do more once IsReady() holds: the two revenue fields keep each other in step,
 * marking the product obsolete stamps ObsoleteOn, and changing ProductCode looks up a matching
 * Descriptor. Date validity can be checked in memory with IsSubmissionDateValid or turned into a
 * query condition with GetSubmissionDateCriteria. The nested FieldsClass, reached through the
 * lazily created static Fields, supplies typed criteria operands for building such queries.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Expand.Attributes.Data;
using Expand.Extensions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Expand.Data.Objects
    {
    /// <summary>
    /// Persistent maps the class to its table, and DefaultProperty names Title as the display
    /// property for component-model consumers, which matches what ToString returns.
    /// </summary>
    [ActiveFlagField("IsObsolete")]
    [Persistent("tblVendorServiceProduct")]
    [DefaultProperty("Title")]
    public class VendorServiceProduct : BaseObjectWithID, IVendorServiceProductInfo
        {
        private bool fAllowMultiplePerOrderLine;
        private decimal fAnnualRetailRevenue;
        /// <summary>
        /// A non-null value marks this product as standing in for another one, and IsAlias is
        /// derived from it.
        /// </summary>
        private VendorServiceProduct fBaseProduct;
        private string fCategory;
        private string fComment;
        private string fCommissionCode;
        private string fCommissionRateGroup;
        private string fData1;
        private string fData2;
        private string fData3;
        private string fData4;
        private string fData5;
        private VendorServiceProductDescriptor fDescriptor;
        private DateTime fEffectiveFrom;
        /// <summary>
        /// Null means the effective window has no end.
        /// </summary>
        private DateTime? fEffectiveTill;
        private string fGroup;
        private string fImportRef;
        private bool fIsAro;
        private bool fIsDevice;
        private bool fIsInstallation;
        private bool fIsMro;
        private bool fIsObsolete;
        private string fLookupCode;
        private decimal fMonthlyRetailRevenue;
        /// <summary>
        /// Set from the clock when IsObsolete is switched on after the object is ready. It is not
        /// cleared when IsObsolete goes back to false.
        /// </summary>
        private DateTime? fObsoleteOn;
        private string fProductCode;
        private string fProductType;
        private VendorServiceTypeEnum fServiceType;
        private Supplier fSupplier;
        private decimal fTotalBaseSaleCommission;
        private decimal fTotalBaseVendorCommission;
        private bool fIsCustom;
        private int fTerm;
        private string fTitle;
        /// <summary>
        /// Cache for the Fields accessor, created on first use.
        /// </summary>
        private static FieldsClass fFields;

        public VendorServiceProduct( UnitOfWork Session ) : base(Session)
            {
            }

        public override void AfterConstruction()
            {
            base.AfterConstruction();
            }

        /// <summary>
        /// Products of this kind do not accept attachments.
        /// </summary>
        public override AttachmentType GetAttachmentType()
            {
            return AttachmentType.NotSupported;
            }

        /// <summary>
        /// Returns Title, which is null when no title has been set.
        /// </summary>
        public override string ToString()
            {
            return Title;
            }

        /// <summary>
        /// Links Descriptor to the first VendorServiceProductDescriptor whose ProductCode matches
        /// this ProductCode under a LIKE comparison, so wildcard characters in the code act as
        /// patterns. Nothing happens when ProductCode is null, or when a Descriptor is already set
        /// and Override is false. With Override true an existing link is replaced. If no descriptor
        /// matches, FindObject returns null and the link is cleared.
        /// </summary>
        public void UpdateDescriptor( bool Override = false )
            {
            if (  ProductCode == null ) return;
            if ( Descriptor != null && !Override ) return;
            Descriptor = Session.FindObject< VendorServiceProductDescriptor >( VendorServiceProductDescriptor.Fields.ProductCode.Like( ProductCode ) );
            }

        protected override void  OnSaving()
            {
            base.OnSaving();
            }

        public bool AllowMultiplePerOrderLine
            {
            get => fAllowMultiplePerOrderLine;
            set => SetPropertyValue( nameof(AllowMultiplePerOrderLine), ref fAllowMultiplePerOrderLine, value );
            }

        /// <summary>
        /// The alias expression lets queries filter on IsAlias in the database, while the getter
        /// gives the same answer in memory from BaseProduct.
        /// </summary>
        [PersistentAlias( "Not IsNull(" + nameof(BaseProduct) + ")" )]
        public bool IsAlias => BaseProduct != null;

        public bool IsCustom
            {
            get => fIsCustom;
            set => SetPropertyValue( nameof(IsCustom), ref fIsCustom, value );
            }

        /// <summary>
        /// Both bounds are inclusive, and a null EffectiveTill leaves the window open. With
        /// EffectiveFrom at midnight of some day and no EffectiveTill, a submission at that exact
        /// instant or any later one is valid, while one a second earlier is not. The time of day
        /// takes part in the comparison.
        /// </summary>
        public bool IsSubmissionDateValid( DateTime submissionDate ) => EffectiveFrom <= submissionDate && ( !EffectiveTill.HasValue || EffectiveTill >= submissionDate );

        /// <summary>
        /// Builds a query condition matching products that share this product's CommissionCode and
        /// whose window covers submissionDate. Unlike IsSubmissionDateValid, it also accepts rows
        /// whose EffectiveFrom is null. The explicit parentheses are needed because the overloaded
        /// &amp; binds tighter than |, so without them the OR terms would attach to the wrong
        /// operands.
        /// </summary>
        public CriteriaOperator GetSubmissionDateCriteria( DateTime submissionDate ) => Fields.CommissionCode == CommissionCode.ToOperandValue()
                                                                                            & ( Fields.EffectiveTill.IsNull() | Fields.EffectiveTill >= submissionDate.ToOperandValue() ) 
                                                                                                & ( Fields.EffectiveFrom.IsNull() | Fields.EffectiveFrom <= submissionDate.ToOperandValue() );

        public VendorServiceProduct BaseProduct
            {
            get => fBaseProduct;
            set => SetPropertyValue( nameof(BaseProduct), ref fBaseProduct, value );
            }

        [Format( "c2" )]
        public decimal AnnualRetailRevenue
            {
            get => fAnnualRetailRevenue;
            set
                {
                SetPropertyValue( nameof(AnnualRetailRevenue), ref fAnnualRetailRevenue, value );
                // Keeps MonthlyRetailRevenue at one twelfth of this value once the object is
                // ready. Setting 1200 sets the monthly figure to 100; the monthly setter then
                // finds 100 × 12 equal to 1200 and stops, so the two setters do not keep calling
                // each other. While IsReady() is false, the two values are set independently.
                if ( ( IsReady() ) && ( MonthlyRetailRevenue != Convert.ToDecimal( AnnualRetailRevenue / 12 ) ) )
                    MonthlyRetailRevenue = Convert.ToDecimal( AnnualRetailRevenue / 12 );
                }
            }

        /// <summary>
        /// Wraps this product in a new VendorServiceProductInfo. When the vendor service has a
        /// non-empty ContractType, that value goes into Data5 of the returned object. vs must not
        /// be null, since its ContractType is read directly.
        /// </summary>
        public VendorServiceProductInfo ForVendorService( VendorService vs )
            {
            var result = new VendorServiceProductInfo( this );
            if ( !string.IsNullOrEmpty( vs.ContractType ) ) result.Data5 = vs.ContractType;
            return result;
            }

        [Size( 50 )]
        public string Category
            {
            get => fCategory;
            set => SetPropertyValue( nameof(Category), ref fCategory, value );
            }

        [Size( SizeAttribute.Unlimited )]
        public string Comment
            {
            get => fComment;
            set => SetPropertyValue( nameof(Comment), ref fComment, value );
            }

        /// <summary>
        /// Indexed; GetSubmissionDateCriteria matches rows on this value.
        /// </summary>
        [Indexed]
        [Size( 200 )]
        public string CommissionCode
            {
            get => fCommissionCode;
            set => SetPropertyValue( nameof(CommissionCode), ref fCommissionCode, value );
            }

        [Size( 50 )]
        public string CommissionRateGroup
            {
            get => fCommissionRateGroup;
            set => SetPropertyValue( nameof(CommissionRateGroup), ref fCommissionRateGroup, value );
            }

        [Size( 100 )]
        public string Data1
            {
            get => fData1;
            set
                {
                SetPropertyValue( nameof(Data1), ref fData1, value );
                // Description is computed from Group and Data1 to Data5, so each of those setters
                // raises a change notice for Description to make bound views refresh it.
                OnChanged( nameof(Description) );
                }
            }

        [Size( 100 )]
        public string Data2
            {
            get => fData2;
            set
                {
                SetPropertyValue( nameof(Data2), ref fData2, value );
                OnChanged( nameof(Description) );
                }
            }

        [Size( 100 )]
        public string Data3
            {
            get => fData3;
            set
                {
                SetPropertyValue( nameof(Data3), ref fData3, value );
                OnChanged( nameof(Description) );
                }
            }

        [Size( 100 )]
        public string Data4
            {
            get => fData4;
            set
                {
                SetPropertyValue( nameof(Data4), ref fData4, value );
                OnChanged( nameof(Description) );
                }
            }

        [Size( 100 )]
        public string Data5
            {
            get => fData5;
            set
                {
                SetPropertyValue( nameof(Data5), ref fData5, value );
                OnChanged( nameof(Description) );
                }
            }

        /// <summary>
        /// The alias expression lets queries read Description. It skips null parts and ends each
        /// present part with a space, so Group "A" with only Data2 "B" gives "A B ". The getter
        /// instead joins all six parts with single spaces and prints nulls as empty, giving "A  B
        /// " for the same values. In-memory and query results can therefore differ in spacing.
        /// </summary>
        [PersistentAlias( "Concat( Iif(isNull(Group),'',Concat(Group,' ')), " +
                          "Iif(IsNull(Data1),'',Concat(Data1, ' ')), " +
                          "iif(isnull(Data2), '', Concat(Data2,' ')), " +
                          "Iif(IsNull(Data3), '', Concat(Data3, ' ')), " +
                          "Iif(IsNull(Data4), '', Concat(Data4, ' ')), " +
                          "Iif(IsNull(Data5),'',Concat(Data5, ' ')))"
            )]
        public string Description
            {
            get => $"{Group} {Data1} {Data2} {Data3} {Data4} {Data5}";
            }

        /// <summary>
        /// The association is named after VendorServiceProductDescriptor, and XPO pairs it with the
        /// member on the other class that declares the same name. UpdateDescriptor sets it from
        /// ProductCode.
        /// </summary>
        [DevExpress.Xpo.Association( nameof(VendorServiceProductDescriptor) )]
        public VendorServiceProductDescriptor Descriptor
            {
            get => fDescriptor;
            set => SetPropertyValue( nameof(Descriptor), ref fDescriptor, value );
            }

        /// <summary>
        /// Stored through DateTimeZoneConverter and indexed, since both GetSubmissionDateCriteria
        /// and date checks compare against this bound.
        /// </summary>
        [Indexed]
        [ValueConverter( typeof(DateTimeZoneConverter) )]
        public DateTime EffectiveFrom
            {
            get => fEffectiveFrom;
            set => SetPropertyValue( nameof(EffectiveFrom), ref fEffectiveFrom, value );
            }

        [Indexed]
        [ValueConverter( typeof(DateTimeZoneConverter) )]
        public DateTime? EffectiveTill
            {
            get => fEffectiveTill;
            set => SetPropertyValue( nameof(EffectiveTill), ref fEffectiveTill, value );
            }

        [Size( 100 )]
        public string Group
            {
            get => fGroup;
            set
                {
                SetPropertyValue( nameof(Group), ref fGroup, value );
                OnChanged( nameof(Description) );
                }
            }

        [Size( 50 )]
        public string ImportRef
            {
            get => fImportRef;
            set => SetPropertyValue( nameof(ImportRef), ref fImportRef, value );
            }

        public bool IsAro
            {
            get => fIsAro;
            set => SetPropertyValue( nameof(IsAro), ref fIsAro, value );
            }

        public bool IsDevice
            {
            get => fIsDevice;
            set => SetPropertyValue( nameof(IsDevice), ref fIsDevice, value );
            }

        public bool IsInstallation
            {
            get => fIsInstallation;
            set => SetPropertyValue( nameof(IsInstallation), ref fIsInstallation, value );
            }

        public bool IsMro
            {
            get => fIsMro;
            set => SetPropertyValue( nameof(IsMro), ref fIsMro, value );
            }

        public bool IsObsolete
            {
            get => fIsObsolete;
            set
                {
                SetPropertyValue( nameof(IsObsolete), ref fIsObsolete, value );
                // Switching the flag on after the object is ready stamps ObsoleteOn with local
                // time. Setting it to true again restamps it, and switching it off leaves the old
                // stamp in place.
                if ( ( IsReady() ) && ( IsObsolete ) ) ObsoleteOn = DateTime.Now;
                }
            }

        [Indexed]
        [Size( 200 )]
        public string LookupCode
            {
            get => fLookupCode;
            set => SetPropertyValue( nameof(LookupCode), ref fLookupCode, value );
            }

        [Format( "c2" )]
        public decimal MonthlyRetailRevenue
            {
            get => fMonthlyRetailRevenue;
            set
                {
                SetPropertyValue( nameof(MonthlyRetailRevenue), ref fMonthlyRetailRevenue, value );
                // Mirror of the AnnualRetailRevenue rule: a monthly value of 250 sets the annual
                // figure to 3000, and the equality check on the way back ends the exchange.
                if ( ( IsReady() ) && ( AnnualRetailRevenue != Convert.ToDecimal( MonthlyRetailRevenue * 12 ) ) )
                    AnnualRetailRevenue = Convert.ToDecimal( MonthlyRetailRevenue * 12 );
                }
            }

        public DateTime? ObsoleteOn
            {
            get => fObsoleteOn;
            set => SetPropertyValue( nameof(ObsoleteOn), ref fObsoleteOn, value );
            }

        [Indexed]
        [Size( 200 )]
        public string ProductCode
            {
            get => fProductCode;
            set
                {
                // The old code is captured before the assignment so the descriptor lookup runs
                // only on a real change. Null and empty count as equal, so going from null to an
                // empty code does not trigger it. UpdateDescriptor is called without Override, so
                // an existing Descriptor is kept even when the code changes.
                var _productCode = ProductCode;
                SetPropertyValue( nameof(ProductCode), ref fProductCode, value );
                if ( IsReady() ) if ( ( _productCode ?? "" ) != ( ProductCode ?? "" ) ) UpdateDescriptor( false );
                }
            }

        [Size( 50 )]
        public string ProductType
            {
            get=> fProductType;
            set => SetPropertyValue( nameof(ProductType), ref fProductType, value );
            }

        public VendorServiceTypeEnum ServiceType
            {
            get => fServiceType;
            set => SetPropertyValue( nameof(ServiceType), ref fServiceType, value );
            }

        /// <summary>
        /// The association with Supplier is paired by the name tblSupplierVendorServiceProducts.
        /// </summary>
        [DevExpress.Xpo.Association( "tblSupplierVendorServiceProducts" )]
        public Supplier Supplier
            {
            get => fSupplier;
            set => SetPropertyValue( nameof(Supplier), ref fSupplier, value );
            }

        public int Term
            {
            get => fTerm;
            set => SetPropertyValue( nameof(Term), ref fTerm, value );
            }

        [Size( 100 )]
        public string Title
            {
            get => fTitle;
            set => SetPropertyValue( nameof(Title), ref fTitle, value );
            }

        [Format( "c2" )]
        [SecureField( "SaleCommissionAccessView", 0d, true )]
        public decimal TotalBaseSaleCommission
            {
            get => fTotalBaseSaleCommission;
            set => SetPropertyValue( nameof(TotalBaseSaleCommission), ref fTotalBaseSaleCommission, value );
            }

        [Format( "c2" )]
        [SecureField( "SupplierCommissionPaymentAccessView", 0d, true )]
        public decimal TotalBaseVendorCommission
            {
            get => fTotalBaseVendorCommission;
            set => SetPropertyValue( nameof(TotalBaseVendorCommission), ref fTotalBaseVendorCommission, value );
            }

        /// <summary>
        /// Creates one FieldsClass on first use and reuses it. The new modifier hides the base
        /// class's Fields, so criteria built from VendorServiceProduct.Fields can reach the
        /// properties declared here.
        /// </summary>
        public new static FieldsClass Fields => fFields ?? ( fFields = new FieldsClass() );

        /// <summary>
        /// Each property returns a fresh operand built from GetNestedName. The reference members
        /// BaseProduct, Descriptor and Supplier instead return field sets of the referenced type,
        /// so a criterion can reach through them, as in Fields.BaseProduct.CommissionCode.
        /// </summary>
        public new class FieldsClass : BaseObjectWithID.FieldsClass
            {
            /// <summary>
            /// String constants give the stored property names for places such as attributes and
            /// raw criteria strings, where operand objects cannot be used.
            /// </summary>
            public const string AllowMultiplePerOrderLineFieldName                 = "AllowMultiplePerOrderLine";
            public const string AnnualRetailRevenueFieldName                       = "AnnualRetailRevenue";
            public const string BaseProductFieldName                               = "BaseProduct";
            public const string CategoryFieldName                                  = "Category";
            public const string CommentFieldName                                   = "Comment";
            public const string CommissionCodeFieldName                            = "CommissionCode";
            public const string CommissionRateGroupFieldName                       = "CommissionRateGroup";
            public const string CommissionsFieldName                               = "Commissions";
            public const string CommissionsCountFieldName                          = "CommissionsCount";
            public const string Data1FieldName                                     = "Data1";
            public const string Data2FieldName                                     = "Data2";
            public const string Data3FieldName                                     = "Data3";
            public const string Data4FieldName                                     = "Data4";
            public const string Data5FieldName                                     = "Data5";
            public const string DescriptionFieldName                               = "Description";
            public const string DescriptorFieldName                                = "Descriptor";
            public const string EffectiveFromFieldName                             = "EffectiveFrom";
            public const string EffectiveTillFieldName                             = "EffectiveTill";
            public const string GroupFieldName                                     = "Group";
            public const string ImportRefFieldName                                 = "ImportRef";
            public const string IsAroFieldName                                     = "IsAro";
            public const string IsCustomFieldName                                  = "IsCustom";
            public const string IsDeviceFieldName                                  = "IsDevice";
            public const string IsInstallationFieldName                            = "IsInstallation";
            public const string IsMroFieldName                                     = "IsMro";
            public const string IsObsoleteFieldName                                = "IsObsolete";
            public const string LookupCodeFieldName                                = "LookupCode";
            public const string MonthlyRetailRevenueFieldName                      = "MonthlyRetailRevenue";
            public const string ObsoleteOnFieldName                                = "ObsoleteOn";
            public const string ProductCodeFieldName                               = "ProductCode";
            public const string ProductTypeFieldName                               = "ProductType";
            public const string ServiceTypeFieldName                               = "ServiceType";
            public const string SupplierFieldName                                  = "Supplier";
            public const string TermFieldName                                      = "Term";
            public const string TitleFieldName                                     = "Title";
            public const string TotalBaseSaleCommissionFieldName                   = "TotalBaseSaleCommission";
            public const string TotalBaseVendorCommissionFieldName                 = "TotalBaseVendorCommission";

            /// <summary>
            /// Used for the root field set held by Fields.
            /// </summary>
            public FieldsClass()
                {
                }

            /// <summary>
            /// Used by BaseProduct below to build a field set for that nested reference.
            /// </summary>
            public FieldsClass( string propertyName ) : base(propertyName)
                {
                }

            public OperandProperty AllowMultiplePerOrderLine => new OperandProperty( GetNestedName( AllowMultiplePerOrderLineFieldName ) );

            public OperandProperty AnnualRetailRevenue => new OperandProperty( GetNestedName( AnnualRetailRevenueFieldName ) );

            public FieldsClass BaseProduct => new FieldsClass( GetNestedName( BaseProductFieldName ) );

            public OperandProperty Category => new OperandProperty( GetNestedName( CategoryFieldName ) );

            public OperandProperty Comment => new OperandProperty( GetNestedName( CommentFieldName ) );

            public OperandProperty CommissionCode => new OperandProperty( GetNestedName( CommissionCodeFieldName ) );

            public OperandProperty CommissionRateGroup => new OperandProperty( GetNestedName( CommissionRateGroupFieldName ) );

            public OperandProperty Commissions => new OperandProperty( GetNestedName( CommissionsFieldName ) );

            public OperandProperty CommissionsCount => new OperandProperty( GetNestedName( CommissionsCountFieldName ) );

            public OperandProperty Data1 => new OperandProperty( GetNestedName( Data1FieldName ) );

            public OperandProperty Data2 => new OperandProperty( GetNestedName( Data2FieldName ) );

            public OperandProperty Data3 => new OperandProperty( GetNestedName( Data3FieldName ) );

            public OperandProperty Data4 => new OperandProperty( GetNestedName( Data4FieldName ) );

            public OperandProperty Data5 => new OperandProperty( GetNestedName( Data5FieldName ) );

            public OperandProperty Description => new OperandProperty( GetNestedName( DescriptionFieldName ) );

            public VendorServiceProductDescriptor.FieldsClass Descriptor => new VendorServiceProductDescriptor.FieldsClass( GetNestedName( DescriptorFieldName ) );

            public OperandProperty EffectiveFrom => new OperandProperty( GetNestedName( EffectiveFromFieldName ) );

            public OperandProperty EffectiveTill => new OperandProperty( GetNestedName( EffectiveTillFieldName ) );

            public OperandProperty Group => new OperandProperty( GetNestedName( GroupFieldName ) );

            public OperandProperty ImportRef => new OperandProperty( GetNestedName( ImportRefFieldName ) );

            public OperandProperty IsAro => new OperandProperty( GetNestedName( IsAroFieldName ) );

            public OperandProperty IsCustom => new OperandProperty( GetNestedName( IsCustomFieldName ) );

            public OperandProperty IsDevice => new OperandProperty( GetNestedName( IsDeviceFieldName ) );

            public OperandProperty IsInstallation => new OperandProperty( GetNestedName( IsInstallationFieldName ) );

            public OperandProperty IsMro => new OperandProperty( GetNestedName( IsMroFieldName ) );

            public OperandProperty IsObsolete => new OperandProperty( GetNestedName( IsObsoleteFieldName ) );

            public OperandProperty LookupCode => new OperandProperty( GetNestedName( LookupCodeFieldName ) );

            public OperandProperty MonthlyRetailRevenue => new OperandProperty( GetNestedName( MonthlyRetailRevenueFieldName ) );

            public OperandProperty ObsoleteOn => new OperandProperty( GetNestedName( ObsoleteOnFieldName ) );

            public OperandProperty ProductCode => new OperandProperty( GetNestedName( ProductCodeFieldName ) );

            public OperandProperty ProductType => new OperandProperty( GetNestedName( ProductTypeFieldName ) );

            public OperandProperty ServiceType => new OperandProperty( GetNestedName( ServiceTypeFieldName ) );

            public Supplier.FieldsClass Supplier => new Supplier.FieldsClass( GetNestedName( SupplierFieldName ) );

            public OperandProperty Term => new OperandProperty( GetNestedName( TermFieldName ) );

            public OperandProperty Title => new OperandProperty( GetNestedName( TitleFieldName ) );

            public OperandProperty TotalBaseSaleCommission => new OperandProperty( GetNestedName( TotalBaseSaleCommissionFieldName ) );

            public OperandProperty TotalBaseVendorCommission => new OperandProperty( GetNestedName( TotalBaseVendorCommissionFieldName ) );

            }

        /// <summary>
        /// Not stored. The getter returns null and assigned values are discarded, so this product
        /// reports no sale category.
        /// </summary>
        [NonPersistent]
        public int? SaleCategoryId
            {
            get => null;
            set {;}
            }

        }
    }
