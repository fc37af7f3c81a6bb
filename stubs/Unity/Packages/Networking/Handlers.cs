// Stand-in for UnityWebRequest's upload and download handlers: the request body and the response bytes.
using System.Text;

namespace UnityEngine.Networking
{
    public abstract class UploadHandler
    {
        public byte[] data { get; protected set; }
        /// <summary>Sent as Content-Type when the request sets none (application/octet-stream if null).</summary>
        public string contentType { get; set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public abstract class DownloadHandler
    {
        public byte[] data { get; private set; }
        /// <summary>The response body as UTF-8 text ("" before the answer).</summary>
        public string text
        {
            get
            {
                if (data == null) return "";
                var s = Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
        internal void SetData(byte[] bytes) => data = bytes;
    }

    public class DownloadHandlerBuffer : DownloadHandler { }
}
