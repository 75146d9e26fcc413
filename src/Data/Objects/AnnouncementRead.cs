/*
 * Stores a pairing of a user id and an announcement id as an auto-keyed row in
 * tblAnnouncementRead. Both ids are plain integers rather than object references, so no
 * association links this row to other objects and nothing here checks that the ids exist. Fields
 * supplies criteria operands by property name.
 */
using DevExpress.Xpo;

namespace Expand.Data.Objects {
    [Persistent("tblAnnouncementRead")]
    public class AnnouncementRead : BaseObject {

        public AnnouncementRead(UnitOfWork Session) : base(Session) {}

        private int fId;
        [Key(true)]
        public int Id {
            get => fId;
            set => this.SetPropertyValue(Fields.Id, ref fId, value);
        }
        private int fUserId;
        /// <summary>
        /// The column is named User, while code and criteria use UserId. The index supports lookups
        /// by this id.
        /// </summary>
        [Persistent("User")]
        [Indexed]
        public int UserId {
            get => fUserId;
            set => this.SetPropertyValue(Fields.UserId, ref fUserId, value);
        }
        private int fAnnouncementId;
        /// <summary>
        /// Mapped to the Announcement column. Each of the two ids has its own index rather than one
        /// index over the pair.
        /// </summary>
        [Persistent("Announcement")]
        [Indexed]
        public int AnnouncementId {
            get => fAnnouncementId;
            set => this.SetPropertyValue(Fields.AnnouncementId, ref fAnnouncementId, value);
        }

        #region Fields
        private static FieldsClass _Fields;
        /// <summary>
        /// Created on first read and shared by all callers.
        /// </summary>
        public static FieldsClass Fields => _Fields ?? (_Fields = new FieldsClass());
        public class FieldsClass : BaseObject.FieldsClass {

            public FieldsClass() { }
            public FieldsClass(string propertyName) : base(propertyName) { }

            public const string IdFieldName = nameof(Id);
            public DevExpress.Data.Filtering.OperandProperty Id {
                get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(IdFieldName)); }
            }
            public const string UserIdFieldName = nameof(UserId);
            public DevExpress.Data.Filtering.OperandProperty UserId {
                get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(UserIdFieldName)); }
            }
            public const string AnnouncementIdFieldName = nameof(AnnouncementId);
            public DevExpress.Data.Filtering.OperandProperty AnnouncementId {
                get { return new DevExpress.Data.Filtering.OperandProperty(GetNestedName(AnnouncementIdFieldName)); }
            }
        }
        #endregion Fields
    }
}
