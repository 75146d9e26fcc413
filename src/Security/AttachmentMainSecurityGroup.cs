/*
 * Groups the attachment permissions: a Default set and one AttachmentSecurityGroup for each kind
 * of owner (Job, Sale, Client, Dealer, User, PurchaseOrder and Announcement). LegacyInitItems
 * creates all eight together. The properties are read-only and return null until that call.
 * CodePrefix is Attachment and DisplayName is Attachments.
 */
namespace Expand.Security 
{	
    public class AttachmentMainSecurityGroup : SecurityGroupBase
    {
        #region fields 
        private AttachmentSecurityGroup fDefault;
        private AttachmentSecurityGroup fAnnouncement;    
        private AttachmentSecurityGroup fJob;    
        private AttachmentSecurityGroup fSale;    
        private AttachmentSecurityGroup fDealer;    
        private AttachmentSecurityGroup fClient;    
        private AttachmentSecurityGroup fPurchaseOrder;    
        private AttachmentSecurityGroup fUser;    
        #endregion
        public override string DisplayName() 
		{ 
			return "Attachments";
		}
        public override string CodePrefix() 
		{ 
			return "Attachment";
		}
        internal override void LegacyInitItems()
        {
            // Default goes through InitDefault rather than InitGroup and is given no code or title
            // here.
            InitDefault(ref fDefault);
            // Each InitGroup call here passes an owner code and a matching title. The
            // AttachmentSecurityGroup constructor itself sets both to Attachment.
            InitGroup(ref fJob, "Job", "Job Attachments");
            InitGroup(ref fSale, "Sale", "Sale Attachments");
            InitGroup(ref fClient, "Client", "Client Attachments");
            InitGroup(ref fDealer, "Dealer", "Dealer Attachments");
            InitGroup(ref fUser, "User", "User Attachments");
            InitGroup(ref fPurchaseOrder, "PurchaseOrder", "Purchase Order Attachments");
            InitGroup(ref fAnnouncement, "Announcement", "Announcement Attachments");
        }
        #region properties 
        public AttachmentSecurityGroup Default 
        {
            get { return fDefault; }
        }
        public AttachmentSecurityGroup Announcement 
        {
            get { return fAnnouncement; }
        }
        public AttachmentSecurityGroup Job 
        {
            get { return fJob; }
        }
        public AttachmentSecurityGroup Sale 
        {
            get { return fSale; }
        }
        public AttachmentSecurityGroup Dealer 
        {
            get { return fDealer; }
        }
        public AttachmentSecurityGroup Client 
        {
            get { return fClient; }
        }
        public AttachmentSecurityGroup PurchaseOrder 
        {
            get { return fPurchaseOrder; }
        }
        public AttachmentSecurityGroup User 
        {
            get { return fUser; }
        }


        #endregion 
    }
}
