/*
 * Persisted entity mapped to tblSaleWorkflow, declaring only its session constructor.
 */
using DevExpress.Xpo;

namespace Expand.Data.Objects
{
	[Persistent("tblSaleWorkflow")]
	public class SaleWorkflow : BaseObjectWithID
	{
		public SaleWorkflow(UnitOfWork uow) : base(uow)
		{
		}
	}
}
