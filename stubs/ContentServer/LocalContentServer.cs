// Stand-in for the content server behind BaseContentHelper and CutsceneApiRequester (the levels and
// cutscenes of the level editor and the cutscene tools, reached with RestSharp). The real server
// cannot be had here. This is a small HTTP server (HttpListener) on 127.0.0.1 at a free port that
// keeps what is posted and answers from it, in the JSON envelope the callers parse
// ({"error":false,"message":...,"data":...}):
//   GET    /editor/levels?levelNo=..&owner=..   items whose fields equal every query value (list)
//   POST   /editor/levels                       stores the body, gives it the next id (and
//                                               updatedAt when the body has one), returns it
//   GET    /editor/levels/{id}                  the item; PUT replaces it, DELETE removes it
// Any other path is a collection of its own the same way (/editor/cutscenes, ...). The start
// (player/) sets CONTENT_SERVER_URL to Url; given a file, the store is kept in it across runs.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ContentServer
{
    public class LocalContentServer : IDisposable
    {
        public const string UrlVariable = "CONTENT_SERVER_URL";

        private readonly HttpListener _listener = new HttpListener();
        private readonly string _storeFile;
        private Dictionary<string, List<JObject>> _collections = new Dictionary<string, List<JObject>>();

        public string Url { get; private set; }

        private LocalContentServer(string storeFile)
        {
            _storeFile = storeFile;
            if (storeFile != null && File.Exists(storeFile))
            {
                _collections = JsonConvert.DeserializeObject<Dictionary<string, List<JObject>>>(File.ReadAllText(storeFile));
            }
        }

        /// <summary>Starts a server on a free port of 127.0.0.1; with a file, the store is read from and saved to it.</summary>
        public static LocalContentServer Start(string storeFile = null)
        {
            var server = new LocalContentServer(storeFile);
            for (int attempt = 0; ; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                server.Url = "http://127.0.0.1:" + port;
                server._listener.Prefixes.Clear();
                server._listener.Prefixes.Add(server.Url + "/");
                try
                {
                    server._listener.Start();
                    break;
                }
                catch (HttpListenerException) when (attempt < 5)
                {
                }
            }
            Task.Run(server.Serve);
            return server;
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                int status;
                string answer;
                lock (_collections)
                {
                    answer = Handle(context.Request.HttpMethod, context.Request.Url.AbsolutePath, context.Request.QueryString, body, out status);
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>Answers one request from the store: the response body, and its status code in status.</summary>
        public string Handle(string method, string path, NameValueCollection query, string body, out int status)
        {
            path = path.TrimEnd('/');
            string last = path.Substring(path.LastIndexOf('/') + 1);
            int id;
            bool hasId = int.TryParse(last, out id);
            string name = hasId ? path.Substring(0, path.LastIndexOf('/')) : path;
            List<JObject> items;
            if (!_collections.TryGetValue(name, out items))
            {
                _collections[name] = items = new List<JObject>();
            }
            JObject item = hasId ? items.FirstOrDefault(i => (int?)i["id"] == id) : null;
            status = 200;
            try
            {
                switch (method)
                {
                    case "GET" when hasId:
                        return item != null ? Answer(item, null) : Fail(404, "not found: " + path, out status);
                    case "GET":
                        return Answer(new JArray(items.Where(i => Matches(i, query))), null);
                    case "POST" when !hasId:
                        item = JObject.Parse(body);
                        item["id"] = items.Count == 0 ? 1 : items.Max(i => (int?)i["id"] ?? 0) + 1;
                        items.Add(Stamp(item));
                        return Save(Answer(item, "created"));
                    case "PUT" when item != null:
                        var replacement = JObject.Parse(body);
                        replacement["id"] = id;
                        items[items.IndexOf(item)] = Stamp(replacement);
                        return Save(Answer(replacement, "updated"));
                    case "DELETE" when item != null:
                        items.Remove(item);
                        return Save(Answer(item, "deleted"));
                    case "DELETE" when !hasId:
                        int removed = items.RemoveAll(i => Matches(i, query));
                        return Save(Answer(null, removed + " deleted"));
                    default:
                        return Fail(hasId ? 404 : 405, method + " " + path + " not served", out status);
                }
            }
            catch (JsonException e)
            {
                return Fail(400, e.Message, out status);
            }
        }

        private static bool Matches(JObject item, NameValueCollection query)
        {
            foreach (string key in query.AllKeys.Where(k => k != null))
            {
                JToken value;
                if (!item.TryGetValue(key, out value) || value.Type == JTokenType.Null || value.ToString() != query[key])
                {
                    return false;
                }
            }
            return true;
        }

        private static JObject Stamp(JObject item)
        {
            if (item.ContainsKey("updatedAt"))
            {
                item["updatedAt"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }
            return item;
        }

        private static string Answer(JToken data, string message)
        {
            return new JObject { ["error"] = false, ["message"] = message, ["data"] = data }.ToString(Formatting.None);
        }

        private static string Fail(int code, string message, out int status)
        {
            status = code;
            return new JObject { ["error"] = true, ["message"] = message }.ToString(Formatting.None);
        }

        private string Save(string answer)
        {
            if (_storeFile != null)
            {
                File.WriteAllText(_storeFile, JsonConvert.SerializeObject(_collections, Formatting.Indented));
            }
            return answer;
        }
    }
}
