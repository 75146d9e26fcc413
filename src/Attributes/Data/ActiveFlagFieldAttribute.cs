/*
 * Class-level attribute that names the field acting as an active flag and records which enum
 * value, Inactive or Active, a true value in that field stands for.
 */
using System;

namespace Expand.Attributes.Data
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ActiveFlagFieldAttribute : Attribute
	{
		private ValueWhenTrueEnum fValueWhenTrue;
		private string fFieldName;
		public enum ValueWhenTrueEnum
		{
			Inactive = 0,
			Active = 1
		}
		public ActiveFlagFieldAttribute(string FieldName, ValueWhenTrueEnum ValueWhenTrue)
		{
			fFieldName = FieldName;
			fValueWhenTrue = ValueWhenTrue;
		}
		/// <summary>
		/// With only a field name given, the stored value when true is Inactive.
		/// </summary>
		public ActiveFlagFieldAttribute(string FieldName)
		{
			fFieldName = FieldName;
			fValueWhenTrue = ValueWhenTrueEnum.Inactive;
		}
		public string FieldName { get { return fFieldName; } }
		public ValueWhenTrueEnum ValueWhenTrue { get { return fValueWhenTrue; } }
	}
} // namespace Expand.Attributes.Data
