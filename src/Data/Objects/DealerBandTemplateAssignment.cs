/*
 * Maps the table tblDealerBandTemplateAssignment as an XPO object that ties one Dealer to one
 * DealerBandTemplate from EffectiveFrom until an optional EffectiveTill. Every setter stores its
 * value through SetPropertyValue in the UnitOfWork passed to the constructor.
 * ToDealerBandTemplateAssignmentInfo copies the current values into an info object on its first
 * call and returns that same object afterwards. The nested FieldsClass builds criteria operands
 * and nested paths for queries on these properties.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace Expand.Data.Objects {
    [PersistentAttribute("tblDealerBandTemplateAssignment")]
    public class DealerBandTemplateAssignment : BaseObjectWithID {
        private Dealer fDealer;
        private DealerBandTemplate fTemplate;
        /// <summary>
        /// Nullable, so an assignment can be saved with no end date.
        /// </summary>
        private DateTime? fEffectiveTill;
        private DateTime fEffectiveFrom;
        /// <summary>
        /// Filled by the first call to ToDealerBandTemplateAssignmentInfo; no setter here clears
        /// it, so later calls return the values read at that first call.
        /// </summary>
        private DealerBandTemplateAssignmentInfo fDealerBandTemplateAssignment;

        public DealerBandTemplateAssignment(UnitOfWork session) : base(session) { }

        public DateTime EffectiveFrom {
            get => fEffectiveFrom;
            set {
                // An equal date returns before SetPropertyValue, so assigning the same value again
                // records no change.
                if (fEffectiveFrom.Equals(value)) {
                    return;
                }

                // EffectiveFrom is stored through SetPropertyValue, as a plain (non-delayed) property.
                SetPropertyValue(nameof(EffectiveFrom), ref fEffectiveFrom, value);
            }
        }

        public DateTime? EffectiveTill {
            get => fEffectiveTill;
            set => SetPropertyValue(nameof(EffectiveTill), ref fEffectiveTill, value);
        }

        public DealerBandTemplate Template {
            get => fTemplate;
            set => SetPropertyValue(nameof(Template), ref fTemplate, value);
        }

        /// <summary>
        /// XPO pairs this reference with the member on the Dealer side that carries the same
        /// association name.
        /// </summary>
        [Association("DealerBandTemplateAssignment")]
        public Dealer Dealer {
            get => fDealer;
            set => SetPropertyValue(nameof(Dealer), ref fDealer, value);
        }
        
        /// <summary>
        /// Returns the cached snapshot if there is one; otherwise builds it from ID, the two dates
        /// and the converted Template, and stores it for every later call.
        /// </summary>
        internal DealerBandTemplateAssignmentInfo ToDealerBandTemplateAssignmentInfo() {
            if (fDealerBandTemplateAssignment == null) {
                fDealerBandTemplateAssignment = new DealerBandTemplateAssignmentInfo() {
                    ID = ID,
                    EffectiveFrom = EffectiveFrom,
                    EffectiveTill = EffectiveTill,
                    Template = Template?.ToDealerBandTemplateInfo()
                };
            }
            // The same instance goes to every caller, so a change one caller makes to it is seen
            // by the others.
            return fDealerBandTemplateAssignment;
        }

        #region declarations

        static FieldsClass fFields;
        /// <summary>
        /// Built on first access and reused, so the constants and operands always come from one
        /// root instance with no path prefix.
        /// </summary>
        public static FieldsClass Fields => fFields ?? (fFields = new FieldsClass());
        public new class FieldsClass : BaseObjectWithID.FieldsClass {
            public const string EffectiveFromFieldName = nameof(EffectiveFrom);
            public const string EffectiveTillFieldName = nameof(EffectiveTill);
            public const string TemplateFieldName = nameof(Template);
            public const string DealerFieldName = nameof(Dealer);

            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }

            /// <summary>
            /// GetNestedName adds this name to the path given to the constructor, so the root
            /// yields "EffectiveFrom" and a nested instance yields the longer dotted path.
            /// </summary>
            public OperandProperty EffectiveFrom => new OperandProperty(GetNestedName(EffectiveFromFieldName));
            public OperandProperty EffectiveTill => new OperandProperty(GetNestedName(EffectiveTillFieldName));
            /// <summary>
            /// Returns the template's own FieldsClass, so criteria can reach properties of the
            /// referenced template through the Template path.
            /// </summary>
            public DealerBandTemplate.FieldsClass Template => new DealerBandTemplate.FieldsClass(GetNestedName(TemplateFieldName));
            public Dealer.FieldsClass Dealer => new Dealer.FieldsClass(GetNestedName(DealerFieldName));
        }
        #endregion
    }
}
