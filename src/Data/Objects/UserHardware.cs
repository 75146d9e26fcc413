/*
 * Records one client machine: its hardware key, network address and Windows identity, the user who
 * connected from it and the user who authorised it. Every string setter cuts the value to the
 * column's Size before storing it. Assigning an authoriser also stamps or clears AuthorisedOn. The
 * two full-name properties and IsAuthorised are PersistentAlias members: their getters compute
 * them in memory and the alias expressions compute them in queries, so the two forms must be
 * changed together.
 */
using System;
using System.ComponentModel;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    [Persistent("tblUserHardware"), AuditExcludeClass]
    public class UserHardware : BaseObject
    {
        #region Fields...
        /// <summary>
        /// Criteria helper. The constants name the properties, while AuthorisedBy and ConnectedBy
        /// return User field helpers rooted at those references, so a query path can continue
        /// through either user.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            public const string AuthorisedByFullNameFieldName = "AuthorisedByFullName";
            public const string AuthorisedOnFieldName = "AuthorisedOn";
            public const string ConnectedByFullNameFieldName = "ConnectedByFullName";
            public const string DescriptionFieldName = "Description";
            public const string FullnameFieldName = "Fullname";
            public const string HardwareKeyFieldName = "HardwareKey";
            public const string IDFieldName = "ID";
            public const string IPAddressFieldName = "IPAddress";
            public const string IsAccessDeniedFieldName = "IsAccessDenied";
            public const string IsAuthorisedFieldName = "IsAuthorised";
            public const string WindowsComputerNameFieldName = "WindowsComputerName";
            public const string WindowsUsernameFieldName = "WindowsUsername";

            public User.FieldsClass AuthorisedBy
            {
                get { return new User.FieldsClass(GetNestedName("AuthorisedBy")); }
            }
            public OperandProperty AuthorisedByFullName
            {
                get { return new OperandProperty(GetNestedName(AuthorisedByFullNameFieldName)); }
            }
            public OperandProperty AuthorisedOn
            {
                get { return new OperandProperty(GetNestedName(AuthorisedOnFieldName)); }
            }
            public User.FieldsClass ConnectedBy
            {
                get { return new User.FieldsClass(GetNestedName("ConnectedBy")); }
            }
            public OperandProperty ConnectedByFullName
            {
                get { return new OperandProperty(GetNestedName(ConnectedByFullNameFieldName)); }
            }
            public OperandProperty Description
            {
                get { return new OperandProperty(GetNestedName(DescriptionFieldName)); }
            }
            public OperandProperty Fullname
            {
                get { return new OperandProperty(GetNestedName(FullnameFieldName)); }
            }
            public OperandProperty HardwareKey
            {
                get { return new OperandProperty(GetNestedName(HardwareKeyFieldName)); }
            }
            public OperandProperty ID
            {
                get { return new OperandProperty(GetNestedName(IDFieldName)); }
            }
            public OperandProperty IPAddress
            {
                get { return new OperandProperty(GetNestedName(IPAddressFieldName)); }
            }
            public OperandProperty IsAccessDenied
            {
                get { return new OperandProperty(GetNestedName(IsAccessDeniedFieldName)); }
            }
            public OperandProperty IsAuthorised
            {
                get { return new OperandProperty(GetNestedName(IsAuthorisedFieldName)); }
            }
            public OperandProperty WindowsComputerName
            {
                get { return new OperandProperty(GetNestedName(WindowsComputerNameFieldName)); }
            }
            public OperandProperty WindowsUsername
            {
                get { return new OperandProperty(GetNestedName(WindowsUsernameFieldName)); }
            }

            public FieldsClass()
            {
            }
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }
        }

        private static FieldsClass _Fields;
        public static FieldsClass Fields
        {
            get
            {
                if (object.ReferenceEquals(_Fields, null)) _Fields = new FieldsClass();
                return _Fields;
            }
        }
        #endregion

        #region AuthorisedBy
        private User fAuthorisedBy;
        public User AuthorisedBy
        {
            get { return fAuthorisedBy; }
            // The reference is stored first, and then AuthorisedOn follows it: setting a user
            // stamps the current local time, and setting null clears the date. This happens only
            // when IsReady() returns true; assignments made while it is false leave AuthorisedOn
            // unchanged.
            set
            {
                SetPropertyValue<User>(nameof(AuthorisedBy), ref fAuthorisedBy, value);
                if (IsReady())
                {
                    AuthorisedOn = (AuthorisedBy == null) ? (DateTime?)null : DateTime.Now;
                }
            }
        }
        #endregion
        /// <summary>
        /// The alias lets criteria and sorting use the authoriser's full name. In memory, the
        /// getter returns an empty string rather than null when no authoriser is set.
        /// </summary>
        [PersistentAlias("AuthorisedBy.Fullname")]
        public string AuthorisedByFullName
        {
            get
            {
                if (!object.ReferenceEquals(AuthorisedBy, null))
                {
                    return (AuthorisedBy.Fullname);
                }
                else
                {
                    return ("");
                }
            }
        }

        #region AuthorisedOn
        private DateTime? fAuthorisedOn;
        public DateTime? AuthorisedOn
        {
            get { return fAuthorisedOn; }
            set { SetPropertyValue<DateTime?>(Fields.AuthorisedOn, ref fAuthorisedOn, value); }
        }
        #endregion

        public UserHardware(UnitOfWork Session) : base(Session)
        {
        }

        #region FConnectedBy
        private User fConnectedBy;
        /// <summary>
        /// Unlike AuthorisedBy, this setter stamps no date, and the reference carries no
        /// Association attribute.
        /// </summary>
        public User ConnectedBy
        {
            get { return fConnectedBy; }
            set { SetPropertyValue<User>(Fields.ConnectedBy, ref fConnectedBy, value); }
        }
        #endregion

        /// <summary>
        /// Follows the same pattern as AuthorisedByFullName: the alias serves queries, and the
        /// getter returns an empty string when no connecting user is set.
        /// </summary>
        [PersistentAlias("ConnectedBy.Fullname")]
        public string ConnectedByFullName
        {
            get
            {
                if (!object.ReferenceEquals(ConnectedBy, null))
                {
                    return (ConnectedBy.Fullname);
                }
                else
                {
                    return ("");
                }
            }
        }

        #region Description
        private string fDescription;
        [Size(255)]
        public string Description
        {
            get { return fDescription; }
            // Null and empty values pass straight through. Longer text is cut to fit the Size(255)
            // column, so a 300-character description is stored as its first 255 characters.
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    if (value.Length > 255) value = value.Substring(0, 255);
                }
                SetPropertyValue<string>(Fields.Description, ref fDescription, value);
            }
        }
        #endregion

        #region FullName
        private string fFullname;
        [Size(100)]
        public string Fullname
        {
            get { return fFullname; }
            // Trimmed to 100 characters to match Size(100), in the same way as Description.
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    if (value.Length > 100) value = value.Substring(0, 100);
                }
                SetPropertyValue<string>(Fields.Fullname, ref fFullname, value);
            }
        }
        #endregion

        #region HardwareKey
        private string fHardwareKey;
        [Size(50), Indexed]
        public string HardwareKey
        {
            get { return fHardwareKey; }
            // Only the first 50 characters are kept, so two keys that differ only after the
            // fiftieth character are stored as equal. Indexed adds a database index for lookups by
            // key.
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    if (value.Length > 50) value = value.Substring(0, 50);
                }
                SetPropertyValue<string>(Fields.HardwareKey, ref fHardwareKey, value);
            }
        }
        #endregion

        #region ID
        private int fID;
        /// <summary>
        /// Key(true) lets XPO generate the ID when the record is first saved.
        /// </summary>
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>(Fields.ID, ref fID, value); }
        }
        #endregion

        #region IPAddress
        private string fIPAddress;
        [Size(100)]
        public string IPAddress
        {
            get { return fIPAddress; }
            // Cut to 100 characters like Fullname; the text is stored as given, with no format
            // check.
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    if (value.Length > 100) value = value.Substring(0, 100);
                }
                SetPropertyValue<string>(Fields.IPAddress, ref fIPAddress, value);
            }
        }
        #endregion

        #region IsAccessDenied
        private bool fIsAccessDenied;
        public bool IsAccessDenied
        {
            get { return fIsAccessDenied; }
            // Stored on its own; setting it leaves AuthorisedBy, AuthorisedOn and IsAuthorised
            // untouched.
            set { SetPropertyValue<bool>(Fields.IsAccessDenied, ref fIsAccessDenied, value); }
        }
        #endregion

        /// <summary>
        /// Read-only. In memory it is true exactly when AuthorisedBy is set, while in criteria the
        /// alias tests the stored AuthorisedBy key against 0 instead.
        /// </summary>
        [PersistentAlias("Iif(AuthorisedBy > 0,True,False)")]
        public bool IsAuthorised => AuthorisedBy != null;

        #region WindowsComputerName
        private string fWindowsComputerName;
        [Size(50)]
        public string WindowsComputerName
        {
            get { return fWindowsComputerName; }
            // Kept to 50 characters to match Size(50).
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    if (value.Length > 50) value = value.Substring(0, 50);
                }
                SetPropertyValue<string>(Fields.WindowsComputerName, ref fWindowsComputerName, value);
            }
        }
        #endregion

        #region WindowsUsername
        private string fWindowsUsername;
        [Size(50)]
        public string WindowsUsername
        {
            get { return fWindowsUsername; }
            // Uses the same 50-character limit as WindowsComputerName.
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    if (value.Length > 50) value = value.Substring(0, 50);
                }
                SetPropertyValue<string>(Fields.WindowsUsername, ref fWindowsUsername, value);
            }
        }
        #endregion
    }
}
