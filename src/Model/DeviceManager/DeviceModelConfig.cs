/*
 * Pairs a device ID and a sysOID with the DeviceModelInfo that describes the model, as a
 * change-notifying object built on PropertyChangedBase. Values are set either through the
 * three-argument constructor or, after the parameterless one, through the properties.
 */
namespace Install.Model.DeviceManager
{
    using Common;
    using Common.Log;
    using Install.Model.ContentDataStorage;
    using Properties;
    using System.Xml.Serialization;

    public class DeviceModelConfig : PropertyChangedBase
    {
        /// <summary>
        /// Backing fields; each setter below assigns one and then raises a change notification,
        /// even when the new value equals the old one.
        /// </summary>
        private string deviceID;
        private string sysOID;
        private DeviceModelInfo modelinfo;

        #region Property

        /// <summary>
        /// Gets or sets device id
        /// </summary>
        public string DeviceID
        {
            get
            {
                return this.deviceID;
            }

            set
            {
                this.deviceID = value;
                this.OnPropertyChanged("deviceID");
            }
        }

        /// <summary>
        /// Gets or sets sysOID
        /// </summary>
        public string SysOID
        {
            get
            {
                return this.sysOID;
            }

            set
            {
                this.sysOID = value;
                this.OnPropertyChanged("sysOID");
            }
        }
        /// <summary>
        /// Gets or sets modelinfo
        /// </summary>
        public DeviceModelInfo Modelinfo
        {
            get
            {
                return this.modelinfo;
            }

            set
            {
                this.modelinfo = value;
                this.OnPropertyChanged("modelinfo");
            }
        }

        #endregion

        /// <summary>
        /// Assigns through the properties rather than the fields, so each of the three values
        /// raises its own notification; no argument is checked, so nulls are stored as given.
        /// </summary>
        public DeviceModelConfig(string devid, string sysoid, DeviceModelInfo modelinfo)
        {
            Logger.WriteDebugging("START");
            this.DeviceID = devid;
            this.SysOID = sysoid;
            this.Modelinfo = modelinfo;
            Logger.WriteDebugging("END");
        }

        public DeviceModelConfig()
        {

        }
    }
}
