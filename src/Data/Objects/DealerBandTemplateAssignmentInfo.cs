/*
 * Ties a dealer band template to a validity period and picks a price multiplier from that
 * template's band assignments; DealerInfo reads the period when choosing the assignments in force
 * on a date.
 */
using System;
using System.Linq;

namespace Expand.Data.Objects {

    [Serializable]
    public class DealerBandTemplateAssignmentInfo {
        private DealerBandTemplateInfo fTemplate;
        private DateTime? fEffectiveTill;
        private DateTime fEffectiveFrom;
        private int fID;

        public int ID { get => fID; set => fID = value; }
        public DateTime EffectiveFrom { get => fEffectiveFrom; set => fEffectiveFrom = value; }
        public DateTime? EffectiveTill { get => fEffectiveTill; set => fEffectiveTill = value; }
        public DealerBandTemplateInfo Template { get => fTemplate; set => fTemplate = value; }

        /// <summary>
        /// Returns the multiplier of the template band assignment with the highest positive match
        /// score for the product, or defaultMultiplier when none scores above zero. Template must
        /// not be null.
        /// </summary>
        public decimal GetMultiplier(IVendorServiceProductInfo info,DateTime effectiveDate,decimal defaultMultiplier = 0 ) {
            var assignments = Template.Assignments.Values.ToList();
            if (assignments == null) return defaultMultiplier;

            var filtered = assignments.Where(a => a.GetProductMatchScore(info) >0)
                .ToList()
                .OrderByDescending(a=>a.GetProductMatchScore(info))
                .ToList();
            var debug = assignments.Select(a => $"{a.Band?.Title} {a.BandCategory?.Title} - {a.GetProductMatchScore(info)}" ).ToList();

            return filtered.FirstOrDefault()?.Multiplier ?? defaultMultiplier;

            
        }
    }
}
