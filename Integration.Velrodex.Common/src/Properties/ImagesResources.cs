/*
 * The 16-by-16 icons of the Velrodex library. The icon files are not available: each property
 * gives a new blank placeholder bitmap, which the caller owns: a solid 16-by-16 square in the
 * colour the icon's name gives (grey where it gives none), so that buttons and cells can be seen.
 */
using System.Drawing;

namespace Integration.Velrodex.Common.Properties
{
    public static class ImagesResources
    {
        private static Bitmap Placeholder(Color color)
        {
            var bitmap = new Bitmap(16, 16);
            using (var graphics = Graphics.FromImage(bitmap))
                graphics.Clear(color);
            return bitmap;
        }

        public static Bitmap add2_green_16x16 => Placeholder(Color.Green);
        public static Bitmap delete2_red_16x16 => Placeholder(Color.Red);
        public static Bitmap check_green_16x16 => Placeholder(Color.Green);
        public static Bitmap media_stop_red_16x16 => Placeholder(Color.Red);
        public static Bitmap media_pause_blue_16x16 => Placeholder(Color.Blue);
        public static Bitmap server_16_16 => Placeholder(Color.Gray);
        public static Bitmap server_connection_16_16 => Placeholder(Color.Gray);
        public static Bitmap videocamera_16_16 => Placeholder(Color.Gray);
        public static Bitmap find_16_16 => Placeholder(Color.Gray);
        public static Bitmap briefcase_16_16 => Placeholder(Color.Gray);
    }
}
