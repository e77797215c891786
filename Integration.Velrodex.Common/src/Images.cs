using System.Drawing;
using Integration.Velrodex.Common.Properties;

namespace Integration.Velrodex.Common
{
    /// <summary>
    /// Shared 16-by-16 icons for the user interface, read from the assembly's resources.
    /// </summary>
    public class Images
    {
        public static System.Drawing.Image Add
        {
            get
            {
                return ImagesResources.add2_green_16x16;
            }
        }

        public static System.Drawing.Image Delete
        {
            get
            {
                return ImagesResources.delete2_red_16x16;
            }
        }

        public static System.Drawing.Image Connected
        {
            get
            {
                return ImagesResources.check_green_16x16;
            }
        }

        public static System.Drawing.Image Disconnected
        {
            get
            {
                return ImagesResources.media_stop_red_16x16;
            }
        }

        public static System.Drawing.Image Disabled
        {
            get
            {
                return ImagesResources.media_pause_blue_16x16;
            }
        }

        /// <summary>
        /// Each read builds a new ImageList that the caller owns and should dispose. The add order
        /// fixes the indexes: 0 server, 1 server connection, 2 pause, 3 camera, 4 find, 5
        /// briefcase.
        /// </summary>
        public static System.Windows.Forms.ImageList ImageList
        {
            get
            {
                System.Windows.Forms.ImageList imageList = new System.Windows.Forms.ImageList();
                imageList.Images.Add(ImagesResources.server_16_16);
                imageList.Images.Add(ImagesResources.server_connection_16_16);
                imageList.Images.Add(ImagesResources.media_pause_blue_16x16);
                imageList.Images.Add(ImagesResources.videocamera_16_16);
                imageList.Images.Add(ImagesResources.find_16_16);
                imageList.Images.Add(ImagesResources.briefcase_16_16);
                return imageList;
            }
        }
    }
}
