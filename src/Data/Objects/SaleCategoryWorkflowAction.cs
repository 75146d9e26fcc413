/*
 * Persists one action of a sale category workflow in tblSaleCategoryWorkflowAction: a titled
 * transition to a target SaleStatus, owned by a SaleCategoryWorkflow. Two aggregated collections
 * of SaleCategoryWorkflowActionProcess hold the processes listed as all-required and any-required
 * for the action. Each collection is backed by its own reference on the process class. DisplayName
 * joins Title and ToStatus, so both setters raise its change notification.
 */
using DevExpress.Xpo;

namespace Expand.Data.Objects
{
	[Persistent("tblSaleCategoryWorkflowAction")]
	public class SaleCategoryWorkflowAction : BaseObjectWithID
	{
		public SaleCategoryWorkflowAction(UnitOfWork Session) : base(Session) { }
		private SaleStatus fToStatus;
		private string fTitle;
		private SaleCategoryWorkflow fWorkflow;

		#region Relations

		#region Workflow

		[Association("SaleCategoryWorkflowActions")]
		public SaleCategoryWorkflow Workflow
		{
			get => fWorkflow;
			set => SetPropertyValue<SaleCategoryWorkflow>(nameof(Workflow), ref fWorkflow, value);
		}

		#endregion Workflow

		#region ProcessRequiredAllCompleted

		#region XPCollection<SaleCategoryWorkflowActionProcess> ProcessRequiredAllCompleted
		/// <summary>
		/// Aggregated makes XPO treat these process rows as parts of the action and delete them
		/// along with it. This association name pairs with
		/// SaleCategoryWorkflowActionProcess.WorkflowAllRequired.
		/// </summary>
		[Association("SaleCategoryWorkflowAction-ProcessRequiredAllCompleted"), Aggregated]
		public XPCollection<SaleCategoryWorkflowActionProcess> ProcessRequiredAllCompleted { get => GetCollection<SaleCategoryWorkflowActionProcess>(nameof(ProcessRequiredAllCompleted)); }
		#endregion

		#endregion ProcessRequiredAllCompleted

		#region ProcessRequiredAnyCompleted

		#region XPCollection<SaleCategoryWorkflowActionProcess> ProcessRequiredAnyCompleted
		/// <summary>
		/// A separate association with its own back-reference, WorkflowAnyRequired, so a process
		/// row lands in this list or in the other one according to which reference is set.
		/// </summary>
		[Association("SaleCategoryWorkflowAction-ProcessRequiredAnyCompleted"), Aggregated]
		public XPCollection<SaleCategoryWorkflowActionProcess> ProcessRequiredAnyCompleted { get => GetCollection<SaleCategoryWorkflowActionProcess>(nameof(ProcessRequiredAnyCompleted)); }

		#endregion
		#endregion ProcessRequiredAnyCompleted

		#endregion Relations

		#region computed

		/// <summary>
		/// In memory, a missing status leaves a trailing arrow. For example, Title "Approve" with
		/// ToStatus "Signed" gives "Approve -&gt; Signed", and with no ToStatus gives "Approve
		/// -&gt; ". Server-side criteria evaluate the alias form instead of this getter.
		/// </summary>
		[PersistentAlias("Concat(Title,' -> ',ToStatus.DisplayName)")]
		public string DisplayName => Title + " -> " + ToStatus?.DisplayName;

		public override string ToString()
		{
			return DisplayName;
		}

		/// <summary>
		/// Limited to 250 characters in the database column.
		/// </summary>
		[Size(250)]
		public string Title
		{
			get => fTitle;
			set
			{
				SetPropertyValue(nameof(Title), ref fTitle, value);
				// The DisplayName change is raised only when IsReady() returns true; the new title
				// is stored either way.
				if (IsReady())
				{
					OnChanged(nameof(DisplayName));
				}
			}
		}
		public SaleStatus ToStatus
		{
			get => fToStatus;
			set
			{
				SetPropertyValue(nameof(ToStatus), ref fToStatus, value);
				// Same pattern as Title: the target status is stored first, then DisplayName
				// listeners are notified if IsReady() returns true.
				if (IsReady())
				{
					OnChanged(nameof(DisplayName));
				}
			}
		}
		#endregion

		#region Fields

		public class FieldsClass : BaseObjectWithID.FieldsClass
		{
			public const string WorkflowFieldName = "Workflow";
			public const string DisplayNameFieldName = "DisplayName";
			public const string TitleFieldName = "Title";
			public const string ToStatusFieldName = "ToStatus";
			public const string ProcessRequiredAllCompletedFieldName = "ProcessRequiredAllCompleted";
			public const string ProcessRequiredAnyCompletedFieldName = "ProcessRequiredAnyCompleted";

			public FieldsClass()
			{
			}
			public FieldsClass(string propertyName) : base(propertyName)
			{
			}

			public SaleCategoryWorkflow.FieldsClass Workflow
			{
				get { return new SaleCategoryWorkflow.FieldsClass(GetNestedName(WorkflowFieldName)); }
			}

			public DevExpress.Data.Filtering.OperandProperty DisplayName
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(DisplayNameFieldName)); }
			}

			public DevExpress.Data.Filtering.OperandProperty Title
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(TitleFieldName)); }
			}

			public SaleStatus.FieldsClass ToStatus
			{
				get { return new SaleStatus.FieldsClass(GetNestedName(ToStatusFieldName)); }
			}

			public DevExpress.Data.Filtering.OperandProperty ProcessRequiredAllCompleted
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(ProcessRequiredAllCompletedFieldName)); }
			}

			public DevExpress.Data.Filtering.OperandProperty ProcessRequiredAnyCompleted
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(ProcessRequiredAnyCompletedFieldName)); }
			}

		}

		private static FieldsClass fFields;
		public new static FieldsClass Fields
		{
			get
			{
				if (fFields == null) fFields = new FieldsClass();
				return fFields;
			}
		}
		#endregion
	}
}
