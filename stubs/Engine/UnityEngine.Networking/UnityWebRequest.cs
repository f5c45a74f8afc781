// Stands in for UnityEngine.Networking.UnityWebRequest: there is no network, so every request ends at once with a connection error.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get { return ""; } }
    }

    public class UnityWebRequest : IDisposable
    {
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public string url { get; private set; }
        public string method { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get { return error != null; } }
        public long responseCode { get { return 0; } }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri, method = "GET" }; }

        public static UnityWebRequest Post(string uri, WWWForm formData) { return new UnityWebRequest { url = uri, method = "POST" }; }

        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        [Obsolete("Use SendWebRequest")]
        public AsyncOperation Send()
        {
            error = "Cannot connect to destination host";
            isDone = true;
            return new AsyncOperation { isDone = true };
        }

        public void Dispose() { }
    }
}
