/*
 * Lists the kinds of record an attachment can belong to. NotSupported is 0, which is the default
 * for an unset value.
 */
namespace Expand.Data
{
    public enum AttachmentType
    {
        NotSupported = 0,
        Agreement = 1,
        /// <summary>
        /// Shares the value 1 with Agreement, so the two compare equal and a stored 1 cannot tell
        /// them apart.
        /// </summary>
        VendorService = 1,
        Job = 2,
        Client = 3,
        Sale = 4,
        MobileContract = 5,
        InstallQuote = 6,
        Dealer = 7,
        RDA = 8,
        DevItem = 9,
        Supplier = 10,
        ClientRemoteAccess = 11,
        ContractService = 12,
        User = 13,
        Project = 14,
        VendorInvoice = 15,
        VendorServiceQualification = 16,
        Announcement = 17,
        SupplierCommissionClaim = 18,
        SupplierCommissionInvoice = 19,
        SaleProject = 20,

        Note = 30
    }
}
