/*
 * Loads user roles with their Permissions and ObjectAccess prefetched, so lookups run over the
 * loaded collection. FindPermission finds the role through FindRole and returns null when either
 * the role or the permission is absent.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

using Expand.Data;
using Expand.Data.Objects;

using System.Linq;

namespace Expand.Security {
	public class UserRoleCacheCollection : XPCollection<UserRole> {

		public UserRoleCacheCollection() : base(DataModule.CreateSession()) {
			InitPrefetch();
		}

		public UserRoleCacheCollection(UnitOfWork Session, CriteriaOperator Criteria, params SortProperty[] SortProperties) : base(Session, Criteria, SortProperties) {
			InitPrefetch();
		}

		private void InitPrefetch() {
			base.PreFetch(UserRole.Fields.Permissions.PropertyName, UserRole.Fields.ObjectAccess.PropertyName);

		}
		public UserRole FindRole(int RoleId) {
			return this.Where(role => role.ID == RoleId).FirstOrDefault();
		}

		public UserRolePermission FindPermission(int RoleId, string Code) {
			var Role = FindRole(RoleId);
			if (Role == null) {
				return null;
			}
			var Permissions = Role.Permissions;
			// Codes compare case-insensitively with null treated as empty. So "Sale.View" matches
			// "sale.view", and a null Code matches a permission whose code is null or empty.
			return Role.Permissions.Where(permission => (permission.Code ?? "").ToLower() == (Code ?? "").ToLower()).FirstOrDefault();
		}
	}
}
