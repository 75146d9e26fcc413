/*
 * Maps audit entries to the tblAudit table through XPO. Each row holds an event name, a value and
 * a comment, plus indexed columns that point back at the row it concerns by table name and a Guid
 * or string key. Property setters go through SetPropertyValue so the session is told of each
 * change. The nested FieldsClass exposes each persisted column as an OperandProperty for building
 * criteria, and the class itself carries AuditExcludeClass.
 */
namespace Expand.Data.Objects
{
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
    using global::Expand.Attributes.Data;

    [AuditExcludeClass]
    [Persistent("tblAudit")]
    public class Audit : BaseObject
    {
        private int _iD;
        private string _linkTable;
        private System.Guid fLinkGuid;
        private string _linkID;
        private string _value;
        private string _auditEvent;
        private string _comment;
        /// <summary>
        /// Shared by every Audit instance and null until the Fields getter first creates it.
        /// </summary>
        private static FieldsClass _fields;

        public Audit(UnitOfWork Session)
            : base(Session)
        {
        }

        /// <summary>
        /// Only forwards to the base; XPO calls AfterConstruction for objects newly created in
        /// code, not for ones loaded from the database, so defaults for new audit rows belong here.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Key(true) makes XPO generate the identity when the row is first saved, so a new unsaved
        /// Audit reads ID as 0.
        /// </summary>
        [Key(true)]
        // Key
        public int ID
        {
            get
            {
                return _iD;
            }

            set
            {
                SetPropertyValue(nameof(ID), ref _iD, value);
            }
        }

        /// <summary>
        /// LinkTable, LinkGuid and LinkID are each indexed on their own, so a lookup by any one of
        /// them alone can use an index.
        /// </summary>
        [Indexed]
        public string LinkTable
        {
            get
            {
                return _linkTable;
            }

            set
            {
                SetPropertyValue(nameof(LinkTable), ref _linkTable, value);
            }
        }

        [Indexed]
        public System.Guid LinkGuid
        {
            get
            {
                return fLinkGuid;
            }

            set
            {
                // Unlike the other setters this passes the LinkGuid operand from Fields rather
                // than a nameof string, so the first write to LinkGuid also creates the shared
                // FieldsClass.
                SetPropertyValue<System.Guid>(Fields.LinkGuid, ref fLinkGuid, value);
            }
        }

        [Indexed]
        public string LinkID
        {
            get
            {
                return _linkID;
            }

            set
            {
                SetPropertyValue(nameof(LinkID), ref _linkID, value);
            }
        }

        /// <summary>
        /// -1 is the value of SizeAttribute.Unlimited, so Value maps to unbounded text just like
        /// Comment.
        /// </summary>
        [Size(-1)]
        public string Value
        {
            get
            {
                return _value;
            }

            set
            {
                SetPropertyValue(nameof(Value), ref _value, value);
            }
        }

        /// <summary>
        /// Capped at 50 characters and indexed, so filters on the event name can use an index.
        /// </summary>
        [Size(50), Indexed]
        public string AuditEvent
        {
            get
            {
                return _auditEvent;
            }

            set
            {
                SetPropertyValue(nameof(AuditEvent), ref _auditEvent, value);
            }
        }

        [Size(SizeAttribute.Unlimited)]
        public string Comment
        {
            get
            {
                return _comment;
            }

            set
            {
                SetPropertyValue(nameof(Comment), ref _comment, value);
            }
        }

        public override string ToString()
        {
            // Null parts concatenate as empty text: AuditEvent "Delete" with a null Comment gives
            // "Delete: ", and both null give ": ".
            return AuditEvent + ": " + Comment;
        }

        public static FieldsClass Fields
        {
            get
            {
                // Created once and reused; the FieldsClass holds no row data, and each operand
                // getter builds a fresh OperandProperty on every read.
                if (_fields == null)
                {
                    _fields = new FieldsClass();
                }

                return _fields;
            }
        }

        /// <summary>
        /// The constants hold property names as plain strings, so renaming a property without
        /// updating its constant leaves the matching operand pointing at a name that no longer
        /// exists.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            /// <summary>
            ///     _iD Field.
            /// </summary>
            public const string IDFieldName = "ID";

            /// <summary>
            ///     _linkTable Field.
            /// </summary>
            public const string LinkTableFieldName = "LinkTable";

            public const string LinkGuidFieldName = "LinkGuid";

            /// <summary>
            ///     _linkID Field.
            /// </summary>
            public const string LinkIDFieldName = "LinkID";

            /// <summary>
            ///     _value Field.
            /// </summary>
            public const string ValueFieldName = "Value";

            /// <summary>
            ///     _auditEvent Field.
            /// </summary>
            public const string AuditEventFieldName = "AuditEvent";

            /// <summary>
            ///     _comment Field.
            /// </summary>
            public const string CommentFieldName = "Comment";

            public FieldsClass()
            {
            }

            /// <summary>
            /// Takes a property name and hands it to the base, which GetNestedName then uses when
            /// building each operand path below.
            /// </summary>
            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }

            public OperandProperty ID
            {
                get
                {
                    return new OperandProperty(GetNestedName(IDFieldName));
                }
            }

            public OperandProperty LinkTable
            {
                get
                {
                    return new OperandProperty(GetNestedName(LinkTableFieldName));
                }
            }

            public OperandProperty LinkGuid
            {
                get
                {
                    return new OperandProperty(GetNestedName(LinkGuidFieldName));
                }
            }

            public OperandProperty LinkID
            {
                get
                {
                    return new OperandProperty(GetNestedName(LinkIDFieldName));
                }
            }

            public OperandProperty Value
            {
                get
                {
                    return new OperandProperty(GetNestedName(ValueFieldName));
                }
            }

            public OperandProperty AuditEvent
            {
                get
                {
                    return new OperandProperty(GetNestedName(AuditEventFieldName));
                }
            }

            public OperandProperty Comment
            {
                get
                {
                    return new OperandProperty(GetNestedName(CommentFieldName));
                }
            }
        }
    }
}
