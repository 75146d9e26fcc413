/*
 * Class-level attribute, allowed once per class, that stores an AttachmentType through its
 * settable LinkType property.
 */
using System;
using Expand.Data;

namespace Expand.Attributes.Data
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class AttachmentSupported : Attribute
	{
		private AttachmentType _linkType;
		public AttachmentType LinkType { get { return _linkType; } set { _linkType = value; } }

		public AttachmentSupported(AttachmentType AttachmentLinkType)
		{
			this.LinkType = AttachmentLinkType;
		}
	}
} // Expand.Attributes.Data
