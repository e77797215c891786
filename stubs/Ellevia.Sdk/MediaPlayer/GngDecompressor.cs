/*
 * Stands in for the decompressor of the video-management vendor's media player SDK: it decodes
 * the stand-in server's video frames (one luminance byte a pixel) into a decompression buffer
 * in the format asked for, rows bottom-up as in a device-independent bitmap.
 */
using System;
using System.Runtime.InteropServices;
using ALVEZO.Ellevia.Wrapper.DBI;

namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
{
    public class GngDecompBuffer : IDisposable
    {
        private IntPtr _buffer;
        private int _width;
        private int _height;
        private int _rowBytes;
        private GngDecompBufferFormat _format;

        internal object SyncRoot { get; } = new object();

        internal GngDecompBufferFormat Format => this._format;

        public bool SetBufferSize(int width, int height, GngDecompBufferFormat format)
        {
            lock (this.SyncRoot)
            {
                if (width <= 0 || height <= 0)
                {
                    return false;
                }
                int bytesPerPixel = format == GngDecompBufferFormat.GNGDC_BUF_RGB32 ? 4 : 3;
                int rowBytes = (width * bytesPerPixel + 3) & ~3;
                if (this._buffer == IntPtr.Zero || rowBytes * height > this._rowBytes * this._height)
                {
                    if (this._buffer != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(this._buffer);
                    }
                    this._buffer = Marshal.AllocHGlobal(rowBytes * height);
                }
                this._width = width;
                this._height = height;
                this._rowBytes = rowBytes;
                this._format = format;
                return true;
            }
        }

        public void GetBufPointer(out IntPtr buffer, out long width, out long height, out long rowBytes)
        {
            lock (this.SyncRoot)
            {
                buffer = this._buffer;
                width = this._width;
                height = this._height;
                rowBytes = this._rowBytes;
            }
        }

        public bool IsNativeBufferIdentical(GngDecompBuffer other)
        {
            return other != null && other._buffer == this._buffer && this._buffer != IntPtr.Zero;
        }

        /// <summary>
        /// Scales the gray frame (nearest pixel) into the buffer at the buffer's size.
        /// </summary>
        internal unsafe void Fill(byte* pixels, int frameWidth, int frameHeight)
        {
            lock (this.SyncRoot)
            {
                int bytesPerPixel = this._format == GngDecompBufferFormat.GNGDC_BUF_RGB32 ? 4 : 3;
                for (int y = 0; y < this._height; y++)
                {
                    byte* source = pixels + (y * frameHeight / this._height) * frameWidth;
                    byte* row = (byte*)this._buffer + (this._height - 1 - y) * this._rowBytes;
                    for (int x = 0; x < this._width; x++)
                    {
                        byte value = source[x * frameWidth / this._width];
                        byte* pixel = row + x * bytesPerPixel;
                        pixel[0] = value;
                        pixel[1] = value;
                        pixel[2] = value;
                        if (bytesPerPixel == 4)
                        {
                            pixel[3] = 255;
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            lock (this.SyncRoot)
            {
                if (this._buffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(this._buffer);
                    this._buffer = IntPtr.Zero;
                }
            }
        }
    }

    public class GngDecompressor : IDisposable
    {
        /// <summary>
        /// Decodes a video frame into the buffer, which takes the frame's size and the format.
        /// </summary>
        public unsafe bool DecompressImage(GngDecompBuffer buffer, GngMediaDesc mediaDesc, GngDecompBufferFormat format)
        {
            GngVideoHdr videoHdr = mediaDesc?.SubHdr?.VideoHdr;
            if (buffer == null || videoHdr == null || mediaDesc.Data == IntPtr.Zero)
            {
                return false;
            }
            int width = videoHdr.HSize;
            int height = videoHdr.VSize;
            if (width <= 0 || height <= 0 || mediaDesc.DataSize < (long)width * height)
            {
                throw new InvalidOperationException("The frame cannot be decoded");
            }
            buffer.SetBufferSize(width, height, format);
            buffer.Fill((byte*)mediaDesc.Data, width, height);
            return true;
        }

        public void Dispose()
        {
        }
    }
}
