/*
 * Builds a printer's display text from three bound values: printer name, module type and
 * connection. Convert checks the bindings, then hands the strings to FormatDisplayPrinterName,
 * which picks a layout by module type and by the culture's flow direction.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Install.Common;

namespace Install.Converters
{
    public class ConnectionStringWithTypeConverter : IMultiValueConverter
    {
        public string FormatDisplayPrinterName(string moduleType, string connection, string printerName)
        {
            // for software, driver name only print
            if (string.Equals(moduleType, "Software", StringComparison.OrdinalIgnoreCase))
            {
                // Software modules show only the name, whatever the connection.
                return printerName;
            }

            if (CultureService.SettingFlowDirection() == FlowDirection.RightToLeft)
            {
                // Right-to-left layouts join with a hyphen instead of parentheses: name P and
                // connection USB give "P-USB" rather than "P (USB)".
                return printerName + "-" + connection;
            }
              
            return printerName + " (" + connection + ")";
        }
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than three values gives empty text rather than indexing past the array.
            if (values == null || values.Length < 3)
            {
                return string.Empty;
            }

            // An unset or null name shows nothing.
            var printerName = values[0] == DependencyProperty.UnsetValue ? string.Empty : System.Convert.ToString(values[0], culture);
            // Any unset or null binding falls back to the bare name.
            if (values[1] == null || values[2] == null || values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue || values[2] == DependencyProperty.UnsetValue)
            {
                return printerName;
            }

            // values[1] is passed as the module type and values[2] as the connection.
            return this.FormatDisplayPrinterName(values[1].ToString(), values[2].ToString(), printerName);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The converter is one-way, so binding back throws.
            throw new NotImplementedException();
        }
    }
}
