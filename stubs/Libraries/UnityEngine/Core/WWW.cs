// Stand-in for Unity's WWW (UnityEngine): a real HTTP request with HttpClient, started at construction; a coroutine can yield on it.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Requests here time out after 30 seconds, while Unity's WWW sets no timeout of its own.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly string m_Url;
        volatile bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        Texture2D m_Texture;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data, form == null ? null : form.headers) { }
        /// <summary>A POST when postData is given (GET otherwise).</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Url = url;
            Interlocked.Increment(ref m_Pending);
            Task.Run(() => Send(postData, headers));
        }

        async Task Send(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, m_Url);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                    foreach (var h in headers)
                    {
                        if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && req.Content != null)
                        {
                            req.Content.Headers.Remove("Content-Type");
                            req.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value);
                        }
                        else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                using (var resp = await client.SendAsync(req).ConfigureAwait(false))
                {
                    m_Bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    var hs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var h in resp.Headers) hs[h.Key] = string.Join(", ", h.Value);
                    foreach (var h in resp.Content.Headers) hs[h.Key] = string.Join(", ", h.Value);
                    hs["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    m_Headers = hs;
                    if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (HttpRequestException e) when (e.InnerException is SocketException || e.HttpRequestError == HttpRequestError.ConnectionError || e.HttpRequestError == HttpRequestError.NameResolutionError)
            {
                m_Error = "Cannot connect to destination host";
            }
            catch (TaskCanceledException) { m_Error = "Request timeout"; }
            catch (Exception e) { m_Error = e.Message; }
            finally { m_Done = true; Interlocked.Decrement(ref m_Pending); }
        }

        static int m_Pending;
        /// <summary>Stand-in only: the requests under way, so that a start can keep game time to real time meanwhile.</summary>
        public static int pending { get { return Volatile.Read(ref m_Pending); } }

        public string url { get { return m_Url; } }
        public bool isDone { get { return m_Done; } }
        /// <summary>
        /// Progress only jumps from 0 to 1 when the request ends here, unlike Unity, which reports
        /// partial download progress.
        /// </summary>
        public float progress { get { return m_Done ? 1f : 0f; } }
        public float uploadProgress { get { return m_Done ? 1f : 0f; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
        public string text
        {
            get
            {
                if (!m_Done) return "";
                var b = m_Bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public Dictionary<string, string> responseHeaders { get { return m_Done ? m_Headers : new Dictionary<string, string>(); } }
        /// <summary>A texture sized from the downloaded PNG/JPEG header.</summary>
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null) { m_Texture = new Texture2D(2, 2); m_Texture.name = m_Url; m_Texture.LoadImage(bytes); }
                return m_Texture;
            }
        }

        public override bool keepWaiting { get { return !m_Done; } }

        /// <summary>
        /// Uri.EscapeDataString turns a space into %20, unlike Unity's EscapeURL, which gives '+';
        /// UnEscapeURL in turn leaves '+' as it is.
        /// </summary>
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s ?? ""); }

        /// <summary>
        /// Disposing does nothing in this stub, so the request runs on to the end, unlike Unity,
        /// where Dispose stops the download.
        /// </summary>
        public void Dispose() { }
    }
}
