/*
 * Supplies device-model, module, version and package-path data for IContentDataStorage from XML
 * files under ./DummyXMLFiles, parsed by one shared ParseData instance inside thread-pool tasks.
 * Each XML-backed load falls back to lists built in code when the parser returns null: five fixed
 * device models, or a module list whose names carry a culture prefix. Every public async load
 * checks its cancellation token once, before any work, and returns null (an empty string for the
 * package path) if cancellation was already requested. A token cancelled after that check does not
 * stop the load. Module data read from XML is copied once per selected printer, while the built-in
 * module list is returned as built.
 */
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Install.Common;
using Install.Common.Log;
using Install.Model.DeviceManager;

namespace Install.Model.ContentDataStorage
{
    /// <summary>
    /// dummy content data class
    /// </summary>
    public class DummyContentDataStorage : IContentDataStorage
    {
        #region private member

        /// <summary>
        /// parse data instance
        /// </summary>
        private ParseData parseData = new ParseData();
        #endregion

        #region public function

        /// <summary>
        /// get dummy device model config data
        /// </summary>
        /// <returns>DeviceModelConfig colection</returns>
        public Collection<DeviceModelConfig> DummyDeviceModelConfigList()
        {
            // Builds a new collection on every call. GetDeviceModelConfigAsync uses it when the
            // target-list XML gives null, and GetCollectionDevice later keeps only each entry's
            // DeviceModelInfo.
            Logger.WriteDebugging("START");
            var devicemodelconfiglist = new Collection<DeviceModelConfig>();

            // create dummy.
            devicemodelconfiglist.Add(new DeviceModelConfig("dummy1-usbid", "dummy1-sysoid", new DeviceModelInfo("dummy1", Destination.OBAP.ToString(), string.Empty, ModuleCategories.Fax)));
            // Each config pairs a USB id and a sysOID string with a model info whose destination
            // is the enum member's name as text, so Destination.NBAP becomes "NBAP".
            devicemodelconfiglist.Add(new DeviceModelConfig("dummy2-usbid", "dummy2-sysoid", new DeviceModelInfo("dummy2", Destination.NBAP.ToString(), string.Empty, ModuleCategories.Print)));
            devicemodelconfiglist.Add(new DeviceModelConfig("dummy3-usbid", "dummy3-sysoid", new DeviceModelInfo("dummy3", Destination.OB.ToString(), string.Empty, ModuleCategories.Scan)));
            // dummy4 and dummy5 share destination NB and category Print, and differ only in their
            // ids and model names.
            devicemodelconfiglist.Add(new DeviceModelConfig("dummy4-usbid", "dummy4-sysoid", new DeviceModelInfo("dummy4", Destination.NB.ToString(), string.Empty, ModuleCategories.Print)));
            devicemodelconfiglist.Add(new DeviceModelConfig("dummy5-usbid", "dummy5-sysoid", new DeviceModelInfo("dummy5", Destination.NB.ToString(), string.Empty, ModuleCategories.Print)));

            Logger.WriteDebugging("END");
            // return value
            return devicemodelconfiglist;
        }

