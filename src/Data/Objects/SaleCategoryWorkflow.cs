/*
 * Persists one step of a sale category's workflow in tblSaleCategoryWorkflow. A step links a
 * SaleCategory, a SaleStatus and a SaleEngagementType, carries a step number and a default flag,
 * and owns a collection of SaleCategoryWorkflowAction rows. StatusDisplayName is derived from
 * Status and from whether the object is new, so both the Status setter and OnSaved raise its
 * change notification to keep bound views current.
 */
using DevExpress.Xpo;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
	[Persistent("tblSaleCategoryWorkflow")]
	public class SaleCategoryWorkflow : BaseObjectWithID
	{
		int step;
		bool isDefault;
		public SaleCategoryWorkflow(UnitOfWork uow) : base(uow)
		{
		}

		public bool IsDefault
		{
			get => isDefault;
			set => SetPropertyValue(nameof(IsDefault), ref isDefault, value);
		}

		public int Step
		{
			get => step; set => SetPropertyValue(nameof(Step), ref step, value);
		}

		#region Relations

		SaleStatus fStatus;
		SaleEngagementType fEngagementType;
		SaleCategory fCategory;

		#region Category
		/// <summary>
		/// Pairs with SaleCategory.Workflows through the shared association name, so XPO keeps that
		/// collection and this reference as the two ends of one relation.
		/// </summary>
		[Association("SaleCategory-Workflows")]
		public SaleCategory Category
		{
			get => fCategory;
			set => SetPropertyValue(nameof(Category), ref fCategory, value);
		}
		#endregion Category
		#region Actions
		/// <summary>
		/// Pairs with SaleCategoryWorkflowAction.Workflow by the shared association name.
		/// </summary>
		[Association("SaleCategoryWorkflowActions")]
		public XPCollection<SaleCategoryWorkflowAction> Actions { get => GetCollection<SaleCategoryWorkflowAction>(nameof(Actions)); }

		#endregion
		#endregion Relations

		#region computed

		/// <summary>
		/// Queries evaluate only Status.DisplayName through the alias; the "no status" fallback and
		/// the " *" suffix exist only in the in-memory getter. For example, status "Open" on an
		/// unsaved row reads "Open *" here but "Open" in a server-side filter.
		/// </summary>
		[PersistentAlias(nameof(Status)+"."+nameof(SaleStatus.DisplayName))]
		public string StatusDisplayName
		{
			get
			{
				var text = Status != null ? Status.DisplayName : "no status";
				if (IsNew)
				{
					text += " *";
				}
				return text;
			}
		}

		#endregion

		public SaleEngagementType EngagementType
		{
			get => fEngagementType;
			set => SetPropertyValue(nameof(EngagementType), ref fEngagementType, value);
		}

		#region field changes

		protected override void OnSaved()
		{
			base.OnSaved();
			// Saving clears IsNew, which drops the " *" suffix, so listeners are told to re-read
			// the text.
			OnChanged(nameof(StatusDisplayName));
		}

		#endregion

		public SaleStatus Status
		{
			get => fStatus;
			set
			{
				SetPropertyValue(nameof(Status), ref fStatus, value);
				// The dependent notification is raised only when IsReady() returns true;
				// SetPropertyValue has already stored the new value by then.
				if (IsReady())
				{
					OnChanged(nameof(StatusDisplayName));
				}
			}
		}

		#region Fields

		public class FieldsClass : BaseObjectWithID.FieldsClass
		{
			public const string CategoryFieldName = "Category";
			public const string ActionsFieldName = "Actions";
			public const string StatusDisplayNameFieldName = "StatusDisplayName";
			public const string EngagementTypeFieldName = "EngagementType";
			public const string StatusFieldName = "Status";

			public FieldsClass()
			{
			}
			public FieldsClass(string propertyName) : base(propertyName)
			{
			}

			public SaleCategory.FieldsClass Category
			{
				get { return new SaleCategory.FieldsClass(GetNestedName(CategoryFieldName)); }
			}

			public DevExpress.Data.Filtering.OperandProperty Actions
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(ActionsFieldName)); }
			}

			public DevExpress.Data.Filtering.OperandProperty StatusDisplayName
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(StatusDisplayNameFieldName)); }
			}

			public SaleEngagementType.FieldsClass EngagementType
			{
				get { return new SaleEngagementType.FieldsClass(GetNestedName(EngagementTypeFieldName)); }
			}

			public SaleStatus.FieldsClass Status
			{
				get { return new SaleStatus.FieldsClass(GetNestedName(StatusFieldName)); }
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
