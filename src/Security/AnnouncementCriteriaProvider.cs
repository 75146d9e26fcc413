/*
 * Builds the filter that decides which announcements a user sees: ones they announced, private
 * ones addressed to them, their dealer or their roles through RecipientsData, and public ones
 * whose UserVisibility and FilterData both admit them. Role flags on UserSecurityInfo widen both
 * the recipient part and the visibility part.
 */
using DevExpress.Data.Filtering;
using Expand.Data.Objects;
using Expand.Extensions;

namespace Expand.Security {
	public class AnnouncementCriteriaProvider : ObjectCriteriaProvider<Announcement, Announcement.FieldsClass> {
		protected override CriteriaOperator GetObjectCriteriaTyped(UserSecurityInfo User, Announcement.FieldsClass Fields) {


			CriteriaOperator q = null;

			// The creator always sees their own announcement, whatever its recipients or
			// visibility.
			var created = Fields.AnnouncedBy.ID == User.Id;

			// Each recipient term is an Or-joined substring check on RecipientsData; the trailing
			// | keeps a search for <U1| from matching a stored <U12| token.
			CriteriaOperator recipients = null;
			//User Recipient
			recipients = recipients
					.AddWith(new FunctionOperator(FunctionOperatorType.Contains, Fields.RecipientsData, new OperandValue($"<U{User.Id}|")), GroupOperatorType.Or);
			//Dealer Recipient
			recipients = recipients
					.AddWith(new FunctionOperator(FunctionOperatorType.Contains, Fields.RecipientsData, new OperandValue($"<D{User.DealerId}|")), GroupOperatorType.Or)
					.AddWith(new FunctionOperator(FunctionOperatorType.Contains, Fields.RecipientsData, new OperandValue($"<A>")), GroupOperatorType.Or);
			if (User.IsSalesPerson) {//Sales Role
				recipients = recipients
					.AddWith(new FunctionOperator(FunctionOperatorType.Contains, Fields.RecipientsData, new OperandValue($"<S>")), GroupOperatorType.Or);
			}
			if (User.IsTechnician) {//Technician Role
				recipients = recipients
					.AddWith(new FunctionOperator(FunctionOperatorType.Contains, Fields.RecipientsData, new OperandValue($"<T>")), GroupOperatorType.Or);
			}
			if (User.IsAccountsOfficer) {//Accounts Officer Role
				recipients = recipients
					.AddWith(new FunctionOperator(FunctionOperatorType.Contains, Fields.RecipientsData, new OperandValue($"<O>")), GroupOperatorType.Or);
			}
			if (User.IsDealerPrincipal) {//Principal.
				recipients = recipients
					.AddWith(new FunctionOperator(FunctionOperatorType.Contains, Fields.RecipientsData, new OperandValue($"<P>")), GroupOperatorType.Or);
			}
			if (User.IsSalesCoordinator) {
				recipients = recipients
					.AddWith(new FunctionOperator(FunctionOperatorType.Contains, Fields.RecipientsData, new OperandValue($"<C>")), GroupOperatorType.Or);
			}


			// RecipientsData must be non-empty as well as match a recipient token, so an
			// announcement with no recipients is never treated as private here.
			CriteriaOperator privateMessage = null;
			privateMessage = CriteriaOperator
					.And(
						new FunctionOperator(FunctionOperatorType.IsNullOrEmpty, Fields.RecipientsData).Not(),
						recipients
					);



			// FilterData uses a different token layout from RecipientsData, <U|id| rather than
			// <Uid|; an empty FilterData admits everyone.
			CriteriaOperator isPublicNow = null;
			isPublicNow = isPublicNow.AddWith(Fields.FilterData.IsNullOrEmpty(), GroupOperatorType.Or);
			isPublicNow = isPublicNow.AddWith(Fields.FilterData.ContainsText($"<U|{User.Id}|"), GroupOperatorType.Or);
			// Dealer tokens are only checked for users with a positive DealerId. For example, user
			// 7 in dealer 3 with vendors 5 and 9 matches any of <U|7|, <D|3|, <DC|category|,
			// <DV|5|, <DV|9| or a <DG| token for one of their groups.
			if (User.DealerId > 0) {
				isPublicNow = isPublicNow.AddWith(Fields.FilterData.ContainsText($"<D|{User.DealerId}|"), GroupOperatorType.Or);
				isPublicNow = isPublicNow.AddWith(Fields.FilterData.ContainsText($"<DC|{User.DealerCategoryId}|"), GroupOperatorType.Or);
				foreach (int VendorId in User.DealerVendorIds) {
					isPublicNow = isPublicNow.AddWith(Fields.FilterData.ContainsText($"<DV|{VendorId}|"), GroupOperatorType.Or);
				}
				foreach (int GroupId in User.DealerGroupIds) {
					isPublicNow = isPublicNow.AddWith(Fields.FilterData.ContainsText($"<DG|{GroupId}|"), GroupOperatorType.Or);
				}
			}


			CriteriaOperator visibilityFilters = null;
			// A zero UserVisibility admits every user; each role the user holds then ORs in a
			// check for its own bit.
			visibilityFilters = visibilityFilters.AddWith((Fields.UserVisibility == 0.ToOperandValue()), GroupOperatorType.And);
			if (User.IsSalesPerson) {
				visibilityFilters = visibilityFilters.AddWith(Fields.UserVisibility.HasFlag(1), GroupOperatorType.Or);
			}
			if (User.IsSalesCoordinator) {
				visibilityFilters = visibilityFilters.AddWith(Fields.UserVisibility.HasFlag(2), GroupOperatorType.Or);
			}
			if (User.IsAccountsOfficer) {
				visibilityFilters = visibilityFilters.AddWith(Fields.UserVisibility.HasFlag(4), GroupOperatorType.Or);
			}
			if (User.IsDealerBmsAdministrator) {
				visibilityFilters = visibilityFilters.AddWith(Fields.UserVisibility.HasFlag(16), GroupOperatorType.Or);
			}
			if (User.IsDealerPrincipal) {
				visibilityFilters = visibilityFilters.AddWith(Fields.UserVisibility.HasFlag(8), GroupOperatorType.Or);
			}

			// Final shape: created OR private OR (visibility AND public filter), so the public
			// branch needs both of its parts to hold.
			q = q
				.AddWith(CriteriaOperator.Or(
						created,
						privateMessage,
						CriteriaOperator.And(
								visibilityFilters,
								isPublicNow
						)
					),
					GroupOperatorType.And
				);

			return q;
		}
	}
}
