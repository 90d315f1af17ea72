/*
 * Helpers for synchronous UI-thread dispatch, XML conversion between files and objects, file and
 * folder deletion, path building, port labels for modules and placeholder substitution in module
 * names. Most helpers catch exceptions, log them and return null, false or nothing instead of
 * throwing. ErrorCodeXML is the only shared state. ConvertStringXmlToObject sets it through
 * SetErrorCodeXML on failure and leaves it unchanged on success.
 */
using Install.Common;
using Install.Common.Log;
using Install.Model;
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Serialization;
using Path = System.IO.Path;
using SpecialFolder = System.Environment.SpecialFolder;

namespace Install
{
  public static class Utilities
  {
    public static string ErrorCodeXML { get; set; }

    /// <summary>
    /// Runs the delegate on the current application's dispatcher and waits for it to finish. It
    /// returns null when there is no Application or when the call throws, after logging the stack
    /// trace.
    /// </summary>
    public static object RunInUiThreadSync(Delegate d)
    {
      try
      {
        return Application.Current?.Dispatcher.Invoke(d, DispatcherPriority.Normal);
      }
      catch (Exception e)
      {
        Logger.WriteError(true, e.StackTrace);
        return null;
      }
    }

    /// <summary>
    /// The data argument goes to StreamReader's path constructor, so it is opened as a file and
    /// decoded as UTF-8. With CheckCharacters off, characters outside the XML character range are
    /// let through. Any failure logs, sets ErrorCodeXML and returns null.
    /// </summary>
    public static T ConvertStringXmlToObject<T>(string data) where T : class
    {
        var xmlSerializer = new XmlSerializer(typeof(T));
        var readerString = new System.IO.StringReader(data);
        try
        {
            var settings = new XmlReaderSettings() { CheckCharacters = false };
            using (var sr = new System.IO.StreamReader(data, Encoding.UTF8))
            using (XmlReader xr = XmlReader.Create(sr, settings))
            {
                return xmlSerializer.Deserialize(xr) as T;
            }
        }
        catch (Exception ex)
        {
            Logger.WriteError(ex);
            SetErrorCodeXML(ex);
            readerString?.Close();
            return null;
        }
    }

    /// <summary>
    /// Uses the process's current working directory, which can differ from the executable's folder.
    /// </summary>
    public static string GetCurrentPathApp(string fileName)
    {
      return Path.Combine(System.IO.Directory.GetCurrentDirectory(), fileName);
    }

    public static string GetAppDataFolder(string fileName)
    {
      return Path.Combine(System.Environment.GetFolderPath(SpecialFolder.LocalApplicationData),
        "DRAVONOR\\Easy Setup", fileName);
    }

    /// <summary>
    /// A missing file is skipped, and errors from the delete are logged, not rethrown.
    /// </summary>
    public static void DeleteFile(string filePath)
    {
      try
      {
        if (System.IO.File.Exists(filePath))
        {
          System.IO.File.Delete(filePath);
        }
      }
      catch (Exception e)
      {
        Logger.WriteError(e);
      }
    }

    public static void DeleteFolder(string folderPath)
    {
      Logger.WriteDebugging("START");
      try
      {
        // Deletes recursively; a missing folder or a locked file raises an exception that is only
        // logged.
        System.IO.Directory.Delete(folderPath, true);
      }
      catch (Exception e)
      {
        Logger.WriteError(e);
      }
      Logger.WriteDebugging("END");
    }

    /// <summary>
    /// Software modules, matched on trimmed type ignoring case, share the label Common. Other
    /// modules use their connection string, and a null module gives an empty string.
    /// </summary>
    public static string GetPortModule(ModuleConfig module)
    {
      var port = string.Empty;
      if (module != null)
      {
        port = module.ConnectionStr;
        if (module.Type != null && module.Type.Trim().Equals("Software", StringComparison.OrdinalIgnoreCase))
        {
          port = "Common";

        }
      }
      return port;
    }

    public static string GetPortModuleWithUserlog(ModuleConfig module)
    {
      var port = string.Empty;
      if (module != null)
      {
        // The leading space and parentheses let the result be appended to a name, for example "
        // (PORT1)".
        port = string.Format(CultureInfo.InvariantCulture, " ({0})", module.ConnectionStr);
        if (module.Type != null && module.Type.Trim().Equals("Software", StringComparison.OrdinalIgnoreCase))
        {
          port = string.Empty;
        }
      }
      return port;
    }

