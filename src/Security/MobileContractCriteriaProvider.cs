/*
 * Sets no mobile contract rule of its own: it asks SecuritySystem for the Sale criteria and
 * applies them through the contract's Sale reference, so contract visibility follows the sale's
 * rules.
 */
using Expand.Data.Objects;
using Expand.Extensions;

namespace Expand.Security
{
    public class MobileContractCriteriaProvider : ObjectCriteriaProvider<MobileContract, MobileContract.FieldsClass>
    {

        #region Overrides of ObjectCriteriaProvider<MobileContract,MobileContract.FieldsClass>

        protected override DevExpress.Data.Filtering.CriteriaOperator GetObjectCriteriaTyped(UserSecurityInfo User, MobileContract.FieldsClass Fields)
        {
            DevExpress.Data.Filtering.CriteriaOperator result = null;

            result = result.AddWith(SecuritySystem.GetObjectCriteria<Sale>(User, Fields.Sale), DevExpress.Data.Filtering.GroupOperatorType.Or);

            return result;
        }

        #endregion
    }
}
