/*
 * Declares the Sale permissions under configuration access: LegacyInitItems creates twelve items
 * together, and Workflow is created lazily on first read. The twelve eager items have plain
 * get/set properties that return null until LegacyInitItems has filled them or a setter assigns
 * one. Workflow has no setter and keeps its own null check, so it is available even if
 * LegacyInitItems was never called. CodePrefix and DisplayName both return Sale.
 */
using Newtonsoft.Json;

namespace Expand.Security 
{
    public class AdminConfigureSaleSecurityGroup : SecurityGroupBase
    {
        #region fields 
        /// <summary>
        /// LegacyInitItems does not fill this field; only the Workflow getter initialises it.
        /// </summary>
        private SecurityItem fWorkflow;
        private SecurityItem _statusCategory;
        private SecurityItem _dealSplits;
        private SecurityItem _financeTypes;    
        private SecurityItem _callplanProducts;    
        private SecurityItem _productGroups;    
        private SecurityItem _products;    
        private SecurityItem _leadsource;    
        private SecurityItem _status;    
        private SecurityItem _feeCategory;    
        private SecurityItem _category;    
        private SecurityItem _quoteTools;
        private SecurityItem _SaleStatusNotification;
        #endregion
        /// <summary>
        /// Calls InitItem once for each eager field, in an order unrelated to the field list.
        /// fWorkflow is the one field left out.
        /// </summary>
        internal override void LegacyInitItems()
        {
            InitItem(ref _quoteTools, "QuoteTools", "Quote Tools/Collaterials");
            InitItem(ref _category, "Category", "Sale Categories");
            InitItem(ref _feeCategory, "FeeCategory", "Sale Fee Categories");
            InitItem(ref _status, "Status", "Sale Statuses");
            InitItem(ref _statusCategory, "StatusCategory", "Status Categories");
            InitItem(ref _leadsource, "Leadsource", "Leadsource");
            InitItem(ref _products, "Products", "Products");
            // The code here is ProductGroup, singular, while the field and property are plural.
            InitItem(ref _productGroups, "ProductGroup", "Product Groups");
            InitItem(ref _callplanProducts, "CallplanProducts", "Callplan Products");
            InitItem(ref _financeTypes, "FinanceTypes", "Finance Types");
            // Likewise the code DealSplit is singular, against the DealSplits property.
            InitItem(ref _dealSplits, "DealSplit", "Deal Splits");
            InitItem(ref _SaleStatusNotification, "SaleStatusNotification", "Sale Status Notifications");
        }
        #region properties 
        public SecurityItem QuoteTools 
        {
            get { return _quoteTools; }
            // The setters write the field directly without InitItem, replacing whatever
            // LegacyInitItems created.
            set { _quoteTools = value; }
        }
        public SecurityItem Category 
        {
            get { return _category; }
            set { _category = value; }
        }
        public SecurityItem Workflow
        {
            get
            {
                // The first read creates the item with the code Workflow and the title Modify Sale
                // Category Workflows; later reads skip InitItem for as long as the field stays
                // set.
                if (fWorkflow == null)
                    InitItem(ref fWorkflow, "Workflow", "Modify Sale Category Workflows");
                return fWorkflow;
            }
        }
        public SecurityItem FeeCategory 
        {
            get { return _feeCategory; }
            set { _feeCategory = value; }
        }
        public SecurityItem Status 
        {
            get { return _status; }
            set { _status = value; }
        }
        public SecurityItem Leadsource 
        {
            get { return _leadsource; }
            set { _leadsource = value; }
        }
        public SecurityItem Products 
        {
            get { return _products; }
            set { _products = value; }
        }
        public SecurityItem ProductGroups 
        {
            get { return _productGroups; }
            set { _productGroups = value; }
        }
        public SecurityItem CallplanProducts 
        {
            get { return _callplanProducts; }
            set { _callplanProducts = value; }
        }
        public SecurityItem FinanceTypes 
        {
            get { return _financeTypes; }
            set { _financeTypes = value; }
        }
        public SecurityItem SaleStatusNotification
        {
            get { return _SaleStatusNotification; }
            set { _SaleStatusNotification = value; }
        }

        public SecurityItem DealSplits
        {
            get { return _dealSplits; }
            set { _dealSplits = value; }
        }

        public SecurityItem StatusCategory
        {
            get { return _statusCategory; }
            set { _statusCategory = value; }
        }


        #endregion 
        public override string CodePrefix() 
		{ 
			return "Sale";
		}
		public override string DisplayName() 
		{ 
			return "Sale";
		}
    }
}
