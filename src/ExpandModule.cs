using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Expand
{
    /// <summary>
    /// The data layer's trace level and its informational timing log.
    /// </summary>
    public static class ExpandModule
    {
        /// <summary>
        /// The trace level of the data layer; Off unless the host configures switch "Expand" or sets Level.
        /// </summary>
        public static TraceSwitch TraceSwitch { get; } = new TraceSwitch("Expand", "Expand data layer");

        /// <summary>
        /// Writes an informational trace line naming the member, file and line of the caller.
        /// </summary>
        public static void xInfo(string message, [CallerMemberName] string key = "", [CallerFilePath] string caller = "", [CallerLineNumber] int line = 0)
        {
            Write(message, null, key, caller, line);
        }

        /// <summary>
        /// Writes an informational trace line with the time elapsed since start.
        /// </summary>
        public static void xInfo(string message, DateTime start, [CallerMemberName] string key = "", [CallerFilePath] string caller = "", [CallerLineNumber] int line = 0)
        {
            Write(message, start, key, caller, line);
        }

        static void Write(string message, DateTime? start, string key, string caller, int line)
        {
            // Runs inside session constructors, so it must never throw.
            try
            {
                if (!TraceSwitch.TraceInfo)
                    return;
                string text = DateTime.Now.ToString("HH:mm:ss.fff") + " " + message + " [" + key + " " + caller + ":" + line + "]";
                if (start.HasValue)
                    text += " " + (DateTime.Now - start.Value).TotalMilliseconds.ToString("0") + " ms";
                Trace.WriteLine(text, "Expand");
            }
            catch
            {
            }
        }
    }
}
