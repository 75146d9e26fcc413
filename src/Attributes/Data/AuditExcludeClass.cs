using System;
namespace Expand.Attributes.Data
{
	/// <summary>
	/// An attribute that allows a class to be excluded from the auditing mechanism.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class AuditExcludeClass : Attribute
	{
		/// <summary>
		/// A marker only; it holds no settings.
		/// </summary>
		public AuditExcludeClass()
		{
		}
	}
} // namespace Expand.Attributes.Data
