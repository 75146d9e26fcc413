/*
 * Product details for a vendor service: grouping strings, five generic Data slots, and a
 * SaleCategoryId that is null when no category is set.
 */
using System;
using Expand.Extensions;

namespace Expand.Data.Objects
{
    public interface IVendorServiceProductInfo
    {
        string CommissionRateGroup { get; set; }
        string Group { get; set; }

        string Data1 { get; set; }

        string Data2 { get; set; }

        string Data3 { get; set; }

        string Data4 { get; set; }

        string Data5 { get; set; }

        Int32? SaleCategoryId { get; set; }
    }

}
