/*
 * Data-free marker attribute, allowed once per property; its presence is the only signal.
 */
using System;

namespace Expand.Attributes.Data
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class ExcludeFromInsertAttribute : Attribute
	{
		public ExcludeFromInsertAttribute()
		{
		}
	}
} // namespace Expand.Attributes.Data
