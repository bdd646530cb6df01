// Stand-in for the engine's web requests (WWW, UnityWebRequest): real HTTP in the background,
// headers such as Range passed on, judged by the process's certificate policy for HTTPS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal class Fetch : IYield
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler
        {
            ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) =>
                ServicePointManager.ServerCertificateValidationCallback?.Invoke(message, certificate, chain, errors) ?? errors == SslPolicyErrors.None
        });
        readonly Task task;
        public byte[] data = new byte[0];
        public string error;
        public float progress;

        public Fetch(string url, Dictionary<string, string> headers) => task = Run(url, headers);

        public bool isDone => task.IsCompleted;

        async Task Run(string url, Dictionary<string, string> headers)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, url);
                foreach (var header in headers) request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                using HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                long length = response.Content.Headers.ContentLength ?? 0;
                using Stream body = await response.Content.ReadAsStreamAsync();
                var received = new MemoryStream();
                var buffer = new byte[81920];
                for (int n; (n = await body.ReadAsync(buffer)) > 0;)
                {
                    received.Write(buffer, 0, n);
                    if (length > 0) progress = (float)received.Length / length;
                }
                data = received.ToArray();
                progress = 1;
            }
            catch (Exception e) { error = e.Message; }
        }
    }

    public class WWW : IDisposable, IYield
    {
        readonly Fetch fetch;
        public WWW(string url) => fetch = new Fetch(url, new Dictionary<string, string>());
        public bool isDone => fetch.isDone;
        public string error => isDone ? fetch.error : null;
        public byte[] bytes => isDone ? fetch.data : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public void Dispose() { }
    }

    public class AsyncOperation : IYield
    {
        readonly Func<bool> done;
        internal AsyncOperation(Func<bool> done) => this.done = done;
        public bool isDone => done();
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        readonly string url;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        Fetch fetch;

        UnityWebRequest(string url) => this.url = url;
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);
        /// <summary>
        /// GetTexture returns the same plain request as Get here, whereas Unity's attaches a
        /// DownloadHandlerTexture; in this stub a texture is only made when
        /// DownloadHandlerTexture.GetContent decodes the raw bytes.
        /// </summary>
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri);
        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public AsyncOperation Send()
        {
            fetch = new Fetch(url, headers);
            return new AsyncOperation(() => isDone);
        }

        public bool isDone => fetch != null && fetch.isDone;
        public string error => isDone ? fetch.error : null;
        /// <summary>
        /// A non-success HTTP status sets error in Fetch, so isError is true for it here, whereas
        /// Unity's isError reports only system errors and leaves HTTP failures to the response
        /// code.
        /// </summary>
        public bool isError => error != null;
        public float downloadProgress => fetch == null ? 0 : fetch.progress;
        public DownloadHandler downloadHandler => new DownloadHandler { data = isDone ? fetch.data : new byte[0] };
        public void Dispose() { }
    }

    public class DownloadHandler
    {
        public byte[] data;
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public static Texture2D GetContent(UnityWebRequest www)
        {
            var texture = new Texture2D(2, 2);
            texture.LoadImage(www.downloadHandler.data);
            return texture;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>What builds each scene's objects, as a scene file would; the example registers them.</summary>
        public static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static string next, active;

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => next = sceneName;
        public static Scene GetActiveScene() => new Scene { name = active };
    }
}

namespace UnityEngine.VR
{
    public static class InputTracking
    {
        /// <summary>
        /// Only logs here, whereas Unity resets the tracked head pose.
        /// </summary>
        public static void Recenter() => Debug.Log("Tracking recentred");
    }
}
