/*
 * Forms the top of the permission tree and exposes one child group per area through a lazily built
 * property. Its prefix and display name are empty, so full item keys begin with the first child's
 * prefix. Construction calls InitItems, whose reflection pass reads every public group property;
 * each getter then builds its group through InitGroup, which parents the group to this root and
 * adds it to Groups, so the whole tree exists once the constructor returns. Children are added to
 * Groups in the order reflection returns the properties, and first-match searches such as
 * FindForType follow that order.
 */
namespace Expand.Security {

    public class SecurityRootGroup : SecurityGroupBase {
        /// <summary>
        /// One backing field per child group; a non-null field is what makes the getters and
        /// InitGroup skip creating the group again.
        /// </summary>
        VendorServiceQualificationSecurityGroup fVendorServiceQualification;
        SupplierCommissionPaymentSecurityGroup fSupplierCommissionPayment;
        SupplierCommissionInvoiceSecurityGroup fSupplierCommissionInvoice;
        DealerPaymentSecurityGroup fDealerPayment;
        AdminSecurityGroup fAdministration;
        AnnouncementSecurityGroup fAnnouncement;
        AttachmentSecurityGroup fAttachment;
        ClientSecurityGroup fClient;
        DashboardSecurityGroup fDashboard;
        DealerSecurityGroup fDealer;
        DealerPaymentRunSecurityGroup fDealerPaymentRun;
        DealerRCTISecurityGroup fDealerRCTI;
        JobSecurityGroup fJob;
        MaterialSecurityGroup fMaterial;
        NoteSecurityGroup fNote;
        ProjectSecurityGroup fProject;
        SaleSecurityGroup fSale;
        SaleCommissionSecurityGroup fSaleCommission;
        SupplierSecurityGroup fSupplier;
        TbsptSecurityGroup fTBSPT;
        UserSecurityGroup fUser;
        VendorServiceSecurityGroup fVendorService;
        VendorServiceCommissionSecurityGroup fVendorServiceCommission;

        public SecurityRootGroup() {
            // Each group is built by its getter during this pass and then has InitItems run a
            // second time by the base loop, which adds nothing because every holder is already
            // set.
            InitItems();
        }

        /// <summary>
        /// An empty prefix adds nothing to any key; for example, Delete in the Material child
        /// becomes "Material" + "Delete" and then "" + "MaterialDelete".
        /// </summary>
        public override string CodePrefix() {
            return string.Empty;
        }

        public override string DisplayName() {
            return string.Empty;
        }

        public void Reinitialise() {
            // Repeats the reflection pass over the existing tree: groups and items whose fields
            // are already set are kept, so only holders still null get created and nothing is
            // registered twice.
            InitItems();
        }

        /// <summary>
        /// Registers no items at the root; all content comes from the child groups created by the
        /// property getters.
        /// </summary>
        internal override void LegacyInitItems() {

        }

        public AdminSecurityGroup Administration {
            get {
                // This null check repeats the one inside InitGroup; either way the first read
                // creates and registers the group and later reads return the same instance.
                if (fAdministration == null) {
                    InitGroup(ref fAdministration);
                }
                return fAdministration;
            }
        }

        public AnnouncementSecurityGroup Announcement {
            get {
                if (fAnnouncement == null) {
                    InitGroup(ref fAnnouncement);
                }
                return fAnnouncement;
            }
        }

        public AttachmentSecurityGroup Attachment {
            get {
                if (fAttachment == null) {
                    InitGroup(ref fAttachment);
                }
                return fAttachment;
            }
        }

        public ClientSecurityGroup Client {
            get {
                if (fClient == null) {
                    InitGroup(ref fClient);
                }
                return fClient;
            }
        }

        public DashboardSecurityGroup Dashboard {
            get {
                if (fDashboard == null) {
                    InitGroup(ref fDashboard);
                }
                return fDashboard;
            }
        }

        public DealerSecurityGroup Dealer {
            get {
                if (fDealer == null) {
                    InitGroup(ref fDealer);
                }
                return fDealer;
            }
        }

        public DealerPaymentRunSecurityGroup DealerPaymentRun {
            get {
                if (fDealerPaymentRun == null) {
                    InitGroup(ref fDealerPaymentRun);
                }
                return fDealerPaymentRun;
            }
        }

        public DealerRCTISecurityGroup DealerRCTI {
            get {
                if (fDealerRCTI == null) {
                    InitGroup(ref fDealerRCTI);
                }
                return fDealerRCTI;
            }
        }

        public DealerPaymentSecurityGroup DealerPayment {
            get {
                if (fDealerPayment == null) {
                    InitGroup(ref fDealerPayment);
                }
                return fDealerPayment;
            }
        }

        public SupplierCommissionInvoiceSecurityGroup SupplierCommissionInvoice {
            get {
                if (fSupplierCommissionInvoice == null) {
                    InitGroup(ref fSupplierCommissionInvoice);
                }
                return fSupplierCommissionInvoice;
            }
        }

        public SupplierCommissionPaymentSecurityGroup SupplierCommissionPayment {
            get {
                if (fSupplierCommissionPayment == null) {
                    InitGroup(ref fSupplierCommissionPayment);
                }
                return fSupplierCommissionPayment;
            }
        }

        public JobSecurityGroup Job {
            get {
                if (fJob == null) {
                    InitGroup(ref fJob);
                }
                return fJob;
            }
        }

        public MaterialSecurityGroup Material {
            get {
                // Built with the one-argument InitGroup, so this group keeps the "Material" prefix
                // its constructor sets and its DataType stays null, so FindForType never matches
                // it for a non-null type.
                if (fMaterial == null) {
                    InitGroup(ref fMaterial);
                }
                return fMaterial;
            }
        }

        public NoteSecurityGroup Note {
            get {
                if (fNote == null) {
                    InitGroup(ref fNote);
                }
                return fNote;
            }
        }

        public ProjectSecurityGroup Project {
            get {
                if (fProject == null) {
                    InitGroup(ref fProject);
                }
                return fProject;
            }
        }

        public SaleSecurityGroup Sale {
            get {
                if (fSale == null) {
                    InitGroup(ref fSale);
                }
                return fSale;
            }
        }

        public SaleCommissionSecurityGroup SaleCommission {
            get {
                if (fSaleCommission == null) {
                    InitGroup(ref fSaleCommission);
                }
                return fSaleCommission;
            }
        }

        public SupplierSecurityGroup Supplier {
            get {
                if (fSupplier == null) {
                    InitGroup(ref fSupplier);
                }
                return fSupplier;
            }
        }

        public TbsptSecurityGroup TBSPT {
            get {
                if (fTBSPT == null) {
                    InitGroup(ref fTBSPT);
                }
                return fTBSPT;
            }
        }

        public UserSecurityGroup User {
            get {
                if (fUser == null) {
                    InitGroup(ref fUser);
                }
                return fUser;
            }
        }

        public VendorServiceSecurityGroup VendorService {
            get {
                if (fVendorService == null) {
                    InitGroup(ref fVendorService);
                }
                return fVendorService;
            }
        }

        public VendorServiceQualificationSecurityGroup VendorServiceQualification {
            get {
                if (fVendorServiceQualification == null) {
                    InitGroup(ref fVendorServiceQualification);
                }
                return fVendorServiceQualification;
            }
        }

        public VendorServiceCommissionSecurityGroup VendorServiceCommission {
            get {
                // Like every getter here, this one is first read during the constructor's
                // reflection pass, not on first outside use.
                if (fVendorServiceCommission == null) {
                    InitGroup(ref fVendorServiceCommission);
                }
                return fVendorServiceCommission;
            }
        }
    }
}
