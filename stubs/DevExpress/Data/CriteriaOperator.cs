// Stand-in for the DevExpress criteria language (object model, parser, formatter, evaluator): only the members this project calls.
using System;
using System.Collections.Generic;

namespace DevExpress.Data.Filtering
{
#pragma warning disable CS0660, CS0661 // == and != build criteria; Equals keeps reference semantics.
    /// <summary>Base of every criteria node. The comparison and logical operators build criteria.</summary>
    public abstract class CriteriaOperator
    {
        private static readonly Dictionary<string, ICustomFunctionOperator> customFunctions =
            new Dictionary<string, ICustomFunctionOperator>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Parses criteria text; each <c>?</c> takes the next parameter (null when there are none left). Null or blank text gives null.</summary>
        public static CriteriaOperator Parse(string criteria, params object[] parameters)
        {
            return CriteriaParser.Parse(criteria, parameters);
        }

        /// <summary>And-combines the operands, dropping nulls; null when nothing is left.</summary>
        public static CriteriaOperator And(params CriteriaOperator[] operands)
        {
            return GroupOperator.Combine(GroupOperatorType.And, operands);
        }

        /// <summary>Or-combines the operands, dropping nulls; null when nothing is left.</summary>
        public static CriteriaOperator Or(params CriteriaOperator[] operands)
        {
            return GroupOperator.Combine(GroupOperatorType.Or, operands);
        }

        /// <summary>Registers a custom function by its name; throws if that name is already registered (as DevExpress documents).</summary>
        public static void RegisterCustomFunction(ICustomFunctionOperator customFunction)
        {
            lock (customFunctions)
            {
                customFunctions.Add(customFunction.Name, customFunction);
            }
        }

        public static bool UnregisterCustomFunction(ICustomFunctionOperator customFunction)
        {
            lock (customFunctions)
            {
                if (customFunctions.TryGetValue(customFunction.Name, out var registered) && ReferenceEquals(registered, customFunction))
                    return customFunctions.Remove(customFunction.Name);
                return false;
            }
        }

        internal static ICustomFunctionOperator GetCustomFunction(string name)
        {
            lock (customFunctions)
            {
                return customFunctions.TryGetValue(name, out var function) ? function : null;
            }
        }

        /// <summary>Criteria text that Parse reads back.</summary>
        public override string ToString()
        {
            return CriteriaFormatter.Format(this);
        }

        /// <summary>
        /// Equals and GetHashCode stay the object defaults here, so two criteria parsed from the
        /// same text are not Equal and hash apart, whereas DevExpress criteria nodes override
        /// Equals and GetHashCode to compare by structure.
        /// </summary>
        public static BinaryOperator operator ==(CriteriaOperator left, CriteriaOperator right) => BinaryOperator.FromOperator(left, right, BinaryOperatorType.Equal);
        public static BinaryOperator operator !=(CriteriaOperator left, CriteriaOperator right) => BinaryOperator.FromOperator(left, right, BinaryOperatorType.NotEqual);
        public static BinaryOperator operator ==(CriteriaOperator left, OperandValue right) => BinaryOperator.FromOperator(left, right, BinaryOperatorType.Equal);
        public static BinaryOperator operator !=(CriteriaOperator left, OperandValue right) => BinaryOperator.FromOperator(left, right, BinaryOperatorType.NotEqual);
        public static BinaryOperator operator >(CriteriaOperator left, CriteriaOperator right) => new BinaryOperator(left, right, BinaryOperatorType.Greater);
        public static BinaryOperator operator <(CriteriaOperator left, CriteriaOperator right) => new BinaryOperator(left, right, BinaryOperatorType.Less);
        public static BinaryOperator operator >=(CriteriaOperator left, CriteriaOperator right) => new BinaryOperator(left, right, BinaryOperatorType.GreaterOrEqual);
        public static BinaryOperator operator <=(CriteriaOperator left, CriteriaOperator right) => new BinaryOperator(left, right, BinaryOperatorType.LessOrEqual);
        public static BinaryOperator operator >(CriteriaOperator left, OperandValue right) => new BinaryOperator(left, right, BinaryOperatorType.Greater);
        public static BinaryOperator operator <(CriteriaOperator left, OperandValue right) => new BinaryOperator(left, right, BinaryOperatorType.Less);
        public static BinaryOperator operator >=(CriteriaOperator left, OperandValue right) => new BinaryOperator(left, right, BinaryOperatorType.GreaterOrEqual);
        public static BinaryOperator operator <=(CriteriaOperator left, OperandValue right) => new BinaryOperator(left, right, BinaryOperatorType.LessOrEqual);
        public static CriteriaOperator operator &(CriteriaOperator left, CriteriaOperator right) => GroupOperator.Combine(GroupOperatorType.And, left, right);
        public static CriteriaOperator operator |(CriteriaOperator left, CriteriaOperator right) => GroupOperator.Combine(GroupOperatorType.Or, left, right);
    }
#pragma warning restore CS0660, CS0661

