/*
 * Objects that carry a settable reference to a VendorService.
 */
using DevExpress.Xpo;
using Expand.Data.Objects;

namespace Expand.Data
{
    public interface IVendorServiceObject
    {
        VendorService VendorService { get; set; }
    }
}
