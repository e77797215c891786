using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Integration.Velrodex.Common.Helpers
{
    public static class ImageHelper
    {
        /// <summary>
        /// Copies a decoded buffer (rows stored bottom-up) into a new Bitmap, flipped upright; the
        /// caller owns and disposes the Bitmap. The rows are copied through LockBits: a Bitmap made
        /// on a 24-bit buffer (and its Clone) draws wrong pixels under Mono's libgdiplus.
        /// </summary>
        public static Bitmap CreateAndFlip(IntPtr scan0, int width, int height, int stride, PixelFormat pixelFormat)
        {
            Bitmap bitmap = new Bitmap(width, height, pixelFormat);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, pixelFormat);
            try
            {
                int rowLength = width * Image.GetPixelFormatSize(pixelFormat) / 8;
                byte[] row = new byte[rowLength];
                for (int y = 0; y < height; y++)
                {
                    Marshal.Copy(scan0 + (height - 1 - y) * stride, row, 0, rowLength);
                    Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, rowLength);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            return bitmap;
        }
    }
}
