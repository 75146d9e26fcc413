// Stand-in for the DevExpress criteria language (in-memory evaluator): only the members this project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace DevExpress.Data.Filtering.Helpers
{
    /// <summary>How the evaluator reads objects: aliases, member values, keys and free-join sets.</summary>
    public interface ICriteriaDataAccess
    {
        /// <summary>The parsed [PersistentAlias] expression of member memberName of target's class, or null when it is not an alias.</summary>
        CriteriaOperator GetAlias(object target, string memberName);

        /// <summary>The value of one member (no dots: property or field, any visibility) of target. Throws when there is no such member.</summary>
        object GetMemberValue(object target, string memberName);

        /// <summary>Converts value to the form the database holds for member memberName of target: through the member's value converter, if it has one.</summary>
        object ToStoredValue(object target, string memberName, object value);

        /// <summary>For a persistent object, its key value; any other value is returned as it is.</summary>
        object GetKeyValue(object value);

        /// <summary>The committed objects of the class named typeName (short or full name) in the session of contextObject, for free joins [&lt;Type&gt;][cond].</summary>
        IEnumerable GetJoinObjects(object contextObject, string typeName);
    }

    /// <summary>
    /// Evaluates criteria against objects in memory. Paths propagate null; strings compare case-insensitively;
    /// numbers (and enums) compare across types; persistent objects compare by key. As in the database, formulas
    /// and criteria work on the stored value of a member with a value converter (a constant compared with it is
    /// converted the same way); an expression that is only a member path gives the member's own value.
    /// </summary>
    public static class CriteriaEvaluator
    {
        /// <summary>Set by the XPO part; defaults to plain reflection.</summary>
        public static ICriteriaDataAccess DataAccess { get; set; } = new ReflectionDataAccess();

        /// <summary>The value of the expression for target; a null expression gives null.</summary>
        public static object Evaluate(CriteriaOperator expression, object target)
        {
            if (expression is null)
                return null;
            if (expression is OperandProperty property)
                return new Evaluation(null).ReadPath(property.PropertyName, new Scope(target, null), true, out _);
            return new Evaluation(null).Eval(expression, new Scope(target, null));
        }

        /// <summary>Whether target fits the criteria: a null criteria fits, a null or false result does not.</summary>
        public static bool Fit(CriteriaOperator criteria, object target)
        {
            if (criteria is null)
                return true;
            return Evaluate(criteria, target) is bool b && b;
        }

        /// <summary>Evaluates an expression whose top-level aggregates (Count(), Max(X), ...) run over objects.</summary>
        public static object EvaluateOnSet(CriteriaOperator expression, IEnumerable objects)
        {
            if (expression is null)
                return null;
            return new Evaluation(objects).Eval(expression, new Scope(null, null));
        }

        /// <summary>Sort order: nulls first, strings case-insensitive, numbers across types, persistent objects by key.</summary>
        public static int Compare(object left, object right)
        {
            left = Normalize(left);
            right = Normalize(right);
            if (left is null || right is null)
                return left is null ? (right is null ? 0 : -1) : 1;
            if (left is string ls && right is string rs)
                return string.Compare(ls, rs, StringComparison.OrdinalIgnoreCase);
            if (TryNumbers(ref left, ref right))
                return ((IComparable)left).CompareTo(right);
            if (left.GetType() == right.GetType() && left is IComparable comparable)
                return comparable.CompareTo(right);
            if (left is string || right is string)
                return string.Compare(Convert.ToString(left, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
            if (left is IComparable any)
            {
                try
                {
                    return any.CompareTo(right);
                }
                catch (ArgumentException)
                {
                }
            }
            return string.Compare(left.ToString(), right.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        internal static bool AreEqual(object left, object right)
        {
            left = Normalize(left);
            right = Normalize(right);
            if (left is null || right is null)
                return left is null && right is null;
            if (left is string ls && right is string rs)
                return string.Equals(ls, rs, StringComparison.OrdinalIgnoreCase);
            if (TryNumbers(ref left, ref right))
                return left.Equals(right);
            if (left is Guid && right is string gs)
                return Guid.TryParse(gs, out var g) && g.Equals(left);
            if (right is Guid && left is string gs2)
                return Guid.TryParse(gs2, out var g2) && g2.Equals(right);
            return left.Equals(right);
        }

        /// <summary>Enums become their numbers and persistent objects their keys.</summary>
        private static object Normalize(object value)
        {
            if (value is null || value is string || value is DateTime || value is Guid || value is TimeSpan || value is byte[])
                return value;
            if (value is Enum e)
                return Convert.ToInt64(e, CultureInfo.InvariantCulture);
            if (value.GetType().IsPrimitive || value is decimal)
                return value;
            var key = DataAccess.GetKeyValue(value);
            return ReferenceEquals(key, value) ? value : Normalize(key);
        }

        /// <summary>Brings two numbers (or a number and a bool or numeric string) to one comparable type.</summary>
        private static bool TryNumbers(ref object left, ref object right)
        {
            var leftNumeric = IsNumeric(left);
            var rightNumeric = IsNumeric(right);
            if (!leftNumeric && !rightNumeric)
                return false;
            if (!leftNumeric && !TryToNumber(ref left))
                return false;
            if (!rightNumeric && !TryToNumber(ref right))
                return false;
            var kind = Arithmetic.Promote(left, right);
            left = Arithmetic.ConvertTo(left, kind);
            right = Arithmetic.ConvertTo(right, kind);
            return true;
        }

        private static bool TryToNumber(ref object value)
        {
            if (value is bool b)
            {
                value = b ? 1 : 0;
                return true;
            }
            if (value is string s && decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d))
            {
                value = d;
                return true;
            }
            return false;
        }

        internal static bool IsNumeric(object value)
        {
            return value is int || value is long || value is decimal || value is double || value is float || value is short
                || value is byte || value is sbyte || value is ushort || value is uint || value is ulong;
        }

        /// <summary>The current object and the enclosing ones (for ^.).</summary>
        private sealed class Scope
        {
            public Scope(object target, Scope parent)
            {
                Target = target;
                Parent = parent;
            }

            public object Target { get; }
            public Scope Parent { get; }
        }

        private sealed class Evaluation
        {
            private readonly IEnumerable topLevelSet;

            public Evaluation(IEnumerable topLevelSet)
            {
                this.topLevelSet = topLevelSet;
            }

            public object Eval(CriteriaOperator node, Scope scope)
            {
                switch (node)
                {
                    case null:
                        return null;
                    case OperandValue value:
                        return value.Value;
                    case OperandProperty property:
                        return ReadPath(property.PropertyName, scope, false, out _);
                    case BinaryOperator binary:
                        return EvalBinary(binary, scope);
                    case UnaryOperator unary:
                        return EvalUnary(unary, scope);
                    case GroupOperator group:
                        return EvalGroup(group, scope);
                    case InOperator inOperator:
                        var left = Eval(inOperator.LeftOperand, scope);
                        if (left is null)
                            return null;
                        return inOperator.Operands.Any(o => AreEqual(left, EvalCompared(o, inOperator.LeftOperand, scope)));
                    case FunctionOperator function:
                        return EvalFunction(function, scope);
                    case ContainsOperator contains:
                        var collection = ReadCollection(contains.CollectionProperty, scope);
                        if (collection is null)
                            return false;
                        return collection.Cast<object>().Any(e => Fits(contains.Condition, new Scope(e, scope)));
                    case AggregateOperand aggregate:
                        IEnumerable items;
                        Scope itemParent;
                        if (aggregate.IsTopLevel)
                        {
                            items = topLevelSet ?? throw new InvalidOperationException("A top-level aggregate needs a set of objects: " + aggregate);
                            itemParent = null;
                        }
                        else
                        {
                            items = ReadCollection(aggregate.CollectionProperty, scope);
                            itemParent = scope;
                        }
                        return AggregateOver(items, aggregate.Condition, aggregate.AggregateType, aggregate.AggregatedExpression, itemParent);
                    case JoinOperand join:
                        var joined = DataAccess.GetJoinObjects(scope.Target, join.JoinTypeName);
                        return AggregateOver(joined, join.Condition, join.AggregateType, join.AggregatedExpression, scope);
                    default:
                        // Any other node type throws here; DevExpress's evaluator also handles
                        // other operators, such as BetweenOperator.
                        throw new NotSupportedException(node.GetType().Name);
                }
            }

            private bool Fits(CriteriaOperator condition, Scope scope)
            {
                return condition is null || Eval(condition, scope) is bool b && b;
            }

            /// <summary>
            /// Walks a path; "^." moves to the enclosing object, "This" is the object itself, aliases are expanded.
            /// A member with a value converter gives its stored value unless own is set; toStored converts a value
            /// as the path's last member is stored.
            /// </summary>
            public object ReadPath(string path, Scope scope, bool own, out Func<object, object> toStored)
            {
                toStored = value => value;
                while (path.StartsWith("^.", StringComparison.Ordinal))
                {
                    scope = scope.Parent ?? throw new InvalidOperationException("'^.' used outside a collection condition or join.");
                    path = path.Substring(2);
                }
                object current = scope.Target;
                foreach (var segment in path.Split('.'))
                {
                    if (current is null)
                        return null;
                    if (segment.Equals("This", StringComparison.OrdinalIgnoreCase))
                        continue;
                    var alias = DataAccess.GetAlias(current, segment);
                    if (alias is OperandProperty target && string.Equals(target.PropertyName, segment, StringComparison.OrdinalIgnoreCase))
                        alias = null;
                    if (alias is OperandProperty aliased)
                    {
                        current = ReadPath(aliased.PropertyName, new Scope(current, null), own, out toStored);
                        continue;
                    }
                    var owner = current;
                    toStored = alias is not null ? value => value : value => DataAccess.ToStoredValue(owner, segment, value);
                    current = alias is not null ? Eval(alias, new Scope(owner, null)) : DataAccess.GetMemberValue(owner, segment);
                    current = own ? current : toStored(current);
                }
                return current;
            }

            /// <summary>An operand compared with other: a constant compared with a member path is converted as that member is stored.</summary>
            private object EvalCompared(CriteriaOperator operand, CriteriaOperator other, Scope scope)
            {
                if (operand is OperandValue value && other is OperandProperty property)
                {
                    ReadPath(property.PropertyName, scope, false, out var toStored);
                    return toStored(value.Value);
                }
                return Eval(operand, scope);
            }

            private IEnumerable ReadCollection(OperandProperty property, Scope scope)
            {
                var value = Eval(property, scope);
                if (value is null)
                    return null;
                if (value is IEnumerable enumerable && !(value is string))
                    return enumerable;
                throw new InvalidOperationException("'" + property.PropertyName + "' is not a collection.");
            }

            private object AggregateOver(IEnumerable items, CriteriaOperator condition, Aggregate type, CriteriaOperator expression, Scope parent)
            {
                var matches = items is null
                    ? new List<object>()
                    : items.Cast<object>().Where(e => Fits(condition, new Scope(e, parent))).ToList();
                switch (type)
                {
                    case Filtering.Aggregate.Exists:
                        return matches.Count > 0;
                    case Filtering.Aggregate.Count:
                        return matches.Count;
                }
                var values = matches.Select(e => Eval(expression, new Scope(e, parent))).Where(v => v is not null).ToList();
                if (values.Count == 0)
                    return null;
                switch (type)
                {
                    case Filtering.Aggregate.Max:
                        return values.Aggregate((a, b) => Compare(b, a) > 0 ? b : a);
                    case Filtering.Aggregate.Min:
                        return values.Aggregate((a, b) => Compare(b, a) < 0 ? b : a);
                    case Filtering.Aggregate.Sum:
                        return values.Aggregate((a, b) => Arithmetic.Apply(BinaryOperatorType.Plus, a, b));
                    // Every aggregate type besides Exists, Count, Max, Min and Sum is averaged
                    // here; DevExpress does not average Aggregate.Single, which yields the single
                    // matching item.
                    default:
                        var sum = values.Aggregate((a, b) => Arithmetic.Apply(BinaryOperatorType.Plus, a, b));
                        if (sum is decimal d)
                            return d / values.Count;
                        return Convert.ToDouble(sum, CultureInfo.InvariantCulture) / values.Count;
                }
            }

            private object EvalBinary(BinaryOperator binary, Scope scope)
            {
                var left = EvalCompared(binary.LeftOperand, binary.RightOperand, scope);
                var right = EvalCompared(binary.RightOperand, binary.LeftOperand, scope);
                switch (binary.OperatorType)
                {
                    case BinaryOperatorType.Equal:
                        return AreEqual(left, right);
                    case BinaryOperatorType.NotEqual:
                        return !AreEqual(left, right);
                    case BinaryOperatorType.Greater:
                        return left is null || right is null ? null : (object)(Compare(left, right) > 0);
                    case BinaryOperatorType.Less:
                        return left is null || right is null ? null : (object)(Compare(left, right) < 0);
                    case BinaryOperatorType.GreaterOrEqual:
                        return left is null || right is null ? null : (object)(Compare(left, right) >= 0);
                    case BinaryOperatorType.LessOrEqual:
                        return left is null || right is null ? null : (object)(Compare(left, right) <= 0);
                    default:
                        return Arithmetic.Apply(binary.OperatorType, left, right);
                }
            }

            private object EvalUnary(UnaryOperator unary, Scope scope)
            {
                var value = Eval(unary.Operand, scope);
                switch (unary.OperatorType)
                {
                    case UnaryOperatorType.IsNull:
                        return value is null;
                    case UnaryOperatorType.Not:
                        return value is null ? null : (object)!(bool)value;
                    case UnaryOperatorType.Minus:
                        return value is null ? null : Arithmetic.Apply(BinaryOperatorType.Minus, 0, value);
                    default:
                        // Plus and BitwiseNot both return the operand as it is in this stub;
                        // DevExpress applies the bitwise complement for BitwiseNot.
                        return value;
                }
            }

            /// <summary>Three-valued logic: false wins an And, true wins an Or, otherwise null propagates.</summary>
            private object EvalGroup(GroupOperator group, Scope scope)
            {
                var isAnd = group.OperatorType == GroupOperatorType.And;
                var sawNull = false;
                foreach (var operand in group.Operands)
                {
                    var value = Eval(operand, scope);
                    if (value is null)
                    {
                        sawNull = true;
                        continue;
                    }
                    if ((bool)value != isAnd)
                        return !isAnd;
                }
                return sawNull ? null : (object)isAnd;
            }

            private object EvalFunction(FunctionOperator function, Scope scope)
            {
                var ops = function.Operands;
                switch (function.OperatorType)
                {
                    case FunctionOperatorType.Iif:
                        if (ops.Count < 3 || ops.Count % 2 == 0)
                            throw new ArgumentException("Iif needs an odd number (3 or more) of arguments.");
                        for (var i = 0; i + 1 < ops.Count; i += 2)
                        {
                            if (Eval(ops[i], scope) is bool b && b)
                                return Eval(ops[i + 1], scope);
                        }
                        return Eval(ops[ops.Count - 1], scope);
                    case FunctionOperatorType.IsNull:
                        if (ops.Count == 1)
                            return Eval(ops[0], scope) is null;
                        return Eval(ops[0], scope) ?? Eval(ops[1], scope);
                    case FunctionOperatorType.LocalDateTimeToday:
                        return DateTime.Today;
                    case FunctionOperatorType.Now:
                        return DateTime.Now;
                    case FunctionOperatorType.UtcNow:
                        return DateTime.UtcNow;
                }
                var args = ops.Select(o => Eval(o, scope)).ToArray();
                switch (function.OperatorType)
                {
                    case FunctionOperatorType.Custom:
                        return EvalCustom((string)args[0], args.Skip(1).ToArray());
                    case FunctionOperatorType.IsNullOrEmpty:
                        return args[0] is null || args[0] is string s && s.Length == 0;
                    case FunctionOperatorType.Concat:
                        return string.Concat(args.Select(ToText));
                }
                if (args.Length > 0 && args[0] is null)
                    return null;
                switch (function.OperatorType)
                {
                    case FunctionOperatorType.ToStr:
                        return ToText(args[0]);
                    case FunctionOperatorType.ToInt:
                        return args[0] is string si ? int.Parse(si, NumberStyles.Integer, CultureInfo.InvariantCulture) : Convert.ToInt32(args[0], CultureInfo.InvariantCulture);
                    case FunctionOperatorType.ToDecimal:
                        return args[0] is string sd ? decimal.Parse(sd, NumberStyles.Float, CultureInfo.InvariantCulture) : Convert.ToDecimal(args[0], CultureInfo.InvariantCulture);
                    case FunctionOperatorType.Round:
                        var digits = args.Length > 1 ? Convert.ToInt32(args[1], CultureInfo.InvariantCulture) : 0;
                        if (args[0] is decimal rd)
                            return Math.Round(rd, digits, MidpointRounding.AwayFromZero);
                        if (args[0] is double || args[0] is float)
                            return Math.Round(Convert.ToDouble(args[0], CultureInfo.InvariantCulture), digits, MidpointRounding.AwayFromZero);
                        return args[0];
                    case FunctionOperatorType.Floor:
                        if (args[0] is decimal fd)
                            return Math.Floor(fd);
                        if (args[0] is double || args[0] is float)
                            return Math.Floor(Convert.ToDouble(args[0], CultureInfo.InvariantCulture));
                        return args[0];
                    case FunctionOperatorType.AddMonths:
                        return args[1] is null ? null : (object)((DateTime)args[0]).AddMonths(Convert.ToInt32(args[1], CultureInfo.InvariantCulture));
                    case FunctionOperatorType.AddMinutes:
                        return args[1] is null ? null : (object)((DateTime)args[0]).AddMinutes(Convert.ToDouble(args[1], CultureInfo.InvariantCulture));
                    case FunctionOperatorType.GetYear:
                        return ((DateTime)args[0]).Year;
                    case FunctionOperatorType.GetMonth:
                        return ((DateTime)args[0]).Month;
                    case FunctionOperatorType.GetDay:
                        return ((DateTime)args[0]).Day;
                }
                if (args.Any(a => a is null))
                    return null;
                switch (function.OperatorType)
                {
                    // Date differences count crossed boundaries (midnights, month and year starts), as SQL DATEDIFF does.
                    case FunctionOperatorType.DateDiffDay:
                        return (int)(((DateTime)args[1]).Date - ((DateTime)args[0]).Date).TotalDays;
                    case FunctionOperatorType.DateDiffMonth:
                        return (((DateTime)args[1]).Year - ((DateTime)args[0]).Year) * 12 + ((DateTime)args[1]).Month - ((DateTime)args[0]).Month;
                    case FunctionOperatorType.DateDiffYear:
                        return ((DateTime)args[1]).Year - ((DateTime)args[0]).Year;
                    case FunctionOperatorType.StartsWith:
                        return ToText(args[0]).StartsWith(ToText(args[1]), StringComparison.OrdinalIgnoreCase);
                    case FunctionOperatorType.Contains:
                        return ToText(args[0]).IndexOf(ToText(args[1]), StringComparison.OrdinalIgnoreCase) >= 0;
                    case FunctionOperatorType.Substring:
                        var start = Convert.ToInt32(args[1], CultureInfo.InvariantCulture);
                        return args.Length > 2
                            ? ToText(args[0]).Substring(start, Convert.ToInt32(args[2], CultureInfo.InvariantCulture))
                            : ToText(args[0]).Substring(start);
                    case FunctionOperatorType.CharIndex:
                        // CharIndex(text, find[, start]): 0-based index of find in text from start, -1 when absent
                        // (the argument order the project's alias in SupplierCommissionPayment.PONRef relies on).
                        var from = args.Length > 2 ? Convert.ToInt32(args[2], CultureInfo.InvariantCulture) : 0;
                        return ToText(args[0]).IndexOf(ToText(args[1]), from, StringComparison.OrdinalIgnoreCase);
                    default:
                        // Any function not handled above, such as Len, Upper, Lower, Trim, AddDays
                        // or DateDiffHour, throws in this stub; the DevExpress criteria language
                        // evaluates them.
                        throw new NotSupportedException(function.OperatorType.ToString());
                }
            }

            private static object EvalCustom(string name, object[] args)
            {
                var custom = CriteriaOperator.GetCustomFunction(name);
                if (custom is not null)
                    return custom.Evaluate(args);
                if (name.Equals("Like", StringComparison.OrdinalIgnoreCase))
                    return Like(args[0], args[1]);
                throw new NotSupportedException("Unknown function '" + name + "'.");
            }
        }

        /// <summary>SQL LIKE, case-insensitive: % is any run of characters, _ is one character.</summary>
        private static object Like(object value, object pattern)
        {
            if (value is null || pattern is null)
                return null;
            var regex = new StringBuilder("^");
            foreach (var c in ToText(pattern))
            {
                if (c == '%')
                    regex.Append(".*");
                else if (c == '_')
                    regex.Append('.');
                else
                    regex.Append(Regex.Escape(c.ToString()));
            }
            regex.Append('$');
            return Regex.IsMatch(ToText(value), regex.ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
        }

        private static string ToText(object value)
        {
            return value is null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }

    /// <summary>Arithmetic and bitwise operators over mixed numeric types; string + concatenates; null propagates.</summary>
    internal static class Arithmetic
    {
        internal enum Kind
        {
            Int,
            Long,
            Double,
            Decimal
        }

        public static object Apply(BinaryOperatorType type, object left, object right)
        {
            if (left is null || right is null)
                return null;
            if (type == BinaryOperatorType.Plus && (left is string || right is string))
                return Convert.ToString(left, CultureInfo.CurrentCulture) + Convert.ToString(right, CultureInfo.CurrentCulture);
            if (left is Enum)
                left = Convert.ToInt64(left, CultureInfo.InvariantCulture);
            if (right is Enum)
                right = Convert.ToInt64(right, CultureInfo.InvariantCulture);
            var kind = Promote(left, right);
            if (type == BinaryOperatorType.BitwiseAnd || type == BinaryOperatorType.BitwiseOr)
            {
                var l = Convert.ToInt64(left, CultureInfo.InvariantCulture);
                var r = Convert.ToInt64(right, CultureInfo.InvariantCulture);
                var bits = type == BinaryOperatorType.BitwiseAnd ? l & r : l | r;
                return kind == Kind.Int ? (object)(int)bits : bits;
            }
            switch (kind)
            {
                case Kind.Int:
                    var i1 = Convert.ToInt32(left, CultureInfo.InvariantCulture);
                    var i2 = Convert.ToInt32(right, CultureInfo.InvariantCulture);
                    switch (type)
                    {
                        case BinaryOperatorType.Plus: return i1 + i2;
                        case BinaryOperatorType.Minus: return i1 - i2;
                        case BinaryOperatorType.Multiply: return i1 * i2;
                        case BinaryOperatorType.Divide: return i1 / i2;
                        case BinaryOperatorType.Modulo: return i1 % i2;
                    }
                    break;
                case Kind.Long:
                    var l1 = Convert.ToInt64(left, CultureInfo.InvariantCulture);
                    var l2 = Convert.ToInt64(right, CultureInfo.InvariantCulture);
                    switch (type)
                    {
                        case BinaryOperatorType.Plus: return l1 + l2;
                        case BinaryOperatorType.Minus: return l1 - l2;
                        case BinaryOperatorType.Multiply: return l1 * l2;
                        case BinaryOperatorType.Divide: return l1 / l2;
                        case BinaryOperatorType.Modulo: return l1 % l2;
                    }
                    break;
                case Kind.Double:
                    var d1 = Convert.ToDouble(left, CultureInfo.InvariantCulture);
                    var d2 = Convert.ToDouble(right, CultureInfo.InvariantCulture);
                    switch (type)
                    {
                        case BinaryOperatorType.Plus: return d1 + d2;
                        case BinaryOperatorType.Minus: return d1 - d2;
                        case BinaryOperatorType.Multiply: return d1 * d2;
                        case BinaryOperatorType.Divide: return d1 / d2;
                        case BinaryOperatorType.Modulo: return d1 % d2;
                    }
                    break;
                default:
                    var m1 = Convert.ToDecimal(left, CultureInfo.InvariantCulture);
                    var m2 = Convert.ToDecimal(right, CultureInfo.InvariantCulture);
                    switch (type)
                    {
                        case BinaryOperatorType.Plus: return m1 + m2;
                        case BinaryOperatorType.Minus: return m1 - m2;
                        case BinaryOperatorType.Multiply: return m1 * m2;
                        case BinaryOperatorType.Divide: return m1 / m2;
                        case BinaryOperatorType.Modulo: return m1 % m2;
                    }
                    break;
            }
            // BitwiseXor, like any other operator not handled above, falls through to this throw
            // in this stub; DevExpress computes exclusive or for BitwiseXor.
            throw new NotSupportedException(type.ToString());
        }

        /// <summary>The common type of two numbers: decimal wins (money stays exact), then double, then long, then int.</summary>
        public static Kind Promote(object left, object right)
        {
            var a = KindOf(left);
            var b = KindOf(right);
            if (a == Kind.Decimal || b == Kind.Decimal)
                return Kind.Decimal;
            return a > b ? a : b;
        }

        public static object ConvertTo(object value, Kind kind)
        {
            var inv = CultureInfo.InvariantCulture;
            switch (kind)
            {
                case Kind.Int: return Convert.ToInt32(value, inv);
                case Kind.Long: return Convert.ToInt64(value, inv);
                case Kind.Double: return Convert.ToDouble(value, inv);
                default: return Convert.ToDecimal(value, inv);
            }
        }

        private static Kind KindOf(object value)
        {
            switch (value)
            {
                case decimal _: return Kind.Decimal;
                case double _:
                case float _: return Kind.Double;
                case long _:
                case uint _:
                case ulong _: return Kind.Long;
                case int _:
                case short _:
                case ushort _:
                case byte _:
                case sbyte _:
                case bool _: return Kind.Int;
                default: throw new InvalidCastException("Not a number: " + value.GetType().Name);
            }
        }
    }
}
