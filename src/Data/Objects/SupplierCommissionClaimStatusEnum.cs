/*
 * Claim stages in steps of 10. Each Description starts with its number, so sorting the text keeps
 * stage order, with 10-Preparing before 20-Submitted.
 */
using System.ComponentModel;

namespace Expand.Data.Objects
{
    public enum SupplierCommissionClaimStatusEnum
    {
        [Description("10-Preparing")] Preparing = 10,
        [Description("20-Submitted")] Submitted = 20,
        [Description("30-Declined")] Declined = 30,
        [Description("40-RequireMoreDetails")] RequireMoreDetails = 40,
        [Description("50-Approved")] Approved = 50,
        [Description("60-PaymentReceived")] PaymentReceived = 60
    }
}
