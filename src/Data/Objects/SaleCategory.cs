/*
 * Persists a sale category row in tblSaleCategory through XPO. Each row holds a title and
 * description, a set of boolean flags, and references to a billing client, a dealer band category
 * and the job category, status and vendor used for its sales. It also holds collections of
 * engagement types, workflows and role visibility entries. Every setter goes through
 * SetPropertyValue so XPO tracks the change. The nested FieldsClass, reached through the static
 * Fields property, turns property names into criteria operands that can be chained across the
 * referenced types when building queries.
 */
using System;
using DevExpress.Xpo;
using Expand.Attributes.Data;
using System.ComponentModel;

namespace Expand.Data.Objects
{
	[Persistent("tblSaleCategory")]
	[ActiveFlagField("Inactive")]
	[SortField("Title")]
	[DefaultProperty(nameof(Title))]
	public class SaleCategory : BaseObject
	{
		/// <summary>
		/// Backing fields for the persisted properties below; each is written only through
		/// SetPropertyValue in its setter, so change tracking sees every write made through the
		/// properties.
		/// </summary>
		private Entity fBillingClient;
		private DealerBandCategory fDealerBandCategory;
		private string fDescription;
		private int fID;
		private bool fInactive;
		private bool fIsCommissionSale;
		private bool fIsTBS;
		private JobCategory fSaleJobCategory;
		private JobStatus fSaleJobStatus;
		private Vendor fSaleJobVendor;
		private string fTitle;

		public SaleCategory(UnitOfWork Session) : base(Session) { }
		/// <summary>
		/// XPO calls AfterConstruction for newly created objects, not for objects loaded from the
		/// database; only the base initialization runs here.
		/// </summary>
		public override void AfterConstruction()
		{
			base.AfterConstruction();

		}
		public override string ToString()
		{
			// Returns null when Title has not been set, so callers that display the object must
			// handle an empty label.
			return Title;
		}
		[Key(true)]
		public int ID
		{
			get { return fID; }
			// nameof(Fields.ID) yields just "ID", the same string as this property's name, so the
			// change notification matches the property it guards; the other setters follow the
			// same pattern.
			set { SetPropertyValue(nameof(Fields.ID), ref fID, value); }
		}

		/// <summary>
		/// The property is persisted in a column called Name, limited to 50 characters, and the
		/// lookup column attribute refers to that column name rather than to Title.
		/// </summary>
		[LookupColumn("Name", DevExpress.Data.ColumnSortOrder.Ascending, Order = 0)]
		[LookupDisplay]
		[Persistent("Name"), Size(50)]
		public string Title
		{
			get { return fTitle; }
			set { SetPropertyValue(nameof(Fields.Title), ref fTitle, value); }
		}

		[LookupColumn(nameof(Description), Order = 1)]
		[Size(255)]
		public string Description
		{
			get { return fDescription; }
			set { SetPropertyValue(nameof(Fields.Description), ref fDescription, value); }
		}



		/// <summary>
		/// The values are powers of two so they combine: 1 | 2 gives 3 for a category marked with
		/// both, and 0 means neither is set.
		/// </summary>
		[Flags]
		public enum CategoryStatusEnum
		{
			QuoteActiveDryLostAccepted = 1,
			SignedPaperworkApproval = 2
		}
		CategoryStatusEnum fCategoryStatus;
		public CategoryStatusEnum CategoryStatus
		{
			get { return fCategoryStatus; }
			// This setter passes the property name itself rather than a Fields member; the
			// resulting string is the same either way.
			set { SetPropertyValue(nameof(CategoryStatus), ref fCategoryStatus, value); }
		}

		[DevExpress.Xpo.DisplayName("Billing Client")]
		public Entity BillingClient
		{
			get { return fBillingClient; }
			set
			{
				SetPropertyValue<Entity>(nameof(Fields.BillingClient), ref fBillingClient, value);
			}
		}
		/// <summary>
		/// UseAssociationNameAsIntermediateTableName makes XPO name the link table after the
		/// association, tblSaleCategoryEngagementTypes, instead of generating a table name.
		/// </summary>
		[Association("tblSaleCategoryEngagementTypes", UseAssociationNameAsIntermediateTableName = true)]
		public XPCollection<SaleEngagementType> SaleEngagementTypes
		{
			// GetCollection returns the XPO-managed collection for this association, bound to the
			// object's session.
			get { return GetCollection<SaleEngagementType>(nameof(SaleEngagementTypes)); }
		}
		public DealerBandCategory DealerBandCategory
		{
			get { return fDealerBandCategory; }
			set => SetPropertyValue<DealerBandCategory>(nameof(DealerBandCategory), ref fDealerBandCategory, value);
		}
		public JobCategory SaleJobCategory
		{
			get => fSaleJobCategory;
			set => SetPropertyValue<JobCategory>(nameof(Fields.SaleJobCategory), ref fSaleJobCategory, value);
		}

