/*
 * Persists a business unit lookup record in tblEntityElteraBusinessUnit with a caller-assigned
 * string key, a title and an inactive flag. Each setter goes through SetPropertyValue so the
 * owning UnitOfWork tracks the change.
 */
using DevExpress.Data;
using DevExpress.Xpo;
using Expand.Attributes.Data;

namespace Expand.Data.Objects
{
    [Persistent("tblEntityElteraBusinessUnit")]
    [ActiveFlagField("Inactive")]
    public class EntityElteraBusinessUnit : BaseObject
    {
        private bool _inactive;
        private string _title;
        private string _id;

        public EntityElteraBusinessUnit(UnitOfWork session) : base(session)
        {
        }

        /// <summary>
        /// The key is not generated, so Id must be set before the object is saved, and it holds at
        /// most five characters.
        /// </summary>
        [Key(autoGenerate: false)]
        [Size(5)]
        public string Id
        {
            get => _id;
            set => SetPropertyValue(nameof(Id), ref _id, value);
        }

        [Size(50)]
        [LookupColumn("Business Unit", ColumnSortOrder.Ascending)]
        [LookupDisplay]
        public string Title
        {
            get => _title;
            set => SetPropertyValue(nameof(Title), ref _title, value);
        }

        public bool Inactive
        {
            get => _inactive;
            set => SetPropertyValue(nameof(Inactive), ref _inactive, value);
        }
    }
}
