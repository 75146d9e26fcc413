/*
 * Declares the sale permissions: date-bounded viewing, payment and commission status, dealer and
 * reporting assignments, approvals, install jobs, multipliers and migrations. It also holds nested
 * material and access groups and a data filter. Each member is created lazily by its getter, which
 * passes the still-null field by reference to InitItem or InitGroup and then returns it. Nothing
 * is created up front, so an item exists only after something has read its property. The code
 * prefix Sale and the caption Sales come from the two overrides.
 */
namespace Expand.Security {
    using Expand.Data.Objects;

    public class SaleSecurityGroup : SecurityGroupTyped<Sale>, ISecurityAccess, ISecurityValue, ISecurityFilter, ISecurityMaterial {
        #region Fields
        /// <summary>
        /// The two date items are SecurityItemDateValue rather than SecurityItem, but they are
        /// passed to InitItem in the same way as the plain items.
        /// </summary>
        SecurityItemDateValue fFilterSaleDateTill;
        SecurityItemDateValue fFilterSaleDateFrom;
        SecurityItem fViewCommissionPaymentStatus;
        SecurityItem fModifyPaymentStatus;
        SecurityItem fModifySaleDealerAssignments;
        SecurityItem fDealerAssignmentVisibility;
        SecurityItem fModifyReportingAssignments;
        SecurityItem fAllowDPTImport;
        AccessSecurityGroup fAccess;
        SecurityItem fApproveSales;
        SecurityItem fCreateOtherUser;
        DataFilterSecurityItem fFilter;
        SecurityItem fInstallJobCreate;
        SecurityItem fInstallJobDelete;
        SecurityItem fInstallJobView;
        SecurityItem fModifyAll;
        SecurityItem fModifyLeadsourceLock;
        SecurityItem fModifyMultiplier;
        SecurityItem fModifyMultiplierDirect;
        MaterialSecurityGroup fMaterial;
        SecurityItem fAllowChangeCategory;
        SecurityItem fArchivedMobileMigration;
        SecurityItem fArchivedCallplanMigration;
        #endregion

        public override string CodePrefix() => "Sale";

        public override string DisplayName() => "Sales";

        /// <summary>
        /// Viewing commission payment status and modifying sale payment status are separate items
        /// with separate codes, so reading one property does not create the other.
        /// </summary>
        public SecurityItem ViewCommissionPaymentStatus {
            get {
                if (fViewCommissionPaymentStatus == null)
                    InitItem(ref fViewCommissionPaymentStatus, "ViewCommissionPaymentStatus", "View Commission Payment Status");
                return fViewCommissionPaymentStatus;
            }
        }

        public SecurityItem ModifyPaymentStatus {
            get {
                if (fModifyPaymentStatus == null)
                    InitItem(ref fModifyPaymentStatus, "ModifyPaymentStatus", "Modify Sale Payment Status");
                return fModifyPaymentStatus;
            }
        }

        /// <summary>
        /// Material and Access are nested groups built with InitGroup instead of InitItem. Both use
        /// the same null check, so each group object keeps a single instance.
        /// </summary>
        public MaterialSecurityGroup Material {
            get {
                if (fMaterial == null)
                    InitGroup(ref fMaterial);
                return fMaterial;
            }
        }

        public AccessSecurityGroup Access {
            get {
                if (fAccess == null)
                    InitGroup(ref fAccess);
                return fAccess;
            }
        }

        public SecurityItem ApproveSales {
            get {
                if (fApproveSales == null)
                    InitItem(ref fApproveSales, "ApproveSales", "Approve/Unapprove sales files");
                return fApproveSales;
            }
        }

        /// <summary>
        /// Both this item and the next concern dealer assignments, but they have different codes
        /// and separate fields, and each is initialised only by its own getter.
        /// </summary>
        public SecurityItem DealerAssignmentVisibility {
            get {
                if (fDealerAssignmentVisibility == null)
                    InitItem(ref fDealerAssignmentVisibility, "DealerAssignmentVisibility", "Modify Dealer Assignment visibility");
                return fDealerAssignmentVisibility;
            }
        }

        public SecurityItem ModifySaleDealerAssignments {
            get {
                if (fModifySaleDealerAssignments == null)
                    InitItem(ref fModifySaleDealerAssignments, "ModifySaleDealerAssignments", "Allow to modify Dealer Assignments");
                return fModifySaleDealerAssignments;
            }
        }

        public SecurityItem ModifyReportingAssignments {
            get {
                if (fModifyReportingAssignments == null)
                    InitItem(ref fModifyReportingAssignments, "ModifyReportingAssignments", "Allow change of Reporting Assignments");
                return fModifyReportingAssignments;
            }
        }

