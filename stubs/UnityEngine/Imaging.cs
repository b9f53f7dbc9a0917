// Stand-in for Unity's image encoding (Texture2D.EncodeToJPG/EncodeToPNG): real JPEG/PNG bytes
// through System.Drawing (libgdiplus under Mono).
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace UnityEngine
{
    static class Imaging
    {
        internal static byte[] Encode(Texture2D tex, Color32[] pixels, int quality)
        {
            using (var bmp = new Bitmap(tex.width, tex.height))
            using (var ms = new MemoryStream())
            {
                for (int y = 0; y < tex.height; y++)
                    for (int x = 0; x < tex.width; x++)
                    {
                        Color32 c = pixels[y * tex.width + x];
                        bmp.SetPixel(x, tex.height - 1 - y, System.Drawing.Color.FromArgb(c.a, c.r, c.g, c.b));
                    }
                if (quality < 0) bmp.Save(ms, ImageFormat.Png);
                else
                {
                    var enc = System.Array.Find(ImageCodecInfo.GetImageEncoders(), e => e.FormatID == ImageFormat.Jpeg.Guid);
                    var ps = new EncoderParameters(1);
                    ps.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
                    bmp.Save(ms, enc, ps);
                }
                return ms.ToArray();
            }
        }
    }
}
