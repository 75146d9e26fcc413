/*
 * Base for per-type criteria providers: it remembers the data type and, when callers pass no
 * fields object, reads that type's public static Fields property by reflection before handing off
 * to the subclass's GetObjectCriteria.
 */
using DevExpress.Data.Filtering;
using Expand.Data;
using Expand.Data.Objects;
using Expand.Extensions;
using System;
using System.Reflection;

namespace Expand.Security {
	public abstract class BaseObjectCriteriaProvider {
		private Type fDataType;

		public BaseObjectCriteriaProvider(Type DataType) {
			fDataType = DataType;
		}

		public CriteriaOperator GetCriteria(UserSecurityInfo User, BaseObject.FieldsClass Fields) {
			// Casting to object makes this a reference null check rather than any == operator the
			// fields class defines.
			if ((object)Fields == null) {
				Fields = this.GetFieldsClass();
			}
			return GetObjectCriteria(User, Fields);
		}
		public CriteriaOperator GetCriteria(UserSecurityInfo User) {
			return GetCriteria(User, null);
		}
		protected abstract CriteriaOperator GetObjectCriteria(UserSecurityInfo User, BaseObject.FieldsClass Fields);

		protected BaseObject.FieldsClass GetFieldsClass() {
			return (BaseObject.FieldsClass)DataType.GetProperty("Fields", BindingFlags.Public | BindingFlags.Static).GetValue(null);
		}
		public Type DataType {
			get { return fDataType; }
		}
	}
}
