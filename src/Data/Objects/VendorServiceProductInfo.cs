/*
 * Wraps another IVendorServiceProductInfo and lets any of its values be overridden on this
 * instance without changing the wrapped product. Each getter returns the local value when one is
 * set and otherwise falls through to the wrapped product, so setting a property back to null
 * restores the inherited value.
 */
namespace Expand.Data.Objects
{
    public class VendorServiceProductInfo : IVendorServiceProductInfo
    {
        private IVendorServiceProductInfo fProduct;
        private string fCommissionRateGroup;
        private string fGroup;
        private string fData1;
        private string fData2;
        private string fData3;
        private string fData4;
        private string fData5;
        private int? fSaleCategoryId;

        /// <summary>
        /// The wrapped product supplies every value not set locally, so getters read it whenever a
        /// local field is null.
        /// </summary>
        public VendorServiceProductInfo(IVendorServiceProductInfo product)
        {
            fProduct = product;
        }

        #region IVendorServiceProductInfo Members

        public string CommissionRateGroup
        {
            // An empty string counts as set: with a local value of "" and a product value of "A",
            // the getter returns "".
            get { return fCommissionRateGroup == null ? fProduct.CommissionRateGroup : fCommissionRateGroup; }
            set { fCommissionRateGroup = value; }
        }

        public string Group
        {
            get { return fGroup == null ? fProduct.Group : fGroup; }
            set { fGroup = value; }
        }

        public string Data1
        {
            get { return fData1 == null ? fProduct.Data1 : fData1; }
            set { fData1 = value; }
        }

        public string Data2
        {
            get { return fData2 == null ? fProduct.Data2 : fData2; }
            set { fData2 = value; }
        }

        public string Data3
        {
            get { return fData3 == null ? fProduct.Data3 : fData3; }
            set { fData3 = value; }
        }

        public string Data4
        {
            get { return fData4 == null ? fProduct.Data4 : fData4; }
            set { fData4 = value; }
        }

        public string Data5
        {
            get { return fData5 == null ? fProduct.Data5 : fData5; }
            set { fData5 = value; }
        }

        public int? SaleCategoryId
        {
            // Null means unset here, so a null SaleCategoryId cannot be forced locally: with no
            // local value and a product value of 7, the getter returns 7.
            get { return fSaleCategoryId.HasValue ? fSaleCategoryId.Value : fProduct.SaleCategoryId; }
            set { fSaleCategoryId = value; }
        }

        #endregion


    }
}
