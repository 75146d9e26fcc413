// Stand-in for DevExpress XPO (persistence on SQLite): only the members this project calls.
// LINQ over the stored objects of a class: LINQ to objects, enumerated when the query runs, with
// string equality case-insensitive as under SQL Server's default collation.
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

        public IQueryProvider Provider => new StoredQueryProvider(inner.Provider);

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
                // Each enumeration loads every stored object of T, and the query's filters then
                // run over those objects in memory, whereas XPO translates the query into SQL for
                // the database.
                return session.LoadObjects(session.GetClassInfo(typeof(T))).Cast<T>().GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }

    /// <summary>Hands queries to LINQ to objects after making string equality case-insensitive.</summary>
    internal sealed class StoredQueryProvider : ExpressionVisitor, IQueryProvider
    {
        private static readonly System.Reflection.MethodInfo StringEquals = typeof(string).GetMethod(nameof(string.Equals), new[] { typeof(string), typeof(string), typeof(StringComparison) });

        private readonly IQueryProvider inner;

        public StoredQueryProvider(IQueryProvider inner)
        {
            this.inner = inner;
        }

        public IQueryable CreateQuery(Expression expression)
        {
            Type element = expression.Type.GetInterfaces().Concat(new[] { expression.Type })
                .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>)).GetGenericArguments()[0];
            return (IQueryable)Activator.CreateInstance(typeof(StoredQuery<>).MakeGenericType(element), this, expression);
        }

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
        {
            return new StoredQuery<TElement>(this, expression);
        }

        public object Execute(Expression expression)
        {
            return inner.Execute(Visit(expression));
        }

        public TResult Execute<TResult>(Expression expression)
        {
            return inner.Execute<TResult>(Visit(expression));
        }

        internal IEnumerator<TElement> Enumerate<TElement>(Expression expression)
        {
            return inner.CreateQuery<TElement>(Visit(expression)).GetEnumerator();
        }

        protected override Expression VisitBinary(BinaryExpression node)
        {
            // Only == and != between two strings are made case-insensitive; other string calls
            // such as StartsWith or Contains keep their .NET comparison, which is case-sensitive.
            if ((node.NodeType == ExpressionType.Equal || node.NodeType == ExpressionType.NotEqual) && node.Left.Type == typeof(string) && node.Right.Type == typeof(string))
            {
                Expression equals = Expression.Call(StringEquals, Visit(node.Left), Visit(node.Right), Expression.Constant(StringComparison.OrdinalIgnoreCase));
                return node.NodeType == ExpressionType.Equal ? equals : Expression.Not(equals);
            }

            return base.VisitBinary(node);
        }
    }

    internal sealed class StoredQuery<T> : IOrderedQueryable<T>
    {
        private readonly StoredQueryProvider provider;

        public StoredQuery(StoredQueryProvider provider, Expression expression)
        {
            this.provider = provider;
            Expression = expression;
        }

        public Type ElementType => typeof(T);

        public Expression Expression { get; }

        public IQueryProvider Provider => provider;

        public IEnumerator<T> GetEnumerator()
        {
            return provider.Enumerate<T>(Expression);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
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
