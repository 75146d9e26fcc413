// ReSharper disable InconsistentNaming

namespace Expand.Data.Objects
{
    /// <summary>
    /// Other is 0, the default for an unset value; the other members sit in separate numeric
    /// ranges, such as 20–21 for installments and 90–99.
    /// </summary>
    public enum PaymentTypeEnum
    {
        Other = 0,

        Incentive = 1,
        Reimbursement = 2,

        ProductSale = 3,
        Bonus = 4,
        Submission = 5,

        Completion = 6,

        FirstInstallment = 20,
        Installment = 21,

        Maintenance = 50,

        Clawback = 90,
        Adjustment = 99
    }
}
