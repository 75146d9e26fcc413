/*
 * Objects that carry a settable decimal tax rate.
 */
using System;

namespace Expand.Data
{
    public interface ITaxableObject
    {
        Decimal TaxRate { get; set; }
    }
}
