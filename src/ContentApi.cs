/*
 * Wraps content endpoints in a requester for each kind of content. ContentApiRequester packs a
 * type, name and payload into a ContentApiData envelope as JSON and passes it on to
 * GenericBackendHelper. LevelApiRequester turns loose string filters into query pairs and calls
 * ContentLevelHelper, which maps level create, read, update and delete onto BaseContentHelper
 * paths under the levels endpoint and unwraps each response envelope. CutsceneApiRequester keeps
 * its own RestClient and builds cutscene requests directly, decoding replies with Newtonsoft.Json
 * and passing error bodies to the caller. Level can also turn itself into a LevelInfo.
 */
using System;
using System.Collections.Generic;
using FluxCore;
using FluxCore.Adaptors;
using JetBrains.Annotations;
using Match3;
using Newtonsoft.Json;
using UnityEngine;

public class ContentApiRequester<T> {
    /// <summary>
    /// Static, so every ContentApiRequester of the same T shares one helper; each closed generic
    /// type gets its own.
    /// </summary>
    private static readonly GenericBackendHelper _backendApi = new GenericBackendHelper();

    public void Create(string type, string name, T data, Action<string> callback) {
        // Create and Update serialize the same envelope and differ only in the helper call they
        // make.
        var s = Newtonsoft.Json.JsonConvert.SerializeObject(new ContentApiData<T>(type, name, data));
        _backendApi.Post(s, callback);
    }

    /// <summary>
    /// name and callback are passed through unchanged and both default to null.
    /// </summary>
    public void Read(string type, string name = null, Action<string> callback = null) {
        _backendApi.Get(type, name, callback);
    }

    public void Update(string type, string name, T data, Action<string> callback) {
        var s = Newtonsoft.Json.JsonConvert.SerializeObject(new ContentApiData<T>(type, name, data));
        _backendApi.Put(s, callback);
    }

    public void Delete(string type, string name, Action<string> callback) {
        _backendApi.Delete(type, name, callback);
    }


}

public class LevelApiRequester {

    private readonly ContentLevelHelper _backendApi = new ContentLevelHelper();

    /// <summary>
    /// levelNo must parse as an integer or int.Parse throws before any request is made; the name
    /// becomes "level" plus the number, status is set to 1, and server errors are only logged.
    /// </summary>
    public void Create(string levelNo, string type, string group, string owner, string difficulty, LevelData data, Action<Level> callback) {
        var level = new Level(int.Parse(levelNo), owner, "level" + levelNo, type, group, 1, difficulty, data);
        _backendApi.Post(level, callback, error => Debug.LogError(error));
    }

    /// <summary>
    /// Builds alternating key and value entries, skipping empty filters.
    /// </summary>
    public void Read(string levelNo, string type, string group, string owner, string difficulty, Action<List<Level>> callback) {
        // Example: levelNo "12" and type "event" with the other filters empty give
        // ["levelNo","12","type","event"], sent as levelNo=12 and type=event; with every filter
        // empty no query parameters are added.
        var queries = new List<string>();
        if (!string.IsNullOrEmpty(levelNo)) {
            queries.Add("levelNo");
            queries.Add(levelNo);
        }
        if (!string.IsNullOrEmpty(owner)) {
            queries.Add("owner");
            queries.Add(owner);
        }
        if (!string.IsNullOrEmpty(type)) {
            queries.Add("type");
            queries.Add(type);
        }
        if (!string.IsNullOrEmpty(group)) {
            queries.Add("group");
            queries.Add(group);
        }
        if (!string.IsNullOrEmpty(difficulty)) {
            queries.Add("difficulty");
            queries.Add(difficulty);
        }

        _backendApi.Get(callback, null, queries.ToArray());
    }

    public void Read(int id, Action<Level> callback) {
        _backendApi.Get(id, callback, null);
    }

