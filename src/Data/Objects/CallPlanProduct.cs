/*
 * Extends AgreementProduct with call-plan details: plan name, period and type, an import reference
 * and a linked vendor service product, all stored with OwnTable inheritance. The inherited
 * IsObsolete property, rather than an Inactive flag, is named as the active-flag field.
 */
#region

using Expand.Attributes.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

#endregion

namespace Expand.Data.Objects
{
    [MapInheritance(MapInheritanceType.OwnTable), ActiveFlagField("IsObsolete")]
    public class CallPlanProduct : AgreementProduct {
        public CallPlanProduct(UnitOfWork session) : base(session) { }
        private string _importRef;
        private string fPlanName;
        private int fPlanPeriod;
        private VendorServiceProduct fVendorServiceProduct;
        private string fPlanType;

        public override void AfterConstruction() {
            base.AfterConstruction();
        }

        /// <summary>
        /// The setters here pass literal names, so these strings must match the property names and
        /// the FieldsClass constants.
        /// </summary>
        [SizeAttribute(50)]
        public string PlanName {
            get {
                return fPlanName;
            }
            set {
                SetPropertyValue<string>("PlanName", ref fPlanName, value);
            }
        }

        public int PlanPeriod {
            get {
                return fPlanPeriod;
            }
            set {
                SetPropertyValue<int>("PlanPeriod", ref fPlanPeriod, value);
            }
        }

        /// <summary>
        /// ImportRef has no FieldsClass constant or operand, so criteria on it name it as a string.
        /// </summary>
        [SizeAttribute(50)]
        public string ImportRef {
            get {
                return _importRef;
            }
            set {
                SetPropertyValue<string>("ImportRef", ref _importRef, value);
            }
        }

        /// <summary>
        /// A reference to another persistent object, written through SetPropertyValue like the
        /// scalar fields. It also has no operand in FieldsClass.
        /// </summary>
        public VendorServiceProduct VendorServiceProduct {
            get {
                return fVendorServiceProduct;
            }
            set {
                SetPropertyValue<VendorServiceProduct>("VendorServiceProduct", ref fVendorServiceProduct, value);
            }
        }

        [SizeAttribute(50)]
        public string PlanType {
            get {
                return fPlanType;
            }
            set {
                SetPropertyValue<string>("PlanType", ref fPlanType, value);
            }
        }

        #region Fields
        private static FieldsClass _Fields;
        /// <summary>
        /// Hides AgreementProduct.Fields, so CallPlanProduct.Fields returns the derived FieldsClass
        /// with the plan operands as well as the inherited ones. It is created once on first
        /// access.
        /// </summary>
        public new static FieldsClass Fields {
            get {
                if (_Fields == null)
                    _Fields = new FieldsClass();
                return _Fields;
            }
        }
        /// <summary>
        /// Inherits every AgreementProduct constant and operand and adds the plan fields by name,
        /// nesting them through GetNestedName.
        /// </summary>
        public new class FieldsClass : AgreementProduct.FieldsClass {
            public const string PlanNameFieldName = "PlanName";

            public const string PlanPeriodFieldName = "PlanPeriod";

            public const string PlanTypeFieldName = "PlanType";

            public FieldsClass() {
            }

            public FieldsClass(string propertyName) : base(propertyName) {
            }

            public OperandProperty PlanName {
                get {
                    return new OperandProperty(GetNestedName(PlanNameFieldName));
                }
            }

            public OperandProperty PlanPeriod {
                get {
                    return new OperandProperty(GetNestedName(PlanPeriodFieldName));
                }
            }

            public OperandProperty PlanType {
                get {
                    return new OperandProperty(GetNestedName(PlanTypeFieldName));
                }
            }
        }
        #endregion
    }
}
