// Stand-in for UnityEngine.WWW: a GET through UnityWebRequest, yieldable in a coroutine until it is done.
using System;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public string url => request.url;
        public bool isDone => request.isDone;
        public override bool keepWaiting => !request.isDone;
        /// <summary>The body as text; "" until done.</summary>
        public string text => request.isDone ? request.downloadHandler.text : "";
        public byte[] bytes => request.isDone ? request.downloadHandler.data ?? Array.Empty<byte>() : Array.Empty<byte>();
        /// <summary>Null on success; the network error, or "404 Not Found" for an HTTP error.</summary>
        public string error
        {
            get
            {
                if (!request.isDone) return null;
                if (request.isNetworkError) return request.error;
                if (request.isHttpError) return request.responseCode + " " + request.reasonPhrase;
                return null;
            }
        }

        public void Dispose() => request.Dispose();
    }
}
