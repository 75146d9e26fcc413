/*
 * Makes a vendor service qualification's visibility follow its sale, by applying the Sale criteria
 * from SecuritySystem.GetObjectCriteria through the Sale property.
 */
using DevExpress.Data.Filtering;

using Expand.Data.Objects;
using Expand.Extensions;

namespace Expand.Security {

	public class VendorServiceQualificationCriteriaProvider : ObjectCriteriaProvider<VendorServiceQualification, VendorServiceQualification.FieldsClass> {

		protected override CriteriaOperator GetObjectCriteriaTyped(UserSecurityInfo User, VendorServiceQualification.FieldsClass Fields) {
			return SecuritySystem.GetObjectCriteria<Sale>(User, Fields.Sale);
		}
	}
}
