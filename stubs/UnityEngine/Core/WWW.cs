// Stand-in for UnityEngine's WWW and WWWForm (Unity 4.x API surface used by this project): real requests over HttpClient or from disk.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false });
        readonly string address;
        volatile bool done;
        Task fetch;
        byte[] data = new byte[0];
        string err;
        Dictionary<string, string> headers = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, (IDictionary)null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, (IDictionary)null) { }
        public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData, (IDictionary)headers) { }
        WWW(string url, byte[] postData, IDictionary requestHeaders)
        {
            address = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                fetch = Task.Run(() => Fetch(postData, requestHeaders));
                return;
            }
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
            if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
            try { data = File.ReadAllBytes(path); }
            catch (Exception) { err = "Couldn't open file " + path; }
            done = true;
        }

        async Task Fetch(byte[] postData, IDictionary requestHeaders)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, address);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (requestHeaders != null)
                    foreach (DictionaryEntry e in requestHeaders)
                    {
                        string key = e.Key.ToString(), value = Convert.ToString(e.Value);
                        if (request.Content != null && key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            request.Content.Headers.Remove(key);
                            request.Content.Headers.TryAddWithoutValidation(key, value);
                        }
                        else request.Headers.TryAddWithoutValidation(key, value);
                    }
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    Dictionary<string, string> h = new Dictionary<string, string>();
                    h["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (KeyValuePair<string, IEnumerable<string>> kv in response.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                    foreach (KeyValuePair<string, IEnumerable<string>> kv in response.Content.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                    headers = h;
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) err = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { err = e.InnerException != null ? e.InnerException.Message : e.Message; }
            done = true;
        }

        // A coroutine that yields a WWW goes on in the next frame with the request finished (the frame waits for it).
        internal bool Finish() { if (fetch != null) fetch.Wait(); return true; }
        public string url { get { return address; } }
        public bool isDone { get { return done; } }
        /// <summary>
        /// Only ever 0 or 1 here, while Unity reports the fraction downloaded so far.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done ? data : new byte[0]; } }
        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public Dictionary<string, string> responseHeaders { get { return done ? headers : new Dictionary<string, string>(); } }
        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                if (bytes.Length > 0) t.LoadImage(bytes);
                return t;
            }
        }
        public MovieTexture movie
        {
            get
            {
                MovieTexture m = (MovieTexture)Resources.Blank(typeof(MovieTexture), address);
                m.stream = this;
                return m;
            }
        }
        AssetBundle bundle;
        public AssetBundle assetBundle { get { return bundle ?? (bundle = AssetBundle.Parse(bytes)); } }
        /// <summary>
        /// The empty body leaves a web request running to its end, whereas Unity's Dispose aborts
        /// the request and frees it.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class WWWForm
    {
        readonly MemoryStream body = new MemoryStream();
        readonly Hashtable formHeaders = new Hashtable();

        public WWWForm() { formHeaders["Content-Type"] = "application/x-www-form-urlencoded"; }
        public void AddField(string fieldName, string value) { Append(fieldName, Encoding.UTF8.GetBytes(value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { Append(fieldName, contents); }
        /// <summary>
        /// Unity switches a form holding binary data to multipart/form-data and sends fileName.
        /// This stub ignores fileName, url-encodes the bytes like a text field and keeps the
        /// urlencoded Content-Type.
        /// </summary>
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { Append(fieldName, contents); }
        void Append(string fieldName, byte[] value)
        {
            if (body.Length > 0) body.WriteByte((byte)'&');
            Escape(Encoding.UTF8.GetBytes(fieldName));
            body.WriteByte((byte)'=');
            Escape(value);
        }
        void Escape(byte[] value)
        {
            foreach (byte c in value)
            {
                if (char.IsAsciiLetterOrDigit((char)c) || c == '-' || c == '_' || c == '.') { body.WriteByte(c); continue; }
                byte[] hex = Encoding.ASCII.GetBytes("%" + c.ToString("X2"));
                body.Write(hex, 0, 3);
            }
        }
        public byte[] data { get { return body.ToArray(); } }
        public Hashtable headers { get { return formHeaders; } }
    }
}
