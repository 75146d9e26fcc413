/*
 * Keeps a named group of users owned by one user. The group links to User through a many-to-many
 * association whose intermediate table takes the association's name. GetCriteria builds the filter
 * that selects the groups a given user owns.
 */
using DevExpress.Data;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    [Persistent("tblUserNotificationGroup")]
    public class UserNotificationGroup : BaseObject
    {
        /// <summary>
        /// Compares the owner's key with the user's ID, so a user with ID 7 gets the criteria
        /// Owner.ID = 7. CurrentUser must not be null, because its ID is read directly.
        /// </summary>
        public static CriteriaOperator GetCriteria(User CurrentUser)
        {
            return Fields.Owner.ID == CurrentUser.ID;
        }

        public UserNotificationGroup(UnitOfWork Session) : base(Session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }

        /// <summary>
        /// NoForeignKey stops XPO from creating foreign-key constraints for this link. The
        /// association name must match the collection on the User side for the two ends to pair.
        /// </summary>
        [NoForeignKey]
        [Association("tblUserNotificationGroupMembership", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<User> Users
        {
            get { return GetCollection<User>(nameof(Users)); }
        }

        private string _title;
        [LookupDisplay, LookupColumn(nameof(Title), ColumnSortOrder.Ascending)]
        public string Title
        {
            get { return _title; }
            set { SetPropertyValue(nameof(Title), ref _title, value); }
        }

        #region Owner

        private User _owner;
        public User Owner
        {
            get { return _owner; }
            set { SetPropertyValue(nameof(Owner), ref _owner, value); }
        }
        #endregion

        private int _iD;
        [Key(true)]
        public int ID
        {
            get { return _iD; }
            set { SetPropertyValue(nameof(ID), ref _iD, value); }
        }

        public override string ToString()
        {
            return "";
        }

        #region Fields...
        /// <summary>
        /// Users, Title and ID are plain operands, while Owner returns a User helper so filters can
        /// reach the owner's own fields, as GetCriteria does with Owner.ID.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public OperandProperty Users
            {
                get { return new OperandProperty(GetNestedName("Users")); }
            }
            public OperandProperty Title
            {
                get { return new OperandProperty(GetNestedName("Title")); }
            }
            public User.FieldsClass Owner
            {
                get { return new User.FieldsClass(GetNestedName("Owner")); }
            }
            public OperandProperty ID
            {
                get { return new OperandProperty(GetNestedName("ID")); }
            }
        }

        private static FieldsClass _fields;
        /// <summary>
        /// Created on first access and then shared by every caller, including GetCriteria.
        /// </summary>
        public static FieldsClass Fields
        {
            get
            {
                if (object.ReferenceEquals(_fields, null)) _fields = new FieldsClass();
                return _fields;
            }
        }
        #endregion
    }
}
