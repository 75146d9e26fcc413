/*
 * Pairs a dealer band with a multiplier and comments, hands product scoring to that band, and
 * sorts by the band's title.
 */
using System;

namespace Expand.Data.Objects
{
    [Serializable]
    public class DealerBandAssignmentInfo : IComparable
    {
        private DealerBandInfo fBand;
        public DealerBandInfo Band
        {
            get { return fBand; }
            set { fBand = value; }
        }

        private string fComments;
        public int ID { get; set; }
        public DealerBandCategoryInfo BandCategory => Band?.Category;

        /// <summary>
        /// Adds one to the band's score. A band with no patterns scores -1, so its assignment
        /// scores 0 and still ranks above an assignment with no band, which gets -1.
        /// </summary>
        public int GetProductMatchScore(IVendorServiceProductInfo info)
        {
            if (Band != null)
            {
                return Band.GetProductMatchScore(info) + 1;
            }
            else
            {
                return -1;
            }
        }

        public int CompareTo(object obj)
        {
            // A null argument, another type or a missing band gives a null title, and
            // string.Compare sorts null before any string.
            return string.Compare(Band?.Title, (obj as DealerBandAssignmentInfo)?.Band?.Title);
        }

        private decimal fMultiplier;
        public decimal Multiplier
        {
            get { return fMultiplier; }
            set { fMultiplier = value; }
        }

        public string Comments
        {
            get { return fComments; }
            set { fComments = value; }
        }
    }
}
