/*
 * Defines a persistent record, stored in tblVendorServiceProductAlias, that pairs an alias
 * commission code and a longer alias key with a real commission code, plus an Inactive flag.
 * Setters go through SetPropertyValue so the session tracks changes. The static Fields accessor
 * lazily builds a FieldsClass whose operands name these properties for criteria.
 */
using Expand.Attributes.Data;
using DevExpress.Xpo;

namespace Expand.Data.Objects
    {
    [ActiveFlagField( "Inactive" )]
    [Persistent( "tblVendorServiceProductAlias" )]
    public class VendorServiceProductAlias : BaseObjectWithID
        {
        private string fAliasCommissionCode;
        private string fAliasKey;
        private bool fInactive;
        private string fRealCommissionCode;
        private static FieldsClass fFields;

        public VendorServiceProductAlias(UnitOfWork session) : base(session)
            {
            }

        public bool Inactive
            {
            get => fInactive;
            set => SetPropertyValue( nameof(Inactive), ref fInactive, value );
            }

        /// <summary>
        /// AliasCommissionCode and AliasKey are indexed, so lookups by either can use a database
        /// index; RealCommissionCode is not indexed.
        /// </summary>
        [Size( 100 )]
        [Indexed]
        public string AliasCommissionCode
            {
            get => fAliasCommissionCode;
            set => SetPropertyValue( nameof(AliasCommissionCode), ref fAliasCommissionCode, value );
            }

        [Size( 100 )]
        public string RealCommissionCode
            {
            get => fRealCommissionCode;
            set => SetPropertyValue( nameof(RealCommissionCode), ref fRealCommissionCode, value );
            }

        /// <summary>
        /// Allows up to 500 characters, five times the room given to either commission code.
        /// </summary>
        [Size( 500 )]
        [Indexed]
        public string AliasKey
            {
            get => fAliasKey;
            set => SetPropertyValue( nameof(AliasKey), ref fAliasKey, value );
            }

        /// <summary>
        /// Created on first use and reused afterwards. The new modifier hides the base class's
        /// Fields, so the members declared here can be reached from it.
        /// </summary>
        public new static FieldsClass Fields => fFields ?? ( fFields = new FieldsClass() );

        public new class FieldsClass : BaseObjectWithID.FieldsClass
            {
            public const string InactiveFieldName          = "Inactive";
            public const string AliasCommissionCodeFieldName   = "AliasCommissionCode";
            public const string RealCommissionCodeFieldName = "RealCommissionCode";
            public const string AliasKeyFieldName          = "AliasKey";


            public FieldsClass()
                {
                }

            public FieldsClass(string propertyName) : base(propertyName)
                {
                }

            /// <summary>
            /// Each call returns a new operand for the property name passed through GetNestedName.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty Inactive => new DevExpress.Data.Filtering.OperandProperty( GetNestedName( InactiveFieldName ) );

            public DevExpress.Data.Filtering.OperandProperty AliasCommissionCode => new DevExpress.Data.Filtering.OperandProperty( GetNestedName( AliasCommissionCodeFieldName ) );
            
            public DevExpress.Data.Filtering.OperandProperty RealCommissionCode => new DevExpress.Data.Filtering.OperandProperty( GetNestedName( RealCommissionCodeFieldName ) );

            public DevExpress.Data.Filtering.OperandProperty AliasKey => new DevExpress.Data.Filtering.OperandProperty( GetNestedName( AliasKeyFieldName ) );

            }
        }
    }
