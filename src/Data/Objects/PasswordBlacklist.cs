namespace Expand.Data.Objects
{
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
    using global::Expand.Attributes.Data;

    /// <summary>
    ///     Password Blacklist object
    /// </summary>
    [AuditExcludeClass]
    [Persistent("tblPasswordBlacklist")]
    public class PasswordBlacklist : BaseObject
    {
        private string _password;
        /// <summary>
        /// The new keyword hides any same-named member of BaseObject, so calls through
        /// PasswordBlacklist.Fields get this class's helper.
        /// </summary>
        private new static FieldsClass _Fields;

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="PasswordBlacklist" /> class.
        /// </summary>
        /// <param name="Session">
        ///     The session.
        /// </param>
        public PasswordBlacklist(UnitOfWork Session)
            : base(Session)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Abstract After Construction Method.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets or sets Password.
        /// </summary>
        [Size(100), Key(false)]
        public string Password
        {
            get
            {
                return _password;
            }

            set
            {
                SetPropertyValue(nameof(Password), ref _password, value);
            }
        }

        #endregion

        /// <summary>
        ///     Fields.
        /// </summary>
        public new static FieldsClass Fields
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
        ///     Fields Helper Class.
        /// </summary>
        public new class FieldsClass : BaseObject.FieldsClass
        {
            #region Constructors

            /// <summary>
            ///     Initializes a new instance of the <see cref="FieldsClass" /> class.
            /// </summary>
            public FieldsClass()
            {
            }

            /// <summary>
            ///     Initializes a new instance of the <see cref="FieldsClass" /> class.
            /// </summary>
            /// <param name="propertyName">
            ///     Name of the property.
            /// </param>
            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }

            #endregion

            /// <summary>
            ///     Password Field
            /// </summary>
            public OperandProperty Password
            {
                get
                {
                    // Uses an inline name, so a rename of Password must be made here too.
                    return new OperandProperty(GetNestedName("Password"));
                }
            }
        }
    }
}
