/*
 * Limits announcement read records to those whose UserId equals the current user's id, so users
 * see only their own.
 */
using DevExpress.Data.Filtering;
using Expand.Data.Objects;
using Expand.Extensions;

namespace Expand.Security {
	public class AnnouncementReadCriteriaProvider : ObjectCriteriaProvider<AnnouncementRead, AnnouncementRead.FieldsClass> {
		protected override CriteriaOperator GetObjectCriteriaTyped(UserSecurityInfo User, AnnouncementRead.FieldsClass Fields) {
			return Fields.UserId == User.Id;
		}
	}
}
