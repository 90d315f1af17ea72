using System;
using System.Diagnostics;
using System.Globalization;
using Install.Common.GA;

namespace Install.Common.Log
{
    /// <summary>
    /// Writes the logs of the application through the CustomTraceListeners:
    /// the debug log (every message), the "UserLog" (warnings not tagged [Error] or [Info])
    /// and the "GALog" (information events: the analytics, written only while they are ON).
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// File of the debug log
        /// </summary>
        public const string DebugLogFile = "Debug.log";

        /// <summary>
        /// File of the user log
        /// </summary>
        public const string UserLogFile = "User.log";

        /// <summary>
        /// File of the analytics log
        /// </summary>
        public const string GALogFile = "GALog.log";

        /// <summary>
        /// Source that hands every event to the three listeners; each listener keeps what its filter keeps.
        /// </summary>
        private static readonly TraceSource Source = new TraceSource("Install", SourceLevels.All);

        /// <summary>
        /// Registers the listeners at the first use of the Logger, so the logs open without the App.
        /// </summary>
        static Logger()
        {
            Source.Listeners.Clear();
            Source.Listeners.Add(new CustomTraceListener(DebugLogFile) { Name = "DebugLog" });
            Source.Listeners.Add(new CustomTraceListener(UserLogFile) { Name = "UserLog" });
            Source.Listeners.Add(new CustomTraceListener(GALogFile) { Name = "GALog" });
        }

        /// <summary>
        /// Write a debugging message to the debug log
        /// </summary>
        /// <param name="format">Message or format</param>
        /// <param name="args">Arguments of the format</param>
        public static void WriteDebugging(string format, params object[] args)
        {
            Write(TraceEventType.Verbose, "[Debug] " + Format(format, args));
        }

        /// <summary>
        /// Write an information to the debug log (not to the user log)
        /// </summary>
        /// <param name="format">Message or format</param>
        /// <param name="args">Arguments of the format</param>
        public static void WriteInfo(string format, params object[] args)
        {
            Write(TraceEventType.Warning, "[Info] " + Format(format, args));
        }

        /// <summary>
        /// Write an information to the user log (and the debug log)
        /// </summary>
        /// <param name="format">Message or format</param>
        /// <param name="args">Arguments of the format</param>
        public static void WriteUserInfo(string format, params object[] args)
        {
            Write(TraceEventType.Warning, Format(format, args));
        }

        /// <summary>
        /// Write an exception to the debug log
        /// </summary>
        /// <param name="ex">The exception</param>
        public static void WriteError(Exception ex)
        {
            WriteError(ex, false);
        }

        /// <summary>
        /// Write an exception to the debug log, and its message to the user log when asked
        /// </summary>
        /// <param name="ex">The exception</param>
        /// <param name="isUserLog">true to write the message to the user log too</param>
        public static void WriteError(Exception ex, bool isUserLog)
        {
            if (ex == null)
            {
                return;
            }

            Write(TraceEventType.Error, "[Error] " + ex.GetType().FullName + ": " + ex.Message + Environment.NewLine + ex.StackTrace);
            if (isUserLog)
            {
                Write(TraceEventType.Warning, ex.Message);
            }
        }

        /// <summary>
        /// Write an error message to the user log, or to the debug log only
        /// </summary>
        /// <param name="isUserLog">true: the user log (and the debug log); false: the debug log only</param>
        /// <param name="format">Message or format</param>
        /// <param name="args">Arguments of the format</param>
        public static void WriteError(bool isUserLog, string format, params object[] args)
        {
            if (isUserLog)
            {
                Write(TraceEventType.Warning, Format(format, args));
            }
            else
            {
                Write(TraceEventType.Error, "[Error] " + Format(format, args));
            }
        }

        /// <summary>
        /// Write an exception with all its details (inner exceptions and stack) to the debug log
        /// </summary>
        /// <param name="ex">The exception</param>
        public static void WriteException(Exception ex)
        {
            WriteException(ex, true, false);
        }

        /// <summary>
        /// Write an exception with all its details to the debug log, and its message to the user log
        /// </summary>
        /// <param name="ex">The exception</param>
        /// <param name="isDebugLog">true to write the details to the debug log</param>
        /// <param name="isUserLog">true to write the message to the user log</param>
        public static void WriteException(Exception ex, bool isDebugLog, bool isUserLog)
        {
            if (ex == null)
            {
                return;
            }

            if (isDebugLog)
            {
                Write(TraceEventType.Error, "[Error] " + ex.ToString());
            }

            if (isUserLog)
            {
                Write(TraceEventType.Warning, ex.Message);
            }
        }

        /// <summary>
        /// Send an analytics event (written to the GALog while analytics are ON)
        /// </summary>
        /// <param name="category">Category of the event</param>
        /// <param name="action">Action of the event</param>
        /// <param name="label">Label of the event</param>
        public static void WriteGASendEvent(string category, string action, string label)
        {
            WriteGASendEvent(category, action, label, GAConstants.GANUMBER);
        }

        /// <summary>
        /// Send an analytics event (written to the GALog while analytics are ON)
        /// </summary>
        /// <param name="category">Category of the event</param>
        /// <param name="action">Action of the event</param>
        /// <param name="label">Label of the event</param>
        /// <param name="value">Value of the event</param>
        public static void WriteGASendEvent(string category, string action, string label, long value)
        {
            if (GASetting.Information.Status != GAStatus.ON)
            {
                return;
            }

            Write(TraceEventType.Information, string.Format(CultureInfo.InvariantCulture, "Event - Category: {0} - Action: {1} - Label: {2} - Value: {3}", category, action, label, value));
        }

        /// <summary>
        /// Send an analytics view (written to the GALog while analytics are ON)
        /// </summary>
        /// <param name="viewName">Name of the view</param>
        public static void WriteGASendView(string viewName)
        {
            if (GASetting.Information.Status != GAStatus.ON)
            {
                return;
            }

            Write(TraceEventType.Information, string.Format(CultureInfo.InvariantCulture, "View - {0}", viewName));
        }

        /// <summary>
        /// Hand one event to the listeners
        /// </summary>
        /// <param name="eventType">Type of the event</param>
        /// <param name="message">Message</param>
        private static void Write(TraceEventType eventType, string message)
        {
            Source.TraceEvent(eventType, 0, message);
        }

        /// <summary>
        /// Format a message; a message without arguments is written as it is.
        /// </summary>
        /// <param name="format">Message or format</param>
        /// <param name="args">Arguments of the format</param>
        /// <returns>The message</returns>
        private static string Format(string format, object[] args)
        {
            if (args == null || args.Length == 0)
            {
                return format;
            }

            return string.Format(CultureInfo.InvariantCulture, format ?? string.Empty, args);
        }
    }
}
