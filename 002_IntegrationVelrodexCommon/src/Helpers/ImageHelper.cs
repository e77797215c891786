using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Integration.Velrodex.Common.Helpers
{
    public static class ImageHelper
    {
        /// <summary>
        /// Copies a decoded buffer (rows stored bottom-up) into a new Bitmap, flipped upright; the
        /// caller owns and disposes the Bitmap.
        /// </summary>
        public static Bitmap CreateAndFlip(IntPtr scan0, int width, int height, int stride, PixelFormat pixelFormat)
        {
            Bitmap rv;
            using (Bitmap source = new Bitmap(width, height, stride, pixelFormat, scan0))
            {
                rv = source.Clone(new Rectangle(0, 0, width, height), pixelFormat);
            }
            rv.RotateFlip(RotateFlipType.RotateNoneFlipY);
            return rv;
        }
    }
}
