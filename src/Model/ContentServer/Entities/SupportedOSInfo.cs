using System.Xml.Serialization;

namespace Install.Model.ContentServer.Entities
{
    /// <summary>
    /// Windows versions supported: XML elements Server, oldestOS, lastestOS.
    /// </summary>
    public class SupportedOSInfo
    {
        /// <summary>
        /// Whether Windows Server is supported.
        /// </summary>
        [XmlElement("Server")]
        public bool IsServerSupported { get; set; }

        /// <summary>
        /// Oldest supported version.
        /// </summary>
        [XmlElement("oldestOS")]
        public OSVersion OldestOS { get; set; }

        /// <summary>
        /// Latest supported version.
        /// </summary>
        [XmlElement("lastestOS")]
        public OSVersion LatestOS { get; set; }
    }
}
