using System;

namespace Expand.Attributes.Data
{
	/// <summary>
	/// This class will never get the criteria override from the property security provider, even it the user is a super user.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class DenySuperUserCriteriaOverrideAttribute : Attribute
	{
		/// <summary>
		/// A marker only; its presence alone applies the rule.
		/// </summary>
		public DenySuperUserCriteriaOverrideAttribute()
		{
		}
	}
} // namespace Expand.Attributes.Data
