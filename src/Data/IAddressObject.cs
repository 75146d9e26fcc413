/*
 * Address contracts. An object exposes a read-only AddressDetail whose parts, geocoded text and
 * coordinates are settable, while the combined Address is read-only.
 */
using System;
using DevExpress.Xpo;
using Expand.Mapping;

namespace Expand.Data
{
    public interface IAddressDetailObject
    {
        String Address { get; }
        String Address1 { get; set; }
        String Address2 { get; set; }
        String Suburb { get; set; }
        String State { get; set; }
        String PostCode { get; set; }
        String AddressGeocoded { get; set; }
        Double Latitude { get; set; }
        Double Longitude { get; set; }
    }

    public interface IAddressObject
    {
        IAddressDetailObject AddressDetail { get; }
    }
}
