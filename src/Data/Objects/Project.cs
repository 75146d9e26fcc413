/*
 * Persists a project in tblProject and ties together its sales, jobs, tasks, notes, attachments
 * and activity records through XPO associations. The primary sale drives two derived values,
 * PrimaryDealer and PrimarySite. Both are computed from it in memory and exposed to queries
 * through PersistentAlias, and assigning PrimarySale raises change notices for them. The
 * completion user and time live in private persistent fields behind read-only public properties.
 * View activities are recorded through CreateUserViewActivity, and the nested FieldsClass gives
 * typed paths for building criteria over these members.
 */
using System;

using DevExpress.Xpo;
using Expand.Attributes.Data;

namespace Expand.Data.Objects {
    [Persistent("tblProject"), AttachmentSupported(AttachmentType.Project)]
    public class Project : BaseObject, Expand.Data.IActivitiesObject {
        /// <summary>
        /// Backing store for Fields; it is built on first read and then shared.
        /// </summary>
        static FieldsClass _Fields;
        private User _assignedDealerContact;
        private User _assignedProjectManager;
        private User _assignedElteraProjectManager;
        private DateTime? _commencementDate;
        /// <summary>
        /// Marked Persistent with an explicit column name, so XPO stores it even though it is
        /// private. Because CompletedBy has no setter, only code inside this class can assign it.
        /// </summary>
        [Persistent("CompletedBy")]
        private User _completedBy;
        /// <summary>
        /// Stored in the CompletedOn column and converted through DateTimeZoneConverter, like the
        /// other dates in this class.
        /// </summary>
        [ValueConverter(typeof(DateTimeZoneConverter))]
        [Persistent("CompletedOn")]
        private DateTime? _completedOn;
        private DateTime? _estimatedCompletionDate;
        private int _id;
        private bool _isCompleted;
        private User _primaryDealerContact;
        private Sale _primarySale;
        private string _title;

        /// <summary>
        /// The alias lets criteria and sorting on PrimaryDealer run in the database as
        /// PrimarySale.Dealer. The getter follows the same path in memory and returns null when
        /// there is no primary sale.
        /// </summary>
        [PersistentAlias("PrimarySale.Dealer")]
        public Dealer PrimaryDealer {
            get {
                if (PrimarySale != null) {
                    return PrimarySale.Dealer;
                }
                return null;
            }
        }

        /// <summary>
        /// XPO pairs this collection with the reference on UserActivity by this association name.
        /// </summary>
        [Association("ProjectActivities")]
        public XPCollection<UserActivity> Activities {
            get { return GetCollection<UserActivity>("Activities"); }
        }
        /// <summary>
        /// Creates the activity through UserActivity.CreateViewActivity for this project. When
        /// CommitChanges is true it commits the whole unit of work, so any other pending edits in
        /// the same session are saved as well. Pass false to leave the activity pending and commit
        /// it together with later changes.
        /// </summary>
        public UserActivity CreateUserViewActivity(User user, bool CommitChanges = true) {
            var activity = UserActivity.CreateViewActivity(this);
            if (CommitChanges) {
                Session.CommitChanges();
            }
            return activity;
        }

        public Project(UnitOfWork Session) : base(Session) { }

        /// <summary>
        /// Returns one shared FieldsClass instance and creates it on first access.
        /// </summary>
        public static FieldsClass Fields {
            get {
                if (_Fields == null) {
                    _Fields = new FieldsClass();
                }
                return _Fields;
            }
        }

        public User AssignedDealerContact {
            get {
                return _assignedDealerContact;
            }
            set {
                SetPropertyValue<User>("AssignedDealerContact", ref _assignedDealerContact, value);
            }
        }
        public User AssignedProjectManager {
            get {
                return _assignedProjectManager;
            }
            set {
                SetPropertyValue<User>("AssignedProjectManager", ref _assignedProjectManager, value);
            }
        }
        public User AssignedElteraProjectManager {
            get {
                return _assignedElteraProjectManager;
            }
            set {
                SetPropertyValue<User>("AssignedElteraProjectManager", ref _assignedElteraProjectManager, value);
            }
        }

