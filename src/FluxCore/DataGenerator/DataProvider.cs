using System;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Reads other users' saved data sections from the backend.
    /// </summary>
    public class DataProvider
    {
        private readonly FluxCoreClient _client;

        public DataProvider(FluxCoreClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Fetches one saved section (e.g. "Common") of a user as JSON; the callback runs only when
        /// the user has that section. Inside a batch the request goes with the batch.
        /// </summary>
        public void getDataByIdAsync(string appuid, string key, Action<string> callback)
        {
            _client.Send(server => server.GetData(appuid, key), data =>
            {
                if (data != null && callback != null)
                {
                    callback(data);
                }
            }, null);
        }
    }
}
