// Stand-in for the game engine (Unity): web requests over real HTTP, finished in a later frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value ?? ""));
        public void AddField(string name, int value) => AddField(name, value.ToString());
    }

    internal static class Http
    {
        /// <summary>
        /// A request that runs longer than 30 seconds fails here with the timeout's message;
        /// UnityWebRequest has no timeout by default.
        /// </summary>
        internal static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
    }

    /// <summary>Downloads a URL's bytes; a coroutine that yields it waits until it is done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        volatile bool done;
        public bool isDone => done;
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public override bool keepWaiting => !done;

        public WWW(string url)
        {
            Task.Run(async () =>
            {
                try
                {
                    var response = await Http.Client.GetAsync(url);
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    bytes = await response.Content.ReadAsByteArrayAsync();
                }
                catch (Exception e) { error = e.Message; bytes = new byte[0]; }
                done = true;
            });
        }

        /// <summary>Lets go of the downloaded bytes.</summary>
        public void Dispose() => bytes = null;
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        string url;
        WWWForm form;
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Post(string url, WWWForm form) => new UnityWebRequest { url = url, form = form };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    var response = await Http.Client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    downloadHandler.text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e) { isNetworkError = true; error = e.Message; }
                // This flag and the result properties are written on a worker thread as soon as
                // the request ends; in Unity they change on the main thread.
                op.isDone = true;
            });
            return op;
        }

        /// <summary>Lets go of the received text.</summary>
        public void Dispose() => downloadHandler.text = null;
    }
}