        [Association("Project-Attachments")]
        public XPCollection<Attachment> Attachments {
            get { return GetCollection<Attachment>("Attachments"); }
        }
        /// <summary>
        /// Converted through DateTimeZoneConverter when it is stored and read; null means no
        /// commencement date is set.
        /// </summary>
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? CommencementDate {
            get {
                return _commencementDate;
            }
            set {
                SetPropertyValue<DateTime?>("CommencementDate", ref _commencementDate, value);
            }
        }
        /// <summary>
        /// The alias points criteria at the private field, so queries can filter on CompletedBy
        /// even though the property has no setter.
        /// </summary>
        [PersistentAlias("_completedBy")]
        public User CompletedBy {
            get {
                return _completedBy;
            }
        }
        /// <summary>
        /// Read-only like CompletedBy, and it aliases the private _completedOn field for use in
        /// queries.
        /// </summary>
        [PersistentAlias("_completedOn")]
        public DateTime? CompletedOn {
            get {
                return _completedOn;
            }
        }
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? EstimatedCompletionDate {
            get {
                return _estimatedCompletionDate;
            }
            set {
                SetPropertyValue<DateTime?>("EstimatedCompletionDate", ref _estimatedCompletionDate, value);
            }
        }
        /// <summary>
        /// Key(true) lets XPO generate the number on insert, so a new project holds 0 until it is
        /// committed. Persistent maps the value to the ID column.
        /// </summary>
        [Key(true), Persistent("ID"), LookupColumn("Project #", DevExpress.Data.ColumnSortOrder.Ascending)]
        public int ID {
            get {
                return _id;
            }
            set {
                SetPropertyValue<int>("ID", ref _id, value);
            }
        }
        public bool IsCompleted {
            get {
                return _isCompleted;
            }
            set {
                SetPropertyValue<bool>("IsCompleted", ref _isCompleted, value);
            }
        }


