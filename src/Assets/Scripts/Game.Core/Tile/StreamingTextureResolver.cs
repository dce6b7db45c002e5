using System.IO;
using Common.Query;
using UnityEngine;

namespace Game
{
    internal class StreamingTextureResolver : MonoBehaviour
    {
        private const string RESOLVER_NAME = "RequestStreamingTexture";

        private void Awake()
        {
            QuerySystem.RegisterResolver(RESOLVER_NAME, request => Load(request.GetParameter("ID") as string));
        }

        private void OnDestroy()
        {
            QuerySystem.RemoveResolver(RESOLVER_NAME);
        }

        private static Texture2D Load(string id)
        {
            string path = Path.Combine(Application.streamingAssetsPath, id + ".png");
            // The PNG header's IHDR chunk holds the width and height (big-endian) at bytes 16 and 20
            byte[] header = new byte[24];
            using (FileStream stream = File.OpenRead(path))
            {
                stream.ReadExactly(header, 0, header.Length);
            }

            return new Texture2D(ReadInt(header, 16), ReadInt(header, 20));
        }

        private static int ReadInt(byte[] bytes, int index)
        {
            return (bytes[index] << 24) | (bytes[index + 1] << 16) | (bytes[index + 2] << 8) | bytes[index + 3];
        }
    }
}
