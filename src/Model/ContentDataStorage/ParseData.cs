/*
 * Turns content XML into installer configuration: the server interface version, the device model
 * list and the modules to install. Local module lists are read straight from disk. The device path
 * builds a content-server URL, downloads each module's info and its package info to temporary
 * app-data files, then parses and deletes them. When a module's supported OS does not match, its
 * OldModuleInfo is tried instead, recursively. Package details are chosen through
 * PropertyDataFilter by architecture and language. The load methods log failures and return null
 * rather than a partial list.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Install.Common;
using Install.Common.Log;
using Install.Model.ContentDataStorage;
using Install.Model.ContentDataStorage.DataFormat;
using Install.Model.ContentServer.Entities;
using Install.Model.DeviceManager;

namespace Install.Model.ContentDataStorage
{
	public class ParseData
	{
		/// <summary>
		/// The filter has no fields of its own, so this one instance serves every call.
		/// </summary>
		private PropertyDataFilter filter = new PropertyDataFilter();

		public Version CheckServerIF(string xmlPath)
		{
			Logger.WriteDebugging("START");
			Version version = new Version();

			try
			{
				NetInstServerIF netInstServerIF = Utilities.ConvertStringXmlToObject<NetInstServerIF>(xmlPath);
				version.Major = netInstServerIF.Major;
				version.Minor = netInstServerIF.Minor;
				Logger.WriteDebugging("version : {0}.{1}", version.Major, version.Minor);
			}
			catch (Exception ex)
			{
				Logger.WriteError(ex, false);
				// A parse failure returns null, not a zero version, so callers can tell an
				// unreadable file from a real version.
				return null;
			}

			Logger.WriteDebugging("END");
			return version;
		}

		public Collection<DeviceModelConfig> LoadTargetList(string xmlPath)
		{
			Logger.WriteDebugging("START");
			Collection<DeviceModelConfig> devicemodelconfiglist = new Collection<DeviceModelConfig>();

			try
			{
				NetInstTargetList netInstTargetList = Utilities.ConvertStringXmlToObject<NetInstTargetList>(xmlPath);
				
				devicemodelconfiglist = this.GetDeviceModelConfig(netInstTargetList);
			}
			catch (Exception ex)
			{
				Logger.WriteError(ex, false);
				// Null marks failure, while an empty collection means every product was filtered
				// out by OS.
				return null;
			}

			Logger.WriteDebugging("END");
			return devicemodelconfiglist;
		}

		public Collection<ModuleConfig> LoadModuleDataList(string xmlPath)
		{
			Logger.WriteDebugging("START");
			Collection<ModuleConfig> moduleconfigList = new Collection<ModuleConfig>();

			try
			{
				var moduleList = Utilities.ConvertStringXmlToObject<ModuleList>(xmlPath);
					
				foreach (var item in moduleList)
				{
					// SetModuleConfig gives null when no package detail fits, and that null is
					// still added, so this list can hold null items.
					this.AddModuleConfig(moduleconfigList, item);
				}
			}
			catch (Exception ex)
			{
				Logger.WriteError(ex, false);
				return null;
			}

			Logger.WriteDebugging("moduleconfigList : {0}", moduleconfigList.Count);
			Logger.WriteDebugging("END");
			return moduleconfigList;
		}

		public async Task<Collection<ModuleConfig>> LoadModuleDataList(DeviceModelInfo deviceInfo, string xmlPath, CancellationToken cancellationToken)
		{
			Logger.WriteDebugging("START");
			Collection<ModuleConfig> moduleconfigList = new Collection<ModuleConfig>();

			try
			{
				// Base URL of the device's product folder. It ends in a slash, so module file
				// paths append directly. A null device gives an empty base.
				string address = this.GetAddress(deviceInfo);
				ModuleList moduleList= Utilities.ConvertStringXmlToObject<ModuleList>(xmlPath);			

				foreach (var item in moduleList)
				{
                    // Modules run one after another. Each one downloads to the same temporary file
                    // name, so running them at the same time would make them overwrite each other.
                    await this.AddModuleConfigForTaskAsync(deviceInfo, address, moduleconfigList, item, cancellationToken).ConfigureAwait(false);
                }
			}
			catch (Exception ex)
			{
				Logger.WriteError(ex, false);
				return null;
			}

			Logger.WriteDebugging("moduleconfigList : {0}", moduleconfigList.Count);
			Logger.WriteDebugging("START");
			return moduleconfigList;
		}

		public async Task<Collection<ModuleConfig>> GetAllModuleConfig(DeviceModelInfo deviceInfo, ModuleInfo module, string address, bool recommand, CancellationToken cancellationToken)
		{
			var moduleconfigList = new Collection<ModuleConfig>();
			if (module != null)
			{
				// On a supported OS the module's package is looked up for the device. Otherwise
				// the older module definition is tried, which recurses back into this method.
				if (this.filter.OSfilter(module.OSInfo))
				{
                    await this.AddModuleConfigForGetAllAsync(deviceInfo, moduleconfigList, module, recommand, cancellationToken).ConfigureAwait(false);
				}
				else
				{
                    await this.GetModuleConfigOldModule(deviceInfo, moduleconfigList, module, address, recommand, cancellationToken).ConfigureAwait(false);
				}
			}

			return moduleconfigList;
		}

		public ModuleConfig SetModuleConfig(ModuleInfo module, PackageDetail package, bool isRecommanded)
		{
			// Both inputs are required. A missing package gives null rather than a half-filled
			// config.
			if (module == null || package == null)
			{
				return null;
			}

			Logger.WriteDebugging("START");
			Logger.WriteDebugging("END");
			// Display name and description are localized through DescriptionFilter. The install
			// details mix package fields (file, architecture, version, digit, size) with module
			// fields (options, extractor, result type, paths).
			return new ModuleConfig(
				this.filter.DescriptionFilter(module.DisplayNameList),
				module.DriverName,
				isRecommanded,
				this.SetCategory(module.FunctionList),
				this.filter.DescriptionFilter(module.DescriptionList),
				new InstallInfo(
				package.FileName,
				module.ExtractorType,
				package.Architecture,
				module.ResultType,
				package.Version,
				package.ValidDigit,
				module.InstallOption,
				module.UpdateOption,
				module.InstallerPath,
				module.PackageInfoPath,
				package.FileSize)
				{
					CanSpecifyDuplex = module.CanSpecifyDuplex
				},
				module.Type);
		}

		public ModuleCategories SetCategory(System.Collections.Generic.List<string> functionlist)
		{
			Logger.WriteDebugging("START");
			ModuleCategories category = ModuleCategories.None;

			if (functionlist == null)
			{
				return ModuleCategories.None;
			}

			// Flags combine, so [Print, Scan] gives Print | Scan. Other function names are
			// ignored.
			if (functionlist.Contains("Print"))
			{
				category |= ModuleCategories.Print;
			}

			if (functionlist.Contains("Fax"))
			{
				category |= ModuleCategories.Fax;
			}

			if (functionlist.Contains("Scan"))
			{
				category |= ModuleCategories.Scan;
			}

			Logger.WriteDebugging("category : {0}", category);
			Logger.WriteDebugging("END");

			return category;
		}

		private async Task GetModuleConfigOldModule(DeviceModelInfo deviceInfo, Collection<ModuleConfig> moduleConfigList, ModuleInfo module, string url, bool recommand, CancellationToken cancellationToken)
		{
            if (module.OldModuleInfo != null)
			{
                // Recursion stops when a module passes the OS filter or has no OldModuleInfo.
                var moduleconfiglist = await this.GetAllModuleConfig(deviceInfo, module.OldModuleInfo, url, recommand, cancellationToken).ConfigureAwait(false);
				foreach (var moduleconfig in moduleconfiglist)
				{
					if (moduleconfig != null)
					{
						moduleConfigList.Add(moduleconfig);
					}
				}
			}
		}

		private Collection<DeviceModelConfig> GetDeviceModelConfig(NetInstTargetList productlist)
		{
			Collection<DeviceModelConfig> devicemodelconfiglist = new Collection<DeviceModelConfig>();
			
			foreach (Product product in productlist)
			{
				foreach (ModelInfo modelInfo in product.ModelList)
				{
					// Each model in a product gets its own config, sharing the product's
					// destination, module path and functions.
					this.AddDeviceModelConfig(product, modelInfo, devicemodelconfiglist);
				}
			}
				
			return devicemodelconfiglist;
		}

		/// <summary>
		/// The vendor prefix is written back into modelInfo.Model, so calling this twice on the same
		/// ModelInfo adds the prefix twice.
		/// </summary>
		private void AddDeviceModelConfig(Product product, ModelInfo modelInfo, Collection<DeviceModelConfig> devicemodelconfiglist)
		{
			// NB and NBAP take one vendor prefix, OB and OBAP the other. Any other destination
			// keeps the bare model name.
			if (product.Destination == "NB" || product.Destination == "NBAP")
			{
				modelInfo.Model = Properties.Settings.Default.VerndorName_NB + " " + modelInfo.Model;
			}

			if (product.Destination == "OB" || product.Destination == "OBAP")
			{
				modelInfo.Model = Properties.Settings.Default.VerndorName_OB + " " + modelInfo.Model;
			}

			// The prefix is applied before the OS check, so models that are filtered out are still
			// renamed.
			if (this.filter.OSfilter(product.OSInfo))
			{
				// Trim throws on a null field, and LoadTargetList's catch then returns null for
				// the whole list.
				var config = new DeviceModelConfig(
					modelInfo.DeviceId.Trim(),
					modelInfo.SysObjectId.Trim(),
					new DeviceModelInfo(
						modelInfo.Model.Trim(),
						product.Destination.Trim(),
						product.ModuleListPath.Trim(),
						this.SetCategory(product.FunctionList)));

				devicemodelconfiglist.Add(config);
			}
		}

		/// <summary>
		/// Package info is read from the module's own PackageInfoPath; both paths are local files.
		/// </summary>
		private void AddModuleConfig(Collection<ModuleConfig> moduleConfigList, ModuleItem moduleItem)
		{
			var moduleInfo = Utilities.ConvertStringXmlToObject<ModuleInfo>(moduleItem.ModuleFilePath);
			var packageInfo = Utilities.ConvertStringXmlToObject<PackageInfo>(moduleInfo.PackageInfoPath);
			var package = this.filter.PackageInfoFilter(packageInfo);
			moduleConfigList.Add(this.SetModuleConfig(moduleInfo, package, moduleItem.IsRecommanded));
		}

		private async Task AddModuleConfigForTaskAsync(DeviceModelInfo deviceInfo, string url, Collection<ModuleConfig> moduleConfigList, ModuleItem moduleItem, CancellationToken cancellationToken)
		{
            // Backslashes in the stored path become slashes so it can be appended to the URL:
            // Win\Mod.xml becomes Win/Mod.xml.
            var downloadmodulefilepath = url + moduleItem.ModuleFilePath.Replace(@"\", "/");

            string moduleFilePath = Utilities.GetAppDataFolder("ModuleInfo.xml");

            await DownloadHelper.DownLoadFileAsync(downloadmodulefilepath, moduleFilePath, cancellationToken).ConfigureAwait(false);
			var moduleInfo = Utilities.ConvertStringXmlToObject<ModuleInfo>(moduleFilePath);
            // The temporary file is deleted right after parsing, because the next module downloads
            // to the same name.
            Utilities.DeleteFile(moduleFilePath);

            var moduleconfiglist = await this.GetAllModuleConfig(deviceInfo, moduleInfo, url, moduleItem.IsRecommanded, cancellationToken).ConfigureAwait(false);
			foreach (var item in moduleconfiglist)
			{
				// Null configs are skipped on this path, so the device-based list holds no nulls.
				if (item != null)
				{
					moduleConfigList.Add(item);
				}
			}
		}

		private async Task AddModuleConfigForGetAllAsync(DeviceModelInfo deviceInfo, Collection<ModuleConfig> moduleConfigList, ModuleInfo module, bool recommand, CancellationToken cancellationToken)
		{
			// Returns an empty PackageReference when no destination matches; such a module has no
			// package for the device and is left out, the other modules stay.
			var packageReference = this.filter.PackageReferenceFilter(module.PackageReferenceList, deviceInfo);
			var packageInfoPath = packageReference.PackageInfoPath;
			if (packageInfoPath == null)
			{
				return;
			}

			// set PackageInfoPath to module Object
			module.PackageInfoPath = packageInfoPath;

            // Package info comes from the server's package path, not from the product folder used
            // for module files.
            string packageUrl = $"{Properties.Settings.Default.ContentServerURL.Trim()}/package/{packageInfoPath.Replace(@"\", "/")}";

            string packageInfoXmlPath = Utilities.GetAppDataFolder("PackageInfo.xml");

            await DownloadHelper.DownLoadFileAsync(packageUrl, packageInfoXmlPath, cancellationToken).ConfigureAwait(false);
            var packageInfo = Utilities.ConvertStringXmlToObject<PackageInfo>(packageInfoXmlPath);

            Utilities.DeleteFile(packageInfoXmlPath);

            this.AddModuleConfigWhenPackageNotNull(packageInfo, moduleConfigList, module, recommand);
		}

		private string GetAddress(DeviceModelInfo deviceInfo)
		{
			string address = string.Empty;
			if (deviceInfo != null)
			{
				// ModulePath A\B gives the trimmed server URL followed by
				// /easysetup/Products/A/B/.
				address = $"{Properties.Settings.Default.ContentServerURL.Trim()}/easysetup/Products/{deviceInfo.ModulePath.Replace(@"\", "/")}/";
			}

			return address;
		}

		private void AddModuleConfigWhenPackageNotNull(PackageInfo packageInfo, Collection<ModuleConfig> moduleConfigList, ModuleInfo module, bool recommand)
		{
			if (packageInfo != null)
			{
				PackageDetail package = this.filter.PackageInfoFilter(packageInfo);
				if (package != null)
				{
					// Package-level options overwrite the shared module object before
					// SetModuleConfig reads it. InstallerPath comes from the chosen detail, not
					// from the package info.
					module.UpdateOption = packageInfo.UpdateOption;
					module.InstallerPath = package.InstallerPath;
					module.InstallOption = packageInfo.InstallOption;
					module.ExtractorType = packageInfo.ExtractorType;
					module.ResultType = packageInfo.ResultType;
					module.CanSpecifyDuplex = packageInfo.CanSpecifyDuplex;
					moduleConfigList.Add(this.SetModuleConfig(module, package, recommand));
				}
			}
		}
	}
}
