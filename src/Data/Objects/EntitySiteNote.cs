/*
 * Stores a free-text note for a client Entity in tblEntitySiteNote, with the key held in column
 * NID and the client in column CLID. The shared Fields instance builds criteria operands for these
 * properties. Its Client member returns Entity's own field set built from the nested name of
 * Client, so criteria can reach the client's properties.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;


namespace Expand.Data.Objects
{
    /// <summary>
    /// Site specefic note
    /// </summary>
    [Persistent("tblEntitySiteNote")]
    public class EntitySiteNote : BaseObject
    {
        #region Class Constructors

        public EntitySiteNote(UnitOfWork Session)
          : base(Session)
        {
        }
        #endregion

        /// <summary>
        /// Backs ID, which is stored as NID and generated on insert rather than supplied by
        /// callers.
        /// </summary>
        private int fID;
        /// <summary>
        /// NID
        /// </summary>
        [Key(true), Persistent("NID")]
        public int ID
        {
            get
            {
                return fID;
            }
            set
            {
                SetPropertyValue("ID", ref fID, value);
            }
        }
        /// <summary>
        /// The association name ties this reference to the client's collection of site notes.
        /// </summary>
        private Entity fClient;
        /// <summary>
        /// Client Entity relationship
        /// </summary>
        [Persistent("CLID"), Association("Client-SiteNotes", typeof(Entity))]
        public Entity Client
        {
            get
            {
                return fClient;
            }
            set
            {
                SetPropertyValue("Client", ref fClient, value);
            }
        }

        /// <summary>
        /// Size(-1) removes the length limit, so Comment maps to an unbounded text column named
        /// Detail.
        /// </summary>
        private string fComment;
        /// <summary>
        ///     Note : Comment
        /// </summary>
        [Persistent("Detail"), Size(-1)]
        public string Comment
        {
            get { return fComment; }
            set { SetPropertyValue("Comment", ref fComment, value); }
        }

        private static FieldsClass _fields;
        public static FieldsClass Fields
        {
            get
            {
                // Built on first access and then reused; the check takes no lock, so two threads
                // arriving together may each build one, but both build the same operands.
                if (ReferenceEquals(_fields, null)) _fields = new FieldsClass();
                return _fields;
            }
        }
        public new class FieldsClass : BaseObject.FieldsClass
        {
            public FieldsClass() { }
            /// <summary>
            /// This overload lets another class's field set root these operands under a property
            /// path through GetNestedName.
            /// </summary>
            public FieldsClass(string propertyName) : base(propertyName) { }
            public OperandProperty ID { get { return new OperandProperty(base.GetNestedName("ID")); } }
            /// <summary>
            /// Returns a new Entity field set built from the nested name of Client, letting
            /// criteria walk from a note into its client.
            /// </summary>
            public Data.Objects.Entity.FieldsClass Client { get { return new Data.Objects.Entity.FieldsClass(base.GetNestedName("Client")); } }
            public OperandProperty Comment { get { return new OperandProperty(base.GetNestedName("Comment")); } }
        }
    }
}