        /// <summary>
        /// FilterSaleDateFrom and FilterSaleDateTill are independent items; either can exist
        /// without the other, depending on which property has been read.
        /// </summary>
        public SecurityItemDateValue FilterSaleDateFrom {
            get {
                if (fFilterSaleDateFrom == null)
                    InitItem(ref fFilterSaleDateFrom, "FilterSaleDateFrom", "Sale date allowed to view from");
                return fFilterSaleDateFrom;
            }
        }

        public SecurityItemDateValue FilterSaleDateTill {
            get {
                if (fFilterSaleDateTill == null)
                    InitItem(ref fFilterSaleDateTill, "FilterSaleDateTill", "Sale date allowed to view up to");
                return fFilterSaleDateTill;
            }
        }

        /// <summary>
        /// In this class each item's code string equals its property name, AllowDPTImport included.
        /// </summary>
        public SecurityItem AllowDPTImport {
            get {
                if (fAllowDPTImport == null)
                    InitItem(ref fAllowDPTImport, "AllowDPTImport", "Allow import of DPT in Sales");
                return fAllowDPTImport;
            }
        }

        public SecurityItem AllowChangeCategory {
            get {
                if (fAllowChangeCategory == null)
                    InitItem(ref fAllowChangeCategory, "AllowChangeCategory", "Allow change Sale Category after created");
                return fAllowChangeCategory;
            }
        }

        public SecurityItem CreateOtherUser {
            get {
                if (fCreateOtherUser == null)
                    InitItem(ref fCreateOtherUser, "CreateOtherUser", "Assign sales on behalf of others");
                return fCreateOtherUser;
            }
        }

        /// <summary>
        /// The Filter item is a DataFilterSecurityItem, so its Values are the six shared scope
        /// levels.
        /// </summary>
        public DataFilterSecurityItem Filter {
            get {
                if (fFilter == null)
                    InitItem(ref fFilter, "Filter", "Filter");
                return fFilter;
            }
        }

        /// <summary>
        /// The two archived migration items are separate; each is created only when its own
        /// property is read.
        /// </summary>
        public SecurityItem ArchivedMobileMigration {
            get {
                if (fArchivedMobileMigration == null)
                    InitItem(ref fArchivedMobileMigration, "ArchivedMobileMigration", "Allow archived Mobile Migration");
                return fArchivedMobileMigration;
            }
        }

        public SecurityItem ArchivedCallplanMigration {
            get {
                if (fArchivedCallplanMigration == null)
                    InitItem(ref fArchivedCallplanMigration, "ArchivedCallplanMigration", "Allow archived Callplan Migration");
                return fArchivedCallplanMigration;
            }
        }

        /// <summary>
        /// Creating, deleting and viewing install jobs are three separate items, each with its own
        /// field and lazy getter.
        /// </summary>
        public SecurityItem InstallJobCreate {
            get {
                if (fInstallJobCreate == null)
                    InitItem(ref fInstallJobCreate, "InstallJobCreate", "Create Install Job");
                return fInstallJobCreate;
            }
        }

        public SecurityItem InstallJobDelete {
            get {
                if (fInstallJobDelete == null)
                    InitItem(ref fInstallJobDelete, "InstallJobDelete", "Delete install job");
                return fInstallJobDelete;
            }
        }

        public SecurityItem InstallJobView {
            get {
                if (fInstallJobView == null)
                    InitItem(ref fInstallJobView, "InstallJobView", "View install job details");
                return fInstallJobView;
            }
        }

        public SecurityItem ModifyAll {
            get {
                if (fModifyAll == null)
                    InitItem(ref fModifyAll, "ModifyAll", "Modify sales not assigned to this user");
                return fModifyAll;
            }
        }

        public SecurityItem ModifyLeadsourceLock {
            get {
                if (fModifyLeadsourceLock == null)
                    InitItem(ref fModifyLeadsourceLock, "ModifyLeadsourceLock", "Modify leadsource lock status");
                return fModifyLeadsourceLock;
            }
        }

        /// <summary>
        /// ModifyMultiplier and ModifyMultiplierDirect are two items for the two ways of changing
        /// the multiplier named in their captions: adjusting banding or setting the multiplier
        /// directly.
        /// </summary>
        public SecurityItem ModifyMultiplier {
            get {
                if (fModifyMultiplier == null)
                    InitItem(ref fModifyMultiplier, "ModifyMultiplier", "Modify Vendor Services multipliers by adjusting banding");
                return fModifyMultiplier;
            }
        }

        /// <summary>
        /// This is the last of the lazy items. A new item follows the same pattern: a private
        /// field, then a getter that calls InitItem only while the field is null.
        /// </summary>
        public SecurityItem ModifyMultiplierDirect {
            get {
                if (fModifyMultiplierDirect == null)
                    InitItem(ref fModifyMultiplierDirect, "ModifyMultiplierDirect", "Modify Vendor Services multiplier by adjusting multiplier directly");
                return fModifyMultiplierDirect;
            }
        }
    }
}
