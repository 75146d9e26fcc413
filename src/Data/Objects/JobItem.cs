/*
 * Maps job work items to tblJobItem, each holding a reference to its parent Job, a web flag and a
 * free-text note. Setters pass literal property names to SetPropertyValue so XPO tracks changes.
 * The nested FieldsClass builds criteria operands, including a nested Job field set for filtering
 * items by properties of their job.
 */
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace Expand.Data.Objects
{
    [Persistent("tblJobItem")]
    public class JobItem : BaseObject
    {
        Job _job;
        /// <summary>
        /// Stored as the ServiceID foreign key, and the named association ties this reference to
        /// its counterpart on Job, so XPO keeps that job's item collection in step when the
        /// reference changes.
        /// </summary>
        [Persistent("ServiceID")]
        [Association(@"Job-WorkItems")]
        public Job Job
        {
            get
            {
                return _job;
            }
            set
            {
                SetPropertyValue<Job>("Job", ref _job, value);
            }
        }
        int _iD;
        /// <summary>
        /// The database generates the key, which is stored in the ItemID column.
        /// </summary>
        [Key(true)]
        [Persistent("ItemID")]
        public int ID
        {
            get
            {
                return _iD;
            }
            set
            {
                SetPropertyValue<int>("ID", ref _iD, value);
            }
        }
        bool _web;
        public bool Web
        {
            get
            {
                return _web;
            }
            set
            {
                SetPropertyValue<bool>("Web", ref _web, value);
            }
        }
        string _note;
        /// <summary>
        /// With an unlimited size, XPO uses a large text column instead of the default string
        /// length, and the column is named CallerDescription.
        /// </summary>
        [Size(SizeAttribute.Unlimited)]
        [Persistent("CallerDescription")]
        public string Note
        {
            get
            {
                return _note;
            }
            set
            {
                SetPropertyValue<string>("Note", ref _note, value);
            }
        }

        public JobItem(UnitOfWork Session) : base(Session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        public override string ToString()
        {
            // The note serves as the display text and is null for a new item until a note is set.
            return Note;
        }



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

        public class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass()
            {
            }



            public FieldsClass(string propertyName) : base(propertyName)
            {
            }

            /// <summary>
            /// Returns a Job field set rooted at "Job", so criteria built from it address the
            /// related job's properties through this reference.
            /// </summary>
            public Job.FieldsClass Job
            {
                get { return new Job.FieldsClass(GetNestedName("Job")); }
            }

            public OperandProperty ID
            {
                get { return new OperandProperty(GetNestedName("ID")); }
            }

            public OperandProperty Web
            {
                get { return new OperandProperty(GetNestedName("Web")); }
            }

            public OperandProperty Note
            {
                get { return new OperandProperty(GetNestedName("Note")); }
            }
        }
        private static FieldsClass _fields;

    }
}
