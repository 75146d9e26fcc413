/*
 * Keeps a security role with its permissions, per-object access rules, reports, member users, and
 * the roles and dealer groups it may assign. Roles form a chain through BaseRole. GetRoleIds
 * flattens that chain into IDs, and AddRoleInfoList fills a dictionary with a RoleInfo for the
 * role and its base roles. ToRoleInfo turns each permission into a claim, so every RoleInfo
 * carries the claims of that one role.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    [Persistent("tblUserRole"), AuditExcludeClass]
    public class UserRole : BaseObject
    {
        private object claims;

        #region Fields...
        /// <summary>
        /// BaseRole returns another UserRole helper, so a query path such as
        /// BaseRole.BaseRole.Title can follow the role chain.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }
            public FieldsClass(string propertyName) : base(propertyName)
            {
            }
            public OperandProperty AllowedToSetDealerGroups
            {
                get { return new OperandProperty(GetNestedName("AllowedToSetDealerGroups")); }
            }
            public OperandProperty AllowedToSetRoles
            {
                get { return new OperandProperty(GetNestedName("AllowedToSetRoles")); }
            }
            public UserRole.FieldsClass BaseRole
            {
                get { return new UserRole.FieldsClass(GetNestedName("BaseRole")); }
            }
            public OperandProperty ID
            {
                get { return new OperandProperty(GetNestedName("ID")); }
            }
            public OperandProperty ObjectAccess
            {
                get { return new OperandProperty(GetNestedName("ObjectAccess")); }
            }
            public OperandProperty Order
            {
                get { return new OperandProperty(GetNestedName("Order")); }
            }
            public OperandProperty Permissions
            {
                get { return new OperandProperty(GetNestedName("Permissions")); }
            }
            public OperandProperty Reports
            {
                get { return new OperandProperty(GetNestedName("Reports")); }
            }
            public OperandProperty RolesThatCanSetThis
            {
                get { return new OperandProperty(GetNestedName("RolesThatCanSetThis")); }
            }
            public OperandProperty Title
            {
                get { return new OperandProperty(GetNestedName("Title")); }
            }
            public OperandProperty Users
            {
                get { return new OperandProperty(GetNestedName("Users")); }
            }
        }

        private static FieldsClass fFields;
        public static FieldsClass Fields
        {
            get
            {
                if (object.ReferenceEquals(fFields, null)) fFields = new FieldsClass();
                return fFields;
            }
        }
        #endregion

        public UserRole(UnitOfWork Session) : base(Session) { }

        #region AllowedToSetDealerGroups
        [Association("tblUserRoleAllowedToSetDealerGroups", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<DealerGroup> AllowedToSetDealerGroups
        {
            get { return GetCollection<DealerGroup>(nameof(AllowedToSetDealerGroups)); }
        }
        #endregion

        #region AllowedToSetRoles
        /// <summary>
        /// This collection and RolesThatCanSetThis share one association name, which makes them the
        /// two ends of a single self-referencing many-to-many link. Adding role B to
        /// A.AllowedToSetRoles puts A into B.RolesThatCanSetThis.
        /// </summary>
        [Association("tblUserRoleAllowedToSetRoles", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<UserRole> AllowedToSetRoles
        {
            get { return GetCollection<UserRole>(nameof(AllowedToSetRoles)); }
        }
        #endregion

        #region FBaseRole
        private UserRole _baseRole;

        public UserRole BaseRole
        {
            get { return _baseRole; }
            set { SetPropertyValueEx(ref _baseRole, value, nameof(BaseRole)); }
        }
        #endregion

        #region ID
        private int fID;
        [Key(true)]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>(Fields.ID.PropertyName, ref fID, value); }
        }
        #endregion

        #region FObjectAccess
        /// <summary>
        /// Aggregated makes the access entries part of the role, so XPO deletes them along with it.
        /// </summary>
        [Association("UserRoleObjectAccess"), Aggregated]
        public XPCollection<UserRoleObjectAccess> ObjectAccess
        {
            get
            {
                return GetCollection<UserRoleObjectAccess>(Fields.ObjectAccess.PropertyName);
            }
        }
        #endregion

        #region FOrder
        private int fOrder;
        public int Order
        {
            get { return fOrder; }
            set { SetPropertyValue<int>(Fields.Order.PropertyName, ref fOrder, value); }
        }
        #endregion

        #region FPermissions
        /// <summary>
        /// Also Aggregated; ToRoleInfo reads this collection to build the role's claims.
        /// </summary>
        [Association("UserRole-Permissions"), Aggregated]
        public XPCollection<UserRolePermission> Permissions { get { return GetCollection<UserRolePermission>("Permissions"); } }
        #endregion

        #region FReports
        [Association("tblReportInfoUserRoles", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<ReportInfo> Reports
        {
            get { return GetCollection<ReportInfo>(Fields.Reports.PropertyName); }
        }
        #endregion

        #region FRolesThatCanSetThis
        [Association("tblUserRoleAllowedToSetRoles", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<UserRole> RolesThatCanSetThis
        {
            get { return GetCollection<UserRole>(nameof(RolesThatCanSetThis)); }
        }
        #endregion

        #region FTitle
        private string fTitle;
        [Size(50), LookupDisplay, LookupColumn("Role")]
        public string Title
        {
            get { return fTitle; }
            set { SetPropertyValue<string>(Fields.Title.PropertyName, ref fTitle, value); }
        }
        #endregion

        [Association("tblUserRoleMemebership", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<User> Users
        {
            get { return GetCollection<User>(nameof(Users)); }
        }

        /// <summary>
        /// Walks from this role up the BaseRole chain, collecting distinct IDs and starting with
        /// its own. Before stepping to the next base it stops if that base's ID is already listed,
        /// which ends the walk on a cycle. For A(1) → B(2) → A the result is [1, 2]; without a
        /// cycle the walk ends when BaseRole is null.
        /// </summary>
        public int[] GetRoleIds()
        {
            List<int> RoleIds = new List<int>();
            for (UserRole Role = this; !object.ReferenceEquals(Role, null); Role = Role.BaseRole)
            {
                if (!RoleIds.Contains(Role.ID))
                {
                    RoleIds.Add(Role.ID);
                }
                if (!object.ReferenceEquals(Role.BaseRole, null))
                {
                    if (RoleIds.Contains(Role.BaseRole.ID))
                    {
                        break;
                    }
                }
            }
            return RoleIds.ToArray();
        }

        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// Adds this role if missing, then adds its base role and recurses into it so the rest of
        /// the chain follows. A base already in the dictionary stops the walk, so its own bases are
        /// not visited, and a cycle also ends there. For A → B → C on an empty dictionary, the keys
        /// become A, B, C. A null dictionary is ignored.
        /// </summary>
        internal void AddRoleInfoList(ref Dictionary<int, RoleInfo> roles)
        {
            if (roles == null)
            {
                return;
            }
            if (!roles.ContainsKey(ID))
            {
                roles.Add(ID, ToRoleInfo());
            }
            if (BaseRole != null && !roles.ContainsKey(BaseRole.ID))
            {
                roles.Add(BaseRole.ID, BaseRole.ToRoleInfo());
                BaseRole.AddRoleInfoList(ref roles);
            }
        }

        /// <summary>
        /// Builds one claim per permission. The claim type comes from SecuritySystem.GetClaimType
        /// for the permission's code, and the claim value is the permission's Value as text. The
        /// value-type and issuer arguments are fixed strings. Base roles contribute nothing here.
        /// </summary>
        public RoleInfo ToRoleInfo()
        {
            RoleInfo Result = new RoleInfo { ID = this.ID, Title = this.Title };
            foreach (var Permission in Permissions)
            {
                var Claim = new System.Security.Claims.Claim(Expand.Security.SecuritySystem.GetClaimType(Permission.Code), Permission.Value.ToString(), "http://www.w3.org/2001/XMLSchema#integer32", "pririVel");
                Result.Claims.Add(Claim);
            }
            return Result;
        }
    }
}
