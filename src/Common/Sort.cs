/*
 * Orders installer modules so that driver modules come first and software modules follow, sorted
 * by module name. Drivers are grouped by printer name, then by connection string, and within each
 * port ordered by the PDL read from the install command, with the PDL that PDLComparator ranks
 * greatest placed first. Modules whose Type is neither "Software" nor the driver type are left out
 * of the result. PDLComparator ranks PDL names by DriverPDL value, using a trailing number on PS_H
 * and PS_J names to break ties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Install.Common.Log;
using Install.Model;

namespace Install.Common
{
    public static class Sort
    {
        public static Collection<ModuleConfig> SortModuleConfig(Collection<ModuleConfig> modules)
        {
            var softwareModules = modules.Where((x) => x.Type == "Software");
            var driverModules = modules.Where((x) => x.Type == Constants.ModuleConfigDriver);
            var sortedSoftwareModules = softwareModules.OrderBy((x) => x.ModuleName).ToList();
            var sortedDriverModules = Sort.SortDriverModules(driverModules);

            sortedDriverModules.AddRange(sortedSoftwareModules);
            return new Collection<ModuleConfig>(sortedDriverModules);
        }

        /// <summary>
        /// Get PDL info from install option as the below form:
        /// /dr "@DeviceData;prn-file='%FolderPath%';-a'GUID='%GUID%';PDL='PS_J3123RRRfow''FILENAME_MODEL='%FILENAME_MODEL%';"
        /// </summary>
        /// <param name="option">install option</param>
        /// <returns>PDL info</returns>
        public static string GetPDLFromInstallOption(string option)
        {
            Logger.WriteDebugging("START");
            if (option == null)
            {
                return string.Empty;
            }

            // Quotes are stripped from token ends only after splitting on space, ideographic space
            // and tab, so a quoted value that contains spaces still breaks into several tokens.
            var optionArgument = option
                .Split(new char[] { ' ', '\u3000', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim('"')).ToList();

            // The PDL is taken as the token right after the first token equal to
            // Constants.Paramdt; FindIndex gives -1 when none matches.
            var pdlOptionIdx = optionArgument.FindIndex(x => x == Constants.Paramdt);
            return GetValuePDL(pdlOptionIdx, optionArgument);
        }

        public static string GetValuePDL(int dtOptionIdx, List<string> separatedOption)
        {
            if (separatedOption != null)
            {
                // With no marker, or with the marker as the last token, there is no value to read,
                // so PCL is returned as the default PDL.
                if (dtOptionIdx == -1 || dtOptionIdx == (separatedOption.Count - 1))
                {
                    Logger.WriteDebugging("Get PDL Failed : OptionIdx {0} separatedOption : {1}", dtOptionIdx, (separatedOption.Count - 1));
                    Logger.WriteDebugging("END");
                    return DriverPDL.PCL.ToString();
                }

                var pdl = separatedOption[dtOptionIdx + 1];
                Logger.WriteDebugging("END");
                return pdl;
            }

            // A null list gives an empty string, unlike the PCL default above.
            return string.Empty;
        }

        public static List<ModuleConfig> SortDriverModules(IEnumerable<ModuleConfig> driverModules)
        {
            var pdlComparator = new PDLComparator();
            List<ModuleConfig> sortedDriverModules = new List<ModuleConfig>();

            // Printer groups are ordered by name with the default string comparer, and each
            // group's modules are appended to one list in that order.
            var driverModuleGroups = driverModules.GroupBy(x => x.PrinterName).OrderBy(x => x.Key);
            if (driverModuleGroups != null)
            {
                // Sort PDL.
                foreach (var driverGroup in driverModuleGroups)
                {
                    // SubStoredDriverModules appends to and returns the same list, so the
                    // reassignment keeps a single accumulating list.
                    sortedDriverModules = SubStoredDriverModules(sortedDriverModules, driverGroup, pdlComparator);
                }

                return sortedDriverModules;
            }

            return null;
        }

        public static List<ModuleConfig> SubStoredDriverModules(
             List<ModuleConfig> sortedDriverModules,
             IGrouping<string, ModuleConfig> driverGroup,
             PDLComparator comparator)
        {
            // Any null argument returns null instead of the list.
            if (sortedDriverModules == null || driverGroup == null || comparator == null)
            {
                return null;
            }

            // Sort Port.
            var driverPortGroups = driverGroup.GroupBy(x => x.ConnectionStr).OrderBy(x => x.Key);
            // Each port group is ordered by OrderByDescending with PDLComparator over the PDL from
            // the module's install command; the sort is stable, so modules with equal PDLs keep
            // their input order.
            foreach (var driverPortGroup in driverPortGroups)
            {
                // Sort Drivers has same Module and PDL.
                var driverPDLSorted = driverPortGroup.OrderByDescending(x => GetPDLFromInstallOption(x.Installinfo.Command), comparator);
                sortedDriverModules.AddRange(driverPDLSorted);
            }

            return sortedDriverModules;
        }
    }

    /// <summary>
    /// Any exception raised during a comparison is logged and the pair is treated as equal.
    /// </summary>
    public class PDLComparator : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            Logger.WriteDebugging("START");
            int compareVal;
            try
            {
                // A null on either side counts as equal.
                if (x == null || y == null)
                {
                    return 0;
                }

                DriverPDL xPdl = this.ConvertToDriverPDL(x, out int xFontVal);
                DriverPDL yPdl = this.ConvertToDriverPDL(y, out int yFontVal);
                int xPredVal = (int)xPdl;
                int yPredVal = (int)yPdl;

                compareVal = this.CompareInOrderOfPDL(xFontVal, yFontVal, xPredVal, yPredVal);
            }
            catch (Exception ex)
            {
                // For example, a name that has no PS_H or PS_J prefix and is not a DriverPDL
                // member makes Enum.Parse throw, and the pair then compares as 0.
                compareVal = this.DefineExceptionToCompareError(ex, x, y);
            }

            return compareVal;
        }

        private int DefineExceptionToCompareError(Exception e, string x, string y)
        {
            Logger.WriteError(e, false);
            Logger.WriteDebugging("LogSortPDLFailed with x : {0}, y : {1} ", x, y);
            Logger.WriteDebugging("Value : {0}", 0);
            Logger.WriteDebugging("END");
            return 0;
        }

        private int CompareInOrderOfPDL(int xFontVal, int yFontVal, int xPredVal, int yPredVal)
        {
            // When neither side carries a number, only the enum values count. Otherwise the enum
            // value decides first and the number breaks ties: PS_J3 against PS_J12 gives
            // 3.CompareTo(12), which is negative. A side without a number (-1) ranks below any
            // parsed number.
            if (xFontVal == -1 && yFontVal == -1)
            {
                return xPredVal.CompareTo(yPredVal);
            }

            if (xPredVal != yPredVal)
            {
                return xPredVal.CompareTo(yPredVal);
            }

            return xFontVal.CompareTo(yFontVal);
        }

        private int GetFontValueFromPDL(string pdlName, string pdlPrefix)
        {
            Logger.WriteDebugging("START");
            // The prefix must be followed by at least one digit; Groups[1] holds that digit run,
            // so "PS_J3123RRRfow" with prefix "PS_J" gives 3123. A run too large for an int makes
            // Convert throw, and Compare then returns 0.
            var pdlPattern = pdlPrefix + "(\\d+)";

            if (System.Text.RegularExpressions.Regex.IsMatch(pdlName, pdlPattern))
            {
                return System.Convert.ToInt32(
                    System.Text.RegularExpressions.Regex.Match(pdlName, pdlPattern).Groups[1].Value,
                    CultureInfo.CurrentCulture.NumberFormat);
            }

            Logger.WriteDebugging("Not match PDL: {0} # {1} ", pdlName, pdlPrefix);
            Logger.WriteDebugging("Value : {0}", -1);
            Logger.WriteDebugging("END");
            return -1;
        }

        private DriverPDL ConvertToDriverPDL(string pdlName, out int fontNum)
        {
            DriverPDL pdl;

            // PS_H is tested before PS_J, each by a culture-sensitive prefix match, so "PS_H2"
            // maps to PS_H with font value 2.
            if (pdlName.StartsWith(DriverPDL.PS_H.ToString(), StringComparison.CurrentCulture))
            {
                pdl = DriverPDL.PS_H;
                fontNum = this.GetFontValueFromPDL(pdlName, pdl.ToString());
            }
            else if (pdlName.StartsWith(DriverPDL.PS_J.ToString(), StringComparison.CurrentCulture))
            {
                pdl = DriverPDL.PS_J;
                fontNum = this.GetFontValueFromPDL(pdlName, pdl.ToString());
            }
            else
            {
                // Any other name must parse as a DriverPDL member name or numeric value, matched
                // case-sensitively; otherwise Enum.Parse throws.
                pdl = (DriverPDL)Enum.Parse(typeof(DriverPDL), pdlName);
                fontNum = -1;
            }

            return pdl;
        }
    }
}
