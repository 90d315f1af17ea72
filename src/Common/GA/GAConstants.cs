using System;

namespace Install.Common.GA
{
    /// <summary>
    /// Google Analytics includes constant
    /// </summary>
    internal static class GAConstants
    {
        /// <summary>
        /// Include ViewName word
        /// </summary>
        public const string View = "View";
        /// <summary>
        /// Google Analytics Develop AppName
        /// </summary>
        public const string AppNameDebug = "Easy Setup(Develop)";

        /// <summary>
        /// Google Analytics Release AppName
        /// </summary>
        public const string AppNameRelease = "Easy Setup(Release)";


        #region ViewName

        /// <summary>
        /// SelectPrinterView
        /// </summary>
        public const string SELECTPRINTERVIEW = "SELECT_PRINTER";

        /// <summary>
        /// SearchDetailsView
        /// </summary>
        public const string SEARCHDETAILS = "SEARCH_DETAILS";

        /// <summary>
        /// AddPrinterView
        /// </summary>
        public const string ADDPRINTER = "ADD_PRINTER";

        /// <summary>
        /// SleceSwView
        /// </summary>
        public const string SELECTSW = "SELECT_SW";

        /// <summary>
        /// DriverView
        /// </summary>
        public const string DRIVERADD = "DRIVER_ADD";

        /// <summary>
        /// InstallContent
        /// </summary>
        public const string INSTALLCONTENT = "INSTALL_CONTENT";

        /// <summary>
        /// InstallProgressView
        /// </summary>
        public const string INSTALLPROGRESS = "INSTALL_PROGRESS";

        /// <summary>
        /// InstallFinishView
        /// </summary>
        public const string INSTALLFINISH = "INSTALL_FINISH";
        #endregion


        #region EventName

        /// <summary>
        /// Search PC
        /// </summary>
        public const string PRINTERSEARCH = "PrinterSearch";

        /// <summary>
        /// Select Printer
        /// </summary>
        public const string SELECTPRINTER = "SelectPrinter";

        /// <summary>
        /// Found
        /// </summary>
        public const string FOUND = "Found";

        /// <summary>
        /// Not Found
        /// </summary>
        public const string NOTFOUND = "Not Found";

        /// <summary>
        /// Switch Automatic
        /// </summary>
        public const string RESOURCEAUTO = "Resource Auto";

        /// <summary>
        /// Switch Manole
        /// </summary>
        public const string RESOURCEMANUAL = "Resource Manual";

        /// <summary>
        /// Select modle
        /// </summary>
        public const string SELECTFUNCTION = "SelectFunction";

        #region SelectFunction
        /// <summary>
        /// default
        /// </summary>
        public const string DEFAULT = "Default";

        /// <summary>
        /// change
        /// </summary>
        public const string CHANGE = "Change";

        /// <summary>
        /// initial
        /// </summary>
        public const string INITIAL = "Initial";
        #endregion

        #region IntallProgress
        /// <summary>
        /// Retry
        /// </summary>
        public const string RETRY = "Retry";

        /// <summary>
        /// Detail
        /// </summary>
        public const string DETAIL = "Detail";

        /// <summary>
        /// Manual
        /// </summary>
        public const string MANUAL = "Manual";

        /// <summary>
        /// Succeed download
        /// </summary>
        public const string FINISHDOWNLOAD = "Finish Download";

        /// <summary>
        /// Fail download
        /// </summary>
        public const string FAILDOWNLOAD = "Fail Download";

        /// <summary>
        /// Cancel download
        /// </summary>
        public const string CANCELDOWNLOAD = "Cancel Download";

        /// <summary>
        /// Finish Install
        /// </summary>
        public const string FINISHINSTALL = "Finish Install";

        /// <summary>
        /// Fail Install(*errorID)
        /// </summary>
        public const string FAILINSTALL = "Fail Install({0})";
        #endregion

        #region IintallFinish
        /// <summary>
        /// Succeed all
        /// </summary>
        public const string ALLSUCCEED = "All Succeed";

        /// <summary>
        /// Fail
        /// </summary>
        public const string HASFAILED = "Has Failed";

        /// <summary>
        /// Canceled
        /// </summary>
        public const string CANCELED = "Canceled";

        /// <summary>
        /// Value used for an exception error, grouped with the install-finish results. Unlike
        /// FAILINSTALL it takes no placeholder, so it is sent as the string stands and no error ID
        /// is added to it.
        /// </summary>
        public const string EXCEPTIONERROR = "ExceptionError";
        #endregion
        #endregion

        #region LabelName

        /// <summary>
        /// Second
        /// </summary>
        public const string SECOND = "(sec)";
        #endregion

        #region CategoryName

        /// <summary>
        /// measure
        /// </summary>
        public const string TIMEMEASURE = "Time measure";
        #endregion

        #region Variable

        #region FirstImagePush

        /// <summary>
        /// Abandon
        /// </summary>
        public const string ABANDON = "Abandon";

        /// <summary>
        /// Accomplish
        /// </summary>
        public const string ACCOMPLISH = "Accomplish";
        #endregion

        #region DriverSupport
        /// <summary>
        /// Recomanded
        /// </summary>
        public const string RECOMANDED = "Recomanded";

        /// <summary>
        /// Deprecation
        /// </summary>
        public const string DEPRECATION = "Deprecation";
        #endregion

        #region SearchDetails
        /// <summary>
        /// dash
        /// </summary>
        public const string DASH = "-";
        #endregion

        #endregion

        #region OtherSystem

        /// <summary>
        /// GANum
        /// </summary>
        public const Int32 GANUMBER = 1;
        #endregion


        /// <summary>
        /// PurchaseInfomation file
        /// </summary>
        public const string LOGINFO = "LogInfo";

        /// <summary>
        /// ApplicationName
        /// </summary>
        public const string APPLICATIONNAME = "ApplicationName";

        /// <summary>
        /// Common
        /// </summary>
        public const string COMMON = "Common";
    }
}
