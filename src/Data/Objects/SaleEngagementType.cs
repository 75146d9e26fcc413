/*
 * Defines a persisted lookup of sale engagement types, stored in tblSaleEngagementType, that can
 * be linked to sale categories and to user-role visibility entries. The class attributes name
 * Title, IsDefault and Inactive by string, so renaming those properties means updating the
 * attribute arguments too. Title doubles as the display text through the lookup attributes and
 * ToString.
 */
using System;
using System.ComponentModel;

using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
	[Persistent("tblSaleEngagementType")]
	[SortField("Title")]
	[DefaultField("IsDefault")]
	[ActiveFlagField("Inactive")]
	public partial class SaleEngagementType : BaseObject
	{
		#region Base Template

		public SaleEngagementType(UnitOfWork Session) : base(Session) { }

		#endregion

		#region ID (IDENTITY, PRIMARY KEY)

		int fID;
		[Key(true)]
		public Int32 ID
		{
			get { return fID; }
			set { SetPropertyValue("ID", ref fID, value); }
		}

		#endregion

		#region SaleCategories (OTHER)

		/// <summary>
		/// Many-to-many with SaleCategory; UseAssociationNameAsIntermediateTableName makes XPO
		/// store the pairs in a join table named tblSaleCategoryEngagementTypes.
		/// </summary>
		[Association("tblSaleCategoryEngagementTypes", UseAssociationNameAsIntermediateTableName = true)]
		public XPCollection<SaleCategory> SaleCategories => GetCollection<SaleCategory>("SaleCategories");

		#endregion

		#region Inactive

		bool fInactive;
		public Boolean Inactive
		{
			get { return fInactive; }
			set { SetPropertyValue("Inactive", ref fInactive, value); }
		}

		#endregion

		#region Title

		string fTitle;
		[Size(255)]
		[LookupDisplay]
		[LookupColumn("Type", ColumnSortOrder.Ascending, null, 150, 0)]
		public String Title
		{
			get { return fTitle; }
			set { SetPropertyValue("Title", ref fTitle, value); }
		}

		#endregion

		#region Description (TEXT)

		string fDescription;
		/// <summary>
		/// Unlimited size maps Description to a text column with no length cap, unlike Title's 255
		/// characters.
		/// </summary>
		[Size(SizeAttribute.Unlimited)]
		[LookupColumn("Description", ColumnSortOrder.None, null, 300, 1)]
		public String Description
		{
			get { return fDescription; }
			set { SetPropertyValue("Description", ref fDescription, value); }
		}

		#endregion

		#region UserRoleVisibility (OTHER)

		[Association]
		public XPCollection<UserRoleObjectAccess> UserRoleVisibility => GetCollection<UserRoleObjectAccess>("UserRoleVisibility");

		#endregion

		#region IsDefault

		bool fIsDefault;
		public Boolean IsDefault
		{
			get { return fIsDefault; }
			set { SetPropertyValue("IsDefault", ref fIsDefault, value); }
		}

		#endregion

		#region IsEltera

		bool fIsEltera;
		public Boolean IsEltera
		{
			get { return fIsEltera; }
			set { SetPropertyValue("IsEltera", ref fIsEltera, value); }
		}

		#endregion

		#region IsP2P

		bool fIsP2P;
		public Boolean IsP2P
		{
			get { return fIsP2P; }
			set { SetPropertyValue("IsP2P", ref fIsP2P, value); }
		}

		#endregion

		/// <summary>
		/// Returns null when Title is unset, so display code relying on ToString gets no fallback
		/// text.
		/// </summary>
		public override string ToString()
		{
			return Title;
		}

		#region Fields

		/// <summary>
		/// Created on first access and then shared by every instance; new hides the base class's
		/// Fields.
		/// </summary>
		static FieldsClass fFields;

		public static new FieldsClass Fields
		{
			get
			{
				if (fFields == null)
					fFields = new FieldsClass();

				return fFields;
			}
		}

		#endregion
	}
}
