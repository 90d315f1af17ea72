/*
 * Supplies model lists, IPv4 address checks and Printer objects through IPrinterGenerator, loading
 * its models from DummyContentDataStorage. GetModelListAsync must run first, because
 * FilterModelListAsync searches the ModelList it fills. HasValidAddress stores the parsed address
 * in the field that IpAddress reads, and Generate builds a Printer from a model name and an
 * address string.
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

    public class DummyPrinterGenerator : IPrinterGenerator
    {
        /// <summary>
        /// Shared by IpAddress and HasValidAddress, which overwrites it on every call; after a
        /// failed parse it holds null.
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

            IContentDataStorage datastorage = new DummyContentDataStorage();
            // The two loads run one after the other against the same storage object, passing false
            // for the unfiltered list and true for ModelList.
            this.ModelListNotFilter = await datastorage.LoadTargetList(cancellationtoken, false).ConfigureAwait(false);
            this.ModelList = await datastorage.LoadTargetList(cancellationtoken, true).ConfigureAwait(false);
            Logger.WriteDebugging("END");
        }

        public bool HasValidAddress(string strIpAddress)
        {
            Logger.WriteDebugging("String IpAddress input : {0}", strIpAddress);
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
                // Matches anywhere in the model name, ignoring case under the current culture; an
                // empty search string matches every entry, and the result holds the same
                // DeviceModelInfo instances as ModelList.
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
