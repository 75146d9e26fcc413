/*
 * Internal attribute carrying tooltip text: title, tip, footer and header image name. Footer
 * defaults to an empty string, and HeaderImageName defaults to null.
 */
using System;

namespace Expand.Attributes.Data
{
	class ToolTipInfoAttribute : Attribute
	{
		public ToolTipInfoAttribute(string Title, string Tip, string Footer="", string HeaderImageName=null)
		{
			this.Title	= Title;
			this.Tip	= Tip;
			this.Footer		= Footer;
			this.HeaderImageName = HeaderImageName;
		}

		public string Title { get; set; }
		public string Tip { get; set; }
		public string Footer { get; set; }
		public string HeaderImageName { get; set; }
	}
}
