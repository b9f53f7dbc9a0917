// Stand-in for Unity's JPEG encoding (Texture2D.EncodeToJPG): real JPEG bytes through
// System.Drawing (libgdiplus under Mono).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace UnityEngine
{
    static class Imaging
    {
        internal static byte[] Jpeg(Texture2D tex, int quality)
        {
            using (var bmp = new Bitmap(Math.Max(1, tex.width), Math.Max(1, tex.height)))
            using (var ms = new MemoryStream())
            {
                for (int y = 0; y < tex.height; y++)
                    for (int x = 0; x < tex.width; x++) bmp.SetPixel(x, tex.height - 1 - y, System.Drawing.Color.FromArgb(tex.argb[y * tex.width + x]));
                var ps = new EncoderParameters(1);
                ps.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
                bmp.Save(ms, Array.Find(ImageCodecInfo.GetImageEncoders(), e => e.FormatID == ImageFormat.Jpeg.Guid), ps);
                return ms.ToArray();
            }
        }
    }
}
