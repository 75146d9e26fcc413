/*
 * Represents one service line on a sale as a persisted XPO object and rebuilds its commission rows
 * from up to seven product slots. UpdateCommissions stamps a fresh UpdateSeq and swaps dated
 * products for ones valid at GetBestSubmissionDate. It then calls UpdateCommissionForProduct once
 * per slot, and each call creates or reuses rows in Commissions, stamps them and recalculates
 * them. The pass ends by deleting unstamped non-manual rows, and cancelled or superseded services
 * first add their submitted amounts to the historic totals. UpdateMultiplier sets the sale
 * multiplier and reapplies vendor multipliers, and OnDeleting removes the sale's contracts and
 * call plans that point here.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Attributes.Data;
using Expand.Extensions;
using System;
using System.Linq;

namespace Expand.Data.Objects
{
	[AttachmentSupported(AttachmentType.Agreement)]
	[Persistent(@"tblVendorService")]
	public partial class VendorService : BaseTaxableObject
	{
		/// <summary>
		/// Optional whole-number percentages for the service, installation and bonus slots. When
		/// set, they replace the descriptor's payment percent, and any value below 100 makes that
		/// slot pay as two split rows.
		/// </summary>
		private int? fOverrideBonusCommissionPercent;
		private int? fOverrideServiceCommissionPercent;
		private int? fOverrideInstallationCommissionPercent;
		public int? OverrideServiceCommissionPercent { get => fOverrideServiceCommissionPercent; set => SetPropertyValue(nameof(OverrideServiceCommissionPercent), ref fOverrideServiceCommissionPercent, value); }
		public int? OverrideInstallationCommissionPercent { get => fOverrideInstallationCommissionPercent; set => SetPropertyValue(nameof(OverrideInstallationCommissionPercent), ref fOverrideInstallationCommissionPercent, value); }
		public int? OverrideBonusCommissionPercent { get => fOverrideBonusCommissionPercent; set => SetPropertyValue(nameof(OverrideBonusCommissionPercent), ref fOverrideBonusCommissionPercent, value); }


		/// <summary>
		/// Subscribing here makes every add or remove on Commissions raise change notices for the
		/// submitted totals. The finalizer at the end detaches the handler.
		/// </summary>
		public VendorService(UnitOfWork Session)
			: base(Session)
		{
			this.Commissions.CollectionChanged += CommissionsChanged;
		}

		/// <summary>
		/// XPO calls this only for newly created objects, so loaded records keep their stored
		/// revision and quantity while a new service starts at revision 0 with a quantity of 1.
		/// </summary>
		public override void AfterConstruction()
		{
			base.AfterConstruction();
			this.SaleRevision = 0;
			this.Quantity = 1;
		}

		/// <summary>
		/// A submitted service that is not yet cancelled is cancelled rather than deleted unless
		/// OverrideCancel is passed, and any service cancelled by the time of the next check is
		/// kept. Trace: submitted, not cancelled and no override sets IsCancelled and returns,
		/// while the same service with OverrideCancel is deleted.
		/// </summary>
		public void Delete(bool CommitChanges = true, bool OverrideCancel = false)
		{
			if (this.IsSubmitted & !this.IsCancelled & !OverrideCancel)
			{
				this.IsCancelled = true;
			}

			if (this.IsCancelled)
			{
				return;
			}
			base.Delete(CommitChanges);
		}

		public override AttachmentType GetAttachmentType()
		{
			return AttachmentType.NotSupported;
		}

		/// <summary>
		/// Falls back in order through the service's SubmissionDate, its SubmittedOn stamp, the
		/// sale's submission date and the sale's sold date. It uses the current time when none of
		/// these gives a value. Commission recalculation and multiplier lookups use this date to
		/// pick dated products and rates.
		/// </summary>
		public DateTime GetBestSubmissionDate()
		{
			if (this.SubmissionDate.HasValue)
			{
				return this.SubmissionDate.Value;
			}
			if (this.SubmittedOn.HasValue)
			{
				return this.SubmittedOn.Value;
			}
			if (this.Sale?.SubmissionDate != null)
			{
				return this.Sale.SubmissionDate.Value;
			}
			return this.Sale?.SoldDate ?? DateTime.Now;
		}

		/// <summary>
		/// Labels which step of the GetBestSubmissionDate chain supplies the date. Both methods
		/// follow the same order, so a change to one needs the same change in the other.
		/// </summary>
		public string GetBestSubmissionDateSource()
		{
			if (this.SubmissionDate.HasValue)
			{
				return "Service Submission Date";
			}
			if (this.SubmittedOn.HasValue)
			{
				return "Service Submitted On Date";
			}
			if (this.Sale?.SubmissionDate != null)
			{
				return "Sale Submission Date";
			}
			if (this.Sale != null)
			{
				return "Sale Sold Date";
			}
			return "Current Time";
		}

		/// <summary>
		/// Unlike GetBestSubmissionDate, this chain puts the provisioned dates first and ends at
		/// the sale's SaleDate rather than its sold date. Example: a service with no dates of its
		/// own, on a sale with a provisioned date, returns that sale date; with no sale at all it
		/// returns the current time.
		/// </summary>
		public DateTime GetEffectiveDate()
		{
			DateTime lEffectiveDate = DateTime.Now;
			if (this.ProvisionedDate.HasValue)
			{
				lEffectiveDate = this.ProvisionedDate.Value;
			}
			else if (this.SubmissionDate.HasValue)
			{
				lEffectiveDate = this.SubmissionDate.Value;
			}
			else if (this.SubmittedOn.HasValue)
			{
				lEffectiveDate = this.SubmittedOn.Value;
			}
			else if (this.Sale?.ProvisionedDate != null)
			{
				lEffectiveDate = this.Sale.ProvisionedDate.Value;
			}
			else if (this.Sale?.SubmissionDate != null)
			{
				lEffectiveDate = this.Sale.SubmissionDate.Value;
			}
			else if (this.Sale != null)
			{
				lEffectiveDate = this.Sale.SaleDate;
			}
			return lEffectiveDate;
		}

		/// <summary>
		/// A service attached to a sale is read-only exactly when its sale is. Only a service with
		/// no sale uses the base rule.
		/// </summary>
		public override bool IsReadOnly()
		{
			if (this.Sale != null)
			{
				return this.Sale.IsReadOnly();
			}
			return base.IsReadOnly();
		}

		/// <summary>
		/// A fresh UpdateSeq marks the commissions touched in this pass. After all product slots,
		/// any non-manual commission still carrying an older sequence is deleted.
		/// </summary>
		public virtual void UpdateCommissions(bool ClearCommissions = false)
		{
			// The new sequence is compared against each row's UpdateSeq, and a row matches it only
			// if a slot call below stamps it. ClearCommissions only skips the dated product
			// refresh, because the slot calls always pass false.
			this.UpdateSeq = Guid.NewGuid();
			if (!ClearCommissions)
			{
				// Only the Product, UpgradeFromService, BonusProduct and InstallationProduct slots
				// are refreshed to a version valid on this date; the ARO, MRO and device slots
				// keep whatever is assigned. Each assignment goes through its property setter,
				// which may start its own recalculation when the object is ready.
				DateTime lBestSubmissionDate = this.GetBestSubmissionDate();
				if (this.Product != null && !this.Product.IsSubmissionDateValid(lBestSubmissionDate))
				{
					// Each product is replaced only when a dated match exists, so no slot becomes
					// null here.
					VendorServiceProduct lProduct = this.Session.FindObject<VendorServiceProduct>(this.Product.GetSubmissionDateCriteria(lBestSubmissionDate));
					if (lProduct != null)
					{
						this.Product = lProduct;
					}
				}
				// When no dated match is found, the coalesce reassigns the same product, and the
				// setter's reference check then skips any recalculation.
				if (this.UpgradeFromService != null && !this.UpgradeFromService.IsSubmissionDateValid(lBestSubmissionDate))
				{
					this.UpgradeFromService = this.Session.FindObject<VendorServiceProduct>(this.UpgradeFromService.GetSubmissionDateCriteria(lBestSubmissionDate)) ?? this.UpgradeFromService;
				}
				if (this.BonusProduct != null && !this.BonusProduct.IsSubmissionDateValid(lBestSubmissionDate))
				{
					this.BonusProduct = this.Session.FindObject<VendorServiceProduct>(this.BonusProduct.GetSubmissionDateCriteria(lBestSubmissionDate)) ?? this.BonusProduct;
				}
				if (this.InstallationProduct != null && !this.InstallationProduct.IsSubmissionDateValid(lBestSubmissionDate))
				{
					this.InstallationProduct = this.Session.FindObject<VendorServiceProduct>(this.InstallationProduct.GetSubmissionDateCriteria(lBestSubmissionDate)) ?? this.InstallationProduct;
				}
			}

			// Each slot is processed even when empty. With a sale present, a null product makes
			// that call delete all of the slot's rows, manual ones included.
			UpdateCommissionForProduct(VendorServiceCommission.ProductTypeEnum.ServiceProduct, this.Product, false);
			UpdateCommissionForProduct(VendorServiceCommission.ProductTypeEnum.UpgradeProduct, this.UpgradeFromService, false);
			UpdateCommissionForProduct(VendorServiceCommission.ProductTypeEnum.BonusProduct, this.BonusProduct, false);
			UpdateCommissionForProduct(VendorServiceCommission.ProductTypeEnum.AroProduct, this.AroProduct, false);
			UpdateCommissionForProduct(VendorServiceCommission.ProductTypeEnum.MroProduct, this.MroProduct, false);
			UpdateCommissionForProduct(VendorServiceCommission.ProductTypeEnum.InstallationProduct, this.InstallationProduct, false);
			UpdateCommissionForProduct(VendorServiceCommission.ProductTypeEnum.DeviceProduct, this.DeviceProduct, false);

			// Once every slot is stamped, any non-manual row not stamped in this pass belongs to a
			// product or split that no longer applies. Without a sale, nothing is touched.
			foreach (VendorServiceCommission lObsoleteCommission in this.Commissions.Where(c => this.Sale != null && c.UpdateSeq != this.UpdateSeq && !c.IsManualCommission).ToList())
			{
				lObsoleteCommission.Delete(false);
			}

			// The totals are computed getters with no backing field, so listeners only learn of
			// new values through these explicit notices.
			OnChanged(nameof(TotalSaleCommissions));
			OnChanged(nameof(TotalVendorCommissions));
			OnChanged(nameof(TotalSaleCommissionsSubmitted));
			OnChanged(nameof(TotalVendorCommissionsSubmitted));
		}

		/// <summary>
		/// Builds, reuses or removes the commission rows of one product slot. A null product turns
		/// the call into a full clear of that slot. Without a sale nothing happens at all, so no
		/// historic total is added either.
		/// </summary>
		private void UpdateCommissionForProduct(VendorServiceCommission.ProductTypeEnum ProductType, VendorServiceProduct vsProduct, bool ClearCommissions = false)
		{
			if (vsProduct == null)
			{
				ClearCommissions = true;
			}

			if (this.Sale == null)
			{
				return;
			}

			bool lUpdateCommissions = true;
			// Superseded or cancelled services freeze their totals. The submitted amounts for this
			// product type are added to the historic fields before the rows are deleted below, so
			// the fields total every product type and a later pass adds nothing for deleted rows.
			if (this.IsSuperceded | this.IsCancelled)
			{
				lUpdateCommissions = false;
				// Example: if this slot's rows report 50 and 30 in submitted sale commission, the
				// historic sale total grows by 80 before the rows are deleted.
				SetPropertyValue(nameof(this.fHistoricTotalSaleCommission), ref fHistoricTotalSaleCommission, fHistoricTotalSaleCommission + this.Commissions.Where(c => c.ProductType == ProductType).Sum(c => c.TotalSaleCommissionsSubmitted));
				SetPropertyValue(nameof(this.fHistoricTotalVendorCommission), ref fHistoricTotalVendorCommission, fHistoricTotalVendorCommission + this.Commissions.Where(c => c.ProductType == ProductType).Sum(c => c.AmountSubmitted));
			}

			// Selects this slot's rows, plus rows with the default product type when the slot is
			// the service slot, because the & binds tighter than the |. A true argument also
			// deletes manual rows; false deletes only non-manual ones.
			Action<bool> ClearManualCommissions = (lClearManualCommissions) =>
			{
				foreach (VendorServiceCommission c in this.Commissions.Where(c => c.ProductType == ProductType | ProductType == VendorServiceCommission.ProductTypeEnum.ServiceProduct & c.ProductType == default).ToList())
				{
					if (!c.IsManualCommission || lClearManualCommissions)
					{
						c.Delete(false);
					}
				}
			};

			// Trace: a manual service with a product deletes only this slot's non-manual rows. A
			// null product deletes manual rows as well. A frozen service that still has a product
			// keeps its manual rows.
			if (!lUpdateCommissions | ClearCommissions | this.IsManualCommission)
			{
				ClearManualCommissions(ClearCommissions);
			}

			if (!lUpdateCommissions | ClearCommissions)
			{
				return;
			}

			// Manual services never build rows from the product; at most they split the existing
			// row. Without an override the percent stays at 100 and nothing is split.
			if (this.IsManualCommission)
			{
				int lManualCommissionPercent = 100;
				if (ProductType == VendorServiceCommission.ProductTypeEnum.ServiceProduct)
				{
					if (this.OverrideServiceCommissionPercent.HasValue)
					{
						lManualCommissionPercent = this.OverrideServiceCommissionPercent.Value;
					}
				}
				if (ProductType == VendorServiceCommission.ProductTypeEnum.InstallationProduct)
				{
					if (this.OverrideInstallationCommissionPercent.HasValue)
					{
						lManualCommissionPercent = this.OverrideInstallationCommissionPercent.Value;
					}
				}
				if (ProductType == VendorServiceCommission.ProductTypeEnum.BonusProduct)
				{
					if (this.OverrideBonusCommissionPercent.HasValue)
					{
						lManualCommissionPercent = this.OverrideBonusCommissionPercent.Value;
					}
				}

				// The split happens only when exactly one commission exists across the whole
				// collection, not per product type. Example: override 60 sets the existing row to
				// 0.60 and adds a manual row at 0.40 with the same base amounts and multiplier.
				if (lManualCommissionPercent < 100)
				{
					if (this.Commissions.Count == 1)
					{
						Commissions[0].CommissionPercent = (decimal)lManualCommissionPercent / 100;
						VendorServiceCommission lSplitCommission = new VendorServiceCommission(this.Session);
						lSplitCommission.IsManualCommission = true;
						lSplitCommission.CommissionPercent = 1 - Commissions[0].CommissionPercent;
						lSplitCommission.BaseSaleCommission = Commissions[0].BaseSaleCommission;
						lSplitCommission.BaseVendorCommission = Commissions[0].BaseVendorCommission;
						lSplitCommission.VendorCommissionMultiplier = Commissions[0].VendorCommissionMultiplier;
						this.Commissions.Add(lSplitCommission);
						// The split row is marked manual, so the obsolete sweep in
						// UpdateCommissions keeps it even though it never receives this pass's
						// UpdateSeq.
						lSplitCommission.UpdateCommissions(false);
					}

				}
				return;
			}

			// Example: a descriptor paying 70 percent as of the date, with no override, gives two
			// rows at 0.70 and 0.30. An override of 100 on the service slot gives one row at 1.00,
			// whatever the descriptor says.
			DateTime lBestSubmissionDate = this.GetBestSubmissionDate();
			int lCommissionSplitGroup = 1;
			int lPaymentWholePercentAsOf = 100;
			if (vsProduct.Descriptor != null)
			{
				lPaymentWholePercentAsOf = vsProduct.Descriptor.PaymentWholePercentAsOf(lBestSubmissionDate);
			}
			if (ProductType == VendorServiceCommission.ProductTypeEnum.ServiceProduct)
			{
				if (this.OverrideServiceCommissionPercent.HasValue)
				{
					lPaymentWholePercentAsOf = this.OverrideServiceCommissionPercent.Value;
				}
			}
			if (ProductType == VendorServiceCommission.ProductTypeEnum.InstallationProduct)
			{
				if (this.OverrideInstallationCommissionPercent.HasValue)
				{
					lPaymentWholePercentAsOf = this.OverrideInstallationCommissionPercent.Value;
				}
			}
			if (ProductType == VendorServiceCommission.ProductTypeEnum.BonusProduct)
			{
				if (this.OverrideBonusCommissionPercent.HasValue)
				{
					lPaymentWholePercentAsOf = this.OverrideBonusCommissionPercent.Value;
				}
			}

			if (lPaymentWholePercentAsOf < 100)
			{
				lCommissionSplitGroup = 2;
			}

			for (int i = 1; i <= lCommissionSplitGroup; i++)
			{
				// The second row takes the remainder, so the two split percents always add up to
				// 100.
				int lSplitCommissionPercent = i == 1 ? lPaymentWholePercentAsOf : 100 - lPaymentWholePercentAsOf;
				decimal lCommissionPercent = (decimal)lSplitCommissionPercent / 100;
				// The Mobility and ComplexData checks read the service type of this.Product. The
				// upgrade slot therefore follows the main service's type, not the type of
				// UpgradeFromService.
				PaymentTypeEnum CommissionType = PaymentTypeEnum.Incentive;
				// For ComplexData service and upgrade lines, a split pays a Submission part and
				// then a Completion part. Other types keep one payment type for both split rows.
				if (ProductType == VendorServiceCommission.ProductTypeEnum.MroProduct | ProductType == VendorServiceCommission.ProductTypeEnum.AroProduct | ProductType == VendorServiceCommission.ProductTypeEnum.DeviceProduct)
				{
					CommissionType = PaymentTypeEnum.Reimbursement;
				}
				else if (ProductType == VendorServiceCommission.ProductTypeEnum.BonusProduct)
				{
					CommissionType = PaymentTypeEnum.Bonus;
				}
				else if ((ProductType == VendorServiceCommission.ProductTypeEnum.ServiceProduct | ProductType == VendorServiceCommission.ProductTypeEnum.UpgradeProduct) && this.Product?.ServiceType == VendorServiceTypeEnum.Mobility)
				{
					CommissionType = PaymentTypeEnum.Incentive;
				}
				else if ((ProductType == VendorServiceCommission.ProductTypeEnum.ServiceProduct | ProductType == VendorServiceCommission.ProductTypeEnum.UpgradeProduct) && this.Product?.ServiceType == VendorServiceTypeEnum.ComplexData)
				{
					// Only lSplitCommissionPercent is tested here. Example: a percent of 0 still
					// splits, giving row 1 at 0 as Submission and row 2 at 100 as Incentive.
					if (lSplitCommissionPercent == 100)
					{
						CommissionType = PaymentTypeEnum.Incentive;
					}
					else if (i == 1)
					{
						CommissionType = PaymentTypeEnum.Submission;
					}
					else if (i == 2)
					{
						CommissionType = PaymentTypeEnum.Completion;
					}
				}
				// Existing rows are reused by payment type and product type, so repeated
				// recalculation updates them in place rather than adding duplicates. A row already
				// stamped in this pass is not reused, so each split row keeps its own.
				VendorServiceCommission lCommission = this.Commissions.Where(c => c.CommissionType == CommissionType & c.ProductType == ProductType & c.UpdateSeq != this.UpdateSeq).FirstOrDefault();
				if (lCommission == null)
				{
					lCommission = new VendorServiceCommission(this.Session);
					lCommission.Product = vsProduct;
					lCommission.ProductType = ProductType;
					// The type is set before the line is added, so its new dealer lines copy it.
					lCommission.CommissionType = CommissionType;
					this.Commissions.Add(lCommission);
				}

				// Reused rows are repointed at the slot's current product, which may differ from
				// the one they were created with.
				lCommission.Product = vsProduct;
				// The multiplier defaults to 1. Because | binds tighter than &&, the supplier test
				// covers all three types: installation, upgrade and service lines take the
				// supplier's dated multiplier only when the product has a supplier.
				lCommission.VendorCommissionMultiplier = 1;
				if (ProductType == VendorServiceCommission.ProductTypeEnum.InstallationProduct | ProductType == VendorServiceCommission.ProductTypeEnum.UpgradeProduct | ProductType == VendorServiceCommission.ProductTypeEnum.ServiceProduct && vsProduct.Supplier != null)
				{
					lCommission.VendorCommissionMultiplier = vsProduct.Supplier.GetMultiplier(vsProduct.ForVendorService(this), lBestSubmissionDate, 1);
				}

				// A device row pays no vendor commission while an MRO product is set.
				if (ProductType == VendorServiceCommission.ProductTypeEnum.DeviceProduct && MroProduct != null)
				{
					lCommission.VendorCommissionMultiplier = 0;
				}

				lCommission.BaseVendorCommission = vsProduct.TotalBaseVendorCommission;
				lCommission.BaseSaleCommission = vsProduct.TotalBaseSaleCommission;
				if (ProductType == VendorServiceCommission.ProductTypeEnum.DeviceProduct && this.DeviceProductSell > 0)
				{
					lCommission.BaseVendorCommission = vsProduct.TotalBaseVendorCommission;
					lCommission.BaseSaleCommission = vsProduct.TotalBaseSaleCommission;
				}

				// The comparison is by reference, so any slot holding the same product object as
				// DeviceProduct has the stock cost taken off. Example: a base sale of 200 with a
				// stock cost of 150 leaves 50.
				if (this.DeviceProduct == vsProduct && this.DeviceProductStock != null)
				{
					lCommission.BaseSaleCommission = lCommission.BaseSaleCommission - this.DeviceProductStock.ProductCost;
				}

				// Upgrade rows carry negated bases, so an upgrade product with a base of 50
				// contributes -50 to the totals.
				if (ProductType == VendorServiceCommission.ProductTypeEnum.UpgradeProduct)
				{
					lCommission.BaseVendorCommission = lCommission.BaseVendorCommission * -1;
					lCommission.BaseSaleCommission = lCommission.BaseSaleCommission * -1;
				}

				lCommission.CommissionPercent = lCommissionPercent;
				// The stamp marks the row as current for the sweep at the end of UpdateCommissions
				// and is set before the row recalculates.
				lCommission.UpdateSeq = this.UpdateSeq;
				lCommission.UpdateCommissions(false);
			}
		}

		/// <summary>
		/// [ID][Not a Service Number][Service Product]
		/// </summary>
		public override string ToString()
		{
			// Example: ID 42 with no product gives "42-", since ProductTitle falls back to an
			// empty string.
			return this.ID + "-" + this.ProductTitle;
		}

		protected override void OnChanged(string propertyName, object oldValue, object newValue)
		{
			base.OnChanged(propertyName, oldValue, newValue);
		}

		protected override void OnDeleted()
		{
			base.OnDeleted();
		}

		/// <summary>
		/// Before the service goes, the sale's mobile contracts and call plans that refer to it by
		/// reference are deleted without committing. Each list is snapshotted first so that
		/// deletion does not disturb enumeration.
		/// </summary>
		protected override void OnDeleting()
		{
			base.OnDeleting();
			if (this.Sale != null)
			{
				if (this.Sale.MobileContracts != null)
				{
					foreach (var lMobileContract in this.Sale.MobileContracts.Where(m => m.VendorService == this).ToList())
					{
						if (lMobileContract != null)
						{
							lMobileContract.Delete(false);
						}
					}
				}
				if (this.Sale.Callplans != null)
				{
					foreach (var lCallPlans in this.Sale.Callplans.Where(c => c.VendorService == this).ToList())
					{
						if (lCallPlans != null)
						{
							lCallPlans.Delete(false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Set by the IsSuperceded setter when a service becomes superseded. OnSaved reads it to
		/// reset the sale's revision after the save.
		/// </summary>
		bool IsSupercededPerformed = false;

		/// <summary>
		/// Shared by UpdateCommissions and UpdateCommissionForProduct: rows whose own UpdateSeq
		/// equals it were touched in the current pass.
		/// </summary>
		Guid UpdateSeq;

		protected override void OnSaved()
		{
			base.OnSaved();
			if (this.IsSupercededPerformed)
			{
				if (this.Sale != null)
				{
					this.Sale.ResetVendorServiceSaleRevision();
				}
			}
		}

		/// <summary>
		/// Only after-add and after-remove events raise notices, and only for the submitted totals;
		/// UpdateCommissions refreshes the other totals.
		/// </summary>
		private void CommissionsChanged(object sender, XPCollectionChangedEventArgs e)
		{
			if (e.CollectionChangedType == XPCollectionChangedType.AfterAdd | e.CollectionChangedType == XPCollectionChangedType.AfterRemove)
			{
				OnChanged(nameof(TotalSaleCommissionsSubmitted));
				OnChanged(nameof(TotalVendorCommissionsSubmitted));
			}
		}

		/// <summary>
		/// Runs only when the object is ready and either new or forced, because the | binds before
		/// the &amp;&amp;. The value -1 means no multiplier was found. The sale's override wins,
		/// then the dealer's dated rate, and if both leave -1 the current SaleCommissionMultiplier
		/// is kept.
		/// </summary>
		public void UpdateMultiplier(bool ForceUpdate = false)
		{
			if (this.IsReady() && this.IsNew | ForceUpdate)
			{
				decimal lMultiplier = -1m;
				if (lMultiplier == -1m)
				{
					if (this.Sale != null && this.Sale.MultiplierOverride.HasValue)
					{
						lMultiplier = this.Sale.MultiplierOverride.Value;
					}
				}
				if (lMultiplier == -1m)
				{
					if (this.Sale?.Dealer != null)
					{
						lMultiplier = this.Sale.Dealer.GetMultiplier(this.Product?.ForVendorService(this), this.GetBestSubmissionDate(), -1m);
					}
				}
				if (lMultiplier != -1m)
				{
					// The assignment goes through the setter, which recalculates every row when
					// the object is ready.
					this.SaleCommissionMultiplier = lMultiplier;
				}

				// The vendor multiplier is re-applied only when the product has a supplier. The
				// per-type rules match those used in UpdateCommissionForProduct: each line takes
				// its own product's supplier multiplier.
				if (this.Product?.Supplier != null)
				{
					foreach (VendorServiceCommission lComm in this.Commissions)
					{
						if (lComm.ProductType == VendorServiceCommission.ProductTypeEnum.InstallationProduct | lComm.ProductType == VendorServiceCommission.ProductTypeEnum.ServiceProduct | lComm.ProductType == VendorServiceCommission.ProductTypeEnum.UpgradeProduct)
						{
							// A row with no product or no supplier falls back to a multiplier of
							// 1.
							lComm.VendorCommissionMultiplier = lComm.Product?.Supplier?.GetMultiplier(lComm.Product.ForVendorService(this), this.GetBestSubmissionDate(), 1) ?? 1;
						}
						else if (lComm.ProductType == VendorServiceCommission.ProductTypeEnum.DeviceProduct && this.MroProduct != null)
						{
							lComm.VendorCommissionMultiplier = 0;
						}
						else
						{
							lComm.VendorCommissionMultiplier = 1;
						}

						// Each row is recalculated after its multiplier changes, whichever branch
						// set it.
						lComm.UpdateCommissions(false);
					}
				}
			}
		}
		/// <summary>
		/// Detaches the handler added in the constructor.
		/// </summary>
		~VendorService()
		{
			this.Commissions.CollectionChanged -= CommissionsChanged;
		}
	}
}
