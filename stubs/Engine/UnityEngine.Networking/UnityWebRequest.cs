// Stands in for UnityEngine.Networking.UnityWebRequest: real HTTP through HttpClient. Send() starts
// the request and returns an AsyncOperation that is done once the reply (or the failure) is in, so
// a coroutine that yields on it waits in the frame loop without blocking it.
//
// Setting: the environment variable LEADERBOARD_URL (for example http://127.0.0.1:5080), read at
// each Send(), replaces the scheme and host (and port) of every request to the leaderboard
// service's hostname, api.backtory.com; path and query are kept. Without it, requests to that
// hostname end at once with a connection error and never leave the machine.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequest : IDisposable
    {
        const string LeaderboardHost = "api.backtory.com";
        static readonly HttpClient client = new HttpClient();

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        WWWForm form;

        public string url { get; private set; }
        public string method { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public long responseCode { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri, method = "GET" }; }

        public static UnityWebRequest Post(string uri, WWWForm formData) { return new UnityWebRequest { url = uri, method = "POST", form = formData }; }

        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        [Obsolete("Use SendWebRequest")]
        public AsyncOperation Send()
        {
            AsyncOperation op = new AsyncOperation();
            Uri uri = new Uri(url);
            if (uri.Host == LeaderboardHost)
            {
                string setting = Environment.GetEnvironmentVariable("LEADERBOARD_URL");
                if (string.IsNullOrEmpty(setting))
                {
                    Complete(op, 0, null, "Cannot connect to destination host");
                    return op;
                }
                uri = new Uri(new Uri(setting), uri.PathAndQuery);
            }

            HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), uri);
            if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
            foreach (KeyValuePair<string, string> h in headers)
            {
                // Content headers (Content-Type) go on the body; a request without one drops them.
                if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                {
                    request.Content.Headers.Remove(h.Key);
                    request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            Fetch(request, op);
            return op;
        }

        async void Fetch(HttpRequestMessage request, AsyncOperation op)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    string body = await response.Content.ReadAsStringAsync();
                    string httpError = response.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    Complete(op, (long)response.StatusCode, body, httpError);
                }
            }
            catch (Exception)
            {
                Complete(op, 0, null, "Cannot connect to destination host");
            }
        }

        /// <summary>Records the outcome; the operation is marked done last, so the frame loop sees a finished request.</summary>
        void Complete(AsyncOperation op, long code, string body, string failure)
        {
            responseCode = code;
            downloadHandler.text = body ?? "";
            error = failure;
            isNetworkError = code == 0;
            isDone = true;
            Thread.MemoryBarrier();
            op.isDone = true;
        }

        public void Dispose() { }
    }
}
