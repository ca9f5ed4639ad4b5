/*
 * Sends REST calls to one fixed content host and hands each reply to caller callbacks, treating
 * any status below 400 as success. GET requests go through a queue that lets at most ten run at
 * once: GetRaw enqueues, ConsumeQueue starts one, and each finished request lowers the running
 * count and starts the next queued one. Get adds JSON decoding into T on top of GetRaw, while
 * Post, Put and Delete build their request and send it at once, outside the queue. Query
 * parameters arrive as a flat key, value, key, value array, unpacked by AddQueryList.
 */
using System;
using System.Collections.Generic;
using FluxCore;
using FluxCore.Adaptors;
using UnityEngine;

public class BaseContentHelper {
    protected const string BaseUrl = "https://content.example";
    /// <summary>
    /// Cap on queued GET requests in flight at once; only ConsumeQueue checks it.
    /// </summary>
    protected const int MaximumParallelRequest = 10;
    protected RestClient restClient;
    /// <summary>
    /// Number of queued requests started but not yet answered; it is raised before sending and
    /// lowered in the reply callback.
    /// </summary>
    private int _runningRequestCount = 0;
    private Queue<QueueItem> _requestQueue = new Queue<QueueItem>();

    public BaseContentHelper() {
        restClient = new RestClient(BaseUrl);
    }

    public void Get<T>(string path, Action<T> callback, Action<string> error, params string[] queryList) {
        GetRaw(path, (st)=>{ callback(JsonSupport.LoadFromString<T>(st)); }, error, queryList);
    }

    private void ConsumeQueue() {
        // At the cap the item stays in the queue and is picked up when a running request finishes
        // and calls back into this method.
        if (_runningRequestCount >= MaximumParallelRequest) {
            return;
        }
        
        _runningRequestCount++;
        var item = _requestQueue.Dequeue();
        restClient.ExecuteAsync(item.Request, rr => {
            try {
                if ((int) rr.StatusCode < 400) {
                    item.SuccessCallback(rr.Content);
                }
                else {
                    item.ErrorCallback(rr.Content);
                }
            }
            catch (Exception e) {
                Debug.LogException(e);
            }

            _runningRequestCount--;
            // Chains the next queued request from the reply, so a burst of 15 GETs runs 10 at once
            // and starts the remaining 5 one by one as replies arrive.
            if (_requestQueue.Count > 0) {
                ConsumeQueue();
            }
        });

    }

    public void GetRaw(string path, Action<string> callback, Action<string> error, params string[] queryList) {
        var item = new QueueItem() {
            Request = new RestRequest(path, Method.GET),
            SuccessCallback = callback,
            ErrorCallback = error
        };
        item.Request.AddQueryList(queryList);
        _requestQueue.Enqueue(item);
        ConsumeQueue();
    }

    public void Post<T>(string path, object PostBody, Action<T> callback, Action<string> error, params string[] queryList) {
        var restRequest = new RestRequest(path, Method.POST);
        restRequest.AddQueryList(queryList);
        // A null body sends the request with no body; otherwise the object goes out serialized as
        // JSON.
        if (PostBody != null) {
            restRequest.AddParameter("application/json", JsonSupport.Serialize(PostBody), ParameterType.RequestBody);
        }

        // Sent straight to the client, so POST, like PUT and DELETE, does not count against the
        // ten-request cap.
        restClient.ExecuteAsync(restRequest, rr => {
            if ((int) rr.StatusCode < 400) {
                callback(JsonSupport.LoadFromString<T>(rr.Content));
            }
            else {
                error(rr.Content);
            }
        });
    }

    public void Put<T>(string path, object PostBody, Action<T> callback, Action<string> error, params string[] queryList) {
        var restRequest = new RestRequest(path, Method.PUT);
        restRequest.AddQueryList(queryList);
        if (PostBody != null) {
            restRequest.AddParameter("application/json", JsonSupport.Serialize(PostBody), ParameterType.RequestBody);
        }

        restClient.ExecuteAsync(restRequest, rr => {
            if ((int) rr.StatusCode < 400) {
                callback(JsonSupport.LoadFromString<T>(rr.Content));
            }
            else {
                error(rr.Content);
            }
        });
    }
    
    public void Delete<T>(string path, Action<T> callback, Action<string> error, params string[] queryList) {
        var restRequest = new RestRequest(path, Method.DELETE);
        restRequest.AddQueryList(queryList);

        restClient.ExecuteAsync(restRequest, rr => {
            if ((int) rr.StatusCode < 400) {
                callback(JsonSupport.LoadFromString<T>(rr.Content));
            }
            else {
                error(rr.Content);
            }
        });
    }

    /// <summary>
    /// One pending GET with its success and error callbacks, held in the queue until ConsumeQueue
    /// sends it.
    /// </summary>
    private struct QueueItem {
        public RestRequest Request;
        public Action<string> SuccessCallback;
        public Action<string> ErrorCallback;
    }
}

static class RestRequestExt {
    public static void AddQueryList(this RestRequest request, string[] queryList) {
        // Keys sit at even indexes and values at the next index; with an odd count the last entry
        // is dropped, so ["a","1","b"] adds only a=1.
        for (int i = 0; i < queryList.Length / 2; i++) {
            request.AddQueryParameter(queryList[2 * i + 0], queryList[2 * i + 1]);
        }
    }
}

/// <summary>
/// Common envelope of a server reply; subclasses add a typed data field.
/// </summary>
public class CommonResponse {
    public bool error;
    public string message;
}

public class IntListResponse : CommonResponse {
    public List<int> data;
}
