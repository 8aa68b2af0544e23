// Stand-in for UnityEngine's WWW: a GET of an http(s) or file:// URL, waited on by yielding it (engine stub; see README).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW
    {
        /// <summary>
        /// Requests fail after 30 seconds here, while Unity's WWW sets no timeout.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<byte[]> request;
        byte[] data;
        string failure;
        Texture2D image;

        public WWW(string url)
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    string path = uri.LocalPath;
                    if (File.Exists(path)) data = File.ReadAllBytes(path);
                    else failure = "Couldn't open file " + path;
                }
                else if (uri.Scheme == "http" || uri.Scheme == "https") request = Fetch(uri);
                else failure = "Unsupported URL";
            }
            catch (UriFormatException) { failure = "Malformed URL"; }
        }

        static async Task<byte[]> Fetch(Uri uri)
        {
            using HttpResponseMessage response = await client.GetAsync(uri).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
            return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
        }

        /// <summary>Drops the request; nothing native is held here.</summary>
        public void Dispose() { }

        public bool isDone => request == null || request.IsCompleted;

        void Complete()
        {
            if (request == null || data != null || failure != null || !request.IsCompleted) return;
            if (request.IsCompletedSuccessfully) data = request.Result;
            else failure = request.Exception?.GetBaseException().Message ?? "Request failed";
        }

        public string error { get { Complete(); return failure; } }
        public byte[] bytes { get { Complete(); return data ?? new byte[0]; } }
        public string text => Decode(bytes);

        // An image's size read from its PNG or JPEG header (8x8 when it is neither, as Unity's "?" image).
        public Texture2D texture
        {
            get
            {
                if (image == null) { (int w, int h) = ImageSize(bytes); image = new Texture2D(w, h); }
                return image;
            }
        }

        internal static string Decode(byte[] b)
        {
            int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, skip, b.Length - skip);
        }

        static (int, int) ImageSize(byte[] b)
        {
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                return (b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
            if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < b.Length && b[i] == 0xFF)
                {
                    int marker = b[i + 1], length = b[i + 2] << 8 | b[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                        return (b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6]);
                    i += 2 + length;
                }
            }
            return (8, 8);
        }
    }
}