    /// <summary>A property path such as <c>Dealer.Code</c>, <c>^.ID</c> or <c>This</c>.</summary>
    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty()
        {
        }

        public OperandProperty(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; set; }
    }

    /// <summary>A constant. Literals convert to it implicitly so that <c>prop == 5</c> builds criteria.</summary>
    public class OperandValue : CriteriaOperator
    {
        public OperandValue()
        {
        }

        public OperandValue(object value)
        {
            Value = value;
        }

        public object Value { get; set; }

        public static implicit operator OperandValue(int value) => new OperandValue(value);
        public static implicit operator OperandValue(long value) => new OperandValue(value);
        public static implicit operator OperandValue(decimal value) => new OperandValue(value);
        public static implicit operator OperandValue(double value) => new OperandValue(value);
        public static implicit operator OperandValue(bool value) => new OperandValue(value);
        public static implicit operator OperandValue(string value) => new OperandValue(value);
        public static implicit operator OperandValue(Guid value) => new OperandValue(value);
        public static implicit operator OperandValue(DateTime value) => new OperandValue(value);
    }

    /// <summary>
    /// This enum has no Like or BitwiseXor member, both of which DevExpress's BinaryOperatorType
    /// defines, so criteria that need either cannot be built or parsed here.
    /// </summary>
    public enum BinaryOperatorType
    {
        Equal,
        NotEqual,
        Greater,
        Less,
        LessOrEqual,
        GreaterOrEqual,
        BitwiseAnd,
        BitwiseOr,
        Divide,
        Modulo,
        Multiply,
        Plus,
        Minus
    }

    /// <summary>Comparison, bitwise and arithmetic operators.</summary>
    public class BinaryOperator : CriteriaOperator
    {
        // Set only on the results of == and !=: whether the two original operands are (not) the same reference,
        // so that `if (fFields == null)` keeps working.
        private bool? referenceResult;

        public BinaryOperator(CriteriaOperator leftOperand, CriteriaOperator rightOperand, BinaryOperatorType type)
        {
            LeftOperand = leftOperand;
            RightOperand = rightOperand;
            OperatorType = type;
        }

        public BinaryOperator(CriteriaOperator leftOperand, OperandValue rightOperand, BinaryOperatorType type)
            : this(leftOperand, (CriteriaOperator)rightOperand, type)
        {
        }

        public BinaryOperator(CriteriaOperator leftOperand, CriteriaOperator rightOperand)
            : this(leftOperand, rightOperand, BinaryOperatorType.Equal)
        {
        }

        public BinaryOperator(string propertyName, object value)
            : this(new OperandProperty(propertyName), value as CriteriaOperator ?? new OperandValue(value), BinaryOperatorType.Equal)
        {
        }

        public CriteriaOperator LeftOperand { get; set; }
        public CriteriaOperator RightOperand { get; set; }
        public BinaryOperatorType OperatorType { get; set; }

        internal static BinaryOperator FromOperator(CriteriaOperator left, CriteriaOperator right, BinaryOperatorType type)
        {
            var same = ReferenceEquals(left, right);
            return new BinaryOperator(left, right, type) { referenceResult = type == BinaryOperatorType.Equal ? same : !same };
        }

        public static bool operator true(BinaryOperator op) => op.referenceResult ?? throw new InvalidOperationException("Only the result of == or != has a truth value.");
        public static bool operator false(BinaryOperator op) => !(op.referenceResult ?? throw new InvalidOperationException("Only the result of == or != has a truth value."));
    }

    public enum GroupOperatorType
    {
        And,
        Or
    }

    /// <summary>And/Or of any number of operands.</summary>
    public class GroupOperator : CriteriaOperator
    {
        public GroupOperator(params CriteriaOperator[] operands)
            : this(GroupOperatorType.And, operands)
        {
        }

        public GroupOperator(GroupOperatorType type, params CriteriaOperator[] operands)
        {
            OperatorType = type;
            if (operands is not null)
                Operands.AddRange(operands);
        }

        public GroupOperatorType OperatorType { get; set; }
        public List<CriteriaOperator> Operands { get; } = new List<CriteriaOperator>();

        /// <summary>Combines two operands; a null operand is dropped, so Combine(t, null, x) is x.</summary>
        public static CriteriaOperator Combine(GroupOperatorType type, CriteriaOperator left, CriteriaOperator right)
        {
            return Combine(type, new[] { left, right });
        }

        internal static CriteriaOperator Combine(GroupOperatorType type, CriteriaOperator[] operands)
        {
            var list = new List<CriteriaOperator>();
            foreach (var operand in operands ?? new CriteriaOperator[0])
            {
                if (operand is null)
                    continue;
                if (operand is GroupOperator group && group.OperatorType == type)
                    list.AddRange(group.Operands);
                else
                    list.Add(operand);
            }
            if (list.Count == 0)
                return null;
            if (list.Count == 1)
                return list[0];
            return new GroupOperator(type, list.ToArray());
        }
    }

    /// <summary>
    /// This enum has no BitwiseNot member, unlike DevExpress's UnaryOperatorType.
    /// </summary>
    public enum UnaryOperatorType
    {
        Not,
        IsNull,
        Minus,
        Plus
    }

    public class UnaryOperator : CriteriaOperator
    {
        public UnaryOperator(UnaryOperatorType operatorType, CriteriaOperator operand)
        {
            OperatorType = operatorType;
            Operand = operand;
        }

        public UnaryOperatorType OperatorType { get; set; }
        public CriteriaOperator Operand { get; set; }
    }

    public class NotOperator : UnaryOperator
    {
        public NotOperator(CriteriaOperator operand)
            : base(UnaryOperatorType.Not, operand)
        {
        }
    }

    /// <summary><c>X Is Null</c>.</summary>
    public class NullOperator : UnaryOperator
    {
        public NullOperator(CriteriaOperator operand)
            : base(UnaryOperatorType.IsNull, operand)
        {
        }
    }

    /// <summary><c>X In (a, b, ...)</c>.</summary>
    public class InOperator : CriteriaOperator
    {
        public InOperator(CriteriaOperator leftOperand, params CriteriaOperator[] operands)
        {
            LeftOperand = leftOperand;
            if (operands is not null)
                Operands.AddRange(operands);
        }

        public CriteriaOperator LeftOperand { get; set; }
        public List<CriteriaOperator> Operands { get; } = new List<CriteriaOperator>();
    }

    /// <summary>
    /// This enum holds only part of DevExpress's FunctionOperatorType, so standard functions such
    /// as Upper, Lower or Len are missing. The parser therefore rejects those names unless they are
    /// registered as custom functions.
    /// </summary>
    public enum FunctionOperatorType
    {
        Custom,
        Iif,
        IsNull,
        IsNullOrEmpty,
        Concat,
        ToStr,
        ToInt,
        ToDecimal,
        Round,
        Floor,
        LocalDateTimeToday,
        Now,
        UtcNow,
        AddMonths,
        AddMinutes,
        GetYear,
        GetMonth,
        GetDay,
        DateDiffDay,
        DateDiffMonth,
        DateDiffYear,
        StartsWith,
        Contains,
        Substring,
        CharIndex
    }

    /// <summary>A function call. A custom function keeps its name as the first operand (an OperandValue).</summary>
    public class FunctionOperator : CriteriaOperator
    {
        public FunctionOperator(FunctionOperatorType operatorType, params CriteriaOperator[] operands)
        {
            OperatorType = operatorType;
            if (operands is not null)
                Operands.AddRange(operands);
        }

        public FunctionOperator(string customFunctionName, params CriteriaOperator[] operands)
        {
            OperatorType = FunctionOperatorType.Custom;
            Operands.Add(new OperandValue(customFunctionName));
            if (operands is not null)
                Operands.AddRange(operands);
        }

        public FunctionOperatorType OperatorType { get; set; }
        public List<CriteriaOperator> Operands { get; } = new List<CriteriaOperator>();
    }

    public enum Aggregate
    {
        Exists,
        Count,
        Max,
        Min,
        Avg,
        Sum
    }

    /// <summary><c>Collection[Condition].Aggregate(Expression)</c>; a null or empty collection aggregates over the queried set.</summary>
    public class AggregateOperand : CriteriaOperator
    {
        public AggregateOperand(OperandProperty collectionProperty, CriteriaOperator aggregatedExpression, Aggregate aggregateType, CriteriaOperator condition)
        {
            CollectionProperty = collectionProperty;
            AggregatedExpression = aggregatedExpression;
            AggregateType = aggregateType;
            Condition = condition;
        }

        public AggregateOperand(OperandProperty collectionProperty, CriteriaOperator aggregatedExpression, Aggregate aggregateType)
            : this(collectionProperty, aggregatedExpression, aggregateType, null)
        {
        }

        public AggregateOperand(OperandProperty collectionProperty, Aggregate aggregateType, CriteriaOperator condition)
            : this(collectionProperty, null, aggregateType, condition)
        {
        }

        public AggregateOperand(string collectionProperty, Aggregate aggregateType)
            : this(string.IsNullOrEmpty(collectionProperty) ? null : new OperandProperty(collectionProperty), null, aggregateType, null)
        {
        }

        public OperandProperty CollectionProperty { get; set; }
        public CriteriaOperator AggregatedExpression { get; set; }
        public Aggregate AggregateType { get; set; }
        public CriteriaOperator Condition { get; set; }

        /// <summary>True when the aggregate runs over the queried set rather than over a collection member.</summary>
        public bool IsTopLevel => CollectionProperty is null || string.IsNullOrEmpty(CollectionProperty.PropertyName);
    }

    /// <summary>Free join <c>[&lt;Type&gt;][Condition].Aggregate(Expression)</c>; <c>^.</c> in the condition reads the outer object.</summary>
    public class JoinOperand : CriteriaOperator
    {
        public JoinOperand(string joinTypeName, CriteriaOperator condition, Aggregate aggregateType, CriteriaOperator aggregatedExpression)
        {
            JoinTypeName = joinTypeName;
            Condition = condition;
            AggregateType = aggregateType;
            AggregatedExpression = aggregatedExpression;
        }

        public string JoinTypeName { get; set; }
        public CriteriaOperator Condition { get; set; }
        public Aggregate AggregateType { get; set; }
        public CriteriaOperator AggregatedExpression { get; set; }
    }

    /// <summary>True when some element of the collection fits the condition (any element when there is none).</summary>
    public class ContainsOperator : CriteriaOperator
    {
        public ContainsOperator(OperandProperty collectionProperty, CriteriaOperator condition)
        {
            CollectionProperty = collectionProperty;
            Condition = condition;
        }

        public ContainsOperator(string collectionProperty, CriteriaOperator condition)
            : this(new OperandProperty(collectionProperty), condition)
        {
        }

        public OperandProperty CollectionProperty { get; set; }
        public CriteriaOperator Condition { get; set; }
    }
}