        /// <summary>
        /// get dummy module data
        /// </summary>
        /// <returns>moduleconfig collection</returns>
        public Collection<ModuleConfig> DummyModuleConfigList()
        {
            // Builds the module list that LoadModuleConfig returns when the module XML gives null.
            // The same two InstallInfo objects are handed to every builder below.
            Logger.WriteDebugging("START");
            var moduleconfiglist = new Collection<ModuleConfig>();

            // create dummy.
            InstallInfo dummyinfo_1 = new InstallInfo(string.Empty, ExtractPattern.exe, OSArchitect.x86, string.Empty, "1.0.0.0", 3, string.Empty, string.Empty, string.Empty, string.Empty, 0.0);
            InstallInfo dummyinfo_2 = new InstallInfo(string.Empty, ExtractPattern.zip, OSArchitect.x86, string.Empty, "2.0.0.0", 3, string.Empty, string.Empty, string.Empty, string.Empty, 0.0);

            // "en-US" in any letter case gives an empty prefix, so names stay plain. Any other
            // culture gives its name plus " - ": for "ja-JP", "Tiff Viewer" becomes "ja-JP - Tiff
            // Viewer". The match uses the current culture's case rules.
            string culturePrefix = CultureService.CurrentCulture.Culture.Equals("en-US", System.StringComparison.CurrentCultureIgnoreCase) ?
                    string.Empty :
                    CultureService.CurrentCulture.Culture + " - ";

            // Logs the computed prefix, which is empty under en-US, rather than the culture name
            // itself.
            Logger.WriteDebugging("CurrentUICulture = {0}", culturePrefix);
            // Fills the list in place with six EN entries, then two USB Printer B entries, then
            // six JP entries: 14 in all.
            DummyModuleConfigListInCulture(moduleconfiglist, dummyinfo_1, dummyinfo_2, culturePrefix);

            Logger.WriteDebugging("END");
            return moduleconfiglist;
        }

        /// <summary>
        /// get server version from the dummy server IF xml
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>version</returns>
        public async Task<Version> LoadContentVersion(CancellationToken cancellationToken)
        {
            Logger.WriteDebugging("START");
            // Stays null when cancellation was requested before the call, and that null is what
            // the caller gets.
            Version version = null;

            // キャンセル要求がなければ続行
            if (!cancellationToken.IsCancellationRequested)
            {
                // Parsing runs on the thread pool. The token is not passed to Task.Run, so a
                // cancellation requested from here on does not stop it. ConfigureAwait(false) lets
                // the rest of the method continue without the caller's context.
                await Task.Run(
                    () =>
                    {
                        // The relative path resolves against the process's current directory, so
                        // the DummyXMLFiles folder must sit under the working directory for this
                        // read to find it. The same holds for the other XML paths here.
                        version = this.parseData.CheckServerIF("./DummyXMLFiles/Install/Products/NetInstServerIF.xml");
                    }).ConfigureAwait(false);
                // A null from CheckServerIF falls back to version 1.0, so on the non-cancelled
                // path this method never returns null.
                if (version == null)
                {
                    version = new Version(1, 0);
                }

                // Only Major and Minor are logged; the fallback logs "version : 1.0".
                Logger.WriteDebugging("version : {0}.{1}", version.Major, version.Minor);
            }

            Logger.WriteDebugging("END");
            return version;
        }

        /// <summary>
        /// get device model info collection
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <param name="isFilter">is filter of modellist by systemoid</param>
        /// <returns>device model info collection</returns>
        public async Task<Collection<DeviceModelInfo>> LoadTargetList(CancellationToken cancellationToken, bool isFilter = true)
        {
            Logger.WriteDebugging("START");
            // The empty collection is only a starting value. GetDeviceModelConfigAsync returns a
            // replacement read from XML or built in code.
            Collection<DeviceModelConfig> devicemodelconfiglist = new Collection<DeviceModelConfig>();
            if (!cancellationToken.IsCancellationRequested)
            {
                devicemodelconfiglist = await this.GetDeviceModelConfigAsync(devicemodelconfiglist).ConfigureAwait(false);
                // GetCollectionDevice gives null for an empty loaded list, so callers must handle
                // null here as well as after cancellation.
                return this.GetCollectionDevice(devicemodelconfiglist);
            }

            Logger.WriteDebugging("END");
            // Reached only when cancellation was requested before loading.
            return null;
        }

        /// <summary>
        /// convert configlist to info list
        /// </summary>
        /// <param name="devicemodelconfiglist">devicemodelconfiglist</param>
        /// <returns>device model info collection</returns>
        public Collection<DeviceModelInfo> GetCollectionDevice(Collection<DeviceModelConfig> devicemodelconfiglist)
        {
            Collection<DeviceModelInfo> infolist = new Collection<DeviceModelInfo>();
            // Null input and empty input both give null, not an empty collection.
            if (devicemodelconfiglist != null && devicemodelconfiglist.Count > 0)
            {
                foreach (DeviceModelConfig config in devicemodelconfiglist)
                {
                    // Keeps only each config's model info, in input order and with duplicates, so
                    // five configs give five infos.
                    infolist.Add(config.Modelinfo);
                }

                Logger.WriteDebugging("infolist : {0}", infolist.Count);
                Logger.WriteDebugging("END");
                return infolist;
            }

            return null;
        }

