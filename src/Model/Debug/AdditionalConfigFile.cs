/*
 * XML root holding a flag for showing exception messages and a debug module list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Install.Model.Debug
{
    [XmlRoot("root")]
    public class AdditionalConfigFile
    {
        public bool EnableExceptionMsg { get; set; }

        public List<DebugModuleInfo> DebugModuleInfoList { get; set; }
    }
}
