/*
 * Data-free marker attribute for classes, allowed once, and marked Browsable(false) so designers
 * do not list it.
 */
using System;
using System.ComponentModel;

namespace Expand.Attributes.Data
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	[Browsable(false)]
	public class ExcludeFromReferentialCheck : System.Attribute
	{
		public ExcludeFromReferentialCheck()
		{
		}
	}
} // namespace Expand.Attributes.Data
