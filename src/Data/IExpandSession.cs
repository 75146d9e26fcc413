/*
 * Declares the disposable session contract for data access. It exposes an XPO UnitOfWork through
 * This and carries a user id and security information. Query methods mostly come in pairs, one
 * generic and one taking a Type, and several generic ones also have Task-returning versions. The
 * optional ShowInactive, ShowArchived and SystemView flags all default to false.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;
using Expand.Data.Objects;
using Expand.Security;

namespace Expand.Data
{
    public interface IExpandSession : IDisposable
    {
        ExpandNestedSession BeginNestedSession();

        int UserId { get; }

        T GetObjectForThisSession<T>(T Obj) where T : BaseObject;

        UnitOfWork This { get; }

        /// <summary>
        /// Views and collections order their flags differently: only the collection overloads take
        /// SortProperties, and it comes before ShowArchived, so positional arguments do not carry
        /// over from one to the other.
        /// </summary>
        XPView GetView(Type DataType,
            CriteriaOperator AdditionalCriteria = null,
            bool ShowInactive = false,
            bool ShowArchived = false,
            bool SystemView = false);

        IExpandSession CreateSession();

        void Audit(string AuditCategory, string AuditMessage);

        XPView GetView<T>(CriteriaOperator AdditionalCriteria = null, bool ShowInactive = false, bool ShowArchived = false,
            bool SystemView = false) where T : BaseObject;

        XPCollection GetCollection(Type DataType,
            CriteriaOperator AdditionalCriteria = null,
            bool ShowInactive = false,
            SortProperty[] SortProperties = null,
            bool ShowArchived = false,
            bool SystemView = false);

        XPCollection<T> GetCollection<T>(CriteriaOperator AdditionalCriteria = null,
            bool ShowInactive = false,
            SortProperty[] SortProperties = null,
            bool ShowArchived = false,
            bool SystemView = false)
            where T : BaseObject;

        /// <summary>
        /// Only the generic collection query has an async version.
        /// </summary>
        Task<XPCollection<T>> GetCollectionAsync<T>(CriteriaOperator AdditionalCriteria = null,
            bool ShowInactive = false,
            SortProperty[] SortProperties = null,
            bool ShowArchived = false,
            bool SystemView = false)
            where T : BaseObject;

        /// <summary>
        /// GetCurrentUser returns a persistent User, whereas the User property is a
        /// UserSecurityInfo, the same type that GetUserInfo returns.
        /// </summary>
        User GetCurrentUser();

        UserSecurityInfo GetUserInfo(bool UpdateCache = false);

        Setting GetSetting();

        UserSecurityInfo User { get; }

        T GetDefault<T>()
            where T : BaseObject;

        Task<T> GetDefaultAsync<T>()
            where T : BaseObject;

        object GetDefault(Type DataType);

        Task<object> GetDefaultAsync(Type DataType);

        T GetObjectByKey<T>(object ID) where T : BaseObject;

        IQueryable<T> Query<T>() where T : BaseObject;

        object GetObjectByKey(Type DataType, object ID);

        Task<T> GetObjectByKeyAsync<T>(object ID) where T : BaseObject;

        Task<object> GetObjectByKeyAsync(Type DataType, object ID);

        /// <summary>
        /// In this overload the criteria parameter is lowercase, unlike the other counts, so named
        /// arguments must match each overload's casing.
        /// </summary>
        Task<int> GetObjectCountAsync<T>(CriteriaOperator criteria, bool ShowInactive = false,
            bool ShowArchived = false) where T : BaseObject;

        Task<int> GetObjectCountAsync(Type DataType, CriteriaOperator Criteria, bool ShowInactive = false,
            bool ShowArchived = false);

        T FindObject<T>(CriteriaOperator Criteria) where T : BaseObject;

        object FindObject(Type DataType, CriteriaOperator Criteria);

        int GetObjectCount<T>(CriteriaOperator Criteria, bool ShowInactive = false, bool ShowArchived = false)
            where T : BaseObject;

        int GetObjectCount(Type DataType, CriteriaOperator Criteria, bool ShowInactive = false,
            bool ShowArchived = false);

        object Evaluate<T>(CriteriaOperator Expression, CriteriaOperator Criteria, bool ShowInactive = false,
            bool ShowArchived = false) where T : BaseObject;

        Task<object> EvaluateAsync<T>(CriteriaOperator Expression, CriteriaOperator Criteria,
            bool ShowInactive = false,
            bool ShowArchived = false) where T : BaseObject;

        /// <summary>
        /// The Type-based Evaluate has no async counterpart.
        /// </summary>
        object Evaluate(Type DataType, CriteriaOperator Expression, CriteriaOperator Criteria, bool ShowInactive = false,
            bool ShowArchived = false);

        bool InTransaction { get; }

        void CommitChanges();

        DateTime LastModifiedOn { get; }

        void UpdateLastModified();

        event EventHandler LastModifiedOnUpdate;
    }
}
