using System;

namespace Install.Common.GA
{
    /// <summary>
    /// I interface as follows function
    ///・GA Start the process
    ///・GA Send of ViewSet
    ///・GA Eventsending Set
    /// </summary>
    public interface IGAUtility
    {
        /// <summary>
        /// GASet up has been started
        ///
        /// </summary>
        /// <param name="gaInformation"></param>
        void GA_Start(GAInformation gaInformation);

        /// <summary>
        /// GASet send of ViewName
        /// </summary>
        /// <param name="viewName"></param>
        void GA_SendView(string viewName);

        /// <summary>
        /// GA Eventsending Set
        /// 
        /// </summary>
        /// <param name="category"></param>
        /// <param name="action"></param>
        /// <param name="label"></param>
        /// <param name="value"></param>
        void GA_SendEvent(string category, string action, string label, Int64 value);


        /// <summary>
        /// Timing Set send
        /// </summary>
        /// <param name="time"></param>
        /// <param name="category"></param>
        /// <param name="variable"></param>
        /// <param name="label"></param>
        void GA_SendTiming(TimeSpan time, string category, string variable, string label);
    }
}