		public JobStatus SaleJobStatus
		{
			get => fSaleJobStatus;
			set => SetPropertyValue<JobStatus>(nameof(Fields.SaleJobStatus), ref fSaleJobStatus, value);
		}

		public Vendor SaleJobVendor
		{
			get => fSaleJobVendor; set => SetPropertyValue<Vendor>(nameof(Fields.SaleJobVendor), ref fSaleJobVendor, value);
		}
		/// <summary>
		/// The name Inactive is also given as a string in the ActiveFlagField attribute on the
		/// class, so renaming one without the other breaks the link between them.
		/// </summary>
		public bool Inactive
		{
			get { return fInactive; }
			set { SetPropertyValue(nameof(Fields.Inactive), ref fInactive, value); }
		}
		[DevExpress.Xpo.DisplayName("Is Commission Sale")]
		public bool IsCommissionSale
		{
			get { return fIsCommissionSale; }
			set { SetPropertyValue(nameof(Fields.IsCommissionSale), ref fIsCommissionSale, value); }
		}

		public bool IsTBS
		{
			get { return fIsTBS; }
			set { SetPropertyValue(nameof(Fields.IsTBS), ref fIsTBS, value); }
		}
		#region Workflow
		/// <summary>
		/// The association name must match the one on SaleCategoryWorkflow.Category; that shared
		/// name is how XPO pairs this collection with that reference as one one-to-many relation.
		/// </summary>
		[Association("SaleCategory-Workflows")]
		public XPCollection<SaleCategoryWorkflow> Workflows => GetCollection<SaleCategoryWorkflow>(nameof(Workflows));

		#endregion


		#region Products
		/// <summary>
		/// Each product flag below is an independent boolean that starts as false on a new object.
		/// </summary>
		private bool _hasContract;
		public bool HasContract
		{
			get { return _hasContract; }
			set => SetPropertyValue(nameof(HasContract), ref _hasContract, value);
		}
		private bool _hasInstall;
		public bool HasInstall
		{
			get { return _hasInstall; }
			set => SetPropertyValue(nameof(HasInstall), ref _hasInstall, value);
		}
		private bool _hasInterestAsset;
		public bool HasInterestAsset
		{
			get { return _hasInterestAsset; }
			set => SetPropertyValue(nameof(HasInterestAsset), ref _hasInterestAsset, value);
		}
		private bool _hasMaterials;
		public bool HasMaterials
		{
			get { return _hasMaterials; }
			set => SetPropertyValue(nameof(HasMaterials), ref _hasMaterials, value);
		}
		private bool _hasMobile;
		public bool HasMobile
		{
			get { return _hasMobile; }
			set => SetPropertyValue(nameof(HasMobile), ref _hasMobile, value);
		}

		private bool _hasServiceContract;
		public bool HasServiceContract
		{
			get { return _hasServiceContract; }
			set => SetPropertyValue(nameof(HasServiceContract), ref _hasServiceContract, value);
		}
		#endregion

		[Association]
		public XPCollection<UserRoleObjectAccess> UserRoleVisibility
		{
			get { return GetCollection<UserRoleObjectAccess>(nameof(UserRoleVisibility)); }
		}

		#region Fields

