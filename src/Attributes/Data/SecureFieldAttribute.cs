/*
 * Repeatable property attribute that ties a property to a security code, a fallback value and a
 * flag for whether a true permission grants access. IsAllowed finds the code in the security
 * structure tree and asks that item about the user.
 */
using System;
using Expand.Extensions;

namespace Expand.Attributes.Data
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class SecureFieldAttribute : Attribute
	{
		string _code;
		bool _allowWhenTrue;
		object _defaultValue;

		public SecureFieldAttribute(string SecurityCode, object DefaultValue, bool AllowWhenTrue = true)
		{
			_code				= SecurityCode;
			_allowWhenTrue		= AllowWhenTrue;
			_defaultValue		= DefaultValue;
		}
		/// <summary>
		/// No default value: a denied field shows null; access is allowed when the code is true.
		/// </summary>
		public SecureFieldAttribute(string SecurityCode) : this(SecurityCode, (object)null)
		{
		}
		/// <summary>
		/// Double overload, so an attribute can be given a numeric fallback, which is boxed into
		/// the object field.
		/// </summary>
		public SecureFieldAttribute(string SecurityCode, double DefaultValue, bool AllowWhereTrue = true)
		{
			_code				= SecurityCode;
			_allowWhenTrue		= AllowWhereTrue;
			_defaultValue		= (object)DefaultValue;
		}
		public string Code { get { return _code; } }
		public bool AllowWhenTrue { get { return _allowWhenTrue; } }
		public object DefaultValue { get { return _defaultValue; } set { _defaultValue = value; } }
		public bool IsAllowed(int UserId)
		{
			// A code not found in the tree gives null through ?. and then false; AllowWhenTrue is
			// not consulted here.
			return Security.SecuritySystem.Structure.FindItemRecursive(Code)?.Allowed(UserId) ?? false;
		}
	}
} // namespace Expand.Attributes.Data
