/*
 * Models one fee charged against a sale, split into equipment, contract and install portions
 * depending on which of the three kind flags are set. A fee is driven either by a fixed
 * AppliedAmount or by an AppliedPercent; setting one zeroes the other, and each portion turns the
 * driver into both an amount and a percent of its own base. Derived values are computed twice: in
 * C# getters for in-memory use and in PersistentAlias expressions so XPO can evaluate them in
 * criteria. Because the derived values are not stored, every setter that feeds them raises
 * OnChanged for each one so bound views refresh.
 */
using System;
using System.ComponentModel;
using System.Linq;

using DevExpress.Data.Filtering;
using DevExpress.XtraEditors.DXErrorProvider;

using Expand.Extensions;

namespace Expand.Data.Objects
{
	using DevExpress.Xpo;

	[Persistent("tblSaleFee")]
	public partial class SaleFee : BaseObject
	{
		public SaleFee(UnitOfWork Session) : base(Session) { }

		public override void AfterConstruction() { base.AfterConstruction(); }

		#region ID (IDENTITY, PRIMARY KEY)

		int _iD;
		[Key(true)]
		public Int32 ID
		{
			get { return _iD; }
			set { SetPropertyValue("ID", ref _iD, value); }
		}

		#endregion
		#region Category

		SaleFeeCategory _category;

		public SaleFeeCategory Category
		{
			get { return _category; }
			set
			{
				SetPropertyValue("Category", ref _category, value);
				// Picking a category seeds the fee from its defaults, amount before percent: a
				// DefaultAmount of 50 sets AppliedAmount to 50, which zeroes AppliedPercent; if
				// both defaults are 0, the earlier applied values are left as they were. This runs
				// on every assignment while ready, even when the same category is set again.
				if (IsReady() && Category != null)
				{
					if (Category.DefaultAmount > 0)
						AppliedAmount = Category.DefaultAmount;
					else if (Category.DefaultPercent > 0)
						AppliedPercent = Category.DefaultPercent;
				}
			}
		}
		#endregion

		#region AppliedAmount

		decimal _appliedAmount;

		public decimal AppliedAmount
		{
			get => _appliedAmount;
			set
			{
				if (SetPropertyValue("AppliedAmount", ref _appliedAmount, value) && IsReady())
				{
					// Writes the field directly rather than through AppliedPercent, so that setter
					// does not run and zero the amount just stored.
					SetPropertyValue("AppliedPercent", ref _appliedPercent, 0);

					// Both drivers feed every derived value, so all eight are announced regardless
					// of which kind flags are set.
					OnChanged(Fields.EquipmentAmount.PropertyName);
					OnChanged(Fields.EquipmentPercent.PropertyName);

					OnChanged(Fields.ContractAmount.PropertyName);
					OnChanged(Fields.ContractPercent.PropertyName);

					OnChanged(Fields.InstallAmount.PropertyName);
					OnChanged(Fields.InstallPercent.PropertyName);

					OnChanged(Fields.TotalAmount.PropertyName);
					OnChanged(Fields.TotalPercent.PropertyName);
				}
			}
		}

		#endregion
		#region AppliedPercent

		decimal _appliedPercent;

		public decimal AppliedPercent
		{
			get => _appliedPercent;
			set
			{
				// Runs only when the percent actually changed; the amount is then cleared through
				// its field, mirroring AppliedAmount, so at most one of the two drivers is
				// non-zero after an edit made while ready.
				if (SetPropertyValue("AppliedPercent", ref _appliedPercent, value) && IsReady())
				{
					SetPropertyValue("AppliedAmount", ref _appliedAmount, 0);

					OnChanged(Fields.EquipmentAmount.PropertyName);
					OnChanged(Fields.EquipmentPercent.PropertyName);

					OnChanged(Fields.ContractAmount.PropertyName);
					OnChanged(Fields.ContractPercent.PropertyName);

					OnChanged(Fields.InstallAmount.PropertyName);
					OnChanged(Fields.InstallPercent.PropertyName);

					OnChanged(Fields.TotalAmount.PropertyName);
					OnChanged(Fields.TotalPercent.PropertyName);
				}
			}
		}

		#endregion

		#region EquipmentAmount

		/// <summary>
		/// Getter order: a positive AppliedAmount wins, otherwise the percent scales
		/// EquipmentGrossProfit; for example AppliedPercent 0.1 with a gross profit of 2000 gives
		/// 200. A negative amount is ignored, while a negative percent still applies.
		/// </summary>
		[PersistentAlias("Iif(IsEquipmentFee, Iif(AppliedAmount > 0, AppliedAmount, Iif(AppliedPercent != 0, EquipmentGrossProfit * AppliedPercent, 0)), 0)")]
		public decimal EquipmentAmount
		{
			get
			{
				if (!IsEquipmentFee)
					return 0;

				// Manually applied amount
				if (AppliedAmount > 0)
					return AppliedAmount;

				// Manually applied percentage
				if (AppliedPercent != 0)
					return EquipmentGrossProfit * AppliedPercent;

				return 0;
			}
		}

