/*
 * Links an Entity to a QuoteTool in tblEntityTBSPTLink, with a head entity, a site flag and a
 * customer number alongside. Only the Entity reference belongs to the named association;
 * HeadEntity is a plain reference. ToolName and ToString both read through Tool and yield null
 * when no tool is set.
 */
using DevExpress.Xpo;

namespace Expand.Data.Objects
{
    [Persistent("tblEntityTBSPTLink")]
    public class EntityTBSPTLink : BaseObject
    {
        private Entity _headEntity;
        private bool _isSite;
        private int _iD;
        private int _customerId;
        private QuoteTool _tool;
        private Entity _entity;

        public EntityTBSPTLink(UnitOfWork session) : base(session)
        {
        }

        [Association("Entity-TBSPTLinks")]
        public Entity Entity
        {
            get => _entity;
            set => SetPropertyValue(nameof(Entity), ref _entity, value);
        }

        public bool IsSite
        {
            get => _isSite;
            set => SetPropertyValue(nameof(IsSite), ref _isSite, value);
        }

        public Entity HeadEntity
        {
            get => _headEntity;
            set => SetPropertyValue(nameof(HeadEntity), ref _headEntity, value);
        }

        /// <summary>
        /// Generated on insert, so new links leave ID unset.
        /// </summary>
        [Key(autoGenerate: true)]
        public int ID
        {
            get => _iD;
            set => SetPropertyValue(nameof(ID), ref _iD, value);
        }


        /// <summary>
        /// PersistentAlias lets queries and sorts on ToolName be evaluated from Tool.Title in the
        /// database, while the getter computes the same value in memory.
        /// </summary>
        [PersistentAlias("Tool.Title")]
        public string ToolName => Tool?.Title;

        public QuoteTool Tool
        {
            get => _tool;
            set => SetPropertyValue("Tool", ref _tool, value);
        }

        /// <summary>
        /// A plain integer, not a reference to another persistent object.
        /// </summary>
        public int CustomerId
        {
            get => _customerId;
            set => SetPropertyValue("CustomerId", ref _customerId, value);
        }

        public override string ToString()
        {
            return Tool?.ToString();
        }
    }
}
