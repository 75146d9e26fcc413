/*
 * Describes a dealer band with a code, title, category and an int-keyed set of patterns. A product
 * is scored against the band by taking the best score that any of its patterns gives. Bands show
 * and sort by title, as categories do.
 */
using Expand.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Expand.Data.Objects
{
    [Serializable]
    public class DealerBandInfo : IComparable
    {
        private string fCode;
        private DealerBandCategoryInfo fCategory;
        public int ID { get; set; }

        private string fTitle;
        public string Title
        {
            get { return fTitle; }
            set { fTitle = value; }
        }

        public int GetProductMatchScore(IVendorServiceProductInfo info)
        {
            // If the patterns score 2, 5 and -1, the result is 5. An empty set gives -1, which
            // DealerBandAssignmentInfo raises to 0.
            if (Patterns.Count > 0)
            {
                return Patterns.Values.Max(p => p.GetProductMatchScore(info));
            }

            return -1;
        }

        public DealerBandCategoryInfo Category
        {
            get { return fCategory; }
            set { fCategory = value; }
        }

        public string Code
        {
            get { return fCode; }
            set { fCode = value; }
        }

        private Dictionary<int, DealerBandPatternInfo> fPatterns;
        public Dictionary<int, DealerBandPatternInfo> Patterns
        {
            // Created empty on first read, so Count and Values never meet null. Setting null makes
            // the next read create a fresh dictionary.
            get
            {
                if (fPatterns == null)
                {
                    fPatterns = new Dictionary<int, DealerBandPatternInfo>();
                }
                return fPatterns;
            }
            set { fPatterns = value; }
        }

        public override string ToString()
        {
            return Title;
        }

        public int CompareTo(object obj)
        {
            // obj must be a non-null DealerBandInfo, because its Title is read from the cast
            // result without a check.
            return string.Compare(Title, (obj as DealerBandInfo).Title);
        }
    }
}