		/// <summary>
		/// Maps each property to a criteria operand. Plain properties and collections return an
		/// OperandProperty, while references return the target type's own FieldsClass built from a
		/// nested name, so a path such as Fields.BillingClient followed by a member of Entity
		/// chains into one criteria path.
		/// </summary>
		public class FieldsClass : BaseObject.FieldsClass
		{
			/// <summary>
			/// These string constants must equal the property names above, because the operands
			/// below are built from the constants rather than from nameof.
			/// </summary>
			public const string BillingClientFieldName = "BillingClient";
			public const string DealerBandCategoryFieldName = "DealerBandCategory";
			public const string DescriptionFieldName = "Description";
			public const string HasContractFieldName = "HasContract";
			public const string HasInstallFieldName = "HasInstall";
			public const string HasInterestAssetFieldName = "HasInterestAsset";
			public const string HasMaterialsFieldName = "HasMaterials";
			public const string HasMobileFieldName = "HasMobile";
			public const string HasServiceContractFieldName = "HasServiceContract";
			public const string IDFieldName = "ID";
			public const string InactiveFieldName = "Inactive";
			public const string IsCommissionSaleFieldName = "IsCommissionSale";
			public const string IsTBSFieldName = "IsTBS";
			public const string SaleEngagementTypesFieldName = "SaleEngagementTypes";
			public const string SaleJobCategoryFieldName = "SaleJobCategory";
			public const string SaleJobStatusFieldName = "SaleJobStatus";
			public const string SaleJobVendorFieldName = "SaleJobVendor";
			public const string TitleFieldName = "Title";
			public const string UserRoleVisibilityFieldName = "UserRoleVisibility";

			/// <summary>
			/// The parameterless constructor gives the root instance used by Fields; the string
			/// overload carries the property name passed in from another type's FieldsClass when
			/// this one is reached as a nested path.
			/// </summary>
			public FieldsClass()
			{
			}
			public FieldsClass(string propertyName) : base(propertyName)
			{
			}

			/// <summary>
			/// A new nested FieldsClass is created on every access, so the result is not cached or
			/// shared between calls.
			/// </summary>
			public Entity.FieldsClass BillingClient
			{
				get { return new Entity.FieldsClass(GetNestedName(BillingClientFieldName)); }
			}

			public DealerBandCategory.FieldsClass DealerBandCategory
			{
				get { return new DealerBandCategory.FieldsClass(GetNestedName(DealerBandCategoryFieldName)); }
			}

			public DevExpress.Data.Filtering.OperandProperty Description
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(DescriptionFieldName)); }
			}

			public DevExpress.Data.Filtering.OperandProperty HasContract
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(HasContractFieldName)); }
			}

			public DevExpress.Data.Filtering.OperandProperty HasInstall
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(HasInstallFieldName)); }
			}

			public DevExpress.Data.Filtering.OperandProperty HasInterestAsset
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(HasInterestAssetFieldName)); }
			}

			public DevExpress.Data.Filtering.OperandProperty HasMaterials
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(HasMaterialsFieldName)); }
			}

			public DevExpress.Data.Filtering.OperandProperty HasMobile
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(HasMobileFieldName)); }
			}

			public DevExpress.Data.Filtering.OperandProperty HasServiceContract
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(HasServiceContractFieldName)); }
			}

			public DevExpress.Data.Filtering.OperandProperty ID
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IDFieldName)); }
			}

			public DevExpress.Data.Filtering.OperandProperty Inactive
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(InactiveFieldName)); }
			}

			public DevExpress.Data.Filtering.OperandProperty IsCommissionSale
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IsCommissionSaleFieldName)); }
			}

			public DevExpress.Data.Filtering.OperandProperty IsTBS
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IsTBSFieldName)); }
			}

			/// <summary>
			/// Collections are exposed as a plain OperandProperty, not a nested FieldsClass, so
			/// members of the engagement types cannot be chained from here.
			/// </summary>
			public DevExpress.Data.Filtering.OperandProperty SaleEngagementTypes
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(SaleEngagementTypesFieldName)); }
			}

			public JobCategory.FieldsClass SaleJobCategory
			{
				get { return new JobCategory.FieldsClass(GetNestedName(SaleJobCategoryFieldName)); }
			}

			public JobStatus.FieldsClass SaleJobStatus
			{
				get { return new JobStatus.FieldsClass(GetNestedName(SaleJobStatusFieldName)); }
			}

			public Vendor.FieldsClass SaleJobVendor
			{
				get { return new Vendor.FieldsClass(GetNestedName(SaleJobVendorFieldName)); }
			}

			public DevExpress.Data.Filtering.OperandProperty Title
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(TitleFieldName)); }
			}

			public DevExpress.Data.Filtering.OperandProperty UserRoleVisibility
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(UserRoleVisibilityFieldName)); }
			}

		}

		/// <summary>
		/// Created on the first read of Fields and then reused for every later call.
		/// </summary>
		private static FieldsClass fFields;
		public static FieldsClass Fields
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
