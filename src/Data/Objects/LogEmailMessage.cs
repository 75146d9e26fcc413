/*
 * Persists one log row per sent email in tblLogEmailMessage, holding recipients, subject, body,
 * attachment count, a size kept as a long, a server message id of up to 255 characters and an
 * unbounded transaction log. The class carries AuditExcludeClass. Setters go through
 * SetPropertyValue so the session tracks each change. The nested FieldsClass is reached through
 * the lazily created static Fields and builds OperandProperty criteria operands from literal
 * property names.
 */
namespace Expand.Data.Objects
{
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
    using global::Expand.Attributes.Data;

    [AuditExcludeClass]
    [Persistent("tblLogEmailMessage")]
    public class LogEmailMessage : BaseObject
    {
        private int _iD;
        /// <summary>
        /// Stored as one unbounded string; nothing in this class splits it, so any separator
        /// between addresses is left to the code that fills it.
        /// </summary>
        private string _recipients;
        private string _subject;
        private string _body;
        private int _attachmentCount;
        /// <summary>
        /// A long rather than an int, so sizes above int.MaxValue (2,147,483,647) still fit.
        /// </summary>
        private long fEmailSize;
        private string fServerMessageId;
        private string fTransactionLog;
        /// <summary>
        /// Shared across all instances and set on the first read of Fields.
        /// </summary>
        private static FieldsClass _Fields;

        public LogEmailMessage(UnitOfWork Session)
            : base(Session)
        {
        }

        /// <summary>
        /// Key(true) makes XPO generate the identity when the row is first saved, so a new object
        /// reads ID as 0 until then.
        /// </summary>
        [Key(true)]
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

        [Size(SizeAttribute.Unlimited)]
        public string Recipients
        {
            get
            {
                return _recipients;
            }

            set
            {
                SetPropertyValue(nameof(Recipients), ref _recipients, value);
            }
        }

        /// <summary>
        /// The column width is 250 characters, while ServerMessageId below allows 255.
        /// </summary>
        [Size(250)]
        public string Subject
        {
            get
            {
                return _subject;
            }

            set
            {
                SetPropertyValue(nameof(Subject), ref _subject, value);
            }
        }

        [Size(SizeAttribute.Unlimited)]
        public string Body
        {
            get
            {
                return _body;
            }

            set
            {
                SetPropertyValue(nameof(Body), ref _body, value);
            }
        }

        public int AttachmentCount
        {
            get
            {
                return _attachmentCount;
            }

            set
            {
                SetPropertyValue(nameof(AttachmentCount), ref _attachmentCount, value);
            }
        }

        public long EmailSize
        {
            get
            {
                return fEmailSize;
            }

            set
            {
                SetPropertyValue(nameof(EmailSize), ref fEmailSize, value);
            }
        }

        [Size(255)]
        public string ServerMessageId
        {
            get
            {
                return fServerMessageId;
            }

            set
            {
                SetPropertyValue(nameof(ServerMessageId), ref fServerMessageId, value);
            }
        }

        [Size(SizeAttribute.Unlimited)]
        public string TransactionLog
        {
            get
            {
                return fTransactionLog;
            }

            set
            {
                SetPropertyValue(nameof(TransactionLog), ref fTransactionLog, value);
            }
        }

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
        /// Operand names are written here as string literals rather than constants, so a renamed
        /// property needs its string changed by hand. Each getter returns a new OperandProperty on
        /// every call.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }

            /// <summary>
            /// The given property name goes to the base, which uses it as the path prefix for the
            /// operands built below.
            /// </summary>
            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }

            public OperandProperty ID
            {
                get
                {
                    return new OperandProperty(GetNestedName("ID"));
                }
            }

            public OperandProperty Recipients
            {
                get
                {
                    return new OperandProperty(GetNestedName("Recipients"));
                }
            }

            public OperandProperty Subject
            {
                get
                {
                    return new OperandProperty(GetNestedName("Subject"));
                }
            }

            public OperandProperty Body
            {
                get
                {
                    return new OperandProperty(GetNestedName("Body"));
                }
            }

            public OperandProperty AttachmentCount
            {
                get
                {
                    return new OperandProperty(GetNestedName("AttachmentCount"));
                }
            }

            public OperandProperty EmailSize
            {
                get
                {
                    return new OperandProperty(GetNestedName("EmailSize"));
                }
            }

            public OperandProperty Content
            {
                get
                {
                    return new OperandProperty(GetNestedName("Content"));
                }
            }
        }
    }
}
