// Stand-in for the DevExpress criteria language (text to criteria): only the members this project calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DevExpress.Data.Filtering
{
    /// <summary>
    /// Recursive-descent parser for the criteria language. Precedence, lowest first: Or, And, Not,
    /// comparisons (= == &lt;&gt; != &lt; &gt; &lt;= &gt;= Is [Not] Null, In), |, &amp;, + -, * / %, unary minus.
    /// Keywords and function names are case-insensitive.
    /// </summary>
    internal sealed class CriteriaParser
    {
        private static readonly Dictionary<string, FunctionOperatorType> Functions = CreateFunctionTable();

        private readonly string text;
        private readonly object[] parameters;
        private int pos;
        private int parameterIndex;

        private CriteriaParser(string text, object[] parameters)
        {
            this.text = text;
            this.parameters = parameters ?? new object[0];
        }

        public static CriteriaOperator Parse(string text, object[] parameters)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;
            var parser = new CriteriaParser(text, parameters);
            var result = parser.ParseOr();
            parser.SkipWhiteSpace();
            if (parser.pos < text.Length)
                throw parser.Error("unexpected '" + text[parser.pos] + "'");
            return result;
        }

        private static Dictionary<string, FunctionOperatorType> CreateFunctionTable()
        {
            var table = new Dictionary<string, FunctionOperatorType>(StringComparer.OrdinalIgnoreCase);
            foreach (var pair in CriteriaFormatter.FunctionNames)
                table[pair.Value] = pair.Key;
            return table;
        }

        private CriteriaOperator ParseOr()
        {
            var operands = new List<CriteriaOperator> { ParseAnd() };
            while (TryKeyword("Or"))
                operands.Add(ParseAnd());
            return operands.Count == 1 ? operands[0] : new GroupOperator(GroupOperatorType.Or, operands.ToArray());
        }

        private CriteriaOperator ParseAnd()
        {
            var operands = new List<CriteriaOperator> { ParseNot() };
            while (TryKeyword("And"))
                operands.Add(ParseNot());
            return operands.Count == 1 ? operands[0] : new GroupOperator(GroupOperatorType.And, operands.ToArray());
        }

        private CriteriaOperator ParseNot()
        {
            if (TryKeyword("Not"))
                return new NotOperator(ParseNot());
            return ParseComparison();
        }

        /// <summary>
        /// This method recognises neither infix Like nor Between, although DevExpress accepts both.
        /// Text such as "[Name] Like 'A%'" returns here with the Like still unread, and Parse then
        /// throws on it. Only the call form Like(a, b) parses, through CreateCall.
        /// </summary>
        private CriteriaOperator ParseComparison()
        {
            var left = ParseBitOr();
            if (TryKeyword("Is"))
            {
                var negate = TryKeyword("Not");
                if (!TryKeyword("Null"))
                    throw Error("'Null' expected after 'Is'");
                CriteriaOperator isNull = new NullOperator(left);
                return negate ? new NotOperator(isNull) : isNull;
            }
            if (TryKeyword("In"))
            {
                Expect('(');
                var items = ParseList(')');
                return new InOperator(left, items.ToArray());
            }
            BinaryOperatorType type;
            if (TrySymbol("==") || TrySymbol("="))
                type = BinaryOperatorType.Equal;
            else if (TrySymbol("<>") || TrySymbol("!="))
                type = BinaryOperatorType.NotEqual;
            else if (TrySymbol("<="))
                type = BinaryOperatorType.LessOrEqual;
            else if (TrySymbol(">="))
                type = BinaryOperatorType.GreaterOrEqual;
            else if (TrySymbol("<"))
                type = BinaryOperatorType.Less;
            else if (TrySymbol(">"))
                type = BinaryOperatorType.Greater;
            else
                return left;
            return new BinaryOperator(left, ParseBitOr(), type);
        }

        private CriteriaOperator ParseBitOr()
        {
            var left = ParseBitAnd();
            while (TrySymbol("|"))
                left = new BinaryOperator(left, ParseBitAnd(), BinaryOperatorType.BitwiseOr);
            return left;
        }

        private CriteriaOperator ParseBitAnd()
        {
            var left = ParseAdditive();
            while (TrySymbol("&"))
                left = new BinaryOperator(left, ParseAdditive(), BinaryOperatorType.BitwiseAnd);
            return left;
        }

        private CriteriaOperator ParseAdditive()
        {
            var left = ParseMultiplicative();
            while (true)
            {
                if (TrySymbol("+"))
                    left = new BinaryOperator(left, ParseMultiplicative(), BinaryOperatorType.Plus);
                else if (TrySymbol("-"))
                    left = new BinaryOperator(left, ParseMultiplicative(), BinaryOperatorType.Minus);
                else
                    return left;
            }
        }

        private CriteriaOperator ParseMultiplicative()
        {
            var left = ParseUnary();
            while (true)
            {
                if (TrySymbol("*"))
                    left = new BinaryOperator(left, ParseUnary(), BinaryOperatorType.Multiply);
                else if (TrySymbol("/"))
                    left = new BinaryOperator(left, ParseUnary(), BinaryOperatorType.Divide);
                else if (TrySymbol("%"))
                    left = new BinaryOperator(left, ParseUnary(), BinaryOperatorType.Modulo);
                else
                    return left;
            }
        }

        private CriteriaOperator ParseUnary()
        {
            if (TrySymbol("-"))
            {
                var operand = ParseUnary();
                // A negative literal stays a plain value.
                if (operand is OperandValue value && value.Value is not null && IsNumber(value.Value))
                    return new OperandValue(Negate(value.Value));
                return new UnaryOperator(UnaryOperatorType.Minus, operand);
            }
            if (TrySymbol("+"))
                return new UnaryOperator(UnaryOperatorType.Plus, ParseUnary());
            return ParsePrimary();
        }

        private CriteriaOperator ParsePrimary()
        {
            SkipWhiteSpace();
            if (pos >= text.Length)
                throw Error("unexpected end of criteria");
            var c = text[pos];
            if (c == '(')
            {
                pos++;
                var inner = ParseOr();
                Expect(')');
                return inner;
            }
            if (c == '?')
            {
                pos++;
                var value = parameterIndex < parameters.Length ? parameters[parameterIndex] : null;
                parameterIndex++;
                return value as CriteriaOperator ?? new OperandValue(value);
            }
            if (c == '\'')
                return new OperandValue(ReadString());
            if (c == '#')
                return new OperandValue(ReadDate());
            if (c == '{')
                return new OperandValue(ReadGuid());
            if (char.IsDigit(c) || (c == '.' && pos + 1 < text.Length && char.IsDigit(text[pos + 1])))
                return new OperandValue(ReadNumber());
            if (c == '[')
                return ParseBracket();
            if (c == '^' || char.IsLetter(c) || c == '_')
                return ParseNameOrCall();
            throw Error("unexpected '" + c + "'");
        }

        /// <summary><c>[Name]</c>, <c>[&lt;Type&gt;][cond].Agg()</c> or <c>[][cond].Agg()</c>.</summary>
        private CriteriaOperator ParseBracket()
        {
            pos++;
            if (pos < text.Length && text[pos] == '<')
            {
                var close = text.IndexOf(">]", pos, StringComparison.Ordinal);
                if (close < 0)
                    throw Error("unterminated join type");
                var typeName = text.Substring(pos + 1, close - pos - 1).Trim();
                pos = close + 2;
                var condition = ParseCondition();
                var (type, expression) = TryParseAggregateSuffix() ?? (Aggregate.Exists, null);
                return new JoinOperand(typeName, condition, type, expression);
            }
            var end = text.IndexOf(']', pos);
            if (end < 0)
                throw Error("unterminated '['");
            var name = text.Substring(pos, end - pos).Trim();
            pos = end + 1;
            return ParseCollectionSuffix(name);
        }

        private CriteriaOperator ParseNameOrCall()
        {
            var start = pos;
            var name = ReadPath();
            var isPlainIdentifier = name.IndexOf('.') < 0 && name.IndexOf('^') < 0;
            if (isPlainIdentifier)
            {
                if (name.Equals("True", StringComparison.OrdinalIgnoreCase))
                    return new OperandValue(true);
                if (name.Equals("False", StringComparison.OrdinalIgnoreCase))
                    return new OperandValue(false);
                if (name.Equals("Null", StringComparison.OrdinalIgnoreCase))
                    return new OperandValue(null);
                SkipWhiteSpace();
                if (pos < text.Length && text[pos] == '(')
                {
                    pos++;
                    return CreateCall(name, ParseList(')'));
                }
            }
            if (name.Length == 0)
            {
                pos = start;
                throw Error("name expected");
            }
            return ParseCollectionSuffix(name);
        }

        private CriteriaOperator CreateCall(string name, List<CriteriaOperator> args)
        {
            if (Functions.TryGetValue(name, out var type))
                return new FunctionOperator(type, args.ToArray());
            if (Enum.TryParse<Aggregate>(name, true, out var aggregate) && args.Count <= 1)
                return new AggregateOperand(null, args.FirstOrDefault(), aggregate, null);
            var custom = CriteriaOperator.GetCustomFunction(name);
            if (custom is not null)
                return new FunctionOperator(custom.Name, args.ToArray());
            if (name.Equals("Like", StringComparison.OrdinalIgnoreCase))
                return new FunctionOperator("Like", args.ToArray());
            throw Error("unknown function '" + name + "'");
        }

        /// <summary>After a property: <c>[cond]</c> gives an exists test, <c>[cond].Agg(x)</c> or <c>.Agg(x)</c> an aggregate.</summary>
        private CriteriaOperator ParseCollectionSuffix(string name)
        {
            SkipWhiteSpace();
            if (pos < text.Length && text[pos] == '.' && name.Length > 0)
            {
                var aggregate = TryParseAggregateSuffix().Value;
                return new AggregateOperand(new OperandProperty(name), aggregate.Expression, aggregate.Type, null);
            }
            if (pos >= text.Length || text[pos] != '[')
                return new OperandProperty(name);
            var condition = ParseCondition();
            var collection = name.Length == 0 ? null : new OperandProperty(name);
            var suffix = TryParseAggregateSuffix();
            if (suffix is null)
            {
                if (collection is null)
                    throw Error("aggregate expected after '[]'");
                return new ContainsOperator(collection, condition);
            }
            return new AggregateOperand(collection, suffix.Value.Expression, suffix.Value.Type, condition);
        }

        private CriteriaOperator ParseCondition()
        {
            SkipWhiteSpace();
            Expect('[');
            SkipWhiteSpace();
            if (pos < text.Length && text[pos] == ']')
            {
                pos++;
                return null;
            }
            var condition = ParseOr();
            Expect(']');
            return condition;
        }

        private (Aggregate Type, CriteriaOperator Expression)? TryParseAggregateSuffix()
        {
            SkipWhiteSpace();
            if (pos >= text.Length || text[pos] != '.')
                return null;
            pos++;
            SkipWhiteSpace();
            var name = ReadIdentifier();
            if (!Enum.TryParse<Aggregate>(name, true, out var type) || name.Length == 0 || char.IsDigit(name[0]))
                throw Error("aggregate function expected instead of '" + name + "'");
            Expect('(');
            var args = ParseList(')');
            if (args.Count > 1)
                throw Error("an aggregate takes at most one argument");
            return (type, args.FirstOrDefault());
        }

        private List<CriteriaOperator> ParseList(char close)
        {
            var items = new List<CriteriaOperator>();
            SkipWhiteSpace();
            if (pos < text.Length && text[pos] == close)
            {
                pos++;
                return items;
            }
            while (true)
            {
                items.Add(ParseOr());
                SkipWhiteSpace();
                if (pos < text.Length && text[pos] == ',')
                {
                    pos++;
                    continue;
                }
                Expect(close);
                return items;
            }
        }

        /// <summary>A dotted path, possibly starting with one or more <c>^.</c>.</summary>
        private string ReadPath()
        {
            var start = pos;
            while (pos + 1 < text.Length && text[pos] == '^' && text[pos + 1] == '.')
                pos += 2;
            ReadIdentifier();
            while (pos + 1 < text.Length && text[pos] == '.' && (char.IsLetter(text[pos + 1]) || text[pos + 1] == '_'))
            {
                // Stop before an aggregate suffix such as ".Sum(" (the form Coll.Sum(x)).
                var save = pos;
                pos++;
                var segment = ReadIdentifier();
                var after = pos;
                SkipWhiteSpace();
                var isCall = pos < text.Length && text[pos] == '(';
                pos = after;
                if (isCall && Enum.TryParse<Aggregate>(segment, true, out _))
                {
                    pos = save;
                    break;
                }
            }
            return text.Substring(start, pos - start);
        }

        private string ReadIdentifier()
        {
            var start = pos;
            while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_'))
                pos++;
            return text.Substring(start, pos - start);
        }

        private string ReadString()
        {
            pos++;
            var sb = new System.Text.StringBuilder();
            while (true)
            {
                if (pos >= text.Length)
                    throw Error("unterminated string");
                var c = text[pos++];
                if (c == '\'')
                {
                    if (pos < text.Length && text[pos] == '\'')
                    {
                        sb.Append('\'');
                        pos++;
                        continue;
                    }
                    return sb.ToString();
                }
                sb.Append(c);
            }
        }

        private DateTime ReadDate()
        {
            var end = text.IndexOf('#', pos + 1);
            if (end < 0)
                throw Error("unterminated date");
            var body = text.Substring(pos + 1, end - pos - 1);
            pos = end + 1;
            return DateTime.Parse(body, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        private Guid ReadGuid()
        {
            var end = text.IndexOf('}', pos + 1);
            if (end < 0)
                throw Error("unterminated guid");
            var body = text.Substring(pos + 1, end - pos - 1);
            pos = end + 1;
            return Guid.Parse(body);
        }

        private object ReadNumber()
        {
            var start = pos;
            var isReal = false;
            while (pos < text.Length && char.IsDigit(text[pos]))
                pos++;
            if (pos + 1 < text.Length && text[pos] == '.' && char.IsDigit(text[pos + 1]))
            {
                isReal = true;
                pos++;
                while (pos < text.Length && char.IsDigit(text[pos]))
                    pos++;
            }
            if (pos < text.Length && (text[pos] == 'e' || text[pos] == 'E'))
            {
                var save = pos;
                pos++;
                if (pos < text.Length && (text[pos] == '+' || text[pos] == '-'))
                    pos++;
                if (pos < text.Length && char.IsDigit(text[pos]))
                {
                    isReal = true;
                    while (pos < text.Length && char.IsDigit(text[pos]))
                        pos++;
                }
                else
                {
                    pos = save;
                }
            }
            var digits = text.Substring(start, pos - start);
            var suffix = pos < text.Length && char.IsLetter(text[pos]) ? char.ToLowerInvariant(text[pos]) : '\0';
            var inv = CultureInfo.InvariantCulture;
            switch (suffix)
            {
                case 'm':
                    pos++;
                    return decimal.Parse(digits, NumberStyles.Float, inv);
                case 'l':
                    pos++;
                    return long.Parse(digits, inv);
                case 'f':
                    pos++;
                    return float.Parse(digits, NumberStyles.Float, inv);
                case 'd':
                    pos++;
                    return double.Parse(digits, NumberStyles.Float, inv);
            }
            if (isReal)
                return double.Parse(digits, NumberStyles.Float, inv);
            if (int.TryParse(digits, NumberStyles.None, inv, out var i))
                return i;
            if (long.TryParse(digits, NumberStyles.None, inv, out var l))
                return l;
            return decimal.Parse(digits, inv);
        }

        private static bool IsNumber(object value)
        {
            return value is int || value is long || value is decimal || value is double || value is float;
        }

        private static object Negate(object value)
        {
            switch (value)
            {
                case int i: return -i;
                case long l: return -l;
                case decimal d: return -d;
                case float f: return -f;
                default: return -(double)value;
            }
        }

        private bool TryKeyword(string keyword)
        {
            SkipWhiteSpace();
            if (string.Compare(text, pos, keyword, 0, keyword.Length, StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            var end = pos + keyword.Length;
            if (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_'))
                return false;
            pos = end;
            return true;
        }

        /// <summary>Consumes an operator symbol unless it is the start of a longer one (so "&lt;" does not take "&lt;=").</summary>
        private bool TrySymbol(string symbol)
        {
            SkipWhiteSpace();
            if (string.CompareOrdinal(text, pos, symbol, 0, symbol.Length) != 0)
                return false;
            var end = pos + symbol.Length;
            if (symbol.Length == 1 && end < text.Length)
            {
                var next = text[end];
                if ((symbol == "<" && (next == '=' || next == '>')) || (symbol == ">" && next == '=') || (symbol == "=" && next == '='))
                    return false;
            }
            pos = end;
            return true;
        }

        private void Expect(char c)
        {
            SkipWhiteSpace();
            if (pos >= text.Length || text[pos] != c)
                throw Error("'" + c + "' expected");
            pos++;
        }

        private void SkipWhiteSpace()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                pos++;
        }

        /// <summary>
        /// Parse errors surface here as FormatException, whereas DevExpress reports them with its
        /// own CriteriaParserException, so catch blocks written for that type do not see these
        /// errors.
        /// </summary>
        private FormatException Error(string message)
        {
            return new FormatException("Criteria parse error at " + pos + ": " + message + " in \"" + text + "\"");
        }
    }
}
