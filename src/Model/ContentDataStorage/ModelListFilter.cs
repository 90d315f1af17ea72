using System;
using System.Collections.ObjectModel;
using System.Linq;
using Install.Common.Log;
using Install.Model.DeviceManager;

namespace Install.Model.ContentDataStorage
{
    /// <summary>
    /// Filters the server's model list for the list of models a printer is added from.
    /// </summary>
    public class ModelListFilter
    {
        /// <summary>
        /// A model that the server lists under several destinations (e.g. NB and NBAP) is kept
        /// once, under the first destination listed; the others are left out.
        /// </summary>
        /// <param name="deviceModelConfigList">the server's model list</param>
        /// <returns>one config per model name</returns>
        public Collection<DeviceModelConfig> DestinationFilter(Collection<DeviceModelConfig> deviceModelConfigList)
        {
            Logger.WriteDebugging("START");
            Collection<DeviceModelConfig> modelList = new Collection<DeviceModelConfig>();
            foreach (DeviceModelConfig config in deviceModelConfigList)
            {
                if (!modelList.Any(x => x.Modelinfo.Model.Equals(config.Modelinfo.Model, StringComparison.OrdinalIgnoreCase)))
                {
                    modelList.Add(config);
                }
            }

            Logger.WriteDebugging("modelList : {0}", modelList.Count);
            Logger.WriteDebugging("END");
            return modelList;
        }
    }
}
