/*
 * Declares the System permissions under configuration access as three items created together in
 * LegacyInitItems. They are exposed through plain get/set properties that return null until that
 * call. CodePrefix and DisplayName both return System.
 */
namespace Expand.Security 
{
    public class AdminConfigureSystemSecurityGroup:SecurityGroupBase 
    {
        #region fields 
        private SecurityItem _localisation;
        private SecurityItem _settings;
	    private SecurityItem fAttachmentCategory;
        #endregion

        public override string CodePrefix() 
		{ 
			return "System";
		}
		public override string DisplayName() 
		{ 
			return "System";
		}
        internal override void LegacyInitItems()
        {
            InitItem(ref _settings, "Settings", "General Settings");
            InitItem(ref _localisation, "Localisation", "Localisation");
            // The AttachmentCategory item is created with the code Attachment, not
            // AttachmentCategory.
            InitItem(ref fAttachmentCategory, "Attachment", "Attachment Categories");
        }
        #region properties 
	    public SecurityItem AttachmentCategory
	    {
	        get { return fAttachmentCategory; }
	        set { fAttachmentCategory = value; }
	    }
        public SecurityItem Localisation     
		{
			get { return _localisation; }
			set { _localisation = value; }
		}
        public SecurityItem Settings 
		{
			get { return _settings; }
			set { _settings = value; }
		}
		#endregion 
    }
}
