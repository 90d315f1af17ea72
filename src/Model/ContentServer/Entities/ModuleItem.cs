namespace Install.Model.ContentServer.Entities
{
    /// <summary>
    /// One module of a product's module list.
    /// </summary>
    public class ModuleItem
    {
        /// <summary>
        /// The module file, relative to the product folder (server) or to the working
        /// directory (dummy data).
        /// </summary>
        public string ModuleFilePath { get; set; }

        /// <summary>
        /// Whether the module is recommended (checked at first).
        /// </summary>
        public bool IsRecommanded { get; set; }
    }
}
