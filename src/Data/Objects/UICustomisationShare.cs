/*
 * Grants access to one UICustomisation, stored in tblUICustomisationShare. The grant can target a
 * user, a dealer or a dealer group, and CanWrite says whether the grant allows changes.
 * UICustomisation.CanWrite reads these rows through SharedWith and checks each target in turn: the
 * user, then the dealer, then the dealer group, where the dealer checks compare against the
 * session's current user. Several targets may be set on one row, and a match on any one of them is
 * enough. FieldsClass gives criteria operands, returning nested FieldsClass objects for the
 * reference properties.
 */
using DevExpress.Xpo;
using Expand.Attributes.Data;
namespace Expand.Data.Objects
{
	[PersistentAttribute("tblUICustomisationShare")]
	[DenySuperUserCriteriaOverride]
	[AuditExcludeClass]
	public class UICustomisationShare : BaseObject
	{private static FieldsClass _Fields;
		private bool _canWrite;
		private Dealer _dealer;
		private DealerGroup _dealerGroup;
		private int _iD;
		private UICustomisation _uICustomisation;
		private User _user;
		public UICustomisationShare(UnitOfWork session) : base(session)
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
		/// Rows with this set to false never grant write access. When not the owner, the user must
		/// rely on a row where it is true.
		/// </summary>
		public bool CanWrite
		{
			get
			{
				return _canWrite;
			}
			set
			{
				SetPropertyValue<bool>(nameof(CanWrite), ref _canWrite, value);
			}
		}
		public Dealer Dealer
		{
			get
			{
				return _dealer;
			}
			set
			{
				SetPropertyValue<Dealer>(nameof(Dealer), ref _dealer, value);
			}
		}
		public DealerGroup DealerGroup
		{
			get
			{
				return _dealerGroup;
			}
			set
			{
				SetPropertyValue<DealerGroup>(nameof(DealerGroup), ref _dealerGroup, value);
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
		/// Uses the association name shared with UICustomisation.SharedWith. Setting it puts this
		/// row into that layout's share list.
		/// </summary>
		[AssociationAttribute("tblUICustomisationShare", UseAssociationNameAsIntermediateTableName = true)]
		public UICustomisation UICustomisation
		{
			get
			{
				return _uICustomisation;
			}
			set
			{
				SetPropertyValue<UICustomisation>(nameof(UICustomisation), ref _uICustomisation, value);
			}
		}
		public User User
		{
			get
			{
				return _user;
			}
			set
			{
				SetPropertyValue<User>(nameof(User), ref _user, value);
			}
		}

		public new class FieldsClass : BaseObject.FieldsClass
		{
			public FieldsClass()
			{
			}
			public FieldsClass(string propertyName) : base(propertyName)
			{
			}
			public new const string CanWriteFieldName = "CanWrite";
			public new const string DealerFieldName = "Dealer";
			public new const string DealerGroupFieldName = "DealerGroup";
			public new const string IDFieldName = "ID";
			public new const string UICustomisationFieldName = "UICustomisation";
			public new const string UserFieldName = "User";

			public new DevExpress.Data.Filtering.OperandProperty CanWrite => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(CanWriteFieldName));

			public new Dealer.FieldsClass Dealer => new Dealer.FieldsClass(GetNestedName(DealerFieldName));

			public new DealerGroup.FieldsClass DealerGroup => new DealerGroup.FieldsClass(GetNestedName(DealerGroupFieldName));

			public new DevExpress.Data.Filtering.OperandProperty ID => new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IDFieldName));

			public new UICustomisation.FieldsClass UICustomisation => new UICustomisation.FieldsClass(GetNestedName(UICustomisationFieldName));

			public new User.FieldsClass User => new User.FieldsClass(GetNestedName(UserFieldName));
		}
	}
}
