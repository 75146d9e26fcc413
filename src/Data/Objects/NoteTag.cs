/*
 * Stores a tag that links a Note to an assigned User or an external e-mail address, with an
 * optional action that can be required, given a due date and marked complete. Completion stamps
 * itself: changing ActionCompleted records who did it and when, or clears both values when it is
 * unset. ActionCompletedBy and ActionCompletedOn are kept in step by that setter. FieldsClass
 * supplies typed criteria paths for queries over these properties.
 */
using DevExpress.Xpo;
using System;
using Expand.Attributes.Data;
using Expand.Core;

namespace Expand.Data.Objects {
    [Persistent("tblNoteTag"), AuditExcludeClass]
    public class NoteTag : BaseObjectWithID {
        public NoteTag(UnitOfWork uow) : base(uow) { }
        

        private Note note;
        /// <summary>
        /// XPO pairs this reference with Note's collection by the association name, so both sides
        /// must use the same string.
        /// </summary>
        [Association("Note-Tags")]
        public Note Note {
            get {
                return note;
            }
            set {
                SetPropertyValue<Note>("Note", ref note, value);
            }
        }

        // editable assigned user.
        private User assignedUser;
        /// <summary>
        /// Indexed adds a database index on this column, so filtering or sorting tags by assignee
        /// does not need a full table scan.
        /// </summary>
        [Indexed]
        public User AssignedUser {
            get {
                return assignedUser;
            }
            set {
                SetPropertyValue<User>("AssignedUser", ref assignedUser, value);
            }
        }

        // to email an external user (not just for Users)
        private string assignedEmail;
        [Size(SizeAttribute.Unlimited)]
        public string AssignedEmail {
            get {
                return assignedEmail;
            }
            set {
                SetPropertyValue<string>("AssignedEmail", ref assignedEmail, value);
            }
        }       

        private bool actionRequired;
        /// <summary>
        /// Indexed like ActionCompleted, so filters on required or outstanding actions can use an
        /// index.
        /// </summary>
        [Indexed]
        public bool ActionRequired {
            get {
                return actionRequired;
            }
            set {
                SetPropertyValue<bool>("ActionRequired", ref actionRequired, value);
                
            }
        }

        private bool actionCompleted;
        [Indexed]
        public bool ActionCompleted {
            get {
                return actionCompleted;
            }
            set {
                // SetPropertyValue returns true only when the stored value actually differs.
                // Reassigning the same value leaves the earlier stamp untouched: setting true on a
                // tag that is already complete keeps the original user and time.
                bool changed = SetPropertyValue<bool>("ActionCompleted", ref actionCompleted, value);

                // When IsReady() reports false, the new flag is still stored, but
                // ActionCompletedBy and ActionCompletedOn keep their existing values.
                if (IsReady() && changed) {
                    if (ActionCompleted) {
                        // Loads the User whose key is the session's UserId and takes the time from
                        // CommonModule.GetCurrentDate, so both stamps come from the current
                        // session's context.
                        ActionCompletedBy = ISession.GetObjectByKey<User>(ISession.UserId);
                        ActionCompletedOn = CommonModule.GetCurrentDate();
                    } else {
                        // Unticking clears both stamp values, so no record of an earlier
                        // completion remains once the flag goes back to false.
                        ActionCompletedBy = null;
                        ActionCompletedOn = null;
                    }
                }
            }
        }
        private string actionNote;
        [Size(SizeAttribute.Unlimited)]
        public string ActionNote {
            get {
                return actionNote;
            }
            set {
                SetPropertyValue<string>("ActionNote", ref actionNote, value);
            }
        }
        User actionCompletedBy;
        public User ActionCompletedBy {
            get {
                return actionCompletedBy;
            }
            set {
                SetPropertyValue<User>("ActionCompletedBy", ref actionCompletedBy, value);
            }
        }

        DateTime? actionDue;
        /// <summary>
        /// Stored through DateTimeZoneConverter, as ActionCompletedOn is; null means that no due
        /// date is set.
        /// </summary>
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? ActionDue {
            get {
                return actionDue;
            }
            set {
                SetPropertyValue<DateTime?>("ActionDue", ref actionDue, value);
            }
        }

        DateTime? actionCompletedOn;
        [ValueConverter(typeof(DateTimeZoneConverter))]
        public DateTime? ActionCompletedOn {
            get {
                return actionCompletedOn;
            }
            set {
                SetPropertyValue<DateTime?>("ActionCompletedOn", ref actionCompletedOn, value);
            }
        }
        #region Fields
        /// <summary>
        /// Each property builds a new operand or nested FieldsClass from the prefix given to the
        /// constructor. For example, Fields.AssignedUser followed by a User field gives a path
        /// starting with AssignedUser.
        /// </summary>
        public class FieldsClass : BaseObjectWithID.FieldsClass {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }
            public const string NoteFieldName = "Note";
            public const string AssignedUserFieldName = "AssignedUser";
            public const string AssignedEmailFieldName = "AssignedEmail";
            public const string ActionRequiredFieldName = "ActionRequired";
            public const string ActionCompletedFieldName = "ActionCompleted";
            public const string ActionNoteFieldName = "ActionNote";
            public const string ActionCompletedByFieldName = "ActionCompletedBy";
            public const string ActionCompletedOnFieldName = "ActionCompletedOn";
            public Note.FieldsClass Note { get { return new Note.FieldsClass(GetNestedName(NoteFieldName)); } }
            public User.FieldsClass AssignedUser { get { return new User.FieldsClass(GetNestedName(AssignedUserFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty AssignedEmail { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(AssignedEmailFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty ActionRequired { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(ActionRequiredFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty ActionCompleted { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(ActionCompletedFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty ActionNote { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(ActionNoteFieldName)); } }
            public User.FieldsClass ActionCompletedBy { get { return new User.FieldsClass(GetNestedName(ActionCompletedByFieldName)); } }
            public DevExpress.Data.Filtering.OperandProperty ActionCompletedOn { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(ActionCompletedOnFieldName)); } }
        }

        private static FieldsClass fFields;
        /// <summary>
        /// Created on first access and reused after that. It hides the base class's Fields so that
        /// callers see NoteTag's members.
        /// </summary>
        public static new FieldsClass Fields {
            get { if (fFields == null) fFields = new FieldsClass(); return fFields; }
        }
        #endregion
    }

}
