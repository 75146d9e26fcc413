namespace Expand.Utilities
{
    /// <summary>
    /// Small string helpers.
    /// </summary>
    public static class UtilitiesModule
    {
        /// <summary>
        /// True when the string parses as an int, so int.Parse is safe afterwards.
        /// </summary>
        public static bool IsNumeric(this string s)
        {
            int value;
            return int.TryParse(s, out value);
        }
    }
}
