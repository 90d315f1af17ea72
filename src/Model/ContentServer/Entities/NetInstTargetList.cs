using System.Collections.Generic;
using System.Xml.Serialization;

namespace Install.Model.ContentServer.Entities
{
    /// <summary>
    /// The products (model groups) the server offers: Products/TargetProductList.xml on the
    /// server, NetInstTargetList.xml in the dummy data. Root element NetInstTargetList, one
    /// Product element each.
    /// </summary>
    [XmlRoot("NetInstTargetList")]
    public class NetInstTargetList : List<Product>
    {
    }
}
