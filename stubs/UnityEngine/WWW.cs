// Stand-in for Unity's WWW and WWWForm: real HTTP, a GET or a form POST. Every request goes to the base address
// in setting GAME_SERVER in place of the one written in the URL, like a hosts-file entry; unset, no request is made.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) =>
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? throw new ArgumentNullException(nameof(value))));
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<byte[]> request;
        readonly string url;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            request = Send(url, form);
        }

        static async Task<byte[]> Send(string url, WWWForm form)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server))
                throw new InvalidOperationException("setting GAME_SERVER is not set");
            var target = new Uri(new Uri(server), new Uri(url).PathAndQuery);
            using var response = form == null
                ? await client.GetAsync(target)
                : await client.PostAsync(target, new FormUrlEncodedContent(form.fields));
            return await response.Content.ReadAsByteArrayAsync();
        }

        string failure;

        // Why the request got no answer, else null.
        public string error
        {
            get
            {
                Wait();
                return failure;
            }
        }

        // Waits for the answer; a request that failed is logged once and reads as empty.
        internal void Wait()
        {
            try
            {
                request.Wait();
            }
            catch (AggregateException e)
            {
                if (failure == null)
                    Debug.LogError("WWW " + url + ": " + (failure = e.InnerException.Message));
            }
        }

        byte[] bytes
        {
            get
            {
                Wait();
                return request.IsCompletedSuccessfully ? request.Result : new byte[0];
            }
        }

        public string text => Encoding.UTF8.GetString(bytes);

        // The size is read from the PNG's header; data that is no PNG gives a small 8x8 texture, as in Unity.
        public Texture2D texture
        {
            get
            {
                byte[] png = bytes;
                if (png.Length < 24 || png[1] != 'P' || png[2] != 'N' || png[3] != 'G')
                    return new Texture2D(8, 8);
                return new Texture2D(png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19], png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
            }
        }
    }
}
