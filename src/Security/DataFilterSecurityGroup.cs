/*
 * Holds the data filter items under the Filter prefix, one DataFilterSecurityItem per area, ten in
 * all. Each getter creates its item on first read, calling InitItem only while the field is null;
 * there are no setters and no LegacyInitItems override. Seven items use the two-type-argument
 * InitItem, naming a data object class alongside the item type. Statistics, Reminder and
 * SaleCommission pass no data object type. DisplayName is Data Filters.
 */
using Expand.Data.Objects;

namespace Expand.Security
{
    public class DataFilterSecurityGroup : SecurityGroupBase
    {
        #region fields 
        private DataFilterSecurityItem fStatistics;
        private DataFilterSecurityItem fReminder;
        private DataFilterSecurityItem fNote;
        private DataFilterSecurityItem fClient;
        private DataFilterSecurityItem fSale;
        private DataFilterSecurityItem fVendorService;        
        private DataFilterSecurityItem fSaleCommission;
        private DataFilterSecurityItem fJob;
        private DataFilterSecurityItem fDealer;
        private DataFilterSecurityItem fPurchaseOrder;        
        #endregion

        public override string CodePrefix()
        {
            return "Filter";
        }
        public override string DisplayName()
        {
            return "Data Filters";
        }
        #region properties 
        public DataFilterSecurityItem Statistics
        {
            get
            {
                if (fStatistics == null)
                {
                    // No data object type is given here, unlike Note and the other typed filters
                    // below.
                    InitItem(ref fStatistics, "Statistics", "Statistics");
                }
                return fStatistics;
            }
        }
        
        public DataFilterSecurityItem Reminder
        {
            get
            {
                if (fReminder == null)
                {
                    InitItem(ref fReminder, "Reminder", "Reminder");
                }
                return fReminder;
            }
        }

        public DataFilterSecurityItem Note
        {
            get
            {
                if (fNote == null)
                {
                    // The second type argument passes Note as the data object type for this
                    // filter, with DataFilterSecurityItem as the item type.
                    InitItem<DataFilterSecurityItem, Note>(ref fNote, "Note", "Note");
                }
                return fNote;
            }
        }
        
       
        public DataFilterSecurityItem Client
        {
            get
            {
                if (fClient == null)
                {
                    // Client uses Entity as its data object, the same type ClientSecurityGroup is
                    // built on; its title is Description rather than Client.
                    InitItem<DataFilterSecurityItem, Entity>(ref fClient, "Client", "Description");
                }
                return fClient;
            }
        }

        public DataFilterSecurityItem Sale
        {
            get
            {
                if (fSale == null)
                {
                    InitItem<DataFilterSecurityItem, Sale>(ref fSale, "Sale", "Sale");
                }
                return fSale;
            }
        }

        public DataFilterSecurityItem VendorService
        {
            get
            {
                if (fVendorService == null)
                {
                    InitItem<DataFilterSecurityItem, VendorService>(ref fVendorService, "VendorService", "Vendor Service");
                }
                return fVendorService;
            }
        }

        public DataFilterSecurityItem SaleCommission
        {
            get
            {
                if (fSaleCommission == null)
                {
                    // Like Statistics and Reminder, SaleCommission is created without a data
                    // object type.
                    InitItem(ref fSaleCommission, "SaleCommission", "Sale Commission");
                }
                return fSaleCommission;
            }
        }

        public DataFilterSecurityItem Job
        {
            get
            {
                if (fJob == null)
                {
                    InitItem<DataFilterSecurityItem, Job>(ref fJob, "Job", "Job");
                }
                return fJob;
            }
        }

        public DataFilterSecurityItem Dealer
        {
            get
            {
                if (fDealer == null)
                {
                    InitItem<DataFilterSecurityItem, Dealer>(ref fDealer, "Dealer", "Dealer");
                }
                return fDealer;
            }
        }

        public DataFilterSecurityItem PurchaseOrder
        {
            get
            {
                if (fPurchaseOrder == null)
                {
                    // The code and title are both PurchaseOrder, without the space that other
                    // two-word titles such as Vendor Service use.
                    InitItem<DataFilterSecurityItem, PurchaseOrder>(ref fPurchaseOrder, "PurchaseOrder", "PurchaseOrder");
                }
                return fPurchaseOrder;
            }
        }
        #endregion 
    }
}
