// Stand-in for the DevExpress criteria language (criteria to text): only the members this project calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DevExpress.Data.Filtering.Helpers;

namespace DevExpress.Data.Filtering
{
    /// <summary>Writes criteria as text that CriteriaParser reads back; the output is deterministic.</summary>
    internal static class CriteriaFormatter
    {
        internal static readonly Dictionary<FunctionOperatorType, string> FunctionNames = new Dictionary<FunctionOperatorType, string>
        {
            { FunctionOperatorType.Iif, "Iif" },
            { FunctionOperatorType.IsNull, "IsNull" },
            { FunctionOperatorType.IsNullOrEmpty, "IsNullOrEmpty" },
            { FunctionOperatorType.Concat, "Concat" },
            { FunctionOperatorType.ToStr, "ToStr" },
            { FunctionOperatorType.ToInt, "ToInt" },
            { FunctionOperatorType.ToDecimal, "ToDecimal" },
            { FunctionOperatorType.Round, "Round" },
            { FunctionOperatorType.Floor, "Floor" },
            { FunctionOperatorType.LocalDateTimeToday, "Today" },
            { FunctionOperatorType.Now, "Now" },
            { FunctionOperatorType.UtcNow, "UtcNow" },
            { FunctionOperatorType.AddMonths, "AddMonths" },
            { FunctionOperatorType.AddMinutes, "AddMinutes" },
            { FunctionOperatorType.GetYear, "GetYear" },
            { FunctionOperatorType.GetMonth, "GetMonth" },
            { FunctionOperatorType.GetDay, "GetDay" },
            { FunctionOperatorType.DateDiffDay, "DateDiffDay" },
            { FunctionOperatorType.DateDiffMonth, "DateDiffMonth" },
            { FunctionOperatorType.DateDiffYear, "DateDiffYear" },
            { FunctionOperatorType.StartsWith, "StartsWith" },
            { FunctionOperatorType.Contains, "Contains" },
            { FunctionOperatorType.Substring, "SubString" },
            { FunctionOperatorType.CharIndex, "CharIndex" }
        };

        private static readonly Dictionary<BinaryOperatorType, string> BinarySymbols = new Dictionary<BinaryOperatorType, string>
        {
            { BinaryOperatorType.Equal, "=" },
            { BinaryOperatorType.NotEqual, "<>" },
            { BinaryOperatorType.Greater, ">" },
            { BinaryOperatorType.Less, "<" },
            { BinaryOperatorType.LessOrEqual, "<=" },
            { BinaryOperatorType.GreaterOrEqual, ">=" },
            { BinaryOperatorType.BitwiseAnd, "&" },
            { BinaryOperatorType.BitwiseOr, "|" },
            { BinaryOperatorType.Divide, "/" },
            { BinaryOperatorType.Modulo, "%" },
            { BinaryOperatorType.Multiply, "*" },
            { BinaryOperatorType.Plus, "+" },
            { BinaryOperatorType.Minus, "-" }
        };

        public static string Format(CriteriaOperator node)
        {
            var sb = new StringBuilder();
            Write(sb, node);
            return sb.ToString();
        }

