using System;
using DevExpress.Xpo;
using System.ComponentModel;
using DevExpress.XtraEditors.DXErrorProvider;
using Expand.Attributes.Data;
using Expand.Extensions;

namespace Expand.Data.Objects {
    [Persistent("tblPartCategory")]
	[System.ComponentModel.DisplayName("Title")]
	public class PartCategory : BaseObject
	{
		public PartCategory(UnitOfWork Session)
			: base(Session)
		{
		}
		// Fields...
		private Int32 _iD;
		[Key(true)]
		[Persistent("CATID")]
		public Int32 ID
		{
			get { return _iD; }
			set { SetPropertyValue<Int32>("ID", ref _iD, value); }
		}

		// Fields...
		private String _title;
		[Persistent("Name")]
		public String Title
		{
			get { return _title; }
			set { SetPropertyValue<String>("Title", ref _title, value); }
		}

		public override string ToString() {
			return Title;
		}

		/// <summary>
		/// Many-to-many collection. UseAssociationNameAsIntermediateTableName makes XPO keep the
		/// links in a table named tblPartCategoryLinks. GetCollection returns the session-bound
		/// collection for "Parts", so that string must match the property name.
		/// </summary>
		[Association("tblPartCategoryLinks", UseAssociationNameAsIntermediateTableName = true)]
		public XPCollection<Part> Parts {
			get {
				return GetCollection<Part>("Parts");
			}
		}

		/// <summary>
		/// Called per property by the DevExpress error provider. Only a null or empty Title,
		/// checked on the Title property, is flagged, and as Critical; every other case leaves info
		/// untouched.
		/// </summary>
		public override void OnGetPropertyError(string propertyName, ErrorInfo info) {
			if (ExtensionModule.Is(Fields.Title, propertyName) && string.IsNullOrEmpty(Title)) {
				info.ErrorText = "Title must be entered";
				info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
			}
		}

		static FieldsClass _fields;
		/// <summary>
		/// Created on first access and reused afterwards; new hides BaseObject's Fields so callers
		/// get this class's operands.
		/// </summary>
		public new static FieldsClass Fields
		{
			get
			{
				if (_fields == null)
					_fields = new FieldsClass();
				return _fields;
			}
		}

		public class FieldsClass : BaseObject.FieldsClass
		{
			public FieldsClass() : base() { }
			public FieldsClass(string propertyName)
				: base(propertyName)
			{
			}

			public DevExpress.Data.Filtering.OperandProperty ID
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName("ID")); }
			}

			public DevExpress.Data.Filtering.OperandProperty Title
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName("Title")); }
			}

			public DevExpress.Data.Filtering.OperandProperty Parts
			{
				get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName("Parts")); }
			}

		}

	}
}
