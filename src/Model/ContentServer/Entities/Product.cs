using System.Collections.Generic;
using System.Xml.Serialization;

namespace Install.Model.ContentServer.Entities
{
    /// <summary>
    /// A group of models that share destination, supported OS, functions and module list.
    /// </summary>
    public class Product
    {
        /// <summary>
        /// Destination: NB, NBAP, OB or OBAP.
        /// </summary>
        public string Destination { get; set; }

        /// <summary>
        /// Folder under easysetup/Products that holds the product's ModuleList.xml.
        /// </summary>
        public string ModuleListPath { get; set; }

        /// <summary>
        /// Windows versions the product supports.
        /// </summary>
        public SupportedOSInfo OSInfo { get; set; }

        /// <summary>
        /// Functions of the models: Print, Fax, Scan.
        /// </summary>
        [XmlArrayItem("Function")]
        public List<string> FunctionList { get; set; }

        /// <summary>
        /// The models.
        /// </summary>
        public List<ModelInfo> ModelList { get; set; }
    }
}
