namespace Install.Model.DeviceManager
{
    using Common;
    using Common.Log;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    /// <summary>
    /// USB Discovery Service
    /// </summary>
    public static class USBDiscoveryService
    {
        /// <summary>
        /// Windows lists the USB printers it has installed here: one key per hardware ID (the
        /// maker and model of the printer's device ID and a checksum), one subkey per device,
        /// whose name ends with its port (e.g. "7&amp;2B3C4D5E&amp;0&amp;USB001").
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
                        var info = searchInfos.FirstOrDefault(x => !string.IsNullOrEmpty(x.DeviceID) && hardwareId.StartsWith(GetHardwareId(x.DeviceID), StringComparison.OrdinalIgnoreCase));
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

        /// <summary>
        /// Hardware ID without its checksum for an IEEE 1284 device ID: "MFG:Maker;MDL:Model X;"
        /// gives "MakerModel_X". A device ID of another form is taken as it is.
        /// </summary>
        /// <param name="deviceId">device ID of the model list</param>
        /// <returns>hardware ID prefix</returns>
        private static string GetHardwareId(string deviceId)
        {
            Match mfg = Regex.Match(deviceId, "MFG:([^;]*)");
            Match mdl = Regex.Match(deviceId, "MDL:([^;]*)");
            if (!mfg.Success || !mdl.Success)
            {
                return deviceId;
            }

            return (mfg.Groups[1].Value.Trim() + mdl.Groups[1].Value.Trim()).Replace(' ', '_');
        }
    }
}
