using Expand.Data.Objects;
using System.Linq;

namespace Expand.Helpers
{
    public static class WorkflowHelper
    {
        /// <summary>
        /// Gets the current workflow for a sale
        /// </summary>
        /// <param name="sale">the sale whose workflow is looked up</param>
        /// <returns>the sale category workflow for the sale</returns>

        public static SaleCategoryWorkflow GetCurrentSaleCategoryWorkflow(Sale sale)
        {
            // Without a category or a status there is no workflow to pick, so null is returned.
            if (sale.Category == null | sale.Status == null)
            {
                return null;
            }

            // First workflow of the category whose status matches the sale's current status; null
            // if none matches.
            return sale.Category.Workflows.Where(w => w.Status == sale.Status).FirstOrDefault();
        }
    }
}
