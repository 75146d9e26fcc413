/*
 * Holds one band pattern as a set of product fields: commission rate group, group, five data
 * strings and an optional sale category id. It implements IVendorServiceProductInfo, so it has the
 * same shape as the products that DealerBandInfo scores against its patterns.
 */
using Expand.Extensions;
using System;

namespace Expand.Data.Objects
{
    [Serializable]
    public class DealerBandPatternInfo : IVendorServiceProductInfo
    {
        private int fID;
        public int ID
        {
            get { return fID; }
            set { fID = value; }
        }

        private string fCommissionRateGroup;
        public string CommissionRateGroup
        {
            get { return fCommissionRateGroup; }
            set { fCommissionRateGroup = value; }
        }

        private string fGroup;
        public string Group
        {
            get { return fGroup; }
            set { fGroup = value; }
        }

        private string fData1;
        public string Data1
        {
            get { return fData1; }
            set { fData1 = value; }
        }

        private string fData2;
        public string Data2
        {
            get { return fData2; }
            set { fData2 = value; }
        }

        private string fData3;
        public string Data3
        {
            get { return fData3; }
            set { fData3 = value; }
        }

        private string fData4;
        public string Data4
        {
            get { return fData4; }
            set { fData4 = value; }
        }

        private string fData5;
        public string Data5
        {
            get { return fData5; }
            set { fData5 = value; }
        }

        /// <summary>
        /// Nullable, so a pattern may leave the sale category unset, just as any of the string
        /// fields may be null.
        /// </summary>
        public int? SaleCategoryId { get; set; }
    }
}
