/*
 * Plain copy of a dealer for use outside the data session, filled from a Dealer entity by
 * LoadDealer and able to find the price multiplier for a product on a date. Pricing runs through
 * BandAssignments: assignments in force on the date are picked, their templates' band assignments
 * are flattened, and the best-scoring one supplies the multiplier. LoadDealer leaves
 * BandAssignments alone; MainUserInfo.LoadUser fills it for the user's dealer.
 */
using Expand.Data.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Expand.Data.Objects {

    [Serializable]
    public class DealerInfo {

        private DealerBandTemplateInfo fBandTBS;
        private DealerBandTemplateInfo fBandMobility;
        private DealerBandTemplateInfo fBandFixed;
        private Dictionary<int, DealerBandTemplateAssignmentInfo> fBandAssignments;
        private Dictionary<int, DealerVendorInfo> fVendors;
        private DealerBandTemplateInfo fBandComplexData;
        private Dictionary<int, DealerGroupInfo> fDealerGroups;

        public int ID { get; set; }
        public string TradingName { get; set; }
        public string LegalName { get; set; }

        public virtual void LoadDealer(Dealer Dealer) {
            this.ID= Dealer.ID;
            this.LegalName = Dealer.LegalName;
            this.TradingName = Dealer.TradingName;
            this.DisplayName = Dealer.DisplayName;
            // A missing category or status gives 0; the manager IDs are nullable but also get 0,
            // not null, when the manager is missing.
            this.CategoryId = Dealer.Category?.ID ?? 0;
            this.StatusId = Dealer.Status?.ID ?? 0;
            this.AccountManagerId = Dealer.AccountManager?.ID ?? 0;
            this.BusinessManagerId = Dealer.BusinessManager?.ID ?? 0;
            this.PartnerSupportManagerId = Dealer.PartnerSupportManager?.ID ?? 0;
            this.SaleSolutionsManagerId = Dealer.SaleSolutionManager?.ID ?? 0;



            this.BandComplexData = Dealer.BandComplexData?.ToDealerBandTemplateInfo();
            this.BandFixed = Dealer.BandFixed?.ToDealerBandTemplateInfo();
            this.BandMobility = Dealer.BandMobility?.ToDealerBandTemplateInfo();
            this.BandTBS = Dealer.BandTBS?.ToDealerBandTemplateInfo();

            // Keyed by ID, so a repeated ID keeps the first entry; nothing is cleared first, so a
            // second load into the same object keeps the earlier entries.
            foreach (var Vendor in Dealer.Vendors) {
                if (!this.Vendors.ContainsKey(Vendor.ID)) {
                    this.Vendors.Add(Vendor.ID, Vendor.ToDealerVendorInfo());
                }
            }
            foreach (var DealerGroup in Dealer.DealerGroups) {
                // Link rows without a group are skipped.
                if (DealerGroup.DealerGroup !=null && !this.DealerGroups.ContainsKey(DealerGroup.DealerGroup.ID)) {
                    this.DealerGroups.Add(DealerGroup.DealerGroup.ID, DealerGroup.DealerGroup.ToDealerGroupInfo());
                }
            }
        }

        public Dictionary<int, DealerVendorInfo> Vendors { get => fVendors = fVendors ?? new Dictionary<int, DealerVendorInfo>(); set => fVendors = value; }
        public Dictionary<int, DealerBandTemplateAssignmentInfo> BandAssignments { get => fBandAssignments = fBandAssignments ?? new Dictionary<int, DealerBandTemplateAssignmentInfo>(); set => fBandAssignments = value; }
        public DealerBandTemplateInfo BandComplexData { get => fBandComplexData; set => fBandComplexData = value; }
        public DealerBandTemplateInfo BandFixed { get => fBandFixed; set => fBandFixed = value; }
        public DealerBandTemplateInfo BandMobility { get => fBandMobility; set => fBandMobility = value; }
        public DealerBandTemplateInfo BandTBS { get => fBandTBS; set => fBandTBS = value; }

        /// <summary>
        /// Picks assignments in force at DateAsOf, which is local now when null: EffectiveFrom is
        /// inclusive, EffectiveTill exclusive, and a null EffectiveTill never ends. An assignment
        /// from day 10 till day 20 applies on days 10 to 19, not on day 20. Each picked assignment
        /// needs a non-null Template.
        /// </summary>
        public IEnumerable<DealerBandAssignmentInfo> GetCurrentBandAssignmentsAsOf(DateTime? DateAsOf = null) {

            DateAsOf = DateAsOf ?? DateTime.Now;
            return BandAssignments?.Values
                        .Where(assignment => assignment.EffectiveFrom <= DateAsOf && (assignment.EffectiveTill.HasValue ? assignment.EffectiveTill > DateAsOf : true))
                        .SelectMany(a => a.Template.Assignments.Values);
        }



        /// <summary>
        /// Scores every band assignment in force at effectiveDate and returns the multiplier of the
        /// best positive score. With scores 0, 3 and 5, the 0 is dropped and the 5 wins; equal top
        /// scores keep enumeration order because OrderByDescending is stable. None in force, or
        /// none above zero, gives defaultMultiplier.
        /// </summary>
        public decimal GetMultiplier(IVendorServiceProductInfo info, DateTime effectiveDate, decimal defaultMultiplier = 0) {
            var assignments = GetCurrentBandAssignmentsAsOf(effectiveDate )?.ToList();
            if (assignments == null) return defaultMultiplier;

            var filtered = assignments.Where(a=>a.GetProductMatchScore(info) >0).ToList().OrderByDescending(a=>a.GetProductMatchScore(info)).ToList();
            var debug = assignments.Select(a => $"{a.Band?.Title} {a.BandCategory?.Title} - {a.GetProductMatchScore(info)}").ToList();

            return filtered.FirstOrDefault()?.Multiplier ?? defaultMultiplier;

            
        }

        public string DisplayName { get; set; }
        public int CategoryId { get; set; }
        public int StatusId { get; set; }
        public int? AccountManagerId { get; set; }
        public int? BusinessManagerId { get; set; }
        public int? SaleSolutionsManagerId { get; set; }
        public int? PartnerSupportManagerId { get; set; }
        public Dictionary<int, DealerGroupInfo> DealerGroups { get => fDealerGroups = fDealerGroups ?? new Dictionary<int, DealerGroupInfo>(); set => fDealerGroups = value; }
    }
}
