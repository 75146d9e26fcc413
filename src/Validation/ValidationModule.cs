using System.Linq;

namespace Expand.Validation
{
    /// <summary>
    /// Validation helpers for entered values.
    /// </summary>
    public static class ValidationModule
    {
        /// <summary>
        /// True for null or empty, 10 digits, 6 digits starting with 13, or + followed by digits.
        /// </summary>
        public static bool IsValidPhone(this string s)
        {
            if (string.IsNullOrEmpty(s))
                return true;
            if (s.StartsWith("+"))
                return s.Length > 1 && s.Skip(1).All(c => c >= '0' && c <= '9');
            if (!s.All(c => c >= '0' && c <= '9'))
                return false;
            return s.Length == 10 || (s.Length == 6 && s.StartsWith("13"));
        }
    }
}
