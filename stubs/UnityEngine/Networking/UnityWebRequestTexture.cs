// Stand-in for Unity's UnityWebRequestTexture: a GET whose download handler decodes an image.
namespace UnityEngine.Networking
{
    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, new DownloadHandlerTexture());
        }
    }
}
