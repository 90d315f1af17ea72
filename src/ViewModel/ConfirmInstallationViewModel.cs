/*
 * Builds the final list of modules to install from several per-printer listeners and sends an
 * analytics event for each checked module. The constructor runs two passes over the same
 * ModuleConfig objects. The first sends the events, strips the recommended suffix from names and
 * trims versions. The second rebuilds ListModuleConfig from scratch with checked drivers first,
 * deduplicated by name and connection, then checked non-driver modules, one per name and sorted by
 * name. The configs are edited in place, so the listeners see the changed names and versions.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using Install.Common;
using Install.Common.GA;
using Install.Common.Log;
using Install.Model;
using Install.Properties;

namespace Install.ViewModel
{
    /// <summary>
    /// Defines the <see cref="ConfirmInstallationViewModel" />.
    /// </summary>
    public class ConfirmInstallationViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Defines the listModuleConfig.
        /// </summary>
        private Collection<ModuleConfig> listModuleConfig;

        /// <summary>
        /// Gets or sets the ListModuleConfig.
        /// </summary>
        public Collection<ModuleConfig> ListModuleConfig
        {
            get
            {
                return this.listModuleConfig;
            }

            set
            {
                this.listModuleConfig = value;
                this.OnPropertyChanged("ListModuleConfig");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmInstallationViewModel" /> class.
        /// </summary>
        /// <param name="listModuleDriverSWListener">The listModuleDriverSWListener<see cref="Collection{ModuleDriverSWListener}"/>.</param>
        public ConfirmInstallationViewModel(Collection<ModuleDriverSWListener> listModuleDriverSWListener)
        {
            Logger.WriteDebugging("START");
            // With a null input ListModuleConfig is left null.
            if (listModuleDriverSWListener == null)
            {
                Logger.WriteDebugging("Check value null");
                Logger.WriteDebugging("END");
                return;
            }

            this.ListModuleConfig = new Collection<ModuleConfig>();
            Logger.WriteDebugging("ListModuleDriverSWListener : {0}", listModuleDriverSWListener.Count);
            this.DefineListModuleConfig(listModuleDriverSWListener);
            // SortModuleConfig resets ListModuleConfig to a new collection before filling it, so
            // only the second pass's list survives; the first pass still leaves its events and
            // in-place name and version edits.
            this.ListModuleConfig = this.SortModuleConfig(listModuleDriverSWListener);
            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// Define method set GA.
        /// </summary>
        /// <param name="config">The config<see cref="ModuleConfig"/>.</param>
        private void SetGA(ModuleConfig config)
        {
            // Unchecked configs send no event and keep their suffix here; GetListModuleConfig
            // strips it later.
            if (config.IsChecked)
            {
                var packageName = config.Installinfo.PackageName + "/" + config.Installinfo.Version;
                // Example: a module of type "Software" named "Tool" gets the label "Tool/Common";
                // any other type uses the name of its ConnectType value instead.
                var connection = string.Equals(config.Type, "Software", StringComparison.OrdinalIgnoreCase) ? "Common" : config.ConnectType.ToString();
                if (config.ModuleName.Contains(Resources.POPUP_ADD_SWLIST_RECOMMANDED))
                {
                    config.ModuleName = config.ModuleName.Replace(Resources.POPUP_ADD_SWLIST_RECOMMANDED, string.Empty);
                    config.ModuleName = config.ModuleName.TrimEnd();
                }

                var label = config.ModuleName + "/" + connection;
                // The decision comes from IsRecommanded alone, not from whether the suffix was
                // present in the name.
                var decision = config.IsRecommanded ? "Recomanded" : "Deprecation";
                Logger.WriteGASendEvent(packageName, decision, label, GAConstants.GANUMBER);
            }
        }

        /// <summary>
        /// DefineListModuleConfig.
        /// </summary>
        /// <param name="listModuleDriverSWListener">The listModuleDriverSWListener<see cref="Collection{ModuleDriverSWListener}"/>.</param>
        private void DefineListModuleConfig(Collection<ModuleDriverSWListener> listModuleDriverSWListener)
        {
            try
            {
                foreach (var driverSW in listModuleDriverSWListener)
                {
                    // A listener with no module list is skipped. An argument exception from any
                    // module is logged and ends the whole walk, leaving later modules unprocessed,
                    // while other exception types reach the constructor's caller.
                    if (driverSW.ModuleConfigList == null)
                    {
                        Logger.WriteDebugging("Check value null");
                        continue;
                    }

                    Logger.WriteDebugging("moduleconfigList : {0}", driverSW.ModuleConfigList.Count);
                    foreach (var config in driverSW.ModuleConfigList)
                    {
                        this.SetGA(config);
                        this.GetListModuleConfig(config);
                    }
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is ArgumentNullException)
            {
                Logger.WriteError(ex, false);
            }
        }

        /// <summary>
        /// GetListModuleConfig.
        /// </summary>
        /// <param name="config">The config<see cref="ModuleConfig"/>.</param>
        private void GetListModuleConfig(ModuleConfig config)
        {
            if (config.ModuleName.Contains(Resources.POPUP_ADD_SWLIST_RECOMMANDED))
            {
                config.ModuleName = config.ModuleName.Replace(Resources.POPUP_ADD_SWLIST_RECOMMANDED, string.Empty);
                config.ModuleName = config.ModuleName.TrimEnd();
            }

            // Duplicates are checked only against entries already listed whose Type is "Software",
            // matching names case-insensitively. So a checked config of any type is skipped after
            // a same-named software entry, while repeated entries of other types are all added.
            var listModule = ListModuleConfig.Where(a => string.Equals(a.ModuleName, config.ModuleName, StringComparison.OrdinalIgnoreCase) && string.Equals(a.Type, "Software", StringComparison.OrdinalIgnoreCase));
            var isCheckedAndNotListed = (config.IsChecked && (listModule == null || listModule.Count() <= 0));
            if (isCheckedAndNotListed)
            {
                // The trimmed version is written back to the shared config before it is added.
                config.Installinfo.Version = config.Installinfo.Version.Trim();
                ListModuleConfig.Add(config);
            }
        }

        /// <summary>
        /// SortModuleConfig.
        /// </summary>
        /// <param name="listModuleDriverSWListener">The listModuleDriverSWListener<see cref="Collection{ModuleDriverSWListener}"/>.</param>
        /// <returns>The <see cref="Collection{ModuleConfig}"/>.</returns>
        private Collection<ModuleConfig> SortModuleConfig(Collection<ModuleDriverSWListener> listModuleDriverSWListener)
        {
            Collection<ModuleConfig> modules = new Collection<ModuleConfig>();
            // Clearing the list here discards what DefineListModuleConfig built.
            this.ListModuleConfig = new Collection<ModuleConfig>();
            Collection<ModuleConfig> listSoftwareConfig = new Collection<ModuleConfig>();

            // modules only holds each listener's sorted list in turn; the caller's copy is not
            // read afterwards.
            this.DistributeToListModules(listModuleDriverSWListener, ref modules, ref listSoftwareConfig);
            this.GroupSortByModuleName(ref listSoftwareConfig);

            return this.ListModuleConfig;
        }

        /// <summary>
        /// DistributeToListModules.
        /// </summary>
        /// <param name="listModuleDriverSWListener">The listModuleDriverSWListener<see cref="Collection{ModuleDriverSWListener}"/>.</param>
        /// <param name="modules">The modules<see cref="Collection{ModuleConfig}"/>.</param>
        /// <param name="listSoftwareConfig">The listSoftwareConfig<see cref="Collection{ModuleConfig}"/>.</param>
        private void DistributeToListModules(Collection<ModuleDriverSWListener> listModuleDriverSWListener, ref Collection<ModuleConfig> modules, ref Collection<ModuleConfig> listSoftwareConfig)
        {
            foreach (var driverSW in listModuleDriverSWListener)
            {
                // Sorting happens per listener, so drivers end up ordered by listener first and by
                // the sort within each listener.
                modules = Sort.SortModuleConfig(driverSW.ModuleConfigList);
                foreach (var module in modules)
                {
                    this.AddModuleConfigToCollection(module, ref listSoftwareConfig);
                }
            }
        }

        /// <summary>
        /// GroupSortByModuleName.
        /// </summary>
        /// <param name="listSoftwareConfig">The listSoftwareConfig<see cref="Collection{ModuleConfig}"/>.</param>
        private void GroupSortByModuleName(ref Collection<ModuleConfig> listSoftwareConfig)
        {
            // Only non-driver modules reach this list, so the key's flag is always true and
            // grouping is by ModuleName alone, case-sensitively. Last keeps the latest listener's
            // copy: "Tool" v1 from the first listener and "Tool" v2 from the second leave only v2.
            // The survivors are sorted by name and appended after the drivers.
            foreach (var item in listSoftwareConfig
            .GroupBy(x => new System.Tuple<bool, string>(!x.Type.Equals(Constants.ModuleConfigDriver, StringComparison.OrdinalIgnoreCase), x.ModuleName))
            .Select(y => y.Last())
            .OrderBy(x => x.ModuleName)
            .ToList())
            {
                ListModuleConfig.Add(item);
            }
        }

        /// <summary>
        /// AddModuleConfigToCollection.
        /// </summary>
        /// <param name="module">The module<see cref="ModuleConfig"/>.</param>
        /// <param name="listSoftwareConfig">The listSoftwareConfig<see cref="Collection{ModuleConfig}"/>.</param>
        private void AddModuleConfigToCollection(ModuleConfig module, ref Collection<ModuleConfig> listSoftwareConfig)
        {
            // Unchecked modules are dropped from both the driver part and the software part.
            if (module.IsChecked)
            {
                if (module.Type.Equals(Constants.ModuleConfigDriver, StringComparison.OrdinalIgnoreCase))
                {
                    // Drivers go straight into the final list in arrival order, skipping any with
                    // a name and connection already there.
                    if (!this.CheckModuleConfigExist(this.ListModuleConfig, module))
                    {
                        this.ListModuleConfig.Add(module);
                    }
                }
                else
                {
                    listSoftwareConfig.Add(module);
                }
            }
        }

        /// <summary>
        /// The CheckModuleConfigExist.
        /// </summary>
        /// <param name="listModuleConfig">The listModuleConfig<see cref="Collection{ModuleConfig}"/>.</param>
        /// <param name="module">The module<see cref="ModuleConfig"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        private bool CheckModuleConfigExist(Collection<ModuleConfig> listModuleConfig, ModuleConfig module)
        {
            foreach (var item in listModuleConfig)
            {
                // Both fields are compared with case-sensitive ordinal equality, so "Driver A" and
                // "driver a" on the same connection count as different modules.
                if (item.ModuleName == module.ModuleName && item.ConnectionStr == module.ConnectionStr)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
