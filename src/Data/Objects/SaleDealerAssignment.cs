/*
 * Links a dealer and a salesperson (User) to a Sale, with role flags, an assignment percentage,
 * commissions and dealer payments, stored in tblSaleDealerAssignment. Changing AssignmentPercent
 * or Sale, or adding or removing a specific vendor service, calls
 * Sale.UpdateDealerAssignmentPercent so the parent sale can recompute. The IsPrimary setter keeps
 * at most one primary assignment per sale and points Sale.PrimaryDealerAssignment at it. Each
 * Total property sums commission amounts in memory, and its PersistentAlias gives the same sum as
 * a criteria expression. The backing fields live in a second partial declaration of the class.
 */
namespace Expand.Data.Objects
{
    using System;
    using System.Linq;
    using Expand.Core;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;
    using Expand.Attributes.Data;
    

    [Persistent(@"tblSaleDealerAssignment")]
    public partial class SaleDealerAssignment : BaseObject
    { // Xpo Object: tblSaleDealerAssignment
        /// <summary>
        /// Subscribing here means every instance, whether new or loaded, reports changes to its
        /// vendor-service list for as long as it lives.
        /// </summary>
        public SaleDealerAssignment(UnitOfWork session) : base(session) { this.SpecificVendorServices.CollectionChanged += SpecificVendorServicesChanged; }

