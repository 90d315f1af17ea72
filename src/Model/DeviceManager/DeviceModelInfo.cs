/*
 * Describes one device model by its model name, destination, module path and ModuleCategories
 * value, raising a change notification from PropertyChangedBase whenever a property is set. The
 * Model string is what the printer generators search when they filter their model lists.
 */
namespace Install.Model.DeviceManager
{
    using Common;
    using Common.Log;
    using Install.Model.ContentDataStorage;
    using System.Xml.Serialization;

    public class DeviceModelInfo : PropertyChangedBase
    {
        /// <summary>
        /// Backing fields for the four properties; setters write the field first and only then
        /// notify, so a listener reading the property sees the new value.
        /// </summary>
        private string model;
        private string destination;
        private string modulePath;
        private ModuleCategories category;

        #region Property

        /// <summary>
        /// Gets or sets model
        /// </summary>
        public string Model
        {
            get
            {
                return this.model;
            }

            set
            {
                this.model = value;
                this.OnPropertyChanged("model");
            }
        }

        /// <summary>
        /// Gets or sets destination
        /// </summary>
        public string Destination
        {
            get
            {
                return this.destination;
            }

            set
            {
                this.destination = value;
                this.OnPropertyChanged("destination");
            }
        }

        /// <summary>
        /// Gets or sets modulePath
        /// </summary>
        public string ModulePath
        {
            get
            {
                return this.modulePath;
            }

            set
            {
                this.modulePath = value;
                this.OnPropertyChanged("modulePath");
            }
        }

        /// <summary>
        /// Gets or sets category
        /// </summary>
        public ModuleCategories Category
        {
            get
            {
                return this.category;
            }

            set
            {
                this.category = value;
                this.OnPropertyChanged("category");
            }
        }

        #endregion

        /// <summary>
        /// Goes through each setter in turn, so building an instance this way raises four
        /// notifications; values are stored unchecked, including null strings.
        /// </summary>
        public DeviceModelInfo(string model, string destination, string modulePath, ModuleCategories category)
        {
            Logger.WriteDebugging("START");
            this.Model = model;
            this.Destination = destination;
            this.ModulePath = modulePath;
            this.Category = category;
            Logger.WriteDebugging("END");
        }

        /// <summary>
        /// Leaves every string null and the category at its default enum value until the properties
        /// are set.
        /// </summary>
        public DeviceModelInfo()
        {

        }
    }
}
