/*
 * Models a standard access group of Create, Export, Delete, Modify and View items, and each
 * property creates its item on first read. A Supports flag gates each item: all are true here, and
 * a subclass that overrides one to false makes the matching property return null. SetType records
 * the data object type that DataType exposes.
 */
using Expand.Data.Objects;

using System;

namespace Expand.Security {

	public class AccessSecurityGroup : SecurityGroupBase, ITypedSecurity {
		private Type fDataType;
		private SecurityItem fCreate;
		private SecurityItem fExport;
		private SecurityItem fDelete;
		private SecurityItem fModify;
		private SecurityItem fView;

		public Type DataType {
			get {
				return fDataType;
			}
		}

		/// <summary>
		/// Only BaseObject types are accepted, and DataType stays null until this is called.
		/// </summary>
		public void SetType<T>() where T : BaseObject {
			fDataType = typeof(T);
		}

		public override string DisplayName() {
			return "Access";
		}

		public override string CodePrefix() {
			return "Access";
		}

		public virtual bool SupportsExport {
			get {
				return true;
			}
		}

		public virtual bool SupportsDelete {
			get {
				return true;
			}
		}

		public virtual bool SupportsModify {
			get {
				return true;
			}
		}

		public virtual bool SupportsCreate {
			get {
				return true;
			}
		}

		public virtual bool SupportsView {
			get {
				return true;
			}
		}

		public SecurityItem Create {
			get {
				// Creation runs once and later reads return the stored item; while SupportsCreate
				// is false the field is never filled. The other four properties follow the same
				// pattern.
				if (fCreate == null && SupportsCreate) {
					this.InitItem<SecurityItem>(ref fCreate, "Create", "Create");
				}
				return fCreate;
			}
		}

		public SecurityItem Export {
			get {
				if (fExport == null && SupportsExport) {
					this.InitItem<SecurityItem>(ref fExport, "Export", "Export");
				}
				return fExport;
			}
		}

		public SecurityItem Delete {
			get {
				if (fDelete == null && SupportsDelete) {
					this.InitItem<SecurityItem>(ref fDelete, "Delete", "Delete");
				}
				return fDelete;
			}
		}

		public SecurityItem Modify {
			get {
				if (fModify == null && SupportsModify) {
					this.InitItem<SecurityItem>(ref fModify, "Modify", "Modify");
				}
				return fModify;
			}
		}

		public SecurityItem View {
			get {
				if (fView == null && SupportsView) {
					this.InitItem<SecurityItem>(ref fView, "View", "View");
				}
				return fView;
			}
		}

	}
}
