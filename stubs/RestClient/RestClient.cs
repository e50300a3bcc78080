// Replacement for the Proyecto26 REST client (not part of the game): real HTTP with HttpClient.
// Params go into the query string (a POST has no body), the default headers go on every request,
// and the promise's callbacks run on the engine's main loop, never on a pool thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using RSG;
using UnityEngine;

namespace Proyecto26
{
    public class RequestHelper
    {
        public string Uri;
        public Dictionary<string, string> Params = new Dictionary<string, string>();
        public bool EnableDebug;
    }

    public class ResponseHelper
    {
        public string Text { get; internal set; }
    }

    /// <summary>
    /// Carries only a message in this stub; the library's RequestException also exposes the status
    /// code, the kind of error and the server's response.
    /// </summary>
    public class RequestException : Exception
    {
        public RequestException(string message) : base(message) { }
    }

    public static class RestClient
    {
        static readonly HttpClient http = new HttpClient();
        static Runner runner;

        public static Dictionary<string, string> DefaultRequestHeaders { get; set; } = new Dictionary<string, string>();
        public static Dictionary<string, string> DefaultRequestParams { get; set; } = new Dictionary<string, string>();
        public static void ClearDefaultParams() => DefaultRequestParams.Clear();

        public static IPromise<ResponseHelper> Get(string url) => Get(new RequestHelper { Uri = url });
        public static IPromise<ResponseHelper> Get(RequestHelper options) => Request(options, HttpMethod.Get);
        public static IPromise<ResponseHelper> Post(RequestHelper options) => Request(options, HttpMethod.Post);

        static IPromise<ResponseHelper> Request(RequestHelper options, HttpMethod method)
        {
            var promise = new Promise<ResponseHelper>();
            var query = DefaultRequestParams.Concat(options.Params ?? new Dictionary<string, string>())
                .Select(p => System.Uri.EscapeDataString(p.Key) + "=" + System.Uri.EscapeDataString(p.Value ?? "")).ToList();
            var url = options.Uri + (query.Count == 0 ? "" : (options.Uri.Contains('?') ? "&" : "?") + string.Join("&", query));
            var request = new HttpRequestMessage(method, url);
            foreach (var h in DefaultRequestHeaders)
                request.Headers.TryAddWithoutValidation(h.Key, h.Value);
            if (options.EnableDebug) Debug.Log($"RestClient {method} {url}");
            var task = Send(request);
            if (runner == null)
            {
                var go = new GameObject("RestClient");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            runner.StartCoroutine(Wait(task, promise));
            return promise;
        }

        static async Task<(ResponseHelper, Exception)> Send(HttpRequestMessage request)
        {
            try
            {
                using var response = await http.SendAsync(request).ConfigureAwait(false);
                var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                var helper = new ResponseHelper { Text = text };
                if (!response.IsSuccessStatusCode)
                    return (helper, new RequestException($"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}"));
                return (helper, null);
            }
            catch (Exception e)
            {
                return (null, new RequestException(e.Message));
            }
        }

        static IEnumerator Wait(Task<(ResponseHelper, Exception)> task, Promise<ResponseHelper> promise)
        {
            do yield return null; while (!task.IsCompleted);
            var (response, error) = task.Result;
            if (error != null) promise.Reject(error); else promise.Resolve(response);
        }

        /// <summary>Runs the waits on the engine's main loop and survives scene loads.</summary>
        class Runner : MonoBehaviour { }
    }
}
