using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

namespace Install.Common.Log
{
    public class CustomTraceListener : TraceListener
    {
        public CustomTraceListener(string initdata)
            : base()
        {
            var localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Only GALog.log under GAMode 1 may be redirected to the configured GALog folder; all
            // other logs go to local application data.
            if (Properties.Settings.Default.GAMode == 1 &&
                !string.IsNullOrEmpty(initdata) && initdata.Equals(Logger.GALogFile, StringComparison.OrdinalIgnoreCase))
            {
                var logFolder = Properties.Settings.Default.GALog;

                this.PathFileLog = Path.Combine(localAppData, "DRAVONOR\\Easy Setup", initdata);
                if (!string.IsNullOrEmpty(logFolder))
                {
                    this.PathFileLog = Path.Combine(logFolder, initdata);
                }
            }
            else
            {
                this.PathFileLog = Path.Combine(localAppData, "DRAVONOR\\Easy Setup", initdata);
            }

            // The file and folder are created at once; a failure here is swallowed, and writes
            // later try to open the file again.
            this.CreateLog(this.PathFileLog);
        }

        /// <summary>
        /// Gets or sets the BufferSize
        /// </summary>
        private int BufferSize
        {
            get;
            // Writer buffer of 4096 bytes.
            set;
        } = 4 * 1024;

        /// <summary>
        /// Gets or sets the LockObj.
        /// </summary>
        private object LockObj
        {
            get;
            set;
        } = new object();

        /// <summary>
        /// Gets or sets the MaxSize.
        /// </summary>
        private long MaxSize
        {
            get;
            // 5 MiB, which is 5,242,880 bytes. Reaching it starts a rollover to a single .bak
            // copy.
            set;
        } = 5 * 1024 * 1024;

        /// <summary>
        /// Create Log
        /// </summary>
        /// <param name="pathFileLog">string pathFileLog.</param>
        public void CreateLog(string pathFileLog)
        {
            this.CreateLogFile(pathFileLog);
        }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether the listener is thread safe.
        /// </summary>
        /// <returns>
        /// true if the listener is thread safe; otherwise, false. The default is false.
        /// </returns>
        public override bool IsThreadSafe
        {
            // Claims thread safety because Write and Close both take LockObj.
            get { return true; }
        }

        /// <summary>
        /// Gets or Sets the LogData
        /// </summary>
        private System.IO.TextWriter Stream { get; set; }

        /// <summary>
        /// Gets or Sets the PathFileLog
        /// </summary>
        private string PathFileLog { get; set; }

        #region Write Function

        /// <summary>
        /// Writes the name of this instance to the listener you create when you implement the <see cref="T:System.Diagnostics.TraceListener"/> class.
        /// </summary>
        /// <param name="message">A message to write.</param>
        public override void Write(string message)
        {
            lock (this.LockObj)
            {
                if (this.EnsureTextWriter())
                {
                    if (this.NeedIndent)
                    {
                        this.WriteIndent();
                    }

                    // Each write opens the file, appends and closes it again, so no file handle
                    // stays open between messages.
                    this.Stream.Write(message);

                    this.Close();
                }
            }
        }

        /// <summary>
        /// Writes trace information, a message, and event information to the listener specific output.
        /// </summary>
        /// <param name="eventCache">A <see cref="T:System.Diagnostics.TraceEventCache"/> that contains the current process ID, thread ID, and stack trace information.</param>
        /// <param name="source">A name used to identify the output, typically the name of the application that generated the trace event.</param>
        /// <param name="eventType">One of the <see cref="T:System.Diagnostics.TraceEventType"/> values specifying the type of event that has caused the trace.</param>
        /// <param name="id">A numeric identifier for the event.</param>
        /// <param name="message">The trace message to write.</param>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Write="Owner"/>
        /// </PermissionSet>
        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            // The UserLog listener drops messages tagged [Error] or [Info].
            if (this.Name == "UserLog" && message.Contains("[Error]"))
            {
                return;
            }

            if (this.Name == "UserLog" && message.Contains("[Info]"))
            {
                return;
            }

            this.SubTraceEvent(eventCache, eventType, message);
        }

