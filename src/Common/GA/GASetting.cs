namespace Install.Common.GA
{
    /// <summary>
    /// Keeps the analytics choice of the user. Logger writes analytics to the GALog only while it is ON.
    /// </summary>
    public class GASetting
    {
        /// <summary>
        /// Gets the analytics settings of this run (OFF until the user agrees on the license page)
        /// </summary>
        public static GAInformation Information { get; } = new GAInformation();

        /// <summary>
        /// Update the analytics choice of the user
        /// </summary>
        /// <param name="status">ON to send analytics, OFF to stop</param>
        public void UpdateGAInfomation(GAStatus status)
        {
            Log.Logger.WriteDebugging("GA status : {0}", status);
            Information.Status = status;
        }
    }
}
