using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Install.Common;
using Install.Model;
using Install.Model.ContentDataStorage;
using Install.Model.DeviceManager;
using Install.Model.ModuleManager;
using Install.Model.PackageDownloader;
using Install.Properties;
using Xunit;

// The factories, the settings, the culture and the OS seam are process-wide: test classes must not
// change them under each other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Install.Tests
{
    /// <summary>
    /// Model services (Install.Model.*) against a copy of stubs/content-server served on
    /// 127.0.0.1 by the test. The storage methods that show a cursor or a dialog (WPF) are entered
    /// just below that point: DownloadHelper and ParseData, as ServerContentDataStorage calls them.
    /// </summary>
    public class ServicesTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance, so no two tests or leftover runs share a server tree.
        /// </summary>
        private readonly string server = Path.Combine(Path.GetTempPath(), "ServicesTests" + Guid.NewGuid().ToString("N"));

        private readonly string folder;

        private readonly HttpListener listener = new HttpListener();

        public ServicesTests()
        {
            CopyFolder(Path.Combine(RepositoryRoot(), "stubs", "content-server"), this.server);
            // Sibling folder named after the server folder plus -local, so downloads do not land
            // among the served files; FullName resolves the ".." segment.
            this.folder = Directory.CreateDirectory(Path.Combine(this.server, "..", Path.GetFileName(this.server) + "-local")).FullName;
            // FreePort returns a port the OS reported free a moment earlier; the listener then
            // binds to it.
            int port = FreePort();
            this.listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            this.listener.Start();
            // Serving runs in the background for the life of the test; Close in Dispose ends its
            // loop.
            Task.Run(this.ServeAsync);
            // Every server URL the services build now points at this listener.
            Settings.Default.ContentServerURL = $"http://127.0.0.1:{port}";
            CultureService.CurrentCulture.Culture = "en-US";
            OSPlatForm.ReadWindowsVersion = () => new System.Version(10, 0, 19045);
        }

        public void Dispose()
        {
            // The listener is closed first, so serving stops before the folders it reads are
            // deleted.
            this.listener.Close();
            // Removes this run's temporary folder named by SwitchPages.GuidFolder, where packages
            // are unpacked.
            Utilities.DeleteFolder(Path.GetTempPath() + SwitchPages.GuidFolder.ToString());
            Directory.Delete(this.server, true);
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public async Task ServerModelListFeedsThePrinterGeneratorOnceForAModelListedUnderTwoDestinations()
        {
            string list = Path.Combine(this.server, "easysetup", "Products", "TargetProductList.xml");
            // Rewrites the OB product to destination NBAP and model DP-2100, so DP-2100 ends up
            // listed under both NB and NBAP.
            File.WriteAllText(list, File.ReadAllText(list).Replace("<Destination>OB</Destination>", "<Destination>NBAP</Destination>").Replace("OP-1200", "DP-2100"));
            await this.LoadServerModelListAsync();
            IPrinterGenerator generator = PrinterGeneratorFactory.Create();

            // The model list must be loaded before it can be filtered.
            await generator.GetModelListAsync(CancellationToken.None);
            // Filtering by "2100" matches part of the name and returns a single entry, although
            // the unfiltered list holds two.
            var found = await generator.FilterModelListAsync("2100");
            Printer printer = generator.Generate(found.Single().Model, "192.0.2.10");

            string dp2100 = Settings.Default.VerndorName_NB + " DP-2100";
            // ModelList keeps one entry per model, the NB one, while ModelListNotFilter keeps both
            // destinations.
            Assert.Equal(new[] { dp2100 + "|NB", Settings.Default.VerndorName_NB + " DP-3100|NB" }, generator.ModelList.Select(x => x.Model + "|" + x.Destination));
            Assert.Equal(new[] { "NB", "NBAP" }, generator.ModelListNotFilter.Where(x => x.Model == dp2100).Select(x => x.Destination));
            Assert.Equal(dp2100, printer.Name);
            // A printer made by hand carries the typed address as its connection string.
            Assert.Equal("192.0.2.10", printer.ConnectionTypeStr);
        }

        [Fact]
        public async Task ModulesLoadedForAChosenPrinterAreThoseThatFitThisWindows()
        {
            // A module with no package for the printer's destination (NB) is left out alone.
            string manual = Path.Combine(this.server, "easysetup", "Products", "MFP", "JapaneseManual.xml");
            File.WriteAllText(manual, File.ReadAllText(manual).Replace("<Destination>NB</Destination>", string.Empty));

            var modules = await this.LoadModulesForPrinterAsync();

            // The legacy fax utility (Windows 7 to 8.1) and the Japanese manual do not fit.
            Assert.Equal(new[] { "%MODEL_NAME% PCL Driver", "%MODEL_NAME% PS Driver", "Network Scan Utility" }, modules.Select(x => x.ModuleName));
            ModuleConfig pcl = modules[0];
            // The PCL driver is marked as recommended.
            Assert.True(pcl.IsRecommanded);
            Assert.Equal("PCL_Driver.zip", pcl.Installinfo.PackageName);
            Assert.Equal(ExtractPattern.zip, pcl.Installinfo.ExtractType);
            // PkgUrl stays a relative path with backslashes; LoadPackagePath in the next test
            // turns it and the package name into a download URL.
            Assert.Equal(@"MFP\PCLDriver\PackageInfo.xml", pcl.Installinfo.PkgUrl);
        }

        [Fact]
        public async Task PackageIsDownloadedAndTheZipExtractorUnpacksItForTheInstallCommand()
        {
            ModuleConfig pcl = await this.ChosenDriverAsync();
            // Duplex 2 should appear as "/duplex 2" in the prepared command.
            pcl.Duplex = 2;
            string url = await ((IContentDataStorage)new ServerContentDataStorage()).LoadPackagePath(pcl.Installinfo.PkgUrl, pcl.Installinfo.PackageName, CancellationToken.None);
            // The served file must exist before it is downloaded.
            Assert.True(await DownloadHelper.IsUrlExist(url));
            // On success the download returns the local path, which extraction reads from
            // DownloadLocalPath.
            pcl.DownloadLocalPath = await DownloadHelper.DownLoadFileAsync(url, Path.Combine(this.folder, pcl.Installinfo.PackageName), CancellationToken.None);

            var cmdGenerator = new CommandGenerator(pcl);
            // An empty list of installed printers means no existing driver, so no /update prefix
            // is added.
            cmdGenerator.PrepareCommandInstallOption(new List<LocalPrinter>());
            // Set before Create, which picks the extractor for this type.
            ExtractorFactory.ExtractType = pcl.Installinfo.ExtractType;
            string extractDir = await ExtractorFactory.Create().ExtractPackage(cmdGenerator);

            // Unpacked in this run's temporary folder, which the complete step deletes.
            Assert.StartsWith(Path.Combine(Path.GetTempPath(), SwitchPages.GuidFolder.ToString()), extractDir);
            // InstallerPath is the package's setup.cmd joined to the extract folder.
            Assert.Equal(Path.Combine(extractDir, "setup.cmd"), cmdGenerator.InstallerPath);
            Assert.Contains("exit /b 0", File.ReadAllText(cmdGenerator.InstallerPath));
            // %PORT% is replaced by the printer's address and %DUPLEX% by the Duplex value.
            Assert.Equal("/dt PCL /port 192.0.2.10 /duplex 2", cmdGenerator.Command);
            Assert.Null(cmdGenerator.HresultException);
        }

        [Fact]
        public async Task DriverAlreadyInstalledForThePrinterPortIsUpdatedNotInstalledAgain()
        {
            ModuleConfig pcl = await this.ChosenDriverAsync();
            var otherPort = new CommandGenerator(pcl);
            var samePort = new CommandGenerator(pcl);

            // The same driver name installed on another port, against the printer's own address on
            // the next line.
            otherPort.PrepareCommandInstallOption(new List<LocalPrinter> { new LocalPrinter(pcl.DriverName, "192.0.2.99") });
            samePort.PrepareCommandInstallOption(new List<LocalPrinter> { new LocalPrinter(pcl.DriverName, "192.0.2.10") });

            // A driver on a different port still gets a fresh install command; StartsWith is used
            // because more options follow.
            Assert.StartsWith("/dt PCL /port 192.0.2.10", otherPort.Command);
            // The same driver on the same port turns into an update: "/update" is put in front of
            // the options.
            Assert.Equal("/update /dt PCL /port 192.0.2.10", samePort.Command);
        }

        [Fact]
        public async Task BrokenZipPackageGivesNoFolderAndTheErrorCodeTheInstallerShows()
        {
            string package = Path.Combine(this.folder, "Broken.zip");
            // Plain text, so opening it as a zip archive fails.
            File.WriteAllText(package, "not a zip");
            var module = new ModuleConfig("Broken", string.Empty, false, ModuleCategories.Print, string.Empty, new InstallInfo("Broken.zip", ExtractPattern.zip, OSArchitect.Common, "MSI", "1.0", 4, "/s", string.Empty, "setup.cmd", string.Empty, 0), "Software") { DownloadLocalPath = package };
            var cmdGenerator = new CommandGenerator(module);
            ExtractorFactory.ExtractType = ExtractPattern.zip;

            string extractDir = await ExtractorFactory.Create().ExtractPackage(cmdGenerator);

            // A failure gives an empty folder string rather than null, and an error code that
            // starts with APP-H.
            Assert.Equal(string.Empty, extractDir);
            Assert.StartsWith("APP-H", cmdGenerator.HresultException);
        }

        [Fact]
        public async Task InstallManagerTakesAModuleThroughTheDummyInstallerToInstalled()
        {
            var finished = DummyModule();
            var cancelled = DummyModule();
            InstallStatus afterCancel;
            // Both dummy switches are set together and reset together in finally.
            GetPackagePathFactory.IsDummyMode = InstallerFactory.IsDummyMode = true;
            try
            {
                using (var installManager = new InstallManager(new ObservableCollection<ModuleConfig> { finished }))
                {
                    await WithinTimeAsync(installManager.DownloadAndInstallAsync());
                }

                using (var installManager = new InstallManager(new ObservableCollection<ModuleConfig> { cancelled }))
                {
                    // Cancelled before the run starts, so the run is expected to leave the module
                    // NotInstalled.
                    installManager.CancelAsync();
                    await WithinTimeAsync(installManager.DownloadAndInstallAsync());
                    afterCancel = cancelled.InstallStatus;

                    // Retry downloads and installs what the cancel left.
                    await WithinTimeAsync(installManager.RetryInstallAsync());
                }
            }
            finally
            {
                GetPackagePathFactory.IsDummyMode = InstallerFactory.IsDummyMode = false;
            }

            Assert.Equal(InstallStatus.Successful, finished.InstallStatus);
            // The status text shown is the installed resource string.
            Assert.Equal(Resources.UI_INSTALL_PROGRESS_STATUS_INSTALLED, finished.Status);
            Assert.Equal(InstallStatus.NotInstalled, afterCancel);
            Assert.Equal(InstallStatus.Successful, cancelled.InstallStatus);
        }

        [Fact]
        public async Task MissingServerFileAndUnreachableServerGiveTheErrorCodesTheCallersSwitchOn()
        {
            string local = Path.Combine(this.folder, "ModuleList.xml");

            // A path that is not in the server tree, so the listener answers 404.
            string missing = await DownloadHelper.DownLoadFileAsync(Settings.Default.ContentServerURL + "/easysetup/Products/None/ModuleList.xml", local, CancellationToken.None);
            // ErrorCode and StatusCode are static and overwritten by each download, so they are
            // captured straight after this call.
            var missingError = (DownloadHelper.ErrorCode, DownloadHelper.StatusCode);
            // A newly found free port with no listener behind it, so the connection fails.
            string unreachable = await DownloadHelper.DownLoadFileAsync($"http://127.0.0.1:{FreePort()}/easysetup/IFInfo.xml", local, CancellationToken.None);
            var unreachableError = DownloadHelper.ErrorCode;
            string found = await DownloadHelper.DownLoadFileAsync(Settings.Default.ContentServerURL + "/easysetup/IFInfo.xml", local, CancellationToken.None);

            Assert.Null(missing);
            Assert.Equal((DownloadErrorCode.FileSettingNotFound, "CONF-404"), missingError);
            Assert.Null(unreachable);
            Assert.Equal(DownloadErrorCode.ConnectFailure, unreachableError);
            Assert.Equal(local, found);
            // A successful download resets ErrorCode to its default value.
            Assert.Equal(default(DownloadErrorCode), DownloadHelper.ErrorCode);
            // The downloaded IFInfo.xml parses to major version 1.
            Assert.Equal(1, new ParseData().CheckServerIF(local).Major);
        }

        [Fact]
        public async Task UpdateLockOnTheServerFailsThePackageDownload()
        {
            ModuleConfig pcl = await this.ChosenDriverAsync();
            // Before the lock file exists, its URL is absent.
            Assert.False(await DownloadHelper.IsUrlExist(Settings.Default.ContentServerURL + "/easysetup/Update.lock"));
            // Lock files are written under both easysetup and package; with them present the
            // package download fails.
            File.WriteAllText(Path.Combine(this.server, "easysetup", "Update.lock"), string.Empty);
            File.WriteAllText(Path.Combine(this.server, "package", "Update.lock"), string.Empty);

            await new GetPackagePath().SubPackageDownload(pcl, false, CancellationToken.None);

            Assert.True(await DownloadHelper.IsUrlExist(Settings.Default.ContentServerURL + "/easysetup/Update.lock"));
            Assert.Equal(InstallStatus.DownloadError, pcl.InstallStatus);
            Assert.Equal(Resources.UI_INSTALL_PROGRESS_STATUS_DLFAIL, pcl.Status);
            // A failed download leaves no local path set.
            Assert.Null(pcl.DownloadLocalPath);
        }

        /// <summary>
        /// InstallManager's install side waits for the download side without end: fail instead.
        /// </summary>
        private static async Task WithinTimeAsync(Task run)
        {
            // WhenAny returns whichever task ends first; if the 30-second delay wins, Assert.Same
            // fails instead of the test hanging. Awaiting run afterwards rethrows its exception if
            // it faulted.
            Assert.Same(run, await Task.WhenAny(run, Task.Delay(TimeSpan.FromSeconds(30))));
            await run;
        }

        /// <summary>
        /// The server's model list as DiscoveryService keeps it after the search.
        /// </summary>
        private async Task LoadServerModelListAsync()
        {
            // A temporary copy in app data, deleted once it has been parsed.
            string path = Utilities.GetAppDataFolder("TargetProductList.xml");
            Assert.NotNull(await DownloadHelper.DownLoadFileAsync(Settings.Default.ContentServerURL + "/easysetup/Products/TargetProductList.xml", path, CancellationToken.None));
            // The parsed list is stored on the discovery service from Create; the printer
            // generator tests that follow draw their model lists from it.
            DiscoveryServiceFactory.Create().ModelConfigList = new ParseData().LoadTargetList(path);
            Utilities.DeleteFile(path);
        }

        /// <summary>
        /// The modules of DP-2100 added by hand at 192.0.2.10, as ServerContentDataStorage loads
        /// them: the model found by name and destination, its ModuleList.xml parsed.
        /// </summary>
        private async Task<Collection<ModuleConfig>> LoadModulesForPrinterAsync()
        {
            await this.LoadServerModelListAsync();
            IPrinterGenerator generator = PrinterGeneratorFactory.Create();
            await generator.GetModelListAsync(CancellationToken.None);
            DeviceModelInfo model = (await generator.FilterModelListAsync("DP-2100")).Single();
            Printer printer = generator.Generate(model.Model, "192.0.2.10");
            // The destination is copied from the matched model because the lookup below matches on
            // both name and destination.
            printer.Destination = model.Destination;

            // Case-insensitive match on name and destination, which picks the NB entry of DP-2100.
            DeviceModelInfo item = generator.ModelListNotFilter.First(x => x.Model.Equals(printer.Name, StringComparison.OrdinalIgnoreCase) && x.Destination.Equals(printer.Destination, StringComparison.OrdinalIgnoreCase));
            string path = Utilities.GetAppDataFolder("ModuleList.xml");
            // The model's ModulePath chooses the product folder whose ModuleList.xml is fetched.
            Assert.NotNull(await DownloadHelper.DownLoadFileAsync(Settings.Default.ContentServerURL + "/easysetup/Products/" + item.ModulePath + "/ModuleList.xml", path, CancellationToken.None));
            var modules = await new ParseData().LoadModuleDataList(item, path, CancellationToken.None);
            Utilities.DeleteFile(path);

            // Each module gets the printer's model name and destination, which later steps such as
            // vendor-name replacement read.
            foreach (var module in modules)
            {
                module.PrinterName = item.Model;
                module.Destination = item.Destination;
            }

            // The listener is created for its effect on the modules' connection details; the
            // object itself is not kept.
            new ModuleDriverSWListener(printer.Name, printer.ConnectionType, printer.ConnectionTypeStr, modules);
            return modules;
        }

        private async Task<ModuleConfig> ChosenDriverAsync()
        {
            ModuleConfig pcl = (await this.LoadModulesForPrinterAsync())[0];
            // Placeholders in DriverName are replaced with the printer's vendor and model, so the
            // name matches the one given to LocalPrinter in the update test.
            pcl.DriverName = Utilities.ReplaceVerndorNameInModuleName(pcl.DriverName, pcl.PrinterName);
            return pcl;
        }

        private static ModuleConfig DummyModule()
        {
            // Fixed install info for the dummy path; none of its fields are checked.
            var info = new InstallInfo("Dummy.zip", ExtractPattern.zip, OSArchitect.Common, "MSI", "1.0.0.0", 4, "/s", string.Empty, "setup.cmd", @"Dummy\PackageInfo.xml", 0);
            return new ModuleConfig("Dummy Utility", string.Empty, true, ModuleCategories.Scan, string.Empty, info, "Software");
        }

        private async Task ServeAsync()
        {
            while (this.listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContextAsync throws once Close has stopped the listener, and returning
                    // ends the loop.
                    context = await this.listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                // The URL path is unescaped and joined to the server copy, so
                // /easysetup/IFInfo.xml maps to the matching relative file.
                string file = Path.Combine(this.server, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
                // Disposing the response sends it, including in the 404 branch, where continue
                // leaves the using block.
                using (var response = context.Response)
                {
                    if (!File.Exists(file))
                    {
                        response.StatusCode = 404;
                        continue;
                    }

                    byte[] body = File.ReadAllBytes(file);
                    // The content length is set even for HEAD requests, which get no body.
                    response.ContentLength64 = body.Length;
                    if (context.Request.HttpMethod != "HEAD")
                    {
                        await response.OutputStream.WriteAsync(body, 0, body.Length);
                    }
                }
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the OS choose a free port, and stopping the listener releases it for the
            // caller.
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            return port;
        }

        private static string RepositoryRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the test binaries until it finds a folder that holds
            // stubs/content-server.
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "content-server")))
            {
                dir = dir.Parent;
            }

            return dir.FullName;
        }

        private static void CopyFolder(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                // The relative path keeps the subfolder layout, and each target folder is created
                // before the copy.
                string target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }
    }
}
