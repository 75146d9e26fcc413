// Stand-in for DevExpress XPO (persistence on SQLite): only the members this project calls.
// The base classes of persistent objects: lifecycle, change notification, delayed members, collections.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public delegate void ObjectChangeEventHandler(object sender, ObjectChangeEventArgs e);

    public class ObjectChangeEventArgs : EventArgs
    {
        internal ObjectChangeEventArgs(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; }
    }

    /// <summary>The value of a [Delayed] member: either loaded, or the raw stored value (a reference's key) not yet loaded.</summary>
    public sealed class XPDelayedProperty
    {
        internal bool IsLoaded { get; private set; }

        internal object Value { get; private set; }

        /// <summary>The stored value (storage type; the key for a reference) while not loaded.</summary>
        internal object Raw { get; private set; }

        internal void SetLoaded(object value)
        {
            Value = value;
            Raw = null;
            IsLoaded = true;
        }

        internal void SetRaw(object raw)
        {
            Raw = raw;
            Value = null;
            IsLoaded = false;
        }
    }

    /// <summary>The root of persistent objects: session, lifecycle virtuals, change tracking, delayed members, collections.</summary>
    public abstract class PersistentBase : INotifyPropertyChanged, ISessionProvider
    {
        private readonly Session session;
        private XPClassInfo classInfo;
        private Dictionary<string, XPBaseCollection> collections;
        private Dictionary<XPMemberInfo, XPDelayedProperty> delayed;

        static PersistentBase()
        {
            XpoDataAccess.Register();
        }

        /// <summary>Registers a new object in the session and calls AfterConstruction; when the session is loading, does neither.</summary>
        protected PersistentBase(Session session)
        {
            this.session = session ?? throw new ArgumentNullException(nameof(session));
            if (session.TakeLoadingConstruction(this))
            {
                IsLoading = true;
            }
            else
            {
                session.RegisterNew(this);
                AfterConstruction();
            }
        }

        public event ObjectChangeEventHandler Changed;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised after any change notification; collections use it for ListChanged/ItemChanged.</summary>
        internal event EventHandler ItemChanged;

        public Session Session => session;

        public XPClassInfo ClassInfo
        {
            get
            {
                if (classInfo == null)
                {
                    classInfo = session.GetClassInfo(GetType());
                }

                return classInfo;
            }
        }

        /// <summary>True while the session fills the object from the database.</summary>
        public bool IsLoading { get; internal set; }

        /// <summary>True while the session commits the object.</summary>
        public bool IsSaving { get; internal set; }

        public bool IsDeleted { get; internal set; }

        /// <summary>Called once for a new object, from the constructor.</summary>
        public virtual void AfterConstruction()
        {
        }

        public object GetMemberValue(string propertyName)
        {
            return ClassInfo.GetMember(propertyName).GetValue(this);
        }

        public object Evaluate(string expression)
        {
            return Evaluate(CriteriaOperator.Parse(expression));
        }

        public object Evaluate(CriteriaOperator expression)
        {
            return CriteriaEvaluator.Evaluate(expression, this);
        }

        /// <summary>Evaluates the [PersistentAlias] expression of a member on this object.</summary>
        public object EvaluateAlias(string memberName)
        {
            XPMemberInfo member = ClassInfo.GetMember(memberName);
            if (!member.IsAliased)
            {
                throw new InvalidOperationException("The member " + memberName + " is not a persistent alias.");
            }

            return Evaluate(member.AliasCriteria);
        }

        public bool Fit(CriteriaOperator criteria)
        {
            return CriteriaEvaluator.Fit(criteria, this);
        }

        /// <summary>Queues the object for saving; outside a transaction it is written at once.</summary>
        public void Save()
        {
            session.SaveObject(this);
        }

        /// <summary>Deletes the object: OnDeleting, marked deleted, removed from associations, owned objects deleted, OnDeleted.</summary>
        public void Delete()
        {
            session.DeleteObject(this);
        }

        internal void RaiseSaving()
        {
            OnSaving();
        }

        internal void RaiseSaved()
        {
            OnSaved();
        }

        internal void RaiseDeleting()
        {
            OnDeleting();
        }

        internal void RaiseDeleted()
        {
            OnDeleted();
            // Collections holding the object drop it (see XPBaseCollection.OnItemChanged).
            ItemChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void RaiseLoaded()
        {
            OnLoaded();
        }

        /// <summary>The collection created for a member, or null when nothing asked for it yet.</summary>
        internal XPBaseCollection FindCreatedCollection(string memberName)
        {
            XPBaseCollection collection = null;
            collections?.TryGetValue(memberName, out collection);
            return collection;
        }

        internal XPDelayedProperty GetDelayedContainer(XPMemberInfo member)
        {
            if (delayed == null)
            {
                delayed = new Dictionary<XPMemberInfo, XPDelayedProperty>(ReferenceEqualityComparer.Instance);
            }

            XPDelayedProperty container;
            if (!delayed.TryGetValue(member, out container))
            {
                container = new XPDelayedProperty();
                if (IsLoading || !session.IsPersisted(this))
                {
                    container.SetLoaded(null);
                }

                delayed.Add(member, container);
            }

            return container;
        }

        protected virtual void OnSaving()
        {
        }

        protected virtual void OnSaved()
        {
        }

        protected virtual void OnDeleting()
        {
        }

        protected virtual void OnDeleted()
        {
        }

        protected virtual void OnLoaded()
        {
        }

        /// <summary>Notifies about a change (Changed, PropertyChanged) and marks the object modified unless loading.</summary>
        protected virtual void OnChanged(string propertyName, object oldValue, object newValue)
        {
            if (!IsLoading && !(oldValue == null && newValue == null))
            {
                session.MarkModified(this, propertyName);
            }

            Changed?.Invoke(this, new ObjectChangeEventArgs(propertyName));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            ItemChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Notifies that a (computed) property changed.</summary>
        protected void OnChanged(string propertyName)
        {
            OnChanged(propertyName, null, null);
        }

        /// <summary>Assigns the field; when the value differs, keeps associations in step and calls OnChanged. Returns whether it changed.</summary>
        protected bool SetPropertyValue<T>(string propertyName, ref T propertyValueHolder, T newValue)
        {
            T oldValue = propertyValueHolder;
            if (EqualityComparer<T>.Default.Equals(oldValue, newValue))
            {
                return false;
            }

            XPMemberInfo association = IsLoading ? null : FindReferenceAssociation(propertyName);
            if (association != null)
            {
                session.BeforeReferenceChange(this, association, newValue);
            }

            propertyValueHolder = newValue;
            OnChanged(propertyName, oldValue, newValue);
            if (association != null)
            {
                session.AfterReferenceChange(this, association, oldValue, newValue);
            }

            return true;
        }

        protected T GetDelayedPropertyValue<T>(string propertyName)
        {
            object value = GetDelayedPropertyValue(propertyName);
            return value == null ? default(T) : (T)value;
        }

        /// <summary>The value of a [Delayed] member, loaded on first access.</summary>
        protected object GetDelayedPropertyValue(string propertyName)
        {
            XPMemberInfo member = ClassInfo.GetMember(propertyName);
            return session.ResolveDelayed(this, member, GetDelayedContainer(member));
        }

        protected bool SetDelayedPropertyValue<T>(string propertyName, T newValue)
        {
            return SetDelayedPropertyValue(propertyName, (object)newValue);
        }

        protected bool SetDelayedPropertyValue(string propertyName, object newValue)
        {
            XPMemberInfo member = ClassInfo.GetMember(propertyName);
            XPDelayedProperty container = GetDelayedContainer(member);
            object oldValue = IsLoading ? (container.IsLoaded ? container.Value : null) : session.ResolveDelayed(this, member, container);
            if (container.IsLoaded && Equals(oldValue, newValue))
            {
                return false;
            }

            XPMemberInfo association = IsLoading ? null : FindReferenceAssociation(propertyName);
            if (association != null)
            {
                session.BeforeReferenceChange(this, association, newValue);
            }

            container.SetLoaded(newValue);
            OnChanged(propertyName, oldValue, newValue);
            if (association != null)
            {
                session.AfterReferenceChange(this, association, oldValue, newValue);
            }

            return true;
        }

        protected XPCollection<T> GetCollection<T>(string propertyName)
            where T : class
        {
            XPBaseCollection collection = FindCreatedCollection(propertyName);
            if (collection == null)
            {
                collection = CreateCollection<T>(ClassInfo.GetMember(propertyName));
                AddCollection(propertyName, collection);
            }

            return (XPCollection<T>)collection;
        }

        protected XPCollection GetCollection(string propertyName)
        {
            XPBaseCollection collection = FindCreatedCollection(propertyName);
            if (collection == null)
            {
                collection = CreateCollection(ClassInfo.GetMember(propertyName));
                AddCollection(propertyName, collection);
            }

            return (XPCollection)collection;
        }

        /// <summary>Builds the association collection of a member (does not load it).</summary>
        protected virtual XPCollection<T> CreateCollection<T>(XPMemberInfo property)
            where T : class
        {
            return new XPCollection<T>(session, this, property);
        }

        protected virtual XPCollection CreateCollection(XPMemberInfo property)
        {
            return new XPCollection(session, this, property);
        }

        private void AddCollection(string propertyName, XPBaseCollection collection)
        {
            if (collections == null)
            {
                collections = new Dictionary<string, XPBaseCollection>();
            }

            collections[propertyName] = collection;
        }

        private XPMemberInfo FindReferenceAssociation(string propertyName)
        {
            XPMemberInfo member = ClassInfo.FindMember(propertyName);
            if (member != null && member.ReferenceType != null && member.Association != null)
            {
                XPMemberInfo partner = member.AssociationPartner;
                if (partner != null && partner.IsCollection)
                {
                    return member;
                }
            }

            return null;
        }

        /// <summary>A criteria operand over a member path; generated Fields classes derive from it.</summary>
        public class FieldsClass : OperandProperty
        {
            public FieldsClass()
                : base((string)null)
            {
            }

            public FieldsClass(string propertyName)
                : base(propertyName)
            {
            }

            /// <summary>The path of a member below this one: prefix + "." + name, or name at the root.</summary>
            protected string GetNestedName(string propertyName)
            {
                return string.IsNullOrEmpty(PropertyName) ? propertyName : PropertyName + "." + propertyName;
            }
        }
    }

    /// <summary>A persistent object.</summary>
    public abstract class XPBaseObject : PersistentBase
    {
        static XPBaseObject()
        {
            XpoDataAccess.Register();
        }

        protected XPBaseObject(Session session)
            : base(session)
        {
        }
    }

    /// <summary>A persistent object without optimistic locking or deferred deletion: deletes are physical.</summary>
    public abstract class XPLiteObject : XPBaseObject
    {
        protected XPLiteObject(Session session)
            : base(session)
        {
        }
    }
}

namespace DevExpress.Xpo.Helpers
{
    /// <summary>Something that belongs to a session.</summary>
    public interface ISessionProvider
    {
        Session Session { get; }
    }

    /// <summary>Reads the raw value of a member: the loaded object, or for a not yet loaded [Delayed] reference its stored key.</summary>
    public static class XPDelayedPropertyHelper
    {
        public static XPDelayedProperty GetDelayedPropertyContainer(object theObject, XPMemberInfo member)
        {
            PersistentBase obj = (PersistentBase)theObject;
            if (member.IsDelayedContainer)
            {
                return obj.GetDelayedContainer(member);
            }

            XPDelayedProperty container = new XPDelayedProperty();
            container.SetLoaded(member.GetValue(obj));
            return container;
        }

        public static object GetInternalValue(XPDelayedProperty container)
        {
            return container.IsLoaded ? container.Value : container.Raw;
        }
    }
}