        private static void Write(StringBuilder sb, CriteriaOperator node)
        {
            switch (node)
            {
                case null:
                    sb.Append("null");
                    break;
                case OperandProperty property:
                    sb.Append('[').Append(property.PropertyName).Append(']');
                    break;
                case OperandValue value:
                    WriteValue(sb, value.Value);
                    break;
                case BinaryOperator binary:
                    WriteOperand(sb, binary.LeftOperand);
                    sb.Append(' ').Append(BinarySymbols[binary.OperatorType]).Append(' ');
                    WriteOperand(sb, binary.RightOperand);
                    break;
                case GroupOperator group:
                    if (group.Operands.Count == 0)
                    {
                        sb.Append(group.OperatorType == GroupOperatorType.And ? "True" : "False");
                        break;
                    }
                    for (var i = 0; i < group.Operands.Count; i++)
                    {
                        if (i > 0)
                            sb.Append(group.OperatorType == GroupOperatorType.And ? " And " : " Or ");
                        if (group.Operands[i] is GroupOperator)
                            sb.Append('(').Append(Format(group.Operands[i])).Append(')');
                        else
                            Write(sb, group.Operands[i]);
                    }
                    break;
                case UnaryOperator unary:
                    switch (unary.OperatorType)
                    {
                        case UnaryOperatorType.Not:
                            sb.Append("Not (");
                            Write(sb, unary.Operand);
                            sb.Append(')');
                            break;
                        case UnaryOperatorType.IsNull:
                            WriteOperand(sb, unary.Operand);
                            sb.Append(" Is Null");
                            break;
                        default:
                            sb.Append(unary.OperatorType == UnaryOperatorType.Minus ? "-" : "+");
                            WriteOperand(sb, unary.Operand);
                            break;
                    }
                    break;
                case InOperator inOperator:
                    WriteOperand(sb, inOperator.LeftOperand);
                    sb.Append(" In (");
                    WriteList(sb, inOperator.Operands);
                    sb.Append(')');
                    break;
                case FunctionOperator function:
                    if (function.OperatorType == FunctionOperatorType.Custom)
                    {
                        sb.Append(((OperandValue)function.Operands[0]).Value).Append('(');
                        WriteList(sb, function.Operands.Skip(1));
                    }
                    else
                    {
                        sb.Append(FunctionNames[function.OperatorType]).Append('(');
                        WriteList(sb, function.Operands);
                    }
                    sb.Append(')');
                    break;
                case ContainsOperator contains:
                    Write(sb, contains.CollectionProperty);
                    WriteCondition(sb, contains.Condition);
                    break;
                case AggregateOperand aggregate:
                    if (!aggregate.IsTopLevel)
                    {
                        Write(sb, aggregate.CollectionProperty);
                        WriteCondition(sb, aggregate.Condition);
                        sb.Append('.');
                    }
                    else if (aggregate.Condition is not null)
                    {
                        sb.Append("[]");
                        WriteCondition(sb, aggregate.Condition);
                        sb.Append('.');
                    }
                    WriteAggregate(sb, aggregate.AggregateType, aggregate.AggregatedExpression);
                    break;
                case JoinOperand join:
                    sb.Append("[<").Append(join.JoinTypeName).Append(">]");
                    WriteCondition(sb, join.Condition);
                    sb.Append('.');
                    WriteAggregate(sb, join.AggregateType, join.AggregatedExpression);
                    break;
                // Node types outside the cases above throw NotSupportedException in this stub,
                // whereas the DevExpress criteria formatter writes every built-in criteria
                // operator as text.
                default:
                    throw new NotSupportedException(node.GetType().Name);
            }
        }

        /// <summary>Operands of operators are parenthesised unless they are leaves, functions or aggregates.</summary>
        private static void WriteOperand(StringBuilder sb, CriteriaOperator operand)
        {
            var complex = operand is BinaryOperator || operand is GroupOperator || operand is UnaryOperator || operand is InOperator;
            if (complex)
                sb.Append('(');
            Write(sb, operand);
            if (complex)
                sb.Append(')');
        }

        private static void WriteList(StringBuilder sb, IEnumerable<CriteriaOperator> operands)
        {
            var first = true;
            foreach (var operand in operands)
            {
                if (!first)
                    sb.Append(", ");
                first = false;
                Write(sb, operand);
            }
        }

        private static void WriteCondition(StringBuilder sb, CriteriaOperator condition)
        {
            sb.Append('[');
            if (condition is not null)
                Write(sb, condition);
            sb.Append(']');
        }

        private static void WriteAggregate(StringBuilder sb, Aggregate type, CriteriaOperator expression)
        {
            sb.Append(type.ToString()).Append('(');
            if (expression is not null)
                Write(sb, expression);
            sb.Append(')');
        }

        internal static void WriteValue(StringBuilder sb, object value)
        {
            switch (value)
            {
                case null:
                    sb.Append("null");
                    return;
                case string text:
                    sb.Append('\'').Append(text.Replace("'", "''")).Append('\'');
                    return;
                case char c:
                    sb.Append('\'').Append(c == '\'' ? "''" : c.ToString()).Append('\'');
                    return;
                case bool b:
                    sb.Append(b ? "True" : "False");
                    return;
                case Enum e:
                    var number = Convert.ToInt64(e, CultureInfo.InvariantCulture);
                    sb.Append(number.ToString(CultureInfo.InvariantCulture));
                    if (number < int.MinValue || number > int.MaxValue)
                        sb.Append('L');
                    return;
                case int or short or byte or sbyte or ushort:
                    sb.Append(Convert.ToInt32(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
                    return;
                case long or uint or ulong:
                    sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture)).Append('L');
                    return;
                case decimal d:
                    sb.Append(d.ToString(CultureInfo.InvariantCulture)).Append('m');
                    return;
                case double dbl:
                    var text64 = dbl.ToString("R", CultureInfo.InvariantCulture);
                    sb.Append(text64);
                    if (text64.IndexOfAny(new[] { '.', 'E' }) < 0)
                        sb.Append(".0");
                    return;
                case float f:
                    sb.Append(f.ToString("R", CultureInfo.InvariantCulture)).Append('f');
                    return;
                case DateTime dt:
                    sb.Append('#').Append(dt.ToString("o", CultureInfo.InvariantCulture)).Append('#');
                    return;
                case Guid g:
                    sb.Append('{').Append(g.ToString("D")).Append('}');
                    return;
            }
            // A persistent object is written as its key, which compares the same way.
            var key = CriteriaEvaluator.DataAccess.GetKeyValue(value);
            if (key is not null && !ReferenceEquals(key, value))
                WriteValue(sb, key);
            else
                sb.Append('?');
        }
    }
}
