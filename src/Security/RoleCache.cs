/*
 * Holds an in-memory snapshot of a role: its id, its title, a permission map keyed by string, and
 * lists of sale and job status and category ids. Each RolePermissionCache entry pairs a key and an
 * integer value with a back-reference to the RoleCache that owns it.
 */
using DevExpress.Xpo;

using Expand.Extensions;

using System.Collections.Generic;

namespace Expand.Security {
	public class RoleCache {

		private int fId;
		private string fTitle;
		/// <summary>
		/// The constructor creates this dictionary, so Permissions is never null. The property has
		/// no setter, so callers add and remove entries through the dictionary it returns.
		/// </summary>
		private Dictionary<string, RolePermissionCache> fPermissions;
		private List<int> fSaleStatus;
		private List<int> fSaleCategory;
		private List<int> fJobStatus;
		private List<int> fJobCategory;

		public RoleCache() {
			fPermissions = new Dictionary<string, RolePermissionCache>();
		}

		public int Id {
			get {
				return fId;
			}
			set {
				fId = value;
			}
		}

		public string Title {
			get {
				return fTitle;
			}
			set {
				fTitle = value;
			}
		}

		public Dictionary<string, RolePermissionCache> Permissions {
			get {
				return fPermissions;
			}
		}

		public List<int> SaleStatus {
			get {
				return fSaleStatus;
			}
		}

		public List<int> SaleCategory {
			get {
				return fSaleCategory;
			}
		}

		public List<int> JobStatus {
			get {
				return fJobStatus;
			}
		}

		public List<int> JobCategory {
			get {
				return fJobCategory;
			}
		}

	}

	public class RolePermissionCache {

		private RoleCache fRole;
		private string fKey;
		private int fValue;

		public RolePermissionCache(RoleCache Role, string Key, int Value) {
			fRole = Role;
			fKey = Key;
			fValue = Value;
		}

		public RoleCache Role {
			get {
				return fRole;
			}
		}

		public string Key {
			get {
				return fKey;
			}
		}

		public int Value {
			get {
				return fValue;
			}
		}

	}
}
