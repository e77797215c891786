/*
 * Carries one decoded frame to event handlers and builds a Bitmap on request from the native
 * decode buffer it was given; the lock object, ready handle and buffer number go to the base
 * class.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using ALVEZO.Ellevia.Wrapper.MediaPlayer;
using Integration.Velrodex.Common.Helpers;

namespace Integration.Velrodex.Common.Gng
{
    public class GngDecompressedFrameEventArg : DecompressedFrameEventArg
    {
        private readonly GngDecompBuffer _buffer;


        #region Constructors

        internal GngDecompressedFrameEventArg(GngDecompBuffer buffer, object globalLockObject,
            EventWaitHandle frameReadyToUseWh, int bufferNum)
            : base(globalLockObject, frameReadyToUseWh, bufferNum)
        {
            _buffer = buffer;
        }

        #endregion




        public override Bitmap GetBitmap()
        {
            IntPtr gngBuf;
            long width;
            long height;
            long rowBytes;

            _buffer.GetBufPointer(out gngBuf, out width, out height, out rowBytes);

            // Width, height and stride come back as long and are narrowed to int, and the pixels
            // are read as 24-bit RGB, the format the viewer's buffers are created with.
            return ImageHelper.CreateAndFlip(gngBuf, (int)width, (int)height, (int)rowBytes, PixelFormat.Format24bppRgb);
           
        }
    }
}
