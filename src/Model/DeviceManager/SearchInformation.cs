/*
 * Holds the ID, printer name, device ID, sysOID and destination that describe one printer, with a
 * constructor that fills and logs all five.
 */
namespace Install.Model.DeviceManager
{
    using Common.Log;

    public class SearchInformation
    {
        public SearchInformation(string id, string printerName, string deviceID, string sysOId, Common.Destination destination)
        {
            Logger.WriteDebugging("START");
            this.ID = id;
            this.PrinterName = printerName;
            this.DeviceID = deviceID;
            this.SysOId = sysOId;
            this.PrinterDestination = destination;
         
            // Logs the values after assignment, so the debug line shows exactly what the instance
            // holds.
            Logger.WriteDebugging("Print : {0},{1},{2},{3},{4}", ID, PrinterName, DeviceID, SysOId, PrinterDestination);
            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// Sets nothing; callers fill the properties afterwards.
        /// </summary>
        public SearchInformation()
        {

        }

        public string ID { get; set; }

        public string PrinterName { get; set; }

        public string DeviceID { get; set; }

        public string SysOId { get; set; }

        public Common.Destination PrinterDestination { get; set; }
    }
}