        /// <summary>
        /// get device model config collection for search filter
        /// </summary>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>device model config collection</returns>
        public async Task<Collection<DeviceModelConfig>> LoadTargetListForSearchFilter(CancellationToken cancellationToken)
        {
            Logger.WriteDebugging("START");

            Collection<DeviceModelConfig> devicemodelconfiglist = new Collection<DeviceModelConfig>();
            if (!cancellationToken.IsCancellationRequested)
            {
                // Same load as LoadTargetList, but the full configs, with their USB ids and
                // sysOIDs, come back instead of only model infos.
                devicemodelconfiglist = await this.GetDeviceModelConfigAsync(devicemodelconfiglist).ConfigureAwait(false);
                // The load never yields null, because a null parse result is replaced by the
                // built-in list, so Count is always available here.
                Logger.WriteDebugging("devicemodelconfiglist : {0}", devicemodelconfiglist.Count);
                Logger.WriteDebugging("END");
                return devicemodelconfiglist;
            }

            Logger.WriteDebugging("END");
            // Reached only when cancellation was requested before loading.
            return null;
        }

        /// <summary>
        /// get module config collection
        /// </summary>
        /// <param name="printerCollection">placeholder of printer</param>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>module config info collection</returns>
        public async Task<Collection<ModuleConfig>> LoadModuleConfig(ObservableCollection<Printer> printerCollection, CancellationToken cancellationToken)
        {
            Logger.WriteDebugging("START");

            // Returned as null when cancellation was requested before the call.
            Collection<ModuleConfig> moduleconfigList = null;

            // キャンセル要求がなければ続行
            if (!cancellationToken.IsCancellationRequested)
            {
                // As in LoadContentVersion, the token is not given to Task.Run, so a later
                // cancellation does not interrupt the parse.
                await Task.Run(
                    () =>
                    {
                        // The file path is fixed; the printer collection plays no part in which
                        // file is read.
                        moduleconfigList = this.parseData.LoadModuleDataList("./DummyXMLFiles/Install/Products/duumy/ModuleList.xml");
                    }).ConfigureAwait(false);
                if (moduleconfigList == null)
                {
                    // When the module XML gives nothing, the culture-prefixed built-in list is
                    // used. The printer collection argument does not affect that list.
                    moduleconfigList = this.DummyModuleConfigList();
                }
                else
                {
                    // The dummy module files name no printer, so each selected printer gets its
                    // own copy of every module, as the server storage tags its modules.
                    moduleconfigList = this.GetModuleConfigForPrinters(moduleconfigList, printerCollection);
                }

                // Both branches produce a non-null collection, so Count is always available here.
                Logger.WriteDebugging("moduleconfigList : {0}", moduleconfigList.Count);
            }

            Logger.WriteDebugging("END");
            return moduleconfigList;
        }

