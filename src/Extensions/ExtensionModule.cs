using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DevExpress.Data.Filtering;

namespace Expand.Extensions
{
    /// <summary>
    /// General extension methods: criteria building, property-name checks and small conversions.
    /// </summary>
    public static class ExtensionModule
    {
        /// <summary>
        /// Combines two criteria with the group type; a null on either side yields the other side.
        /// </summary>
        public static CriteriaOperator AddWith(this CriteriaOperator left, CriteriaOperator right, GroupOperatorType type = GroupOperatorType.And)
        {
            if (left is null)
                return right;
            if (right is null)
                return left;
            return GroupOperator.Combine(type, left, right);
        }

        /// <summary>
        /// Wraps a value as a criteria operand.
        /// </summary>
        public static OperandValue ToOperandValue<T>(this T value)
        {
            return new OperandValue(value);
        }

        /// <summary>
        /// Wraps each value as a criteria operand, e.g. for In.
        /// </summary>
        public static OperandValue[] ToOperandValueArray<T>(this IEnumerable<T> values)
        {
            return values.Select(v => new OperandValue(v)).ToArray();
        }

        /// <summary>
        /// True when the operand names the given property, ignoring case (Sale.OnGetPropertyError
        /// passes the name lower-cased).
        /// </summary>
        public static bool Is(this OperandProperty property, string propertyName)
        {
            return string.Equals(property?.PropertyName, propertyName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The criteria "property is null".
        /// </summary>
        public static CriteriaOperator IsNull(this OperandProperty property)
        {
            return new NullOperator(property);
        }

        /// <summary>
        /// The negation of the criteria.
        /// </summary>
        public static CriteriaOperator Not(this CriteriaOperator criteria)
        {
            return new NotOperator(criteria);
        }

        /// <summary>
        /// The type and message of the exception and of each inner exception, in one line.
        /// </summary>
        public static string ToFullMessage(this Exception ex)
        {
            StringBuilder text = new StringBuilder();
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (text.Length > 0)
                    text.Append(" ---> ");
                text.Append(e.GetType().Name).Append(": ").Append(e.Message);
            }
            return text.ToString();
        }

        /// <summary>
        /// Standard Base64 of the bytes.
        /// </summary>
        public static string ToBase64(this byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// The UTF-8 bytes of the string as a stream positioned at 0.
        /// </summary>
        public static Stream AsStream(this string s)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(s));
        }

        /// <summary>
        /// Splits a PascalCase name into words, e.g. "DealerPayment" gives "Dealer Payment" and "DealerRCTI" gives "Dealer RCTI".
        /// </summary>
        public static string ToSplitString(this string s)
        {
            return Regex.Replace(s, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
        }

        /// <summary>
        /// Maps each element through f.
        /// </summary>
        public static IEnumerable<TOut> ConvertTo<TIn, TOut>(this IEnumerable<TIn> src, Func<TIn, TOut> f)
        {
            return src.Select(f);
        }

        /// <summary>
        /// The time as UTC; a time already in UTC is returned as it is, any other is taken as local.
        /// </summary>
        public static DateTime ToUTCTime(this DateTime d)
        {
            return d.Kind == DateTimeKind.Utc ? d : d.ToUniversalTime();
        }
    }
}