    public void Update(int id, Level data, Action<Level> callback) {
        // The whole Level is sent as the PUT body to the path for this id; errors are only logged.
        _backendApi.Put(id, data, callback, error => Debug.LogError(error));
    }
}

/// <summary>
/// Envelope for the generic content API holding a type, an item name and the payload.
/// </summary>
public class ContentApiData<T2> {
    public string type;
    public string itemId;
    public T2 data;

    public ContentApiData() { }

    public ContentApiData(string type, string itemId, T2 data) {
        this.type = type;
        this.itemId = itemId;
        this.data = data;
    }
}

/// <summary>
/// Each wrapper calls the BaseContentHelper method of the same verb with a response envelope type
/// and hands only its data field to the callback; Get calls go through the base queue, the others
/// do not.
/// </summary>
public class ContentLevelHelper : BaseContentHelper{
    /// <summary>
    /// Collection path; calls for one level append a slash and the id to the same path written out
    /// in full.
    /// </summary>
    private static readonly string BaseEndPoint = "/editor/levels";

    public void Get(int id,Action<Level> callback, Action<string> error, params string[] queryList) {
        Get<LevelResponse>("/editor/levels/"+id, (lr) =>
        {
            callback(lr.data);
        }, error, queryList);
    }

    public void Get(Action<List<Level>> callback, Action<string> error, params string[] queryList) {
        Get<LevelListResponse>(BaseEndPoint, (lr) =>
        {
            callback(lr.data);
        }, error, queryList);
    }

    public void Post(Level PostBody, Action<Level> callback, Action<string> error, params string[] queryList) {
        Post<LevelResponse>(BaseEndPoint, PostBody, (lr) =>
        {
            callback(lr.data);
        }, error, queryList);
    }

    public void Put(int id, Level PostBody, Action<Level> callback, Action<string> error, params string[] queryList) {
        Put<LevelResponse>("/editor/levels/"+id, PostBody, (levelResponse) =>
        {
            callback(levelResponse.data);
        }, error, queryList);
    }

    public void Delete(int id, Action<string> callback, Action<string> error, params string[] queryList) {
        // Delete hands the envelope's message string to the callback instead of data.
        Delete<CommonResponse>("/editor/levels/"+id, (lr) =>
        {
            callback(lr.message);
        }, error, queryList);
    }
}

public class Level {
    public int id;
    public int levelNo;
    public int loadingHintId;
    public string owner;
    public string name;
    public string type;
    public string group;
    public int status;
    public string difficulty;
    public long updatedAt;
    public LevelData data;


    public Level() { }

    /// <summary>
    /// id, loadingHintId and updatedAt are not set here and stay zero.
    /// </summary>
    public Level(int levelNo, string owner, string name, string type, string group, int status, string difficulty, LevelData data) {
        this.levelNo = levelNo;
        this.owner = owner;
        this.name = name;
        this.type = type;
        this.group = group;
        this.status = status;
        this.difficulty = difficulty;
        this.data = data;
    }

    /// <summary>
    /// Copies the shared fields and converts the type and difficulty strings through ToEnum,
    /// passing LevelType.Master and LevelDifficultyType.NormalLevel as its argument.
    /// </summary>
    public LevelInfo GetLevelInfo() {
        return new LevelInfo() {
            id = id,
            levelNo = levelNo,
            name = name,
            owner = owner,
            status = status,
            group = group,
            loadingHintId = loadingHintId,
            updatedAt = updatedAt,
            type = type.ToEnum(LevelType.Master),
            difficultyType = difficulty.ToEnum(LevelDifficultyType.NormalLevel),
        };
    }
}

public class LevelResponse : CommonResponse {
    /// <summary>
    /// CanBeNull marks that data may be absent, so callbacks fed from this field can receive null.
    /// </summary>
    [CanBeNull]
    public Level data;
}

public class LevelListResponse : CommonResponse {
    [CanBeNull]
    public List<Level> data;
};

