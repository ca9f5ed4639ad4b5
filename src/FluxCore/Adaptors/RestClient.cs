using System;
using System.Collections.Generic;
using RestSharp;
using UnityEngine;

namespace FluxCore.Adaptors
{
    /// <summary>
    /// Client of the content server over RestSharp 106. The URL that the code names is never
    /// called: requests go to the server named by the environment variable CONTENT_SERVER_URL,
    /// or to this machine (DefaultUrl) when it is not set.
    /// </summary>
    public class RestClient : RestSharp.RestClient
    {
        public const string UrlVariable = "CONTENT_SERVER_URL";
        public const string DefaultUrl = "http://127.0.0.1:8780";

        public RestClient(string namedUrl) : base(ServerUrl())
        {
        }

        public static string ServerUrl()
        {
            var url = Environment.GetEnvironmentVariable(UrlVariable);
            return string.IsNullOrEmpty(url) ? DefaultUrl : url;
        }

        /// <summary>
        /// Sends the request and hands the response to callback on the next frame, on the player
        /// loop's thread (game code is not thread-safe), as Unity's main-thread context would.
        /// </summary>
        public RestRequestAsyncHandle ExecuteAsync(IRestRequest request, Action<IRestResponse> callback)
        {
            IRestResponse response = Execute(request);
            Callbacks.Queue(() => callback(response));
            return new RestRequestAsyncHandle();
        }

        /// <summary>
        /// Sends the request with a timeout (milliseconds) and hands the response to callback.
        /// </summary>
        public RestRequestAsyncHandle realExecuteAsync(IRestRequest request, int timeout, Action<IRestResponse> callback)
        {
            request.Timeout = timeout;
            return ExecuteAsync(request, callback);
        }

        /// <summary>Runs the queued response callbacks in its next Update.</summary>
        private class Callbacks : MonoBehaviour
        {
            private static Callbacks _instance;
            private readonly Queue<Action> _queue = new Queue<Action>();

            public static void Queue(Action action)
            {
                if (_instance == null)
                {
                    var go = new GameObject("RestClientCallbacks");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<Callbacks>();
                }
                _instance._queue.Enqueue(action);
            }

            private void Update()
            {
                for (int n = _queue.Count; n > 0; n--)
                {
                    _queue.Dequeue()();
                }
            }
        }
    }
}
