namespace Expand.Data.Objects
{
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
    using global::Expand.Attributes.Data;

    [AuditExcludeClass]
    [Persistent("tblLogSMSMessage")]
    public class LogSMSMessage : BaseObject
    {
        private int _iD;
        private string _sentTo;
        private string _body;
        private string _msgId;
        /// <summary>
        /// Shared by all instances and null until Fields is first read.
        /// </summary>
        private static FieldsClass fFields;

        public LogSMSMessage(UnitOfWork Session)
            : base(Session)
        {
        }

        /// <summary>
        /// XPO calls this only for objects newly created in code, not for rows loaded from the
        /// database; here it adds nothing beyond the base.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// Key(true) lets XPO assign the identity on first save, so the value is 0 before then.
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
        /// 50 characters is the width of the recipient column.
        /// </summary>
        [Size(50)]
        public string SentTo
        {
            get
            {
                return _sentTo;
            }

            set
            {
                SetPropertyValue(nameof(SentTo), ref _sentTo, value);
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

        /// <summary>
        /// Holds up to 250 characters; nothing in this class assigns it, so it stays null until set
        /// from outside.
        /// </summary>
        [Size(250)]
        public string MsgId
        {
            get
            {
                return _msgId;
            }

            set
            {
                SetPropertyValue(nameof(MsgId), ref _msgId, value);
            }
        }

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
        ///     Fields Helper Class.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            /// <summary>
            /// Each constant must equal its property name. The setters use nameof, so renaming a
            /// property updates its setter but not these strings.
            /// </summary>
            public const string IDFieldName = "ID";

            /// <summary>
            ///     _sentTo Field.
            /// </summary>
            public const string SentToFieldName = "SentTo";

            /// <summary>
            ///     _body Field.
            /// </summary>
            public const string BodyFieldName = "Body";

            /// <summary>
            ///     _msgId Field.
            /// </summary>
            public const string MsgIdFieldName = "MsgId";

            /// <summary>
            ///     Initializes a new instance of the <see cref="FieldsClass" /> class.
            /// </summary>
            public FieldsClass()
            {
            }

            /// <summary>
            ///     Initializes a new instance of the <see cref="FieldsClass" /> class.
            /// </summary>
            /// <param name="propertyName">Property Name.</param>
            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }

            /// <summary>
            /// Each read builds a new OperandProperty, so separate criteria never share one operand
            /// instance.
            /// </summary>
            public OperandProperty ID
            {
                get
                {
                    return new OperandProperty(GetNestedName(IDFieldName));
                }
            }

            /// <summary>
            ///     _sentTo Field.
            /// </summary>
            public OperandProperty SentTo
            {
                get
                {
                    return new OperandProperty(GetNestedName(SentToFieldName));
                }
            }

            /// <summary>
            ///     _body Field.
            /// </summary>
            public OperandProperty Body
            {
                get
                {
                    return new OperandProperty(GetNestedName(BodyFieldName));
                }
            }

            public OperandProperty MsgId
            {
                get
                {
                    return new OperandProperty(GetNestedName(MsgIdFieldName));
                }
            }
        }
    }
}