/// <summary>
/// Builds cutscene requests itself on a private RestClient rather than through BaseContentHelper,
/// so these calls are not queued or capped.
/// </summary>
public class CutsceneApiRequester {
    
    private const string BasePath = "https://content.example";
    private RestClient _restClient = new RestClient(BasePath);
    private const string ApiPath = "/editor/cutscenes";

    public void Create(CutsceneData cutsceneData, Action<CutsceneData> onSucces, Action<string> onError) {
        var restRequest = new RestRequest(ApiPath, Method.POST);
        restRequest.AddParameter("application/json", JsonConvert.SerializeObject(cutsceneData), ParameterType.RequestBody);
        // A status below 400 counts as success and the reply is decoded as a CutsceneResponse;
        // otherwise the raw body goes to onError.
        _restClient.realExecuteAsync(restRequest, Int32.MaxValue, response => {
            if ((int) response.StatusCode < 400) {
                onSucces(JsonConvert.DeserializeObject<CutsceneResponse>(response.Content).data);
            }
            else {
                onError(response.Content);
            }
        });
    }

    public void Read(Action<List<CutsceneData>> onSucces, Action<string> onError) {
        var restRequest = new RestRequest(ApiPath, Method.GET);
        _restClient.realExecuteAsync(restRequest, Int32.MaxValue, response => {
            if ((int) response.StatusCode < 400) {
                onSucces(JsonConvert.DeserializeObject<CutsceneListResponse>(response.Content).data);
            }
            else {
                onError(response.Content);
            }
        });
    }

    /// <summary>
    /// Filters by a single query pair and returns only the first matching cutscene.
    /// </summary>
    public void Read(string key, string value, Action<CutsceneData> onSucces, Action<string> onError) {
        var restRequest = new RestRequest(ApiPath, Method.GET);
        restRequest.AddQueryParameter(key, value);
        _restClient.realExecuteAsync(restRequest, Int32.MaxValue, response => {
            // Any failure in this block ends in onError with the raw body: a status of 400 or
            // more, a decode error, an empty or null list at index 0, or an exception thrown by
            // onSucces itself.
            try {
                if ((int) response.StatusCode >= 400) {
                    throw new Exception("Status code is :" + response.StatusCode);
                }
                onSucces(JsonConvert.DeserializeObject<CutsceneListResponse>(response.Content).data[0]);
            }
            catch (Exception) {
                onError(response.Content);
            }
        });
    }
    
    public void Update(CutsceneData cutsceneData, Action<CutsceneData> onSucces, Action<string> onError) {
        // The path is built from cutsceneData.id, and the same object is sent as the body.
        var restRequest = new RestRequest("/editor/cutscenes/" + cutsceneData.id, Method.PUT);
        restRequest.AddParameter("application/json", JsonConvert.SerializeObject(cutsceneData), ParameterType.RequestBody);
        _restClient.realExecuteAsync(restRequest, Int32.MaxValue, response => {
            if ((int) response.StatusCode < 400) {
                onSucces(JsonConvert.DeserializeObject<CutsceneResponse>(response.Content).data);
            }
            else {
                onError(response.Content);
            }
        });
    }

    public void Delete(int id, Action<CutsceneData> onSucces, Action<string> onError) {
        // Delete also decodes a CutsceneResponse and passes its data to onSucces.
        var restRequest = new RestRequest("/editor/cutscenes/" + id, Method.DELETE);
        _restClient.realExecuteAsync(restRequest, Int32.MaxValue, response => {
            if ((int) response.StatusCode < 400) {
                onSucces(JsonConvert.DeserializeObject<CutsceneResponse>(response.Content).data);
            }
            else {
                onError(response.Content);
            }
        });
    }
}

public class CutsceneResponse : CommonResponse {
    public CutsceneData data;
}

public class CutsceneListResponse : CommonResponse {
    public List<CutsceneData> data;
}
