// Stand-in for the engine's web requests. A setting (UNITY_HTTP_BASE, default this machine's
// port 3000) replaces scheme, host and port of every request and keeps the path, so the game's
// fixed addresses reach the server stand-in.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>
    /// Web requests here give up after 10 seconds and then report a network error. Unity's
    /// UnityWebRequest has no timeout unless one is set.
    /// </summary>
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public class WWW : IDisposable
    {
        readonly UnityWebRequest m_Request;
        public WWW(string url)
        {
            m_Request = UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }
        public bool isDone { get { return m_Request.isDone; } }
        public string error { get { return m_Request.error; } }
        public string text { get { return m_Request.downloadHandler.text; } }
        // Width and height come from a PNG header; anything else is one pixel.
        public Texture2D texture
        {
            get
            {
                byte[] b = m_Request.downloadHandler.data ?? new byte[0];
                Texture2D t = new Texture2D { name = "www" };
                if (b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                {
                    t.width = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
                    t.height = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
                }
                return t;
            }
        }
        public void Dispose() { m_Request.Dispose(); }
    }
}

namespace UnityEngine.Networking
{
    public interface IMultipartFormSection { }

    public class DownloadHandler
    {
        public byte[] data;
        public string text { get { return data == null ? "" : System.Text.Encoding.UTF8.GetString(data); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly string m_Url;
        readonly WWWForm m_Form;
        readonly UnityWebRequestAsyncOperation m_Operation = new UnityWebRequestAsyncOperation();

        public DownloadHandler downloadHandler = new DownloadHandler();
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return m_Operation.isDone; } }

        UnityWebRequest(string url, WWWForm form) { m_Url = Rewrite(url); m_Form = form; }
        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, null); }
        public static UnityWebRequest Post(string uri, WWWForm formData) { return new UnityWebRequest(uri, formData); }

        internal static string Rewrite(string url)
        {
            Uri target = new Uri(Settings.Get("UNITY_HTTP_BASE", "http://127.0.0.1:3000"));
            UriBuilder b = new UriBuilder(url) { Scheme = target.Scheme, Host = target.Host, Port = target.Port };
            return b.Uri.ToString();
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage res = m_Form == null
                        ? await s_Client.GetAsync(m_Url)
                        : await s_Client.PostAsync(m_Url, new FormUrlEncodedContent(m_Form.Fields));
                    responseCode = (long)res.StatusCode;
                    downloadHandler.data = await res.Content.ReadAsByteArrayAsync();
                    isHttpError = responseCode >= 400;
                    if (isHttpError) error = "HTTP/1.1 " + responseCode;
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.Message;
                }
                m_Operation.m_Done = true;
            });
            return m_Operation;
        }
        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }
        /// <summary>
        /// Disposing does nothing in this stub, unlike Unity, where it releases the request's
        /// resources.
        /// </summary>
        public void Dispose() { }
    }
}
