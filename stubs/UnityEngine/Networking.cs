// Stand-in for Unity's WWWForm and UnityEngine.Networking.UnityWebRequest: there is no network, every request fails.
using System.Collections.Generic;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly Dictionary<string, string> fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value)
        {
            fields[fieldName] = value;
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        /// <summary>
        /// Always empty in this stub; in Unity it holds the response body as text.
        /// </summary>
        public string text => "";
    }

    public class UnityWebRequest : System.IDisposable
    {
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest();

        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest();

        // Completes at once with a connection error.
        public AsyncOperation Send()
        {
            error = "Cannot connect to destination host";
            responseCode = 0;
            return new AsyncOperation();
        }

        public void Dispose()
        {
        }
    }
}
