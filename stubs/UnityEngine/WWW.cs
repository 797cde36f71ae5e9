// Plain stand-in for the Unity engine's WWW (Unity 3/4 form), doing real HTTP: GET, or POST with the given
// headers. A coroutine that yields it resumes once the response is in; text, bytes and error wait for it.
// It reaches only this machine: an address elsewhere fails at once, as a device without a network would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        readonly Task task;
        byte[] m_bytes = new byte[0];
        string m_error;
        readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Hashtable headers)
        {
            this.url = url;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !uri.IsLoopback)
            {
                m_error = "Not reachable from here: " + url;
                task = Task.CompletedTask;
                return;
            }
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            string contentType = "application/x-www-form-urlencoded";
            if (headers != null)
                foreach (DictionaryEntry h in headers)
                {
                    string key = h.Key.ToString(), value = h.Value == null ? "" : h.Value.ToString();
                    if (key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = value;
                    else request.Headers.TryAddWithoutValidation(key, value);
                }
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            task = Send(request);
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    m_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    m_headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers) m_headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers) m_headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        /// <summary>Blocks (up to 60 s) until the response is in.</summary>
        internal void Wait() { task.Wait(TimeSpan.FromSeconds(60)); }

        public string url { get; private set; }
        public bool isDone { get { return task.IsCompleted; } }
        public byte[] bytes { get { Wait(); return m_bytes; } }
        /// <summary>The body, also when the request failed (as Unity 3/4 does).</summary>
        public string text { get { Wait(); return System.Text.Encoding.UTF8.GetString(m_bytes); } }
        /// <summary>Null on a 2xx answer; else "status reason" or the failure's message.</summary>
        public string error { get { Wait(); return isDone ? m_error : "Request timed out"; } }
        public Dictionary<string, string> responseHeaders { get { Wait(); return m_headers; } }
        /// <summary>A blank texture (no image decoding).</summary>
        public Texture2D texture { get { Wait(); return new Texture2D(); } }
    }
}
