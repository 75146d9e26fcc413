using System;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;
using Expand.Helpers;
using Expand.Data.Helper;

namespace Expand.Data.Objects {
	[DevExpress.Xpo.Persistent(@"tblVendorServiceQualificationCategory")]
	[SortField("SortOrder")]
	public class VendorServiceQualificationCategory : BaseObject { // Inherit from a different class to provide a custom primary key, concurrency and deletion behavior, etc. (https://documentation.devexpress.com/eXpressAppFramework/114145/Concepts/Main-Concepts/Business-Model-Design-with-XAF/Ways-to-Create-a-Persistent-Class)
		private Int32 fID;
		private Int32 fSortOrder;
		private String fTitle;

		public VendorServiceQualificationCategory(UnitOfWork session)
			: base(session) {
		}

		[Key(true)]
		public Int32 ID {
			get { return fID; }
			set { SetPropertyValue<Int32>("ID", ref fID, value); }
		}
		/// <summary>
		/// Plain integer with no range check, and nothing here makes it unique, so ties and gaps
		/// are allowed.
		/// </summary>
		public Int32 SortOrder {
			get { return fSortOrder; }
			set { SetPropertyValue<Int32>("SortOrder", ref fSortOrder, value); }
		}
		[Size(50)]
		public String Title {
			get { return fTitle; }
			set { SetPropertyValue<String>("Title", ref fTitle, value); }
		}




		/// <summary>
		/// Created on the first read of Fields and then reused by every caller.
		/// </summary>
		private static FieldsClass fFields;
		public static new FieldsClass Fields => fFields ?? (fFields = new FieldsClass());
		public new class FieldsClass : BaseObject.FieldsClass {
			public const string IDFieldName = "ID";
			public const string SortOrderFieldName = "SortOrder";
			public const string TitleFieldName = "Title";
			public FieldsClass() { }
			public FieldsClass(string propertyName) : base(propertyName) { }
			public OperandProperty ID => new OperandProperty(GetNestedName(IDFieldName));
			public OperandProperty SortOrder => new OperandProperty(GetNestedName(SortOrderFieldName));
			public OperandProperty Title => new OperandProperty(GetNestedName(TitleFieldName));
		}

	}
}
