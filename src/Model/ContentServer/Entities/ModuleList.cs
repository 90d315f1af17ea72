using System.Collections.Generic;
using System.Xml.Serialization;

namespace Install.Model.ContentServer.Entities
{
    /// <summary>
    /// A product's ModuleList.xml: root element ModuleList, one ModuleItem element each.
    /// </summary>
    [XmlRoot("ModuleList")]
    public class ModuleList : List<ModuleItem>
    {
    }
}
