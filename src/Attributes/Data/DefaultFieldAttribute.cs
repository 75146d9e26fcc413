/*
 * Class-level attribute that stores one field name, fixed at construction and read through
 * FieldName.
 */
using System;

namespace Expand.Attributes.Data
{
	[AttributeUsage(AttributeTargets.Class)]
	public class DefaultFieldAttribute : Attribute
	{
		private string fFieldName;
		public string FieldName { get { return fFieldName; } }

		public DefaultFieldAttribute(string FieldName)
		{
			fFieldName = FieldName;
		}
	}
} // namespace Expand.Attributes.Data
