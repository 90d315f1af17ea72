using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Install.Common;
using Install.Common.Log;
using Install.Model.ContentServer.Entities;
using Install.Model.DeviceManager;

namespace Install.Model.ContentDataStorage.DataFormat
{
	/// <summary>
	/// Matches server entries against the running OS, architecture and UI culture.
	/// </summary>
	public class PropertyDataFilter
	{
		/// <summary>
		/// False when the OS cannot be detected or no support info is given, so unknown means
		/// unsupported.
		/// </summary>
		public bool OSfilter(SupportedOSInfo supportedOS)
		{
			Logger.WriteDebugging("START");
			OSVersion? os = OSPlatForm.GetOS();
			bool result = false;

			if (os != null && supportedOS != null)
			{
				result = CheckServerSupport(supportedOS, os);
			}

			Logger.WriteDebugging("Check value : {0}", result);
			Logger.WriteDebugging("END");

			return result;
		}

		public PackageDetail PackageInfoFilter(PackageInfo pkglist)
		{
			Logger.WriteDebugging("START");
			var arch = OSPlatForm.GetArchitect();
			string lang = CultureService.CurrentCulture.Culture;
			string language;
			// Chinese cultures are folded to zh-Hans or zh-Hant first, so package language
			// patterns need only match those two names.
			language = this.ConvertToCultureInfo(new CultureInfo(lang)).ToString();

			try
			{
				if (pkglist != null)
				{
					return this.CheckPackageList(pkglist, arch, language);
				}
			}
			catch (Exception ex)
			{
				Logger.WriteError(ex, false);
				return null;
			}

			return null;
		}

		/// <summary>
		/// First reference whose destinations include the device's destination wins; order in the
		/// list decides ties.
		/// </summary>
		public PackageReference PackageReferenceFilter(List<PackageReference> packageList, DeviceModelInfo deviceInfo)
		{
			Logger.WriteDebugging("START");
			PackageReference packageReference = new PackageReference();

			if (packageList != null && deviceInfo != null)
			{
				foreach (PackageReference reference in packageList)
				{
					if (reference.DestinationList != null && reference.DestinationList.Count != 0 && reference.DestinationList.Contains(deviceInfo.Destination))
					{
						return reference;
					}
				}
			}

			Logger.WriteDebugging("END");
			return packageReference;
		}

		public string DescriptionFilter(List<LocalizedValue> localizedvaluelist)
		{
			Logger.WriteDebugging("START");
			try
			{
				var localeization = this.GetCurrentLocalValue(localizedvaluelist, this.ConvertToCultureInfo(CultureService.CurrentCulture.CultureInfo));
				if (localeization != null)
				{
					Logger.WriteDebugging("END");
					return localeization.Value;
				}

				Logger.WriteDebugging("String empty");
				return string.Empty;
			}
			catch (Exception ex)
			{
				Logger.WriteError(ex, false);
				return string.Empty;
			}
		}

		/// <summary>
		/// Lookup order: exact culture name, then two-letter language, then en-US, then en, then
		/// the first entry. An empty list throws at First(), which DescriptionFilter catches and
		/// turns into an empty string.
		/// </summary>
		private LocalizedValue GetCurrentLocalValue(List<LocalizedValue> localizedValues, CultureInfo ci)
		{
			Logger.WriteDebugging("START");

			if (localizedValues == null)
			{
				Logger.WriteDebugging("Check value null");
				return null;
			}

			var localizedValue = this.GetLocalizedByCultureInfo(localizedValues, ci);
			if (localizedValue != null)
			{
				return localizedValue;
			}

			localizedValue = this.GetLocalizedByDefaultLanguage(localizedValues);
			if (localizedValue != null)
			{
				return localizedValue;
			}

			Logger.WriteDebugging("localizedValues : {0}", localizedValues.First());
			Logger.WriteDebugging("END");

			return localizedValues.First();
		}

