/*
 * Stores one value of an ItemField, kept as text in Value, and attaches it to one owner record: a
 * project, sale, dealer, supplier, user, job or entity. Setting an owner property with a non-null
 * object records which kind it is in LinkType, and GetLinkObject uses LinkType to return that
 * owner again. ValueBoolean, ValueDate and ValueNumber convert to and from the Value text;
 * ValueDate uses en-AU formatting. Setting Project or ItemValueTemplate also sets Order from the
 * size of that parent's Tasks collection.
 */
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.Xpo;
using Expand.Attributes.Data;
using Expand.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
namespace Expand.Data.Objects
{
	[PersistentAttribute("tblTaskItem")]
	public class ItemValue : BaseObject
	{
		private static FieldsClass _Fields;
		private string _comments;
		private CultureInfo _cultureInfo;
		private Dealer _dealer;
		private Entity _entity;
		private int _iD;
		private int _index;
		/// <summary>
		/// Persisted under the column name LinkType. It has no public setter and changes only
		/// through SetLinkType.
		/// </summary>
		[PersistentAttribute("LinkType")]
		private ItemValueLinkTypeEnum _linkType;
		private int _order;
		private Project _project;
		private ItemValueTemplate fItemValueTemplate;
		private Sale _sale;
		private Supplier _supplier;
		private ItemField fItemField;
		private User _user;
		private string _value;
		private Job _job;
		public ItemValue(UnitOfWork Session) : base(Session)
		{
		}

		public new static FieldsClass Fields
		{
			get
			{
				if (_Fields == null)
				{
					_Fields = new FieldsClass();
				}
				return _Fields;
			}
		}

		/// <summary>
		/// Flags a missing ItemField as a critical error when the ItemField property is checked.
		/// All other properties report no error from this method.
		/// </summary>
		public override void OnGetPropertyError(string propertyName, ErrorInfo info)
		{
			if (Fields.ItemField.Is(propertyName) && ItemField == null)
			{
				info.ErrorText = "Field is not entered";
				info.ErrorType = ErrorType.Critical;
			}
		}
		[SizeAttribute(SizeAttribute.Unlimited)]
		public string Comments
		{
			get
			{
				return _comments;
			}
			set
			{
				SetPropertyValue<string>(nameof(Comments), ref _comments, value);
			}
		}
		[AssociationAttribute("tblDealerTasks", UseAssociationNameAsIntermediateTableName = true)]
		public Dealer Dealer
		{
			get
			{
				return _dealer;
			}
			// The link type changes only when IsReady() is true and the new dealer is not null.
			// Clearing Dealer leaves LinkType as it was. The same pattern applies to each owner
			// setter below.
			set
			{
				SetPropertyValue<Dealer>(nameof(Dealer), ref _dealer, value);
				if (IsReady() && Dealer != null)
				{
					SetLinkType(ItemValueLinkTypeEnum.Dealer);
				}
			}
		}
		[AssociationAttribute("tblJobTasks", UseAssociationNameAsIntermediateTableName = true)]
		public Job Job
		{
			get
			{
				return _job;
			}
			set
			{
				SetPropertyValue(nameof(Job), ref _job, value);
				if (IsReady() && Job != null)
				{
					SetLinkType(ItemValueLinkTypeEnum.Job);
				}
			}
		}
		[AssociationAttribute("tblEntityTasks", UseAssociationNameAsIntermediateTableName = true)]
		public Entity Entity
		{
			get
			{
				return _entity;
			}
			set
			{
				SetPropertyValue(nameof(Entity), ref _entity, value);
				if (IsReady() && Entity != null)
				{
					SetLinkType(ItemValueLinkTypeEnum.Entity);
				}
			}
		}
		[KeyAttribute(true)]
		public int ID
		{
			get
			{
				return _iD;
			}
			set
			{
				SetPropertyValue<int>(nameof(ID), ref _iD, value);
			}
		}
		/// <summary>
		/// The alias lets criteria filter on LinkType even though the property itself is read-only.
		/// Whichever owner was set last while ready decides the value. For example, setting Sale
		/// and then Job leaves LinkType as Job.
		/// </summary>
		[PersistentAlias(nameof(_linkType))]
		public ItemValueLinkTypeEnum LinkType
		{
			get
			{
				return _linkType;
			}
		}
		public int Order
		{
			get
			{
				return _order;
			}
			set
			{
				SetPropertyValue<int>(nameof(Order), ref _order, value);
			}
		}
		[AssociationAttribute("tblProjectTasks", UseAssociationNameAsIntermediateTableName = true)]
		public Project Project
		{
			get
			{
				return _project;
			}
			set
			{
				SetPropertyValue<Project>(nameof(Project), ref _project, value);
				// Order takes the current count of Project.Tasks; for example, three tasks give
				// Order 3. The link type is then set to Project.
				if (IsReady() && Project != null)
				{
					Order = Project.Tasks.Count;
					SetLinkType(ItemValueLinkTypeEnum.Project);
				}
			}
		}
		[AssociationAttribute("tblSaleTasks", UseAssociationNameAsIntermediateTableName = true)]
		public Sale Sale
		{
			get
			{
				return _sale;
			}
			set
			{
				SetPropertyValue<Sale>(nameof(Sale), ref _sale, value);
				if (IsReady() && Sale != null)
				{
					SetLinkType(ItemValueLinkTypeEnum.Sale);
				}
			}
		}
		[AssociationAttribute("tblSupplierTasks", UseAssociationNameAsIntermediateTableName = true)]
		public Supplier Supplier
		{
			get
			{
				return _supplier;
			}
			set
			{
				SetPropertyValue<Supplier>(nameof(Supplier), ref _supplier, value);
				if (IsReady() && Supplier != null)
				{
					SetLinkType(ItemValueLinkTypeEnum.Supplier);
				}
			}
		}
		[AssociationAttribute("tblTaskItemTemplateTasks", UseAssociationNameAsIntermediateTableName = true)]
		[PersistentAttribute("TaskTemplate")]
		public ItemValueTemplate ItemValueTemplate
		{
			get
			{
				return fItemValueTemplate;
			}
			set
			{
				SetPropertyValue<ItemValueTemplate>(nameof(ItemValueTemplate), ref fItemValueTemplate, value);
				// Only Order is updated here. A template is not one of the owners that
				// GetLinkObject can return, so LinkType is left as it is.
				if (IsReady() && ItemValueTemplate != null)
				{
					Order = ItemValueTemplate.Tasks.Count;
				}
			}
		}
		[PersistentAttribute("TaskType")]
		public ItemField ItemField
		{
			get
			{
				return fItemField;
			}
			set
			{
				SetPropertyValue(nameof(ItemField), ref fItemField, value);
			}
		}

