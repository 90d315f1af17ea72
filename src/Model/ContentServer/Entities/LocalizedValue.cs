using System.Xml.Serialization;

namespace Install.Model.ContentServer.Entities
{
    /// <summary>
    /// A text in one language: &lt;LocalizedValue locale="en-US"&gt;text&lt;/LocalizedValue&gt;.
    /// </summary>
    public class LocalizedValue
    {
        /// <summary>
        /// Culture name (en-US) or language (en).
        /// </summary>
        [XmlAttribute]
        public string locale { get; set; }

        /// <summary>
        /// The text.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }
}
