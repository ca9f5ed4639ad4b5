using System;
using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Lets the player choose between the device's and the cloud's saved data; result gets true to
    /// keep the device's data. Lock/Unlock hold the choice back while a key is locked.
    /// </summary>
    public interface IDataSelectionController
    {
        void Lock(string key);

        void Unlock(string key);

        void DataSelection(Dictionary<string, SerializableData> currentData, Dictionary<string, SerializableData> cloudData, Action<bool> result);
    }
}
