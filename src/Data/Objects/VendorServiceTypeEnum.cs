/*
 * Vendor service kinds numbered 0 to 11. No member uses 9, so casting 9 gives an unnamed value.
 */
namespace Expand.Data.Objects
{
    public enum VendorServiceTypeEnum
    {
        Other = 0,
        Mobility = 1,
        FixedNet = 2,
        TIPT = 3,
        ComplexData = 4,
        TBS = 5,
        TID = 6,
        Cloud = 7,
        BSIP = 8,
        MobilityDevices = 10,
	    Direct = 11
    }
}