        private void SpecificVendorServicesChanged(object sender, XPCollectionChangedEventArgs e)
        {
            // Only the After events count, so the sale recomputes once per add or remove and sees
            // the collection already updated. Nothing happens while the assignment has no sale.
            if ((e.CollectionChangedType == XPCollectionChangedType.AfterAdd || e.CollectionChangedType == XPCollectionChangedType.AfterRemove) && this.Sale != null)
            {
                this.Sale.UpdateDealerAssignmentPercent();
            }
        }

        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue(nameof(ID), ref fID, value); }
        }

        public bool IsPrimary
        {
            get { return fIsPrimary; }
            set
            {
                // The new value is stored first, so the loop below sees this object as primary
                // when it clears the others.
                SetPropertyValue(nameof(IsPrimary), ref fIsPrimary, value);
                // Only setting true on a ready assignment that has a sale changes anything else.
                // Setting false never touches Sale.PrimaryDealerAssignment.
                if(IsReady() && IsPrimary && Sale != null)
                {
                    // The comparison avoids re-assigning the sale's primary when it already points
                    // here.
                    if(Sale.PrimaryDealerAssignment != this)
                    {
                        Sale.PrimaryDealerAssignment = this;
                    }
                    // Example: A is primary and B.IsPrimary is set to true. The sale's primary
                    // becomes B, and A.IsPrimary is set to false. That nested call passes false,
                    // so it stops at the guard above and the loop does not recurse.
                    foreach (var o in Sale.DealerAssignments)
                    {
                        if(o != this && o.IsPrimary)
                        {
                            o.IsPrimary = false;
                        }
                    }
                }
            }
        }

        public bool IsReferral
        {
            get { return fIsReferral; }
            set {SetPropertyValue(nameof(IsReferral), ref fIsReferral, value); }
        }

        public bool IsAuthorised
        {
            get { return fIsAuthorised; }
            set
            {
                SetPropertyValue(nameof(IsAuthorised), ref fIsAuthorised, value);
            }
        }

        public bool IsServiceDelivery
        {
            get { return fIsServiceDelivery; }
            set
            {
                SetPropertyValue(nameof(IsServiceDelivery), ref fIsServiceDelivery, value);
            }
        }

        public bool IsServiceDeliveryContractor
        {
            get { return fIsServiceDeliveryContractor; }
            set
            {
                SetPropertyValue(nameof(IsServiceDeliveryContractor), ref fIsServiceDeliveryContractor, value);
            }
        }

        public bool IsPrivate
        {
            get { return fIsPrivate; }
            set
            {
                SetPropertyValue(nameof(IsPrivate), ref fIsPrivate, value);
            }
        }

        /// <summary>
        /// Capped at 100 characters and indexed for lookups by assignment type.
        /// </summary>
        [Size(100)]
        [Indexed]
        public string UserAssignmentType
        {
            get { return userAssignmentType; }
            set
            {
                SetPropertyValue(nameof(UserAssignmentType), ref userAssignmentType, value);
            }
        }
        public bool DisableView
        {
            get { return fDisableView; }
            set { SetPropertyValue(nameof(DisableView), ref fDisableView, value); }
        }
        public bool EnableEdit
        {
            get { return fEnableEdit; }
            set { SetPropertyValue(nameof(EnableEdit), ref fEnableEdit, value); }
        }
        
        /// <summary>
        /// The p0 format string renders a fraction such as 0.25 as 25 percent with no decimals, so
        /// values are expected as fractions of 1.
        /// </summary>
        [Format("p0")]
        public decimal AssignmentPercent
        {
            get { return fAssignmentPercent; }
            set
            {
                SetPropertyValue(nameof(AssignmentPercent), ref fAssignmentPercent, value);
                // Every change on a ready assignment that has a sale makes the sale recompute its
                // assignment percentages.
                if(IsReady() & Sale != null) { Sale.UpdateDealerAssignmentPercent(); }
            }
        }

        /// <summary>
        /// Aggregated makes the commissions part of this assignment, so XPO deletes them along with
        /// it.
        /// </summary>
        [Association(@"SaleDealerAssignmentSaleCommission"), Aggregated]
        public XPCollection<SaleCommission> Commissions { get { return GetCollection<SaleCommission>(nameof(Commissions)); } }

        /// <summary>
        /// The getter loads Commissions and sums them in memory, giving 0 when there are none. The
        /// alias lets the same total be used in criteria without loading the objects.
        /// </summary>
        [Format("c2")]
        [PersistentAlias("Commissions[].Sum(Amount)")]
        public decimal TotalSaleCommissions
        {
            get
            {
                return Commissions.Sum(c => c.Amount);
            }
        }

        [Format("c2")]
        [PersistentAlias("Commissions[].Sum(AmountSubmitted)")]
        public decimal TotalSaleCommissionsSubmitted
        {
            get
            {
                return Commissions.Sum(c => c.AmountSubmitted);
            }
        }

        [Format("c2")]
        [PersistentAlias("Commissions[].Sum(AmountPaid)")]
        public decimal TotalSaleCommissionsPaid
        {
            get
            {
                return Commissions.Sum(c => c.AmountPaid);
            }
        }

        /// <summary>
        /// The SecureField attribute ties visibility to SupplierCommissionPaymentAccessView. The
        /// in-memory sum reads VendorServiceCommission on every commission, so each must have one
        /// for the getter to return.
        /// </summary>
        [SecureField("SupplierCommissionPaymentAccessView", 0d, true)]
        [Format("c2")]
        [PersistentAlias("Commissions[].Sum(VendorServiceCommission.Amount)")]
        public decimal TotalSupplierCommissions
        {
            get
            {
                return Commissions.Sum(c => c.VendorServiceCommission.Amount);
            }
        }

        /// <summary>
        /// Same pattern as TotalSupplierCommissions, summing the submitted amounts.
        /// </summary>
        [SecureField("SupplierCommissionPaymentAccessView", 0d, true)]
        [Format("c2")]
        [PersistentAlias("Commissions[].Sum(VendorServiceCommission.AmountSubmitted)")]
        public decimal TotalSupplierCommissionsSubmitted
        {
            get
            {
                return Commissions.Sum(c => c.VendorServiceCommission.AmountSubmitted);
            }
        }

        /// <summary>
        /// Same pattern, summing the paid amounts.
        /// </summary>
        [SecureField("SupplierCommissionPaymentAccessView", 0d, true)]
        [Format("c2")]
        [PersistentAlias("Commissions[].Sum(VendorServiceCommission.AmountPaid)")]
        public decimal TotalSupplierCommissionsPaid
        {
            get
            {
                return Commissions.Sum(c => c.VendorServiceCommission.AmountPaid);
            }
        }


        /// <summary>
        /// Same pattern for retained earnings, which also has submitted and paid totals below.
        /// </summary>
        [SecureField("SupplierCommissionPaymentAccessView", 0d, true)]
        [Format("c2")]
        [PersistentAlias("Commissions[].Sum(VendorServiceCommission.RetainedEarnings)")]
        public decimal TotalRetainedEarnings
        {
            get
            {
                return Commissions.Sum(c => c.VendorServiceCommission.RetainedEarnings);
            }
        }

        [SecureField("SupplierCommissionPaymentAccessView", 0d, true)]
        [Format("c2")]
        [PersistentAlias("Commissions[].Sum(VendorServiceCommission.RetainedEarningsSubmitted)")]
        public decimal TotalRetainedEarningsSubmitted
        {
            get
            {
                return Commissions.Sum(c => c.VendorServiceCommission.RetainedEarningsSubmitted);
            }
        }

        [SecureField("SupplierCommissionPaymentAccessView", 0d, true)]
        [Format("c2")]
        [PersistentAlias("Commissions[].Sum(VendorServiceCommission.RetainedEarningsPaid)")]
        public decimal TotalRetainedEarningsPaid
        {
            get
            {
                return Commissions.Sum(c => c.VendorServiceCommission.RetainedEarningsPaid);
            }
        }

        public Dealer Dealer
        {
            get { return fDealer; }
            set { SetPropertyValue(nameof(Dealer), ref fDealer, value); }
        }

        /// <summary>
        /// True when at least one vendor service is linked. The alias expresses the same test for
        /// queries.
        /// </summary>
        [PersistentAlias("SpecificVendorServices[].Count() > 0")]
        public bool IsSpecificVendorServices => SpecificVendorServices.Count>0;
        
        /// <summary>
        /// The association pairs this reference with the sale's DealerAssignments collection, which
        /// the IsPrimary setter walks.
        /// </summary>
        [Association("SaleDealerAssignment")]
        public Sale Sale
        {
            get { return fSale; }
            set
            {
                SetPropertyValue(nameof(Sale), ref fSale, value);
                // Only the newly assigned sale is asked to recompute, and only when it is not
                // null.
                if (IsReady() && Sale != null) { Sale.UpdateDealerAssignmentPercent(); }
            }
        }

        [Association(@"DealerPaymentSaleDealerAssignment")]
        public XPCollection<DealerPayment> DealerPayments { get { return GetCollection<DealerPayment>(nameof(DealerPayments)); } }

        /// <summary>
        /// The User reference is stored in the SalePerson column.
        /// </summary>
        [Persistent("SalePerson")]
        public User User
        {
            get { return fUser; }
            set { SetPropertyValue(nameof(User), ref fUser, value); }
        }
        /// <summary>
        /// SalePerson is a second name for the same field. Its setter goes through User, so change
        /// tracking is recorded under User.
        /// </summary>
        [PersistentAlias(nameof(User))]
        public User SalePerson
        {
            get { return fUser; }
            set { User = value; }
        }

        /// <summary>
        /// A many-to-many link whose intermediate table takes the association name. Its
        /// CollectionChanged event drives the handler wired in the constructor.
        /// </summary>
        [Association(@"tblSaleDealerAssignmentSpecificVendorServices", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<VendorService> SpecificVendorServices { get { return GetCollection<VendorService>(nameof(SpecificVendorServices)); } }

        #region Fields

        /// <summary>
        /// Each constant names a property, and each handle prefixes that name through
        /// GetNestedName. Dealer, Sale and SalePerson return the related type's FieldsClass, so
        /// paths such as Fields.Sale plus a member can be built for criteria.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
            public const string IDFieldName = "ID";
            public OperandProperty ID { get { return new OperandProperty(GetNestedName(IDFieldName)); } }
            public const string IsPrimaryFieldName = "IsPrimary";
            public OperandProperty IsPrimary { get { return new OperandProperty(GetNestedName(IsPrimaryFieldName)); } }
            public const string IsReferralFieldName = "IsReferral";
            public OperandProperty IsReferral { get { return new OperandProperty(GetNestedName(IsReferralFieldName)); } }
            public const string IsAuthorisedFieldName = "IsAuthorised";
            public OperandProperty IsAuthorised { get { return new OperandProperty(GetNestedName(IsAuthorisedFieldName)); } }
            public const string IsServiceDeliveryFieldName = "IsServiceDelivery";
            public OperandProperty IsServiceDelivery { get { return new OperandProperty(GetNestedName(IsServiceDeliveryFieldName)); } }
            public const string IsServiceDeliveryContractorFieldName = "IsServiceDeliveryContractor";
            public OperandProperty IsServiceDeliveryContractor { get { return new OperandProperty(GetNestedName(IsServiceDeliveryContractorFieldName)); } }
            public const string IsPrivateFieldName = "IsPrivate";
            public OperandProperty IsPrivate { get { return new OperandProperty(GetNestedName(IsPrivateFieldName)); } }
            public const string DisableViewFieldName = "DisableView";
            public OperandProperty DisableView { get { return new OperandProperty(GetNestedName(DisableViewFieldName)); } }
            public const string EnableEditFieldName = "EnableEdit";
            public OperandProperty EnableEdit { get { return new OperandProperty(GetNestedName(EnableEditFieldName)); } }
            public const string AssignmentPercentFieldName = "AssignmentPercent";
            public OperandProperty AssignmentPercent { get { return new OperandProperty(GetNestedName(AssignmentPercentFieldName)); } }
            public const string CommissionsFieldName = "Commissions";
            public OperandProperty Commissions { get { return new OperandProperty(GetNestedName(CommissionsFieldName)); } }
            public const string TotalSaleCommissionsFieldName = "TotalSaleCommissions";
            public OperandProperty TotalSaleCommissions { get { return new OperandProperty(GetNestedName(TotalSaleCommissionsFieldName)); } }
            public const string TotalSaleCommissionsSubmittedFieldName = "TotalSaleCommissionsSubmitted";
            public OperandProperty TotalSaleCommissionsSubmitted { get { return new OperandProperty(GetNestedName(TotalSaleCommissionsSubmittedFieldName)); } }
            public const string TotalSaleCommissionsPaidFieldName = "TotalSaleCommissionsPaid";
            public OperandProperty TotalSaleCommissionsPaid { get { return new OperandProperty(GetNestedName(TotalSaleCommissionsPaidFieldName)); } }
            public const string TotalSupplierCommissionsFieldName = "TotalSupplierCommissions";
            public OperandProperty TotalSupplierCommissions { get { return new OperandProperty(GetNestedName(TotalSupplierCommissionsFieldName)); } }
            public const string TotalSupplierCommissionsSubmittedFieldName = "TotalSupplierCommissionsSubmitted";
            public OperandProperty TotalSupplierCommissionsSubmitted { get { return new OperandProperty(GetNestedName(TotalSupplierCommissionsSubmittedFieldName)); } }
            public const string TotalSupplierCommissionsPaidFieldName = "TotalSupplierCommissionsPaid";
            public OperandProperty TotalSupplierCommissionsPaid { get { return new OperandProperty(GetNestedName(TotalSupplierCommissionsPaidFieldName)); } }
            public const string TotalRetainedEarningsFieldName = "TotalRetainedEarnings";
            public OperandProperty TotalRetainedEarnings { get { return new OperandProperty(GetNestedName(TotalRetainedEarningsFieldName)); } }
            public const string TotalRetainedEarningsSubmittedFieldName = "TotalRetainedEarningsSubmitted";
            public OperandProperty TotalRetainedEarningsSubmitted { get { return new OperandProperty(GetNestedName(TotalRetainedEarningsSubmittedFieldName)); } }
            public const string TotalRetainedEarningsPaidFieldName = "TotalRetainedEarningsPaid";
            public OperandProperty TotalRetainedEarningsPaid { get { return new OperandProperty(GetNestedName(TotalRetainedEarningsPaidFieldName)); } }
            public const string DealerFieldName = "Dealer";
            public Dealer.FieldsClass Dealer { get { return new Dealer.FieldsClass(GetNestedName(DealerFieldName)); } }
            public const string IsSpecificVendorServicesFieldName = "IsSpecificVendorServices";
            public OperandProperty IsSpecificVendorServices { get { return new OperandProperty(GetNestedName(IsSpecificVendorServicesFieldName)); } }
            public const string SaleFieldName = "Sale";
            public Sale.FieldsClass Sale { get { return new Sale.FieldsClass(GetNestedName(SaleFieldName)); } }
            public const string DealerPaymentsFieldName = "DealerPayments";
            public OperandProperty DealerPayments { get { return new OperandProperty(GetNestedName(DealerPaymentsFieldName)); } }
            public const string SalePersonFieldName = "SalePerson";
            public User.FieldsClass SalePerson { get { return new User.FieldsClass(GetNestedName(SalePersonFieldName)); } }
            public const string SpecificVendorServicesFieldName = "SpecificVendorServices";
            public OperandProperty SpecificVendorServices { get { return new OperandProperty(GetNestedName(SpecificVendorServicesFieldName)); } }
        }

        private static FieldsClass fFields;
        /// <summary>
        /// Created on first access and then reused.
        /// </summary>
        public static FieldsClass Fields
        {
            get
            {
                if (fFields == null)
                    fFields = new FieldsClass();
                return fFields;
            }
        }
        #endregion
    } // public partial class SaleDealerAssignment
    #region Properties Declarationss

    public partial class SaleDealerAssignment
    { // Xpo Object: tblSaleDealerAssignment
        /// <summary>
        /// Backing fields for the properties above. They are written only through SetPropertyValue
        /// so XPO sees each change.
        /// </summary>
        private string userAssignmentType;
        private bool fEnableEdit;
        private bool fIsServiceDeliveryContractor; private bool fIsServiceDelivery; private bool fIsAuthorised; private bool fIsReferral; private bool fIsPrivate;
        private decimal fAssignmentPercent;
        private Dealer fDealer;
        private int fID;
        private Sale fSale;
      
        private User fUser;
        private bool fIsPrimary;
        private bool fDisableView;

    
        
    }
    #endregion Properties Declarationss

}