		#endregion
		#region EquipmentPercent

		/// <summary>
		/// The reverse view: a set percent is returned as is, otherwise a positive amount is
		/// expressed as a share of EquipmentGrossProfit, so 200 against 2000 gives 0.1. The
		/// gross-profit check avoids dividing by zero.
		/// </summary>
		[PersistentAlias("Iif(IsEquipmentFee, Iif(AppliedPercent != 0, AppliedPercent, Iif(AppliedAmount > 0 AND EquipmentGrossProfit > 0, AppliedAmount / EquipmentGrossProfit, 0)), 0)")]
		public decimal EquipmentPercent
		{
			get
			{
				if (!IsEquipmentFee)
					return 0;

				// Manually applied percentage
				if (AppliedPercent != 0)
					return AppliedPercent;

				// Manually applied amount
				if (AppliedAmount > 0 && EquipmentGrossProfit > 0)
					return AppliedAmount / EquipmentGrossProfit;

				return 0;
			}
		}

		#endregion
		#region EquipmentGrossProfit

		public decimal EquipmentGrossProfit
		{
			get
			{
				// Returns 0 without a Sale, without a Category, or when the category lists no
				// parts.
				if (Sale == null)
					return 0;

				if (Category != null && Category.Parts.Count > 0)
				{
					// Sums TotalGrossProfit of the sale materials whose PartCode equals the Code
					// of any category part, with null codes compared as empty strings; with parts
					// A and B, materials A (100), C (50) and B (30) give 130.
					return Sale.Materials.Where(m => Category.Parts.Any(o => (o.Code ?? "") == (m.PartCode ?? ""))).Sum(m => m.TotalGrossProfit);
				}

				return 0;
			}
			set
			{
				SetPropertyValue(Fields.EquipmentGrossProfit, ref _EquipmentGrossProfit, value);
			}
		}
		decimal _EquipmentGrossProfit;

		#endregion

		#region ContractAmount

		/// <summary>
		/// Same precedence as EquipmentAmount, but the percent scales the sale's contract gross
		/// profit.
		/// </summary>
		[PersistentAlias("Iif(IsContractFee, Iif(AppliedAmount > 0, AppliedAmount, Iif(AppliedPercent> 0, ContractGrossProfit * AppliedPercent, 0)), 0)")]
		public decimal ContractAmount
		{
			get
			{
				if (!IsContractFee)
					return 0;

				if (AppliedAmount > 0)
					return AppliedAmount;

				if (AppliedPercent != 0)
					return ContractGrossProfit * AppliedPercent;

				return 0;
			}
		}

		#endregion
		#region ContractPercent

		/// <summary>
		/// Same as EquipmentPercent against ContractGrossProfit; returns 0 when that base is zero
		/// or negative.
		/// </summary>
		[PersistentAlias("Iif(IsContractFee, Iif(AppliedPercent != 0, AppliedPercent, Iif(AppliedAmount> 0 AND ContractGrossProfit > 0, AppliedAmount / ContractGrossProfit, 0)), 0)")]
		public decimal ContractPercent
		{
			get
			{
				if (!IsContractFee)
					return 0;

				if (AppliedPercent != 0)
					return AppliedPercent;

				if (AppliedAmount > 0 && ContractGrossProfit > 0)
					return AppliedAmount / ContractGrossProfit;

				return 0;
			}
		}

		#endregion
		#region ContractGrossProfit

		/// <summary>
		/// Reads the sale total directly; 0 when no sale is attached.
		/// </summary>
		[PersistentAlias("Sale.TotalContractRepGrossProfit")]
		public decimal ContractGrossProfit => Sale?.TotalContractRepGrossProfit ?? 0;

		#endregion

		#region InstallAmount

		/// <summary>
		/// Install portions scale revenue rather than gross profit: AppliedPercent 0.05 on install
		/// revenue of 4000 gives 200.
		/// </summary>
		[PersistentAlias("Iif(IsInstallFee, Iif(AppliedAmount > 0, AppliedAmount, Iif(AppliedPercent> 0, InstallRevenue * AppliedPercent, 0)), 0)")]
		public decimal InstallAmount
		{
			get
			{
				if (!IsInstallFee)
					return 0;

				// Manually applied amount
				if (AppliedAmount > 0)
					return AppliedAmount;

				// Manually applied percentage
				if (AppliedPercent != 0)
					return InstallRevenue * AppliedPercent;

				return 0;
			}
		}

