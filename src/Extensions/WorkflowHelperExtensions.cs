/*
 * Extension that lets a Sale fetch its current category workflow by delegating directly to
 * WorkflowHelper.
 */
using Expand.Data.Objects;
using Expand.Helpers;

namespace Expand.Extensions
{
public static class WorkflowHelperExtensions
{
	public static SaleCategoryWorkflow GetCurrentCategoryWorkflow(this Sale sale)
	{
		return WorkflowHelper.GetCurrentSaleCategoryWorkflow(sale);
	}
}
}
