// Stand-in for Unity's DownloadHandlerTexture: a texture of the downloaded PNG's size (pixels not kept).
using System;
using System.Buffers.Binary;

namespace UnityEngine.Networking
{
    public class DownloadHandlerTexture : DownloadHandler
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        // Null when the body is not a PNG; the size is read from its IHDR header.
        public static Texture2D GetContent(UnityWebRequest www)
        {
            byte[] png = www.downloadHandler.data;
            if (png == null || png.Length < 24 || !png.AsSpan(0, 8).SequenceEqual(Signature))
            {
                return null;
            }
            return new Texture2D(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
        }
    }
}
