/*
 * Adapts requests built with this namespace's Method and ParameterType onto RestSharp's request
 * type, converting each enum when the request is constructed or a parameter is added.
 */
namespace FluxCore.Adaptors
{
    /// <summary>
    /// A request to the content server: a RestSharp request made with this namespace's Method and
    /// ParameterType.
    /// </summary>
    public class RestRequest : RestSharp.RestRequest
    {
        public RestRequest(string resource, global::FluxCore.Adaptors.Method method) : base(resource, ToRestSharp(method))
        {
        }

        public void AddParameter(string name, object value, ParameterType type)
        {
            // Every type other than RequestBody becomes a RestSharp query-string parameter.
            AddParameter(name, value, type == ParameterType.RequestBody ? RestSharp.ParameterType.RequestBody : RestSharp.ParameterType.QueryString);
        }

        private static RestSharp.Method ToRestSharp(global::FluxCore.Adaptors.Method method)
        {
            switch (method)
            {
                case global::FluxCore.Adaptors.Method.POST:
                    return RestSharp.Method.POST;
                case global::FluxCore.Adaptors.Method.PUT:
                    return RestSharp.Method.PUT;
                case global::FluxCore.Adaptors.Method.DELETE:
                    return RestSharp.Method.DELETE;
                // GET, and any value cast from an undefined number, falls back to a RestSharp GET.
                default:
                    return RestSharp.Method.GET;
            }
        }
    }
}
