/*
 * Attribute for a property or field, allowed once on each, that carries an optional caption string
 * and an optional value string.
 */
using System;

namespace Expand.Attributes.Data
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public class AuditProperty : Attribute
	{
		private string fCaption;
		private string fValue;

		public string Caption
		{
			get { return fCaption; }
			set { fCaption = value; }
		}
		public string Value
		{
			get { return fValue; }
			set { fValue = value; }
		}
		/// <summary>
		/// Leaves both Caption and Value null unless they are set as named arguments.
		/// </summary>
		public AuditProperty()
		{
		}

		public AuditProperty(string Caption)
		{
			this.Caption = Caption;
		}
		public AuditProperty(string Caption, string Value)
		{
			this.Caption = Caption;
			this.Value = Value;
		}
	}
} // namespace Expand.Attributes.Data
