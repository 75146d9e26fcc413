// Stand-in for DevExpress XPO (persistence on SQLite): only the members this project calls.
// Session: identity map, loading objects from SQLite, queries evaluated in memory, schema and raw SQL.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public enum LockingOption
    {
        None,
        Optimistic
    }

    /// <summary>Whether a query sees only stored data or also the session's uncommitted objects.</summary>
    public enum PersistentCriteriaEvaluationBehavior
    {
        BeforeTransaction,
        InTransaction
    }

    /// <summary>Loads and tracks persistent objects of one data layer; one instance per key (identity map).</summary>
    public partial class Session : IDisposable, ISessionProvider
    {
        private const int InChunk = 500;

        private readonly IDataLayer dataLayer;
        private readonly IDisposable[] disposeOnDisconnect;
        private readonly Dictionary<IdentityKey, PersistentBase> identityMap = new Dictionary<IdentityKey, PersistentBase>();
        internal readonly List<PersistentBase> toSave = new List<PersistentBase>();
        internal readonly HashSet<PersistentBase> toSaveSet = new HashSet<PersistentBase>(ReferenceEqualityComparer.Instance);
        internal readonly List<PersistentBase> toDelete = new List<PersistentBase>();
        internal readonly HashSet<PersistentBase> newObjects = new HashSet<PersistentBase>(ReferenceEqualityComparer.Instance);
        internal readonly Dictionary<LinkKey, bool> pendingLinks = new Dictionary<LinkKey, bool>();
        private Type loadingType;
        private bool explicitTransaction;
        private bool disposed;

        static Session()
        {
            XpoDataAccess.Register();
        }

        public Session(IDataLayer layer, params IDisposable[] disposeOnDisconnect)
        {
            dataLayer = layer ?? throw new ArgumentNullException(nameof(layer));
            this.disposeOnDisconnect = disposeOnDisconnect ?? new IDisposable[0];
        }

        public IDataLayer DataLayer => dataLayer;

        public XPDictionary Dictionary => dataLayer.Dictionary;

        Session ISessionProvider.Session => this;

        /// <summary>Kept for the callers; the SQLite store does no optimistic locking.</summary>
        public LockingOption LockingOption { get; set; } = LockingOption.Optimistic;

        /// <summary>True for a unit of work, and for a session between BeginTransaction and Commit/Rollback.</summary>
        public bool InTransaction => this is UnitOfWork || explicitTransaction;

        internal BaseDataLayer Layer => (BaseDataLayer)dataLayer;

        internal SQLiteConnectionProvider Store => Layer.Store;

        public XPClassInfo GetClassInfo(object theObject)
        {
            return GetClassInfo(theObject.GetType());
        }

        public XPClassInfo GetClassInfo(Type classType)
        {
            return Dictionary.GetClassInfo(classType);
        }

        /// <summary>The object with this key, or null.</summary>
        public T GetObjectByKey<T>(object id)
        {
            return (T)GetObjectByKey(typeof(T), id);
        }

        /// <summary>The object of this class (or a derived one) with this key, or null.</summary>
        public object GetObjectByKey(Type classType, object id)
        {
            if (id == null)
            {
                return null;
            }

            return GetObjectByKeyCore(GetClassInfo(classType), id);
        }

        /// <summary>The first stored object that fits the criteria (null criteria: any), or null.</summary>
        public T FindObject<T>(CriteriaOperator criteria)
        {
            return (T)FindObject(typeof(T), criteria);
        }

        public object FindObject(Type classType, CriteriaOperator criteria)
        {
            foreach (PersistentBase obj in LoadObjects(GetClassInfo(classType), criteria))
            {
                if (CriteriaEvaluator.Fit(criteria, obj))
                {
                    return obj;
                }
            }

            return null;
        }

        public Task<object> FindObjectAsync(Type classType, CriteriaOperator criteria, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Task.Run(() => FindObject(classType, criteria), cancellationToken);
        }

        /// <summary>Evaluates an (aggregate) expression over the stored objects that fit the criteria.</summary>
        public object Evaluate(Type objType, CriteriaOperator expression, CriteriaOperator criteria)
        {
            List<PersistentBase> set = LoadObjects(GetClassInfo(objType), criteria).Where(o => CriteriaEvaluator.Fit(criteria, o)).ToList();
            return CriteriaEvaluator.EvaluateOnSet(expression, set);
        }

        public object Evaluate<T>(CriteriaOperator expression, CriteriaOperator criteria)
        {
            return Evaluate(typeof(T), expression, criteria);
        }

        public ICollection GetObjectsToSave()
        {
            return new ArrayList(toSave);
        }

        public ICollection GetObjectsToDelete()
        {
            return new ArrayList(toDelete);
        }

        public bool IsNewObject(object theObject)
        {
            PersistentBase obj = theObject as PersistentBase;
            return obj != null && newObjects.Contains(obj);
        }

        public bool IsObjectToSave(object theObject)
        {
            PersistentBase obj = theObject as PersistentBase;
            return obj != null && toSaveSet.Contains(obj);
        }

        /// <summary>Opens the connection (so connection errors surface here) and starts tracking an explicit transaction.</summary>
        public void BeginTransaction()
        {
            Store.Connect();
            explicitTransaction = true;
        }

        /// <summary>Writes the pending changes.</summary>
        public void CommitTransaction()
        {
            CommitCore();
            explicitTransaction = false;
        }

        /// <summary>Forgets the pending changes: new objects are dropped, deleted ones restored.</summary>
        public void RollbackTransaction()
        {
            foreach (PersistentBase obj in toDelete)
            {
                obj.IsDeleted = false;
            }

            toSave.Clear();
            toSaveSet.Clear();
            toDelete.Clear();
            newObjects.Clear();
            pendingLinks.Clear();
            explicitTransaction = false;
        }

        /// <summary>Forgets the loaded objects; later queries create fresh instances.</summary>
        public void DropIdentityMap()
        {
            identityMap.Clear();
        }

        /// <summary>Creates missing tables and columns for the persistent classes of the assemblies (all known classes without arguments).</summary>
        public void UpdateSchema(params Assembly[] assemblies)
        {
            Store.EnsureSchema(Mapping.BuildSchema(PersistentClasses(assemblies)));
        }

        /// <summary>Records an XPObjectType row for every persistent class of the assemblies.</summary>
        public void CreateObjectTypeRecords(params Assembly[] assemblies)
        {
            foreach (XPClassInfo classInfo in PersistentClasses(assemblies))
            {
                Store.GetObjectTypeId(classInfo.ClassType);
            }
        }

        /// <summary>Runs SQL as given and returns the first column of the first row.</summary>
        public object ExecuteScalar(string sql)
        {
            return Store.ExecuteScalar(sql);
        }

        public int ExecuteNonQuery(string sql)
        {
            return Store.ExecuteNonQuery(sql);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed || !disposing)
            {
                return;
            }

            disposed = true;
            identityMap.Clear();
            foreach (IDisposable item in disposeOnDisconnect)
            {
                item?.Dispose();
            }
        }

        /// <summary>The members written for an object: every stored member of its class. Only the returned members are written.</summary>
        protected virtual MemberInfoCollection GetPropertiesListForUpdateInsert(object theObject, bool isUpdate, bool addDelayedReference)
        {
            // isUpdate and addDelayedReference are ignored here, so an insert and an update of the
            // same object get the same list of every persistent member. XPO itself can narrow an
            // update to the modified members when property modification tracking is turned on.
            XPClassInfo classInfo = GetClassInfo(theObject);
            return new MemberInfoCollection(classInfo, classInfo.PersistentProperties.ToArray());
        }

        internal bool IsPersisted(PersistentBase obj)
        {
            return !newObjects.Contains(obj);
        }

        /// <summary>Called by the PersistentBase constructor: true when the session is creating this object to load it.</summary>
        internal bool TakeLoadingConstruction(PersistentBase obj)
        {
            if (loadingType != null && loadingType == obj.GetType())
            {
                loadingType = null;
                return true;
            }

            return false;
        }

        internal void RegisterNew(PersistentBase obj)
        {
            newObjects.Add(obj);
            AddToSave(obj);
        }

        internal void SaveObject(PersistentBase obj)
        {
            if (!obj.IsDeleted)
            {
                AddToSave(obj);
            }

            if (!InTransaction)
            {
                CommitCore();
            }
        }

        internal void DeleteObject(PersistentBase obj)
        {
            if (obj.IsDeleted)
            {
                return;
            }

            obj.RaiseDeleting();
            obj.IsDeleted = true;
            RemoveFromAssociations(obj);
            if (toSaveSet.Remove(obj))
            {
                toSave.Remove(obj);
            }

            if (!newObjects.Remove(obj))
            {
                toDelete.Add(obj);
            }

            obj.RaiseDeleted();
            if (!InTransaction)
            {
                CommitCore();
            }
        }

        internal void AddToSave(PersistentBase obj)
        {
            if (toSaveSet.Add(obj))
            {
                toSave.Add(obj);
            }
        }

        /// <summary>
        /// The objects of the class as stored, with the session's instances for those already loaded (virtual for nested sessions).
        /// The plain equality tests of the criteria narrow the rows read; callers still evaluate the criteria.
        /// </summary>
        internal virtual List<PersistentBase> LoadObjects(XPClassInfo classInfo, CriteriaOperator prefilter = null)
        {
            if (!classInfo.IsPersistent || classInfo.Mapping.Key == null)
            {
                return new List<PersistentBase>();
            }

            List<object> args = new List<object>();
            string where = SqlPrefilter(classInfo, prefilter, args);
            return LoadRows(classInfo, where, args);
        }

        /// <summary>The query candidates: stored objects, plus for InTransaction the session's new and changed objects, minus deleted ones.</summary>
        internal List<PersistentBase> GetQueryObjects(XPClassInfo classInfo, bool inTransaction, CriteriaOperator prefilter = null)
        {
            List<PersistentBase> result = LoadObjects(classInfo, prefilter);
            if (!inTransaction)
            {
                return result;
            }

            result.RemoveAll(o => o.IsDeleted);
            HashSet<PersistentBase> present = new HashSet<PersistentBase>(result, ReferenceEqualityComparer.Instance);
            foreach (PersistentBase obj in toSave)
            {
                if (!obj.IsDeleted && classInfo.ClassType.IsInstanceOfType(obj) && present.Add(obj))
                {
                    result.Add(obj);
                }
            }

            return result;
        }

        /// <summary>A SQL condition for the top-level "member = value" tests on plain root-table columns, or null.</summary>
        private static string SqlPrefilter(XPClassInfo classInfo, CriteriaOperator criteria, List<object> args)
        {
            List<string> parts = new List<string>();
            CollectPrefilter(classInfo, criteria, parts, args);
            return parts.Count == 0 ? null : string.Join(" AND ", parts);
        }

        private static void CollectPrefilter(XPClassInfo classInfo, CriteriaOperator criteria, List<string> parts, List<object> args)
        {
            GroupOperator group = criteria as GroupOperator;
            if (group is not null)
            {
                if (group.OperatorType == GroupOperatorType.And)
                {
                    foreach (CriteriaOperator item in group.Operands)
                    {
                        CollectPrefilter(classInfo, item, parts, args);
                    }
                }

                return;
            }

            BinaryOperator binary = criteria as BinaryOperator;
            if (binary is null || binary.OperatorType != BinaryOperatorType.Equal)
            {
                return;
            }

            OperandProperty property = binary.LeftOperand as OperandProperty ?? binary.RightOperand as OperandProperty;
            OperandValue operand = binary.RightOperand as OperandValue ?? binary.LeftOperand as OperandValue;
            XPMemberInfo member = property is null || operand is null || operand.Value == null ? null : classInfo.FindMember(property.PropertyName);
            if (member == null || !member.IsPersistent || member.Converter != null || member.NullValue != null || member.IsDelayedContainer
                || !(member.IsKey || (classInfo.Mapping.TableOf(member)?.IsRoot ?? false)))
            {
                return;
            }

            object value = operand.Value;
            Type type;
            if (member.ReferenceType != null)
            {
                PersistentBase target = value as PersistentBase;
                if (target != null && (!target.Session.IsPersisted(target) || target.IsDeleted))
                {
                    return;
                }

                value = target != null ? KeyOf(target) : value;
                type = Mapping.StorageTypeOf(member);
            }
            else
            {
                type = member.StorageType;
            }

            type = Nullable.GetUnderlyingType(type) ?? type;
            string text = value as string;
            if (type == typeof(string) ? text == null || text.Any(c => c > 127) || text.EndsWith(" ", StringComparison.Ordinal)
                : !(type.IsEnum || type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte) || type == typeof(bool) || type == typeof(Guid))
                    || value is string || value is PersistentBase || value is decimal || value is double || value is float)
            {
                return;
            }

            object stored;
            try
            {
                stored = Mapping.FromDb(value, type);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
            {
                return;
            }

            parts.Add(SQLiteConnectionProvider.Quote(member.MappingField) + " = @p" + args.Count.ToString(CultureInfo.InvariantCulture));
            args.Add(stored);
        }

        internal virtual object GetObjectByKeyCore(XPClassInfo classInfo, object id)
        {
            if (!classInfo.IsPersistent || classInfo.Mapping.Key == null)
            {
                return null;
            }

            object key = ConvertKey(classInfo, id);
            PersistentBase existing;
            if (identityMap.TryGetValue(new IdentityKey(classInfo.Mapping.Root.ClassType, NormalizeKey(key)), out existing))
            {
                return classInfo.ClassType.IsInstanceOfType(existing) ? existing : null;
            }

            return LoadRows(classInfo, SQLiteConnectionProvider.Quote(classInfo.Mapping.Key.MappingField) + " = @p0", new[] { key }).FirstOrDefault();
        }

        /// <summary>The objects of an association collection: stored ones, overlaid with the session's pending changes.</summary>
        internal virtual List<PersistentBase> LoadAssociation(PersistentBase owner, XPMemberInfo member)
        {
            XPMemberInfo partner = member.AssociationPartner;
            XPClassInfo elementClass = GetClassInfo(member.CollectionElementType);
            List<PersistentBase> stored = new List<PersistentBase>();
            bool persisted = IsPersisted(owner);
            if (partner.IsCollection)
            {
                LinkMap link = Mapping.GetLink(member);
                if (persisted)
                {
                    Layer.EnsureClass(owner.ClassInfo);
                    string[] columns;
                    List<object> keys = Store.Select(
                        "SELECT " + SQLiteConnectionProvider.Quote(link.OtherColumn(member)) + " FROM " + SQLiteConnectionProvider.Quote(link.Table)
                        + " WHERE " + SQLiteConnectionProvider.Quote(link.OwnerColumn(member)) + " = @p0",
                        new[] { KeyOf(owner) }, out columns).Select(r => r[0]).ToList();
                    stored = LoadByKeys(elementClass, keys);
                }

                return ApplyPendingLinks(stored, owner, member);
            }

            if (persisted)
            {
                stored = LoadReferencing(elementClass, partner, KeyOf(owner));
            }

            return OverlayReferences(stored, elementClass, partner, owner);
        }

        /// <summary>Adds objects whose (changed) reference now points at the owner, drops those that moved away or were deleted.</summary>
        internal List<PersistentBase> OverlayReferences(List<PersistentBase> stored, XPClassInfo elementClass, XPMemberInfo partner, PersistentBase owner)
        {
            List<PersistentBase> result = new List<PersistentBase>();
            HashSet<PersistentBase> seen = new HashSet<PersistentBase>(ReferenceEqualityComparer.Instance);
            foreach (PersistentBase obj in stored)
            {
                if (!obj.IsDeleted && RefersTo(obj, partner, owner) && seen.Add(obj))
                {
                    result.Add(obj);
                }
            }

            foreach (PersistentBase obj in toSave)
            {
                if (!obj.IsDeleted && elementClass.ClassType.IsInstanceOfType(obj) && RefersTo(obj, partner, owner) && seen.Add(obj))
                {
                    result.Add(obj);
                }
            }

            return result;
        }

        internal List<PersistentBase> ApplyPendingLinks(List<PersistentBase> stored, PersistentBase owner, XPMemberInfo member)
        {
            LinkMap link = Mapping.GetLink(member);
            List<PersistentBase> result = stored.Where(o => !o.IsDeleted).ToList();
            foreach (KeyValuePair<LinkKey, bool> change in pendingLinks)
            {
                if (change.Key.Link != link)
                {
                    continue;
                }

                PersistentBase other = null;
                if (ReferenceEquals(member, link.First) && ReferenceEquals(change.Key.First, owner))
                {
                    other = change.Key.Second;
                }
                else if (ReferenceEquals(member, link.Second) && ReferenceEquals(change.Key.Second, owner))
                {
                    other = change.Key.First;
                }

                if (other == null)
                {
                    continue;
                }

                if (change.Value)
                {
                    if (!other.IsDeleted && !result.Contains(other))
                    {
                        result.Add(other);
                    }
                }
                else
                {
                    result.Remove(other);
                }
            }

            return result;
        }

        /// <summary>Records a many-to-many link change, written on commit.</summary>
        internal void RecordLink(XPMemberInfo member, PersistentBase owner, PersistentBase other, bool add)
        {
            LinkMap link = Mapping.GetLink(member);
            LinkKey key = ReferenceEquals(member, link.First) ? new LinkKey(link, owner, other) : new LinkKey(link, other, owner);
            pendingLinks[key] = add;
        }

        internal IEnumerable<KeyValuePair<LinkKey, bool>> PendingLinks => pendingLinks;

        /// <summary>The value of a delayed member, loading it (the referenced object, or converting the stored value) on first access.</summary>
        internal virtual object ResolveDelayed(PersistentBase obj, XPMemberInfo member, XPDelayedProperty container)
        {
            if (!container.IsLoaded)
            {
                object value;
                if (member.ReferenceType != null)
                {
                    value = container.Raw == null ? null : GetObjectByKey(member.ReferenceType.ClassType, container.Raw);
                }
                else
                {
                    value = ConvertFromStorage(member, container.Raw);
                }

                container.SetLoaded(value);
            }

            return container.Value;
        }

        /// <summary>Before a reference changes: loads the new owner's created collection so the object can be added with events.</summary>
        internal void BeforeReferenceChange(PersistentBase obj, XPMemberInfo member, object newValue)
        {
            PersistentBase owner = newValue as PersistentBase;
            if (owner != null && owner.Session == this)
            {
                owner.FindCreatedCollection(member.AssociationPartner.Name)?.EnsureLoaded();
            }
        }

        /// <summary>After a reference changed: removes the object from the old owner's collection and adds it to the new one's.</summary>
        internal void AfterReferenceChange(PersistentBase obj, XPMemberInfo member, object oldValue, object newValue)
        {
            string collectionName = member.AssociationPartner.Name;
            PersistentBase oldOwner = oldValue as PersistentBase;
            if (oldOwner != null && oldOwner.Session == this)
            {
                XPBaseCollection collection = oldOwner.FindCreatedCollection(collectionName);
                if (collection != null && collection.IsLoaded)
                {
                    collection.RemoveInternal(obj);
                }
            }

            PersistentBase newOwner = newValue as PersistentBase;
            if (newOwner != null && newOwner.Session == this)
            {
                XPBaseCollection collection = newOwner.FindCreatedCollection(collectionName);
                if (collection != null && collection.IsLoaded && !collection.ContainsObject(obj))
                {
                    collection.AddInternal(obj);
                }
            }
        }

        internal static object NormalizeKey(object key)
        {
            if (key == null)
            {
                return null;
            }

            if (key is string)
            {
                return ((string)key).ToUpperInvariant();
            }

            if (key is int || key is long || key is short || key is byte || key is uint || key is ushort || key is sbyte)
            {
                return Convert.ToInt64(key, CultureInfo.InvariantCulture);
            }

            return key;
        }

        internal static object ConvertKey(XPClassInfo classInfo, object id)
        {
            PersistentBase obj = id as PersistentBase;
            if (obj != null)
            {
                id = KeyOf(obj);
            }

            return Mapping.FromDb(id, classInfo.Mapping.Key.StorageType);
        }

        internal static object KeyOf(PersistentBase obj)
        {
            return obj.ClassInfo.KeyProperty.GetValue(obj);
        }

        /// <summary>Creates an instance through its (Session) constructor in loading mode: not registered as new, no AfterConstruction.</summary>
        internal PersistentBase CreateForLoad(XPClassInfo classInfo)
        {
            loadingType = classInfo.ClassType;
            try
            {
                return (PersistentBase)Activator.CreateInstance(classInfo.ClassType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { this }, null);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
            finally
            {
                loadingType = null;
            }
        }

        internal void AddToIdentityMap(PersistentBase obj)
        {
            XPClassInfo classInfo = obj.ClassInfo;
            if (classInfo.Mapping.Root != null && classInfo.Mapping.Key != null)
            {
                identityMap[new IdentityKey(classInfo.Mapping.Root.ClassType, NormalizeKey(KeyOf(obj)))] = obj;
            }
        }

        internal void RemoveFromIdentityMap(PersistentBase obj)
        {
            XPClassInfo classInfo = obj.ClassInfo;
            if (classInfo.Mapping.Root != null && classInfo.Mapping.Key != null)
            {
                IdentityKey key = new IdentityKey(classInfo.Mapping.Root.ClassType, NormalizeKey(KeyOf(obj)));
                PersistentBase existing;
                if (identityMap.TryGetValue(key, out existing) && ReferenceEquals(existing, obj))
                {
                    identityMap.Remove(key);
                }
            }
        }

        internal static object ConvertFromStorage(XPMemberInfo member, object storageValue)
        {
            object value = storageValue;
            if (value == null && member.NullValue != null)
            {
                return member.NullValue;
            }

            if (value != null && member.Converter != null)
            {
                value = member.Converter.ConvertFromStorageType(value);
            }

            return value;
        }

        /// <summary>True when the object's (possibly delayed, not loaded) reference points at the owner.</summary>
        internal static bool RefersTo(PersistentBase obj, XPMemberInfo reference, PersistentBase owner)
        {
            if (reference.IsDelayedContainer)
            {
                XPDelayedProperty container = obj.GetDelayedContainer(reference);
                if (!container.IsLoaded)
                {
                    return container.Raw != null && owner.Session.IsPersisted(owner)
                        && Equals(NormalizeKey(container.Raw), NormalizeKey(KeyOf(owner)));
                }

                return ReferenceEquals(container.Value, owner);
            }

            return ReferenceEquals(reference.GetValue(obj), owner);
        }

        private IEnumerable<XPClassInfo> PersistentClasses(Assembly[] assemblies)
        {
            if (assemblies == null || assemblies.Length == 0)
            {
                assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToArray();
            }

            return Dictionary.CollectClassInfos(assemblies).Where(c => c.IsPersistent && c.KeyProperty != null);
        }

        /// <summary>Loads the objects of a class (filtered by a key/column condition) whose reference column holds the key.</summary>
        private List<PersistentBase> LoadReferencing(XPClassInfo elementClass, XPMemberInfo reference, object ownerKey)
        {
            if (!elementClass.IsPersistent)
            {
                return new List<PersistentBase>();
            }

            TableMap table = elementClass.Mapping.TableOf(reference);
            if (table == null)
            {
                return LoadObjects(elementClass);
            }

            string condition = SQLiteConnectionProvider.Quote(reference.MappingField) + " = @p0";
            if (table.IsRoot)
            {
                return LoadRows(elementClass, condition, new[] { ownerKey });
            }

            Layer.EnsureClass(elementClass);
            string[] columns;
            List<object> keys = Store.Select(
                "SELECT " + SQLiteConnectionProvider.Quote(elementClass.Mapping.Key.MappingField) + " FROM " + SQLiteConnectionProvider.Quote(table.Name) + " WHERE " + condition,
                new[] { ownerKey }, out columns).Select(r => r[0]).ToList();
            return LoadByKeys(elementClass, keys);
        }

        /// <summary>The objects with these keys, in the order given; missing ones are skipped.</summary>
        private List<PersistentBase> LoadByKeys(XPClassInfo classInfo, IList<object> rawKeys)
        {
            Type keyType = classInfo.Mapping.Key.StorageType;
            Type root = classInfo.Mapping.Root.ClassType;
            List<object> keys = rawKeys.Where(k => k != null && !(k is DBNull)).Select(k => Mapping.FromDb(k, keyType)).ToList();
            List<object> missing = keys.Where(k => !identityMap.ContainsKey(new IdentityKey(root, NormalizeKey(k)))).Distinct().ToList();
            for (int start = 0; start < missing.Count; start += InChunk)
            {
                List<object> chunk = missing.Skip(start).Take(InChunk).ToList();
                string list = string.Join(", ", chunk.Select((k, i) => "@p" + i.ToString(CultureInfo.InvariantCulture)));
                LoadRows(classInfo, SQLiteConnectionProvider.Quote(classInfo.Mapping.Key.MappingField) + " IN (" + list + ")", chunk);
            }

            List<PersistentBase> result = new List<PersistentBase>();
            foreach (object key in keys)
            {
                PersistentBase obj;
                if (identityMap.TryGetValue(new IdentityKey(root, NormalizeKey(key)), out obj) && classInfo.ClassType.IsInstanceOfType(obj) && !result.Contains(obj))
                {
                    result.Add(obj);
                }
            }

            return result;
        }

        internal readonly record struct IdentityKey(Type Root, object Key);

        /// <summary>A pending row of a many-to-many link table: the owners of the link's first and second members.</summary>
        internal sealed class LinkKey : IEquatable<LinkKey>
        {
            public LinkKey(LinkMap link, PersistentBase first, PersistentBase second)
            {
                Link = link;
                First = first;
                Second = second;
            }

            public LinkMap Link { get; }

            public PersistentBase First { get; }

            public PersistentBase Second { get; }

            public bool Equals(LinkKey other)
            {
                return other != null && ReferenceEquals(Link, other.Link) && ReferenceEquals(First, other.First) && ReferenceEquals(Second, other.Second);
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as LinkKey);
            }

            public override int GetHashCode()
            {
                return HashCode.Combine(
                    System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(Link),
                    System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(First),
                    System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(Second));
            }
        }
    }
}