    /// <summary>
    /// Deletes every subfolder of the folder that holds the given path. GetParent runs outside the
    /// try, so its errors reach the caller, and the first failed delete stops the rest.
    /// </summary>
    public static void DeleteSubFolber(string strFileName)
    {
      var directoryInfoCollection = System.IO.Directory.GetParent(strFileName).GetDirectories();
      if (directoryInfoCollection.Length == 0) return;
      try
      {
        foreach (var directoryInfo in directoryInfoCollection)
        {
          directoryInfo.Delete(true);
        }
      }
      catch (Exception e)
      {
        Logger.WriteError(e);
      }
    }

    public static T ConvertXmlToObject<T>(string fileName) where T : class
    {
      try
      {
        var reader = new XmlSerializer(typeof(T));
        // The file is opened for reading with read/write sharing so it can still be read while
        // another process holds it open; the reader closes the file.
        using (XmlReader SR = XmlReader.Create(new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite), new XmlReaderSettings { CloseInput = true }))
        {
          return reader.Deserialize(SR) as T;
        }
      }
      catch (Exception ex)
      {
        Logger.WriteError(ex);
        return null;
      }
    }

    /// <summary>
    /// A null or empty value for either input gives an empty string instead of the template.
    /// </summary>
    public static string ReplaceVerndorNameInModuleName(string moduleName, string printerName)
    {
      if (string.IsNullOrEmpty(moduleName) || string.IsNullOrEmpty(printerName))
      {
        return string.Empty;
      }

      ReplaceDestination(ref moduleName, printerName);
      return moduleName;
    }

    /// <summary>
    /// StreamWriter creates or overwrites the file. The method returns true once the object is
    /// written, or false after logging any error.
    /// </summary>
    public static bool ConvertObjectToXml<T>(string fileName, T objectValue) where T : class
    {
      try
      {
        var reader = new XmlSerializer(typeof(T));
        using (System.IO.TextWriter writer = new System.IO.StreamWriter(fileName))
        {
          reader.Serialize(writer, objectValue);
          return true;
        }
      }
      catch (Exception ex)
      {
        Logger.WriteError(ex);
        return false;
      }
    }

    private static void SetErrorCodeXML(Exception ex)
    {
        // Two specific HResult values map to CONF-01 and CONF-02; every other exception maps to
        // CONF-03.
        switch (ex.HResult)
        {
            case -2147024894:
                ErrorCodeXML = "CONF-01";
                break;
            case -2146233079:
                ErrorCodeXML = "CONF-02";
                break;
            default:
                ErrorCodeXML = "CONF-03";
                break;
        }
        Logger.WriteDebugging(ErrorCodeXML);
    }

    /// <summary>
    /// The vendor name is the OB setting if the printer name contains it, otherwise the NB setting.
    /// That name's length is cut from the front, so printer Vendor X100 with vendor name Vendor
    /// gives model X100. Each placeholder is then replaced in turn.
    /// </summary>
    private static void ReplaceDestination(ref string moduleName, string printerName)
    {
      string dravonorVendorName;
      if (printerName.Contains(Properties.Settings.Default.VerndorName_OB))
      {
        dravonorVendorName = Properties.Settings.Default.VerndorName_OB;
      }
      else
      {
        dravonorVendorName = Properties.Settings.Default.VerndorName_NB;
      }
      var modelValue = printerName.Substring(dravonorVendorName.Length).Trim();
      moduleName = moduleName.Replace("%OB_OEM_SHORT%", Properties.Settings.Default.ShortVerndorName_OB);
      moduleName = moduleName.Replace("%NB_OEM_SHORT%", Properties.Settings.Default.ShortVerndorName_NB);
      moduleName = moduleName.Replace("%OB_OEM_LONG%", Properties.Settings.Default.VerndorName_OB);
      moduleName = moduleName.Replace("%NB_OEM_LONG%", Properties.Settings.Default.VerndorName_NB);
      moduleName = moduleName.Replace("%MODEL_NAME%", modelValue);
    }
  }
}
