using DevExpress.Xpo;
using System.ComponentModel;
using DevExpress.Xpo.DB;
using Expand.Data;
using Expand.Attributes.Data;


namespace Expand.Data.Objects {
	[Persistent("tblAttachmentCategory")]
    [ActiveFlagField(nameof(Inactive))]

    
    [DefaultField(nameof(IsDefault))]
    public class AttachmentCategory : BaseObject {
        public AttachmentCategory(UnitOfWork session) : base(session) { }
        private int fID;
        [Key(true)]
        public int ID
        {
            get => fID;
            set => SetPropertyValue(nameof(ID), ref fID, value);
        }
        [Association("AttachmentCategoryAttachments")]
        public XPCollection<Attachment> Attachments
        {
            get => GetCollection<Attachment>(nameof(Attachments));
        }
        /// <summary>
        /// Inactive is the name given to ActiveFlagField here, whereas Attachment gives IsArchived
        /// to the same attribute.
        /// </summary>
        private bool fInactive;
        public bool Inactive {
            get => fInactive;
            set => SetPropertyValue(nameof(Inactive), ref fInactive, value);
        }
        private string fTitle;
        [Size(50)]
        [LookupColumn("Category", DevExpress.Data.ColumnSortOrder.Ascending)]
        [LookupDisplay]
        public string Title
        {
            get => fTitle;
            set => SetPropertyValue(nameof(Title), ref fTitle, value);
        }
        private bool fIsDefault;
        public bool IsDefault {
            get => fIsDefault;
            set => SetPropertyValue(nameof(IsDefault), ref fIsDefault, value);
        }

        #region Fields
        private static FieldsClass fFields;
        /// <summary>
        /// Created on first use and then shared.
        /// </summary>
        public static FieldsClass Fields => fFields ?? (fFields = new FieldsClass());
        public class FieldsClass : BaseObject.FieldsClass {

            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }

            public const string IDFieldName = nameof(ID);
            public DevExpress.Data.Filtering.OperandProperty ID {
                get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IDFieldName)); }
            }
            public const string AttachmentsFieldName = nameof(Attachments);
            /// <summary>
            /// An operand naming the collection, for criteria over its members such as counts or
            /// existence checks.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty Attachments {
                get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(AttachmentsFieldName)); }
            }
            public const string InactiveFieldName = nameof(Inactive);
            public DevExpress.Data.Filtering.OperandProperty Inactive {
                get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(InactiveFieldName)); }
            }
            public const string TitleFieldName = nameof(Title);
            public DevExpress.Data.Filtering.OperandProperty Title {
                get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(TitleFieldName)); }
            }
            public const string IsDefaultFieldName = nameof(IsDefault);
            public DevExpress.Data.Filtering.OperandProperty IsDefault {
                get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IsDefaultFieldName)); }
            }
        }
        #endregion Fields
    }
}
