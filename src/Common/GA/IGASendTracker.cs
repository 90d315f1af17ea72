using System;

namespace Install.Common.GA
{
    /// <summary>
    /// I interface as follows function
    ///・GA tracker manager property send Set
    ///・GA Send of View NameSet
    ///・GA Send Event SET
    ///・GA TimingSet send
    /// </summary>
    public interface IGASendTracker
    {
        /// <summary>
        /// GATracker manager property sendSet method
        /// </summary>
        /// <param name="gaInformation"></param>
        void SendTrackerManager(GAInformation gaInformation);

        /// <summary>
        /// GASet send of ViewName
        /// </summary>
        /// <param name="viewName"></param>
        void SendView(string viewName);

        /// <summary>
        /// GA Eventsending Set
        /// 
        /// </summary>
        /// <param name="category"></param>
        /// <param name="action"></param>
        /// <param name="label"></param>
        /// <param name="value"></param>
        void SendEvent(string category, string action, string label, Int64 value);

        /// <summary>
        /// Timing Set send
        /// </summary>
        /// <param name="time"></param>
        /// <param name="category"></param>
        /// <param name="variable"></param>
        /// <param name="label"></param>
        void SendTiming(TimeSpan time, string category, string variable, string label);
    }
}
