// Stand-in for Unity's UnityEngine.WWW: real HTTP through HttpClient.
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<HttpResponseMessage> request;
        byte[] body;
        string failure;

        public WWW(string url)
        {
            request = client.GetAsync(url);
        }

        public WWW(string url, WWWForm form)
        {
            request = client.PostAsync(url, new FormUrlEncodedContent(form.fields));
        }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        void Finish()
        {
            if (body != null || !request.IsCompleted)
            {
                return;
            }
            try
            {
                var response = request.GetAwaiter().GetResult();
                body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                {
                    failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (System.Exception e)
            {
                body = new byte[0];
                failure = e.GetBaseException().Message;
            }
        }

        public string error
        {
            get
            {
                Finish();
                return failure;
            }
        }

        public byte[] bytes
        {
            get
            {
                Finish();
                return body ?? new byte[0];
            }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }
    }
}
