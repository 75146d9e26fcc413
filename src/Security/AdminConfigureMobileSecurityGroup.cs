/*
 * Declares the Mobile permissions under configuration access as seven security items that
 * LegacyInitItems sets up all at once. The properties are plain field accessors with setters and
 * do no setup of their own. They hold null until LegacyInitItems has run or a caller assigns a
 * value, so reading an item early returns null rather than creating it. CodePrefix and DisplayName
 * both return Mobile.
 */
namespace Expand.Security 
{
    public class AdminConfigureMobileSecurityGroup:SecurityGroupBase 
    {
        #region fields 
        private	SecurityItem _plans;    
        private	SecurityItem _category;    
        private	SecurityItem _term;    
        private	SecurityItem _storeBuildings;    
        private	SecurityItem _storeLocations;    
        private	SecurityItem _mroRates;    
        private	SecurityItem _mroTerms;    
        #endregion
        /// <summary>
        /// Fills every field in one pass with a code and a title; the codes MRORates and MROTerms
        /// are spelled differently from the properties MroRates and MroTerms.
        /// </summary>
        internal override void LegacyInitItems()
        {
            InitItem(ref _plans, "Plans", "Mobile Plans");
            InitItem(ref _category, "Category", "Mobile Categories");
            InitItem(ref _term, "Term", "Mobile Term");
            InitItem(ref _storeBuildings, "StoreBuildings", "Store Buildings");
            InitItem(ref _storeLocations, "StoreLocations", "Store Locations");
            InitItem(ref _mroRates, "MRORates", "MRO Rates");
            InitItem(ref _mroTerms, "MROTerms", "MRO Terms");
        }
        #region properties 
        public SecurityItem Plans 
        {
            get { return _plans; }
            // The setters write the field directly without InitItem, replacing whatever
            // LegacyInitItems created.
            set { _plans = value; }
        }
        public SecurityItem Category 
        {
            get { return _category; }
            set { _category = value; }
        }
        public SecurityItem Term 
        {
            get { return _term; }
            set { _term = value; }
        }
        public SecurityItem StoreBuildings 
        {
            get { return _storeBuildings; }
            set { _storeBuildings = value; }
        }
        public SecurityItem StoreLocations 
        {
            get { return _storeLocations; }
            set { _storeLocations = value; }
        }
        public SecurityItem MroRates 
        {
            get { return _mroRates; }
            set { _mroRates = value; }
        }
        public SecurityItem MroTerms 
        {
            get { return _mroTerms; }
            set { _mroTerms = value; }
        }
        #endregion 
        public override string CodePrefix() 
		{ 
			return "Mobile";
		}
		public override string DisplayName() 
		{ 
			return "Mobile";
		}
    }
}
