/*
 * Declares a helper class whose only member is an empty parameterless constructor, so creating one
 * does nothing.
 */
using Expand.Data.Objects;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq;
using DevExpress.Data.Linq.Helpers;
using System.Linq.Expressions;

namespace Expand.Data.Helpers
{
    public class VendorServiceCommissionInvoiceItemLocatorHelper
    {
        public VendorServiceCommissionInvoiceItemLocatorHelper()
        {
        }
    }
}
