/*
 * Orders module configurations so that driver modules come first and software modules follow,
 * ranking drivers by a PDL name read from each driver's install command. Driver modules are
 * grouped by printer name and then by connection string, both in ascending key order. Within each
 * group they are sorted in descending order through PDLComparator. The comparator ranks by
 * DriverPDL enum value first and then, for PS_H and PS_J names, by the number after the prefix.
 * Modules whose type is neither software nor driver are left out of the result.
 */
using Install.Common;
using Install.Common.Log;
using Install.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Install
{
  public static class Sort
  {
    /// <summary>
    /// Software is matched here by exact, case-sensitive type text. The result holds drivers in
    /// SortDriverModules order, followed by software sorted by module name.
    /// </summary>
    public static Collection<ModuleConfig> SortModuleConfig(Collection<ModuleConfig> modules)
    {
      var softwareModule = modules.Where(x => x.Type == "Software");
      var DriverModules = modules.Where(x => x.Type == Constants.ModuleConfigDriver);
      var generalSoftwareModules = softwareModule.OrderBy(x => x.ModuleName).ToList();
      var newDriverModules = SortDriverModules(DriverModules);
      newDriverModules.AddRange(generalSoftwareModules);

      return new Collection<ModuleConfig>(newDriverModules);
    }

    /// <summary>
    /// Returns the token after the Constants.Paramdt flag, splitting on spaces, ideographic spaces
    /// and tabs and stripping quotes. Tokens a, flag, "PS_H3" give PS_H3. A null command gives an
    /// empty string. A missing flag, or a flag with nothing after it, gives PCL.
    /// </summary>
    public static string GetPDLFromInstallOption(string option)
    {
      Logger.WriteDebugging("START");
      if (option == null)
      {
        return string.Empty;
      }
      var separatedOption = option.Split(new[] { ' ', '\u3000', '\t' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim(new[] { '"' })).ToList();
      var optionIdx = separatedOption.FindIndex(x => x == Constants.Paramdt);
      if (optionIdx == -1 || optionIdx == (separatedOption.Count - 1))
      {
        Logger.WriteDebugging("Get PDL Failed : OptionIdx {0} separatedOption : {1}", optionIdx, separatedOption.Count - 1);
        Logger.WriteDebugging("END");
        return DriverPDL.PCL.ToString();  //If not match PDL string, We set PDL as PCL
      }
      var pdl = separatedOption[optionIdx + 1];
      Logger.WriteDebugging("END");
      return pdl;
    }

    public static List<ModuleConfig> SortDriverModules(IEnumerable<ModuleConfig> driverModules)
    {
      var comparator = new PDLComparator();
      var newDriverModules = new List<ModuleConfig>();
      foreach (var sameVendorConfigs in driverModules.GroupBy(x => x.PrinterName).OrderBy(x => x.Key))
      {
        foreach (var sameVendorSamePortConfigs in sameVendorConfigs.GroupBy(x => x.ConnectionStr).OrderBy(x => x.Key))
        {
          var sortedConfigsBySamePrinterAndPDL = sameVendorSamePortConfigs.OrderByDescending(x => GetPDLFromInstallOption(x.Installinfo.Command), comparator);
          newDriverModules.AddRange(sortedConfigsBySamePrinterAndPDL);
        }
      }
      return newDriverModules;
    }
  }

  public class PDLComparator : IComparer<string>
  {
    /// <summary>
    /// Ranks by DriverPDL enum value, and compares font numbers only when the enums match and at
    /// least one name has a number. PS_H against PS_H5 compares -1 with 5, so PS_H ranks lower. A
    /// null name, or a name Enum.Parse rejects, makes the pair equal.
    /// </summary>
    public int Compare(string x, string y)
    {
      Logger.WriteDebugging("START");
      try
      {
        if (x == null || y == null)
        {
          return 0;
        }
        int fontX, fontY;
        var pdlX = ConvertToDriverPDL(x, out fontX);
        var pdlY = ConvertToDriverPDL(y, out fontY);
        int enumX = (int)pdlX;
        int enumY = (int)pdlY;
        if (fontX == -1 && fontY == -1)
        {
          return enumX.CompareTo(enumY);
        }
        if (enumX != enumY)
        {
          return enumX.CompareTo(enumY);
        }
        return fontX.CompareTo(fontY);
      }
      catch (Exception ex)
      {
        Logger.WriteError(ex);
        Logger.WriteDebugging("LogSortPDLFailed with x : {0}, y : {1} ", x, y);
        Logger.WriteDebugging("Value : {0}", 0);
        Logger.WriteDebugging("END");
        return 0;
      }
    }

    /// <summary>
    /// The pattern is not anchored, so it takes the first run of digits after the prefix anywhere
    /// in the name.
    /// </summary>
    private int GetFontValueFromPDL(string pdlName, string pdlPrefix)
    {
      Logger.WriteDebugging("START");
      var pdlPattern = pdlPrefix + @"(\d+)"; 
      if (System.Text.RegularExpressions.Regex.IsMatch(pdlName, pdlPattern))
      {
        return Convert.ToInt32(System.Text.RegularExpressions.Regex.Match(pdlName, pdlPattern).Groups[1].Value, CultureInfo.CurrentCulture.NumberFormat);
      }
      Logger.WriteDebugging("Not match PDL: {0} # {1} ", pdlName, pdlPrefix);
      Logger.WriteDebugging("Value : {0}", -1);
      Logger.WriteDebugging("END");
      return -1;  //Invalid value

    }

    private DriverPDL ConvertToDriverPDL(string pdlName, out int fontNum)
    {
      DriverPDL pdl;
      if (pdlName.StartsWith(DriverPDL.PS_H.ToString(), StringComparison.CurrentCulture))
      {
        pdl = DriverPDL.PS_H;
        fontNum = GetFontValueFromPDL(pdlName, pdl.ToString());
      }
      else if (pdlName.StartsWith(DriverPDL.PS_J.ToString(), StringComparison.CurrentCulture))
      {
        pdl = DriverPDL.PS_J;
        fontNum = GetFontValueFromPDL(pdlName, pdl.ToString());
      }
      else
      {
        pdl = (DriverPDL)Enum.Parse(typeof(DriverPDL), pdlName);
        fontNum = -1;
      }
      return pdl;
    }
  }
}
