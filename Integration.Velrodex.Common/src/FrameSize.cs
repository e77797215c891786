namespace Integration.Velrodex.Common
{
    /// <summary>
    /// Width and height of a video frame in pixels; equal when both are equal.
    /// </summary>
    public struct FrameSize
    {
        public FrameSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }
    }
}
