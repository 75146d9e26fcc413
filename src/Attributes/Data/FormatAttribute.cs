/*
 * Property attribute holding a single format string that is set in the constructor and cannot be
 * changed afterwards.
 */
using System;

namespace Expand.Attributes.Data
{
	[AttributeUsage(AttributeTargets.Property)]
	public class FormatAttribute : Attribute
	{
		private string _format;
		public FormatAttribute(string format)
		{
			this._format = format;
		}

		public string Format { get { return _format; } }
	}
} // namespace Expand.Attributes.Data
