/*
 * Holds plain parameter and result objects that other wrapper code fills in and reads; none of
 * them does work of its own. GngServerConnectParams carries an address and two login sets, each
 * with its own key, plus a chosen algorithm. GngServerFileParams names a server file with an
 * optional key. GngServerConnectResultEx pairs a connect result with a user state mask. The two
 * archive level classes are fixed once built: the FLTM level adds its own fields to the classic
 * depth, priority and auto-delete settings.
 */
using System;

namespace ALVEZO.Ellevia.Wrapper.DBI
{
  public class GngServerConnectResultEx
  {
    public GngServerConnectResult ConnectResult;

    public TUserStateMask UserStateMask;

    /// <summary>
    /// A result that is never filled in reads as not connected and not locked.
    /// </summary>
    public GngServerConnectResultEx()
    {
      ConnectResult = GngServerConnectResult.connectNotConnected;
      UserStateMask = TUserStateMask.usmNone;
    }

    /// <summary>
    /// The values are used as a mask, so test a flag with a bitwise AND; for example,
    /// (UserStateMask &amp; TUserStateMask.usmLocked) != 0 means the user is locked.
    /// </summary>
    public enum TUserStateMask
    {
      usmNone = 0,

      usmLocked = 1
    }
  }
}

namespace ALVEZO.Ellevia.Wrapper.DBI
{
  public class GngServerConnectParams : IDisposable
  {
    string _Address;
    string _ClientType;
    uint _KeepAliveIntervallMs;
    string _Username;
    string _Password;
    byte[] _CryptKey;
    string _Username2;
    string _Password2;
    byte[] _CryptKey2;
    TCryptAlgorithm _CryptAlgorithm;

    /// <summary>
    /// Both Init overloads set every field. The second login set and the client type start as null,
    /// keep-alive starts at 0 and the algorithm at caDefault, so only the first key differs between
    /// them.
    /// </summary>
    void Init(string initAddress, string initUsername, string initPassword, byte[] initCryptKey)
    {
      _Address = initAddress;
      _ClientType = null;
      _KeepAliveIntervallMs = 0u;
      _Username = initUsername;
      _Password = initPassword;
      _CryptKey = initCryptKey;
      _Username2 = null;
      _Password2 = null;
      _CryptKey2 = null;
      _CryptAlgorithm = TCryptAlgorithm.caDefault;
    }

    /// <summary>
    /// Gives the same state as the four-argument form called with a null key.
    /// </summary>
    void Init(string initAddress, string initUsername, string initPassword)
    {
      _Address = initAddress;
      _ClientType = null;
      _KeepAliveIntervallMs = 0u;
      _Username = initUsername;
      _Password = initPassword;
      _CryptKey = null;
      _Username2 = null;
      _Password2 = null;
      _CryptKey2 = null;
      _CryptAlgorithm = TCryptAlgorithm.caDefault;
    }

    public GngServerConnectParams(string initAddress, string initUsername, string initPassword, byte[] initCryptKey)
    {
      Init(initAddress, initUsername, initPassword, initCryptKey);
    }

    public GngServerConnectParams(string initAddress, string initUsername, string initPassword)
    {
      Init(initAddress, initUsername, initPassword);
    }

    /// <summary>
    /// Private, so outside callers must supply an address and a login; a field left unset here
    /// keeps its type default.
    /// </summary>
    GngServerConnectParams()
    {
    }

    public string Address
    {
      get { return _Address; }
      set { _Address = value; }
    }

    public string ClientType
    {
      get { return _ClientType; }
      set { _ClientType = value; }
    }

    public uint KeepAliveIntervallMs
    {
      get { return _KeepAliveIntervallMs; }
      set { _KeepAliveIntervallMs = value; }
    }

    public string Username
    {
      get { return _Username; }
      set { _Username = value; }
    }

    public string Password
    {
      get { return _Password; }
      set { _Password = value; }
    }

    /// <summary>
    /// Only the array reference is stored, so later changes the caller makes to that same array
    /// show through this property.
    /// </summary>
    public byte[] CryptKey
    {
      get { return _CryptKey; }
      set { _CryptKey = value; }
    }

    public string Username2
    {
      get { return _Username2; }
      set { _Username2 = value; }
    }

