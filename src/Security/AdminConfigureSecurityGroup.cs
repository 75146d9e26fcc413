/*
 * Builds the configuration access tree: one View item plus twelve subgroups, one per area such as
 * Mobile, Sale, Job and Supplier. LegacyInitItems creates View with InitItem and each subgroup
 * with InitGroup, passing the field by ref, so they are all set up together rather than on demand.
 * The subgroup properties are plain get/set and View is read-only, so each returns null until
 * LegacyInitItems has run. AdminSecurityGroup reaches this group through its lazily created
 * ConfigureAccess property.
 */
namespace Expand.Security 
{
	public class AdminConfigureSecurityGroup:SecurityGroupBase 
    {
        #region fields 
		private AdminConfigureAnnouncementSecurityGroup _announcement;
		private AdminConfigureDealerSecurityGroup _dealer;
		private AdminConfigureJobSecurityGroup _job;
		private AdminConfigureAccountsSecurityGroup _accounts;
		private AdminConfigureInventorySecurityGroup _inventory;
		private AdminConfigureClientSecurityGroup _client;
		private AdminConfigureTaskItemSecurityGroup _taskitem;
		private AdminConfigureSaleSecurityGroup _sale;
		private AdminConfigureUserSecurityGroup _user;
		private AdminConfigureSystemSecurityGroup _system;
        private AdminConfigureMobileSecurityGroup _mobile;
	    /// <summary>
	    /// View's title tells users that access to each area depends on the subgroup settings
	    /// listed under this group.
	    /// </summary>
	    private SecurityItem fView;
	    private AdminConfigureSupplierSecurityGroup _supplier;
	    #endregion
        internal override void LegacyInitItems()
		{
			// View is created first; the subgroups follow in an order that does not match the
			// field list, with Supplier last.
			InitItem(ref fView, "View", "Show Configure BMS, area access depends on Configuration Access settings below");
            // Here InitGroup takes only the field, unlike in AttachmentMainSecurityGroup, which
            // also passes a code and a title. Each shown subgroup overrides CodePrefix and
            // DisplayName itself.
            InitGroup(ref _mobile);
            InitGroup(ref _sale);
            InitGroup(ref _taskitem);
            InitGroup(ref _client);
            InitGroup(ref _inventory);
            InitGroup(ref _accounts);
            InitGroup(ref _job);
            InitGroup(ref _user);
            InitGroup(ref _dealer);
            InitGroup(ref _announcement);
            InitGroup(ref _system);
            InitGroup(ref _supplier);
		}
        #region properties
        public AdminConfigureMobileSecurityGroup	Mobile	
		{
			get { return _mobile; }
			set { _mobile = value; }
		}
        public AdminConfigureSupplierSecurityGroup Supplier
        {
            get { return _supplier; }
            set { _supplier = value; }
        }
        public AdminConfigureAnnouncementSecurityGroup	Announcement	
		{
			get { return _announcement; }
			set { _announcement = value; }
		}
		public AdminConfigureDealerSecurityGroup	Dealer	
		{
			get { return _dealer; }
			set { _dealer = value; }
		}
		public AdminConfigureJobSecurityGroup	Job	
		{
			get { return _job; }
			set { _job = value; }
		}
		public AdminConfigureAccountsSecurityGroup Accounts	
		{
			get { return _accounts; }
			set { _accounts = value; }
		}
		public AdminConfigureInventorySecurityGroup Inventory	
		{
			get { return _inventory; }
			set { _inventory = value; }
		}
		public AdminConfigureClientSecurityGroup	Client	
		{
			get { return _client; }
			set { _client = value; }
		}
		public AdminConfigureTaskItemSecurityGroup	TaskItem	
		{
			get { return _taskitem; }
			set { _taskitem = value; }
		}
		public AdminConfigureSaleSecurityGroup	Sale	
		{
			get { return _sale; }
			set { _sale = value; }
		}
		public AdminConfigureUserSecurityGroup	User	
		{
			get { return _user; }
			set { _user = value; }
		}
		public AdminConfigureSystemSecurityGroup	System	
		{
			get { return _system; }
			set { _system = value; }
		}
		public SecurityItem View
		{
			get
			{
				return fView;
			}
		}
		#endregion 
		/// <summary>
		/// The CodePrefix Configure differs from the DisplayName Configuration Access.
		/// </summary>
		public override string CodePrefix() 
		{ 
			return "Configure";
		}
		public override string DisplayName() 
		{ 
			return "Configuration Access";
		}
    }
}
