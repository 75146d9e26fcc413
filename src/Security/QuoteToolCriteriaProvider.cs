/*
 * Limits quote tools to the IDs that dealer vendors reference as TBSPT, queried through a session
 * opened for the user.
 */
using Expand.Data;
using Expand.Data.Objects;
using Expand.Extensions;
using System.Linq;

namespace Expand.Security
{
    public class QuoteToolCriteriaProvider : ObjectCriteriaProvider<QuoteTool, QuoteTool.FieldsClass>
    {
        #region Overrides of ObjectCriteriaProvider<QuoteTool,QuoteTool.FieldsClass>

        protected override DevExpress.Data.Filtering.CriteriaOperator GetObjectCriteriaTyped(UserSecurityInfo User, QuoteTool.FieldsClass Fields)
        {
            using (var Session = DataModule.CreateSession(User.Id))
            {
                var queryTBSPT = Session.Query<DealerVendor>().Where(v => v.TBSPT != null).Select(v=>v.TBSPT.ID);

                // The ID list is built inside the using block, before the session is disposed, and
                // it is not checked for being empty.
                return Fields.ID.In(queryTBSPT.ToOperandValueArray());
            }
        }

        #endregion
    }
}
