using DevExpress.Xpo;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    [Persistent("tblAttachment")]
    [ActiveFlagField(nameof(IsArchived))]
    public class Attachment : BaseObject
    {
        public Attachment(UnitOfWork Session) : base(Session) { }
        /// <summary>
        /// XPO calls this for newly created objects, not for loaded ones. It only runs the base
        /// version, so no defaults are set here.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        /// <summary>
        /// The empty body replaces the base implementation, so this type supplies no error info for
        /// any property.
        /// </summary>
        public override void OnGetPropertyError(string propertyName, DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info) { }

        private int fID;
        [Key(true)]
        public int ID
        {
            get => fID;
            set => SetPropertyValue(nameof(ID), ref fID, value);
        }
        private bool isInternal;
        public bool IsInternal
        {
            get => isInternal;
            set => SetPropertyValue(nameof(IsInternal), ref isInternal, value);
        }
        private bool fIsArchived;
        public bool IsArchived
        {
            get => fIsArchived;
            set => SetPropertyValue(nameof(IsArchived), ref fIsArchived, value);
        }
        private Sale fSale;
        /// <summary>
        /// Each owner reference is one side of a named XPO association, and the owning type must
        /// declare a collection with the same name. Renaming the string breaks that pairing.
        /// </summary>
        [Association("Sale-Attachments")]
        public Sale Sale
        {
            get => fSale;
            set => SetPropertyValue(nameof(Sale), ref fSale, value);
        }
        private Job fJob;
        [Association("Job-Attachments")]
        public Job Job
        {
            get => fJob;
            set => SetPropertyValue(nameof(Job), ref fJob, value);
        }
        private Dealer fDealer;
        [Association("Dealer-Attachments")]
        public Dealer Dealer
        {
            get => fDealer;
            set => SetPropertyValue(nameof(Dealer), ref fDealer, value);
        }
        private Entity fEntity;
        [Association("Entity-Attachments")]
        public Entity Entity
        {
            get => fEntity;
            set => SetPropertyValue(nameof(Entity), ref fEntity, value);
        }
        private Supplier fSupplier;
        [Association("Supplier-Attachments")]
        public Supplier Supplier
        {
            get => fSupplier;
            set => SetPropertyValue(nameof(Supplier), ref fSupplier, value);
        }
        private Project fProject;
        [Association("Project-Attachments")]
        public Project Project
        {
            get => fProject;
            set => SetPropertyValue(nameof(Project), ref fProject, value);
        }
        private Note note;
        [Association("Note-Attachments")]
        public Note Note
        {
            get => note;
            set => SetPropertyValue(nameof(Note), ref note, value);
        }
        private Announcement fAnnouncement;
        [Association("Announcement-Attachments")]
        public Announcement Announcement
        {
            get => fAnnouncement;
            set => SetPropertyValue(nameof(Announcement), ref fAnnouncement, value);
        }
        private int fAttachmentType;
        /// <summary>
        /// A stored integer, separate from LinkType: nothing in this type sets it from the links.
        /// The property shares its name with the Expand.Data.AttachmentType enum, so the code below
        /// spells the enum out in full.
        /// </summary>
        public int AttachmentType
        {
            get => fAttachmentType;
            set => SetPropertyValue(nameof(AttachmentType), ref fAttachmentType, value);
        }
        private AttachmentCategory fCategory;
        [Association("AttachmentCategoryAttachments")]
        public AttachmentCategory Category
        {
            get => fCategory;
            set => SetPropertyValue(nameof(Category), ref fCategory, value);
        }
        private string fDescription;
        /// <summary>
        /// Unlimited size maps to a text column of unbounded length rather than a sized string.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string Description
        {
            get => fDescription;
            set => SetPropertyValue(nameof(Description), ref fDescription, value);
        }
        private string fFileExtension;
        [Size(50)]
        public string FileExtension
        {
            get => fFileExtension;
            set => SetPropertyValue(nameof(FileExtension), ref fFileExtension, value);
        }
        private string fFileLocation;
        /// <summary>
        /// The path methods use only the file-name part of this value, and any directory it
        /// contains is dropped.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string FileLocation
        {
            get => fFileLocation;
            set => SetPropertyValue(nameof(FileLocation), ref fFileLocation, value);
        }
        private long fFileSize;
        public long FileSize
        {
            get => fFileSize;
            set => SetPropertyValue(nameof(FileSize), ref fFileSize, value);
        }

        public string GetStoredRelativePath()
        {
            // For a Sale link with ID 12 and FileLocation C:\in\abc.tmp, the result joins
            // attachments, the Sale enum number, 12 and abc.tmp with the platform separator. With
            // no link at all, the type is NotSupported and the id is -1.
            return System.IO.Path.Combine("attachments", ((int) this.LinkType).ToString(), this.LinkID.ToString(),
                System.IO.Path.GetFileName(this.FileLocation));
        }

        public string GetDownloadRelativePath()
        {
            // Uses the same folder as the stored path. The file name keeps only FileLocation's
            // base name and appends FileExtension as given, so abc.tmp with .pdf becomes abc.pdf.
            // FileExtension needs its leading dot, since pdf alone would yield abcpdf.
            return System.IO.Path.Combine("attachments", ((int)this.LinkType).ToString(), this.LinkID.ToString(),
                System.IO.Path.GetFileNameWithoutExtension(this.FileLocation) + this.FileExtension);
        }

        public void SetLink(AttachmentType linkType, int linkId)
        {
            // Only the reference that matches linkType is assigned, and the others keep their
            // values. If a link earlier in LinkType's order is already set, it still wins. Client
            // writes the Entity reference, and any value without a case, Project included, leaves
            // every link unchanged. The lookup runs in this object's own session, so the
            // referenced object joins the same unit of work.
            switch (linkType)
            {
                case Expand.Data.AttachmentType.Job:
                    this.Job = Session.GetObjectByKey<Job>(linkId);
                    break;
                case Expand.Data.AttachmentType.Client:
                    this.Entity = Session.GetObjectByKey<Entity>(linkId);
                    break;
                case Expand.Data.AttachmentType.Sale:
                    this.Sale = Session.GetObjectByKey<Sale>(linkId);
                    break;
                case Expand.Data.AttachmentType.Dealer:
                    this.Dealer = Session.GetObjectByKey<Dealer>(linkId);
                    break;
                case Expand.Data.AttachmentType.Supplier:
                    this.Supplier = Session.GetObjectByKey<Supplier>(linkId);
                    break;
                case Expand.Data.AttachmentType.Announcement:
                    this.Announcement = Session.GetObjectByKey<Announcement>(linkId);
                    break;
                case Expand.Data.AttachmentType.Note:
                    this.Note = Session.GetObjectByKey<Note>(linkId);
                    break;
            }
        }

        /// <summary>
        /// Takes the first non-null ID in LinkType's order: Sale, Note, Announcement, Entity,
        /// Project, Supplier, Dealer, Job, or -1 when nothing is linked.
        /// </summary>
        [PersistentAlias("IsNull(Sale.ID, IsNull(Note.ID, IsNull(Announcement.ID, IsNull(Entity.ID, IsNull(Project.ID, IsNull(Supplier.ID, IsNull(Dealer.ID, IsNull(Job.ID, -1))))))))")]
        public int LinkID => (int)this.EvaluateAlias(nameof(this.LinkID));

        /// <summary>
        /// The alias expression is what database-side filters on LinkType use. It takes the links
        /// in the same order as the getter below.
        /// </summary>
        [PersistentAlias("Iif(not IsNull(Sale),4, iif(not IsNull(Note), 30, iif(not isnull(Announcement), 17, iif(not isnull(Entity), 3, iif(not isnull(Project), 14, iif(not isnull(supplier), 10, iif(not isnull(Dealer), 7, iif(not isnull(Job), 2, 0))))))))")]
        public AttachmentType LinkType
        {
            get
            {
                // Sale is tested first and Job last, so with both a Note and a Job linked the
                // result is Note and LinkID gives Note.ID. This order, the Iif chain and LinkID's
                // IsNull chain must stay in step. If they differ, in-memory results and database
                // filters pick different owners, and the paths point at another folder.
                if (this.Sale != null)
                    return Expand.Data.AttachmentType.Sale;
                if (this.Note != null)
                    return Expand.Data.AttachmentType.Note;
                if (this.Announcement != null)
                    return Expand.Data.AttachmentType.Announcement;
                if (this.Entity != null)
                    return Expand.Data.AttachmentType.Client;
                if (this.Project != null)
                    return Expand.Data.AttachmentType.Project;
                if (this.Supplier != null)
                    return Expand.Data.AttachmentType.Supplier;
                if (this.Dealer != null)
                    return Expand.Data.AttachmentType.Dealer;
                if (this.Job != null)
                    return Expand.Data.AttachmentType.Job;
                // Reached when every reference is null. LinkID is then -1, and the alias
                // expression returns 0 for the same case.
                return Expand.Data.AttachmentType.NotSupported;
            }
        }

        private string fName;
        [Size(255)]
        public string Name
        {
            get => fName;
            set => SetPropertyValue(nameof(Name), ref fName, value);
        }

        #region Fields
        private static FieldsClass _fields;
        /// <summary>
        /// One lazily created instance shared by all callers.
        /// </summary>
        public static FieldsClass Fields => _fields ?? (_fields = new FieldsClass());
        public override string ToString()
        {
            // Returns Name as stored, null included.
            return Name;
        }


        /// <summary>
        /// Plain properties yield OperandProperty values. Reference properties return the target
        /// type's FieldsClass built from GetNestedName, so a chain such as Fields.Sale followed by
        /// a Sale member names a path through the reference.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }

            public const string IDFieldName = "ID";
            public DevExpress.Data.Filtering.OperandProperty ID =>
                new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IDFieldName));
            public const string IsArchivedFieldName = nameof(IsArchived);
            public DevExpress.Data.Filtering.OperandProperty IsArchived =>
                new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IsArchivedFieldName));
            public const string SaleFieldName = nameof(Sale);
            public Expand.Data.Objects.Sale.FieldsClass Sale =>
                new Expand.Data.Objects.Sale.FieldsClass(GetNestedName(SaleFieldName));
            public const string DealerFieldName = nameof(Dealer);
            public Expand.Data.Objects.Dealer.FieldsClass Dealer =>
                new Expand.Data.Objects.Dealer.FieldsClass(GetNestedName(DealerFieldName));
            public const string EntityFieldName = nameof(Entity);
            public Expand.Data.Objects.Entity.FieldsClass Entity =>
                new Expand.Data.Objects.Entity.FieldsClass(GetNestedName(EntityFieldName));
            public const string SupplierFieldName = nameof(Supplier);
            public Expand.Data.Objects.Supplier.FieldsClass Supplier =>
                new Expand.Data.Objects.Supplier.FieldsClass(GetNestedName(SupplierFieldName));
            public const string ProjectFieldName = nameof(Project);
            public Expand.Data.Objects.Project.FieldsClass Project =>
                new Expand.Data.Objects.Project.FieldsClass(GetNestedName(ProjectFieldName));
            public const string AnnouncementFieldName = nameof(Announcement);
            public Expand.Data.Objects.Announcement.FieldsClass Announcement =>
                new Expand.Data.Objects.Announcement.FieldsClass(GetNestedName(AnnouncementFieldName));
            public const string AttachmentTypeFieldName = nameof(AttachmentType);
            public DevExpress.Data.Filtering.OperandProperty AttachmentType =>
                new DevExpress.Data.Filtering.OperandProperty(GetNestedName(AttachmentTypeFieldName));
            public const string CategoryFieldName = nameof(Category);
            public Expand.Data.Objects.AttachmentCategory.FieldsClass Category =>
                new Expand.Data.Objects.AttachmentCategory.FieldsClass(GetNestedName(CategoryFieldName));
            public const string DescriptionFieldName = nameof(Description);
            public DevExpress.Data.Filtering.OperandProperty Description =>
                new DevExpress.Data.Filtering.OperandProperty(GetNestedName(DescriptionFieldName));
            public const string FileExtensionFieldName = nameof(FileExtension);
            public DevExpress.Data.Filtering.OperandProperty FileExtension =>
                new DevExpress.Data.Filtering.OperandProperty(GetNestedName(FileExtensionFieldName));
            public const string FileLocationFieldName = nameof(FileLocation);
            public DevExpress.Data.Filtering.OperandProperty FileLocation =>
                new DevExpress.Data.Filtering.OperandProperty(GetNestedName(FileLocationFieldName));
            public const string FileSizeFieldName = nameof(FileSize);
            public DevExpress.Data.Filtering.OperandProperty FileSize =>
                new DevExpress.Data.Filtering.OperandProperty(GetNestedName(FileSizeFieldName));
            public const string IsLockedFieldName = "IsLocked";
            public DevExpress.Data.Filtering.OperandProperty IsLocked =>
                new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IsLockedFieldName));
            /// <summary>
            /// LinkID and LinkType refer to alias properties, so criteria on them are evaluated
            /// from the alias expressions rather than from stored columns.
            /// </summary>
            public const string LinkIDFieldName = nameof(LinkID);
            public DevExpress.Data.Filtering.OperandProperty LinkID =>
                new DevExpress.Data.Filtering.OperandProperty(GetNestedName(LinkIDFieldName));
            public const string LinkTypeFieldName = nameof(LinkType);
            public DevExpress.Data.Filtering.OperandProperty LinkType =>
                new DevExpress.Data.Filtering.OperandProperty(GetNestedName(LinkTypeFieldName));
            public const string NameFieldName = nameof(Name);
            public DevExpress.Data.Filtering.OperandProperty Name =>
                new DevExpress.Data.Filtering.OperandProperty(GetNestedName(NameFieldName));
        }

        #endregion Fields
    }
}