        /// <summary>
        /// UseAssociationNameAsIntermediateTableName makes XPO store this many-to-many link in a
        /// table named after the association, tblProjectJobs. Sales and Tasks below use the same
        /// scheme.
        /// </summary>
        [Association("tblProjectJobs", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<Job> Jobs {
            get {
                return GetCollection<Job>("Jobs");
            }
        }


        /// <summary>
        /// Aggregated makes the notes part of the project, so XPO deletes them together with it.
        /// The explicit type names the element class of the association.
        /// </summary>
        [Association("Project-Notes", typeof(Expand.Data.Objects.Note)), Aggregated()]
        public XPCollection<Note> Notes {
            get {
                return GetCollection<Note>("Notes");
            }
        }

        /// <summary>
        /// The alias exposes PrimarySale.Client to criteria under the name PrimarySite. In memory
        /// the getter returns null when no primary sale is set.
        /// </summary>
        [PersistentAlias("PrimarySale.Client")]
        public Entity PrimarySite {
            get {
                if (PrimarySale != null) {
                    return PrimarySale.Client;
                }
                return null;
            }
        }

        public User PrimaryDealerContact {
            get {
                return _primaryDealerContact;
            }
            set {
                SetPropertyValue<User>("PrimaryDealerContact", ref _primaryDealerContact, value);
            }
        }
        public Sale PrimarySale {
            get {
                return _primarySale;
            }
            set {
                SetPropertyValue<Sale>("PrimarySale", ref _primarySale, value);

                // The derived properties have no setters of their own, so these notices tell bound
                // views and listeners that PrimarySite, PrimaryDealer and the sale's ID may now
                // differ. They are raised on every assignment, even when SetPropertyValue found no
                // change.
                OnChanged("PrimarySite");
                OnChanged("PrimaryDealer");
                OnChanged("PrimarySale.ID");
            }
        }
        [Association("tblProjectSales", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<Sale> Sales {
            get {
                return GetCollection<Sale>("Sales");
            }
        }
        /// <summary>
        /// In criteria the alias counts the tasks in the database. Reading the property in code
        /// loads the Tasks collection and counts it in memory.
        /// </summary>
        [PersistentAlias("Tasks.Count")]
        public int TaskCount { get { return Tasks.Count; } }

        [Association("tblProjectTasks", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<ItemValue> Tasks {
            get {
                return GetCollection<ItemValue>("Tasks");
            }
        }
        [LookupColumn("Project"), LookupDisplay]
        public string Title {
            get {
                return _title;
            }
            set {
                SetPropertyValue<string>("Title", ref _title, value);
            }
        }


        /// <summary>
        /// Returns the same AttachmentType that the AttachmentSupported attribute on the class
        /// names.
        /// </summary>
        public override AttachmentType GetAttachmentType() {
            return AttachmentType.Project;
        }
        /// <summary>
        /// Hides the base FieldsClass. Each property builds a new operand or nested FieldsClass
        /// from the prefix given to the constructor, so Fields.PrimarySale followed by a Sale field
        /// gives a path starting with PrimarySale.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass {

            public FieldsClass() { }

            public FieldsClass(string propertyName) : base(propertyName) { }

            /// <summary>
            /// The _completedBy and _completedOn names let criteria reach the private persistent
            /// fields directly, alongside the CompletedBy and CompletedOn aliases.
            /// </summary>
            public const string _completedByFieldName = "_completedBy",
                _completedOnFieldName = "_completedOn",
                ActivitiesFieldName = "Activities",
                AssignedDealerContactFieldName = "AssignedDealerContact",
                AssignedProjectManagerFieldName = "AssignedProjectManager",
                AssignedElteraProjectManagerFieldName = "AssignedElteraProjectManager",
                AttachmentsFieldName = "Attachments",
                CommencementDateFieldName = "CommencementDate",
                CompletedByFieldName = "CompletedBy",
                CompletedOnFieldName = "CompletedOn",
                EstimatedCompletionDateFieldName = "EstimatedCompletionDate",
                IDFieldName = "ID", 
                IsCompletedFieldName = "IsCompleted",
                JobsFieldName = "Jobs", 
                NotesFieldName = "Notes",
                PrimaryDealerFieldName = "PrimaryDealer",
                PrimaryDealerContactFieldName = "PrimaryDealerContact",
                PrimarySaleFieldName = "PrimarySale",
                PrimarySiteFieldName = "PrimarySite", 
                SalesFieldName = "Sales",
                TaskCompletedCountFieldName = "TaskCompletedCount",
                TaskCompletedStatusFieldName = "TaskCompletedStatus",
                TaskCountFieldName = "TaskCount",
                TasksFieldName = "Tasks",
                TitleFieldName = "Title";

            public User.FieldsClass _completedBy { get { return new User.FieldsClass(GetNestedName(_completedByFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty _completedOn { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(_completedOnFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty Activities { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(ActivitiesFieldName)); } }
            public User.FieldsClass AssignedDealerContact { get { return new User.FieldsClass(GetNestedName(AssignedDealerContactFieldName)); } }
            public User.FieldsClass AssignedProjectManager { get { return new User.FieldsClass(GetNestedName(AssignedProjectManagerFieldName)); } }
            public User.FieldsClass AssignedElteraProjectManager { get { return new User.FieldsClass(GetNestedName(AssignedElteraProjectManagerFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty Attachments { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(AttachmentsFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty CommencementDate { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(CommencementDateFieldName)); } }
            public User.FieldsClass CompletedBy { get { return new User.FieldsClass(GetNestedName(CompletedByFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty CompletedOn { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(CompletedOnFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty EstimatedCompletionDate { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(EstimatedCompletionDateFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty ID { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IDFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty IsCompleted { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IsCompletedFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty Jobs { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(JobsFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty Notes { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(NotesFieldName)); } }
            /// <summary>
            /// Typed as Dealer's FieldsClass, so a criteria path can continue into the dealer
            /// reached through the primary sale.
            /// </summary>
            public Dealer.FieldsClass PrimaryDealer { get { return new Dealer.FieldsClass(GetNestedName(PrimaryDealerFieldName)); } }
            public User.FieldsClass PrimaryDealerContact { get { return new User.FieldsClass(GetNestedName(PrimaryDealerContactFieldName)); } }
            public Sale.FieldsClass PrimarySale { get { return new Sale.FieldsClass(GetNestedName(PrimarySaleFieldName)); } }
            public Entity.FieldsClass PrimarySite { get { return new Entity.FieldsClass(GetNestedName(PrimarySiteFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty Sales { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(SalesFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty TaskCompletedCount { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(TaskCompletedCountFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty TaskCompletedStatus { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(TaskCompletedStatusFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty TaskCount { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(TaskCountFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty Tasks { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(TasksFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty Title { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(TitleFieldName)); } }

        }
    }
}
