/*
 * Gives criteria code typed handles for BankBSB's persistent properties. The static Fields
 * instance is built on first read with no prefix and then reused. A FieldsClass built with a
 * property name serves as a nested path when another class refers to BankBSB. Each handle getter
 * makes a new OperandProperty from a name constant, passed through GetNestedName so any prefix is
 * applied.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using Expand.Attributes.Data;
namespace Expand.Data.Objects {
    public partial class BankBSB {
        /// <summary>
        /// Cache for the root field set; it stays null until Fields is first read.
        /// </summary>
        private static FieldsClass fFields;

        public static FieldsClass Fields
        {
            get
            {
                if (ReferenceEquals(fFields, null))
                    fFields = new FieldsClass();
                return fFields;
            }
        }

        public class FieldsClass : BaseObjectWithID.FieldsClass {
            #region Constants...
            /// <summary>
            /// These constants must equal the property names declared in the other BankBSB parts,
            /// because criteria resolve properties by these strings, not by the C# members.
            /// </summary>
            public const string BSBFieldName = "BSB";
            public const string BankCodeFieldName = "BankCode";
            public const string BankNameFieldName = "BankName";
            public const string AddressFieldName = "Address";
            public const string SuburbFieldName = "Suburb";
            public const string StateFieldName = "State";
            public const string PostCodeFieldName = "PostCode";
            public const string BranchFieldName = "Branch";
            #endregion

            #region Constructors...
            public FieldsClass()
            {
            }

            /// <summary>
            /// Used when BankBSB is reached through a reference property; the given name becomes
            /// the prefix of every handle this instance creates.
            /// </summary>
            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }
            #endregion

            #region Properties...
            /// <summary>
            /// Returns a fresh OperandProperty on each read, so callers may keep or combine it
            /// without affecting later reads.
            /// </summary>
            public OperandProperty BSB 						// string
            {
                get { return new OperandProperty(GetNestedName(BSBFieldName)); }
            }

            public OperandProperty BankCode 						// string
            {
                get { return new OperandProperty(GetNestedName(BankCodeFieldName)); }
            }

            public OperandProperty BankName 						// string
            {
                get { return new OperandProperty(GetNestedName(BankNameFieldName)); }
            }

            public OperandProperty Address 						// string
            {
                get { return new OperandProperty(GetNestedName(AddressFieldName)); }
            }

            public OperandProperty Suburb 						// string
            {
                get { return new OperandProperty(GetNestedName(SuburbFieldName)); }
            }

            public OperandProperty State 						// string
            {
                get { return new OperandProperty(GetNestedName(StateFieldName)); }
            }

            public OperandProperty PostCode 						// string
            {
                get { return new OperandProperty(GetNestedName(PostCodeFieldName)); }
            }

            public OperandProperty Branch 						// string
            {
                get { return new OperandProperty(GetNestedName(BranchFieldName)); }
            }
            #endregion
        }

    }
}
