/*
 * Data-free marker attribute, applied at most once to a class.
 */
using System;

namespace Expand.Attributes.Data
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class LookupAllowNullEntry : Attribute
	{
		public LookupAllowNullEntry()
		{ }
	}
} // namespace Expand.Attributes.Data
