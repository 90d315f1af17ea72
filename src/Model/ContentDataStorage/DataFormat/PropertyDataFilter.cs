/*
 * Picks content data that fits the running machine: whether the OS is in a supported range, which
 * package detail fits the architecture and UI language, which package reference covers a device
 * destination, and which localized string to show. Localized lookup tries the exact culture name,
 * then the two-letter language, then en-US, then en, then the first entry. Chinese regional
 * cultures are first folded into zh-Hans or zh-Hant. PackageInfoFilter and DescriptionFilter log
 * errors and return null or an empty string instead of throwing.
 */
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
	public class PropertyDataFilter
	{
		public bool OSfilter(SupportedOSInfo supportedOS)
		{
			Logger.WriteDebugging("START");
			OSVersion? os = OSPlatForm.GetOS();
			bool result = false;

			// A null OS version or null support info counts as unsupported.
			if (os != null && supportedOS != null)
			{
				result = CheckServerSupport(supportedOS, os);
			}

			Logger.WriteDebugging("Check value : {0}", result);
			Logger.WriteDebugging("END");

			return result;
		}

		public PackageDetail PackageInfoFilter(PackageInfo packageInfo)
		{
			Logger.WriteDebugging("START");
			var arch = OSPlatForm.GetArchitect();
			string lang = CultureService.CurrentCulture.Culture;
			string language;
			// The culture goes through ConvertToCultureInfo first, so zh-TW becomes zh-Hant before
			// it is matched against package languages.
			language = this.ConvertToCultureInfo(new CultureInfo(lang)).ToString();

			try
			{
				if (packageInfo != null)
				{
					return this.CheckPackageList(packageInfo, arch, language);
				}
			}
			catch (Exception ex)
			{
				Logger.WriteError(ex, false);
				return null;
			}

			return null;
		}

		public PackageReference PackageReferenceFilter(List<PackageReference> packageList, DeviceModelInfo deviceInfo)
		{
			Logger.WriteDebugging("START");
			PackageReference packageReference = new PackageReference();

			if (packageList != null && deviceInfo != null)
			{
				foreach (PackageReference reference in packageList)
				{
					// The first reference whose destination list holds the device destination
					// wins, so list order settles overlaps.
					if (reference.DestinationList != null && reference.DestinationList.Count != 0 && reference.DestinationList.Contains(deviceInfo.Destination))
					{
						return reference;
					}
				}
			}

			Logger.WriteDebugging("END");
			// No match returns a new reference whose PackageInfoPath is null, and callers test
			// that path instead of testing for null.
			return packageReference;
		}

		public string DescriptionFilter(List<LocalizedValue> localizedvaluelist)
		{
			Logger.WriteDebugging("START");
			try
			{
				var localizedValue = this.GetCurrentLocalValue(localizedvaluelist, this.ConvertToCultureInfo(CultureService.CurrentCulture.CultureInfo));
				if (localizedValue != null)
				{
					Logger.WriteDebugging("END");
					return localizedValue.Value;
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

			// Reached only when no culture or English entry exists. On an empty list First throws,
			// and DescriptionFilter catches that and returns an empty string.
			Logger.WriteDebugging("localizedValues : {0}", localizedValues.First());
			Logger.WriteDebugging("END");

			return localizedValues.First();
		}

		private LocalizedValue GetLocalizedByDefaultLanguage(List<LocalizedValue> localizedValues)
		{
			var localizedValue = localizedValues.FirstOrDefault(x => x.locale == "en-US");
			if (localizedValue != null)
			{
				Logger.WriteDebugging("localizedValues : {0}", localizedValue);
				Logger.WriteDebugging("END");
				return localizedValue;
			}

			localizedValue = localizedValues.FirstOrDefault(x => x.locale == "en");
			if (localizedValue != null)
			{
				Logger.WriteDebugging("localizedValues : {0}", localizedValue);
				Logger.WriteDebugging("END");
				return localizedValue;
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

			// The second try uses the neutral language, so fr-CA falls back to an entry with
			// locale fr.
			localizedValue = localizedValues.FirstOrDefault(x => x.locale == ci.TwoLetterISOLanguageName);
			if (localizedValue != null)
			{
				Logger.WriteDebugging("localizedValues : {0}", localizedValue);
				Logger.WriteDebugging("END");
				return localizedValue;
			}

			return null;
		}

		private CultureInfo ConvertToCultureInfo(CultureInfo ci)
		{
			Logger.WriteDebugging("START");
			string[] simplifiedCultures = { "zh-CN", "zh-Hans-HK", "zh-Hans-MO", "zh-SG", "zh-CHS" };
			string[] traditionalCultures = { "zh-HK", "zh-MO", "zh-TW", "zh-CHT" };

			// zh-SG maps to zh-Hans and zh-HK to zh-Hant. Any other culture passes through
			// unchanged.
			if (simplifiedCultures.Contains(ci.Name))
			{
				ci = new CultureInfo("zh-Hans");
			}
			else if (traditionalCultures.Contains(ci.Name))
			{
				ci = new CultureInfo("zh-Hant");
			}

			Logger.WriteDebugging("CultureInfo : {0}", ci.Name);
			Logger.WriteDebugging("END");
			return ci;
		}

		private bool CheckServerSupport(SupportedOSInfo supportedOS, OSVersion? os)
		{
			// SupportedOSInfo xml data : Server, oldestOS, lastestOS
			var isWindowsServer = OSPlatForm.IsWindowsServer();

			// if not support server and windows server
			// return false
			if (supportedOS.IsServerSupported == false)
			{
				// A server OS is rejected only when the info disallows servers. Otherwise the
				// version range alone decides.
				if (isWindowsServer)
				{
					return false;
				}
			}

			// check oldestOS <= current OS <= latestOS
			if (supportedOS.OldestOS <= os && os <= supportedOS.LatestOS)
			{
				// Both ends of the range are inclusive.
				return true;
			}

			return false;
		}

		private bool CheckOSAndLanguage(PackageDetail packageDetail, OSArchitect architecture, string language)
		{
			if (packageDetail.Architecture == OSArchitect.Common || packageDetail.Architecture == architecture)
			{
				// The package Language is an unanchored regular expression, so Language "en"
				// matches "en-US". The value MultiLanguage accepts any language.
				if (packageDetail.Language == "MultiLanguage" || Regex.IsMatch(language, packageDetail.Language))
				{
					Logger.WriteDebugging("Check value null");
					Logger.WriteDebugging("END");
					return true;
				}
			}

			return false;
		}

		private PackageDetail CheckPackageList(PackageInfo packageInfo, OSArchitect architecture, string language)
		{
			try
			{
				// The first detail that passes both checks wins. An architecture of Common matches
				// any machine.
				foreach (var packageDetail in packageInfo.PackageDetailList)
				{
					if (this.CheckOSAndLanguage(packageDetail, architecture, language))
					{
						return packageDetail;
					}
				}
			}
			catch (Exception ex)
			{
				// A failure, such as a null detail list, is logged and gives null, the same as no
				// match.
				Logger.WriteError(ex, false);
			}

			return null;
		}
	}
}
