/*
 * Stands in for the media channel query of the video-management vendor's media player SDK: it
 * lists the media channels of the connected stand-in server.
 */
using System.Collections;
using ALVEZO.Ellevia.Wrapper.DBI;

namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
{
    public static class MediaPlayerHelperFunctions
    {
        /// <summary>
        /// Lists the server's media channels as ElleviaMediaChannelData; false (and an empty list)
        /// where the server is not connected.
        /// </summary>
        public static bool QueryMediaChannelList(GngServer server, out ArrayList mediaChannelList)
        {
            mediaChannelList = new ArrayList();
            if (server?.StandIn == null)
            {
                return false;
            }
            foreach (GngStandInServer.MediaChannel channel in server.StandIn.Channels)
            {
                mediaChannelList.Add(new ElleviaMediaChannelData(channel.ChannelID, channel.GlobalNumber, channel.IsActive, channel.Name, channel.Description));
            }
            return true;
        }
    }
}
