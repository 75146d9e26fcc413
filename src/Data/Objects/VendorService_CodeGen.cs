/*
 * Declares the persisted fields, properties and criteria helpers of the service record. Most
 * properties are plain XPO wrappers. The setters for the product slots, state flags, Sale,
 * Quantity and the multipliers call UpdateCommissions, UpdateMultiplier or each row's own
 * recalculation, but only when IsReady returns true. Slot setters also enforce exclusions: an MRO
 * product clears the installation and bonus products, and setting either of those clears the MRO
 * product. Totals are summed from Commissions in memory and mirrored by PersistentAlias criteria
 * for queries, and FieldsClass builds the criteria operands.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Attributes.Data;
using Expand.Extensions;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace Expand.Data.Objects
{	
	public partial class VendorService
	{
		decimal fAnnualRetailRevenue;
		VendorServiceProduct fAroProduct;
		VendorServiceProduct fBonusProduct;
		User fCancelledBy;
		DateTime? fCancelledDate;
		DateTime? fCancelledOn;
		string fClaimReference;
		string fComment;
		string fContractType;
		VendorServiceProduct fDeviceProduct;
		decimal fDeviceProductCost;
		decimal fDeviceProductSell;
		VendorServiceProductStock fDeviceProductStock;
		/// <summary>
		/// Persisted under its own column and exposed read-only through
		/// HistoricTotalSaleCommission. UpdateCommissionForProduct adds to it when a cancelled or
		/// superseded service clears its rows.
		/// </summary>
		[Persistent(@"HistoricTotalSaleCommission")]
		decimal fHistoricTotalSaleCommission;
		/// <summary>
		/// Vendor counterpart of the field above, summed from each row's AmountSubmitted.
		/// </summary>
		[Persistent(@"HistoricTotalVendorCommission")]
		decimal fHistoricTotalVendorCommission;
		int fID;
		int fImportLineNumber;
		VendorServiceProduct fInstallationProduct;
		bool fIsCancelled;
		bool fIsCompleted;
		bool fIsManualCommission;
		bool fIsMobile;
		bool fIsReadyForProcessing;
		bool fIsRestricted;
		bool fIsSinglePayment;
		bool fIsSubmitted;
		bool fIsSuperceded;
		bool fIsWithheld;
		VendorServiceProduct fMroProduct;
		string fNotes;
		decimal fOnceOffRetailRevenue;
		string fOrderLineNumber;
		string fOrderNumber;
		VendorServiceProduct fProduct;
		VendorServiceProduct fProductAlias;
		VendorServiceCommission fProductCommission;
		string fProposedDevice;
		string fProposedSerialNumber;
		DateTime? fProvisionedDate;
		decimal fQuantity;
		Attachment fQuoteToolAttachment;
		string fReferenceNumber;
		decimal fSaleCommissionMultiplier;
		int fSaleRevision;
		string fServiceNumber;
		VendorServiceQualification fServiceQualification;
		VendorServiceTypeEnum fServiceType;
		Entity fSite;
		DateTime? fSubmissionDate;
		User fSubmittedBy;
		DateTime? fSubmittedOn;
		/// <summary>
		/// Persisted with explicit column names but not surfaced by a property here; queries reach
		/// them through the FieldsClass operands fTotalPaymentCount and fTotalPayments.
		/// </summary>
		[Persistent(@"TotalPaymentCount")]
		int fTotalPaymentCount;
		[Persistent(@"TotalPayments")]
		decimal fTotalPayments;
		string fUniqueID;		
		VendorServiceProduct fUpgradeFromService;
		/// <summary>
		/// Written by the IsWithheld setter and read through the WithheldBy and WithheldOn aliases,
		/// which have no setter.
		/// </summary>
		[Persistent(@"WithheldBy")]
		User fWithheldBy;
		/// <summary>
		/// The stamp is stored through DateTimeZoneConverter, as SubmittedOn is.
		/// </summary>
		[Persistent(@"WithheldOn")]
		[ValueConverter(typeof(DateTimeZoneConverter))]
		DateTime? fWithheldOn;
		string fWithheldReason;
		
		[Key(true)]			
		public int ID { get => fID; set => SetPropertyValue(nameof(ID), ref fID, value); }

		[Format(@"c2")]			
		public decimal AnnualRetailRevenue { get => fAnnualRetailRevenue; set => SetPropertyValue(nameof(AnnualRetailRevenue), ref fAnnualRetailRevenue, value); }

		/// <summary>
		/// Setter pattern used by every product slot: remember the old reference, store the new
		/// one, and recalculate only when the object is ready and the reference actually changed.
		/// Reassigning the same product does nothing beyond SetPropertyValue.
		/// </summary>
		public VendorServiceProduct AroProduct { get => fAroProduct; 
			set {
				VendorServiceProduct fPrevious = AroProduct;
				SetPropertyValue(nameof(AroProduct), ref fAroProduct, value);
				if (IsReady() && Object.ReferenceEquals(fPrevious, AroProduct) == false)
					{
					UpdateCommissions(false);
					}
				}
}

		/// <summary>
		/// A bonus product rules out an MRO product. Clearing MroProduct here runs the MRO setter,
		/// which recalculates on its own if it held a product, and this setter then recalculates
		/// again.
		/// </summary>
		public VendorServiceProduct BonusProduct { get => fBonusProduct; 
			set {
				VendorServiceProduct fPrevious = BonusProduct;
				SetPropertyValue(nameof(BonusProduct), ref fBonusProduct, value);
				if (IsReady() && Object.ReferenceEquals(fPrevious, BonusProduct) == false)
					{
					if (BonusProduct != null)
						{
						MroProduct = null;
						}
					
					UpdateCommissions(false);
					}
				}
}

		public User CancelledBy { get => fCancelledBy; set => SetPropertyValue(nameof(CancelledBy), ref fCancelledBy, value); }

		public DateTime? CancelledDate { get => fCancelledDate; set => SetPropertyValue(nameof(CancelledDate), ref fCancelledDate, value); }

		/// <summary>
		/// CancelledOn is the stamp written by the IsCancelled setter; CancelledDate is not touched
		/// by that setter.
		/// </summary>
		public DateTime? CancelledOn { get => fCancelledOn; set => SetPropertyValue(nameof(CancelledOn), ref fCancelledOn, value); }

		[Size(-1)]			
		public string ClaimReference { get => fClaimReference; set => SetPropertyValue(nameof(ClaimReference), ref fClaimReference, value); }

		[Size(255)]			
		public string Comment { get => fComment; set => SetPropertyValue(nameof(Comment), ref fComment, value); }

		[Association(@"VendorServiceCommissions"), Aggregated]
		[SecureField(@"SupplierCommissionPaymentAccessView")]
		public XPCollection<VendorServiceCommission> Commissions { get { return GetCollection<VendorServiceCommission>(); } }

		/// <summary>
		/// Nulls compare as empty, so switching between null and "" changes nothing. A real change
		/// forces UpdateMultiplier even on saved records, which otherwise only get a new multiplier
		/// while new.
		/// </summary>
		[Size(100)]			
		public string ContractType { get => fContractType; 
			set {
				string fPrevious = ContractType;
				SetPropertyValue(nameof(ContractType), ref fContractType, value);
				if (IsReady())
					{
					if (string.Equals((fPrevious ?? ""), (value ?? "")) == false)
						{
						UpdateMultiplier(true);
						}
					}
				}
}

		/// <summary>
		/// Choosing a device copies its base sale commission into DeviceProductSell and its parsed
		/// cost into DeviceProductCost. When no MRO product is set, it also looks up the bonus
		/// product whose CommissionCode equals the device's Data2. Clearing the device clears the
		/// bonus, MRO, sell and cost values. The nested slot setters may each recalculate before
		/// the final UpdateCommissions.
		/// </summary>
		public VendorServiceProduct DeviceProduct { get => fDeviceProduct; 
			set {
				VendorServiceProduct fPrevious = DeviceProduct;
				SetPropertyValue(nameof(DeviceProduct), ref fDeviceProduct, value);
				if (IsReady() && Object.ReferenceEquals(fPrevious, DeviceProduct) == false)
					{
if (DeviceProduct != null)
						{
						DeviceProductSell = DeviceProduct.TotalBaseSaleCommission;
						decimal lCost = DeviceProductCost;
						// The cost is parsed from the device's Data1; if parsing fails, TryParse
						// sets it to 0.
						decimal.TryParse(DeviceProduct.Data1, out lCost);
						DeviceProductCost = lCost;
						if (MroProduct == null)
							{
							// FindObject returns null when no product matches, which clears any
							// bonus already chosen.
							BonusProduct = Session.FindObject<VendorServiceProduct>(VendorServiceProduct.Fields.CommissionCode == DeviceProduct.Data2.ToOperandValue());
							}
						}
					else
						{
						BonusProduct = null;
						MroProduct = null;
						DeviceProductSell = 0;
						DeviceProductCost = 0;
						}

					UpdateCommissions(false);
					}
				}
}

		[Format(@"c2")]			
		public decimal DeviceProductCost { get => fDeviceProductCost; set => SetPropertyValue(nameof(DeviceProductCost), ref fDeviceProductCost, value); }

		[Format(@"c2")]			
		public decimal DeviceProductSell { get => fDeviceProductSell; set => SetPropertyValue(nameof(DeviceProductSell), ref fDeviceProductSell, value); }

		/// <summary>
		/// A stock change matters because UpdateCommissionForProduct subtracts the stock's
		/// ProductCost from the device row's sale base.
		/// </summary>
		public VendorServiceProductStock DeviceProductStock { get => fDeviceProductStock; 
			set {
				VendorServiceProductStock fPrevious = DeviceProductStock;
				SetPropertyValue(nameof(DeviceProductStock), ref fDeviceProductStock, value);
				if (IsReady() && Object.ReferenceEquals(fPrevious, DeviceProductStock) == false)
					{
					UpdateCommissions(false);
					}
				}
}

		/// <summary>
		/// Read-only view of the historic field; UpdateCommissionForProduct is the only place here
		/// that changes it.
		/// </summary>
		[PersistentAlias(@"fHistoricTotalSaleCommission")]			
		[Format(@"c2")]			
		public decimal HistoricTotalSaleCommission { get { return fHistoricTotalSaleCommission; } }

		[PersistentAlias(@"fHistoricTotalVendorCommission")]			
		[SecureField(@"SupplierCommissionPaymentAccessView")]
		[Format(@"c2")]			
		public decimal HistoricTotalVendorCommission { get { return fHistoricTotalVendorCommission; } }

		public int ImportLineNumber { get => fImportLineNumber; set => SetPropertyValue(nameof(ImportLineNumber), ref fImportLineNumber, value); }

		/// <summary>
		/// An installation product rules out an MRO product, with the same nested recalculation as
		/// BonusProduct.
		/// </summary>
		public VendorServiceProduct InstallationProduct { get => fInstallationProduct; 
			set {
				VendorServiceProduct fPrevious = InstallationProduct;
				SetPropertyValue(nameof(InstallationProduct), ref fInstallationProduct, value);
				if (IsReady() && Object.ReferenceEquals(fPrevious, InstallationProduct) == false)
					{
					if (InstallationProduct != null)
						{
						MroProduct = null;
						}
					
					UpdateCommissions(false);
					}
				}
}

		/// <summary>
		/// On a ready object that is already cancelled, any further assignment is ignored, so a
		/// cancellation cannot be undone there. Trace: setting true on a ready, uncancelled service
		/// stamps CancelledOn with the current time and CancelledBy with the session's user, then
		/// recalculates. With a sale, that moves the submitted amounts into the historic totals.
		/// Setting false on an uncancelled service only clears the stamps and recalculates.
		/// </summary>
		public bool IsCancelled
{
    get => fIsCancelled;
    set
    {

        if (IsReady() && IsCancelled)
        {
            return;
        }

        SetPropertyValue(nameof(IsCancelled), ref fIsCancelled, value);
        if (IsReady())
        {
            if (IsCancelled)
            {
                CancelledOn = DateTime.Now;
                CancelledBy = ISession.GetObjectByKey<User>(ISession.UserId);
            }
            else
            {
                CancelledOn = null;
                CancelledBy = null;
            }

            UpdateCommissions(false);
        }
    }
}

		public bool IsCompleted
			{
    get => fIsCompleted;
    set => SetPropertyValue(nameof(IsCompleted), ref fIsCompleted, value);
}

		/// <summary>
		/// No recalculation happens here; the new mode takes effect at the next UpdateCommissions.
		/// </summary>
		public bool IsManualCommission
			{
    get => fIsManualCommission;
    set => SetPropertyValue(nameof(IsManualCommission), ref fIsManualCommission, value);
}

		public bool IsMobile
			{
    get => fIsMobile;
    set => SetPropertyValue(nameof(IsMobile), ref fIsMobile, value);
}

		public bool IsReadyForProcessing
			{
    get => fIsReadyForProcessing;
    set => SetPropertyValue(nameof(IsReadyForProcessing), ref fIsReadyForProcessing, value);
}

		[SecureField(@"SupplierCommissionPaymentAccessView")]
		public bool IsRestricted
			{
    get => fIsRestricted;
    set => SetPropertyValue(nameof(IsRestricted), ref fIsRestricted, value);
}

		public bool IsSinglePayment
			{
    get => fIsSinglePayment;
    set => SetPropertyValue(nameof(IsSinglePayment), ref fIsSinglePayment, value);
}

		/// <summary>
		/// On a ready object that is already submitted, further assignments are ignored. On
		/// submission, SubmittedOn and SubmittedBy are stamped, and the SubmittedOn setter sets
		/// expected dates on Submission rows. The submitted totals are then announced and the sale
		/// updates its commission amounts.
		/// </summary>
		public bool IsSubmitted
{
    get => fIsSubmitted;
    set
    {
        if (IsReady() & IsSubmitted)
        {
            return;
        }

        SetPropertyValue(nameof(IsSubmitted), ref fIsSubmitted, value);
        if (IsReady())
        {
            if (IsSubmitted)
            {
                SubmittedOn = DateTime.Now;
                SubmittedBy = ISession.GetObjectByKey<User>(ISession.UserId);
            }
            else
            {
                SubmittedOn = null;
                SubmittedBy = null;
            }

            OnChanged(nameof(TotalSaleCommissionsSubmitted));
            OnChanged(nameof(TotalVendorCommissionsSubmitted));
            this.Sale?.UpdateCommissionAmounts();
        }
    }
}

		/// <summary>
		/// Ignored on a ready object that is already superseded or submitted, so a submitted
		/// service cannot be superseded. On becoming superseded, the service takes the sale's
		/// superseded revision before the sale's IncrementVendorServiceSaleRevision runs.
		/// </summary>
		public bool IsSuperceded
{
    get => fIsSuperceded;
    set
    {
        if (IsReady() & (IsSuperceded | IsSubmitted))
        {
            return;
        }

        if (IsReady() & value == true && this.Sale != null)
        {
            this.SaleRevision = this.Sale.VendorServiceSupercededSaleRevision;
            this.Sale.IncrementVendorServiceSaleRevision();
        }

        SetPropertyValue(nameof(IsSuperceded), ref fIsSuperceded, value);
        // A new supersession restamps every live service on the sale with the current revision and
        // flags OnSaved to reset it. Setting false on a service that is not superseded adopts the
        // current revision, and if no service still carries the superseded revision, it resets the
        // sale's revision and restamps live services. Either way the recalculation then runs.
        if (IsReady() && this.Sale != null)
        {
            if (IsSuperceded)
            {
                IsSupercededPerformed = true;
                foreach (VendorService lVS in this.Sale.VendorServices.Where(v => !v.IsSuperceded).ToList())
                {
                    lVS.SaleRevision = this.Sale.VendorServiceSaleRevision;
                }
            }
            else
            {
                this.SaleRevision = this.Sale.VendorServiceSaleRevision;
                if (this.Sale.VendorServices.Where(s => s.SaleRevision == this.Sale.VendorServiceSupercededSaleRevision).Count() == 0)
                {
                    this.Sale.ResetVendorServiceSaleRevision();
                    foreach (VendorService lVS in this.Sale.VendorServices.Where(v => !v.IsSuperceded).ToList())
                    {
                        lVS.SaleRevision = this.Sale.VendorServiceSaleRevision;
                    }
                }
            }

            this.UpdateCommissions(false);
        }
    }
}

		/// <summary>
		/// Unlike the other flags this setter has no guard, so the flag can be set and cleared
		/// repeatedly. The WithheldBy and WithheldOn fields are written through SetPropertyValue
		/// with their field names. Clearing also blanks WithheldReason, and each ready assignment
		/// recalculates.
		/// </summary>
		public bool IsWithheld
{
    get => fIsWithheld;
    set
    {
        SetPropertyValue(nameof(IsWithheld), ref fIsWithheld, value);
        if (IsReady())
        {
            if (IsWithheld)
            {
                SetPropertyValue(nameof(fWithheldBy), ref fWithheldBy, ISession.GetCurrentUser());
                SetPropertyValue(nameof(fWithheldOn), ref fWithheldOn, DateTime.Now);
            }
            else
            {
                SetPropertyValue(nameof(fWithheldBy), ref fWithheldBy, null);
                SetPropertyValue(nameof(fWithheldOn), ref fWithheldOn, null);
                WithheldReason = string.Empty;
            }

            UpdateCommissions(false);
        }
    }
}

		/// <summary>
		/// Each slot cleared below runs its own setter, which recalculates if that slot held a
		/// product, before this setter's own pass.
		/// </summary>
		public VendorServiceProduct MroProduct { get => fMroProduct; 
			set {
				VendorServiceProduct fPrevious = MroProduct;
				SetPropertyValue(nameof(MroProduct), ref fMroProduct, value);
				if (IsReady() && Object.ReferenceEquals(fPrevious, MroProduct) == false)
					{
if (MroProduct != null)
						{
						// An MRO product excludes both an installation product and a bonus product.
						InstallationProduct = null;
						BonusProduct = null;
						}
					
					UpdateCommissions(false);
					}
				}
}

		[Size(-1)]			
		public string Notes { get => fNotes; set => SetPropertyValue(nameof(Notes), ref fNotes, value); }

		[Format(@"c2")]			
		public decimal OnceOffRetailRevenue { get => fOnceOffRetailRevenue; set => SetPropertyValue(nameof(OnceOffRetailRevenue), ref fOnceOffRetailRevenue, value); }

		[Size(100), Indexed]			
		public string OrderLineNumber { get => fOrderLineNumber; set => SetPropertyValue(nameof(OrderLineNumber), ref fOrderLineNumber, value); }

		[Size(100), Indexed]
		public string OrderNumber { get => fOrderNumber; set => SetPropertyValue(nameof(OrderNumber), ref fOrderNumber, value); }

		/// <summary>
		/// The ProductTitle notice is raised on every assignment, even an unchanged one. A real
		/// change copies the product's annual retail revenue (0 without a product), refreshes the
		/// sale multiplier if the record is new, and then rebuilds commissions. UpdateCommissions
		/// may itself reassign Product to a dated version, which re-enters this setter.
		/// </summary>
		public VendorServiceProduct Product { get => fProduct; 
			set {
				VendorServiceProduct fPrevious = Product;
				SetPropertyValue(nameof(Product), ref fProduct, value);
				OnChanged(nameof(ProductTitle));
				if (IsReady() && Object.ReferenceEquals(fPrevious, Product) == false)
					{
					AnnualRetailRevenue = Product?.AnnualRetailRevenue ?? 0;
					UpdateMultiplier(false);
					UpdateCommissions(false);
					}
				}
}

		/// <summary>
		/// The alias is compared by reference with the previous one, so reselecting the same alias
		/// does not reset Product.
		/// </summary>
		public VendorServiceProduct ProductAlias
		{ 
			get => fProductAlias; 
			set {
				VendorServiceProduct fPrevious = ProductAlias;
				SetPropertyValue(nameof(ProductAlias), ref fProductAlias, value);
				if (IsReady() && fProductAlias != null && Object.ReferenceEquals(fPrevious, value) == false)
					{
					// Choosing an alias switches Product to the alias's base product. Clearing the
					// alias keeps the product.
					this.Product = fProductAlias.BaseProduct;
					}
				}
		}

		/// <summary>
		/// The criteria's IsNull fallback mirrors the getter's empty string, so queries and
		/// in-memory reads agree when no product is set.
		/// </summary>
		[PersistentAlias(@"IsNull(Product.ProductCode,'')")]			
		public string ProductCode { get { return this.Product?.ProductCode ?? string.Empty; } }

		[PersistentAlias(@"IsNull(Product.Title,'')")]			
		public string ProductTitle { get { return this.Product?.Title ?? string.Empty; } }

		[Size(200)]			
		public string ProposedDevice { get => fProposedDevice; set => SetPropertyValue(nameof(ProposedDevice), ref fProposedDevice, value); }

		[Size(200)]			
		public string ProposedSerialNumber { get => fProposedSerialNumber; set => SetPropertyValue(nameof(ProposedSerialNumber), ref fProposedSerialNumber, value); }

		/// <summary>
		/// ProvisionedDate ranks first in GetEffectiveDate but plays no part in
		/// GetBestSubmissionDate.
		/// </summary>
		public DateTime? ProvisionedDate { get => fProvisionedDate; set => SetPropertyValue(nameof(ProvisionedDate), ref fProvisionedDate, value); }

		/// <summary>
		/// Unlike the slot setters, there is no change check: every assignment on a ready object
		/// recalculates, even with the same quantity.
		/// </summary>
		[Format(@"n2")]			
		public decimal Quantity { get => fQuantity; 
			set {
				SetPropertyValue(nameof(Quantity), ref fQuantity, value);
				if (IsReady())
					{
					UpdateCommissions(false);
					}
				}
}

		public Attachment QuoteToolAttachment { get => fQuoteToolAttachment; set => SetPropertyValue(nameof(QuoteToolAttachment), ref fQuoteToolAttachment, value); }

		[Size(100), Indexed]			
		public string ReferenceNumber { get => fReferenceNumber; set => SetPropertyValue(nameof(ReferenceNumber), ref fReferenceNumber, value); }

		/// <summary>
		/// Sale is delayed, so it loads on first read. On a ready object, a new sale fills Site
		/// from the sale's client when Site is empty, adopts the sale's current revision and moves
		/// every row to the sale. UpdateCommissions runs before UpdateMultiplier, and each row is
		/// recalculated again afterwards. With a null sale the slot calls return early, so no rows
		/// are built or swept.
		/// </summary>
		[Association(@"SaleVendorServices")]
		[Delayed]
		public Sale Sale { get { return GetDelayedPropertyValue<Sale>(Fields.Sale); } 
			set {
				SetDelayedPropertyValue(Fields.Sale, value);
				if (IsReady())
					{
					if (Sale != null && Site == null)
						{
						Site = Sale.Client;
						}
if (Sale != null)
						{
						SaleRevision = Sale.VendorServiceSaleRevision;
						foreach (VendorServiceCommission lCommission in this.Commissions)
							{
							if (!object.ReferenceEquals(lCommission.Sale, this.Sale))
								{
								lCommission.Sale = Sale;
								}
							}
						}
UpdateCommissions(false);
					UpdateMultiplier(false);
					foreach (VendorServiceCommission lCommission in this.Commissions) { lCommission.UpdateCommissions(false); }
					}
				}
}

		/// <summary>
		/// Each row is recalculated on every ready assignment, with no check that the value
		/// changed.
		/// </summary>
		[Format(@"n2")]			
		public decimal SaleCommissionMultiplier { get => fSaleCommissionMultiplier; 
			set {
				SetPropertyValue(nameof(SaleCommissionMultiplier), ref fSaleCommissionMultiplier, value);
				if (IsReady())
					{
					foreach (VendorServiceCommission lCommission in this.Commissions)
						{
						lCommission.UpdateCommissions(false);
						}
					}
				}
		}

		[PersistentAlias(@"Sale.ID")]			
		public int? SaleId { get { return GetRawId<int?>(Fields.Sale, null); } }

		/// <summary>
		/// Maintained by AfterConstruction and by the Sale and IsSuperceded setters; a plain
		/// assignment here triggers nothing.
		/// </summary>
		public int SaleRevision { get => fSaleRevision; set => SetPropertyValue(nameof(SaleRevision), ref fSaleRevision, value); }

		[Size(-1)]			
		public string ServiceNumber { get => fServiceNumber; set => SetPropertyValue(nameof(ServiceNumber), ref fServiceNumber, value); }

		/// <summary>
		/// Keeps the one-to-one link consistent from both ends. Example: moving from qualification
		/// A to B clears A's VendorService if it still points here, then points B at this service.
		/// </summary>
		public VendorServiceQualification ServiceQualification { get => fServiceQualification; 
			set {
				VendorServiceQualification fPrevious = ServiceQualification;
				SetPropertyValue(nameof(ServiceQualification), ref fServiceQualification, value);
				if (IsReady())
					{
if (fPrevious != null && fPrevious != value && fPrevious.VendorService == this)
						{
						fPrevious.VendorService = null;
						}
					
if (ServiceQualification != null && ServiceQualification.VendorService != this)
						{
						ServiceQualification.VendorService = this;
						}
					}
				}
}

		/// <summary>
		/// Stored on the service itself; the payment type choice in UpdateCommissionForProduct
		/// reads the product's ServiceType instead.
		/// </summary>
		public VendorServiceTypeEnum ServiceType { get => fServiceType; set => SetPropertyValue(nameof(ServiceType), ref fServiceType, value); }

		/// <summary>
		/// The Sale setter fills this from the sale's client only when it is empty.
		/// </summary>
		public Entity Site { get => fSite; set => SetPropertyValue(nameof(Site), ref fSite, value); }

		/// <summary>
		/// Many-to-many link whose intermediate table is named after the association.
		/// </summary>
		[Association(@"tblSaleDealerAssignmentSpecificVendorServices", UseAssociationNameAsIntermediateTableName = true)]
		public XPCollection<SaleDealerAssignment> SpecificDealerAssignments { get { return GetCollection<SaleDealerAssignment>(); } }

		/// <summary>
		/// Entered separately from the SubmittedOn stamp and ranked ahead of it in
		/// GetBestSubmissionDate.
		/// </summary>
		public DateTime? SubmissionDate { get => fSubmissionDate; set => SetPropertyValue(nameof(SubmissionDate), ref fSubmissionDate, value); }

		public User SubmittedBy { get => fSubmittedBy; set => SetPropertyValue(nameof(SubmittedBy), ref fSubmittedBy, value); }

		/// <summary>
		/// A submission stamp sets the expected date on every Submission row, and on its sale
		/// commissions, to one month later. Clearing the stamp clears those dates, and rows of
		/// other payment types are left alone.
		/// </summary>
		[ValueConverter(typeof(DateTimeZoneConverter))]
		public DateTime? SubmittedOn
		{ 
			get => fSubmittedOn; 
			set {
				SetPropertyValue(nameof(SubmittedOn), ref fSubmittedOn, value);
				if (IsReady())
					{
					DateTime? lExpectedDate = null;
					if (SubmittedOn.HasValue)
						{
						lExpectedDate = SubmittedOn.Value.AddMonths(1);
						}
					
					foreach (VendorServiceCommission lComm in this.Commissions.Where(c => c.CommissionType == PaymentTypeEnum.Submission).ToList())
						{
						lComm.DateExpected = lExpectedDate;
						
						foreach (SaleCommission lSaleComm in lComm.SaleCommissions) { lSaleComm.DateExpected = lExpectedDate; }
						
						}
					}
}
		}

		/// <summary>
		/// Example: a vendor total of 500 and a sale total of 300 give retained earnings of 200;
		/// the alias computes the same difference in queries.
		/// </summary>
		[PersistentAlias(@"TotalVendorCommissions - TotalSaleCommissions")]			
		[Format(@"c2")]			
		[SecureField(@"SupplierCommissionPaymentAccessView")]
		public decimal TotalRetainedEarnings { get { return this.TotalVendorCommissions - this.TotalSaleCommissions; } }

		[PersistentAlias(@"TotalVendorCommissionsSubmitted - TotalSaleCommissionsSubmitted")]			
		[Format(@"c2")]			
		[SecureField(@"SupplierCommissionPaymentAccessView")]
		public decimal TotalRetainedEarningsSubmitted { get { return this.TotalVendorCommissionsSubmitted - this.TotalSaleCommissionsSubmitted; } }

		/// <summary>
		/// Every row in Commissions belongs to this service, so the filter yields all rows or none.
		/// A cancelled or superseded service reports zero here, and its frozen amounts remain only
		/// in the historic totals.
		/// </summary>
		[PersistentAlias(@"Commissions[VendorService.IsCancelled = False AND VendorService.IsSuperceded = False].Sum(RetainedEarningsPaid)")]			
		[Format(@"c2")]			
		[SecureField(@"SupplierCommissionPaymentAccessView")]
		public decimal TotalRetainedEarningsPaid
		{ 
			get {
				return this.Commissions.Where(c => !c.VendorService.IsCancelled && !c.VendorService.IsSuperceded).Sum(c => c.RetainedEarningsPaid);
				} 
			}

		[PersistentAlias(@"TotalRetainedEarningsSubmitted - TotalRetainedEarningsPaid")]			
		[Format(@"c2")]			
		[SecureField(@"SupplierCommissionPaymentAccessView")]
		public decimal TotalRetainedEarningsAwaitingPayment { get { return this.TotalRetainedEarningsSubmitted - this.TotalRetainedEarningsPaid; } }

		[PersistentAlias(@"TotalRetainedEarnings - TotalRetainedEarningsSubmitted")]			
		[Format(@"c2")]			
		[SecureField(@"SupplierCommissionPaymentAccessView")]
		public decimal TotalRetainedEarningsPending { get { return this.TotalRetainedEarnings - this.TotalRetainedEarningsSubmitted; } }

		/// <summary>
		/// Uses the same live-service filter as the other summed totals; the alias repeats it as
		/// criteria for queries.
		/// </summary>
		[PersistentAlias(@"Commissions[VendorService.IsCancelled = False AND VendorService.IsSuperceded = False].Sum(TotalSaleCommissions)")]			
		[Format(@"c2")]			
		[SecureField(@"SaleCommissionAccessView")]
		public decimal TotalSaleCommissions { get { return this.Commissions.Where(c => !c.VendorService.IsCancelled && !c.VendorService.IsSuperceded).Sum(c => c.TotalSaleCommissions); } }

		/// <summary>
		/// Example: a total of 300 with 100 submitted leaves 200 pending, but with nothing
		/// submitted the pending amount is 0, not 300. TotalVendorCommissionsPending has no such
		/// guard.
		/// </summary>
		[PersistentAlias(@"Iif(TotalSaleCommissionsSubmitted <> 0, TotalSaleCommissions - TotalSaleCommissionsSubmitted, ToDecimal(0))")]			
		[Format(@"c2")]			
		[SecureField(@"SaleCommissionAccessView")]
		public decimal TotalSaleCommissionsPending { get { return this.TotalSaleCommissionsSubmitted != 0 ? this.TotalSaleCommissions - this.TotalSaleCommissionsSubmitted : 0; } }

		[PersistentAlias(@"Commissions[VendorService.IsCancelled = False AND VendorService.IsSuperceded = False].Sum(TotalSaleCommissionsPaid)")]			
		[Format(@"c2")]			
		[SecureField(@"SaleCommissionAccessView")]
		public decimal TotalSaleCommissionsPaid
		{ 
			get {
				return this.Commissions.Where(c => !c.VendorService.IsCancelled && !c.VendorService.IsSuperceded).Sum(c => c.TotalSaleCommissionsPaid);
				} 
			}

		/// <summary>
		/// Example: 100 submitted with 40 paid leaves 60 awaiting payment.
		/// </summary>
		[PersistentAlias(@"TotalSaleCommissionsSubmitted - TotalSaleCommissionsPaid")]			
		[Format(@"c2")]			
		[SecureField(@"SaleCommissionAccessView")]
		public decimal TotalSaleCommissionsAwaitingPayment { get { return this.TotalSaleCommissionsSubmitted - this.TotalSaleCommissionsPaid; } }

		/// <summary>
		/// Has no backing field, so UpdateCommissions, the IsSubmitted setter and the collection
		/// handler each announce it explicitly.
		/// </summary>
		[PersistentAlias(@"Commissions[VendorService.IsCancelled = False AND VendorService.IsSuperceded = False].Sum(TotalSaleCommissionsSubmitted)")]			
		[Format(@"c2")]			
		[SecureField(@"SaleCommissionAccessView")]
		public decimal TotalSaleCommissionsSubmitted
		{ 
			get {
				return this.Commissions.Where(c => !c.VendorService.IsCancelled && !c.VendorService.IsSuperceded).Sum(c => c.TotalSaleCommissionsSubmitted);
				} 
			}

		/// <summary>
		/// Sums each row's Amount for a live service and feeds the vendor pending and retained
		/// figures.
		/// </summary>
		[PersistentAlias(@"Commissions[VendorService.IsCancelled = False AND VendorService.IsSuperceded = False].Sum(Amount)")]			
		[Format(@"c2")]			
		[SecureField(@"SupplierCommissionPaymentAccessView")]
		public decimal TotalVendorCommissions
		{ 
			get {
				return this.Commissions.Where(c => !c.VendorService.IsCancelled && !c.VendorService.IsSuperceded).Sum(c => c.Amount);
				} 
			}

		[Format(@"c2")]			
		[PersistentAlias(@"Commissions[VendorService.IsCancelled = False AND VendorService.IsSuperceded = False].Sum(AmountPaid)")]			
		[SecureField(@"SupplierCommissionPaymentAccessView")]
		public decimal TotalVendorCommissionsPaid
		{ 
			get {
				return this.Commissions.Where(c => !c.VendorService.IsCancelled && !c.VendorService.IsSuperceded).Sum(c => c.AmountPaid);
				} 
			}

		[Format(@"c2")]			
		[PersistentAlias(@"TotalVendorCommissionsSubmitted - TotalVendorCommissionsPaid")]			
		[SecureField(@"SupplierCommissionPaymentAccessView")]
		public decimal TotalVendorCommissionsAwaitingPayment { get { return this.TotalVendorCommissionsSubmitted - this.TotalVendorCommissionsPaid; } }

		/// <summary>
		/// Example: 500 in total with 200 submitted leaves 300 pending, and the full total counts
		/// as pending when nothing is submitted yet.
		/// </summary>
		[Format(@"c2")]			
		[PersistentAlias(@"TotalVendorCommissions - TotalVendorCommissionsSubmitted")]			
		[SecureField(@"SupplierCommissionPaymentAccessView")]
		public decimal TotalVendorCommissionsPending { get { return this.TotalVendorCommissions - this.TotalVendorCommissionsSubmitted; } }

		[PersistentAlias(@"Commissions[VendorService.IsCancelled = False AND VendorService.IsSuperceded = False].Sum(AmountSubmitted)")]			
		[Format(@"c2")]			
		[SecureField(@"SupplierCommissionPaymentAccessView")]
		public decimal TotalVendorCommissionsSubmitted
		{ 
			get {
				return this.Commissions.Where(c => !c.VendorService.IsCancelled && !c.VendorService.IsSuperceded).Sum(c => c.AmountSubmitted);
				} 
			}

		[Size(100), Indexed]			
		public string UniqueID { get => fUniqueID; set => SetPropertyValue(nameof(UniqueID), ref fUniqueID, value); }

		/// <summary>
		/// Standard slot setter; the rows built for this slot carry negated base amounts.
		/// </summary>
		public VendorServiceProduct UpgradeFromService { get => fUpgradeFromService; 
			set {
				VendorServiceProduct fPrevious = UpgradeFromService;
				SetPropertyValue(nameof(UpgradeFromService), ref fUpgradeFromService, value);
				if (IsReady() && Object.ReferenceEquals(fPrevious, UpgradeFromService) == false)
					{
					UpdateCommissions(false);
					}
				}
}

		[PersistentAlias(@"fWithheldBy")]			
		public User WithheldBy { get { return fWithheldBy; } }

		[PersistentAlias(@"fWithheldOn")]			
		public DateTime? WithheldOn { get { return fWithheldOn; } }

		[Size(255)]			
		public string WithheldReason { get => fWithheldReason; set => SetPropertyValue(nameof(WithheldReason), ref fWithheldReason, value); }

		/// <summary>
		/// Created on first access and reused for every later criteria build.
		/// </summary>
		public static FieldsClass Fields { get { if (fFields == null) { fFields = new FieldsClass(); } return fFields; } }
		
		static FieldsClass fFields;
	}	
}

namespace Expand.Data.Objects
{
	/// <summary>
	/// [Obsolete("Use ProposedDevice instead")]
	/// </summary>
	public partial class VendorService
	{		
	   /// <summary>
	   /// Read-only alias of ProposedDevice, hidden from browsing; its FieldsClass operand is
	   /// marked obsolete too.
	   /// </summary>
	   [PersistentAlias(@"ProposedDevice"), Obsolete("Use ProposedDevice instead"), Browsable(false)]
		public string Device => ProposedDevice;

		/// <summary>
		/// Builds criteria operands for this class. Each property passes its field name through
		/// GetNestedName. Reference properties return the target class's FieldsClass, so a path
		/// such as Fields.Product can be extended with the product's own fields.
		/// </summary>
		public class FieldsClass : BaseTaxableObject.FieldsClass
		{
			/// <summary>
			/// The names include the private f-prefixed persistent fields, so criteria can address
			/// columns that have no public property.
			/// </summary>
			public const string
			fHistoricTotalSaleCommissionFieldName = @"fHistoricTotalSaleCommission",
			fHistoricTotalVendorCommissionFieldName = @"fHistoricTotalVendorCommission",
			fTotalPaymentCountFieldName = @"fTotalPaymentCount",
			fTotalPaymentsFieldName = @"fTotalPayments",
			fWithheldByFieldName = @"fWithheldBy",
			fWithheldOnFieldName = @"fWithheldOn",
			IDFieldName = @"ID",
			AnnualRetailRevenueFieldName = @"AnnualRetailRevenue",
			AroProductFieldName = @"AroProduct",
			BonusProductFieldName = @"BonusProduct",
			CancelledByFieldName = @"CancelledBy",
			CancelledDateFieldName = @"CancelledDate",
			CancelledOnFieldName = @"CancelledOn",
			ClaimReferenceFieldName = @"ClaimReference",
			CommentFieldName = @"Comment",
			CommissionsFieldName = @"Commissions",
			ContractTypeFieldName = @"ContractType",
			DeviceProductFieldName = @"DeviceProduct",
			DeviceProductCostFieldName = @"DeviceProductCost",
			DeviceProductSellFieldName = @"DeviceProductSell",
			DeviceProductStockFieldName = @"DeviceProductStock",
			HistoricTotalSaleCommissionFieldName = @"HistoricTotalSaleCommission",
			HistoricTotalVendorCommissionFieldName = @"HistoricTotalVendorCommission",
			ImportLineNumberFieldName = @"ImportLineNumber",
			InstallationProductFieldName = @"InstallationProduct",
			IsCancelledFieldName = @"IsCancelled",
			IsCompletedFieldName = @"IsCompleted",
			IsManualCommissionFieldName = @"IsManualCommission",
			IsMobileFieldName = @"IsMobile",
			IsReadyForProcessingFieldName = @"IsReadyForProcessing",
			IsRestrictedFieldName = @"IsRestricted",
			IsSinglePaymentFieldName = @"IsSinglePayment",
			IsSubmittedFieldName = @"IsSubmitted",
			IsSupercededFieldName = @"IsSuperceded",
			IsWithheldFieldName = @"IsWithheld",
			MroProductFieldName = @"MroProduct",
			NotesFieldName = @"Notes",
			OnceOffRetailRevenueFieldName = @"OnceOffRetailRevenue",
			OrderLineNumberFieldName = @"OrderLineNumber",
			OrderNumberFieldName = @"OrderNumber",
			ProductFieldName = @"Product",
			ProductAliasFieldName = @"ProductAlias",
			ProductCodeFieldName = @"ProductCode",
			ProductTitleFieldName = @"ProductTitle",
			ProposedDeviceFieldName = @"ProposedDevice",
			ProposedSerialNumberFieldName = @"ProposedSerialNumber",
			ProvisionedDateFieldName = @"ProvisionedDate",
			QuantityFieldName = @"Quantity",
			QuoteToolAttachmentFieldName = @"QuoteToolAttachment",
			ReferenceNumberFieldName = @"ReferenceNumber",
			SaleFieldName = @"Sale",
			SaleCommissionMultiplierFieldName = @"SaleCommissionMultiplier",
			SaleIdFieldName = @"SaleId",
			SaleRevisionFieldName = @"SaleRevision",
			ServiceNumberFieldName = @"ServiceNumber",
			ServiceQualificationFieldName = @"ServiceQualification",
			ServiceTypeFieldName = @"ServiceType",
			SiteFieldName = @"Site",
			SpecificDealerAssignmentsFieldName = @"SpecificDealerAssignments",
			SubmissionDateFieldName = @"SubmissionDate",
			SubmittedByFieldName = @"SubmittedBy",
			SubmittedOnFieldName = @"SubmittedOn",
			TotalRetainedEarningsFieldName = @"TotalRetainedEarnings",
			TotalRetainedEarningsSubmittedFieldName = @"TotalRetainedEarningsSubmitted",
			TotalRetainedEarningsPaidFieldName = @"TotalRetainedEarningsPaid",
			TotalSaleCommissionsFieldName = @"TotalSaleCommissions",
			TotalSaleCommissionsPendingFieldName = @"TotalSaleCommissionsPending",
			TotalSaleCommissionsPaidFieldName = @"TotalSaleCommissionsPaid",
			TotalSaleCommissionsAwaitingPaymentFieldName = @"TotalSaleCommissionsAwaitingPayment",
			TotalSaleCommissionsSubmittedFieldName = @"TotalSaleCommissionsSubmitted",
			TotalVendorCommissionsFieldName = @"TotalVendorCommissions",
			TotalVendorCommissionsPaidFieldName = @"TotalVendorCommissionsPaid",
			TotalVendorCommissionsSubmittedFieldName = @"TotalVendorCommissionsSubmitted",
			UniqueIDFieldName = @"UniqueID",
			UpgradeFromServiceFieldName = @"UpgradeFromService",
			WithheldByFieldName = @"WithheldBy",
			WithheldOnFieldName = @"WithheldOn",
			WithheldReasonFieldName = @"WithheldReason",
			DeviceFieldName = @"Device";

			/// <summary>
			/// The string form hands a property name to the base, which is how the reference
			/// properties below build nested instances.
			/// </summary>
			public FieldsClass() { }

			public FieldsClass(string propertyName) : base(propertyName) { }

			/// <summary>
			/// Operands over private fields let queries filter directly on historic totals and
			/// payment counts.
			/// </summary>
			public OperandProperty fHistoricTotalSaleCommission { get { return new OperandProperty(GetNestedName(fHistoricTotalSaleCommissionFieldName)); } }
			
			public OperandProperty fHistoricTotalVendorCommission { get { return new OperandProperty(GetNestedName(fHistoricTotalVendorCommissionFieldName)); } }
			
			public OperandProperty fTotalPaymentCount { get { return new OperandProperty(GetNestedName(fTotalPaymentCountFieldName)); } }
			
			public OperandProperty fTotalPayments { get { return new OperandProperty(GetNestedName(fTotalPaymentsFieldName)); } }
			
			/// <summary>
			/// Reference fields return the target's FieldsClass so further members can be appended
			/// to the path.
			/// </summary>
			public User.FieldsClass fWithheldBy { get { return new User.FieldsClass(GetNestedName(fWithheldByFieldName)); } }
			
			public OperandProperty fWithheldOn { get { return new OperandProperty(GetNestedName(fWithheldOnFieldName)); } }
			
			public OperandProperty ID { get { return new OperandProperty(GetNestedName(IDFieldName)); } }
			
			public OperandProperty AnnualRetailRevenue { get { return new OperandProperty(GetNestedName(AnnualRetailRevenueFieldName)); } }
			
			public VendorServiceProduct.FieldsClass AroProduct { get { return new VendorServiceProduct.FieldsClass(GetNestedName(AroProductFieldName)); } }
			
			public VendorServiceProduct.FieldsClass BonusProduct { get { return new VendorServiceProduct.FieldsClass(GetNestedName(BonusProductFieldName)); } }
			
			public User.FieldsClass CancelledBy { get { return new User.FieldsClass(GetNestedName(CancelledByFieldName)); } }
			
			public OperandProperty CancelledDate { get { return new OperandProperty(GetNestedName(CancelledDateFieldName)); } }
			
			public OperandProperty CancelledOn { get { return new OperandProperty(GetNestedName(CancelledOnFieldName)); } }
			
			public OperandProperty ClaimReference { get { return new OperandProperty(GetNestedName(ClaimReferenceFieldName)); } }
			
			public OperandProperty Comment { get { return new OperandProperty(GetNestedName(CommentFieldName)); } }
			
			/// <summary>
			/// Collections are exposed as plain operands, suitable for aggregate criteria such as
			/// the Commissions sums in the aliases above.
			/// </summary>
			public OperandProperty Commissions { get { return new OperandProperty(GetNestedName(CommissionsFieldName)); } }
			
			public OperandProperty ContractType { get { return new OperandProperty(GetNestedName(ContractTypeFieldName)); } }
			
			public VendorServiceProduct.FieldsClass DeviceProduct { get { return new VendorServiceProduct.FieldsClass(GetNestedName(DeviceProductFieldName)); } }
			
			public OperandProperty DeviceProductCost { get { return new OperandProperty(GetNestedName(DeviceProductCostFieldName)); } }
			
			public OperandProperty DeviceProductSell { get { return new OperandProperty(GetNestedName(DeviceProductSellFieldName)); } }
			
			public VendorServiceProductStock.FieldsClass DeviceProductStock { get { return new VendorServiceProductStock.FieldsClass(GetNestedName(DeviceProductStockFieldName)); } }
			
			public OperandProperty HistoricTotalSaleCommission { get { return new OperandProperty(GetNestedName(HistoricTotalSaleCommissionFieldName)); } }
			
			public OperandProperty HistoricTotalVendorCommission { get { return new OperandProperty(GetNestedName(HistoricTotalVendorCommissionFieldName)); } }
			
			public OperandProperty ImportLineNumber { get { return new OperandProperty(GetNestedName(ImportLineNumberFieldName)); } }
			
			public VendorServiceProduct.FieldsClass InstallationProduct { get { return new VendorServiceProduct.FieldsClass(GetNestedName(InstallationProductFieldName)); } }
			
			public OperandProperty IsCancelled { get { return new OperandProperty(GetNestedName(IsCancelledFieldName)); } }
			
			public OperandProperty IsCompleted { get { return new OperandProperty(GetNestedName(IsCompletedFieldName)); } }
			
			public OperandProperty IsManualCommission { get { return new OperandProperty(GetNestedName(IsManualCommissionFieldName)); } }
			
			public OperandProperty IsMobile { get { return new OperandProperty(GetNestedName(IsMobileFieldName)); } }
			
			public OperandProperty IsReadyForProcessing { get { return new OperandProperty(GetNestedName(IsReadyForProcessingFieldName)); } }
			
			public OperandProperty IsRestricted { get { return new OperandProperty(GetNestedName(IsRestrictedFieldName)); } }
			
			public OperandProperty IsSinglePayment { get { return new OperandProperty(GetNestedName(IsSinglePaymentFieldName)); } }
			
			public OperandProperty IsSubmitted { get { return new OperandProperty(GetNestedName(IsSubmittedFieldName)); } }
			
			public OperandProperty IsSuperceded { get { return new OperandProperty(GetNestedName(IsSupercededFieldName)); } }
			
			public OperandProperty IsWithheld { get { return new OperandProperty(GetNestedName(IsWithheldFieldName)); } }
			
			public VendorServiceProduct.FieldsClass MroProduct { get { return new VendorServiceProduct.FieldsClass(GetNestedName(MroProductFieldName)); } }
			
			public OperandProperty Notes { get { return new OperandProperty(GetNestedName(NotesFieldName)); } }
			
			public OperandProperty OnceOffRetailRevenue { get { return new OperandProperty(GetNestedName(OnceOffRetailRevenueFieldName)); } }
			
			public OperandProperty OrderLineNumber { get { return new OperandProperty(GetNestedName(OrderLineNumberFieldName)); } }
			
			public OperandProperty OrderNumber { get { return new OperandProperty(GetNestedName(OrderNumberFieldName)); } }
			
			public VendorServiceProduct.FieldsClass Product { get { return new VendorServiceProduct.FieldsClass(GetNestedName(ProductFieldName)); } }
			
			public VendorServiceProduct.FieldsClass ProductAlias { get { return new VendorServiceProduct.FieldsClass(GetNestedName(ProductAliasFieldName)); } }
			
			public OperandProperty ProductCode { get { return new OperandProperty(GetNestedName(ProductCodeFieldName)); } }
			
			public OperandProperty ProductTitle { get { return new OperandProperty(GetNestedName(ProductTitleFieldName)); } }
			
			public OperandProperty ProposedDevice { get { return new OperandProperty(GetNestedName(ProposedDeviceFieldName)); } }
			
			public OperandProperty ProposedSerialNumber { get { return new OperandProperty(GetNestedName(ProposedSerialNumberFieldName)); } }
			
			public OperandProperty ProvisionedDate { get { return new OperandProperty(GetNestedName(ProvisionedDateFieldName)); } }
			
			public OperandProperty Quantity { get { return new OperandProperty(GetNestedName(QuantityFieldName)); } }
			
			public Attachment.FieldsClass QuoteToolAttachment { get { return new Attachment.FieldsClass(GetNestedName(QuoteToolAttachmentFieldName)); } }
			
			public OperandProperty ReferenceNumber { get { return new OperandProperty(GetNestedName(ReferenceNumberFieldName)); } }
			
			/// <summary>
			/// This is the value the Sale property passes to GetDelayedPropertyValue and
			/// SetDelayedPropertyValue, and SaleId passes to GetRawId.
			/// </summary>
			public Sale.FieldsClass Sale { get { return new Sale.FieldsClass(GetNestedName(SaleFieldName)); } }
			
			public OperandProperty SaleCommissionMultiplier { get { return new OperandProperty(GetNestedName(SaleCommissionMultiplierFieldName)); } }
			
			public OperandProperty SaleId { get { return new OperandProperty(GetNestedName(SaleIdFieldName)); } }
			
			public OperandProperty SaleRevision { get { return new OperandProperty(GetNestedName(SaleRevisionFieldName)); } }
			
			public OperandProperty ServiceNumber { get { return new OperandProperty(GetNestedName(ServiceNumberFieldName)); } }
			
			public VendorServiceQualification.FieldsClass ServiceQualification { get { return new VendorServiceQualification.FieldsClass(GetNestedName(ServiceQualificationFieldName)); } }
			
			public OperandProperty ServiceType { get { return new OperandProperty(GetNestedName(ServiceTypeFieldName)); } }
			
			public Entity.FieldsClass Site { get { return new Entity.FieldsClass(GetNestedName(SiteFieldName)); } }
			
			public OperandProperty SpecificDealerAssignments { get { return new OperandProperty(GetNestedName(SpecificDealerAssignmentsFieldName)); } }
			
			public OperandProperty SubmissionDate { get { return new OperandProperty(GetNestedName(SubmissionDateFieldName)); } }
			
			public User.FieldsClass SubmittedBy { get { return new User.FieldsClass(GetNestedName(SubmittedByFieldName)); } }
			
			public OperandProperty SubmittedOn { get { return new OperandProperty(GetNestedName(SubmittedOnFieldName)); } }
			
			public OperandProperty TotalRetainedEarnings { get { return new OperandProperty(GetNestedName(TotalRetainedEarningsFieldName)); } }
			
			public OperandProperty TotalRetainedEarningsSubmitted { get { return new OperandProperty(GetNestedName(TotalRetainedEarningsSubmittedFieldName)); } }
			
			public OperandProperty TotalRetainedEarningsPaid { get { return new OperandProperty(GetNestedName(TotalRetainedEarningsPaidFieldName)); } }
			
			public OperandProperty TotalSaleCommissions { get { return new OperandProperty(GetNestedName(TotalSaleCommissionsFieldName)); } }
			
			public OperandProperty TotalSaleCommissionsPending { get { return new OperandProperty(GetNestedName(TotalSaleCommissionsPendingFieldName)); } }
			
			public OperandProperty TotalSaleCommissionsPaid { get { return new OperandProperty(GetNestedName(TotalSaleCommissionsPaidFieldName)); } }
			
			public OperandProperty TotalSaleCommissionsAwaitingPayment { get { return new OperandProperty(GetNestedName(TotalSaleCommissionsAwaitingPaymentFieldName)); } }
			
			public OperandProperty TotalSaleCommissionsSubmitted { get { return new OperandProperty(GetNestedName(TotalSaleCommissionsSubmittedFieldName)); } }
			
			public OperandProperty TotalVendorCommissions { get { return new OperandProperty(GetNestedName(TotalVendorCommissionsFieldName)); } }
			
			public OperandProperty TotalVendorCommissionsPaid { get { return new OperandProperty(GetNestedName(TotalVendorCommissionsPaidFieldName)); } }
			
			public OperandProperty TotalVendorCommissionsSubmitted { get { return new OperandProperty(GetNestedName(TotalVendorCommissionsSubmittedFieldName)); } }
			
			public OperandProperty UniqueID { get { return new OperandProperty(GetNestedName(UniqueIDFieldName)); } }
			
			public VendorServiceProduct.FieldsClass UpgradeFromService { get { return new VendorServiceProduct.FieldsClass(GetNestedName(UpgradeFromServiceFieldName)); } }
			
			public User.FieldsClass WithheldBy { get { return new User.FieldsClass(GetNestedName(WithheldByFieldName)); } }
			
			public OperandProperty WithheldOn { get { return new OperandProperty(GetNestedName(WithheldOnFieldName)); } }
			
			public OperandProperty WithheldReason { get { return new OperandProperty(GetNestedName(WithheldReasonFieldName)); } }
			/// <summary>
			/// Serves criteria that still use the Device name, which resolves through the
			/// ProposedDevice alias.
			/// </summary>
			[Obsolete]
			public OperandProperty Device { get { return new OperandProperty(GetNestedName(DeviceFieldName)); } }
		}
	}
}
