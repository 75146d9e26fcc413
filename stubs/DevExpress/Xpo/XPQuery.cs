// Stand-in for DevExpress XPO (persistence on SQLite): only the members this project calls.
// LINQ over the stored objects of a class: LINQ to objects, enumerated when the query runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace DevExpress.Xpo
{
    /// <summary>An IQueryable over the stored objects of T in a session, read when the query is enumerated.</summary>
    public class XPQuery<T> : IOrderedQueryable<T>
    {
        private readonly IQueryable<T> inner;

        public XPQuery(Session session)
        {
            inner = new EnumerableQuery<T>(new StoredObjects(session));
        }

        public Type ElementType => typeof(T);

        public Expression Expression => inner.Expression;

        public IQueryProvider Provider => inner.Provider;

        public IEnumerator<T> GetEnumerator()
        {
            return inner.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private sealed class StoredObjects : IEnumerable<T>
        {
            private readonly Session session;

            public StoredObjects(Session session)
            {
                this.session = session;
            }

            public IEnumerator<T> GetEnumerator()
            {
                return session.LoadObjects(session.GetClassInfo(typeof(T))).Cast<T>().GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }

    public static class XPQueryExtensions
    {
        public static XPQuery<T> Query<T>(this Session session)
        {
            return new XPQuery<T>(session);
        }
    }
}
