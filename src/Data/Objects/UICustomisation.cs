/*
 * Stores a named, saved UI layout under a Key, together with its owner, its share grants and the
 * per-user default links that point to it. The layout text in Data is loaded only when it is first
 * read. CanWrite combines ownership with the UICustomisationShare rows in SharedWith to decide
 * whether a user may change the layout.
 */
using DevExpress.Xpo;
using Expand.Attributes.Data;
using System.Linq;
namespace Expand.Data.Objects
{
	[PersistentAttribute("tblUICustomisation")]
	[DenySuperUserCriteriaOverride]
	[AuditExcludeClass]
	public class UICustomisation : BaseObject
	{
		private bool _globalDefault;
		private int _iD;
		private string _key;
		private User _owner;
		private bool _startupDefault;
		private static FieldsClass _Fields;
		private string _title;
		public UICustomisation(UnitOfWork Session) : base(Session)
		{
		}
		/// <summary>
		/// Delayed loading keeps the possibly large unlimited-size text out of ordinary loads until
		/// Data is read.
		/// </summary>
		[SizeAttribute(SizeAttribute.Unlimited)]
		[DelayedAttribute]
		public string Data
		{
			get
			{
				return GetDelayedPropertyValue<string>(nameof(Data));
			}
			set
			{
				SetDelayedPropertyValue(nameof(Data), value);
			}
		}
		/// <summary>
		/// Aggregated, so the UICustomisationDefault rows that point to this layout are deleted
		/// with it.
		/// </summary>
		[AssociationAttribute("UICustomisation-UICustomisationDefaults")]
		[AggregatedAttribute]
		public XPCollection<UICustomisationDefault> UserDefaults
		{
			get
			{
				return GetCollection<UICustomisationDefault>(nameof(UserDefaults));
			}
		}
		/// <summary>
		/// The owner always has write access. Otherwise the method needs at least one share with
		/// CanWrite set that names this user, or names the dealer or a dealer group of the
		/// session's current user. With no shares, a non-owner gets false.
		/// </summary>
		public bool CanWrite(int UserId)
		{
			var owner = Owner;
			if (owner != null && owner.ID == UserId)
			{
				return true;
			}

			return SharedWith.Any(s =>
			{
				if (!s.CanWrite)
				{
					return false;
				}

				// A share with no user gives -1 here, so it matches only a caller that passes -1.
				var userId = (s.User?.ID).GetValueOrDefault(-1);
				if (userId == UserId)
				{
					return true;
				}
				else if (s.Dealer != null && s.Dealer.ID == ISession.GetUserInfo().DealerId)
				{
					return true;
				}
				else if (s.DealerGroup != null && ISession.GetUserInfo().DealerGroupIds.Contains(s.DealerGroup.ID))
				{
					return true;
				}
				return false;
			});
		}

		public bool GlobalDefault
		{
			get
			{
				return _globalDefault;
			}
			set
			{
				SetPropertyValue<bool>(nameof(GlobalDefault), ref _globalDefault, value);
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
		[SizeAttribute(150)]
		public string Key
		{
			get
			{
				return _key;
			}
			set
			{
				SetPropertyValue<string>(nameof(Key), ref _key, value);
			}
		}
		public User Owner
		{
			get
			{
				return _owner;
			}
			set
			{
				SetPropertyValue<User>(nameof(Owner), ref _owner, value);
			}
		}
		/// <summary>
		/// Uses the same association name as UICustomisationShare.UICustomisation, which ties the
		/// two ends together. Being aggregated, the shares are deleted with the layout.
		/// </summary>
		[AssociationAttribute("tblUICustomisationShare", UseAssociationNameAsIntermediateTableName = true)]
		[AggregatedAttribute]
		public XPCollection<UICustomisationShare> SharedWith
		{
			get
			{
				return GetCollection<UICustomisationShare>(nameof(SharedWith));
			}
		}
		public bool StartupDefault
		{
			get
			{
				return _startupDefault;
			}
			set
			{
				SetPropertyValue<bool>(nameof(StartupDefault), ref _startupDefault, value);
			}
		}
		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				SetPropertyValue<string>(nameof(Title), ref _title, value);
			}
		}

		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}

		public override string ToString() => Title;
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
		/// Constant names paired with operand properties. Owner returns User.FieldsClass so
		/// criteria can reach the owner's properties, while SharedWith is a plain operand.
		/// </summary>
		public new class FieldsClass : BaseObject.FieldsClass
		{
			public FieldsClass()
			{
			}
			public FieldsClass(string propertyName) : base(propertyName)
			{
			}
			public new const string IDFieldName = "ID";
			public new const string DataFieldName = "Data";
			public new const string OwnerFieldName = "Owner";
			public new const string GlobalDefaultFieldName = "GlobalDefault";
			public new const string SharedWithFieldName = "SharedWith";
			public new const string KeyFieldName = "Key";
			public new const string StartupDefaultFieldName = "StartupDefault";
			public new const string TitleFieldName = "Title";

			public new DevExpress.Data.Filtering.OperandProperty ID => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IDFieldName));

			public new DevExpress.Data.Filtering.OperandProperty Data => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(DataFieldName));

			public new User.FieldsClass Owner => new User.FieldsClass(GetNestedName(OwnerFieldName));

			public new DevExpress.Data.Filtering.OperandProperty GlobalDefault => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(GlobalDefaultFieldName));

			public new DevExpress.Data.Filtering.OperandProperty SharedWith => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(SharedWithFieldName));

			public new DevExpress.Data.Filtering.OperandProperty Key => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(KeyFieldName));

			public new DevExpress.Data.Filtering.OperandProperty StartupDefault => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(StartupDefaultFieldName));

			public new DevExpress.Data.Filtering.OperandProperty Title => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(TitleFieldName));
		}
	}
}