		private LocalizedValue GetLocalizedByDefaultLanguage(List<LocalizedValue> localizedValues)
		{
			var values = localizedValues.FirstOrDefault(x => x.locale == "en-US");
			if (values != null)
			{
				Logger.WriteDebugging("localizedValues : {0}", values);
				Logger.WriteDebugging("END");
				return values;
			}

			values = localizedValues.FirstOrDefault(x => x.locale == "en");
			if (values != null)
			{
				Logger.WriteDebugging("localizedValues : {0}", values);
				Logger.WriteDebugging("END");
				return values;
			}

			return null;
		}

		private LocalizedValue GetLocalizedByCultureInfo(List<LocalizedValue> localizedValues, CultureInfo ci)
		{
			var localizedValue = localizedValues.FirstOrDefault(x => x.locale == ci.Name);
			if (localizedValue != null)
			{
				Logger.WriteDebugging("localizedValues : {0}", localizedValue);
				Logger.WriteDebugging("END");
				return localizedValue;
			}

			localizedValue = localizedValues.FirstOrDefault(x => x.locale == ci.TwoLetterISOLanguageName);
			if (localizedValue != null)
			{
				Logger.WriteDebugging("localizedValues : {0}", localizedValue);
				Logger.WriteDebugging("END");
				return localizedValue;
			}

			return null;
		}

		/// <summary>
		/// Example: zh-SG becomes zh-Hans and zh-TW becomes zh-Hant; other cultures pass through
		/// unchanged.
		/// </summary>
		private CultureInfo ConvertToCultureInfo(CultureInfo ci)
		{
			Logger.WriteDebugging("START");
			string[] hant = { "zh-CN", "zh-Hans-HK", "zh-Hans-MO", "zh-SG", "zh-CHS" };
			string[] hans = { "zh-HK", "zh-MO", "zh-TW", "zh-CHT" };

			if (hant.Contains(ci.Name))
			{
				ci = new CultureInfo("zh-Hans");
			}
			else if (hans.Contains(ci.Name))
			{
				ci = new CultureInfo("zh-Hant");
			}

			Logger.WriteDebugging("CultureInfo : {0}", ci.Name);
			Logger.WriteDebugging("END");
			return ci;
		}

		private bool CheckServerSupport(SupportedOSInfo supportedOS, OSVersion? getOS)
		{
			// SupportedOSInfo xml data : Server, oldestOS, lastestOS
			var iswindowserver = OSPlatForm.IsWindowsServer();

			// if not support server and windows server
			// return false
			if (supportedOS.IsServerSupported == false)
			{
				if (iswindowserver)
				{
					return false;
				}
			}

			// check oldestOS <= current OS <= latestOS
			if (supportedOS.OldestOS <= getOS && getOS <= supportedOS.LatestOS)
			{
				return true;
			}

			return false;
		}

		private bool CheckOSAndLanguage(PackageDetail pkginfo, OSArchitect getarchitect, string getlang)
		{
			if (pkginfo.Architecture == OSArchitect.Common || pkginfo.Architecture == getarchitect)
			{
				// Language is used as a regular expression against the culture name, so a pattern
				// like "ja" also matches any name containing it.
				if (pkginfo.Language == "MultiLanguage" || Regex.IsMatch(getlang, pkginfo.Language))
				{
					Logger.WriteDebugging("Check value null");
					Logger.WriteDebugging("END");
					return true;
				}
			}

			return false;
		}

		private PackageDetail CheckPackageList(PackageInfo pkglist, OSArchitect getarchitect, string getlang)
		{
			try
			{
				// The first package matching architecture and language is taken; list order sets
				// the preference.
				foreach (var pkginfo in pkglist.PackageDetailList)
				{
					if (this.CheckOSAndLanguage(pkginfo, getarchitect, getlang))
					{
						return pkginfo;
					}
				}
			}
			catch (Exception ex)
			{
				Logger.WriteError(ex, false);
			}

			return null;
		}
	}
}
