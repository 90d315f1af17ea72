using System.Collections.Generic;

namespace Install.Model.ContentServer.Entities
{
    /// <summary>
    /// A product's ModuleList.xml: root element ModuleList, one ModuleItem element each.
    /// </summary>
    public class ModuleList : List<ModuleItem>
    {
    }
}
