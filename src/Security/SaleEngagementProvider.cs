/*
 * Restricts sale engagement types to the IDs the user can read. When the user has no ReadOnly
 * grants the method returns null, so no ID condition is produced.
 */
using Expand.Data.Objects;
using Expand.Extensions;
using System;
using System.Linq;

namespace Expand.Security
{
    public class SaleEngagementProvider : ObjectCriteriaProvider<SaleEngagementType, SaleEngagementType.FieldsClass>
    {
        protected override DevExpress.Data.Filtering.CriteriaOperator GetObjectCriteriaTyped(UserSecurityInfo User, SaleEngagementType.FieldsClass Fields)
        {
            var accessIds = SecuritySystem.GetAccessIds<SaleEngagementType>(User, UserRoleObjectAccess.VisibilityEnum.ReadOnly);

            if (accessIds.Count() > 0)
            {
                return Fields.ID.In(accessIds.ToOperandValueArray());
            }

            return null;
        }
    }
}
