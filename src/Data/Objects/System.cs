/*
 * Defines XPO persistent classes for per-role access levels, role permission codes, user sessions,
 * and skills grouped into categories. Each class keeps its values in private backing fields and
 * writes them through SetPropertyValue, so the unit of work passed to the constructor sees every
 * change. Each class has a nested FieldsClass that builds DevExpress criteria operands from
 * property names. A static Fields property creates that FieldsClass on first use and reuses it.
 * UserSkill and UserSkillCategory are linked as the two ends of the "SkillCategory-Skills"
 * association, and several string setters cut values to their declared column size before storing
 * them.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Attributes;
using Expand.Security;


namespace Expand.Data.Objects
{
    /// <summary>
    /// Maps to table tblUserRoleObjectAccess and records one Visibility level for a Role. The level
    /// can be narrowed by an optional sale status, sale engagement type, sale category, job status
    /// or job category, each held as a reference.
    /// </summary>
    [Expand.Attributes.Data.AuditExcludeClass]
    [DevExpress.Xpo.PersistentAttribute("tblUserRoleObjectAccess")]
    public class UserRoleObjectAccess : BaseObject
    { 
        /// <summary>
        /// Access levels stored as integers that rise with the access granted: NoAccess is -1,
        /// ReadOnly 0, ReadOnlyButAssignable 50 and Editable 100.
        /// </summary>
        public enum VisibilityEnum{
        	NoAccess = -1,
        	ReadOnly =0,
        	ReadOnlyButAssignable = 50,
        	Editable =100
        	
        }
        private SaleEngagementType fSaleEngagementType;
        private UserRole fRole;
        private VisibilityEnum fVisibility;
        private int fID;
        private SaleStatus fSaleStatus;
        private SaleCategory fSaleCategory;
        private JobStatus fJobStatus;
        private JobCategory fJobCategory;
        /// <summary>
        /// The UnitOfWork is handed to BaseObject, so the new object belongs to that session and is
        /// saved when the session commits.
        /// </summary>
        public UserRoleObjectAccess(UnitOfWork Session) : base(Session)
        {
        }
        /// <summary>Defines the primary key of the 'table'</summary>
        [DevExpress.Xpo.KeyAttribute(true)]
        public int ID
        {
            get { return this.fID; }
            // KeyAttribute(true) makes XPO generate the key when the object is first saved. The
            // setter goes through SetPropertyValue so XPO records the change under the property
            // name taken from Fields.
            set { this.SetPropertyValue<int>(Fields.ID.PropertyName, ref this.fID, value); }
        }
        public override string ToString()
        {
            // Builds text for display by starting with the role title and appending each filter
            // that is set. Take a role titled Sales with only JobStatus set, at the default
            // visibility: the result is Sales plus a comma and the job status text, then "=
            // ReadOnly". SaleEngagementType never appears in this text.
            string retval = "";
            if (Role != null) retval += Role.Title;
            // The filter objects are concatenated as objects, so their own ToString decides the
            // text.
            if (this.SaleStatus != null ) retval += ","+this.SaleStatus;
            if (this.SaleCategory != null ) retval += ","+this.SaleCategory;
            if (this.JobStatus != null ) retval += ","+this.JobStatus;
            if (this.JobCategory != null ) retval += ","+this.JobCategory;
            // Visibility is always appended, even when no role or filter is set; a fresh object
            // with nothing set gives "= ReadOnly".
            retval += "= " + Visibility.ToString();
            return retval;
        }
        /// <summary>
        /// XPO pairs this reference with the other end of the association that carries the same
        /// name "UserRoleObjectAccess".
        /// </summary>
        [DevExpress.Xpo.AssociationAttribute("UserRoleObjectAccess")]
        public UserRole Role
        {
            get { return this.fRole; }
            set { this.SetPropertyValue<UserRole>(Fields.Role.PropertyName, ref this.fRole, value); }
        }
        /// <summary>
        /// Association with no name, so XPO has to find the matching end from the related type
        /// alone.
        /// </summary>
        [DevExpress.Xpo.AssociationAttribute()]
        public SaleStatus SaleStatus
        {
            get { return this.fSaleStatus; }
            set { this.SetPropertyValue<SaleStatus>(Fields.SaleStatus.PropertyName, ref this.fSaleStatus, value); }
        }
        [DevExpress.Xpo.AssociationAttribute()]
        public SaleEngagementType SaleEngagementType
        {
            get { return this.fSaleEngagementType; }
            // Passes the property name as a literal; it must stay equal to the property name, or
            // change notifications will carry the wrong name.
            set { SetPropertyValue<SaleEngagementType>("SaleEngagementType", ref this.fSaleEngagementType, value); }
        }
        [DevExpress.Xpo.AssociationAttribute()]
        public SaleCategory SaleCategory
        {
            get { return this.fSaleCategory; }
            set { this.SetPropertyValue<SaleCategory>(Fields.SaleCategory.PropertyName, ref this.fSaleCategory, value); }
        }
        [DevExpress.Xpo.AssociationAttribute()]
        public JobStatus JobStatus
        {
            get { return this.fJobStatus; }
            set { this.SetPropertyValue<JobStatus>(Fields.JobStatus.PropertyName, ref this.fJobStatus, value); }
        }
        [DevExpress.Xpo.AssociationAttribute()]
        public JobCategory JobCategory
        {
            get { return this.fJobCategory; }
            set { this.SetPropertyValue<JobCategory>(Fields.JobCategory.PropertyName, ref this.fJobCategory, value); }
        }
        public VisibilityEnum Visibility
        {
            get { return this.fVisibility; }
            // An unset field of this enum type holds 0, so a new record starts at ReadOnly rather
            // than NoAccess.
            set { this.SetPropertyValue<VisibilityEnum>(Fields.Visibility.PropertyName, ref this.fVisibility, value); }
        }
        private static FieldsClass fFields;

        /// <summary>
        /// Created on the first read and then shared by every later read. "new" hides
        /// BaseObject.Fields, so callers get the typed FieldsClass with this class's operands.
        /// </summary>
        public static new FieldsClass Fields {
            get {
                if (fFields == null)
                    fFields = new FieldsClass();
                return fFields;
            }
        }

        /// <summary>
        /// The constants hold the property names used by the operand getters below; renaming a
        /// property needs the matching constant changed too.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass {
            public const string IDFieldName = "ID";
            public const string RoleFieldName = "Role";
            public const string SaleStatusFieldName = "SaleStatus";
            public const string SaleEngagementTypeFieldName = "SaleEngagementType";
            public const string SaleCategoryFieldName = "SaleCategory";
            public const string JobStatusFieldName = "JobStatus";
            public const string JobCategoryFieldName = "JobCategory";
            public const string VisibilityFieldName = "Visibility";

            public FieldsClass() : base() {
            }

            public FieldsClass(string propertyName) : base(propertyName) {
            }

            /// <summary>
            /// Each read builds a new OperandProperty from the name returned by GetNestedName, for
            /// use in criteria such as filtering on ID.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty ID 
            { 
            	get { return new DevExpress.Data.Filtering.OperandProperty(base.GetNestedName(UserRoleObjectAccess.FieldsClass.IDFieldName)); } 
            }
            /// <summary>
            /// Returns UserRole's FieldsClass built from the nested name of Role, so criteria can
            /// carry on into the related role's properties. The reference properties below follow
            /// the same pattern.
            /// </summary>
            public Expand.Data.Objects.UserRole.FieldsClass Role 
            { 
            	get { return new Expand.Data.Objects.UserRole.FieldsClass(base.GetNestedName(UserRoleObjectAccess.FieldsClass.RoleFieldName)); } 
            }
            public Expand.Data.Objects.SaleStatus.FieldsClass SaleStatus 
            { 
            	get { return new Expand.Data.Objects.SaleStatus.FieldsClass(base.GetNestedName(UserRoleObjectAccess.FieldsClass.SaleStatusFieldName)); } 
            }
            public Expand.Data.Objects.SaleEngagementType.FieldsClass SaleEngagementType 
            { 
            	get { return new Expand.Data.Objects.SaleEngagementType.FieldsClass(base.GetNestedName(UserRoleObjectAccess.FieldsClass.SaleEngagementTypeFieldName)); } 
            }
            public Expand.Data.Objects.SaleCategory.FieldsClass SaleCategory 
            { 
            	get { return new Expand.Data.Objects.SaleCategory.FieldsClass(base.GetNestedName(UserRoleObjectAccess.FieldsClass.SaleCategoryFieldName)); } 
            }
            public Expand.Data.Objects.JobStatus.FieldsClass JobStatus 
            { 
            	get { return new Expand.Data.Objects.JobStatus.FieldsClass(base.GetNestedName(UserRoleObjectAccess.FieldsClass.JobStatusFieldName)); } 
            }
            public Expand.Data.Objects.JobCategory.FieldsClass JobCategory 
            { 
            	get { return new Expand.Data.Objects.JobCategory.FieldsClass(base.GetNestedName(UserRoleObjectAccess.FieldsClass.JobCategoryFieldName)); } 
            }
            public DevExpress.Data.Filtering.OperandProperty Visibility 
            { 
            	get { return new DevExpress.Data.Filtering.OperandProperty(base.GetNestedName(UserRoleObjectAccess.FieldsClass.VisibilityFieldName)); } 
            }
        }

    }

    /// <summary>
    /// Maps to table tblUserRolePermission and links a role to a permission Code and an integer
    /// Value. PermissionTitle turns the Code into readable text.
    /// </summary>
    [DevExpress.Xpo.PersistentAttribute("tblUserRolePermission")]
    [Expand.Attributes.Data.AuditExcludeClass]
    public class UserRolePermission : BaseObject
    { 
        private User user;
        private int fID;
        private UserRole fRole;
        private int fValue;
        private string fCode;
        public UserRolePermission(UnitOfWork Session) : base(Session)
        {
        }
        /// <summary>Defines the primary key of the 'table'</summary>
        [DevExpress.Xpo.KeyAttribute(true)]
        public int ID
        {
            get { return this.fID; }
            set { this.SetPropertyValue<int>(Fields.ID.PropertyName, ref this.fID, value); }
        }
        /// <summary>
        /// Indexed because permissions are looked up by their role; this end belongs to the
        /// "UserRole-Permissions" association.
        /// </summary>
        [DevExpress.Xpo.AssociationAttribute("UserRole-Permissions")]
        [DevExpress.Xpo.IndexedAttribute()]
        public UserRole Role
        {
            get { return this.fRole; }
            set { this.SetPropertyValue<UserRole>(Fields.Role.PropertyName, ref this.fRole, value); }
        }
        /// <summary>
        /// Returns "" when Code is null or empty, the matching security item's Title when one is
        /// found, and "&lt;missing&gt;" otherwise.
        /// </summary>
        public string PermissionTitle {
            get {
                if (string.IsNullOrEmpty(Code))
                    return "";
                // Searches the whole SecuritySystem.Structure tree for the Code, so a code that is
                // not registered there shows as "<missing>" rather than failing.
                var securityItem = Expand.Security.SecuritySystem.Structure.FindItemRecursive(Code);
                if (securityItem != null)
                    return securityItem.Title;
                return "<missing>";
            }
        }
        
        public int Value
        {
            get { return this.fValue; }
            set { this.SetPropertyValue<int>(Fields.Value.PropertyName, ref this.fValue, value); }
        }
        /// <summary>
        /// Limited to 100 characters and indexed; Code is the key that PermissionTitle searches
        /// for.
        /// </summary>
        [DevExpress.Xpo.SizeAttribute(100)]
        [DevExpress.Xpo.IndexedAttribute()]
        public string Code
        {
            get { return this.fCode; }
            set { this.SetPropertyValue<string>(Fields.Code.PropertyName, ref this.fCode, value); }
        }
        private static FieldsClass fFields;

        public static new FieldsClass Fields {
            get {
                if (fFields == null)
                    fFields = new FieldsClass();
                return fFields;
            }
        }

        /// <summary>
        /// Unlike the other FieldsClass types here, this one names its properties with inline
        /// literals instead of constants.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass {
            public FieldsClass() : base() {
            }

            public FieldsClass(string propertyName) : base(propertyName) {
            }

            public DevExpress.Data.Filtering.OperandProperty ID 
            { 
            	get { return new DevExpress.Data.Filtering.OperandProperty(base.GetNestedName("ID")); } 
            }
            public Expand.Data.Objects.UserRole.FieldsClass Role 
            { 
            	get { return new Expand.Data.Objects.UserRole.FieldsClass(base.GetNestedName("Role")); } 
            }
            public DevExpress.Data.Filtering.OperandProperty Value 
            { 
            	get { return new DevExpress.Data.Filtering.OperandProperty(base.GetNestedName("Value")); } 
            }
            public DevExpress.Data.Filtering.OperandProperty Code 
            { 
            	get { return new DevExpress.Data.Filtering.OperandProperty(base.GetNestedName("Code")); } 
            }
        }

    }
    /// <summary>
    /// Maps to table tblUserSession and records one client session: who it is for, its hardware and
    /// session keys, an auth token, its last activity, and whether and when it disconnected.
    /// </summary>
    [Expand.Attributes.Data.AuditExcludeClass]
    [DevExpress.Xpo.PersistentAttribute("tblUserSession")]
    public class UserSession : BaseObject
    { 

		/// <summary>
		/// Constants give the property name for each operand, including ConnectionKey, which is a
		/// persistent alias rather than a stored column.
		/// </summary>
		public new class FieldsClass : BaseObject.FieldsClass
        {
            public const string IDFieldName = "ID";
            public const string ConnectionKeyFieldName = "ConnectionKey";
            public const string HardwareKeyFieldName = "HardwareKey";
            public const string InactiveFieldName = "Inactive";
            public const string LastActivityFieldName = "LastActivity";
            public const string SessionIdFieldName = "SessionId";
            public const string UserIdFieldName = "UserId";
            public const string AuthTokenFieldName = "AuthToken";
            public const string UsernameFieldName = "Username";
            public const string IsDisconnectedFieldName = "IsDisconnected";
            public const string DisconnectedOnFieldName = "DisconnectedOn";
            public const string RequestFullNameFieldName = "RequestFullName";
            public const string RequestMobileFieldName = "RequestMobile";
            public FieldsClass() : base()
            {
            }
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }
            public OperandProperty ID
            {
                get
                {
                    return new OperandProperty(base.GetNestedName(FieldsClass.IDFieldName));
                }
            }
            /// <summary>
            /// Points at the ConnectionKey alias, so criteria on it are evaluated as
            /// Concat(HardwareKey,'|',SessionId).
            /// </summary>
            public OperandProperty ConnectionKey
            {
                get
                {
                    return new OperandProperty(base.GetNestedName(FieldsClass.ConnectionKeyFieldName));
                }
            }
            public OperandProperty HardwareKey
            {
                get
                {
                    return new OperandProperty(base.GetNestedName(FieldsClass.HardwareKeyFieldName));
                }
            }
            public OperandProperty Inactive
            {
                get
                {
                    return new OperandProperty(base.GetNestedName(FieldsClass.InactiveFieldName));
                }
            }
            public OperandProperty LastActivity
            {
                get
                {
                    return new OperandProperty(base.GetNestedName(FieldsClass.LastActivityFieldName));
                }
            }
            public OperandProperty SessionId
            {
                get
                {
                    return new OperandProperty(base.GetNestedName(FieldsClass.SessionIdFieldName));
                }
            }
            public OperandProperty UserId
            {
                get
                {
                    return new OperandProperty(base.GetNestedName(FieldsClass.UserIdFieldName));
                }
            }
            public OperandProperty AuthToken
            {
                get
                {
                    return new OperandProperty(base.GetNestedName(FieldsClass.AuthTokenFieldName));
                }
            }
            public OperandProperty Username
            {
                get
                {
                    return new OperandProperty(base.GetNestedName(FieldsClass.UsernameFieldName));
                }
            }
            public OperandProperty IsDisconnected
            {
                get
                {
                    return new OperandProperty(base.GetNestedName(FieldsClass.IsDisconnectedFieldName));
                }
            }
            public OperandProperty DisconnectedOn
            {
                get
                {
                    return new OperandProperty(base.GetNestedName(FieldsClass.DisconnectedOnFieldName));
                }
            }
            public OperandProperty RequestFullName {
                get  {
                    return new OperandProperty(base.GetNestedName(FieldsClass.RequestFullNameFieldName));
                }
            }
            public OperandProperty RequestMobile {
                get  {
                    return new OperandProperty(base.GetNestedName(FieldsClass.RequestMobileFieldName));
                }
            }
        }

        /// <summary>
        /// Built on the first read and cached in _Fields, declared further down; the setters below
        /// pass these operands to SetPropertyValue.
        /// </summary>
        public static new FieldsClass Fields {
            get {
                if (_Fields == null)
                    _Fields = new FieldsClass();
                return _Fields;
            }
        }

        private string fRequestMobile;
        private string fRequestFullName;
        private System.Nullable<System.DateTime> fDisconnectedOn;
        private bool fIsDisconnected;
        private static FieldsClass _Fields;

        /// <summary>
        /// The alias lets queries use ConnectionKey as HardwareKey, a pipe, then SessionId. The
        /// getter builds the same text in memory, so the two must stay in step.
        /// </summary>
        [DevExpress.Xpo.PersistentAliasAttribute("Concat(HardwareKey,'|',SessionId)")]
		public string ConnectionKey
		{
        	get
        	{
        		// A null part becomes empty in C# concatenation, so with both parts null the
        		// getter returns "|".
        		return HardwareKey + "|" + SessionId;
        	}
        	set
        	{
        		// Values that are null, empty or have no pipe are ignored, and both keys keep
        		// their current values.
        		if (!String.IsNullOrEmpty(value) && value.Contains("|"))
        		{
        			HardwareKey = value.Split('|')[0];
        			// Only the first two pieces are used: "AB12|x9" sets HardwareKey "AB12" and
        			// SessionId "x9", while "a|b|c" sets "a" and "b" and drops "c". Each piece
        			// still passes through the truncating setters.
        			SessionId = value.Split('|')[1];		
				}        		
			}
        }
        private string fHardwareKey;
        private int fID;
        private bool fInactive;
        private System.DateTime fLastActivity;
        private string fSessionId;
        private string fUsername;
        private int fUserId;
        private string fAuthToken;
        public UserSession(UnitOfWork Session) : base(Session)
        {
        }
        [DevExpress.Xpo.KeyAttribute(true)]
        public int ID
        {
            get {
	            return fID;
	        }
            set {
	            SetPropertyValue<int>(Fields.ID, ref fID, value);
	        }
        }
        /// <summary>
        /// Limited to 50 characters and indexed, for lookups by hardware key.
        /// </summary>
        [DevExpress.Xpo.SizeAttribute(50)]
        [DevExpress.Xpo.IndexedAttribute()]
        public string HardwareKey
        {
            get {
	            return fHardwareKey;
	        }
            set {
	            // Longer values are cut to the column size rather than rejected: a 60-character
	            // key keeps its first 50 characters. Null and empty values pass through unchanged.
	            if (!string.IsNullOrEmpty(value) && value.Length > 50)
	            	value = value.Substring(0,50);
	            SetPropertyValue<string>(Fields.HardwareKey, ref fHardwareKey, value);
	        }
        }
        [DevExpress.Xpo.IndexedAttribute()]
        public bool Inactive
        {
            get {return fInactive;}
            set {SetPropertyValue<bool>(Fields.Inactive, ref fInactive, value);}
        }
        /// <summary>
        /// Stored through DateTimeZoneConverter, which converts between the stored value and the
        /// property value. IsDisconnected compares this value with DateTime.Now.
        /// </summary>
        [DevExpress.Xpo.ValueConverterAttribute(typeof(DateTimeZoneConverter))]
        public DateTime LastActivity
        {
            get {return fLastActivity;}
            set {SetPropertyValue<DateTime>(Fields.LastActivity, ref fLastActivity, value);}
        }
		/// <summary>
		/// This is Formsession SessionId used by the webserver
		/// </summary>
        [DevExpress.Xpo.SizeAttribute(10)]
        [DevExpress.Xpo.IndexedAttribute()]
        public string SessionId
        {
            get {
	            return fSessionId;
	        }
            set {
	            // Cut to the first 10 characters to fit the 10-character column, so two longer IDs
	            // that share a prefix store the same value.
	            if (!string.IsNullOrEmpty(value) && value.Length > 10)
	            	value = value.Substring(0,10);
	            SetPropertyValue<string>(Fields.SessionId, ref fSessionId, value);
	        }
        }
        [DevExpress.Xpo.IndexedAttribute()]
        public int UserId
        {
            get { return this.fUserId; }
            // Literal property names are used here and in the setters below; each must match the
            // property it belongs to.
            set { this.SetPropertyValue<int>("UserId", ref this.fUserId, value); }
        }
        [DevExpress.Xpo.SizeAttribute(100)]
        [DevExpress.Xpo.IndexedAttribute()]
        public string AuthToken
        {
            get { return this.fAuthToken; }
            // Unlike HardwareKey, SessionId and Username, this setter passes the value through
            // without truncating it.
            set { this.SetPropertyValue<string>("AuthToken", ref this.fAuthToken, value ); }
        }
        [DevExpress.Xpo.SizeAttribute(100)]
        [DevExpress.Xpo.IndexedAttribute()]
        public string Username
        {
            get {
	            return fUsername;
	        }
            set {
	            // Longer names are cut to the first 100 characters, the size of the column.
	            if (!string.IsNullOrEmpty(value) && value.Length > 100)
	            	value = value.Substring(0,100);
	            SetPropertyValue<string>(Fields.Username, ref fUsername, value);
	        }
        }
        [DevExpress.Xpo.IndexedAttribute()]
        public bool IsDisconnected   {
        	get {
        		return fIsDisconnected;
        	}
        	set {
                // The new value is stored first, so the IsDisconnected check just below reads what
                // was just set.
                SetPropertyValue<bool>("IsDisconnected", ref this.fIsDisconnected, value);
                // A disconnect time is only worked out when IsReady() returns true and the value
                // set is true. Setting false leaves DisconnectedOn as it was, and setting true
                // again overwrites the earlier time.
                if (IsReady() && IsDisconnected)
        		{
        			// With LastActivity at 10:00, setting this at 10:03 is a 3-minute gap, under
        			// 5, so DisconnectedOn becomes 10:03. Setting it at 10:30 is a 30-minute gap,
        			// so DisconnectedOn becomes 10:00, the last activity.
        			if (System.DateTime.Now.Subtract(LastActivity).TotalMinutes < 5)
        			{
        				DisconnectedOn = DateTime.Now;
        			}
        			else
        			{
        				DisconnectedOn = LastActivity;
        			}        			
				}
        	}
        }
        [DevExpress.Xpo.ValueConverterAttribute(typeof(DateTimeZoneConverter))]
        public System.Nullable<System.DateTime> DisconnectedOn
        {
            get { return this.fDisconnectedOn; }
            // Nullable, so null means no disconnect time has been recorded. Besides direct sets,
            // only the IsDisconnected setter writes it.
            set { this.SetPropertyValue<System.Nullable<System.DateTime>>("DisconnectedOn", ref this.fDisconnectedOn, value); }
        }

        /// <summary>
        /// Columns of 250 and 100 characters; these setters do not truncate, unlike the session key
        /// setters.
        /// </summary>
        [DevExpress.Xpo.SizeAttribute(250)]

        public string RequestFullName
        {
            get { return this.fRequestFullName; }
            set { this.SetPropertyValue<string>("RequestFullName", ref this.fRequestFullName, value); }
        }

        [DevExpress.Xpo.SizeAttribute(100)]
        public string RequestMobile
        {
            get { return this.fRequestMobile; }
            set { this.SetPropertyValue<string>("RequestMobile", ref this.fRequestMobile, value); }
        }

    }
    /// <summary>
    /// Maps to table tblUserSkill; each skill has a title, an optional category, a description and
    /// aggregated entries. DisplayName and CategoryTitle are computed from Title and Category.
    /// </summary>
    [DevExpress.Xpo.PersistentAttribute("tblUserSkill")]
    [System.ComponentModel.DefaultProperty("Title")]
    [Expand.Attributes.Data.ActiveFlagField("Inactive")]
    public class UserSkill : BaseObject
    {
		/// <summary>
		/// ID, Inactive and Category operands use inline names; the others use the constants below.
		/// </summary>
		public new class FieldsClass : BaseObject.FieldsClass
        {
            public const string EntriesFieldName = "Entries";
            public const string TitleFieldName = "Title";
            public const string DisplayNameFieldName = "DisplayName";
            public const string DescriptionFieldName = "Description";
            public const string CategoryTitleFieldName = "CategoryTitle";
            public FieldsClass() : base()
            {
            }
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }
            public OperandProperty ID
            {
                get
                {
                    return new OperandProperty(base.GetNestedName("ID"));

                }
            }
            public OperandProperty Entries
            {
                get
                {
                    return new OperandProperty(base.GetNestedName(FieldsClass.EntriesFieldName));

                }
            }
            public OperandProperty Inactive
            {
                get
                {
                    return new OperandProperty(base.GetNestedName("Inactive"));

                }
            }
            public OperandProperty Title
            {
                get
                {
                    return new OperandProperty(base.GetNestedName(FieldsClass.TitleFieldName));

                }
            }
            public OperandProperty DisplayName
            {
                get
                {
                    return new OperandProperty(base.GetNestedName(FieldsClass.DisplayNameFieldName));

                }
            }
            public OperandProperty Description
            {
                get
                {
                    return new OperandProperty(base.GetNestedName(FieldsClass.DescriptionFieldName));

                }
            }
            public Expand.Data.Objects.UserSkillCategory.FieldsClass Category
            {
                get
                {
                    // Returns UserSkillCategory's FieldsClass for the nested name of Category, so
                    // criteria can reach the category's Title or Inactive.
                    return new Expand.Data.Objects.UserSkillCategory.FieldsClass(base.GetNestedName("Category"));

                }
            }
            public OperandProperty CategoryTitle
            {
                get
                {
                    return new OperandProperty(base.GetNestedName(FieldsClass.CategoryTitleFieldName));

                }
            }
        }
        private int fID;
        private bool fInactive;
        private string fTitle;
        private string fDescription;
        private UserSkillCategory fCategory;
        public UserSkill(UnitOfWork Session) : base(Session)
        {
        }
        /// <summary>Defines the primary key of the 'table'</summary>
        [DevExpress.Xpo.KeyAttribute(true)]
        public int ID
        {
            get { return this.fID; }
            set { this.SetPropertyValue<int>(Fields.ID.PropertyName, ref this.fID, value); }
        }
        /// <summary>
        /// Aggregated, so XPO deletes the skill's entries along with the skill; the other end of
        /// "Skill-Entries" is on UserSkillEntry.
        /// </summary>
        [DevExpress.Xpo.AggregatedAttribute()]
        [DevExpress.Xpo.AssociationAttribute("Skill-Entries")]
        public XPCollection<UserSkillEntry> Entries
        {
            get {
	            // The string passed to GetCollection must match the property name for XPO to
	            // resolve the association.
	            return GetCollection<UserSkillEntry>("Entries");
	        }
        }
        public bool Inactive
        {
            get {return fInactive;}
            set {SetPropertyValue<bool>(Fields.Inactive, ref fInactive, value);}
        }

        /// <summary>
        /// Limited to 200 characters; the LookupColumn attribute lists it first, sorted ascending.
        /// </summary>
        [DevExpress.Xpo.SizeAttribute(200)]
        [Expand.Attributes.Data.LookupColumn("Title",Order = 1, SortMode = DevExpress.Data.ColumnSortOrder.Ascending)]
        public string Title
        {
            get { return this.fTitle; }
            // DisplayName is built from Title, so a change is raised for DisplayName as well after
            // the title is stored.
            set { SetPropertyValue<string>(Fields.Title, ref this.fTitle, value); OnChanged(Fields.DisplayName);}
        }
        /// <summary>
        /// For display and search only since it's a PersistentAlias we cannot set it
        /// </summary>
        [DevExpress.Xpo.PersistentAliasAttribute("Concat(Iif(IsNull(Category),'',Concat(Category.Title,' - ')),Title)")]
        [Expand.Attributes.Data.LookupDisplay()]
        public string DisplayName {
            // The in-memory form of the alias above: with category "Languages" and title "C#" it
            // returns "Languages - C#"; with no category it returns just the title.
            get {
                var retval = "";
                if (this.Category!=null)
                    retval += Category.Title+" - ";
                // A null Title adds nothing, so a skill whose Category and Title are both null
                // shows "".
                retval+= Title;
                return retval;
            }
        }
		/// <summary>
		/// Descriprion of characteristics
		/// </summary>
        [DevExpress.Xpo.SizeAttribute(-1)]
        public string Description
        {
            // SizeAttribute(-1) makes the column unlimited in size.
            get { return this.fDescription; }
            set { this.SetPropertyValue<string>(Fields.Description.PropertyName, ref this.fDescription, value); }
        }
        /// <summary>
        /// The other end of this association is UserSkillCategory.Skills, which uses the same name
        /// "SkillCategory-Skills".
        /// </summary>
        [DevExpress.Xpo.AssociationAttribute("SkillCategory-Skills")]
        public UserSkillCategory Category
        {
            get { return this.fCategory; }
            // After the reference changes, changes are raised for Title and DisplayName, since the
            // display text includes the category title.
            set { this.SetPropertyValue<UserSkillCategory>(Fields.Category, ref this.fCategory, value); OnChanged(Fields.Title); OnChanged( Fields.DisplayName);}
        }

        /// <summary>
        /// Alias so queries can sort and filter on the category's title; the getter returns "" when
        /// there is no category, where the alias follows the null reference.
        /// </summary>
        [DevExpress.Xpo.PersistentAliasAttribute("Category.Title")]
        [Expand.Attributes.Data.LookupColumn("Category",Order = 2)]
        public string CategoryTitle
        {
            get {
                if (Category != null)
                    return Category.Title;
                return "";
            }
        }
        private static FieldsClass fFields;
        public static new FieldsClass Fields {
            get {
                if (fFields == null)
                    fFields = new FieldsClass();
                return fFields;
            }
        }
    }

    /// <summary>
    /// Maps to table tblUserSkillCategory; a category has a title, an Inactive flag and the
    /// aggregated skills that belong to it.
    /// </summary>
    [DevExpress.Xpo.PersistentAttribute("tblUserSkillCategory")]
    [System.ComponentModel.DefaultProperty("Title")]
    [Expand.Attributes.Data.ActiveFlagField("Inactive")]
    public class UserSkillCategory : BaseObject
    { 
		public new class FieldsClass : BaseObject.FieldsClass
        {
            public const string TitleFieldName = "Title";

            public FieldsClass() : base()
            {
            }
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }
            public OperandProperty Title
            {
                get
                {
                    return new OperandProperty(base.GetNestedName(FieldsClass.TitleFieldName));
                }
            }
            public OperandProperty ID
            {
                get
                {
                    return new OperandProperty(base.GetNestedName("ID"));
                }
            }
            public OperandProperty Inactive
            {
                get
                {
                    return new OperandProperty(base.GetNestedName("Inactive"));
                }
            }
        
        }
        private string fTitle;
        private int fID;
        private bool fInactive;
        public UserSkillCategory(UnitOfWork Session) : base(Session)
        {
        }
		/// <summary>
		/// e.g. Certification, Project Environment, Graphic Design, Project Management, Programming Language
		/// </summary>
        [DevExpress.Xpo.SizeAttribute(100)]
        [Expand.Attributes.Data.LookupDisplay()]
        [Expand.Attributes.Data.LookupColumn("Title")]
        public string Title
        {
            get { return this.fTitle; }
            set { this.SetPropertyValue<string>(Fields.Title.PropertyName, ref this.fTitle, value); }
        }
        /// <summary>
        /// Aggregated, so XPO deletes a category's skills, and through UserSkill.Entries their
        /// entries, along with the category.
        /// </summary>
        [DevExpress.Xpo.AggregatedAttribute()]
        [DevExpress.Xpo.AssociationAttribute("SkillCategory-Skills")]
        public XPCollection<UserSkill> Skills {
            get {
	            // Resolves the "SkillCategory-Skills" association whose other end is
	            // UserSkill.Category.
	            return GetCollection<UserSkill>("Skills");
	        }
        }
        /// <summary>
        /// KeyAttribute(true) makes XPO generate the key value when the category is first saved.
        /// </summary>
        [DevExpress.Xpo.KeyAttribute(true)]
        public int ID
        {
            get { return this.fID; }
            set { this.SetPropertyValue<int>(Fields.ID.PropertyName, ref this.fID, value); }
        }

        public bool Inactive
        {
            get {return fInactive;}
            set {SetPropertyValue<bool>(Fields.Inactive, ref fInactive, value);}
        }
        
        private static FieldsClass fFields;

        /// <summary>
        /// Created on the first read and then reused; hides BaseObject.Fields so callers get the
        /// Title, ID and Inactive operands.
        /// </summary>
        public static new FieldsClass Fields {
            get {
                if (fFields == null)
                    fFields = new FieldsClass();
                return fFields;
            }
        }

    }
}
