/*
 * Implements IPrinterGenerator over ServerContentDataStorage: it loads the model lists, checks
 * IPv4 address strings, filters models by name and builds Printer objects. FilterModelListAsync
 * reads the ModelList that GetModelListAsync fills and returns an empty result until then.
 * HasValidAddress leaves its parsed address in the field exposed by IpAddress.
 */
namespace Install.Model.DeviceManager
{
    using Common.Log;
    using ContentDataStorage;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;

    public class PrinterGenerator : IPrinterGenerator
    {
        /// <summary>
        /// Written by HasValidAddress through the out parameter of TryParse, so IpAddress reports
        /// the most recent parse and is null after a failed one.
        /// </summary>
        private IPAddress ipAddress;

        #region IPrinterGenerator

        public Collection<DeviceModelInfo> ModelList { get; set; }

        public Collection<DeviceModelInfo> ModelListNotFilter { get; set; }

        public IPAddress IpAddress
        {
            get
            {
                return this.ipAddress;
            }

            set
            {
                this.ipAddress = value;
            }
        }

        public async Task GetModelListAsync(CancellationToken cancellationtoken)
        {
            Logger.WriteDebugging("START");
            IContentDataStorage datastorage = new ServerContentDataStorage();
            // Awaited in sequence with ConfigureAwait(false), so the properties may be assigned on
            // a thread-pool thread; if the first load throws, ModelList keeps its previous value.
            this.ModelListNotFilter = await datastorage.LoadTargetList(cancellationtoken, false).ConfigureAwait(false);
            this.ModelList = await datastorage.LoadTargetList(cancellationtoken, true).ConfigureAwait(false);
            Logger.WriteDebugging("END");
        }

        public bool HasValidAddress(string strIpAddress)
        {
            Logger.WriteDebugging("String IpAddress input : {0}", strIpAddress);
            // A parsed IPv4 address must also pass IsValidateIP, because TryParse accepts short
            // forms; for example "10.1" parses, fails the regex and returns false. IPv6 results
            // skip that check.
            bool result = IPAddress.TryParse(strIpAddress, out this.ipAddress);

            if (result && this.ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
            {
                result = this.IsValidateIP(strIpAddress);
            }

            Logger.WriteDebugging("Result : {0}", result);
            return result;
        }

        public bool IsValidateIP(string address)
        {
            Regex ipv4Pattern = new Regex(@"^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$");

            if (string.IsNullOrEmpty(address))
            {
                return false;
            }

            return ipv4Pattern.IsMatch(address);
        }

        public Printer Generate(string model, string strIpAddress)
        {
            Logger.WriteDebugging("START");
            Printer printer = new Printer();
            printer.Name = model;
            // The same string goes into both IPAddress and ConnectionTypeStr without being checked
            // here.
            printer.IPAddress = printer.ConnectionTypeStr = strIpAddress;          
            printer.IsSelected = true;            
            Logger.WriteDebugging("Print : {0},{1},{2}", printer.Name, printer.IPAddress, printer.IsSelected);
            Logger.WriteDebugging("END");
            return printer;
        }

        public async Task<ObservableCollection<DeviceModelInfo>> FilterModelListAsync(string searchString)
        {
            Logger.WriteDebugging("START");
            return await Task.Run(() =>
            {
                ObservableCollection<DeviceModelInfo> printerFilterList = new ObservableCollection<DeviceModelInfo>();
                // Without this guard the Where call would throw when the list has not been loaded
                // yet.
                if (this.ModelList == null)
                {
                    return printerFilterList;
                }

                foreach (var printer in this.ModelList.Where(r => r.Model.IndexOf(searchString, StringComparison.CurrentCultureIgnoreCase) >= 0))
                {
                    printerFilterList.Add(printer);
                }

                Logger.WriteDebugging("lstPrinter : {0}", printerFilterList.Count);
                Logger.WriteDebugging("END");
                return printerFilterList;
            }).ConfigureAwait(false);
        }

        #endregion
    }
}
