/*
 * Stands in for the enums and small classes of the video-management vendor's media player SDK
 * (namespace ALVEZO.Ellevia.Wrapper.MediaPlayer) that the wrapper parts of that assembly use and do not
 * hold, and for the parts that let the stand-in fill the wrapper's own classes.
 */
using System;

namespace ALVEZO.Ellevia.Wrapper.ElleviaException
{
}

namespace Ellevia
{
    [Flags]
    public enum FontData
    {
        NoFlag = 0
    }

    public enum ElleviaTextHorizontalAlign
    {
        haLeft,
        haCenter,
        haRight
    }

    public enum ElleviaTextVerticalAlign
    {
        vaTop,
        vaCenter,
        vaBottom
    }
}

namespace ALVEZO.Ellevia.Wrapper.MediaPlayer
{
    public class ElleviaDBIBookmark
    {
    }

    public enum ElleviaConnectionType
    {
        ctUnknown = 0
    }

    public enum ElleviaBackupFormat
    {
        bfGBF = 0
    }

    public enum ElleviaBackupStatus
    {
    }

    public enum ElleviaExportDestType
    {
        edtBMP = 0
    }

    public enum ElleviaInsertTextOpt
    {
        TInsNone = 0,
        TInsAlarmAndEvent = 1
    }

    public enum ElleviaMPEGImageSize
    {
        mis4CIF = 0
    }

    public enum ElleviaMPEGSubFormat
    {
        msfMPEG2 = 0
    }

    public enum ElleviaTimeMode
    {
        tmDefault = 0,
        tmClientLocal = 1
    }

    public enum ElleviaViewerLocateMode
    {
        lm_WhereFirst = 0
    }

    public enum GngDecompBufferFormat
    {
        GNGDC_BUF_RGB24,
        GNGDC_BUF_RGB32
    }

    public enum GngViewerPlayMode
    {
        Stop,
        Live
    }

    public partial class ElleviaXMLEventStringParams
    {
        private void ReleaseManagedResources()
        {
        }

        private void ReleaseUnmanagedResources()
        {
        }
    }

    public partial class ElleviaMediaChannelData
    {
        internal ElleviaMediaChannelData(long channelID, long globalNumber, bool isActive, string name, string desc)
        {
            this._ChannelID = channelID;
            this._GlobalNumber = globalNumber;
            this._IsActive = isActive;
            this._Name = name;
            this._Desc = desc;
        }
    }
}