        /// <summary>
        /// Writes trace information, a formatted array of objects, and event information to the listener specific output.
        /// </summary>
        /// <param name="eventCache">A <see cref="T:System.Diagnostics.TraceEventCache"/> that contains the current process ID, thread ID, and stack trace information.</param>
        /// <param name="source">A name used to identify the output, typically the name of the application that generated the trace event.</param>
        /// <param name="eventType">One of the <see cref="T:System.Diagnostics.TraceEventType"/> values specifying the type of event that has caused the trace.</param>
        /// <param name="id">A numeric identifier for the event.</param>
        /// <param name="message">A format string that contains zero or more format items, which correspond to objects in the <paramref name="args"/> array.</param>
        /// <param name="args">An object array containing zero or more objects to format.</param>
        /// <PermissionSet>
        ///   <IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Write="Owner"/>
        /// </PermissionSet>
        public override void TraceEvent(
            TraceEventCache eventCache,
            string source,
            TraceEventType eventType,
            int id,
            string message,
            params object[] args)
        {
            // The args are formatted into the message, which then takes the filters of each
            // listener as any other event.
            this.TraceEvent(eventCache, source, eventType, id, string.Format(CultureInfo.InvariantCulture, message, args));
        }

        /// <summary>
        /// Writes the name of this instance to the listener you create when you implement the <see cref="T:System.Diagnostics.TraceListener"/> class, followed by a line terminator.
        /// </summary>
        /// <param name="message">A message to write.</param>
        public override void WriteLine(string message)
        {
            this.Write(message + Environment.NewLine);
        }

        #endregion Write Function

        /// <summary>
        /// When overridden in a derived class, closes the outputLog stream so that it
        /// no longer receives tracing or debugging output.
        /// </summary>
        public override void Close()
        {
            lock (this.LockObj)
            {
                if (this.Stream != null)
                {
                    this.Stream.Close();
                    this.Stream = null;
                }
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Diagnostics.TraceListener"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Close();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// SubTraceEvent
        /// </summary>
        /// <param name="eventCache">TraceEventCache eventCache.</param>
        /// <param name="eventType">TraceEventType eventType.</param>
        /// <param name="message">string message.</param>
        private void SubTraceEvent(TraceEventCache eventCache, TraceEventType eventType, string message)
        {
            // After the filters, UserLog keeps only warnings and GALog keeps only information
            // events.
            if (this.Name == "UserLog" && eventType != TraceEventType.Warning)
            {
                return;
            }

            if (this.Name == "GALog" && eventType != TraceEventType.Information)
            {
                return;
            }

            // Events without a TraceEventCache are not written.
            if (eventCache != null)
            {
                var processId = eventCache.ProcessId;
                var threadId = eventCache.ThreadId;

                var dateTimeNow = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.ffff", CultureInfo.InvariantCulture);
                var customMessage = string.Format(CultureInfo.InvariantCulture, "[{0}] - [{1}] - [{2}] - {3}", dateTimeNow, processId, threadId, message);
                this.WriteLine(customMessage);
                return;
            }
        }

        /// <summary>
        /// CreateLogFile
        /// </summary>
        /// <param name="filePath">string filePath.</param>
        /// <returns>bool.</returns>
        private bool CreateLogFile(string filePath)
        {
            try
            {
                var dirName = Directory.GetParent(filePath).FullName;

                if (!Directory.Exists(dirName))
                {
                    Directory.CreateDirectory(dirName);
                }

                if (!File.Exists(filePath))
                {
                    File.Create(filePath).Dispose();
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// DeleteFile
        /// </summary>
        /// <param name="path">string path.</param>
        private void DeleteFile(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// EnsureTextWriter
        /// </summary>
        /// <returns>bool.</returns>
        private bool EnsureTextWriter()
        {
            try
            {
                this.CreateBackupFile();

                // Opened for append with UTF-8 each time; after a rollover this creates a new
                // empty file.
                this.Stream = new StreamWriter(this.PathFileLog, true, Encoding.UTF8, this.BufferSize);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// CreateBackUpFile
        /// </summary>
        private void CreateBackupFile()
        {
            var path = Path.GetDirectoryName(this.PathFileLog);
            var name = Path.GetFileName(this.PathFileLog);

            if (File.Exists(this.PathFileLog))
            {
                var length = new FileInfo(this.PathFileLog).Length;

                // The check runs before each write, so a file can pass MaxSize by up to one
                // message. Only one .bak is kept, and older content is lost.
                if (length > this.MaxSize)
                {
                    string fileNameBackup = name + ".bak";
                    string filePathBackup = Path.Combine(path, fileNameBackup);

                    if (File.Exists(filePathBackup))
                    {
                        this.DeleteFile(filePathBackup);
                    }

                    // If the copy throws, the log is not deleted, and EnsureTextWriter drops the
                    // message.
                    File.Copy(this.PathFileLog, filePathBackup);

                    this.DeleteFile(this.PathFileLog);
                }
            }
        }
    }
}
