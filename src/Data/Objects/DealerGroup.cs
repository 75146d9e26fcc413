/*
 * Maps the table tblDealerGroup as an XPO object that holds a name, a description, a manager user,
 * and links to dealers, users and user roles. Dealers join a group through DealerGroupMembership
 * rows collected in DealerLinks, not through a direct collection. ToDealerGroupInfo turns the
 * group into a cached DealerGroupInfo carrying the ID, the name as Title, and the IDs of linked
 * dealers. Fields and FieldsClass give names and criteria operands, with Manager exposing the
 * user's own FieldsClass for nested paths.
 */
using System.ComponentModel;
using System.Linq;
using DevExpress.Xpo;
using Expand.Attributes.Data;

namespace Expand.Data.Objects {
    [PersistentAttribute("tblDealerGroup")]
    [ActiveFlagField("Inactive")]
    public class DealerGroup : BaseObject {
        private bool _inactive;
        private string fDescription;
        private int fID;
        private string fName;
        /// <summary>
        /// Cache for ToDealerGroupInfo; once set it is never cleared by this class.
        /// </summary>
        private DealerGroupInfo fDealerGroupInfo;
        private User fManager;

        public DealerGroup(UnitOfWork Session) : base(Session) { }

        /// <summary>
        /// Pairs with DealerGroupMembership.DealerGroup, which carries the same association name,
        /// so adding a membership with this group as its DealerGroup makes it appear here.
        /// </summary>
        [Association("DealerGroup-Dealers")]
        public XPCollection<DealerGroupMembership> DealerLinks {
            get => GetCollection<DealerGroupMembership>(nameof(DealerLinks));
        }

        /// <summary>
        /// Size(50) limits the stored column to 50 characters; the same limit applies to Name.
        /// </summary>
        [Size(50)]
        public string Description {
            get => fDescription;
            set => SetPropertyValue(nameof(Description), ref fDescription, value);
        }

        /// <summary>
        /// Key(true) lets XPO generate the ID when the group is saved.
        /// </summary>
        [Key(true)]
        public int ID {
            get => fID;
            set => SetPropertyValue(nameof(ID), ref fID, value);
        }

        public bool Inactive {
            get => _inactive;
            set => SetPropertyValue(nameof(Inactive), ref _inactive, value);
        }

        [LookupDisplay]
        [LookupColumn("Groups", DevExpress.Data.ColumnSortOrder.Ascending)]
        [Size(50)]
        public string Name {
            get => fName;
            set => SetPropertyValue(nameof(Name), ref fName, value);
        }

        /// <summary>
        /// Many-to-many with UserRole through a link table named
        /// tblUserRoleAllowedToSetDealerGroups.
        /// </summary>
        [Association("tblUserRoleAllowedToSetDealerGroups", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<UserRole> RolesThatCanSetThis {
            get => GetCollection<UserRole>(nameof(RolesThatCanSetThis));
        }

        /// <summary>
        /// No Association attribute, so Manager is a plain reference to one user and gives User no
        /// back-collection.
        /// </summary>
        public User Manager {
            get => fManager;
            set => SetPropertyValue(nameof(Manager), ref fManager, value);
        }

        /// <summary>
        /// One-to-many with User; XPO needs a User reference marked with the same association name.
        /// </summary>
        [Association("DealerGroup-Users")]
        public XPCollection<User> Users {
            get => GetCollection<User>(nameof(Users));
        }

        #region declarations

        static FieldsClass _fields;
        /// <summary>
        /// Shadows the base Fields and is created on first read.
        /// </summary>
        public new static FieldsClass Fields => _fields ?? (_fields = new FieldsClass());

        public new class FieldsClass : BaseObject.FieldsClass {
            public const string DealerLinksFieldName = nameof(DealerLinks);
            public const string DescriptionFieldName = nameof(Description);
            public const string IDFieldName = nameof(ID);
            public const string InactiveFieldName = nameof(Inactive);
            public const string NameFieldName = nameof(Name);
            public const string RolesThatCanSetThisFieldName = nameof(RolesThatCanSetThis);
            public const string ManagerFieldName = nameof(Manager);
            public const string UsersFieldName = nameof(Users);

            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }


            public DevExpress.Data.Filtering.OperandProperty DealerLinks => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(DealerLinksFieldName));
            public DevExpress.Data.Filtering.OperandProperty Description => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(DescriptionFieldName));
            public DevExpress.Data.Filtering.OperandProperty ID => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IDFieldName));
            public DevExpress.Data.Filtering.OperandProperty Inactive => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(InactiveFieldName));
            public DevExpress.Data.Filtering.OperandProperty Name => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(NameFieldName));
            public DevExpress.Data.Filtering.OperandProperty RolesThatCanSetThis => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(RolesThatCanSetThisFieldName));
            /// <summary>
            /// Returns User.FieldsClass rather than an operand, so criteria can walk into the
            /// manager's own properties.
            /// </summary>
            public User.FieldsClass Manager => new User.FieldsClass(GetNestedName(ManagerFieldName));
            public DevExpress.Data.Filtering.OperandProperty Users => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(UsersFieldName));
        }
        #endregion
        /// <summary>
        /// Only calls the base, so a new group starts with Inactive false and every reference null.
        /// </summary>
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        public override string ToString() {
            return Name;
        }

        /// <summary>
        /// Builds the info object once and returns the same instance on every later call.
        /// </summary>
        public DealerGroupInfo ToDealerGroupInfo() {
            if (fDealerGroupInfo == null) {
                fDealerGroupInfo = new DealerGroupInfo() {
                    ID = ID,
                    Title = Name
                };
                // Links with no Dealer are dropped; with three links of which one has a null
                // Dealer, two IDs result. Where and Select are deferred, so this line only builds
                // the query over DealerLinks and reads no dealer IDs.
                fDealerGroupInfo.DealerIds = DealerLinks.Where(l => l.Dealer != null).Select(l => l.Dealer.ID);
            }
            return fDealerGroupInfo;
        }
    }
}
