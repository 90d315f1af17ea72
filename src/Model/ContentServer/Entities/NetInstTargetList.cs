using System.Collections.Generic;

namespace Install.Model.ContentServer.Entities
{
    /// <summary>
    /// The products (model groups) the server offers: Products/TargetProductList.xml on the
    /// server, NetInstTargetList.xml in the dummy data. Root element NetInstTargetList, one
    /// Product element each.
    /// </summary>
    public class NetInstTargetList : List<Product>
    {
    }
}