        /// <summary>
        /// get file path in webpackage or localcache.
        /// </summary>
        /// <param name="pkgurl">url in XML</param>
        /// <param name="filename">file name in XML</param>
        /// <param name="cancellationToken">cancellationToken</param>
        /// <returns>file path</returns>
        public async Task<string> LoadPackagePath(string pkgurl, string filename, CancellationToken cancellationToken)
        {
            Logger.WriteDebugging("START");

            // キャンセル要求がなければ続行
            if (!cancellationToken.IsCancellationRequested)
            {
                string filepath = string.Empty;
                // Both pkgurl and filename must be non-null and non-empty to get the fixed path.
                // For example, a set pkgurl with an empty filename returns string.Empty.
                if (!string.IsNullOrEmpty(pkgurl) && !string.IsNullOrEmpty(filename))
                {
                    // The same fixed string is returned for every package; no file or cache is
                    // consulted.
                    filepath = "@dummypath";
                }

                Logger.WriteDebugging("file path : {0}", filepath);
                Logger.WriteDebugging("END");
                return filepath;
            }
            else
            {
                // When cancellation was requested, an empty task is awaited and string.Empty is
                // returned. That is the same value as for missing arguments, so the result alone
                // cannot tell the two cases apart.
                await Task.Run(
                    () =>
                    {
                        return;
                    }).ConfigureAwait(false);
            }

            Logger.WriteDebugging("END");
            return string.Empty;
        }

        #endregion

        #region private

