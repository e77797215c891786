/*
 * Abstract base for a channel's live stream. Derived classes implement StartStream, StopStream and
 * Started. They hand each decoded picture to OnDecompressedImage, which raises DecompressedImage.
 * OnlyIFrames is only stored here, for derived classes to read.
 */
using System;

namespace Integration.Velrodex.Common
{
    public abstract class GLiveStream : GBase
    {
        public abstract bool Started { get; }

        public abstract void StartStream(GMediaChannel mediaChannel, GServer server);

        public abstract void StopStream();

        protected GMediaChannel MediaChannel;

        public bool OnlyIFrames { get; set; }

        protected GLiveStream(GType gType)
            : base(gType)
        { }

        public event EventHandler<NewDecompressedImageEventArg> DecompressedImage;

        protected void OnDecompressedImage(System.Drawing.Bitmap bitmap)
        {
            // The same Bitmap instance goes to every handler; no copy is made here.
            DecompressedImage?.Invoke(this, new NewDecompressedImageEventArg(bitmap));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dropping the delegate releases subscriber references, so a disposed stream keeps
                // no handlers alive.
                DecompressedImage = null;
            } 

            base.Dispose(disposing);
        }
    }
}
