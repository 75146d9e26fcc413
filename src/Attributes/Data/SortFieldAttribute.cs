/*
 * Class-level attribute that stores a field name and an XPO SortDirection, both read-only after
 * construction; when only the field name is given, the direction is Ascending.
 */
using System;
using DevExpress.Xpo;

namespace Expand.Attributes.Data
{
	[AttributeUsage(AttributeTargets.Class)]
	public class SortFieldAttribute : Attribute
	{
		private string fFieldName;
		private SortDirection fSortOrder;

		public string FieldName { get { return fFieldName; } }
		public SortDirection SortOrder { get { return fSortOrder; } }

		public SortFieldAttribute(string FieldName, SortDirection SortOrder)
		{
			fFieldName = FieldName;
			fSortOrder = SortOrder;
		}

		public SortFieldAttribute(string FieldName)
		{
			fFieldName = FieldName;
			fSortOrder = SortDirection.Ascending;
		}
	}
} // namespace Expand.Attributes.Data
