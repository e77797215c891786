/*
 * Immutable description of one camera channel on a server, keyed by ChannelId and GlobalNumber. It
 * owns the GLiveStream passed to its constructor: disposing the channel disposes that stream, so
 * one stream instance must not be shared between channels.
 */
namespace Integration.Velrodex.Common
{
    public class GMediaChannel : GBase
    {
        public GServer Server { get; }
        public long ChannelId { get; }
        public long GlobalNumber { get; }
        public string Name { get; }
        public string Description { get; }
        public GLiveStream LiveStream { get; }

        public GMediaChannel(GType type, GServer parent, long channelId, long globalNumber, string name, string description, GLiveStream liveStream)
            : base(type)
        {
            Server = parent;
            ChannelId = channelId;
            GlobalNumber = globalNumber;
            Name = name;
            Description = description;
            LiveStream = liveStream;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The null check allows channels created without a live stream.
                LiveStream?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
