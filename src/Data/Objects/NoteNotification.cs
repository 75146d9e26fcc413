/*
 * Persists a notification about a note to tblNoteNotification through XPO. Each record holds the
 * sending User, a free-text recipient list, extra text, an urgency flag, the send time and the
 * Note it belongs to. Every setter goes through SetPropertyValue, so the session tracks each
 * change until it is committed. The nested FieldsClass lets queries name these properties as typed
 * criteria operands instead of bare strings.
 */
using System;
using DevExpress.Xpo;

namespace Expand.Data.Objects {
    [Persistent("tblNoteNotification")]
    public class NoteNotification : BaseObject {
        public NoteNotification(UnitOfWork Session) : base(Session) {
        }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }

        private bool fUrgent;
        public bool Urgent {
            get { return fUrgent; }
            set { SetPropertyValue("Urgent", ref fUrgent, value); }
        }

        public override string ToString() {
            return "";
        }

        private int _iD;
        /// <summary>
        /// Key(true) has XPO generate the value when the object is inserted, so a new notification
        /// keeps 0 until it is saved.
        /// </summary>
        [Key(true)]
        public int ID { get { return _iD; } 
            set { SetPropertyValue("ID", ref _iD, value); } }
        

        private User _sentFrom;
        public User SentFrom {
            get { return _sentFrom; }
            set { SetPropertyValue("SentFrom", ref _sentFrom, value); }
        }        

        private string _additionalText;
        /// <summary>
        /// Unlimited size maps the column to the database's large text type instead of the default
        /// bounded string length.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string AdditionalText {
            get {
                return _additionalText;
            }
            set {
                SetPropertyValue("AdditionalText", ref _additionalText, value);
            }
        }

        private string _recipients;
        /// <summary>
        /// Recipients are kept as one unlimited-length string rather than a related collection, so
        /// the database cannot join them to users.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        public string Recipients {
            get {
                return _recipients;
            }
            set {
                SetPropertyValue("Recipients", ref _recipients, value);
            }
        }
        private DateTime _dateSent;
        public DateTime DateSent { get { return _dateSent; } set { SetPropertyValue("DateSent", ref _dateSent, value); } }

        #region notesassociation
        private Note _note;
        /// <summary>
        /// XPO pairs the two ends of the relation by this name, so it must match the string used on
        /// the collection side in Note.
        /// </summary>
        [Association("Note-Notifications")]
        public Note Note { get { return _note; } 
            set { SetPropertyValue("Note", ref _note, value); } }


        /// <summary>
        /// Each property returns a new operand, or a nested FieldsClass, whose name is prefixed
        /// with the path given to the constructor. Fields.SentFrom followed by a User field
        /// therefore gives a criteria path starting with SentFrom.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
            public const string UrgentFieldName = "Urgent";
            public const string IDFieldName = "ID";
            public const string SentFromFieldName = "SentFrom";
            public const string AdditionalTextFieldName = "AdditionalText";
            public const string RecipientsFieldName = "Recipients";
            public const string DateSentFieldName = "DateSent";
            public const string NoteFieldName = "Note";
            public DevExpress.Data.Filtering.OperandProperty Urgent { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(UrgentFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty ID { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IDFieldName)); } }
            public User.FieldsClass SentFrom { get { return new User.FieldsClass(GetNestedName(SentFromFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty AdditionalText { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(AdditionalTextFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty Recipients { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(RecipientsFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty DateSent { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(DateSentFieldName)); } }
            public Note.FieldsClass Note { get { return new Note.FieldsClass(GetNestedName(NoteFieldName)); } }
        }

        private static FieldsClass fFields;
        /// <summary>
        /// Built on first read and then shared by every caller. The new modifier hides the base
        /// class's Fields, so this one exposes NoteNotification's own members.
        /// </summary>
        public static new FieldsClass Fields { get { if (fFields == null) fFields = new FieldsClass(); return fFields; } }

        #endregion
    }
}
