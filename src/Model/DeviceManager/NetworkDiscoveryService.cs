namespace Install.Model.DeviceManager
{
    using Common;
    using Common.GA;
    using Common.Log;
    using Properties;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Timers;

    /// <summary>
    /// Network Discovery Service
    /// </summary>
    public static class NetworkDiscoveryService
    {
        #region Const

        /// <summary>
        /// The timer stops at 99 so the bar never shows done while the native search still runs;
        /// only the finished search sets 100.
        /// </summary>
        private const int ProgressBarTemporaryMax = 99;

        /// <summary>
        /// Lower bound for the time estimate so the tick interval is never zero, e.g. an estimate
        /// of 0 ms still gives 1000 / 99 = 10 ms per tick.
        /// </summary>
        private const int MinimumSearchTimeInMillisec = 1000;

        #endregion

        #region Properties

        /// <summary>
        /// Cancel token source
        /// </summary>
        private static CancellationToken CancelTokenSource { get; set; }

        /// <summary>
        /// Taken by each timer tick and by the finished search, so no tick writes over 100
        /// </summary>
        private static readonly object ProgressLock = new object();

        #endregion

        /// <summary>
        /// Get printers found on the network
        /// </summary>
        /// <param name="searchInfos">list printer device ID, model</param>
        /// <param name="cancellationToken">cancellation token</param>
        /// <returns>List printer</returns>
        public static async Task<List<Printer>> NetworkDiscoveryAsync(Collection<DeviceModelConfig> searchInfos, CancellationToken cancellationToken)
        {
            Logger.WriteDebugging("START");
            // Stored in a static property, so a second search running at once overwrites the first
            // search's token.
            CancelTokenSource = cancellationToken;
            return await GetPrintersAsync(searchInfos).ConfigureAwait(false);
        }

        /// <summary>
        /// Show messages exception
        /// </summary>
        /// <param name="statusCode">status code</param>
        public static void ShowMessageException(string statusCode)
        {
            // Blocks until the error popup has been shown on the UI thread, so this call can be
            // made from a worker thread.
            Utilities.RunInUiThreadSync(() =>
            {
                ConfirmMessageUtils.ShowConfirmMessageOverPopup(new ConfirmMessageSettings { MessageType = MessageType.Error, MessageHeader = Resources.UI_ERROR_TITLE, MessageContent = Resources.MSG_UNKNOWN_ERROR, MessageError = statusCode });
            });
        }

        #region Method private
        /// <summary>
        /// Get printer found with community name
        /// </summary>
        /// <param name="searchInfos">list printer to search</param>
        /// <returns>List printer found</returns>
        private static async Task<List<Printer>> GetPrintersAsync(Collection<DeviceModelConfig> searchInfos)
        {
            List<Printer> lstPrinter = new List<Printer>();
            var communityName = DiscoveryServiceFactory.Create().CommunityName;
            List<SNMPSearchResult> listSearchResults = new List<SNMPSearchResult>();
            try
            {
                await GetListPrinterInfoFromAdapterAsync(listSearchResults, searchInfos).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.WriteError(ex, false);
            }
            finally
            {
                AddListPrinter(lstPrinter, listSearchResults, searchInfos);
            }

            return lstPrinter;
        }

        /// <summary>
        /// Update progress to 100%
        /// </summary>
        /// <param name="lstPrinter">list printer found</param>
        /// <returns>list printer found</returns>
        private static async Task<List<Printer>> CheckNumberBroadCastFromAdapterAsync(List<Printer> lstPrinter)
        {
            DiscoveryServiceFactory.Create().Progress = Constants.PROGRESS_MAX;
            await Task.Delay(100).ConfigureAwait(false);
            Logger.WriteDebugging("lstPrinter : {0}", lstPrinter.Count);
            Logger.WriteDebugging("END");
            return lstPrinter;
        }

        /// <summary>
        /// Add list printer found
        /// </summary>
        /// <param name="lstPrinter">list printer found</param>
        /// <param name="listSearchResults">list search result value</param>
        /// <param name="searchInfos">list printer to search</param>
        private static void AddListPrinter(List<Printer> lstPrinter, List<SNMPSearchResult> listSearchResults, Collection<DeviceModelConfig> searchInfos)
        {
            // CompareID decides which results count as duplicates before printers are built.
            foreach (var search in listSearchResults.Distinct(new CompareID()))
            {
                // First() throws if a reply carries a sysOID that is not in searchInfos; the
                // caller's try covers only the search, not this step.
                var info = searchInfos.Where(x => search.SysOID == x.SysOID).First();
                // Every found printer is created as a selected network printer, with the reported
                // location as its description.
                lstPrinter.Add(new Printer()
                {
                    Name = info.Modelinfo.Model,
                    ConnectionType = Common.ConnectionType.NET,
                    Description = search.SysLocation,
                    ConnectionTypeStr = search.IPAddress,
                    IPAddress = search.IPAddress,
                    IsSelected = true,
                    Destination = info.Modelinfo.Destination
                });
            }

            if (lstPrinter == null || lstPrinter.Count == 0)
            {
                Logger.WriteDebugging("Printer not found");
            }

            Logger.WriteDebugging("lstPrinter : {0}", lstPrinter.Count);
            Logger.WriteDebugging("END");
        }

        #endregion Method private

        #region Method With Native Method

        /// <summary>
        /// Dll Import
        /// </summary>
        internal class NativeMethods
        {
            /// <summary>
            /// Get printer information using SNMP protocol
            /// </summary>
            /// <param name="listPrinterInfo">List printer information</param>
            /// <param name="sSysOIDList">Sysoid list</param>
            /// <param name="count">Count</param>
            /// <param name="snmpVersion">SNMP version</param>
            /// <param name="sIPAddress">IP Address</param>
            /// <param name="sCommunityName">Community name</param>
            /// <param name="accessDeviceType">Access device type</param>
            [DllImport("modules\\PrinterSearchDLL.dll", EntryPoint = "SNMPSearchPrinterEx", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, PreserveSig = false)]
            private static extern void SNMPSearchPrinterEx([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)]out string[] listPrinterInfo, string[] sSysOIDList, int count, int snmpVersion, string sIPAddress, string sCommunityName, int accessDeviceType);

            /// <summary>
            /// Find or watching number devices can be found
            /// </summary>
            /// <param name="expectedTime">time watching</param>
            /// <param name="sCommunityName">community name</param>
            [DllImport("modules\\PrinterSearchDLL.dll", EntryPoint = "FindDeviceMultiTime", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, PreserveSig = false)]
            private static extern void FindDeviceMultiTime([MarshalAs(UnmanagedType.I4)]out int expectedTime, string sCommunityName);

            /// <summary>
            /// Find printers
            /// </summary>
            /// <param name="listPrinterInfo">list printer information</param>
            /// <param name="sSysOIDList">sysoid list</param>
            /// <param name="count">number items count</param>
            /// <param name="sCommunityName">community name</param>
            [DllImport("modules\\PrinterSearchDLL.dll", EntryPoint = "FindDeviceMulti", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, PreserveSig = false)]
            private static extern void FindDeviceMulti([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)]out string[] listPrinterInfo, string[] sSysOIDList, int count, string sCommunityName);

            /// <summary>
            /// Get Driver Version ( USB Only )
            /// </summary>
            /// <param name="lstDriverName">List Driver Version</param>
            [DllImport("modules\\PrinterSearchDLL.dll", EntryPoint = "GetVersionDriver", CallingConvention = CallingConvention.Cdecl, PreserveSig = false)]
            private static extern void GetVersionDriver([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)]out string[] lstDriverName);

            /// <summary>
            /// Find printers
            /// </summary>
            /// <param name="listPrinterInfo">list printer information</param>
            /// <param name="sSysOIDList">sysoid list</param>
            /// <param name="count">number items count</param>
            /// <param name="sCommunityName">community name</param>
            public static void FindDeviceMultiMethods([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)]out string[] listPrinterInfo, string[] sSysOIDList, int count, string sCommunityName)
            {
                Logger.WriteDebugging("START");
                try
                {
                    FindDeviceMulti(out listPrinterInfo, sSysOIDList, count, sCommunityName);
                }
                catch (COMException ex)
                {
                    // May show an error popup and throw TaskCanceledException; in that case
                    // listPrinterInfo is never set here and the exception reaches the caller.
                    DefineExceptionToSNMPSearchPrinterMethods(ex);
                    Logger.WriteError(ex, false);
                    // A not-found HRESULT ends up here and leaves the result null, which
                    // GetListPrinterInfo treats as an empty list.
                    listPrinterInfo = null;
                }

                Logger.WriteDebugging("END");
            }

            /// <summary>
            /// Find or watching number device can be found
            /// </summary>
            /// <param name="communityName">community name</param>
            /// <returns>return number time search</returns>
            public static int FindDeviceSNMPMultiTimeEx(string communityName)
            {
                Logger.WriteDebugging("START");
                try
                {
                    int expectedTime;
                    FindDeviceMultiTime(out expectedTime, communityName);
                    Logger.WriteDebugging("END");
                    return expectedTime;
                }
                catch (COMException ex)
                {
                    Logger.WriteError(ex, false);
                    // A failed time estimate gives 0, which the caller raises to
                    // MinimumSearchTimeInMillisec.
                    return 0;
                }
            }

            /// <summary>
            /// Get Driver Version (USB Only)]
            /// </summary>
            /// <param name="lstDriverName">list version driver name</param>
            public static void GetVersionDriverMethods([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)]out string[] lstDriverName)
            {
                GetVersionDriver(out lstDriverName);
            }

            /// <summary>
            /// Process hresult error code COMEXCEPTION
            /// </summary>
            /// <param name="e">CommException object</param>
            private static void DefineExceptionToSNMPSearchPrinterMethods(COMException e)
            {
                // This HRESULT is only logged as printer not found; no popup or analytics event is
                // sent for it.
                if (e.HResult == -2147467259)
                {
                    Logger.WriteDebugging("Printer not found");
                    return;
                }

                // The code is the HRESULT in upper-case hex, e.g. -2147024894 becomes "80070002"
                // and the reported code becomes "APP-W80070002".
                var hresultHex = string.Format("{0:X}", e.HResult);
                string errorExceptionCode = string.Format(CultureInfo.InvariantCulture, "APP-W{0}", hresultHex);
                Logger.WriteGASendEvent("ExceptionError", errorExceptionCode, errorExceptionCode, GAConstants.GANUMBER);
                Logger.WriteInfo("Search printer exceptions: APP-W{0}", hresultHex);
                Logger.WriteDebugging("Search printer exceptions: APP-W{0}", hresultHex);
                Logger.WriteException(e, true, false);
                ShowMessageException(errorExceptionCode);
                // Ends the search as cancelled after the user has already been told of the error.
                throw new TaskCanceledException();
            }
        }
        #endregion

        #region Method Get List
        /// <summary>
        /// Convert the printer information returned by the search into search results
        /// </summary>
        /// <param name="listPrinterInfo">list printer information</param>
        /// <returns>list printer information after finish</returns>
        private static List<SNMPSearchResult> GetListPrinterInfo(string[] listPrinterInfo)
        {
            Logger.WriteDebugging("START");
            List<SNMPSearchResult> listSearchResults = new List<SNMPSearchResult>();
            if (listPrinterInfo == null || listPrinterInfo.Length == 0)
            {
                return listSearchResults;
            }

            // The native list holds flat triples of location, sysOID and IP address. A length that
            // is not a multiple of 3 makes ElementAt throw on the last partial entry.
            for (int i = 0; i < listPrinterInfo.Length; i += 3)
            {
                SNMPSearchResult searchResult = new SNMPSearchResult
                {
                    SysLocation = listPrinterInfo.ElementAt(i),
                    SysOID = listPrinterInfo.ElementAt(i + 1),
                    IPAddress = listPrinterInfo.ElementAt(i + 2)
                };
                listSearchResults.Add(searchResult);
            }

            Logger.WriteDebugging("listSearchResults : {0}", listSearchResults.Count);
            Logger.WriteDebugging("END");
            return listSearchResults;
        }

        /// <summary>
        /// Get printer information from PrinterSearchDLL
        /// </summary>
        /// <param name="listSearchResults">list search result</param>
        /// <param name="searchInfos">list printer to search</param>
        private async static Task GetListPrinterInfoFromAdapterAsync(List<SNMPSearchResult> listSearchResults, Collection<DeviceModelConfig> searchInfos)
        {
            var communityName = DiscoveryServiceFactory.Create().CommunityName;
            int iCountIds = 0;
            var lstsysoidsearch = searchInfos.Select(x => x.SysOID);
            // Sized to the full count, so null sysOIDs are skipped and leave trailing null slots.
            // The whole array length, nulls included, is passed to the native call.
            string[] sSysOIdList = new string[lstsysoidsearch.Count()];

            foreach (var id in lstsysoidsearch)
            {
                if (id != null && iCountIds < lstsysoidsearch.Count())
                {
                    sSysOIdList.SetValue(id, iCountIds);
                    ++iCountIds;
                }
            }

            // The community name is cut to 255 characters before either native call uses it.
            CheckCommunityName(ref communityName);
            int searchTime = FindDeviceSNMPMultiTime(communityName);
            using (var timer = new System.Timers.Timer())
            {
                // Integer division by 99 ticks, e.g. 5000 ms gives a 50 ms interval, so the bar
                // reaches 99 about when the estimate runs out.
                timer.Interval = Math.Max(searchTime, MinimumSearchTimeInMillisec) / ProgressBarTemporaryMax;
                // Ticks fire on thread-pool threads while the native search blocks this one.
                timer.Elapsed += new ElapsedEventHandler(Timer_Tick);
                timer.Start();
                string[] listPrinterInfo;
                NativeMethods.FindDeviceMultiMethods(out listPrinterInfo, sSysOIdList, sSysOIdList.Length, communityName);
                listSearchResults.AddRange(GetListPrinterInfo(listPrinterInfo));
                // Set before the timer stops, so a late tick sees 100 and leaves it there.
                lock (ProgressLock)
                {
                    DiscoveryServiceFactory.Create().Progress = Constants.PROGRESS_MAX;
                }

                timer.Stop();
                // The short pause keeps the full bar visible before results are shown.
                await Task.Delay(100).ConfigureAwait(false);
            }
        }

        #endregion Method Get List

        #region Method Other
        /// <summary>
        /// Control progress bar
        /// </summary>
        /// <param name="sender">send progress</param>
        /// <param name="e">time count</param>
        private static void Timer_Tick(object sender, ElapsedEventArgs e)
        {
            // Read and write are one step under the lock, so overlapping ticks each add 1.
            lock (ProgressLock)
            {
                int progress = DiscoveryServiceFactory.Create().Progress;
                if (progress < ProgressBarTemporaryMax)
                {
                    DiscoveryServiceFactory.Create().Progress = progress + 1;
                }
            }
        }

        /// <summary>
        /// Find Device SNMP Multi Time
        /// </summary>
        /// <param name="communityName">Community name</param>
        /// <returns>Time</returns>
        private static int FindDeviceSNMPMultiTime(string communityName)
        {
            return NativeMethods.FindDeviceSNMPMultiTimeEx(communityName);
        }

        /// <summary>
        /// Check community name over 255
        /// </summary>
        /// <param name="communityName">community name</param>
        private static void CheckCommunityName(ref string communityName)
        {
            // Counts UTF-16 chars; a null community name throws here.
            if (communityName.Count() > 255)
            {
                communityName = communityName.Substring(0, 255);
            }
            else
            {
                Logger.WriteDebugging(string.Empty, communityName);
            }
        }

        #endregion
    }
}
