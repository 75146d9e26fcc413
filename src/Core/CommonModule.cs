using System;

namespace Expand.Core
{
    /// <summary>
    /// The clock and version number shared by the data layer.
    /// </summary>
    public static class CommonModule
    {
        /// <summary>
        /// The local time used for created, modified and completed stamps.
        /// </summary>
        public static DateTime GetCurrentDate()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// The version of T's assembly as one number: major * 1000000 + minor * 1000 + build.
        /// </summary>
        public static long GetVersionNumber<T>()
        {
            Version version = typeof(T).Assembly.GetName().Version ?? new Version(0, 0);
            return version.Major * 1000000L + version.Minor * 1000L + Math.Max(version.Build, 0);
        }
    }
}