		#endregion
		#region InstallPercent

		/// <summary>
		/// Converts a fixed amount into a share of InstallRevenue, e.g. 200 on 4000 gives 0.05, and
		/// returns 0 when revenue is not positive.
		/// </summary>
		[PersistentAlias("Iif(IsInstallFee, Iif(AppliedPercent != 0, AppliedPercent, Iif(AppliedAmount> 0 AND InstallRevenue > 0, AppliedAmount / InstallRevenue, 0)), 0)")]
		public decimal InstallPercent
		{
			get
			{
				if (!IsInstallFee)
					return 0;

				// Manually applied percentage
				if (AppliedPercent != 0)
					return AppliedPercent;

				// Manually applied amount
				if (AppliedAmount > 0 && InstallRevenue > 0)
					return AppliedAmount / InstallRevenue;

				return 0;
			}
		}

		#endregion
		#region InstallRevenue

		[PersistentAlias("Sale.TotalInstallRevenue")]
		public decimal InstallRevenue => Sale?.TotalInstallRevenue ?? 0;

		#endregion

		#region TotalGrossProfit

		/// <summary>
		/// The sale's gross profit before fees; the base that TotalPercent divides by.
		/// </summary>
		[PersistentAlias("Sale.TotalGrossProfitBeforeFee")]
		public decimal TotalGrossProfit => Sale?.TotalGrossProfitBeforeFee ?? 0;

		#endregion

		#region TotalAmount

		/// <summary>
		/// Each flagged kind contributes separately, so a fee flagged as both equipment and install
		/// with AppliedAmount 100 totals 200.
		/// </summary>
		[PersistentAlias("InstallAmount + EquipmentAmount + ContractAmount")]
		public decimal TotalAmount => InstallAmount + EquipmentAmount + ContractAmount;

		#endregion

		#region TotalPercent

		/// <summary>
		/// In C#, the ratio of the fee total to the sale's pre-fee gross profit, e.g. 300 over 1500
		/// gives 0.2; a zero or negative total or base yields 0.
		/// </summary>
		[PersistentAlias("TotalAmount / TotalGrossProfit")]
		public decimal TotalPercent
		{
			get
			{
				// The alias has no zero guard and divides directly.
				if (TotalAmount > 0 && TotalGrossProfit > 0)
					return TotalAmount / TotalGrossProfit;

				return 0;
			}
		}

		#endregion

		#region Sale

		Sale _sale;
		[Association("Sale-Fees")]
		public Sale Sale
		{
			get { return _sale; }
			set
			{
				// Every derived value reads its base from the sale, so a change of sale is
				// announced for all of them.
				if (SetPropertyValue("Sale", ref _sale, value) && IsReady())
				{
					OnChanged(Fields.EquipmentAmount.PropertyName);
					OnChanged(Fields.EquipmentPercent.PropertyName);

					OnChanged(Fields.ContractAmount.PropertyName);
					OnChanged(Fields.ContractPercent.PropertyName);

					OnChanged(Fields.InstallAmount.PropertyName);
					OnChanged(Fields.InstallPercent.PropertyName);

					OnChanged(Fields.TotalAmount.PropertyName);
					OnChanged(Fields.TotalPercent.PropertyName);
				}
			}
		}
		#endregion

		#region IsEquipmentFee

		bool _isEquipmentFee;

		public bool IsEquipmentFee
		{
			get { return _isEquipmentFee; }
			set
			{
				// The kind flags announce the derived values even when the flag already held the
				// assigned value, since these setters ignore SetPropertyValue's result.
				SetPropertyValue("IsEquipmentFee", ref _isEquipmentFee, value);

				if (IsReady())
				{
					OnChanged(Fields.EquipmentAmount.PropertyName);
					OnChanged(Fields.EquipmentPercent.PropertyName);

					OnChanged(Fields.ContractAmount.PropertyName);
					OnChanged(Fields.ContractPercent.PropertyName);

					OnChanged(Fields.InstallAmount.PropertyName);
					OnChanged(Fields.InstallPercent.PropertyName);

					OnChanged(Fields.TotalAmount.PropertyName);
					OnChanged(Fields.TotalPercent.PropertyName);
				}
			}
		}

		#endregion
		#region IsInstallFee

		bool _isInstallFee;

