/*
 * The 16-by-16 icons of the Velrodex library. The icon files are not available: each property
 * gives a new blank (transparent) 16-by-16 placeholder bitmap, which the caller owns.
 */
using System.Drawing;

namespace Integration.Velrodex.Common.Properties
{
    public static class ImagesResources
    {
        private static Bitmap Placeholder()
        {
            return new Bitmap(16, 16);
        }

        public static Bitmap add2_green_16x16 => Placeholder();
        public static Bitmap delete2_red_16x16 => Placeholder();
        public static Bitmap check_green_16x16 => Placeholder();
        public static Bitmap media_stop_red_16x16 => Placeholder();
        public static Bitmap media_pause_blue_16x16 => Placeholder();
        public static Bitmap server_16_16 => Placeholder();
        public static Bitmap server_connection_16_16 => Placeholder();
        public static Bitmap videocamera_16_16 => Placeholder();
        public static Bitmap find_16_16 => Placeholder();
        public static Bitmap briefcase_16_16 => Placeholder();
    }
}
