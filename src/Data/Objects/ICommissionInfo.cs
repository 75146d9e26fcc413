/*
 * Commission amounts with a payment type. Only CommissionType and AmountPaid are settable; the
 * expected and due amounts are read-only.
 */
using System;
using Expand.Security;
using DevExpress.Xpo;

namespace Expand.Data.Objects
{
    public interface ICommissionInfo
    {
        PaymentTypeEnum CommissionType { get; set; }
        Decimal AmountExpected { get; }
        Decimal AmountPaid { get; set; }
        Decimal AmountDue { get; }
    }
}
