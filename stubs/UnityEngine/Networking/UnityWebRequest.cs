// Stand-in for Unity's UnityWebRequest: a real HTTP GET, sent on a background task.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        // The code's server address, mapped to the promotion server on this machine.
        private const string CodeAddress = "https://promotion.example/";
        private const string ServerVariable = "PROMOTION_SERVER_URL";
        private const string DefaultServer = "http://127.0.0.1:5055/";

        private static readonly HttpClient Client = new HttpClient(new HttpClientHandler { UseProxy = false });

        private readonly string _url;

        internal UnityWebRequest(string url, DownloadHandler downloadHandler)
        {
            _url = url;
            this.downloadHandler = downloadHandler;
        }

        public string error { get; private set; }

        public DownloadHandler downloadHandler { get; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, new DownloadHandler());
        }

        public AsyncOperation Send()
        {
            AsyncOperation operation = new AsyncOperation();
            Task.Run(async () =>
            {
                error = await Fetch();
                operation.isDone = true;
            });
            return operation;
        }

        /// <summary>
        /// Empty here, whereas Unity's Dispose frees the resources the request holds.
        /// </summary>
        public void Dispose()
        {
        }

        private async Task<string> Fetch()
        {
            try
            {
                using (HttpResponseMessage response = await Client.GetAsync(Resolve(_url)))
                {
                    downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                    return response.IsSuccessStatusCode
                        ? null
                        : "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (HttpRequestException e) when (e.HttpRequestError == HttpRequestError.NameResolutionError)
            {
                return "Cannot resolve destination host";
            }
            catch (Exception)
            {
                return "Cannot connect to destination host";
            }
        }

        private static string Resolve(string url)
        {
            // Unity sends to the URL as given; this stub rewrites addresses under CodeAddress to
            // PROMOTION_SERVER_URL, or to the local default when that variable is unset.
            if (!url.StartsWith(CodeAddress, StringComparison.Ordinal))
            {
                return url;
            }
            string server = Environment.GetEnvironmentVariable(ServerVariable);
            server = string.IsNullOrEmpty(server) ? DefaultServer : server;
            return server.TrimEnd('/') + "/" + url.Substring(CodeAddress.Length);
        }
    }
}
