/*
 * Data-free marker attribute, applied at most once to a property.
 */
using System;

namespace Expand.Attributes.Data
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class LookupDisplay : Attribute
	{
		public LookupDisplay()
		{
		}
	}
} // namespace Expand.Attributes.Data
