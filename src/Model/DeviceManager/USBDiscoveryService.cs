namespace Install.Model.DeviceManager
{
    using Common;
    using Common.Log;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// USB Discovery Service
    /// </summary>
    public static class USBDiscoveryService
    {
        /// <summary>
        /// Windows lists the USB printers it has installed here: one key per hardware ID (made
        /// from the printer's device ID), one subkey per device, whose name ends with its port
        /// (e.g. "7&amp;2B3C4D5E&amp;0&amp;USB001").
        /// </summary>
        private const string UsbPrintKey = @"SYSTEM\CurrentControlSet\Enum\USBPRINT";

        /// <summary>
        /// Get the USB printers of this PC whose device ID is in the model list
        /// </summary>
        /// <param name="searchInfos">list printer device ID, model</param>
        /// <returns>List printer</returns>
        public static async Task<List<Printer>> USBDiscoveryAsync(Collection<DeviceModelConfig> searchInfos)
        {
            Logger.WriteDebugging("START");
            List<Printer> lstPrinter = new List<Printer>();
            if (!OperatingSystem.IsWindows())
            {
                return lstPrinter;
            }

            await Task.Run(() =>
            {
                using (RegistryKey usbPrint = Registry.LocalMachine.OpenSubKey(UsbPrintKey))
                {
                    if (usbPrint == null)
                    {
                        return;
                    }

                    foreach (string hardwareId in usbPrint.GetSubKeyNames())
                    {
                        // The hardware ID is the device ID with a checksum after it.
                        var info = searchInfos.FirstOrDefault(x => !string.IsNullOrEmpty(x.DeviceID) && hardwareId.StartsWith(x.DeviceID, StringComparison.OrdinalIgnoreCase));
                        if (info == null)
                        {
                            continue;
                        }

                        using (RegistryKey device = usbPrint.OpenSubKey(hardwareId))
                        {
                            foreach (string instance in device.GetSubKeyNames())
                            {
                                lstPrinter.Add(new Printer()
                                {
                                    Name = info.Modelinfo.Model,
                                    ConnectionType = ConnectionType.USB,
                                    Description = string.Empty,
                                    ConnectionTypeStr = instance.Substring(instance.LastIndexOf('&') + 1),
                                    IsSelected = true,
                                    Destination = info.Modelinfo.Destination
                                });
                            }
                        }
                    }
                }
            }).ConfigureAwait(false);

            Logger.WriteDebugging("lstPrinter : {0}", lstPrinter.Count);
            Logger.WriteDebugging("END");
            return lstPrinter;
        }
    }
}
