/*
 * Persists task-tracking objects. ItemValueTemplate is a titled group of ItemValue records joined
 * through a named many-to-many table. TaskProcess is a checklist that may be a template or
 * reference one and may belong to a Sale; it owns TaskProcessItem rows and counts as complete when
 * none of them is open. The AssignedTo and IsCompleted setters of a TaskProcessItem record who and
 * when into private persisted fields. The public AssignedBy, AssignedOn, CompletedBy and
 * CompletedOn properties expose these fields read-only.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using static Expand.Security.SecuritySystem;
using Expand.Extensions;
using DevExpress.Xpo.Metadata;
using Expand.Core;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    /// <summary>
    /// Stored in tblTaskItemTemplate; groups ItemValue records under a title and a link type.
    /// </summary>
    [
    DevExpress.Xpo.Persistent("tblTaskItemTemplate")]
    public class ItemValueTemplate : BaseObject
    {
        public ItemValueTemplate(UnitOfWork Session) : base(Session) { }

        /// <summary>
        /// Shared criteria root, created on first access.
        /// </summary>
        private static FieldsClass _Fields;
        public static FieldsClass Fields
        {
            get
            {
                if (_Fields == null)
                {
                    _Fields = new FieldsClass();
                }
                return _Fields;
            }
        }
        /// <summary>
        /// Criteria paths for templates; Tasks is exposed as a plain OperandProperty rather than a
        /// nested FieldsClass, so it gives no typed access to the linked ItemValue fields.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }

            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public OperandProperty ID
            {
                get
                {
                    return new OperandProperty(GetNestedName("ID"));
                }
            }

            public OperandProperty LinkType
            {
                get
                {
                    return new OperandProperty(GetNestedName("LinkType"));
                }
            }

            public OperandProperty Tasks
            {
                get
                {
                    return new OperandProperty(GetNestedName("Tasks"));
                }
            }

            public OperandProperty Title
            {
                get
                {
                    return new OperandProperty(GetNestedName("Title"));
                }
            }
        }
        int _iD;
        /// <summary>
        /// Key(true) lets XPO generate the integer key when the template is first saved, so callers
        /// should not set ID themselves.
        /// </summary>
        [
        DevExpress.Xpo.Key(true)]
        public int ID
        {
            get
            {
                return _iD;
            }
            set
            {
                SetPropertyValue("ID", ref _iD, value);
            }
        }

        /// <summary>
        /// Uses the link-type enum declared on ItemValue.
        /// </summary>
        ItemValue.ItemValueLinkTypeEnum _linkType;
        public ItemValue.ItemValueLinkTypeEnum LinkType
        {
            get
            {
                return _linkType;
            }
            set
            {
                SetPropertyValue("LinkType", ref _linkType, value);
            }
        }

        /// <summary>
        /// Many-to-many link to ItemValue, stored in an intermediate table named
        /// tblTaskItemTemplateTasks; XPO pairs it with an ItemValue collection that uses the same
        /// association name.
        /// </summary>
        [
        DevExpress.Xpo.Association("tblTaskItemTemplateTasks", UseAssociationNameAsIntermediateTableName = true)]
        public XPCollection<ItemValue> Tasks
        {
            get
            {
                // GetCollection returns the XPO collection for the association, loaded from the
                // database on first use.
                return GetCollection<ItemValue>("Tasks");
            }
        }

        string _title;
        /// <summary>
        /// Up to 200 characters; it is the lookup display text, sorted ascending.
        /// </summary>
        [DevExpress.Xpo.Size(200)]
        [LookupDisplay]
        [LookupColumn(nameof(Title),SortMode = DevExpress.Data.ColumnSortOrder.Ascending)]
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                SetPropertyValue(nameof(Title), ref _title, value);
            }
        }

    }

    /// <summary>
    /// Stored in tblTaskProcess; a checklist made of TaskProcessItem rows.
    /// </summary>
    [Persistent("tblTaskProcess")]
    public class TaskProcess : BaseObjectWithID
    {
        public TaskProcess(UnitOfWork uow) : base(uow) { }


        string fTitle;
        [DevExpress.Xpo.Size(250)]
        public string Title
        {
            get { return fTitle; }
            set { SetPropertyValue<string>(nameof(Title), ref fTitle, value); }
        }
        string fDescription;
        /// <summary>
        /// Unlimited size, so the column is created as a large text type rather than a bounded
        /// string.
        /// </summary>
        [DevExpress.Xpo.Size(SizeAttribute.Unlimited)]
        public string Description
        {
            get { return fDescription; }
            set { SetPropertyValue(nameof(Description), ref fDescription, value); }
        }
        /// <summary>
        /// Reference to another TaskProcess; there is no association attribute, so the referenced
        /// template keeps no collection of the processes that point to it.
        /// </summary>
        TaskProcess fTemplateProcess;
        public TaskProcess TemplateProcess
        {
            get { return fTemplateProcess; }
            set { SetPropertyValue(nameof(TemplateProcess), ref fTemplateProcess, value); }
        }

        /// <summary>
        /// Set independently of TemplateProcess.
        /// </summary>
        bool fIsTemplate;
        public bool IsTemplate
        {
            get { return fIsTemplate; }
            set { SetPropertyValue(nameof(IsTemplate), ref fIsTemplate, value); }
        }

        /// <summary>
        /// One side of "TaskProcess-Items"; TaskProcessItem.Process is the other side, so setting
        /// an item's Process adds it to this collection.
        /// </summary>
        [DevExpress.Xpo.Association("TaskProcess-Items")]
        public XPCollection<TaskProcessItem> Items
        {
            get { return GetCollection<TaskProcessItem>("Items"); }
        }

        /// <summary>
        /// Two definitions that agree: the alias lets criteria and server queries count open items,
        /// while the getter checks the loaded Items in memory. An empty process is complete under
        /// both, since COUNT() = 0 holds and All over no items returns true. One open item makes
        /// both false.
        /// </summary>
        [PersistentAlias("Items[IsCompleted = false].COUNT() = 0")]
        public bool IsComplete
        {
            get => Items.All(i => i.IsCompleted);
        }

        Sale fSale;
        /// <summary>
        /// "Sale-TaskProcesses" pairs this reference with the matching collection on Sale.
        /// </summary>
        [Association("Sale-TaskProcesses")]
        public Sale Sale
        {
            get { return fSale; }
            set
            {
                SetPropertyValue(nameof(Sale), ref fSale, value);
            }
        }

        static FieldsClass fFields;
        public static FieldsClass Fields
        {
            get
            {
                if (fFields == null)
                {
                    fFields = new FieldsClass();
                }
                return fFields;
            }
        }
        /// <summary>
        /// Criteria paths for processes; TemplateProcess and Sale return nested FieldsClass objects
        /// so criteria can follow those references, such as TemplateProcess.Title.
        /// </summary>
        public class FieldsClass : BaseObjectWithID.FieldsClass
        {
            public const string TitleFieldName = "Title";
            public const string DescriptionFieldName = "Description";
            public const string TemplateProcessFieldName = "TemplateProcess";
            public const string IsTemplateFieldName = "IsTemplate";
            public const string ItemsFieldName = "Items";
            public const string IsCompleteFieldName = "IsComplete";
            public const string SaleFieldName = "Sale";

            public FieldsClass()
            {
            }

            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public OperandProperty Title
            {
                get
                {
                    return new OperandProperty(GetNestedName(TitleFieldName));
                }
            }

            public OperandProperty Description
            {
                get
                {
                    return new OperandProperty(GetNestedName(DescriptionFieldName));
                }
            }

            public TaskProcess.FieldsClass TemplateProcess
            {
                get
                {
                    return new TaskProcess.FieldsClass(GetNestedName(TemplateProcessFieldName));
                }
            }

            public OperandProperty IsTemplate
            {
                get
                {
                    return new OperandProperty(GetNestedName(IsTemplateFieldName));
                }
            }

            public OperandProperty Items
            {
                get
                {
                    return new OperandProperty(GetNestedName(ItemsFieldName));
                }
            }

            public OperandProperty IsComplete
            {
                get
                {
                    return new OperandProperty(GetNestedName(IsCompleteFieldName));
                }
            }

            public Sale.FieldsClass Sale
            {
                get
                {
                    return new Sale.FieldsClass(GetNestedName(SaleFieldName));
                }
            }
        }
    }


    /// <summary>
    /// Stored in tblTaskProcessItem; one step of a TaskProcess.
    /// </summary>
    [
    DevExpress.Xpo.Persistent("tblTaskProcessItem")]
    public class TaskProcessItem : BaseObjectWithID
    {
        public TaskProcessItem(UnitOfWork Session) : base(Session) { }


        string fTitle;
        [DevExpress.Xpo.Size(250)]
        public string Title
        {
            get { return fTitle; }
            set { SetPropertyValue<string>(nameof(Title), ref fTitle, value); }
        }

        /// <summary>
        /// Position of the item within its process; the Items collection is not sorted by it here.
        /// </summary>
        int fOrderIndex;
        public int OrderIndex
        {
            get { return fOrderIndex; }
            set { SetPropertyValue<int>(nameof(OrderIndex), ref fOrderIndex, value); }
        }

        TaskProcess fProcess;
        [Association("TaskProcess-Items")]
        public TaskProcess Process
        {
            get { return fProcess; }
            set { SetPropertyValue<TaskProcess>(nameof(Process), ref fProcess, value); }
        }

        /// <summary>
        /// No backing field: XPO's delayed-property accessors hold the value, so the unlimited text
        /// is fetched on first read rather than with the row.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string HelpInfo
        {
            get { return (string)GetDelayedPropertyValue("HelpInfo"); }
            set { SetDelayedPropertyValue("HelpInfo", value); }
        }

        User fAssignedTo;
        public User AssignedTo
        {
            get => fAssignedTo;
            // When ready, a non-null assignment stamps AssignedBy with the user found by
            // ISession.UserId and AssignedOn with the local time; null clears both. Writing the
            // private fields through SetPropertyValue keeps change tracking even though the public
            // properties have no setters. Reassigning to another user re-stamps both.
            set
            {
                SetPropertyValue(nameof(AssignedTo), ref fAssignedTo, value);
                if (IsReady())
                    if (AssignedTo != null)
                    {
                        SetPropertyValue(nameof(AssignedBy), ref fAssignedBy, ISession.GetObjectByKey<User>(ISession.UserId));
                        SetPropertyValue(nameof(AssignedOn), ref fAssignedOn, DateTime.Now);
                    }
                    else
                    {
                        base.SetPropertyValue(nameof(AssignedBy), ref fAssignedBy, null);
                        SetPropertyValue(nameof(AssignedOn), ref fAssignedOn, null);
                    }
            }
        }

        /// <summary>
        /// Optional follow-up date, stored without the time-zone converter that AssignedOn and
        /// CompletedOn use.
        /// </summary>
        DateTime? fFollowUpDue;
        public DateTime? FollowUpDue
        {
            get { return fFollowUpDue; }
            set { SetPropertyValue(nameof(FollowUpDue), ref fFollowUpDue, value); }
        }

        /// <summary>
        /// Optional reference to a Note, with no association attribute.
        /// </summary>
        Note fAssociatedNote;
        public Note AssociatedNote
        {
            get { return fAssociatedNote; }
            set { SetPropertyValue(nameof(AssociatedNote), ref fAssociatedNote, value); }
        }

        /// <summary>
        /// Backs AssignedOn in the AssignedOn column through DateTimeZoneConverter, and is written
        /// only by the AssignedTo setter.
        /// </summary>
        [DevExpress.Xpo.ValueConverter(typeof(DateTimeZoneConverter))]
        [Persistent("AssignedOn")]
        DateTime? fAssignedOn;
        /// <summary>
        /// Read-only alias of fAssignedOn, so criteria on AssignedOn resolve to the stored field.
        /// </summary>
        [PersistentAlias(nameof(fAssignedOn))]
        public DateTime? AssignedOn
        {
            get { return fAssignedOn; }
        }

        /// <summary>
        /// Backs AssignedBy in the AssignedBy column; only the AssignedTo setter writes it.
        /// </summary>
        [Persistent("AssignedBy")]
        User fAssignedBy;
        [PersistentAlias(nameof(fAssignedBy))]
        public User AssignedBy
        {
            get { return fAssignedBy; }
        }

        bool fIsCompleted;
        public bool IsCompleted
        {
            get { return fIsCompleted; }
            // Follows the AssignedTo pattern: when ready, true stamps CompletedBy with the current
            // session user and CompletedOn with the local time, and false clears both. Setting
            // true again re-stamps them. The flag itself is what TaskProcess.IsComplete checks.
            set
            {
                SetPropertyValue(nameof(IsCompleted), ref fIsCompleted, value);
                if (IsReady())
                {
                    if (IsCompleted)
                    {
                        SetPropertyValue(nameof(CompletedBy), ref fCompletedBy, ISession.GetObjectByKey<User>(ISession.UserId));
                        SetPropertyValue(nameof(CompletedOn), ref fCompletedOn, DateTime.Now);
                    }
                    else
                    {
                        base.SetPropertyValue(nameof(CompletedBy), ref fCompletedBy, null);
                        SetPropertyValue(nameof(CompletedOn), ref fCompletedOn, null);
                    }
                }
            }
        }

        /// <summary>
        /// Read-only alias of fCompletedBy, written only by the IsCompleted setter.
        /// </summary>
        [PersistentAlias(nameof(fCompletedBy))]
        public User CompletedBy
        {
            get { return fCompletedBy; }
        }

        [PersistentAlias(nameof(fCompletedOn))]
        public DateTime? CompletedOn
        {
            get { return fCompletedOn; }
        }

        /// <summary>
        /// The database column is CompletedOn, converted through DateTimeZoneConverter. The
        /// public CompletedOn property only aliases this field, so it is read-only.
        /// </summary>
        [DevExpress.Xpo.ValueConverter(typeof(DateTimeZoneConverter))]
        [Persistent("CompletedOn")]
        DateTime? fCompletedOn;

        /// <summary>
        /// Backs CompletedBy in the CompletedBy column.
        /// </summary>
        [Persistent("CompletedBy")]
        User fCompletedBy;



        /// <summary>
        /// Shared criteria root for items, created on first access.
        /// </summary>
        static FieldsClass fFields;
        public static FieldsClass Fields
        {
            get
            {
                if (fFields == null)
                {
                    fFields = new FieldsClass();
                }
                return fFields;
            }
        }
        /// <summary>
        /// Exposes paths both to the private persisted fields (the f-prefixed names) and to their
        /// public aliases, so criteria can name either; the user-valued ones return nested
        /// User.FieldsClass objects.
        /// </summary>
        public class FieldsClass : BaseObjectWithID.FieldsClass
        {
            public const string fAssignedByFieldName = "fAssignedBy";
            public const string fAssignedOnFieldName = "fAssignedOn";
            public const string fCompletedOnFieldName = "fCompletedOn";
            public const string fCompletedByFieldName = "fCompletedBy";
            public const string TitleFieldName = "Title";
            public const string OrderIndexFieldName = "OrderIndex";
            public const string ProcessFieldName = "Process";
            public const string HelpInfoFieldName = "HelpInfo";
            public const string AssignedToFieldName = "AssignedTo";
            public const string FollowUpDueFieldName = "FollowUpDue";
            public const string AssociatedNoteFieldName = "AssociatedNote";
            public const string AssignedOnFieldName = "AssignedOn";
            public const string AssignedByFieldName = "AssignedBy";
            public const string IsCompletedFieldName = "IsCompleted";
            public const string CompletedByFieldName = "CompletedBy";
            public const string CompletedOnFieldName = "CompletedOn";

            public FieldsClass()
            {
            }

            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public User.FieldsClass fAssignedBy
            {
                get
                {
                    return new User.FieldsClass(GetNestedName(fAssignedByFieldName));
                }
            }

            public OperandProperty fAssignedOn
            {
                get
                {
                    return new OperandProperty(GetNestedName(fAssignedOnFieldName));
                }
            }

            public OperandProperty fCompletedOn
            {
                get
                {
                    return new OperandProperty(GetNestedName(fCompletedOnFieldName));
                }
            }

            public User.FieldsClass fCompletedBy
            {
                get
                {
                    return new User.FieldsClass(GetNestedName(fCompletedByFieldName));
                }
            }

            public OperandProperty Title
            {
                get
                {
                    return new OperandProperty(GetNestedName(TitleFieldName));
                }
            }

            public OperandProperty OrderIndex
            {
                get
                {
                    return new OperandProperty(GetNestedName(OrderIndexFieldName));
                }
            }

            public TaskProcess.FieldsClass Process
            {
                get
                {
                    return new TaskProcess.FieldsClass(GetNestedName(ProcessFieldName));
                }
            }

            public OperandProperty HelpInfo
            {
                get
                {
                    return new OperandProperty(GetNestedName(HelpInfoFieldName));
                }
            }

            public User.FieldsClass AssignedTo
            {
                get
                {
                    return new User.FieldsClass(GetNestedName(AssignedToFieldName));
                }
            }

            public OperandProperty FollowUpDue
            {
                get
                {
                    return new OperandProperty(GetNestedName(FollowUpDueFieldName));
                }
            }

            public Expand.Data.Objects.Note.FieldsClass AssociatedNote
            {
                get
                {
                    return new Expand.Data.Objects.Note.FieldsClass(GetNestedName(AssociatedNoteFieldName));
                }
            }

            public OperandProperty AssignedOn
            {
                get
                {
                    return new OperandProperty(GetNestedName(AssignedOnFieldName));
                }
            }

            public User.FieldsClass AssignedBy
            {
                get
                {
                    return new User.FieldsClass(GetNestedName(AssignedByFieldName));
                }
            }

            public OperandProperty IsCompleted
            {
                get
                {
                    return new OperandProperty(GetNestedName(IsCompletedFieldName));
                }
            }

            public User.FieldsClass CompletedBy
            {
                get
                {
                    return new User.FieldsClass(GetNestedName(CompletedByFieldName));
                }
            }

            public OperandProperty CompletedOn
            {
                get
                {
                    return new OperandProperty(GetNestedName(CompletedOnFieldName));
                }
            }
        }
    }

}
