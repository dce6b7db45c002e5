/*
 * Answers the RequestStreamingTexture query by reading "<ID>.png" from StreamingAssets and
 * decoding it into a new texture on every request. The resolver is registered in Awake and removed
 * in OnDestroy. A missing file makes File.ReadAllBytes throw.
 */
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
            // The 2x2 size is only a start; LoadImage resizes the texture to the decoded image.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(path));
            return texture;
        }
    }
}
