/*
 * Holds a named, ordered group of sale statuses with an inactive flag, stored through XPO. Its
 * Statuses collection is the other side of SaleStatus.Category. On each read, if that collection
 * has no sorting, an ascending sort on SaleStatus.Order is added, so the statuses list in their
 * configured order.
 */
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.ComponentModel;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    /// <summary>
    /// Stored in tblSaleStatusCategory, with Title as the default property and Inactive as the
    /// active flag.
    /// </summary>
    [Persistent("tblSaleStatusCategory")]
    [DefaultProperty("Title")]
    [ActiveFlagField("Inactive")]
    public class SaleStatusCategory : BaseObject
    {
        public SaleStatusCategory(UnitOfWork Session) : base(Session) { }
        /// <summary>
        /// Returns Title, which SaleStatus also reads for CategoryTitle and for its DisplayName
        /// prefix.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }
        private bool fInactive;
        private string fTitle;
        private int fID;
        private int fOrder;

        [Key(true)]
        public int ID
        {
            get
            {
                return fID;
            }
            set
            {
                SetPropertyValue<int>("ID", ref fID, value);
            }
        }

        public int Order
        {
            get { return fOrder; }
            set { SetPropertyValue(Fields.Order.PropertyName, ref fOrder, value); }
        }

        /// <summary>
        /// Limited to 100 characters in storage.
        /// </summary>
        [Size(100)]
        public string Title
        {
            get
            {
                return fTitle;
            }
            set
            {
                SetPropertyValue<string>("Title", ref fTitle, value);
            }
        }

        public bool Inactive
        {
            get
            {
                return fInactive;
            }
            set
            {
                SetPropertyValue<bool>("Inactive", ref fInactive, value);
            }
        }
        [Association]
        public XPCollection<SaleStatus> Statuses
        {
            get
            {
                // Because of the Count check, the sort is added only while the collection has no
                // sorting; any sorting already set by a caller is kept as it is.
                var ret = GetCollection<SaleStatus>(nameof(Statuses));
                if (ret != null && ret.Sorting.Count == 0)
                    ret.Sorting.Add(new SortProperty(SaleStatus.Fields.Order, DevExpress.Xpo.DB.SortingDirection.Ascending));
                return ret;
            }
        }

        /// <summary>
        /// Created on the first access of Fields and then shared by every caller.
        /// </summary>
        private static FieldsClass _Fields;
        public static new FieldsClass Fields
        {
            get
            {
                if (_Fields == null)
                    _Fields = new FieldsClass();
                return _Fields;
            }
        }


        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass() : base() { }
            public FieldsClass(string propertyName) : base(propertyName) { }

            /// <summary>
            /// Only Title has a named constant. The other operands pass literal names, which must
            /// stay equal to the property names.
            /// </summary>
            public const string TitleFieldName = "Title";


            public OperandProperty ID { get { return new OperandProperty(GetNestedName("ID")); } }
            public OperandProperty Order { get { return new OperandProperty(GetNestedName("Order")); } }
            public OperandProperty Title { get { return new OperandProperty(GetNestedName(TitleFieldName)); } }
            public OperandProperty Inactive { get { return new OperandProperty(GetNestedName("Inactive")); } }

        }
    }
}
