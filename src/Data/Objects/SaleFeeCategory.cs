/*
 * Persists fee categories that give a SaleFee its default amount or percent and the list of parts
 * whose materials make up equipment gross profit. Edits made while ready keep DefaultAmount and
 * DefaultPercent from both being non-zero, and in the three hidden legacy flags setting one true
 * clears the other two, while clearing the only true flag is refused. IsObsolete serves as the
 * active flag, with true meaning inactive.
 */
using System;
using System.ComponentModel;

using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.Xpo;

using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
	[Persistent("tblSaleFeeCategory")]
	[ActiveFlagField("IsObsolete", ActiveFlagFieldAttribute.ValueWhenTrueEnum.Inactive)]
	public partial class SaleFeeCategory : BaseObject
	{
		public SaleFeeCategory(UnitOfWork Session) : base(Session) { }

		public override void AfterConstruction() { base.AfterConstruction(); }

		#region IsObsolete (TINYINT)

		bool _isObsolete;

		public bool IsObsolete
		{
			get { return _isObsolete; }
			set { SetPropertyValue("IsObsolete", ref _isObsolete, value); }
		}

		#endregion

		#region ID (IDENTITY, PRIMARY KEY)

		int _iD;

		[Key(true)]
		public Int32 ID
		{
			get { return _iD; }
			set { SetPropertyValue("ID", ref _iD, value); }
		}

		#endregion

		#region LegacyMarketing

		bool _legacyMarketing;

		[Browsable(false)]
		public bool LegacyMarketing
		{
			get
			{
				return _legacyMarketing;
			}
			set
			{
				// When neither other flag is set, the value is forced to true, so the last true
				// flag cannot be cleared; before IsReady the assigned value is stored as given.
				if (IsReady() && !LegacyChannel && !LegacyTelemarketing)
					value = true;

				// Setting true clears the other two through their setters; those calls do not
				// bounce back, because with this flag true their force-to-true check does not
				// trigger. Example: with LegacyChannel true, setting LegacyMarketing true leaves
				// only LegacyMarketing set.
				if (SetPropertyValue("LegacyMarketing", ref _legacyMarketing, value) && IsReady() && LegacyMarketing)
				{
					LegacyChannel = false;
					LegacyTelemarketing = false;
				}
			}
		}

		#endregion
		#region LegacyChannel

		bool _legacyChannel;

		[Browsable(false)]
		public bool LegacyChannel
		{
			get
			{
				return _legacyChannel;
			}
			set
			{
				// Same rule as LegacyMarketing, checked against the other two flags.
				if (IsReady() && !LegacyMarketing && !LegacyTelemarketing)
					value = true;

				if (SetPropertyValue("LegacyChannel", ref _legacyChannel, value) && IsReady() && LegacyChannel)
				{
					LegacyMarketing = false;
					LegacyTelemarketing = false;
				}
			}
		}

		#endregion
		#region LegacyTelemarketing

		bool _legacyTelemarketing;

		[Browsable(false)]
		public bool LegacyTelemarketing
		{
			get
			{
				return _legacyTelemarketing;
			}
			set
			{
				// Same force-to-true rule as the other two flags.
				if (IsReady() && !LegacyMarketing && !LegacyChannel)
					value = true;

				if (SetPropertyValue("LegacyTelemarketing", ref _legacyTelemarketing, value) && IsReady() && LegacyTelemarketing)
				{
					LegacyChannel = false;
					LegacyMarketing = false;
				}
			}
		}

		#endregion

		#region Title

		string _title;
		[LookupDisplay]
		[LookupColumn("Title", ColumnSortOrder.Ascending)]
		public String Title
		{
			get { return _title; }
			set { SetPropertyValue("Title", ref _title, value); }
		}

		#endregion

		#region DefaultPercent

		decimal _defaultPercent;

		public decimal DefaultPercent
		{
			get { return _defaultPercent; }
			set
			{
				// Clearing DefaultAmount through its field skips that setter, which would
				// otherwise zero the percent just stored.
				if (SetPropertyValue("DefaultPercent", ref _defaultPercent, value) && IsReady())
				{
					SetPropertyValue("DefaultAmount", ref _defaultAmount, 0);
				}
			}
		}

		#endregion
		#region DefaultAmount

		decimal _defaultAmount;

		public decimal DefaultAmount
		{
			get { return _defaultAmount; }
			set
			{
				// Mirror of DefaultPercent; SaleFee.Category checks DefaultAmount first, so if
				// both were non-zero the amount would be applied.
				if (SetPropertyValue("DefaultAmount", ref _defaultAmount, value) && IsReady())
				{
					SetPropertyValue("DefaultPercent", ref _defaultPercent, 0);
				}
			}
		}

		#endregion

		#region Parts

		/// <summary>
		/// Many-to-many with Part through a join table named tblSaleFeeCategoryParts; SaleFee
		/// matches these parts' Code against material PartCode.
		/// </summary>
		[Association("tblSaleFeeCategoryParts", UseAssociationNameAsIntermediateTableName = true)]
		public XPCollection<Part> Parts
		{
			get { return GetCollection<Part>("Parts"); }
		}

		#endregion

		public override void OnGetPropertyError(string propertyName, ErrorInfo info)
		{
			// Reports an empty or null Title as a critical error, matching the property name
			// without regard to case.
			if ((propertyName.ToLower() ?? "") == (Fields.Title.PropertyName.ToLower() ?? "") && string.IsNullOrEmpty(Title))
			{
				info.ErrorText = "Fee Title is required";
				info.ErrorType = ErrorType.Critical;
			}
		}

		#region Fields

		static FieldsClass _fields;

		public static new FieldsClass Fields
		{
			get
			{
				if (_fields == null)
					_fields = new FieldsClass();

				return _fields;
			}
		}

		/// <summary>
		/// SaleFee.FieldsClass builds this with the name Category, so criteria can address category
		/// properties from a fee.
		/// </summary>
		public new class FieldsClass : BaseObject.FieldsClass
		{
			public FieldsClass()
			{
			}

			public FieldsClass(String propertyName) : base(propertyName)
			{
			}

			public OperandProperty ID => new OperandProperty(GetNestedName("ID"));
			public OperandProperty LegacyMarketing => new OperandProperty(GetNestedName("LegacyMarketing"));
			public OperandProperty LegacyChannel => new OperandProperty(GetNestedName("LegacyChannel"));
			public OperandProperty LegacyTelemarketing => new OperandProperty(GetNestedName("LegacyTelemarketing"));
			public OperandProperty Title => new OperandProperty(GetNestedName("Title"));
			public OperandProperty DefaultPercent => new OperandProperty(GetNestedName("DefaultPercent"));
			public OperandProperty DefaultAmount => new OperandProperty(GetNestedName("DefaultAmount"));
		}

		#endregion
	}
}
