/*
 * Persists a sector lookup record in tblEntitySectorEltera with a caller-assigned integer key, a
 * title and an inactive flag, and renders as its title when shown as text.
 */
using DevExpress.Data;
using DevExpress.Xpo;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    [Persistent("tblEntitySectorEltera")]
    [ActiveFlagField("Inactive")]
    public class EntitySectorEltera : BaseObject
    {
        private string _title;
        private bool _inactive;
        private int fID;

        public EntitySectorEltera(UnitOfWork Session)
          : base(Session)
        {
        }

        public bool Inactive
        {
            get => _inactive;
            set => SetPropertyValue("Inactive", ref _inactive, value);
        }

        [Size(50)]
        [LookupColumn("Sector", ColumnSortOrder.Ascending)]
        [LookupDisplay]
        public string Title
        {
            get => _title;
            set => SetPropertyValue("Title", ref _title, value);
        }

        /// <summary>
        /// Key(false) turns off generation, so ID must be assigned before saving, and two sectors
        /// given the same ID clash on the primary key.
        /// </summary>
        [Key(false)]
        public int ID
        {
            get => fID;
            set => SetPropertyValue("ID", ref fID, value);
        }

        /// <summary>
        /// Returns null while Title is unset.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }
    }
}
