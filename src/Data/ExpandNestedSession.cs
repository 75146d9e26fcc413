/*
 * A nested unit of work that exposes the IExpandSession operations, so code can work in a child
 * transaction with the same API as the root session. Identity comes from the parent: UserId and
 * User are read through Parent, so any depth of nesting reports the root's user. Query and GetView
 * apply the security system's criteria for that user. Most collection, count, default and
 * evaluation calls delegate to HelpersModule with this session. The Async variants run the
 * matching synchronous call through Task.Run.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using Expand.Extensions;
using Expand.Data.Helpers;
using Expand.Data.Objects;
using Expand.Security;

namespace Expand.Data
{
    public class ExpandNestedSession : NestedUnitOfWork, IExpandSession
    {
        int userId;
        User fCurrentUser;
        

        /// <summary>
        /// The parent's This must be a Session, since the base constructor receives it as the
        /// parent unit of work. Parent later casts it back to IExpandSession.
        /// </summary>
        internal ExpandNestedSession(IExpandSession Session)
            :base((Session)Session.This)
        {

        }

        public ExpandNestedSession BeginNestedSession()
        {
            // The cast holds because CreateNestedUnitOfWork is overridden below to build
            // ExpandNestedSession instances.
            return (ExpandNestedSession)CreateNestedUnitOfWork();
        }


        

        protected override NestedUnitOfWork CreateNestedUnitOfWork()
        {
            return new ExpandNestedSession(this);
        }

        

        /// <summary>
        /// Returns null for null and the same instance when the object already belongs to this
        /// session. Otherwise it reloads the object here by its ID. That reload applies no security
        /// criteria and yields null if the key is not found.
        /// </summary>
        public T GetObjectForThisSession<T>(T Obj) where T : BaseObject
        {
            if (Obj == null) return null;
            if (Obj.Session == this) return Obj;
            return GetObjectByKey<T>(Obj.GetID());
        }

        public UserSecurityInfo GetUserInfo(bool UpdateCache = false)
        {
            // Reads security info for the user resolved through the parent chain, and UpdateCache
            // is passed through to SecuritySystem unchanged.
            return SecuritySystem.GetInfo(UserId, UpdateCache);
        }

        public void OutputItemsToSave()
        {
            var changedObjects = GetObjectsToSave().GetEnumerator();
            while (changedObjects.MoveNext())
            {
                foreach (var member in ((BaseObject)changedObjects.Current).ChangedMembers)
                {

                }
            }
            
        }

        public User GetCurrentUser()
        {
            return this.GetObjectByKey<User>(UserId);
        }

        public UserSecurityInfo User
        {
            // User and UserId both walk up through Parent, so a chain of nested sessions resolves
            // to the root's values.
            get { return Parent.User; }
        }

        public Setting GetSetting()
        {
            // -1 means not yet looked up, and 0 that no setting was visible, so the lookup runs
            // again. The first setting found is then kept for all sessions, since the field is
            // static on ExpandSession.
            if(ExpandSession.SettingId <= 0)
                    ExpandSession.SettingId = Query<Setting>().Select(s => s.ID).FirstOrDefault();

            return this.GetObjectByKey<Setting>(ExpandSession.SettingId);
        }

        public int UserId
        {
            get
            { 
                return Parent.UserId; 
            }
        }

        public IQueryable<T> Query<T>() where T : BaseObject
        {
            // Every LINQ query from this session is filtered by the criteria SecuritySystem
            // returns for the current user.
            return XPQueryExtensions.Query<T>(this).AppendWhere(SecuritySystem.GetCriteria<T>(UserId));
        }

        public void OutputItemsToDelete()
        {
            var changedObjects = GetObjectsToDelete().GetEnumerator();
            while (changedObjects.MoveNext())
            {
                foreach (var member in ((BaseObject)changedObjects.Current).ChangedMembers)
                {

                }
            }
        }


        public UnitOfWork This
        {
            get { return this; }
        }

        /// <summary>
        /// This cast is expected to succeed because the constructor only accepts an IExpandSession
        /// as the parent.
        /// </summary>
        public new IExpandSession Parent
        {
            get { return (IExpandSession)base.Parent; }
        }

        public XPView GetView
        (
            Type DataType, 
            DevExpress.Data.Filtering.CriteriaOperator AdditionalCriteria = null, 
            bool ShowInactive = false, 
            bool ShowArchived = false,
            bool SystemView= false
        )
        {
            // With SystemView true the security criteria are skipped and only AdditionalCriteria
            // applies, so ShowInactive and ShowArchived then have no effect. Otherwise
            // SecuritySystem combines the user's criteria with AdditionalCriteria and the inactive
            // and archived flags. The view starts with an empty property list.
            return new XPView(this, DataType, "", SystemView ? AdditionalCriteria : SecuritySystem.GetCriteria(DataType, UserId, AdditionalCriteria, ShowInactive, ShowArchived));
        }

        public XPView GetView<T>
        (
            DevExpress.Data.Filtering.CriteriaOperator AdditionalCriteria = null, 
            bool ShowInactive = false,
            bool ShowArchived = false,
            bool SystemView = false
        ) where T : BaseObject
        {
            return (XPView)GetView(typeof(T), AdditionalCriteria, ShowInactive, ShowArchived, SystemView);
        }

        public XPCollection GetCollection
        (
            Type DataType,
            DevExpress.Data.Filtering.CriteriaOperator AdditionalCriteria = null,
            bool ShowInactive = false,
            SortProperty[] SortProperties = null,
            bool ShowArchived = false,
            bool SystemView = false
        )
        {
            // Building the collection is left to HelpersModule, which receives this session and
            // every flag, including SystemView.
            return HelpersModule.GetCollectionFromSession(this, DataType, AdditionalCriteria, ShowInactive, SortProperties, ShowArchived, SystemView);
        }

        public XPCollection<T> GetCollection<T>
        (
            DevExpress.Data.Filtering.CriteriaOperator AdditionalCriteria = null, 
            bool ShowInactive = false,
            SortProperty[] SortProperties = null,
            bool ShowArchived = false,
            bool SystemView = false
        ) where T : BaseObject
        {
            return HelpersModule.GetCollectionFromSession<T>(this, AdditionalCriteria, ShowInactive, SortProperties, ShowArchived, SystemView);
        }

        public System.Threading.Tasks.Task<XPCollection<T>> GetCollectionAsync<T>
        (
            DevExpress.Data.Filtering.CriteriaOperator AdditionalCriteria = null,
            bool ShowInactive = false,
            SortProperty[] SortProperties = null, 
            bool ShowArchived = false,
            bool SystemView = false
        ) where T : BaseObject
        {

            // Runs the synchronous call on a thread-pool thread against this same session, and the
            // other Task.Run wrappers below work the same way.
            return System.Threading.Tasks.Task.Run(() => GetCollection<T>(AdditionalCriteria, ShowInactive, SortProperties, ShowArchived, SystemView));
        }


        public T GetDefault<T>() where T : BaseObject
        {
            // The default-object lookup is delegated to HelpersModule, with this session as its
            // context.
            return HelpersModule.GetDefaultObject<T>(this);
        }

        public object GetDefault(Type DataType)
        {
            return HelpersModule.GetDefaultObject(this, DataType);
        }

        public System.Threading.Tasks.Task<T> GetDefaultAsync<T>() where T : BaseObject
        {
            return HelpersModule.GetDefaultObjectAsync<T>(this);
        }

        public System.Threading.Tasks.Task<object> GetDefaultAsync(Type DataType)
        {
            return HelpersModule.GetDefaultObjectAsync(this, DataType);
        }


        /// <summary>
        /// Hides the base method to add the BaseObject constraint. The lookup itself is unchanged
        /// and applies no security criteria.
        /// </summary>
        public new T GetObjectByKey<T>(object ID) where T : BaseObject
        {
            return base.GetObjectByKey<T>(ID);
        }

        public new object GetObjectByKey(Type DataType, object ID)
        {
            return base.GetObjectByKey(DataType, ID);
        }

        public System.Threading.Tasks.Task<object> GetObjectByKeyAsync(Type DataType, Object ID)
        {
            return System.Threading.Tasks.Task.Run(() => GetObjectByKey(DataType, ID));
        }

        public System.Threading.Tasks.Task<T> GetObjectByKeyAsync<T>(Object ID) where T : BaseObject
        {
            return System.Threading.Tasks.Task.Run(() => GetObjectByKey<T>(ID));
        }


        public System.Threading.Tasks.Task<int> GetObjectCountAsync<T>
        (
            DevExpress.Data.Filtering.CriteriaOperator criteria,
            bool ShowInactive = false,
            bool ShowArchived = false
        )
        where T : BaseObject
        {
            return System.Threading.Tasks.Task.Run(() => GetObjectCount<T>(criteria, ShowInactive, ShowArchived));
        }

        public System.Threading.Tasks.Task<int> GetObjectCountAsync
        (
            Type DataType,
            DevExpress.Data.Filtering.CriteriaOperator Criteria,
            bool ShowInactive = false,
            bool ShowArchived = false
        )
        {
            return System.Threading.Tasks.Task.Run(() => GetObjectCount(DataType, Criteria, ShowInactive, ShowArchived));
        }

        public new T FindObject<T>(DevExpress.Data.Filtering.CriteriaOperator Criteria) where T:BaseObject
        {
            return base.FindObject<T>(Criteria);
        }

        public new object FindObject(Type DataType, DevExpress.Data.Filtering.CriteriaOperator Criteria)
        {
            return base.FindObject(DataType, Criteria);
        }

        public new bool InTransaction
        {
            get { return base.InTransaction; }
        }

        /// <summary>
        /// Commits into the parent unit of work, so nothing reaches the database until the root
        /// commits.
        /// </summary>
        public new void CommitChanges()
        {
            base.CommitChanges();
        }

        public int GetObjectCount<T>
        (
                DevExpress.Data.Filtering.CriteriaOperator Criteria,
                bool ShowInactive = false,
                bool ShowArchived = false
        ) where T : BaseObject
        {
            // Counting delegates to HelpersModule with this session, and the ShowInactive and
            // ShowArchived flags are passed through unchanged.
            return HelpersModule.GetObjectCountFromSession<T>(this, Criteria, ShowInactive, ShowArchived);
        }

        public int GetObjectCount
        (
                Type DataType,
                DevExpress.Data.Filtering.CriteriaOperator Criteria,
                bool ShowInactive = false,
                bool ShowArchived = false
        )
        {
            return HelpersModule.GetObjectCountFromSession(this, DataType, Criteria, ShowInactive, ShowArchived);
        }

        public object Evaluate(Type DataType, DevExpress.Data.Filtering.CriteriaOperator Expression, DevExpress.Data.Filtering.CriteriaOperator Criteria, bool ShowInactive = false, bool ShowArchived = false)
        {
            return HelpersModule.Evaluate(this, DataType, Expression, Criteria, ShowInactive, ShowArchived);
        }

        public object Evaluate<T>(DevExpress.Data.Filtering.CriteriaOperator Expression, DevExpress.Data.Filtering.CriteriaOperator Criteria, bool ShowInactive = false, bool ShowArchived = false) where T : BaseObject
        {
            return HelpersModule.Evaluate<T>(this, Expression, Criteria, ShowInactive, ShowArchived);
        }

        public System.Threading.Tasks.Task<object> EvaluateAsync<T>(DevExpress.Data.Filtering.CriteriaOperator Expression, DevExpress.Data.Filtering.CriteriaOperator Criteria, bool ShowInactive = false, bool ShowArchived = false) where T : BaseObject
        {
            return System.Threading.Tasks.Task.Run(() => Evaluate<T>(Expression, Criteria, ShowInactive, ShowArchived)); ;
        }


        public IExpandSession CreateSession()
        {
            // Creates a separate root session for the same user on the same data layer. That
            // session does not share this unit of work's pending changes.
            return new ExpandSession(UserId, base.DataLayer);
        }

        private DateTime fLastModifiedOn;

        public DateTime LastModifiedOn
        {
            get { return fLastModifiedOn; }
        }

        public void Audit(string AuditCategory, string AuditMessage)
        {
            // The audit record is created inside this unit of work, so it is kept only if these
            // changes are committed up the chain.
            new Audit(this) { AuditEvent = AuditCategory, Comment = AuditMessage }.Save();
        }


        public event EventHandler LastModifiedOnUpdate;

        /// <summary>
        /// LastModifiedOn changes only here, and subscribers are told after the new time is set.
        /// </summary>
        public void UpdateLastModified()
        {
            fLastModifiedOn = DateTime.Now;
            if (LastModifiedOnUpdate != null)
            {
                LastModifiedOnUpdate(this, new EventArgs());
            }
        }
    }
}