		/// <summary>
		/// Lets queries filter on the field title through ItemField, stored in the TaskType column.
		/// </summary>
		[PersistentAlias("ItemField.Title")]
		public string Title
		{
			// Returns an empty string instead of null when no ItemField is set.
			get
			{
				if (ItemField != null)
				{
					return ItemField.Title;
				}
				return string.Empty;
			}
		}
		[AssociationAttribute("tblUserTasks", UseAssociationNameAsIntermediateTableName = true)]
		public User User
		{
			get
			{
				return _user;
			}
			set
			{
				SetPropertyValue(nameof(User), ref _user, value);
				if (IsReady() && User != null)
				{
					SetLinkType(ItemValueLinkTypeEnum.User);
				}
			}
		}
		[SizeAttribute(200)]
		public string Value
		{
			get
			{
				return _value;
			}
			set
			{
				SetPropertyValue<string>("Value", ref _value, value);
			}
		}
		/// <summary>
		/// Text that is null or not "true"/"false" (in any letter case) reads as false. The setter
		/// stores "True" or "False".
		/// </summary>
		[NonPersistent]
		public bool ValueBoolean
		{
			get
			{
				if (Value == null)
				{
					return false;
				}
				bool boolean = false;
				bool.TryParse(Value, out boolean);
				return boolean;
			}
			set
			{
				Value = value.ToString();
			}
		}
		/// <summary>
		/// Reading returns null only for empty or null text. Text that matches no rule comes back
		/// as DateTime.MinValue.
		/// </summary>
		[NonPersistent]
		public DateTime? ValueDate
		{
			get
			{
				if (string.IsNullOrEmpty(Value))
				{
					return null;
				}
				var d = DateTime.MinValue;
				// Parsed with en-AU day-first order, so "03/04/2021" gives 3 April 2021.
				if (!DateTime.TryParse(Value, CultureInfo, DateTimeStyles.None, out d))
				{
					// Fallback for month-year text such as "Mar-2021". That text is lowercased,
					// "mar" and "-" are removed, and "2021" remains, giving 1 March 2021. A year
					// of 0 or above 9999 makes the DateTime constructor throw.
					var m = new List<string>(new[] { "jan", "feb", "mar", "apr", "may", "jun", "jul", "aug", "sep", "oct", "nov", "dec" });
					foreach (var month in m)
					{
						if (Value.ToLower().StartsWith(month) && int.TryParse(Value.ToLower().Replace(month, "").Replace("-", ""), out int y))
						{
							return new DateTime(y, m.IndexOf(month) + 1, 1);
						}
					}
				}
				return d;
			}
			set
			{
				if (!value.HasValue)
				{
					Value = string.Empty;
				}
				else if (value == DateTime.MinValue)
				{
					Value = string.Empty;
				}
				else
				{
					Value = value.Value.ToString(CultureInfo);
				}
			}
		}
		/// <summary>
		/// Parses and formats with the current thread culture, not the en-AU culture used by
		/// ValueDate. Null or unparseable text reads as 0.
		/// </summary>
		[NonPersistent]
		public double ValueNumber
		{
			get
			{
				double number = 0;
				double.TryParse(Value, out number);
				return number;
			}
			set
			{
				Value = value.ToString();
			}
		}
		/// <summary>
		/// Taken from the linked ItemField. NoValue is returned when there is none.
		/// </summary>
		public ItemField.ValueTypeEnum ValueType
		{
			get
			{
				if (ItemField != null)
				{
					return ItemField.ValueType;
				}
				return ItemField.ValueTypeEnum.NoValue;
			}
		}
		/// <summary>
		/// en-AU culture, created lazily for each instance. The true argument allows user overrides
		/// of the culture settings.
		/// </summary>
		private CultureInfo CultureInfo
		{
			get
			{
				if (_cultureInfo == null)
				{
					_cultureInfo = new CultureInfo("en-AU", true);
				}
				return _cultureInfo;
			}
		}
		private void SetLinkType(ItemValueLinkTypeEnum Type)
		{
			SetPropertyValue<ItemValueLinkTypeEnum>(nameof(LinkType), ref _linkType, Type);
		}

