/*
 * Maps a SIM serial row in tblMobSimCardSerial to XPO. Its serial number is stored in the SN
 * column, and it has an optional link to a MobileContract. IsSold is derived from that link in two
 * ways. In memory, the getter checks the reference. In queries, the PersistentAlias expression
 * evaluates the same condition from the stored contract column. Fields supplies typed criteria
 * paths, including a nested path into MobileContract.
 */
using DevExpress.Data;
using Expand.Attributes.Data;
using DevExpress.Xpo;

namespace Expand.Data.Objects
{
    [Persistent("tblMobSimCardSerial")]
    public class MobileSimCard : BaseObject
    {
        int _iD;
        string _serialNumber;
        MobileContract _mobileContract;

        static FieldsClass _fields;

        [Key(true)]
        public int ID
        {
            get { return _iD; }
            set
            {
                SetPropertyValue(nameof(ID), ref _iD, value);
            }
        }

        /// <summary>
        /// Marked as the lookup display and as an ascending Serial column. ToString returns the
        /// same value, which is null when unset.
        /// </summary>
        [Persistent("SN"), LookupDisplay, LookupColumn("Serial", ColumnSortOrder.Ascending)]
        public string SerialNumber
        {
            get { return _serialNumber; }
            set
            {
                SetPropertyValue(nameof(SerialNumber), ref _serialNumber, value);
            }
        }

        public MobileContract MobileContract
        {
            get { return _mobileContract; }
            set
            {
                SetPropertyValue(nameof(MobileContract), ref _mobileContract, value);
            }
        }

        /// <summary>
        /// Read-only and backed by no field: true whenever a contract is attached. For example, a
        /// card whose MobileContract is null reports false.
        /// </summary>
        [PersistentAlias("Iif(MobileContract is null or MobileContract = 0,False,True)")]
        public bool IsSold { get { { if (MobileContract != null) return true; else return false; } } }

        public MobileSimCard(UnitOfWork Session) : base(Session) { }
        /// <summary>
        /// XPO calls this once for newly created cards, not for ones loaded from the database.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        public override string ToString()
        {
            return SerialNumber;
        }

        public static FieldsClass Fields
        {
            get
            {
                if (_fields == null)
                    _fields = new FieldsClass();
                return _fields;
            }
        }
        public new class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }

            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public DevExpress.Data.Filtering.OperandProperty ID { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName("ID")); } }

            public DevExpress.Data.Filtering.OperandProperty SerialNumber { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName("SerialNumber")); } }

            /// <summary>
            /// Returns MobileContract's own field set, rooted at "MobileContract", so criteria can
            /// reach the contract's properties.
            /// </summary>
            public MobileContract.FieldsClass MobileContract { get { return new MobileContract.FieldsClass(GetNestedName("MobileContract")); } }

            public DevExpress.Data.Filtering.OperandProperty IsSold { get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName("IsSold")); } }

        }
    }
}
