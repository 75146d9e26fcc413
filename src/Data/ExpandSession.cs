/*
 * Provides the application's XPO unit of work bound to one user. Every session carries a user ID,
 * which is the system account's when -1 is passed or the plain data-layer constructor is used.
 * Query appends the user's security criteria and QuerySystem skips them, while collection, view,
 * count, evaluate and default-object lookups are forwarded to HelpersModule with this session. Two
 * process-wide statics cache the system user ID and the setting row ID across all sessions. Nested
 * units of work are created as ExpandNestedSession, and saves of existing objects are narrowed to
 * the members that changed.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using Expand.Attributes.Data;
using Expand.Data.Helpers;
using Expand.Data.Objects;
using Expand.Extensions;
using Expand.Security;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace Expand.Data
{
    public class ExpandSession : UnitOfWork, IExpandSession, IDisposable
    {
        /// <summary>
        /// User the session acts for. Init fixes it during construction, and it is passed to
        /// SecuritySystem for criteria and user info.
        /// </summary>
        private int userId;
        /// <summary>
        /// Cached result of the User property, filled on first read and not refreshed by this
        /// class.
        /// </summary>
        private UserSecurityInfo user;
        /// <summary>
        /// Shared by every session in the process, with -1 meaning not yet looked up. Init replaces
        /// it with the ID of the user named bms.system, or with 0 when no such user exists. Because
        /// the check is for below zero, a stored 0 is not looked up again.
        /// </summary>
        private static int BmsSystemUserId = -1;
        /// <summary>
        /// Setting row ID shared by every session; GetSetting treats zero or less as not yet known.
        /// </summary>
        internal static int SettingId = -1;
        public const string BmsSystemUsername = "bms.system";

        /// <summary>
        /// Set when the session is initialised and again by each UpdateLastModified call.
        /// </summary>
        private DateTime fLastModifiedOn;
        public event EventHandler LastModifiedOnUpdate;

        /// <summary>
        /// Lets callers holding only IExpandSession reach this object as a UnitOfWork, as Audit
        /// does when it builds an Audit record.
        /// </summary>
        public UnitOfWork This
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Session for the system user: Init(-1) maps to the bms.system user's ID. The two log
        /// calls bracket Init so its elapsed time is recorded.
        /// </summary>
        public ExpandSession(IDataLayer DataLayer, params IDisposable[] DisposeOnDisconnect) : base(DataLayer, DisposeOnDisconnect)
        {
            ExpandModule.xInfo("New System Session Created", ".ctor");
            DateTime started = DateTime.Now;
            this.Init(-1);
            ExpandModule.xInfo("New Session Initialised", started, ".ctor");
        }

        /// <summary>
        /// UserId is taken as given, except that -1 here also selects the system user.
        /// </summary>
        public ExpandSession(int UserId, IDataLayer DataLayer, params IDisposable[] DisposeOnDisconnect) : base(DataLayer, DisposeOnDisconnect)
        {
            ExpandModule.xInfo("New Session Created", ".ctor");
            DateTime started = DateTime.Now;
            this.Init(UserId);
            ExpandModule.xInfo("New Session Initialised", started, ".ctor");
        }

        /// <summary>
        /// Asks SecuritySystem on every call, unlike User, and leaves the cached user field
        /// unchanged.
        /// </summary>
        public UserSecurityInfo GetUserInfo(bool UpdateCache = false)
        {
            return SecuritySystem.GetInfo(this.UserId, UpdateCache);
        }

        public User GetCurrentUser()
        {
            return this.GetObjectByKey<User>(this.UserId);
        }

        public UserSecurityInfo User
        {
            get
            {
                // Loaded once with UpdateCache false; later changes to the user's security reach
                // this session only through GetUserInfo.
                if (this.user == null)
                {
                    this.user = SecuritySystem.GetInfo(this.UserId, false);
                }
                return this.user;
            }
        }

        /// <summary>
        /// The audit is written in a separate session from CreateSession, with the same user and
        /// data layer, so it does not join this session's pending changes. The using block disposes
        /// that session afterwards.
        /// </summary>
        public void Audit(string AuditCategory, string AuditMessage)
        {
            using (IExpandSession session = this.CreateSession())
            {
                Audit audit = new Audit(session.This)
                {
                    AuditEvent = AuditCategory,
                    Comment = AuditMessage
                };
                audit.Save(true, false, false);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// The cast holds because CreateNestedUnitOfWork is overridden below to return
        /// ExpandNestedSession.
        /// </summary>
        public new ExpandNestedSession BeginNestedSession()
        {
            return (ExpandNestedSession)this.CreateNestedUnitOfWork();
        }

        /// <summary>
        /// Gives the same result as BeginNestedSession and is hidden from the editor. Being
        /// declared new, it is reached only through a reference typed as ExpandSession.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ExpandNestedSession BeginNestedUnitOfWork()
        {
            return (ExpandNestedSession)this.CreateNestedUnitOfWork();
        }

        /// <summary>
        /// Declared new, so a call through a UnitOfWork reference goes straight to the base method;
        /// this one adds nothing else.
        /// </summary>
        public new void CommitChanges()
        {
            base.CommitChanges();
        }

        public Setting GetSetting()
        {
            // The setting ID is cached in a static after the first lookup. It is read through
            // Query, so the current user's security criteria apply the first time. If no row is
            // found, 0 is stored and the lookup runs again on the next call.
            if (SettingId <= 0)
            {
                SettingId = this.Query<Setting>().Select(s => s.ID).FirstOrDefault();
            }
            return this.GetObjectByKey<Setting>(SettingId);
        }

        /// <summary>
        /// Returns an independent session for the same user and data layer, with nothing to dispose
        /// on disconnect. The caller owns the result and disposes it.
        /// </summary>
        public IExpandSession CreateSession()
        {
            return new ExpandSession(this.userId, base.DataLayer, new IDisposable[0]);
        }

        public new void DropIdentityMap()
        {
            base.DropIdentityMap();
        }

        public object Evaluate<T>(CriteriaOperator Expression, CriteriaOperator Criteria, bool ShowInactive = false, bool ShowArchived = false) where T : BaseObject
        {
            return HelpersModule.Evaluate<T>(this, Expression, Criteria, ShowInactive, ShowArchived);
        }

        public object Evaluate(Type DataType, CriteriaOperator Expression, CriteriaOperator Criteria, bool ShowInactive = false, bool ShowArchived = false)
        {
            return HelpersModule.Evaluate(this, DataType, Expression, Criteria, ShowInactive, ShowArchived);
        }

        /// <summary>
        /// Runs the synchronous Evaluate on a thread-pool thread against this same session. The
        /// async wrappers below follow the same pattern.
        /// </summary>
        public Task<object> EvaluateAsync<T>(CriteriaOperator Expression, CriteriaOperator Criteria, bool ShowInactive = false, bool ShowArchived = false) where T : BaseObject
        {
            return Task.Run(() =>
            {
                return this.Evaluate<T>(Expression, Criteria, ShowInactive, ShowArchived);
            });
        }

        public T FindObject<T>(CriteriaOperator Criteria) where T : BaseObject
        {
            return base.FindObject<T>(Criteria);
        }

        /// <summary>
        /// TopReturnedObjects = 1 limits the load to the first object in the given sort order, and
        /// reading Count triggers that load. Null is returned when nothing matches. Unlike Query,
        /// no security criteria are added here.
        /// </summary>
        public T FindObject<T>(CriteriaOperator Criteria, params SortProperty[] sortProperty) where T : BaseObject
        {
            XPCollection<T> xPCollection = new XPCollection<T>(this, Criteria, sortProperty)
            {
                TopReturnedObjects = 1
            };
            if (xPCollection.Count <= 0)
            {
                return default;
            }
            return xPCollection[0];
        }

        public object FindObject(Type DataType, CriteriaOperator Criteria)
        {
            return base.FindObject(DataType, Criteria);
        }

        /// <summary>
        /// HelpersModule interprets the flags; this overload and the Type overload only forward
        /// them with this session.
        /// </summary>
        public XPCollection<T> GetCollection<T>(CriteriaOperator AdditionalCriteria = null, bool ShowInactive = false, SortProperty[] SortProperties = null, bool ShowArchived = false, bool SystemView = false) where T : BaseObject
        {
            return HelpersModule.GetCollectionFromSession<T>(this, AdditionalCriteria, ShowInactive, SortProperties, ShowArchived, SystemView);
        }

        public XPCollection GetCollection(Type DataType, CriteriaOperator AdditionalCriteria = null, bool ShowInactive = false, SortProperty[] SortProperties = null, bool ShowArchived = false, bool SystemView = false)
        {
            return HelpersModule.GetCollectionFromSession(this, DataType, AdditionalCriteria, ShowInactive, SortProperties, ShowArchived, SystemView);
        }

        public Task<XPCollection<T>> GetCollectionAsync<T>(CriteriaOperator AdditionalCriteria = null, bool ShowInactive = false, SortProperty[] SortProperties = null, bool ShowArchived = false, bool SystemView = false) where T : BaseObject
        {
            return Task<XPCollection<T>>.Run(() =>
            {
                return this.GetCollection<T>(AdditionalCriteria, ShowInactive, SortProperties, ShowArchived, SystemView);
            });
        }

        public T GetDefault<T>() where T : BaseObject
        {
            return HelpersModule.GetDefaultObject<T>(this);
        }

        public object GetDefault(Type DataType)
        {
            return HelpersModule.GetDefaultObject(this, DataType);
        }

        /// <summary>
        /// Unlike the other async methods, this one uses HelpersModule's own async method instead
        /// of wrapping the synchronous call in Task.Run.
        /// </summary>
        public Task<T> GetDefaultAsync<T>() where T : BaseObject
        {
            return HelpersModule.GetDefaultObjectAsync<T>(this);
        }

        public Task<object> GetDefaultAsync(Type DataType)
        {
            return HelpersModule.GetDefaultObjectAsync(this, DataType);
        }

        public T GetObjectByKey<T>(object ID) where T : BaseObject
        {
            return base.GetObjectByKey<T>(ID);
        }

        /// <summary>
        /// Filters by SecuritySystem's criteria for this session's user, so results are limited to
        /// that user's criteria. QuerySystem below returns the unfiltered query.
        /// </summary>
        public IQueryable<T> Query<T>() where T : BaseObject
        {
            return XPQueryExtensions.Query<T>(this).AppendWhere(SecuritySystem.GetCriteria<T>(this.userId));
        }

        public IQueryable<T> QuerySystem<T>() where T : BaseObject
        {
            return XPQueryExtensions.Query<T>(this);
        }

        public object GetObjectByKey(Type DataType, object ID)
        {
            return base.GetObjectByKey(DataType, ID);
        }

        public Task<T> GetObjectByKeyAsync<T>(object ID) where T : BaseObject
        {
            return Task<T>.Run(() =>
            {
                return this.GetObjectByKey<T>(ID);
            });
        }

        public Task<object> GetObjectByKeyAsync(Type DataType, object ID)
        {
            return Task<object>.Run(() =>
            {
                return this.GetObjectByKey(DataType, ID);
            });
        }

        public int GetObjectCount<T>(CriteriaOperator Criteria, bool ShowInactive = false, bool ShowArchived = false) where T : BaseObject
        {
            return HelpersModule.GetObjectCountFromSession<T>(this, Criteria, ShowInactive, ShowArchived);
        }

        public int GetObjectCount(Type DataType, CriteriaOperator Criteria, bool ShowInactive = false, bool ShowArchived = false)
        {
            return HelpersModule.GetObjectCountFromSession(this, DataType, Criteria, ShowInactive, ShowArchived);
        }

        public Task<int> GetObjectCountAsync<T>(CriteriaOperator criteria, bool ShowInactive = false, bool ShowArchived = false) where T : BaseObject
        {
            return Task<int>.Run(() =>
            {
                return this.GetObjectCount<T>(criteria, ShowInactive, ShowArchived);
            });
        }

        public Task<int> GetObjectCountAsync(Type DataType, CriteriaOperator Criteria, bool ShowInactive = false, bool ShowArchived = false)
        {
            return Task<int>.Run(() =>
            {
                return this.GetObjectCount(DataType, Criteria, ShowInactive, ShowArchived);
            });
        }

        /// <summary>
        /// The generic form resolves to the Type overload, so both share one path into
        /// HelpersModule.
        /// </summary>
        public XPView GetView<T>(CriteriaOperator AdditionalCriteria = null, bool ShowInactive = false, bool ShowArchived = false, bool SystemView = false) where T : BaseObject
        {
            return this.GetView(typeof(T), AdditionalCriteria, ShowInactive, ShowArchived, SystemView);
        }

        public XPView GetView(Type DataType, CriteriaOperator AdditionalCriteria = null, bool ShowInactive = false, bool ShowArchived = false, bool SystemView = false)
        {
            return HelpersModule.GetViewFromSession(this, DataType, AdditionalCriteria, ShowInactive, ShowArchived, SystemView);
        }

        public Task<XPView> GetViewAsync<T>(CriteriaOperator AdditionalCriteria = null, bool ShowInactive = false, bool ShowArchived = false, bool SystemView = false) where T : BaseObject
        {
            return Task<XPView>.Run(() =>
            {
                return this.GetView<T>(AdditionalCriteria, ShowInactive, ShowArchived, SystemView);
            });
        }

        public Task<XPView> GetViewAsync(Type DataType, CriteriaOperator AdditionalCriteria = null, bool ShowInactive = false, bool ShowArchived = false, bool SystemView = false)
        {
            return Task<XPView>.Run(() =>
            {
                return this.GetView(DataType, AdditionalCriteria, ShowInactive, ShowArchived, SystemView);
            });
        }

        /// <summary>
        /// Builds a diagnostic string of the objects queued for deletion. Each object adds its type
        /// name, its changed member count and its member names, then a full stop. For example, a
        /// Note with changed NoteTitle and Notes gives "Note, changed member count: 2, NoteTitle,
        /// Notes, .". Every queued object must be a BaseObject, or the cast throws.
        /// </summary>
        public string OutputItemsToDelete()
        {
            IEnumerator enumerator = base.GetObjectsToDelete().GetEnumerator();
            string result = string.Empty;
            while (enumerator.MoveNext())
            {
                BaseObject obj = (BaseObject)enumerator.Current;
                result += obj.GetType().Name + ", changed member count: " + obj.ChangedMembers.Count.ToString() + ", ";
                foreach (XPMemberInfo memberInfo in obj.ChangedMembers)
                {
                    result += memberInfo.Name + ", ";
                }
                result += ".";
            }
            return result;
        }

        /// <summary>
        /// Uses the same format as OutputItemsToDelete, applied to the objects queued for saving.
        /// </summary>
        public string OutputItemsToSave()
        {
            IEnumerator enumerator = base.GetObjectsToSave().GetEnumerator();
            string result = string.Empty;
            while (enumerator.MoveNext())
            {
                BaseObject obj = (BaseObject)enumerator.Current;
                result += obj.GetType().Name + ", changed member count: " + obj.ChangedMembers.Count.ToString() + ", ";
                foreach (XPMemberInfo memberInfo in obj.ChangedMembers)
                {
                    result += memberInfo.Name + ", ";
                }
                result += ".";
            }
            return result;
        }

        /// <summary>
        /// Records the current local time before raising LastModifiedOnUpdate, so handlers already
        /// see the new LastModifiedOn.
        /// </summary>
        public void UpdateLastModified()
        {
            this.fLastModifiedOn = DateTime.Now;
            this.LastModifiedOnUpdate?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Makes every nested unit of work created from this session an ExpandNestedSession, which
        /// the casts in BeginNestedSession and BeginNestedUnitOfWork depend on.
        /// </summary>
        protected override NestedUnitOfWork CreateNestedUnitOfWork()
        {
            return new ExpandNestedSession(this);
        }

        /// <summary>
        /// Decides which members XPO writes for an object, and objects that are not BaseObject get
        /// the base list unchanged. For a new BaseObject, members marked ExcludeFromInsertAttribute
        /// are dropped. For an existing one, every member that is neither a ServiceField nor in
        /// ChangedMembers is dropped and its name logged, so an update writes only changed members
        /// plus service fields. The finally block logs the elapsed time even when an exception is
        /// thrown.
        /// </summary>
        protected override MemberInfoCollection GetPropertiesListForUpdateInsert(object theObject, bool isUpdate, bool addDelayedReference)
        {
            var message = $"{theObject.GetType().Name} is preparing for save";
            ExpandModule.xInfo(message, "GetPropertiesListForUpdateInsert");
            DateTime started = DateTime.Now;
            try
            {
                if (theObject is BaseObject)
                {
                    // The base list is copied into a new collection, so removing members here
                    // leaves the base's list untouched.
                    var members = new MemberInfoCollection(base.GetClassInfo(theObject), base.GetPropertiesListForUpdateInsert(theObject, isUpdate, addDelayedReference).ToArray());
                    // Whether the object is new is asked of the object's own session, not
                    // necessarily this one.
                    if (((BaseObject)theObject).Session.IsNewObject(theObject))
                    {
                        // Walking from the end keeps the indices of members not yet visited valid
                        // after each Remove.
                        for (int index = members.Count - 1; index >= 0; index += -1)
                        {
                            XPMemberInfo member = members[index];
                            if (member.HasAttribute(typeof(ExcludeFromInsertAttribute)))
                            {
                                members.Remove(member);
                            }
                        }
                        return members;
                    }
                    string diagnosticString = "Fields for saving: ";
                    for (int j = members.Count - 1; j >= 0; j += -1)
                    {
                        XPMemberInfo member = members[j];
                        // For example, an existing object whose only changed member is NoteTitle
                        // keeps NoteTitle and any ServiceField members, and every other member is
                        // removed.
                        if ((!(member is ServiceField) & !((BaseObject)theObject).ChangedMembers.Contains(member)))
                        {
                            diagnosticString = ((!(member is ServiceField) ? diagnosticString + ", " + member.Name : diagnosticString + ", !" + member.Name));
                            members.Remove(member);
                        }
                    }
                    ExpandModule.xInfo(diagnosticString, "GetPropertiesListForUpdateInsert");
                    return members;
                }
                return base.GetPropertiesListForUpdateInsert(theObject, isUpdate, addDelayedReference);
            }
            finally
            {
                ExpandModule.xInfo($"{theObject.GetType().Name} property to save ready", started, "GetPropertiesListForUpdateInsert");
            }
        }

        /// <summary>
        /// Sets the starting timestamp, then resolves the user. The system user is looked up with
        /// QuerySystem because Query appends security criteria built from this.userId, which is
        /// still unset at this point.
        /// </summary>
        private void Init(int UserId)
        {
            this.fLastModifiedOn = DateTime.Now;

            // Get bms.system user
            if (BmsSystemUserId < 0)
            {
                BmsSystemUserId = this.QuerySystem<User>().Where(u => u.Username == BmsSystemUsername).Select(u => u.ID).FirstOrDefault();
            }
            // For example, Init(-1) sets userId to the cached system user ID, while Init(42) sets
            // it to 42.
            if (UserId == -1)
            {
                this.userId = ExpandSession.BmsSystemUserId;
            }
            else
            {
                this.userId = UserId;
            }
        }

        public T GetObjectForThisSession<T>(T Obj) where T : BaseObject
        {
            // Simple way to check for null values
            if (Obj == null)
            {
                return null;
            }

            // This is a much quicker way to get the an object for this session
            // If the session object was used then use that if is matches to this object
            if (Obj.Session == this)
            {
                return Obj;
            }
            else
            {
                // Reloads by the object's key through this session, so the result belongs to this
                // session and is a different instance from Obj.
                return this.GetObjectByKey<T>(Obj.GetID());
            }
        }
        /// <summary>
        /// Combines this user's security criteria with a filter on the user's own ID. It yields at
        /// most one row, and none if the criteria exclude the user's own record.
        /// </summary>
        public IQueryable<User> GetUserQuery()
        {
            return this.Query<User>().Where<User>(u => u.ID == this.userId);
        }

        public int UserId
        {
            get
            {
                return this.userId;
            }
        }

        /// <summary>
        /// Exposes the base value publicly and adds no logic.
        /// </summary>
        public new bool InTransaction
        {
            get
            {
                return base.InTransaction;
            }
        }

        public DateTime LastModifiedOn
        {
            get
            {
                return this.fLastModifiedOn;
            }
        }
    }


}