		/// <summary>
		/// Maps LinkType back to the owner property it names. SysAdmin, and any value outside the
		/// enum, throws NotImplementedException. The returned owner can be null if that property
		/// was cleared after the link type was set.
		/// </summary>
		public BaseObject GetLinkObject()
		{
			switch (LinkType)
			{
				case ItemValueLinkTypeEnum.Project:
					return Project;
				case ItemValueLinkTypeEnum.Sale:
					return Sale;
				case ItemValueLinkTypeEnum.Dealer:
					return Dealer;
				case ItemValueLinkTypeEnum.Supplier:
					return Supplier;
				case ItemValueLinkTypeEnum.User:
					return User;
				case ItemValueLinkTypeEnum.Job:
					return Job;
				case ItemValueLinkTypeEnum.Entity:
					return Entity;
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Reference properties return the target type's FieldsClass built with a nested path, so
		/// criteria can follow a chain such as Fields.Project, then a property of Project.
		/// </summary>
		public new class FieldsClass : BaseObject.FieldsClass
		{
			public new const string _linkTypeFieldName = "_linkType";
			public new const string CommentsFieldName = "Comments";
			public new const string DealerFieldName = "Dealer";
			public new const string JobFieldName = "Job";
			public new const string EntityFieldName = "Entity";
			public new const string IDFieldName = "ID";
			public new const string LinkTypeFieldName = "LinkType";
			public new const string OrderFieldName = "Order";
			public new const string ProjectFieldName = "Project";
			public new const string SaleFieldName = "Sale";
			public new const string SupplierFieldName = "Supplier";
			public new const string ItemValueTemplateFieldName = "ItemValueTemplate";
			public new const string ItemFieldFieldName = "ItemField";
			public new const string TitleFieldName = "Title";
			public new const string UserFieldName = "User";
			public new const string ValueFieldName = "Value";
			public new const string ValueTypeFieldName = "ValueType";

			public FieldsClass()
			{
			}
			public FieldsClass(string propertyName) : base(propertyName)
			{
			}
			public new OperandProperty _linkType => new OperandProperty(GetNestedName(_linkTypeFieldName));

			public new OperandProperty Comments => new OperandProperty(GetNestedName(CommentsFieldName));

			public new Dealer.FieldsClass Dealer => new Dealer.FieldsClass(GetNestedName(DealerFieldName));

			public new Job.FieldsClass Job => new Job.FieldsClass(GetNestedName(JobFieldName));

			public new Entity.FieldsClass Entity => new Entity.FieldsClass(GetNestedName(EntityFieldName));

			public new OperandProperty ID => new OperandProperty(GetNestedName(IDFieldName));

			public new OperandProperty LinkType => new OperandProperty(GetNestedName(LinkTypeFieldName));

			public new OperandProperty Order => new OperandProperty(GetNestedName(OrderFieldName));

			public new Project.FieldsClass Project => new Project.FieldsClass(GetNestedName(ProjectFieldName));

			public new Sale.FieldsClass Sale => new Sale.FieldsClass(GetNestedName(SaleFieldName));

			public new Supplier.FieldsClass Supplier => new Supplier.FieldsClass(GetNestedName(SupplierFieldName));

			public new ItemValueTemplate.FieldsClass ItemValueTemplate => new ItemValueTemplate.FieldsClass(GetNestedName(ItemValueTemplateFieldName));

			public new ItemField.FieldsClass ItemField => new ItemField.FieldsClass(GetNestedName(ItemFieldFieldName));

			public new OperandProperty Title => new OperandProperty(GetNestedName(TitleFieldName));

			public new User.FieldsClass User => new User.FieldsClass(GetNestedName(UserFieldName));

			public new OperandProperty Value => new OperandProperty(GetNestedName(ValueFieldName));

			public new OperandProperty ValueType => new OperandProperty(GetNestedName(ValueTypeFieldName));
		}

		/// <summary>
		/// Persisted as integers through _linkType, so the member order must stay fixed. SysAdmin
		/// is never assigned by any setter in this class.
		/// </summary>
		public enum ItemValueLinkTypeEnum
		{
			Project,
			Sale,
			Dealer,
			Supplier,
			User,
			Job,
			SysAdmin,
			Entity
		}
	}
}
