/*
 * Persists one requirement row linking a TaskProcess to a SaleCategoryWorkflowAction in
 * tblSaleCategoryWorkflowActionProcess. The row joins the action's all-required list through
 * WorkflowAllRequired or its any-required list through WorkflowAnyRequired. ProcessTitle is
 * derived from Process, so the Process setter raises its change notification.
 */
using DevExpress.Xpo;

namespace Expand.Data.Objects
{
	[Persistent("tblSaleCategoryWorkflowActionProcess")]
	public class SaleCategoryWorkflowActionProcess : BaseObjectWithID
	{
		public SaleCategoryWorkflowActionProcess(UnitOfWork Session) : base(Session) { }

		TaskProcess fProcess;
		SaleCategoryWorkflowAction fWorkflowAnyRequired;
		SaleCategoryWorkflowAction fWorkflowAllRequired;

		#region Relations

		#region WorkflowAllRequired

		/// <summary>
		/// The association name matches SaleCategoryWorkflowAction.ProcessRequiredAllCompleted, so
		/// setting this reference places the row in that aggregated collection.
		/// </summary>
		[Association("SaleCategoryWorkflowAction-ProcessRequiredAllCompleted")]
		public SaleCategoryWorkflowAction WorkflowAllRequired
		{
			get => fWorkflowAllRequired;
			set => SetPropertyValue(nameof(WorkflowAllRequired), ref fWorkflowAllRequired, value);
		}

		#endregion


		#region WorkflowAnyRequired

		/// <summary>
		/// Matches ProcessRequiredAnyCompleted on the action; this reference and
		/// WorkflowAllRequired are separate fields with separate associations.
		/// </summary>
		[Association("SaleCategoryWorkflowAction-ProcessRequiredAnyCompleted")]
		public SaleCategoryWorkflowAction WorkflowAnyRequired
		{
			get => fWorkflowAnyRequired;
			set => SetPropertyValue(nameof(WorkflowAnyRequired), ref fWorkflowAnyRequired, value);
		}

		#endregion

		#endregion Relations

		#region computed

		/// <summary>
		/// Null when no Process is set; criteria use the Process.Title alias instead of this
		/// getter.
		/// </summary>
		[PersistentAlias("Process.Title")]
		public string ProcessTitle => Process?.Title;
		#endregion

		public TaskProcess Process
		{
			get => fProcess;
			set
			{
				SetPropertyValue(nameof(Process), ref fProcess, value);
				// Notifies about ProcessTitle only when IsReady() returns true, after the new
				// Process has been stored.
				if (IsReady())
				{
					OnChanged(nameof(ProcessTitle));
				}
			}
		}

		#region Fields

		/// <summary>
		/// Each nested property returns a new FieldsClass or operand per access, so the
		/// WorkflowAllRequired and WorkflowAnyRequired paths can be chained into the action's own
		/// fields.
		/// </summary>
		public class FieldsClass : BaseObjectWithID.FieldsClass
		{
			public const string WorkflowAllRequiredFieldName = "WorkflowAllRequired";
			public const string WorkflowAnyRequiredFieldName = "WorkflowAnyRequired";
			public const string ProcessTitleFieldName = "ProcessTitle";
			public const string ProcessFieldName = "Process";

			public FieldsClass()
			{
			}
			public FieldsClass(string propertyName) : base(propertyName)
			{
			}

			public SaleCategoryWorkflowAction.FieldsClass WorkflowAllRequired
			{
				get { return new SaleCategoryWorkflowAction.FieldsClass(GetNestedName(WorkflowAllRequiredFieldName)); }
			}

			public SaleCategoryWorkflowAction.FieldsClass WorkflowAnyRequired
			{
				get { return new SaleCategoryWorkflowAction.FieldsClass(GetNestedName(WorkflowAnyRequiredFieldName)); }
			}

			public DevExpress.Data.Filtering.OperandProperty ProcessTitle
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(ProcessTitleFieldName)); }
			}

			public TaskProcess.FieldsClass Process
			{
				get { return new TaskProcess.FieldsClass(GetNestedName(ProcessFieldName)); }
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