    public string Password2
    {
      get { return _Password2; }
      set { _Password2 = value; }
    }

    public byte[] CryptKey2
    {
      get { return _CryptKey2; }
      set { _CryptKey2 = value; }
    }

    public TCryptAlgorithm CryptAlgorithm
    {
      get { return _CryptAlgorithm; }
      set { _CryptAlgorithm = value; }
    }

    /// <summary>
    /// Has no body in this class. Dispose() calls it with true and then suppresses finalization, so
    /// a derived class can override it to release what it holds.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}

namespace ALVEZO.Ellevia.Wrapper.DBI
{
  public class GngServerFileParams : IDisposable
  {
    string _Filename;
    byte[] _CryptKey;

    void Init(string initFilename, byte[] initCryptKey)
    {
      _Filename = initFilename;
      _CryptKey = initCryptKey;
    }

    /// <summary>
    /// The only public constructor, so CryptKey starts as null and must be set through the
    /// property.
    /// </summary>
    public GngServerFileParams(string initFilename)
    {
      _Filename = initFilename;
      _CryptKey = null;
    }

    /// <summary>
    /// Private, so outside code must always name a file.
    /// </summary>
    GngServerFileParams()
    {
    }

    public string Filename
    {
      get { return _Filename; }
      set { _Filename = value; }
    }

    public byte[] CryptKey
    {
      get { return _CryptKey; }
      set { _CryptKey = value; }
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}

namespace ALVEZO.Ellevia.Wrapper.DBI
{
  public class GngArchiveLevelClassic
  {
    long _DepthInMinutes;
    long _Priority;
    bool _AutoDelete;

    /// <summary>
    /// Values are stored exactly as given, with no range checks, so zero or negative depth and
    /// priority pass through unchanged.
    /// </summary>
    public GngArchiveLevelClassic(long depthInMinutes, long priority, bool autoDelete)
    {
      _DepthInMinutes = depthInMinutes;
      _Priority = priority;
      _AutoDelete = autoDelete;
    }

    public GngArchiveLevelClassic()
    {
      _DepthInMinutes = 0L;
      _Priority = 0L;
      _AutoDelete = false;
    }

    public long DepthInMinutes
    {
      get { return _DepthInMinutes; }
    }

    public long Priority
    {
      get { return _Priority; }
    }

    public bool AutoDelete
    {
      get { return _AutoDelete; }
    }
  }
}

namespace ALVEZO.Ellevia.Wrapper.DBI
{
  public class GngArchiveLevelFLTM : GngArchiveLevelClassic
  {
    bool _FLTMEnabled;
    bool _KeepAudio;
    GngFLTMShrinkMode _ShrinkMode;
    long _FrameDistance;
    long _NthPicture;

    /// <summary>
    /// The base constructor runs first, so the inherited depth, priority and auto-delete values are
    /// set before the FLTM fields.
    /// </summary>
    public GngArchiveLevelFLTM(long depthInMinutes, long priority, bool autoDelete, bool fltmEnabled, bool keepAudio, GngFLTMShrinkMode shrinkMode, long frameDistance, long nthPicture)
      : base(depthInMinutes, priority, autoDelete)
    {
      _FLTMEnabled = fltmEnabled;
      _KeepAudio = keepAudio;
      _ShrinkMode = shrinkMode;
      _FrameDistance = frameDistance;
      _NthPicture = nthPicture;
    }

    /// <summary>
    /// The parameterless base constructor runs implicitly, so depth and priority are 0 and
    /// AutoDelete is false. The shrink mode starts at sm_Dummy.
    /// </summary>
    public GngArchiveLevelFLTM()
    {
      _FLTMEnabled = false;
      _KeepAudio = false;
      _ShrinkMode = GngFLTMShrinkMode.sm_Dummy;
      _FrameDistance = 0L;
      _NthPicture = 0L;
    }

    public bool FLTMEnabled
    {
      get { return _FLTMEnabled; }
    }

    public bool KeepAudio
    {
      get { return _KeepAudio; }
    }

    public GngFLTMShrinkMode ShrinkMode
    {
      get { return _ShrinkMode; }
    }

    public long FrameDistance
    {
      get { return _FrameDistance; }
    }

    public long NthPicture
    {
      get { return _NthPicture; }
    }
  }
}