        /// <summary>
        /// Gets the device model configuration asynchronous.
        /// </summary>
        /// <param name="devicemodelconfiglist">The devicemodelconfiglist.</param>
        /// <returns>device model config collection</returns>
        private async Task<Collection<DeviceModelConfig>> GetDeviceModelConfigAsync(Collection<DeviceModelConfig> devicemodelconfiglist)
        {
            // The target-list XML is parsed on the thread pool. The collection passed in is
            // overwritten with the parse result, not filled.
            return await Task.Run(
            () =>
            {
                // デフォルトファイルNetInstTargetList.xmlを読み込む
                devicemodelconfiglist = this.parseData.LoadTargetList("./DummyXMLFiles/Install/Products/NetInstTargetList.xml");

                // A null parse result is replaced by the five built-in configs, so the awaited
                // value is never null.
                if (devicemodelconfiglist == null)
                {
                    devicemodelconfiglist = this.DummyDeviceModelConfigList();
                }

                return devicemodelconfiglist;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Copies each module for each printer, tagged with the printer's name and destination and
        /// checked when recommended.
        /// </summary>
        /// <param name="moduleconfigList">modules read from the dummy XML</param>
        /// <param name="printerCollection">selected printers</param>
        /// <returns>module config collection</returns>
        private Collection<ModuleConfig> GetModuleConfigForPrinters(Collection<ModuleConfig> moduleconfigList, ObservableCollection<Printer> printerCollection)
        {
            // Result size is printers times non-null modules, ordered by printer first. Two
            // printers and three modules give six configs: the three for the first printer, then
            // the three for the second.
            var printerModules = new Collection<ModuleConfig>();
            // printerCollection must not be null, since foreach over null throws
            // NullReferenceException. An empty collection gives an empty result rather than the
            // parsed modules.
            foreach (var printer in printerCollection)
            {
                foreach (var module in moduleconfigList)
                {
                    // Null entries in the parsed list are skipped, so they reduce the result size.
                    if (module != null)
                    {
                        // Tagging is applied to the object returned by Clone, once per printer and
                        // module pair.
                        var config = module.Clone();
                        config.PrinterName = printer.Name;
                        config.Destination = printer.Destination;
                        // The checked state starts from the module's recommended flag, replacing
                        // any IsChecked value the clone carried.
                        config.IsChecked = config.IsRecommanded;
                        // Called for each tagged copy after its printer name and destination have
                        // been set.
                        config.SetTypeDriverNameForModule();
                        printerModules.Add(config);
                    }
                }
            }

            return printerModules;
        }

        /// <summary>
        /// dummy module config list
        /// </summary>
        /// <param name="moduleconfiglist">module config collection</param>
        /// <param name="dummyinfo_1">dummyinfo1</param>
        /// <param name="dummyinfo_2">dummyinfo2</param>
        /// <param name="strCulture">Culture</param>
        private void DummyModuleConfigListInCulture(Collection<ModuleConfig> moduleconfiglist, InstallInfo dummyinfo_1, InstallInfo dummyinfo_2, string strCulture)
        {
            // Appends in a fixed order that callers see as list order: EN entries, two USB Printer
            // B entries, then JP entries.
            Logger.WriteDebugging("START");

            // 英語
            this.DummyModuleConfigListInCultureEN(moduleconfiglist, dummyinfo_1, dummyinfo_2, strCulture);
            // builder1 and builder2 share name, description, printer and install info, and differ
            // only in IsChecked. The list therefore holds two like-named entries, one checked and
            // one not.
            ModuleConfigBuilder builder1 = new ModuleConfigBuilder()
                                           {
                                               StrModuleName = strCulture + "USB Printer B PCL Driver",
                                               StrDriverName = string.Empty,
                                               IsRem = true,
                                               Category = ModuleCategories.Print,
                                               StrDes = strCulture + "PCL Driver",
                                               Info = dummyinfo_1,
                                               Status = InstallStatus.Unknown,
                                               StrPrinterName = "USB Printer B",
                                               IsChecked = true
                                           };

            ModuleConfigBuilder builder2 = new ModuleConfigBuilder()
                                           {
                                               StrModuleName = strCulture + "USB Printer B PCL Driver",
                                               StrDriverName = string.Empty,
                                               IsRem = true,
                                               Category = ModuleCategories.Print,
                                               StrDes = strCulture + "PCL Driver",
                                               Info = dummyinfo_1,
                                               Status = InstallStatus.Unknown,
                                               StrPrinterName = "USB Printer B",
                                               IsChecked = false
                                           };
            moduleconfiglist.Add(new ModuleConfig(builder1));
            moduleconfiglist.Add(new ModuleConfig(builder2));
            this.DummyModuleConfigListInCultureJP(moduleconfiglist, dummyinfo_1, dummyinfo_2, strCulture);

            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// Dummies the module configuration list in culture en.
        /// </summary>
        /// <param name="moduleconfiglist">The moduleconfiglist.</param>
        /// <param name="dummyinfo_1">The dummyinfo_1.</param>
        /// <param name="dummyinfo_2">The dummyinfo_2.</param>
        /// <param name="strCulture">The string culture.</param>
        private void DummyModuleConfigListInCultureEN(Collection<ModuleConfig> moduleconfiglist, InstallInfo dummyinfo_1, InstallInfo dummyinfo_2, string strCulture)
        {
            // Each builder yields its own ModuleConfig. Indexes 0 to 5 match the six builders that
            // GetModuleConfigBuildersEN returns.
            var list = this.GetModuleConfigBuildersEN(dummyinfo_1, dummyinfo_2, strCulture);
            moduleconfiglist.Add(new ModuleConfig(list[0]));
            moduleconfiglist.Add(new ModuleConfig(list[1]));
            moduleconfiglist.Add(new ModuleConfig(list[2]));
            moduleconfiglist.Add(new ModuleConfig(list[3]));
            moduleconfiglist.Add(new ModuleConfig(list[4]));
            moduleconfiglist.Add(new ModuleConfig(list[5]));
        }

        /// <summary>
        /// Gets the module config builders en.
        /// </summary>
        /// <param name="dummyinfo_1">The dummyinfo_1.</param>
        /// <param name="dummyinfo_2">The dummyinfo_2.</param>
        /// <param name="strCulture">The string culture.</param>
        /// <returns>module config builder list</returns>
        private System.Collections.Generic.List<ModuleConfigBuilder> GetModuleConfigBuildersEN(InstallInfo dummyinfo_1, InstallInfo dummyinfo_2, string strCulture)
        {
            // Every EN entry is recommended (IsRem true), has Unknown status and an empty driver
            // name, and is tied to Network Printer A. The prefix goes on both name and
            // description. Some categories combine flags with |, such as Print | Scan for the hub
            // entry.
            return new System.Collections.Generic.List<ModuleConfigBuilder>()
            {
                new ModuleConfigBuilder()
                {
                    StrModuleName = strCulture + "Network Printer A PS Driver",
                    StrDriverName = string.Empty,
                    IsRem = true,
                    Category = ModuleCategories.Print,
                    StrDes = strCulture + "PS Driver",
                    Info = dummyinfo_1,
                    Status = InstallStatus.Unknown,
                    StrPrinterName = "Network Printer A",
                    IsChecked = false
                },
                new ModuleConfigBuilder()
                {
                    StrModuleName = strCulture + "Network Scanner Utility",
                    StrDriverName = string.Empty,
                    IsRem = true,
                    Category = ModuleCategories.Print,
                    StrDes = strCulture + "Network Scanner Utility",
                    Info = dummyinfo_2,
                    Status = InstallStatus.Unknown,
                    StrPrinterName = "Network Printer A",
                    IsChecked = true
                },
                new ModuleConfigBuilder()
                {
                    StrModuleName = strCulture + "Fax PhoneBook",
                    StrDriverName = string.Empty,
                    IsRem = true,
                    Category = ModuleCategories.Fax,
                    StrDes = strCulture + "Fax PhoneBook",
                    Info = dummyinfo_2,
                    Status = InstallStatus.Unknown,
                    StrPrinterName = "Network Printer A",
                    IsChecked = true
                },
                new ModuleConfigBuilder()
                {
                    StrModuleName = strCulture + "Tiff Viewer",
                    StrDriverName = string.Empty,
                    IsRem = true,
                    Category = ModuleCategories.Fax,
                    StrDes = strCulture + "Tiff Viewer",
                    Info = dummyinfo_2,
                    Status = InstallStatus.Unknown,
                    StrPrinterName = "Network Printer A",
                    IsChecked = true
                },
                new ModuleConfigBuilder()
                {
                    StrModuleName = strCulture + "Document Monitor",
                    StrDriverName = string.Empty,
                    IsRem = true,
                    Category = ModuleCategories.Print | ModuleCategories.Fax,
                    StrDes = strCulture + "Document Monitor",
                    Info = dummyinfo_2,
                    Status = InstallStatus.Unknown,
                    StrPrinterName = "Network Printer A",
                    IsChecked = false
                },
                new ModuleConfigBuilder()
                {
                    StrModuleName = strCulture + "Print & Scan Hub",
                    StrDriverName = string.Empty,
                    IsRem = true,
                    Category = ModuleCategories.Print | ModuleCategories.Scan,
                    StrDes = strCulture + "Print & Scan Hub",
                    Info = dummyinfo_2,
                    Status = InstallStatus.Unknown,
                    StrPrinterName = "Network Printer A",
                    IsChecked = true
                }
            };
        }

        /// <summary>
        /// Dummies the module configuration list in culture jp.
        /// </summary>
        /// <param name="moduleconfiglist">The moduleconfiglist.</param>
        /// <param name="dummyinfo_1">The dummyinfo_1.</param>
        /// <param name="dummyinfo_2">The dummyinfo_2.</param>
        /// <param name="strCulture">The string culture.</param>
        private void DummyModuleConfigListInCultureJP(Collection<ModuleConfig> moduleconfiglist, InstallInfo dummyinfo_1, InstallInfo dummyinfo_2, string strCulture)
        {
            // Appends the builders at indexes 0 through 5 from GetModuleConfigBuildersJP, in
            // order, each as its own ModuleConfig.
            var list = this.GetModuleConfigBuildersJP(dummyinfo_1, dummyinfo_2, strCulture);
            moduleconfiglist.Add(new ModuleConfig(list[0]));
            moduleconfiglist.Add(new ModuleConfig(list[1]));
            moduleconfiglist.Add(new ModuleConfig(list[2]));
            moduleconfiglist.Add(new ModuleConfig(list[3]));
            moduleconfiglist.Add(new ModuleConfig(list[4]));
            moduleconfiglist.Add(new ModuleConfig(list[5]));
        }

        /// <summary>
        /// Gets the module config builders jp.
        /// </summary>
        /// <param name="dummyinfo_1">The dummyinfo_1.</param>
        /// <param name="dummyinfo_2">The dummyinfo_2.</param>
        /// <param name="strCulture">The string culture.</param>
        /// <returns>module config builder list</returns>
        private System.Collections.Generic.List<ModuleConfigBuilder> GetModuleConfigBuildersJP(InstallInfo dummyinfo_1, InstallInfo dummyinfo_2, string strCulture)
        {
            // Every JP builder has category Print and a printer name in Japanese script, while
            // module names and descriptions stay in English with the culture prefix. Indexes 0 to
            // 3 use dummyinfo_1 and the rest use dummyinfo_2.
            return new System.Collections.Generic.List<ModuleConfigBuilder>()
            {
                new ModuleConfigBuilder()
                {
                    // Several names repeat across the EN and JP groups with different printer
                    // names, such as Network Scanner Utility, Fax PhoneBook and Tiff Viewer, so a
                    // module name alone does not identify an entry in the combined list.
                    StrModuleName = strCulture + "Network Printer C ART EX Driver",
                    StrDriverName = string.Empty,
                    IsRem = true,
                    Category = ModuleCategories.Print,
                    StrDes = strCulture + "ART EX Driver",
                    Info = dummyinfo_1,
                    Status = InstallStatus.Unknown,
                    StrPrinterName = "ネットワークプリンタC",
                    IsChecked = true
                },
                new ModuleConfigBuilder()
                {
                    StrModuleName = strCulture + "Network Printer C PS Driver",
                    StrDriverName = string.Empty,
                    IsRem = true,
                    Category = ModuleCategories.Print,
                    StrDes = strCulture + "PS Driver",
                    Info = dummyinfo_1,
                    Status = InstallStatus.Unknown,
                    StrPrinterName = "ネットワークプリンタC",
                    IsChecked = false
                },
                new ModuleConfigBuilder()
                {
                    StrModuleName = strCulture + "Network Scanner Utility",
                    StrDriverName = string.Empty,
                    IsRem = true,
                    Category = ModuleCategories.Print,
                    StrDes = strCulture + "Network Scanner Utility",
                    Info = dummyinfo_1,
                    Status = InstallStatus.Unknown,
                    StrPrinterName = "ネットワークプリンタC",
                    IsChecked = true
                },
                new ModuleConfigBuilder()
                {
                    StrModuleName = strCulture + "Fax PhoneBook",
                    StrDriverName = string.Empty,
                    IsRem = true,
                    Category = ModuleCategories.Print,
                    StrDes = strCulture + "Fax PhoneBook",
                    Info = dummyinfo_1,
                    Status = InstallStatus.Unknown,
                    StrPrinterName = "ネットワークプリンタC",
                    IsChecked = true
                },
                new ModuleConfigBuilder()
                {
                    StrModuleName = strCulture + "Tiff Viewer",
                    StrDriverName = string.Empty,
                    IsRem = true,
                    Category = ModuleCategories.Print,
                    StrDes = strCulture + "Tiff Viewer",
                    Info = dummyinfo_2,
                    Status = InstallStatus.Unknown,
                    StrPrinterName = "ネットワークプリンタC",
                    IsChecked = true
                },
                new ModuleConfigBuilder()
                {
                    StrModuleName = strCulture + "Network Printer D PCL Driver",
                    StrDriverName = string.Empty,
                    IsRem = true,
                    Category = ModuleCategories.Print,
                    StrDes = strCulture + "Network Printer D PCL Driver",
                    Info = dummyinfo_2,
                    Status = InstallStatus.Unknown,
                    StrPrinterName = "ネットワークプリンタC",
                    IsChecked = true
                },
                new ModuleConfigBuilder()
                {
                    StrModuleName = strCulture + "Network Printer D PS Driver",
                    StrDriverName = string.Empty,
                    IsRem = true,
                    Category = ModuleCategories.Print,
                    StrDes = strCulture + "PS Driver",
                    Info = dummyinfo_2,
                    Status = InstallStatus.Unknown,
                    StrPrinterName = "ネットワークプリンタC",
                    IsChecked = false
                },
            };
        }
        #endregion
    }
}
