/*
 * Checks the shared logging and the analytics switch. One test writes every kind of log message,
 * each tagged with a fresh id, while analytics are ON. It then reads the three log files back to
 * see which tags each file kept. The other test runs the vendor-name placeholder replacement
 * against the vendor names in the settings. The helpers read a log while the logger may still hold
 * it open, and look for each tag only in lines that carry this run's id.
 */
using System;
using System.IO;
using Install.Common;
using Install.Common.GA;
using Install.Common.Log;
using Xunit;

namespace Install.Tests
{
    /// <summary>
    /// Logs, analytics choice and vendor-name replacement (Install.Common).
    /// </summary>
    public class CommonTests
    {
        [Fact]
        public void LogsLandInTheirFilesAndTheGALogOnlyWhileAnalyticsAreOn()
        {
            // A fresh id per run stops lines left from earlier runs in the same files from passing
            // or failing the checks.
            var id = Guid.NewGuid().ToString("N");
            // Written before analytics are switched on, so the final assertion expects the GA log
            // not to hold it.
            Logger.WriteGASendEvent("Category", "Action", "off:" + id);
            // Turning analytics on changes a shared setting, and the finally block turns it off
            // again so later tests do not keep writing to the GA log.
            new GASetting().UpdateGAInfomation(GAStatus.ON);
            try
            {
                Logger.WriteDebugging("debug:{0}", id);
                // A message with braces and no arguments; the assertion expects the text
                // "{raw}:id" to appear exactly as written.
                Logger.WriteDebugging("{raw}:" + id);
                Logger.WriteInfo("info:{0}", id);
                Logger.WriteUserInfo("user:{0}", id);
                // The boolean decides whether the error also reaches the user log: only the true
                // call below is expected in User.log.
                Logger.WriteError(false, "error:{0}", id);
                Logger.WriteError(true, "usererror:{0}", id);
                Logger.WriteError(new InvalidOperationException("exception:" + id), false);
                Logger.WriteException(new InvalidOperationException("detail:" + id));
                Logger.WriteGASendEvent("Category", "Action", "event:" + id, 1L);
                Logger.WriteGASendView("view:" + id);
            }
            finally
            {
                new GASetting().UpdateGAInfomation(GAStatus.OFF);
            }

            // Sent after analytics are off again; like the line before the switch, it must be
            // missing from GALog.log.
            Logger.WriteGASendView("off:" + id);
            // Every tag written above; each log is checked both for the tags it keeps and for the
            // ones it must miss.
            var all = new[] { "debug", "{raw}", "info", "user", "error", "usererror", "exception", "detail", "event", "view" };
            // Debug.log keeps everything, User.log only the two user-facing calls, and GALog.log
            // only the two GA sends made while ON.
            AssertLogKeeps("Debug.log", id, all, all);
            AssertLogKeeps("User.log", id, all, new[] { "user", "usererror" });
            AssertLogKeeps("GALog.log", id, all, new[] { "event", "view" });
            Assert.DoesNotContain("off:" + id, ReadLog("GALog.log"));
        }

        [Fact]
        public void ReplaceVerndorNameInModuleNamePutsVendorAndModelOfThePrinterInTheModuleName()
        {
            var settings = Install.Properties.Settings.Default;
            // Four vendor placeholders plus the model placeholder; the expected text is built from
            // the same settings, so the test holds whatever vendor names are configured.
            const string Module = "%NB_OEM_SHORT%/%OB_OEM_SHORT%/%NB_OEM_LONG%/%OB_OEM_LONG% %MODEL_NAME% Driver";
            var vendors = settings.ShortVerndorName_NB + "/" + settings.ShortVerndorName_OB + "/" + settings.VerndorName_NB + "/" + settings.VerndorName_OB;

            // The printer name is vendor then model: the vendor prefix is dropped and the rest,
            // "P-100", fills %MODEL_NAME%, whichever of the two vendors the name starts with.
            Assert.Equal(vendors + " P-100 Driver", Utilities.ReplaceVerndorNameInModuleName(Module, settings.VerndorName_OB + " P-100"));
            Assert.Equal(vendors + " X-200 Driver", Utilities.ReplaceVerndorNameInModuleName(Module, settings.VerndorName_NB + " X-200"));
            // An empty printer name gives an empty string rather than a module name with gaps.
            Assert.Equal(string.Empty, Utilities.ReplaceVerndorNameInModuleName(Module, string.Empty));
        }

        /// <summary>
        /// Assert that a log holds the messages it keeps and none of the others.
        /// </summary>
        private static void AssertLogKeeps(string fileName, string id, string[] written, string[] kept)
        {
            // Splitting on '\n' can leave a '\r' at each line end, which does not matter because
            // the match is a substring test.
            var lines = ReadLog(fileName).Split('\n');
            foreach (var tag in written)
            {
                // The leading space and the ":" + id suffix pin the tag to this run, so "error"
                // does not match inside " usererror:id".
                var found = Array.Exists(lines, line => line.Contains(" " + tag + ":" + id, StringComparison.Ordinal));
                // Passes only when presence matches expectation both ways: a kept tag must be
                // found and any other must not; the message names the tag and which way it failed.
                Assert.True(found == Array.IndexOf(kept, tag) >= 0, fileName + (found ? " keeps " : " misses ") + tag);
            }
        }

        /// <summary>
        /// Read a log file where CustomTraceListener writes it (the folder of the application data).
        /// </summary>
        private static string ReadLog(string fileName)
        {
            // The ReadWrite and Delete share flags let the file be read while the logger still has
            // it open for writing.
            using (var stream = new FileStream(Utilities.GetAppDataFolder(fileName), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
