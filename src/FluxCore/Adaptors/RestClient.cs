using System;
using RestSharp;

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
        /// Sends the request and hands the response to callback when it arrives.
        /// </summary>
        public RestRequestAsyncHandle ExecuteAsync(IRestRequest request, Action<IRestResponse> callback)
        {
            return ExecuteAsync(request, (response, handle) => callback(response));
        }

        /// <summary>
        /// Sends the request with a timeout (milliseconds) and hands the response to callback.
        /// </summary>
        public RestRequestAsyncHandle realExecuteAsync(IRestRequest request, int timeout, Action<IRestResponse> callback)
        {
            request.Timeout = timeout;
            return ExecuteAsync(request, callback);
        }
    }
}
