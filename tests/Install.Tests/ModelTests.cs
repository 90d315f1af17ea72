/*
 * Exercises the content-data layer. The dummy-mode server check, printer search and module list
 * read the data that ships with the program, while the OS, architecture, language, sort and
 * bad-file tests build their own input here. The constructor gives each test its own temporary
 * folder and fixes the culture to en-US and the Windows version to 10.0.19045 through the
 * OSPlatForm seam, so the filters judge the same way on any machine. Dispose deletes the folder.
 * Each dummy-mode switch is a static flag that is reset in finally, so later tests get the real
 * services.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Install.Common;
using Install.Model;
using Install.Model.ContentDataStorage;
using Install.Model.ContentDataStorage.DataFormat;
using Install.Model.ContentServer.Entities;
using Install.Model.DeviceManager;
using Install.Model.ExecuteChecker;
using Install.Model.ModuleManager;
using Install.Properties;
using Xunit;

namespace Install.Tests
{
    /// <summary>
    /// Content data (Install.Model): server check, printer search and modules in dummy mode, the
    /// OS, architecture and language filters, module sort, bad files. Runs on the dummy data the
    /// program ships and on files written here; the OS is Windows 10 and the culture en-US.
    /// </summary>
    public class ModelTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance; xUnit creates one instance per test, so tests never share
        /// files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ModelTests" + Guid.NewGuid().ToString("N"));

        public ModelTests()
        {
            Directory.CreateDirectory(this.folder);
            CultureService.CurrentCulture.Culture = "en-US";
            // Replaces how the Windows version is read, so the OS range filters see Windows 10
            // whatever the host runs.
            OSPlatForm.ReadWindowsVersion = () => new System.Version(10, 0, 19045);
        }

        public void Dispose()
        {
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public async Task ServerCheckReadsTheInterfaceVersionAndOnlyTheSupportedMajorPasses()
        {
            // Static switch read by Create, so it is set before the call; finally clears it so
            // other tests get the real checker.
            ExecuteConditionCheckerFactory.IsDummyMode = true;
            try
            {
                IExecuteConditionChecker checker = ExecuteConditionCheckerFactory.Create();

                // Awaited before ServerIFVersion is read, because the check is what fills it.
                await checker.CheckContentServerAsync(CancellationToken.None);

                // 1.1 comes from DummyXMLFiles/.../NetInstServerIF.xml (the built-in fallback is 1.0).
                Assert.Equal(1, checker.ServerIFVersion.Major);
                Assert.Equal(1, checker.ServerIFVersion.Minor);
                Assert.True(checker.EqualsSupportVersion(checker.ServerIFVersion));
                // A version one major above the supported setting fails, and a null version gives
                // false rather than throwing.
                Assert.False(checker.EqualsSupportVersion(new Model.Version(Settings.Default.SupportedMajorVersion + 1, 0)));
                Assert.False(checker.EqualsSupportVersion(null));
            }
            finally
            {
                ExecuteConditionCheckerFactory.IsDummyMode = false;
            }
        }

        [Fact]
        public async Task DummyPrinterSearchFindsItsPrintersAndKeepsTheTargetListNamedForTheVendorOfEachDestination()
        {
            DiscoveryServiceFactory.IsDummyMode = true;
            try
            {
                IDiscoveryService service = DiscoveryServiceFactory.Create();

                var printers = await service.DiscoveryAsync(false, CancellationToken.None);

                // Each printer is flattened to name|type|address|selected so the whole list, in
                // order, is checked in one assertion.
                Assert.Equal(
                    new[] { "Network Printer A|NET|1.1.1.1|True", "USB Printer B|USB|USB|True" },
                    printers.Select(x => string.Join("|", x.Name, x.ConnectionType, x.ConnectionTypeStr, x.IsSelected)));
                // Progress stands at 100 once the search has finished.
                Assert.Equal(100, service.Progress);
                // Besides the printers, the search keeps the target model list, where each model
                // name carries the vendor name of its destination (NB or OB) taken from the
                // settings.
                Assert.Equal(
                    new[]
                    {
                        Settings.Default.VerndorName_NB + " DP-2100|NB|duumy|Print, Scan|MFG:DRAVONOR;MDL:DP-2100;|1.3.6.1.4.1.99999.1.2100",
                        Settings.Default.VerndorName_NB + " DP-3100|NB|duumy|Print, Scan|MFG:DRAVONOR;MDL:DP-3100;|1.3.6.1.4.1.99999.1.3100",
                        Settings.Default.VerndorName_OB + " OP-1200|OB|duumy|Print, Fax, Scan|MFG:OFFIRA;MDL:OP-1200;|1.3.6.1.4.1.99998.1.1200",
                    },
                    service.ModelConfigList.Select(x => string.Join("|", x.Modelinfo.Model, x.Modelinfo.Destination, x.Modelinfo.ModulePath, x.Modelinfo.Category, x.DeviceID, x.SysOID)));
            }
            finally
            {
                DiscoveryServiceFactory.IsDummyMode = false;
            }
        }

        [Fact]
        public void ProductsOutsideTheirOldestToLatestOSAreLeftOut()
        {
            // Three products with OS ranges Win7 to Win81, Win10 to Win11, and Win11 to Win11;
            // with Windows 10 set in the constructor, only the middle range contains the current
            // OS.
            string path = this.Write(
                "TargetProductList.xml",
                "<NetInstTargetList>" + Product("Old", "Win7", "Win81") + Product("Current", "Win10", "Win11") + Product("Next", "Win11", "Win11") + "</NetInstTargetList>");
            var parseData = new ParseData();

            var onWindows10 = parseData.LoadTargetList(path);

            // The kept model name gets the NB vendor prefix because the product's destination is
            // NB.
            Assert.Equal(new[] { Settings.Default.VerndorName_NB + " Current" }, onWindows10.Select(x => x.Modelinfo.Model));
        }

        [Fact]
        public async Task DummyModulesComeForEachChosenPrinterWithTheirInstallInfoFilled()
        {
            // One printer found on the network with no destination, and one added by model name
            // with destination NB; both are selected.
            var printers = new ObservableCollection<Printer>
            {
                new Printer("Network Printer A", "1.1.1.1", string.Empty, true),
                new Printer { Name = Settings.Default.VerndorName_NB + " DP-2100", Destination = "NB", IsSelected = true },
            };

            ConfigurateModuleFactory.IsDummyMode = true;
            Collection<ModuleConfig> modules;
            try
            {
                IConfigurateModule configurateModule = ConfigurateModuleFactory.Create();
                await configurateModule.GetModuleConfigAsync(printers, CancellationToken.None);
                // The list is read before the finally block turns dummy mode off.
                modules = configurateModule.ModuleConfigList;
            }
            finally
            {
                ConfigurateModuleFactory.IsDummyMode = false;
            }

            // Each chosen printer gets the same three dummy modules in the same order. The network
            // printer's destination stays empty, and only the PS driver starts unchecked.
            Assert.Equal(
                new[]
                {
                    "Network Printer A||PCL Driver|Driver|True",
                    "Network Printer A||PS Driver|Driver|False",
                    "Network Printer A||Network Scan Utility|Software|True",
                    Settings.Default.VerndorName_NB + " DP-2100|NB|PCL Driver|Driver|True",
                    Settings.Default.VerndorName_NB + " DP-2100|NB|PS Driver|Driver|False",
                    Settings.Default.VerndorName_NB + " DP-2100|NB|Network Scan Utility|Software|True",
                },
                modules.Select(x => string.Join("|", x.PrinterName, x.Destination, x.ModuleName, x.Type, x.IsChecked)));
            // The network printer's PCL driver shows the install details the dummy data fills in;
            // %PORT% and %DUPLEX% are still unreplaced at this stage.
            var pcl = modules[0];
            Assert.Equal(ModuleCategories.Print, pcl.Category);
            Assert.Equal("PCL", pcl.DriverName);
            Assert.Equal("PCL_Driver.zip", pcl.Installinfo.PackageName);
            Assert.Equal("./DummyXMLFiles/Install/Products/duumy/PCLDriver_PackageInfo.xml", pcl.Installinfo.PkgUrl);
            Assert.Equal("/dt PCL /port %PORT% /duplex %DUPLEX%", pcl.Installinfo.Command);
            Assert.Equal(ExtractPattern.zip, pcl.Installinfo.ExtractType);
            Assert.Equal("MSI", pcl.Installinfo.ResultType);
            Assert.Equal("setup.cmd", pcl.Installinfo.InstallerPath);
            Assert.Equal("1.2.0.0", pcl.Installinfo.Version);
            Assert.True(pcl.Installinfo.CanSpecifyDuplex);
        }

        [Fact]
        public async Task ModulesAndPackagesThatDoNotFitOSArchitectureOrLanguageAreLeftOut()
        {
            var parseData = new ParseData();
            var filter = new PropertyDataFilter();
            var device = new DeviceModelInfo("DP-2100", "NB", "MFP", ModuleCategories.Print);
            // The module and its old version both support only Windows 7 to 8.1, while the test OS
            // is Windows 10.
            var windows7To81 = new SupportedOSInfo { IsServerSupported = true, OldestOS = OSVersion.Win7, LatestOS = OSVersion.Win81 };
            var module = new ModuleInfo
            {
                DisplayNameList = new List<LocalizedValue> { new LocalizedValue { locale = "ja", Value = "ドライバー" }, new LocalizedValue { locale = "en", Value = "Driver" } },
                OSInfo = windows7To81,
                OldModuleInfo = new ModuleInfo { OSInfo = windows7To81 },
            };
            // Whichever architecture the host is not, so the first package can never fit.
            OSArchitect otherArchitecture = OSPlatForm.GetArchitect() == OSArchitect.x64 ? OSArchitect.x86 : OSArchitect.x64;
            // Four candidates: the wrong architecture, the wrong language (ja-JP under en-US), the
            // host architecture with en, and Common with MultiLanguage. The expected pick is
            // english.zip, so the exact fit is chosen over the catch-all when both are present.
            var packages = new PackageInfo
            {
                InstallOption = "/dt PCL",
                PackageDetailList = new List<PackageDetail>
                {
                    new PackageDetail { FileName = "other-architecture.zip", Architecture = otherArchitecture, Language = "MultiLanguage" },
                    new PackageDetail { FileName = "japanese.zip", Architecture = OSArchitect.Common, Language = "ja-JP" },
                    new PackageDetail { FileName = "english.zip", Architecture = OSPlatForm.GetArchitect(), Language = "en" },
                    new PackageDetail { FileName = "any.zip", Architecture = OSArchitect.Common, Language = "MultiLanguage" },
                },
            };

            // Neither the module nor its old version fits Windows 10, so no configs come back.
            var forWindows7To81 = await parseData.GetAllModuleConfig(device, module, string.Empty, true, CancellationToken.None);
            var package = filter.PackageInfoFilter(packages);
            // Removes english.zip and any.zip, leaving only the two misfits, so the second filter
            // call returns null.
            packages.PackageDetailList.RemoveRange(2, 2);
            var noPackage = filter.PackageInfoFilter(packages);
            // The module name comes from the en display entry, which matches the en-US culture,
            // not from the first entry (ja).
            var config = parseData.SetModuleConfig(module, package, true);

            Assert.Empty(forWindows7To81);
            Assert.Equal("english.zip", package.FileName);
            Assert.Null(noPackage);
            Assert.Equal("Driver", config.ModuleName);
            Assert.Equal("english.zip", config.Installinfo.PackageName);
        }

        [Fact]
        public void DriversSortByPrinterThenPortThenPdlAsTheComparerSaysAndSoftwareFollowsByName()
        {
            // Printer B's modules come first in the input, yet they sort after Printer A's in the
            // result.
            var printerB = new ModuleDriverSWListener("Printer B", ConnectionType.USB, "USB", new Collection<ModuleConfig> { Driver("B PCL", "Printer B", "/dt PCL") });
            // Built through ModuleDriverSWListener; the assertions at the end read ConnectionStr
            // and ConnectType on the sorted modules, which carry this printer's connection.
            var printerA = new ModuleDriverSWListener(
                "Printer A",
                ConnectionType.NET,
                "10.0.0.2",
                new Collection<ModuleConfig>
                {
                    Driver("A PCL", "Printer A", "/port %PORT% /dt PCL"),
                    Driver("A PS_H3", "Printer A", "/dt PS_H3"),
                    Driver("A PS_J", "Printer A", "/dt \"PS_J\""),
                    Driver("A PS_J3123", "Printer A", "/dt PS_J3123 /port %PORT%"),
                    Driver("A no PDL", "Printer A", "/port %PORT%"),
                    new ModuleConfig("Z Tool", string.Empty, true, ModuleCategories.Scan, string.Empty, Info(string.Empty), "Software") { PrinterName = "Printer A" },
                    new ModuleConfig("M Tool", string.Empty, true, ModuleCategories.Fax, string.Empty, Info(string.Empty), "Software") { PrinterName = "Printer A" },
                });
            // Both listeners' lists joined into one input collection, with B's modules first.
            var modules = new Collection<ModuleConfig>(printerB.ModuleConfigList.Concat(printerA.ModuleConfigList).ToList());

            var sorted = Sort.SortModuleConfig(modules);

            // Within Printer A the drivers run PS_J3123, PS_J, PS_H3, PCL, then the one without
            // /dt, whether the /dt value is quoted or comes before or after /port. Software from
            // all printers follows, by name, with M before Z.
            Assert.Equal(
                new[] { "A PS_J3123", "A PS_J", "A PS_H3", "A PCL", "A no PDL", "B PCL", "M Tool", "Z Tool" },
                sorted.Select(x => x.ModuleName));
            // The first sorted module keeps Printer A's address, and the sixth (B PCL) the USB
            // connection type.
            Assert.Equal("10.0.0.2", sorted[0].ConnectionStr);
            Assert.Equal(ConnectionType.USB, sorted[5].ConnectType);
        }

        [Fact]
        public async Task ABadFileGivesItsErrorCodeAndNull()
        {
            // Unclosed XML, so the file exists but is malformed, unlike the missing path below.
            string malformed = this.Write("ModuleList.xml", "<ModuleList><ModuleItem>");
            string missing = Path.Combine(this.folder, "missing.xml");
            var parseData = new ParseData();
            var device = new DeviceModelInfo("DP-2100", "NB", "MFP", ModuleCategories.Print);

            var modules = await parseData.LoadModuleDataList(device, malformed, CancellationToken.None);
            // ErrorCodeXML is a shared static set by the parse; it is read right after each call,
            // before the next call overwrites it.
            string malformedCode = Utilities.ErrorCodeXML;
            var version = parseData.CheckServerIF(missing);
            string missingCode = Utilities.ErrorCodeXML;
            // The same malformed file loaded as a target list also gives null.
            var targets = parseData.LoadTargetList(malformed);

            Assert.Null(modules);
            Assert.Equal("CONF-02", malformedCode);
            Assert.Null(version);
            Assert.Equal("CONF-01", missingCode);
            Assert.Null(targets);
        }

        /// <summary>
        /// Minimal product XML: one NB product with the given OS range, the Print function and one
        /// model; the element names are used as they stand.
        /// </summary>
        private static string Product(string model, string oldest, string latest)
        {
            return "<Product><Destination>NB</Destination><ModuleListPath>MFP</ModuleListPath>"
                + "<OSInfo><Server>true</Server><oldestOS>" + oldest + "</oldestOS><lastestOS>" + latest + "</lastestOS></OSInfo>"
                + "<FunctionList><Function>Print</Function></FunctionList>"
                + "<ModelList><ModelInfo><Model>" + model + "</Model><DeviceId>id</DeviceId><SysObjectId>oid</SysObjectId></ModelInfo></ModelList></Product>";
        }

        private static ModuleConfig Driver(string name, string printer, string installOption)
        {
            // A Print-category driver that uses the name for both of its names; only the install
            // option passed to Info varies between drivers in the sort test.
            return new ModuleConfig(name, name, true, ModuleCategories.Print, string.Empty, Info(installOption), Constants.ModuleConfigDriver) { PrinterName = printer };
        }

        private static InstallInfo Info(string installOption)
        {
            // Fixed install info in which only the install option changes between calls.
            return new InstallInfo("package.zip", ExtractPattern.zip, OSArchitect.Common, "MSI", "1.0.0.0", 4, installOption, string.Empty, "setup.cmd", "MFP\\PackageInfo.xml", 0.0);
        }

        private string Write(string name, string text)
        {
            // Writes the text into this test's folder and returns the full path.
            string path = Path.Combine(this.folder, name);
            File.WriteAllText(path, text);
            return path;
        }
    }
}
