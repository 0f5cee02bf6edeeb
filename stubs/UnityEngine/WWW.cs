// Stand-in for the Unity engine (not a rebuilt engine): WWW makes a real HTTP request, a POST
// with the given bytes and headers, else a GET. `yield return www` waits until it is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>How long one frame waits for the reply before the coroutine looks again.</summary>
        static readonly TimeSpan waitPerFrame = TimeSpan.FromSeconds(1);

        readonly Task request;
        byte[] responseBytes;
        string responseError;

        public readonly string url;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            request = Send(postData, headers);
        }

        async Task Send(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                HttpRequestMessage message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                    message.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                        if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                            message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false))
                {
                    responseBytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                        responseError = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                responseError = e.Message;
                responseBytes = new byte[0];
            }
        }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        public override bool keepWaiting
        {
            get { return !request.Wait(waitPerFrame); }
        }

        void WaitDone()
        {
            request.Wait();
        }

        /// <summary>Null when the request succeeded.</summary>
        public string error
        {
            get { WaitDone(); return responseError; }
        }

        public byte[] bytes
        {
            get { WaitDone(); return responseBytes; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>A blank texture: there is no art here.</summary>
        public Texture2D texture
        {
            get { WaitDone(); return new Texture2D(2, 2); }
        }

        public void Dispose()
        {
        }
    }
}
