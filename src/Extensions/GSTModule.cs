using System.Linq;
using Expand.Data;
using Expand.Data.Objects;

namespace Expand.Extensions
{
/// <summary>
/// Extension methods to simplify GST/TaxRate Calculation.
/// </summary>
public static class GSTModule
{
	/// <summary>
	/// Calculate the GST ex price from a GST Inclusive price.
	/// </summary>
	/// <param name="incGSTPrice">An amount that includes GST.</param>
	/// <param name="taxableObject">Optional TaxableObject to get GST rate from. Must be passed if item currency include on different Tax Rate than base currency.</param>
	/// <returns>The ex GST amount.</returns>
	public static decimal GetGSTExPrice(this decimal incGSTPrice, ITaxableObject taxableObject=null)
	{
		// Divides by 1 + rate, so the rate is a fraction. Example: 110 at 0.10 gives 100.
		return incGSTPrice / (decimal.One + taxableObject.AppliedTaxRate());
	}

	/// <summary>
	/// Calculate the GST inc price from a GST excluive price
	/// </summary>
	/// <param name="exGSTPrice">an amount that excludes GST.</param>
	/// <param name="taxableObject">Optional TaxableObject to get GST rate from. Must be passed if item currency include on different Tax Rate than base currency.</param>
	/// <returns>The inc GST amount.</returns>
	public static decimal GetGSTIncPrice(this decimal exGSTPrice, ITaxableObject taxableObject=null)
	{
		// Example: 100 at 0.10 gives 110.
		return exGSTPrice * (decimal.One + taxableObject.AppliedTaxRate());
	}

	/// <summary>
	/// Copies the cached system rate onto the object, so it keeps that rate later even when the
	/// setting changes.
	/// </summary>
	public static void SetCurrentTaxRate (this ITaxableObject obj)
	{
		obj.TaxRate	=	CurrentGSTRate();
	}

	/// <summary>
	/// Determin the GST amount on an Ex amount.
	/// </summary>
	/// <param name="exGSTPrice">An amount that excludes GST.</param>
	/// <param name="taxableObject">Optional TaxableObject to get GST rate from. Must be passed if item currency include on different Tax Rate than base currency.</param>
	/// <returns>The distilled GST amount.</returns>
	public static decimal GetGSTOnExPrice(this decimal exGSTPrice, ITaxableObject taxableObject=null)
	{
		return exGSTPrice * taxableObject.AppliedTaxRate();
	}

	/// <summary>
	/// Determin the GST amount on an Inc amount.
	/// </summary>
	/// <param name="incGSTPrice">An amount that includes GST.</param>
	/// <param name="taxableObject">Optional TaxableObject to get GST rate from. Must be passed if item currency include on different Tax Rate than base currency.</param>
	/// <returns>The distilled GST amount.</returns>
	public static decimal GetGSTOnIncPrice(this decimal incGSTPrice, ITaxableObject taxableObject=null)
	{
		// Example: 110 inc at 0.10 gives 100 ex, then 10 tax.
		return GetGSTOnExPrice(GetGSTExPrice(incGSTPrice, taxableObject), taxableObject);
	}

	/// <summary>
	/// Get The current applicable GST rate from the system setup.
	/// </summary>
	/// <returns>The current applicable GST rate</returns>
	public static decimal CurrentGSTRate()
	{
		// decimal.MinValue means nothing has been loaded yet. The rate is read from the database
		// once per process and never refreshed. With no Setting row it caches 0, the default for
		// decimal.
		if (CachedGSTRate == decimal.MinValue)
			using (var session = DataModule.CreateSession())
				CachedGSTRate = session.Query<Setting>().Select(s => s.CurrentTaxRate).FirstOrDefault();
		return CachedGSTRate;
	}

	public static decimal AppliedTaxRate(this ITaxableObject taxableObject)
	{
		// The object's own rate wins; without an object the system rate is used.
		return taxableObject != null ? taxableObject.TaxRate : CurrentGSTRate();
	}

	private static decimal CachedGSTRate = decimal.MinValue;
}
} // namespace Expand.Extensions
