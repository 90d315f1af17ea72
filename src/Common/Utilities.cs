using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Serialization;
using Install.Common.Log;
using Install.Model;

namespace Install.Common
{
    /// <summary>
    /// Utilities
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Error code when convert xml to table
        /// </summary>
        public static string ErrorCodeXML { get; set; }

        /// <summary>
        /// Execute a task in UI thread.
        /// </summary>
        /// <param name="d">Delegate method.</param>
        /// <returns>Result of the method.</returns>
        public static object RunInUiThreadSync(Delegate d)
        {
            // Any exception from the delegate or the dispatcher is logged and turned into null, so
            // a null result can mean a failure or that no WPF application is running.
            try
            {
                // Invoke blocks the calling thread until the delegate has run on the UI thread;
                // Application.Current is null outside a WPF application, and then the delegate is
                // never run.
                return Application.Current?.Dispatcher.Invoke(d, DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                Logger.WriteError(true, ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Execute an action in UI thread.
        /// </summary>
        /// <param name="action">Action method.</param>
        public static void RunInUiThreadSync(Action action)
        {
            RunInUiThreadSync((Delegate)action);
        }

        /// <summary>
        /// Convert to string data to object.
        /// </summary>
        /// <typeparam name="T">Object type.</typeparam>
        /// <param name="data">String data.</param>
        /// <returns>Object converted.</returns>
        public static T ConvertStringXmlToObject<T>(string data)
             where T : class
        {
            // The serializer is built before the try block, so an exception thrown while building
            // it for T reaches the caller instead of being logged.
            XmlSerializer ser = new XmlSerializer(typeof(T));

            StringReader stringReader = new StringReader(data);

            try
            {
                // CheckCharacters is off, so characters that are not valid in XML do not make the
                // reader throw on their own.
                XmlReaderSettings settings = new XmlReaderSettings
                {
                    CheckCharacters = false
                };

                // This StreamReader constructor treats data as a file path, not as XML text, so a
                // missing file fails here and is sorted by SetErrorCodeXML.
                using (StreamReader stream = new StreamReader(data, Encoding.UTF8))
                {
                    using (XmlReader reader = XmlReader.Create(stream, settings))
                    {
                        return (T)ser.Deserialize(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteError(ex, false);
                // Records a CONF code in ErrorCodeXML; a later success never clears it, so the
                // value read afterwards can be left over from an earlier call.
                SetErrorCodeXML(ex);
                if (stringReader != null)
                {
                    stringReader.Close();
                }

                return null;
            }
        }

        /// <summary>
        /// Get current path of Setup.exe
        /// </summary>
        /// <param name="fileName">name of file</param>
        /// <returns>file path</returns>
        public static string GetCurrentPathApp(string fileName)
        {
            // The result follows the process working directory, which is not always the folder
            // that holds the executable.
            string appCurrentPath = Directory.GetCurrentDirectory();
            return Path.Combine(appCurrentPath, fileName);
        }

        /// <summary>
        /// Get file path in the local application data folder
        /// </summary>
        /// <param name="fileName">name of file</param>
        /// <returns>file Path</returns>
        public static string GetAppDataFolder(string fileName)
        {
            // Uses the same folder under local application data as the default log location in
            // CustomTraceListener.
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "DRAVONOR\\Easy Setup",
                fileName);
        }

        /// <summary>
        /// Delete file process
        /// </summary>
        /// <param name="filePath">File path to delete</param>
        public static void DeleteFile(string filePath)
        {
            try
            {
                // A missing file is not an error; any other failure is logged and never reaches
                // the caller.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteError(ex, false);
            }
        }

        /// <summary>
        /// Delete folder process
        /// </summary>
        /// <param name="folderPath">Folder path to delete</param>
        public static void DeleteFolder(string folderPath)
        {
            Logger.WriteDebugging("START");
            try
            {
                // Deletes the tree recursively; a missing folder throws, and that is only logged.
                Directory.Delete(folderPath, true);
            }
            catch (Exception ex)
            {
                Logger.WriteError(ex, false);
            }

            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// Get port moudle
        /// </summary>
        /// <param name="module">Module config</param>
        /// <returns>Value of port</returns>
        public static string GetPortModule(ModuleConfig module)
        {
            var portModule = string.Empty;

            if (module != null)
            {
                // Driver modules are keyed by their connection string, and software modules all
                // share the "Common" key.
                portModule = module.ConnectionStr;

                // Type is trimmed and compared ignoring case, so " software " counts as software
                // here but not in Sort.SortModuleConfig.
                if (module.Type != null && module.Type.Trim().Equals("Software", StringComparison.OrdinalIgnoreCase))
                {
                    portModule = "Common";
                }
            }

            return portModule;
        }

        /// <summary>
        /// Get port moudle
        /// </summary>
        /// <param name="module">Module config</param>
        /// <returns>Value of port</returns>
        public static string GetPortModuleWithUserlog(ModuleConfig module)
        {
            var portModule = string.Empty;

            if (module != null)
            {
                // Gives a suffix such as " (USB001)" when ConnectionStr is "USB001"; it is empty
                // for software modules and when module is null.
                portModule = string.Format(CultureInfo.InvariantCulture, " ({0})", module.ConnectionStr);

                if (module.Type != null && module.Type.Trim().Equals("Software", StringComparison.OrdinalIgnoreCase))
                {
                    portModule = string.Empty;
                }
            }

            return portModule;
        }

        /// <summary>
        /// Delete sub folder Driver in the WorkingFolder.
        /// </summary>
        /// <param name="strFileName">File name.</param>
        public static void DeleteSubFolber(string strFileName)
        {
            // Deletes only the folders next to strFileName, not files; a null or root path throws
            // before the try block.
            var folder = Directory.GetParent(strFileName);
            var dirs = folder.GetDirectories();

            if (dirs.Length > 0)
            {
                try
                {
                    // The first folder that fails to delete ends the loop, so the folders after it
                    // stay.
                    foreach (var dir in dirs)
                    {
                        dir.Delete(true);
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteError(ex, false);
                }
            }
        }

        /// <summary>
        /// Convert the xml to object with file path.
        /// </summary>
        /// <typeparam name="T">Object to convert</typeparam>
        /// <param name="fileName">xml file path</param>
        /// <returns>The object</returns>
        public static T ConvertXmlToObject<T>(string fileName)
            where T : class
        {
            try
            {
                var ser = new System.Xml.Serialization.XmlSerializer(typeof(T));
                // The file is opened for reading with ReadWrite sharing, so it can be read while
                // another process has it open for writing; the reader closes the file.
                using (var reader = XmlReader.Create(new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), new XmlReaderSettings { CloseInput = true }))
                {
                    return (T)ser.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteError(ex, false);
                return null;
            }
        }

        public static string ReplaceVerndorNameInModuleName(string moduleName, string printerName)
        {
            // Both inputs must be non-empty; otherwise the result is an empty string and no
            // placeholder is replaced.
            if (string.IsNullOrEmpty(moduleName) || string.IsNullOrEmpty(printerName))
            {
                return string.Empty;
            }

            ReplaceDestination(ref moduleName, printerName);
            return moduleName;
        }

        /// <summary>
        /// Convert a object to xml file.
        /// </summary>
        /// <typeparam name="T">Object to convert</typeparam>
        /// <param name="fileName">xml file path</param>
        /// <param name="objectValue">object value</param>
        /// <returns>true or false</returns>
        public static bool ConvertObjectToXml<T>(string fileName, T objectValue)
        where T : class
        {
            try
            {
                var ser = new System.Xml.Serialization.XmlSerializer(typeof(T));
                // This StreamWriter overwrites an existing file, so output that fails halfway can
                // leave a partial XML file behind.
                using (TextWriter writer = new StreamWriter(fileName))
                {
                    ser.Serialize(writer, objectValue);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteError(ex, false);
                return false;
            }
        }

        /// <summary>
        /// Set error code XML
        /// </summary>
        /// <param name="ex">Error code.</param>
        private static void SetErrorCodeXML(Exception ex)
        {
            // Only these two HResult values get their own codes; every other exception maps to
            // CONF-03.
            var hResult = ex.HResult;
            if (hResult == -2147024894)
            {
                ErrorCodeXML = "CONF-01";
            }
            else if (hResult == -2146233079)
            {
                ErrorCodeXML = "CONF-02";
            }
            else
            {
                ErrorCodeXML = "CONF-03";
            }

            Logger.WriteDebugging(ErrorCodeXML);
        }

        private static void ReplaceDestination(ref string moduleName, string printerName)
        {

            var verndorName = string.Empty;
            // Contains runs before the empty check, so a null setting value throws here instead of
            // falling through to the other branch.
            if (printerName.Contains(Properties.Settings.Default.VerndorName_OB) && !string.IsNullOrEmpty(Properties.Settings.Default.VerndorName_OB))
            {
                verndorName = Properties.Settings.Default.VerndorName_OB;
            }
            else if(!string.IsNullOrEmpty(Properties.Settings.Default.VerndorName_NB))
            {
                verndorName = Properties.Settings.Default.VerndorName_NB;
            }

            // If neither setting is usable, verndorName stays empty and the whole printer name
            // becomes the model name.
            ReplaceModuleName(ref verndorName, printerName, ref moduleName);
        }

        private static void ReplaceModuleName(ref string verndorName, string printerName, ref string moduleName)
        {
            // Expects printerName to begin with the vendor name. For "ABC P-100" and vendor "ABC",
            // the model is "P-100". A printer name shorter than the vendor name throws.
            var modelName = printerName.Substring(verndorName.Length).Trim();

            moduleName = moduleName.Replace("%OB_OEM_SHORT%", Properties.Settings.Default.ShortVerndorName_OB);
            moduleName = moduleName.Replace("%NB_OEM_SHORT%", Properties.Settings.Default.ShortVerndorName_NB);
            moduleName = moduleName.Replace("%OB_OEM_LONG%", Properties.Settings.Default.VerndorName_OB);
            moduleName = moduleName.Replace("%NB_OEM_LONG%", Properties.Settings.Default.VerndorName_NB);
            moduleName = moduleName.Replace("%MODEL_NAME%", modelName);
        }
    }
}
