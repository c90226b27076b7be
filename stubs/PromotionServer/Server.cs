// Replacement of the studio's promotion server: GET /<game id> answers the game's promotions from a
// catalogue file, GET /banners/<W>x<H>.png a blank PNG of that size.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace PromotionServer
{
    public sealed class Server : IDisposable
    {
        public const string DefaultPrefix = "http://127.0.0.1:5055/";

        private readonly HttpListener _listener = new HttpListener();
        private readonly JsonObject _catalogue;

        // prefix: where it listens, e.g. "http://127.0.0.1:5055/"; catalogueFile: game id -> promotions,
        // banner image URLs relative to the prefix.
        public Server(string prefix, string catalogueFile)
        {
            Prefix = prefix.EndsWith("/") ? prefix : prefix + "/";
            _catalogue = JsonNode.Parse(File.ReadAllText(catalogueFile)).AsObject();
            _listener.Prefixes.Add(Prefix);
        }

        public string Prefix { get; }

        public void Start()
        {
            _listener.Start();
            Task.Run(Serve);
        }

        public void Stop()
        {
            _listener.Close();
        }

        public void Dispose()
        {
            Stop();
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            using (HttpListenerResponse response = context.Response)
            {
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath.Substring(1));
                Match size = Regex.Match(path, @"^banners/(\d{1,4})x(\d{1,4})\.png$");
                byte[] body;
                if (size.Success)
                {
                    response.ContentType = "image/png";
                    body = Png(int.Parse(size.Groups[1].Value), int.Parse(size.Groups[2].Value));
                }
                else
                {
                    response.ContentType = "application/json";
                    body = Encoding.UTF8.GetBytes(Promotions(path).ToJsonString());
                }
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
        }

        private JsonObject Promotions(string gameId)
        {
            if (!_catalogue.TryGetPropertyValue(gameId, out JsonNode promotions))
            {
                return new JsonObject { ["error"] = true, ["message"] = "Unknown game: " + gameId };
            }
            JsonArray answer = new JsonArray();
            foreach (JsonNode promotion in promotions.AsArray())
            {
                JsonObject banners = new JsonObject();
                foreach (var banner in promotion["banners"].AsObject())
                {
                    banners[banner.Key] = new Uri(new Uri(Prefix), (string)banner.Value).ToString();
                }
                answer.Add(new JsonObject { ["target"] = (string)promotion["target"], ["banners"] = banners });
            }
            return new JsonObject { ["error"] = false, ["promotions"] = answer };
        }

        // A blank 8-bit greyscale PNG: IHDR, one IDAT of zlib-compressed zero rows, IEND.
        private static byte[] Png(int width, int height)
        {
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                zlib.Write(new byte[(width + 1) * height]);
            }
            byte[] header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            byte[] number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            png.Write(number);
            png.Write(typed);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
            png.Write(number);
        }
    }
}
