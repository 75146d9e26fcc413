using System;

namespace Expand.Attributes.Data
{
	/// <summary>
	/// An attribute that allows a property to be excluded from the auditing mechanism.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public class AuditExcludedProperty : Attribute
	{
		/// <summary>
		/// A marker only; its presence alone excludes the member.
		/// </summary>
		public AuditExcludedProperty()
		{
		}
	}
} // namespace Expand.Attributes.Data
