/*
 * Maps service-level agreement records to tblJobSLA. Each record holds a code, a title, an hour
 * response value, a queue weight, an all-hours flag and an inactive flag. Each property stores
 * into its backing field through SetPropertyValue with a literal name, so XPO records the change.
 * The nested FieldsClass gives criteria operands for every property, and the lookup attributes on
 * Code and Title set them up as two ordered lookup columns.
 */
using DevExpress.Xpo;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    [Persistent("tblJobSLA")]
    [ActiveFlagField(nameof(Inactive))]
    public class JobSLA : BaseObject
    {

        private bool fAllHours;
        /// <summary>
        /// The column name begins with a digit, so the Persistent attribute maps it explicitly onto
        /// AllHours, which is a valid C# identifier.
        /// </summary>
        [Persistent("247hour")]
        public bool AllHours
        {
            get
            { return fAllHours; }
            set
            { SetPropertyValue<bool>("AllHours", ref fAllHours, value); }
        }


        private string fCode;
        /// <summary>
        /// Limited to 50 characters in the column, and shown as the first lookup column with a
        /// width of 60.
        /// </summary>
        [Size(50)]
        [LookupDisplay()]
        [LookupColumn(nameof(Code), Width = 60, Order = 1)]
        public string Code
        {
            get
            { return fCode; }
            set
            { SetPropertyValue<string>("Code", ref fCode, value); }
        }


        private int fHourResponse;
        /// <summary>
        /// Held as a whole number, and this class places no range on it.
        /// </summary>
        public int HourResponse
        {
            get
            { return fHourResponse; }
            set
            { SetPropertyValue<int>("HourResponse", ref fHourResponse, value); }
        }


        private int fID;
        [Key(true)]
        public int ID
        {
            get
            { return fID; }
            set
            { SetPropertyValue<int>("ID", ref fID, value); }
        }


        private int fQueueWeight;
        public int QueueWeight
        {
            get
            { return fQueueWeight; }
            set
            { SetPropertyValue<int>("QueueWeight", ref fQueueWeight, value); }
        }


        private string fTitle;
        /// <summary>
        /// Shown under the caption "SLA" as the second lookup column and sorted ascending, so
        /// lookups list SLAs in title order.
        /// </summary>
        [Size(50)]
        [LookupColumn("SLA", ColumnSortOrder.Ascending, Order = 2)]
        public string Title
        {
            get
            { return fTitle; }
            set
            { SetPropertyValue<string>("Title", ref fTitle, value); }
        }

        /// <summary>
        /// Starts as false, so a newly created SLA is not inactive until this is set.
        /// </summary>
        private bool _inactive;
        public bool Inactive
        {
            get
            {
                return _inactive;
            }
            set
            {
                SetPropertyValue<bool>("Inactive", ref _inactive, value);
            }
        }

        public JobSLA(UnitOfWork Session) : base(Session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        public override string ToString()
        {
            // Returns the title, which is null on a new record until one is set.
            return this.Title;
        }



        /// <summary>
        /// The instance is created on first use and shared by all callers, while each operand
        /// getter still returns a new OperandProperty.
        /// </summary>
        public static FieldsClass Fields
        {
            get
            {
                if (_fields == null)
                {
                    _fields = new FieldsClass();
                }
                return _fields;
            }
        }

        /// <summary>
        /// The string constructor lets a referencing class nest these fields under its own property
        /// name, as JobItem does for Job.
        /// </summary>
        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }



            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            public OperandProperty AllHours
            {
                get { return new OperandProperty(GetNestedName("AllHours")); }
            }

            public OperandProperty Code
            {
                get { return new OperandProperty(GetNestedName("Code")); }
            }

            public OperandProperty HourResponse
            {
                get { return new OperandProperty(GetNestedName("HourResponse")); }
            }

            public OperandProperty ID
            {
                get { return new OperandProperty(GetNestedName("ID")); }
            }

            public OperandProperty QueueWeight
            {
                get { return new OperandProperty(GetNestedName("QueueWeight")); }
            }

            public OperandProperty Title
            {
                get { return new OperandProperty(GetNestedName("Title")); }
            }

            public OperandProperty Inactive
            {
                get { return new OperandProperty(GetNestedName("Inactive")); }
            }
        }
        private static FieldsClass _fields;

    }

}
