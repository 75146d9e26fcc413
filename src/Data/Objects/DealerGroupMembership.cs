/*
 * Maps the table tblDealerGroupMembership: each row links one Dealer to one DealerGroup through
 * the LocationID and GroupID columns, with a generated integer key. The two references are the
 * single-object ends of the associations "Dealer-DealerGroups" and "DealerGroup-Dealers". Fields
 * exposes operands for the key and nested FieldsClass paths into both linked objects.
 */
using DevExpress.Xpo;

namespace Expand.Data.Objects {
    [PersistentAttribute("tblDealerGroupMembership")]
    public class DealerGroupMembership : BaseObject {
        private int fID = 0;
        private Dealer _dealer;
        private DealerGroup _dealerGroup;

        /// <summary>
        /// Key(true) has XPO generate the ID, so it stays 0 until the row is saved.
        /// </summary>
        [Key(true)]
        public int ID {
            get => fID;
            set => SetPropertyValue(nameof(ID), ref fID, value);
        }

        /// <summary>
        /// The column is LocationID even though the property is Dealer, so raw SQL against the
        /// table must use LocationID.
        /// </summary>
        [Persistent("LocationID")]
        [Association("Dealer-DealerGroups")]
        public Dealer Dealer {
            get => _dealer;
            set => SetPropertyValue(nameof(Dealer), ref _dealer, value);
        }

        /// <summary>
        /// Stored in GroupID; the association name matches DealerGroup.DealerLinks, which lists
        /// these rows.
        /// </summary>
        [Persistent("GroupID")]
        [Association("DealerGroup-Dealers")]
        public DealerGroup DealerGroup {
            get => _dealerGroup;
            set => SetPropertyValue(nameof(DealerGroup), ref _dealerGroup, value);
        }

        #region declarations

        static FieldsClass _fields;
        public new static FieldsClass Fields => _fields ?? (_fields = new FieldsClass());

        public new class FieldsClass : BaseObject.FieldsClass {
            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }


            /// <summary>
            /// Literal names here must track the property names by hand, because this FieldsClass
            /// has no nameof constants.
            /// </summary>
            public DevExpress.Data.Filtering.OperandProperty ID => new DevExpress.Data.Filtering.OperandProperty(GetNestedName("ID"));
            public Dealer.FieldsClass Dealer => new Dealer.FieldsClass(GetNestedName("Dealer"));
            public DealerGroup.FieldsClass DealerGroup => new DealerGroup.FieldsClass(GetNestedName("DealerGroup"));
        }
        #endregion
        public DealerGroupMembership(DevExpress.Xpo.UnitOfWork Session) : base(Session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        public override string ToString() {
            return "'";
        }
    }
}
