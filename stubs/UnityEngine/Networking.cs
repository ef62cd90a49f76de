// Stand-in for Unity's WWW and WWWForm: real HTTP through HttpClient, which takes its proxy from the http_proxy
// setting. A WWW is a yield instruction the frame loop waits on until the answer is in.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW
    {
        // The proxy is read from the http_proxy setting at each request, so a setting made at run time takes effect.
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { Proxy = new SettingProxy() });
        static readonly List<WWW> pending = new List<WWW>();

        readonly Task task;
        volatile bool done;
        // As in Unity, an answer is seen from the frame after the request started, however fast it came.
        readonly int startFrame = Time.frameCount;
        byte[] data = new byte[0];
        string mError;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        /// <summary>With postData the request is a POST (form encoded unless the headers say otherwise), else a GET.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage request;
            try
            {
                request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            }
            catch (Exception e)
            {
                mError = e.Message;
                done = true;
                task = Task.CompletedTask;
                return;
            }
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (request.Content != null && h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        request.Content.Headers.Remove("Content-Type");
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value);
                    }
                    else if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            lock (pending) pending.Add(this);
            task = Fetch(request);
        }

        async Task Fetch(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        mError = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                Exception inner = e.InnerException ?? e;
                mError = inner.Message;
            }
            finally
            {
                request.Dispose();
                done = true;
                lock (pending) pending.Remove(this);
            }
        }

        bool Done
        {
            get { return done && Time.frameCount != startFrame; }
        }

        public bool isDone
        {
            get { return Done; }
        }

        public float progress
        {
            get { return Done ? 1f : 0f; }
        }

        /// <summary>Null while loading and after a success; the failure otherwise.</summary>
        public string error
        {
            get { return Done ? mError : null; }
        }

        public byte[] bytes
        {
            get { return Done ? data : new byte[0]; }
        }

        public string text
        {
            get
            {
                if (!Done) return "";
                return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
            }
        }

        /// <summary>
        /// Called by the frame loop: while requests are in flight a frame lasts up to its step of real time, so
        /// game-time timeouts measure real waiting, and a quick answer is seen on the next frame.
        /// </summary>
        internal static void AwaitPending(float seconds)
        {
            Task[] tasks;
            lock (pending)
            {
                if (pending.Count == 0) return;
                tasks = new Task[pending.Count];
                for (int i = 0; i < pending.Count; i++) tasks[i] = pending[i].task ?? Task.CompletedTask;
            }
            Task.WhenAll(tasks).Wait(TimeSpan.FromSeconds(seconds));
        }
    }

    /// <summary>http_proxy (or HTTP_PROXY) for http URLs, https_proxy for https ones; none set means a direct request.</summary>
    class SettingProxy : IWebProxy
    {
        public ICredentials Credentials { get; set; }

        static string Setting(Uri destination)
        {
            string name = destination.Scheme == "https" ? "https_proxy" : "http_proxy";
            string value = Environment.GetEnvironmentVariable(name) ?? Environment.GetEnvironmentVariable(name.ToUpperInvariant());
            if (string.IsNullOrEmpty(value)) return null;
            return value.Contains("://") ? value : "http://" + value;
        }

        public Uri GetProxy(Uri destination)
        {
            string proxy = Setting(destination);
            return proxy == null ? null : new Uri(proxy);
        }

        public bool IsBypassed(Uri host)
        {
            return Setting(host) == null;
        }
    }

    /// <summary>Fields sent form-encoded (application/x-www-form-urlencoded), in the order they were added.</summary>
    public partial class WWWForm
    {
        readonly List<string> fieldNames = new List<string>();
        readonly List<string> fieldValues = new List<string>();

        public void AddField(string fieldName, string value)
        {
            fieldNames.Add(fieldName);
            fieldValues.Add(value ?? "");
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < fieldNames.Count; i++)
                {
                    if (i > 0) sb.Append('&');
                    sb.Append(WebUtility.UrlEncode(fieldNames[i])).Append('=').Append(WebUtility.UrlEncode(fieldValues[i]));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }
}
