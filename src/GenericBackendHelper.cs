/*
 * Wraps a RestClient for a single content endpoint and sends GET, POST, PUT and DELETE requests.
 * The raw response body string goes to the caller's callback. GET takes optional type and itemId
 * filters as query parameters. POST and PUT send an optional JSON body, and DELETE always sends
 * both filters. Requests run through ExecuteAsync, so callbacks fire after the call returns.
 */
using System;
using com.calnero.puzzlecafe;
using FluxCore.Adaptors;

public class GenericBackendHelper
{
    private const string BaseUrl = "https://cms.example/";
    private const string BaseEndPoint = "/api/contents";

    private const string TYPE = "type";
    private const string ITEMID = "itemId";

    /// <summary>
    /// Created once in the constructor and shared by every request.
    /// </summary>
    public RestClient restClient;
    public GenericBackendHelper()
    {
        restClient = new RestClient(BaseUrl);
    }
    
    public void Get(Action<string> callback)
    {
        Get(null, callback);
    }
    
    public void Get(string type, Action<string> callback)
    {
        Get(type, null, callback);
    }
    
    public void Get(string type, string itemId, Action<string> callback)
    {
        Get(callback, type, itemId);
    }

    /// <summary>
    /// All three public Get overloads end here. The callback comes first so this signature differs
    /// from the public (string, string, Action) one.
    /// </summary>
    private void Get(Action<string> callback, string type = null, string itemId = null)
    {
        RestRequest request = new RestRequest(BaseEndPoint, Method.GET);
        // Null or empty filters are left out, so Get(callback) sends no query string.
        if (!string.IsNullOrEmpty(type))
        {
            request.AddQueryParameter(TYPE, type);
        }
        if (!string.IsNullOrEmpty(itemId))
        {
            request.AddQueryParameter(ITEMID, itemId);
        }
        restClient.ExecuteAsync(request, (rr) =>
        {
            // Only the response body reaches the callback; status and error details are not passed
            // on.
            callback.Invoke(rr.Content);
        });
    }

    public void Post(string PostBody, Action<string> callback)
    {
        RestRequest request = new RestRequest(BaseEndPoint, Method.POST);
        // A null body sends the request with no body, while an empty string is still attached as
        // one.
        if (PostBody != null)
        {
            request.AddParameter("application/json", PostBody, ParameterType.RequestBody);
        }
        restClient.ExecuteAsync(request, (rr) =>
        {
            callback.Invoke(rr.Content);
        });
    }

    public void Put(string PostBody, Action<string> callback)
    {
        RestRequest request = new RestRequest(BaseEndPoint, Method.PUT);
        if (PostBody != null)
        {
            request.AddParameter("application/json", PostBody, ParameterType.RequestBody);
        }
        restClient.ExecuteAsync(request, (rr) =>
        {
            callback.Invoke(rr.Content);
        });
    }

    public void Delete(string type, string itemId, Action<string> callback)
    {
        RestRequest request = new RestRequest(BaseEndPoint, Method.DELETE);
        // Both parameters are added as given, without the empty checks used by Get.
        request.AddQueryParameter(TYPE, type);
        request.AddQueryParameter(ITEMID, itemId);
        restClient.ExecuteAsync(request, (rr) =>
        {
            callback.Invoke(rr.Content);
        });
    }
}