		public bool IsInstallFee
		{
			get { return _isInstallFee; }
			set
			{
				// Any flag can move a portion between zero and non-zero, which changes TotalAmount
				// and TotalPercent as well.
				SetPropertyValue("IsInstallFee", ref _isInstallFee, value);

				if (IsReady())
				{
					OnChanged(Fields.EquipmentAmount.PropertyName);
					OnChanged(Fields.EquipmentPercent.PropertyName);

					OnChanged(Fields.ContractAmount.PropertyName);
					OnChanged(Fields.ContractPercent.PropertyName);

					OnChanged(Fields.InstallAmount.PropertyName);
					OnChanged(Fields.InstallPercent.PropertyName);

					OnChanged(Fields.TotalAmount.PropertyName);
					OnChanged(Fields.TotalPercent.PropertyName);
				}
			}
		}

		#endregion
		#region IsContractFee

		bool _isContractFee;

		public bool IsContractFee
		{
			get { return _isContractFee; }
			set
			{
				SetPropertyValue("IsContractFee", ref _isContractFee, value);

				if (IsReady())
				{
					OnChanged(Fields.EquipmentAmount.PropertyName);
					OnChanged(Fields.EquipmentPercent.PropertyName);

					OnChanged(Fields.ContractAmount.PropertyName);
					OnChanged(Fields.ContractPercent.PropertyName);

					OnChanged(Fields.InstallAmount.PropertyName);
					OnChanged(Fields.InstallPercent.PropertyName);

					OnChanged(Fields.TotalAmount.PropertyName);
					OnChanged(Fields.TotalPercent.PropertyName);

				}
			}
		}

		#endregion

		public override void OnGetPropertyError(String propertyName, ErrorInfo info)
		{
			// Marks a missing Category as a critical error on that property; other properties
			// report nothing from here.
			if (Fields.Category.Is(propertyName) && Category == null)
			{
				info.ErrorText = "A Fee category must be selected";
				info.ErrorType = ErrorType.Critical;
			}
		}

		#region Fields (SaleFee)

		/// <summary>
		/// Created lazily on first access and shared by every SaleFee; new hides BaseObject's
		/// Fields.
		/// </summary>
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
		/// Builds criteria operands named after this class's properties; the string-taking
		/// constructor is used when SaleFee is reached as a nested path, and Category and Sale hand
		/// out their own FieldsClass so criteria can step into those objects.
		/// </summary>
		public new class FieldsClass : BaseObject.FieldsClass
		{
			public FieldsClass()
			{
			}

			public FieldsClass(string propertyName) : base(propertyName)
			{
			}

			/// <summary>
			/// Each access builds a new OperandProperty; the names must match the property names
			/// exactly because the setters above pass their PropertyName to OnChanged.
			/// </summary>
			public OperandProperty ID => new OperandProperty(GetNestedName("ID"));
			public SaleFeeCategory.FieldsClass Category => new SaleFeeCategory.FieldsClass(GetNestedName("Category"));
			public OperandProperty AppliedAmount => new OperandProperty(GetNestedName("AppliedAmount"));
			public OperandProperty AppliedPercent => new OperandProperty(GetNestedName("AppliedPercent"));

			public OperandProperty EquipmentAmount => new OperandProperty(GetNestedName("EquipmentAmount"));
			public OperandProperty EquipmentPercent => new OperandProperty(GetNestedName("EquipmentPercent"));
			public OperandProperty EquipmentGrossProfit => new OperandProperty(GetNestedName("EquipmentGrossProfit"));

			public OperandProperty ContractAmount => new OperandProperty(GetNestedName("ContractAmount"));
			public OperandProperty ContractPercent => new OperandProperty(GetNestedName("ContractPercent"));
			public OperandProperty ContractGrossProfit => new OperandProperty(GetNestedName("ContractGrossProfit"));

			public OperandProperty InstallAmount => new OperandProperty(GetNestedName("InstallAmount"));
			public OperandProperty InstallPercent => new OperandProperty(GetNestedName("InstallPercent"));
			public OperandProperty InstallRevenue => new OperandProperty(GetNestedName("InstallRevenue"));

			public OperandProperty TotalGrossProfit => new OperandProperty(GetNestedName("TotalGrossProfit"));
			public OperandProperty TotalAmount => new OperandProperty(GetNestedName("TotalAmount"));
			public OperandProperty TotalPercent => new OperandProperty(GetNestedName("TotalPercent"));

			public Sale.FieldsClass Sale => new Sale.FieldsClass(GetNestedName("Sale"));
			public OperandProperty IsEquipmentFee => new OperandProperty(GetNestedName("IsEquipmentFee"));
			public OperandProperty IsInstallFee => new OperandProperty(GetNestedName("IsInstallFee"));
			public OperandProperty IsContractFee => new OperandProperty(GetNestedName("IsContractFee"));
		}

		#endregion
	}
}
