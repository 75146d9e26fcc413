/*
 * Persists an announcement through XPO in tblAnnouncement and renders its RTF Content as PDF or
 * HTML with a RichEditDocumentServer. Recipients and audience filters are stored in two string
 * columns of semicolon-separated tokens. The Recipients and Filter lists are parsed from those
 * columns on first read, and each list change is written back, so the lists and the columns stay
 * in step. New objects get date, author and category defaults in AfterConstruction, and
 * OnGetPropertyError supplies the validation message for each property. The nested FieldsClass,
 * reached through the static Fields, builds criteria operands and also supplies the property names
 * that several setters pass to SetPropertyValue.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System.ComponentModel;
using Expand;
using Expand.Extensions;
using DevExpress.Xpo.DB;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using Expand.Attributes.Data;

namespace Expand.Data.Objects {
    [PersistentAttribute("tblAnnouncement")]
    [AttachmentSupported(AttachmentType.Announcement)]
    public class Announcement : BaseObject {
        /// <summary>
        /// Writes Content as a PDF into the caller's stream and rewinds it. Before export, any
        /// image whose right edge runs past the page width is shrunk proportionally so it fits
        /// between its paragraph's or table row's left edge and the section's right margin.
        /// </summary>
        public void ExportToPDF(ref System.IO.Stream stream) {
            using (RichEditDocumentServer server = new RichEditDocumentServer()) {
                // Content is read as RTF, so a non-RTF value here changes what the server loads.
                // Reading it also triggers the delayed load of the column.
                server.RtfText = Content;
                server.Document.DocumentProperties.Title = string.Format("BRALEDOR Announcement ({0}) - {1:dd-MMM-yy}", Title, this.AnnouncedOn);
                foreach (var image in server.Document.Images) {
                    // Page width and margins come from the section that holds the image, so
                    // documents whose sections have different page setups are measured per image.
                    var pageSection = server.Document.GetSection(image.Range.Start);
                    float pageWidth = pageSection.Page.Width;
                    float leftMargin = pageSection.Margins.Left;

                    // The image's left position is taken from the layout element that contains it.
                    // A table row is tried only when no paragraph element is found. If neither is
                    // found, the image is left at its original size.
                    var hostLayout = server.DocumentLayout.GetElement(image.Range.Start, DevExpress.XtraRichEdit.API.Layout.LayoutType.Paragraph);
                    if (hostLayout == null) {
                        hostLayout = server.DocumentLayout.GetElement(image.Range.Start, DevExpress.XtraRichEdit.API.Layout.LayoutType.TableRow);
                    }
                    if (hostLayout != null) {
                        // Layout bounds are in twips and are converted to document units so they
                        // can be compared with the page width and margins.
                        float hostLeft = DevExpress.Office.Utils.Units.TwipsToDocuments(hostLayout.Bounds.Left);
                        float imgWidth = image.Size.Width;
                        float imageRight = hostLeft + imgWidth;
                        float maxAllowedWidth = (pageWidth - hostLeft - pageSection.Margins.Right);
                        // For example, with a page width of 2550, a host left of 300, a right
                        // margin of 300 and an image width of 2400, the right edge is 2700, which
                        // exceeds 2550. The ratio is then 1950 / 2400 = 0.8125. Both scales are
                        // multiplied by that same ratio so the aspect ratio is kept.
                        if (imageRight > pageWidth) {
                            float ratio = maxAllowedWidth / imgWidth;
                            image.ScaleX *= ratio;
                            image.ScaleY *= ratio;
                        }
                    }
                }
                // Seek(0) leaves the stream positioned for the caller to read from the start, so
                // the stream passed in must be seekable.
                server.ExportToPdf(stream);
                stream.Flush();
                stream.Seek(0, System.IO.SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Loads the RTF Content into a new document server, sets the same document title as the
        /// PDF export, and returns the server's HTML rendering of it.
        /// </summary>
        public string ExportToHtml() {
            using (RichEditDocumentServer server = new RichEditDocumentServer()) {
                server.RtfText = Content;
                server.Document.DocumentProperties.Title = string.Format("BRALEDOR Announcement ({0}) - {1:dd-MMM-yy}", Title, this.AnnouncedOn);
                return server.HtmlText;
            }
        }
        public override AttachmentType GetAttachmentType() {
            return AttachmentType.Announcement;
        }

        /// <summary>
        /// The named association pairs this collection with the matching reference on Attachment,
        /// and GetCollection loads the attachments for this announcement.
        /// </summary>
        [DevExpress.Xpo.Association("Announcement-Attachments")]
        public XPCollection<Attachment> Attachments {
            get { return GetCollection<Attachment>("Attachments"); }
        }

        public bool SendAsHTML {
            get { return fSendAsHTML; }
            set { SetPropertyValue<bool>("SendAsHTML", ref fSendAsHTML, value); }
        }

        public Announcement(UnitOfWork Session)
            : base(Session) {
        }

        public User AnnouncedBy {
            get { return _announcedBy; }
            set { SetPropertyValue<User>("AnnouncedBy", ref _announcedBy, value); }
        }

        /// <summary>
        /// Values pass through DateTimeZoneConverter between the object and the database, as
        /// LastBroadcastedOn's do.
        /// </summary>
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime AnnouncedOn {
            get { return _announcedOn; }
            set { SetPropertyValue<DateTime>("AnnouncedOn", ref _announcedOn, value); }
        }

        public DateTime? ArchivedOn {
            get { return fArchivedOn; }
            // The property name comes from Fields, so renaming the property also requires keeping
            // FieldsClass in step, or change notification uses the wrong name.
            set { SetPropertyValue<DateTime?>(Fields.ArchivedOn.PropertyName, ref fArchivedOn, value); }
        }

        public AnnouncementCategory Category {
            get { return fCategory; }
            set { SetPropertyValue<AnnouncementCategory>((OperandProperty)Fields.Category, ref fCategory, value); }

        }

        /// <summary>
        /// Unlimited size stores Content as a large text column. Delayed means it is fetched only
        /// when first read, not with the rest of the row.
        /// </summary>
        [Size(SizeAttribute.Unlimited), Delayed(true)]
        public string Content {
            get { return GetDelayedPropertyValue<string>(Fields.Content); }
            set { SetDelayedPropertyValue<string>(Fields.Content, value); }
        }

        [Key(true)]
        public int ID {
            get { return _iD; }
            set { SetPropertyValue<int>("ID", ref _iD, value); }
        }

        /// <summary>
        /// The alias lets IsArchived be used in database criteria. Both forms treat a date of
        /// today or earlier as archived and a null date as not archived.
        /// </summary>
        [PersistentAlias("(DateDiffDay([ArchivedOn], TODAY()) >= 0)")]
        public bool IsArchived => ArchivedOn?.Date <= DateTime.Now.Date;

        public bool IsBcc {
            get { return fIsBcc; }
            set { SetPropertyValue<bool>(Fields.IsBcc, ref fIsBcc, value); }
        }

        public bool IsDraft {
            get { return _isDraft; }
            set { SetPropertyValue<bool>("IsDraft", ref _isDraft, value); }
        }

        public bool IsImportant {
            get { return fIsImportant; }
            set { SetPropertyValue<bool>(Fields.IsImportant, ref fIsImportant, value); }
        }

        public bool IsPinned {
            get { return fIsPinned; }
            set { SetPropertyValue<bool>(Fields.IsPinned, ref fIsPinned, value); }
        }

        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? LastBroadcastedOn {
            get { return _lastBroadcastedOn; }
            set { SetPropertyValue<DateTime?>("LastBroadcastedOn", ref _lastBroadcastedOn, value); }
        }

        /// <summary>
        /// Built once per instance, the first time it is read. After that the list is the working
        /// copy, and each add, remove or reset rewrites RecipientsData from it.
        /// </summary>
        public BindingList<AnnouncementRecipient> Recipients {
            get {
                if (fRecipients == null) {
                    fRecipients = new BindingList<AnnouncementRecipient>();
                    if (!string.IsNullOrEmpty(RecipientsData)) {
                        // Each semicolon-separated token becomes one recipient, so "<A>;<U12|Sales
                        // Desk>" yields an all-users entry and a user entry with ID 12.
                        foreach (string lRecipientString in RecipientsData.Split(';')) {
                            fRecipients.Add(new AnnouncementRecipient(lRecipientString));
                        }
                    }
                    // The handler rejoins every entry's RecipientString with semicolons. Entries
                    // expose no setters, so only list-level changes reach the stored string.
                    fRecipients.ListChanged += new ListChangedEventHandler(delegate {
                        List<string> recipientList = new List<string>();
                        foreach(AnnouncementRecipient recipient in fRecipients) {
                            recipientList.Add(recipient.RecipientString);
                        }
                        RecipientsData = string.Join(";", recipientList.ToArray());
                    });
                }

                return fRecipients;
            }
        }

        public string Title {
            get { return _title; }
            set { SetPropertyValue<string>("Title", ref _title, value); }
        }

        /// <summary>
        /// Private persisted form of Recipients, stored in the Recipients column. Use the
        /// Recipients list rather than this string, so the cached list and the column do not
        /// diverge.
        /// </summary>
        [PersistentAttribute("Recipients"), Size(SizeAttribute.Unlimited)]
        string RecipientsData {
            get { return fRecipientsData; }
            set { SetPropertyValue<string>(Fields.RecipientsData, ref fRecipientsData, value); }
        }

        /// <summary>
        /// Lazily parsed from FilterData the first time it is read. An empty or null FilterData
        /// gives an empty list.
        /// </summary>
        public BindingList<AnnouncementFilter> Filter {
            get {
                if (fFilter == null) {
                    if (string.IsNullOrEmpty(fFilterData)) {
                        fFilter = new BindingList<AnnouncementFilter>();
                    }
                    else {
                        fFilter = AnnouncementFilter.GetBindingList(fFilterData);
                    }
                    // Only adding, removing or replacing entries raises ListChanged. Changing a
                    // property of an existing AnnouncementFilter in place does not, so replace the
                    // entry to have FilterData rewritten.
                    fFilter.ListChanged += (o, e) => {
                        FilterData = string.Join(";", fFilter.Select(f => f.FilterData).ToArray());
                    };
                }
                return fFilter;
            }
        }

        /// <summary>
        /// Holds the filter tokens joined by semicolons, for example "&lt;U|7|Group
        /// A&gt;;&lt;D|3|North&gt;", and is stored in the Filter column.
        /// </summary>
        [PersistentAttribute("Filter"), Size(SizeAttribute.Unlimited)]
        public string FilterData {
            get { return fFilterData; }
            set { SetPropertyValue<string>("FilterData", ref fFilterData, value); }
        }

        /// <summary>
        /// Runs for newly created objects, not for ones loaded from the database. It stamps the
        /// current time, the current user and the default category as starting values.
        /// </summary>
        public override void AfterConstruction() {
            base.AfterConstruction();

            AnnouncedOn = DateTime.Now;
            // The author is the User whose key is the session's UserId. If no such user exists,
            // AnnouncedBy stays null and the AnnouncedBy check below reports an error.
            AnnouncedBy = ISession.GetObjectByKey<User>(ISession.UserId);
            Category = ISession.GetDefault<AnnouncementCategory>();
        }

        /// <summary>
        /// Each branch fills info only when its own property fails a check. Any other property
        /// name, or a passing value, leaves info untouched.
        /// </summary>
        public override void OnGetPropertyError(string propertyName, DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info) {
            if (Fields.AnnouncedOn.Is(propertyName)) {
                // Only new announcements are checked, and only when more than a whole day in the
                // past. For example, a time 25 hours ago gives 1.04 days and is flagged, while 23
                // hours ago gives 0.96 days and passes.
                if (IsNew && DateTime.Now.Subtract(AnnouncedOn).TotalDays > 1) {
                    info.ErrorText = "Date cannot be in the past, please specify current date or future date";
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                }
            }
            else if (((OperandProperty)Fields.AnnouncedBy).Is(propertyName)) {
                if (AnnouncedBy == null) {
                    info.ErrorText = "You must select someone as the Announced By";
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                }
            }
            else if (Fields.Title.Is(propertyName)) {
                if (string.IsNullOrEmpty(Title)) {
                    info.ErrorText = "No title provided, you must have a title";
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                }
            }
            else if (Fields.Content.Is(propertyName)) {
                // Reading Content here loads the delayed column if it has not been fetched yet.
                if (string.IsNullOrEmpty(Content)) {
                    info.ErrorText = "No content, please add content";
                    info.ErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Critical;
                }
            }
        }

        public AnnouncementUserVisibilityEnum UserVisibility {
            get { return fUserVisibility; }
            set { SetPropertyValue("UserVisibility", ref fUserVisibility, value); }
        }

        /// <summary>
        /// Returns Title as is, so an announcement without a title shows as null text.
        /// </summary>
        public override string ToString() {
            return Title;
        }
        User _announcedBy;

        DateTime _announcedOn;

        int _iD;

        bool _isDraft;

        DateTime? _lastBroadcastedOn;

        string _title;

        string fFilterData;
        DateTime? fArchivedOn;
        AnnouncementCategory fCategory;

        bool fIsBcc;

        bool fIsImportant;

        bool fIsPinned;

        BindingList<AnnouncementRecipient> fRecipients;

        string fRecipientsData;
        BindingList<AnnouncementFilter> fFilter;

        AnnouncementUserVisibilityEnum fUserVisibility;

        bool fSendAsHTML;

        #region Property Fields Persistent accessors...

        /// <summary>
        /// Supplies criteria operands for each property. Constructing it with a property name makes
        /// its accessors produce names nested under that property through GetNestedName.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }

            public const string AttachmentsFieldName = "Attachments";
            public OperandProperty Attachments {
                get { return new OperandProperty(GetNestedName(AttachmentsFieldName)); }
            }

            public const string SendAsHTMLFieldName = "SendAsHTML";
            public OperandProperty SendAsHTML {
                get { return new OperandProperty(GetNestedName(SendAsHTMLFieldName)); }
            }

            public const string AnnouncedByFieldName = "AnnouncedBy";
            public User.FieldsClass AnnouncedBy {
                get { return new User.FieldsClass(GetNestedName(AnnouncedByFieldName)); }
            }

            public const string AnnouncedOnFieldName = "AnnouncedOn";
            public OperandProperty AnnouncedOn {
                get { return new OperandProperty(GetNestedName(AnnouncedOnFieldName)); }
            }

            public const string ArchivedOnFieldName = "ArchivedOn";
            public OperandProperty ArchivedOn {
                get { return new OperandProperty(GetNestedName(ArchivedOnFieldName)); }
            }
            public const string CategoryFieldName = "Category";
            /// <summary>
            /// Returns AnnouncementCategory's own FieldsClass, so criteria can reach the category's
            /// properties through this path.
            /// </summary>
            public AnnouncementCategory.FieldsClass Category => new AnnouncementCategory.FieldsClass(GetNestedName(CategoryFieldName));

            public const string ContentFieldName = "Content";
            public OperandProperty Content {
                get { return new OperandProperty(GetNestedName(ContentFieldName)); }
            }
            public const string IDFieldName = "ID";
            public OperandProperty ID {
                get { return new OperandProperty(GetNestedName(IDFieldName)); }
            }

            public const string IsArchivedFieldName = "IsArchived";

            /// <summary>
            /// Points at the PersistentAlias on IsArchived, so criteria can filter on archived
            /// state even though IsArchived has no column.
            /// </summary>
            public OperandProperty IsArchived
            {
                get { return new OperandProperty(GetNestedName(IsArchivedFieldName)); }
            }

            public const string IsBccFieldName = "IsBcc";
            public OperandProperty IsBcc {
                get { return new OperandProperty(GetNestedName(IsBccFieldName)); }
            }

            public const string IsDraftFieldName = "IsDraft";
            public OperandProperty IsDraft {
                get { return new OperandProperty(GetNestedName(IsDraftFieldName)); }
            }

            public const string IsImportantFieldName = "IsImportant";
            public OperandProperty IsImportant {
                get { return new OperandProperty(GetNestedName(IsImportantFieldName)); }
            }

            public const string IsPinnedFieldName = "IsPinned";
            public OperandProperty IsPinned {
                get { return new OperandProperty(GetNestedName(IsPinnedFieldName)); }
            }

            public const string LastBroadcastedOnFieldName = "LastBroadcastedOn";
            public OperandProperty LastBroadcastedOn {
                get { return new OperandProperty(GetNestedName(LastBroadcastedOnFieldName)); }
            }

            public const string RecipientsFieldName = "Recipients";
            public OperandProperty Recipients {
                get { return new OperandProperty(GetNestedName(RecipientsFieldName)); }
            }

            public const string TitleFieldName = "Title";
            public OperandProperty Title {
                get { return new OperandProperty(GetNestedName(TitleFieldName)); }
            }

            public const string RecipientsDataFieldName = "RecipientsData";
            public OperandProperty RecipientsData {
                get { return new OperandProperty(GetNestedName(RecipientsDataFieldName)); }
            }

            public const string FilterFieldName = "Filter";
            public OperandProperty Filter {
                get { return new OperandProperty(GetNestedName(FilterFieldName)); }
            }
            public const string FilterDataFieldName = "FilterData";
            public OperandProperty FilterData {
                get { return new OperandProperty(GetNestedName(FilterDataFieldName)); }
            }
            public const string UserVisibilityFieldName = "UserVisibility";
            public OperandProperty UserVisibility {
                get { return new OperandProperty(GetNestedName(UserVisibilityFieldName)); }
            }
        }

        static FieldsClass _fields;
        static FieldsClass fFields;

        /// <summary>
        /// Created on first access and then reused. The new modifier hides BaseObject.Fields, so
        /// Announcement.Fields exposes the properties declared here.
        /// </summary>
        public new static FieldsClass Fields {
            get {
                if (_fields == null)
                    _fields = new FieldsClass();
                return _fields;
            }
        }

        #endregion

    }
}
