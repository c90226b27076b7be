// Stand-in for Unity's DownloadHandler: the downloaded body.
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] data { get; set; }

        public string text
        {
            get { return data == null ? null : Encoding.UTF8.GetString(data); }
        }
    }
}
