// Stand-in for Unity's UnityEngine.Texture2D: a size and its pixels, loaded from PNG data through the NuGet package BigGustave.
using BigGustave;

namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void LoadImage(byte[] data)
        {
            Png png = Png.Open(data);
            width = png.Width;
            height = png.Height;
            pixels = new Color[width * height];
            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    // Unity's row 0 is the image's bottom row
                    Pixel pixel = png.GetPixel(x, height - 1 - y);
                    pixels[y * width + x] = new Color(pixel.R / 255f, pixel.G / 255f, pixel.B / 255f, pixel.A / 255f);
                }
            }
        }

        /// <summary>
        /// Unity clamps or wraps outside coordinates; here they misindex or throw.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            return pixels[y * width + x];
        }
    }
}
