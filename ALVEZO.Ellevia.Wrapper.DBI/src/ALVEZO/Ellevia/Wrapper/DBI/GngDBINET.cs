/*
 * Exposes a native media container descriptor and its headers as managed objects that read and
 * write fields directly in native memory at fixed byte offsets. GngMediaDesc takes raw pointers
 * for the payload, the header and the sub-header. It wraps the header in a GngMediaHdr and hands
 * both pointers to GngMediaSubHdr, which reads the header's class and subclass bytes to decide
 * whether the sub-header is viewed as video, MPEG-extended video or audio. An audio view also
 * wraps an embedded combined level record and its left/right pair. Disposing any type here only
 * sets a flag and frees no native memory, so the caller must keep every pointed-to buffer alive
 * while its wrappers are read.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using ALVEZO.Ellevia.Exceptions;

namespace ALVEZO.Ellevia.Wrapper.DBI
{
  /// <summary>
  /// <para>Description: This structure defines the standard header of a DBI media container.<br></br>Encapsulates the native TGngMediaDesc struct.</para>
  /// </summary>
  public partial class GngMediaDesc : IDisposable
  {

    #region Attributes

    /// <summary>
    /// Stays null after the field-based and parameterless constructors, so
    /// GetNativeMediaDescPointer returns IntPtr.Zero for instances built that way.
    /// </summary>
    private unsafe global::Gng.TGngMediaDesc* m_NativeMediaDesc;
    /// <summary>
    /// Stored exactly as passed; it is not compared with the DataSize field inside the header.
    /// </summary>
    private Int64 _DataSize;
    /// <summary>
    /// Raw address of the payload, kept as a plain value and never dereferenced by this class.
    /// </summary>
    private IntPtr _Data;
    private GngMediaHdr _MediaHdr;
    private GngMediaSubHdr _SubHdr;
    #endregion

    #region Methods
    /// <summary>
    /// Set only by ReleaseManagedResources. The properties do not check it, so they keep returning
    /// their values after Dispose.
    /// </summary>
    private bool disposed = false;

    private void ReleaseManagedResources()
    {
      disposed = true;
    }

    /// <summary>
    /// Does nothing, so the buffers behind Data, MediaHdr and SubHdr outlive the disposal of this
    /// object.
    /// </summary>
    private void ReleaseUnmanagedResources()
    {
    }

    #endregion

    #region construction/initialization/destruction/cleanup.

    /// <summary>
    /// Creates a new GngMediaDesc
    /// </summary>
    /// <param name = "Data"> </param>
    /// <param name = "DataSize"> </param>
    /// <param name = "MediaHdr"> </param>
    /// <param name = "SubHdr"> </param>
    /// <returns>Returns a new instance of GngMediaDesc.</returns>
    /// <remarks>GngMediaDesc initializer.</remarks>
    /// <since>3.0</since>
    /// <logic>Initializes the managed instances attributes.</logic>
    public unsafe GngMediaDesc(System.IntPtr Data, Int64 DataSize, IntPtr MediaHdr, IntPtr SubHdr)
    {
      // A zero Data pointer is accepted. The descriptor then has no payload, although DataSize is
      // still stored as passed.
      if (Data != IntPtr.Zero)
      {
        this._Data = Data;
      }
      else
      {
        this._Data = IntPtr.Zero;
      }
      this._DataSize = DataSize;
      // A non-zero header is read at once, because the GngMediaHdr constructor copies byte 9. The
      // pointer must therefore be valid when this constructor runs.
      if (MediaHdr != IntPtr.Zero)
      {
        this._MediaHdr = new GngMediaHdr((global::Gng.TMediaHdr*)MediaHdr.ToPointer());
      }
      else
      {
        this._MediaHdr = new GngMediaHdr();
      }
      // Precondition: when SubHdr is non-zero, MediaHdr must also point at a valid header, because
      // GngMediaSubHdr reads bytes 8 and 9 of it to pick its view.
      if (SubHdr != IntPtr.Zero)
      {
        this._SubHdr = new GngMediaSubHdr(SubHdr, MediaHdr);
      }
      else
      {
        this._SubHdr = new GngMediaSubHdr();
      }
      // This path builds the object from separate pointers and has no native descriptor struct to
      // remember.
      m_NativeMediaDesc = null;
    }

    /// <summary>
    /// Creates a new GngMediaDesc
    /// </summary>
    /// <param name = "NativeMediaDescPointer"> </param>
    /// <returns>Returns a new instance of GngMediaDesc.</returns>
    /// <remarks>GngMediaDesc initializer.</remarks>
    /// <since>3.0</since>
    /// <logic>Initializes the instance from the native pointer.</logic>
    public unsafe GngMediaDesc(System.IntPtr NativeMediaDescPointer)
    {
      // Takes all of its state from FromNative and reads nothing itself.
      this.FromNative((global::Gng.TGngMediaDesc*)NativeMediaDescPointer.ToPointer());
    }

    /// <summary>
    /// Creates a new GngMediaDesc
    /// </summary>
    /// <returns>Returns a new instance of GngMediaDesc.</returns>
    /// <remarks>GngMediaDesc initializer.</remarks>
    /// <since>3.0</since>
    /// <logic>Initializes the managed instances attributes.</logic>
    public unsafe GngMediaDesc()
    {
      // Produces an empty descriptor: zero size, no payload, a header whose getters return 0, and
      // a sub-header with all three kind flags false.
      m_NativeMediaDesc = null;
      this._DataSize = 0;
      this._Data = IntPtr.Zero;
      this._MediaHdr = new GngMediaHdr();
      this._SubHdr = new GngMediaSubHdr();
      this.disposed = false;
    }

    #endregion

    #region Properties

    public Int64 DataSize
    {
      get
      {
        return this._DataSize;
      }
    }

    public IntPtr Data
    {
      get
      {
        return this._Data;
      }
    }
    public GngMediaHdr MediaHdr
    {
      get
      {
        return this._MediaHdr;
      }
    }
    public GngMediaSubHdr SubHdr
    {
      get
      {
        return this._SubHdr;
      }
    }

    #endregion

    #region native methods

    /// <summary>
    /// Returns the stored descriptor pointer unchanged, which is IntPtr.Zero when it was never set.
    /// </summary>
    public unsafe IntPtr GetNativeMediaDescPointer()
    {
      return (System.IntPtr)m_NativeMediaDesc;
    }

    #endregion
    /// <summary>
    /// Compares DataSize only, so descriptors over different buffers with equal sizes count as
    /// equal. A null orig throws NullReferenceException. The U1 attribute marshals the result as a
    /// one-byte boolean.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public Boolean op_Equality(GngMediaDesc orig)
    {
      return (this._DataSize == orig._DataSize);
    }
    /// <summary>
    /// Always the exact negation of op_Equality, again comparing DataSize alone.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public Boolean op_Inequality(GngMediaDesc orig)
    {
      return (this._DataSize != orig._DataSize);
    }

    /// <summary>
    /// Exactly one branch runs: true only marks the object as disposed, and false runs the empty
    /// unmanaged release.
    /// </summary>
    [HandleProcessCorruptedStateExceptions] protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        ReleaseManagedResources();
      }
      else
      {
        ReleaseUnmanagedResources();
      }
    }

    /// <summary>
    /// Calls Dispose(true) and then SuppressFinalize. The net effect is only that the disposed flag
    /// is set.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// <para>Description: The first bytes of each media container holds a standard header.<br></br>
  /// Encapsulates the native TMediaHdr struct.</para>
  /// </summary>
  public class GngMediaHdr : IDisposable
  {

    #region Attributes

    /// <summary>
    /// Address of the native header. Null means there is no header, and then the native-backed
    /// getters return 0 while the setters write nothing.
    /// </summary>
    private unsafe global::Gng.TMediaHdr* m_NativeMediaHdr;
    /// <summary>
    /// Cached copy of header byte 9. SubClass reads this cache instead of native memory.
    /// </summary>
    private byte _SubClass;
    /// <summary>
    /// Holds the same address as m_NativeMediaHdr when built from a pointer, or zero otherwise.
    /// ToNative converts it back to a pointer.
    /// </summary>
    private System.IntPtr _NativeMediaHdrHandle;
    #endregion

    #region Methods
    private bool disposed = false;

    private void ReleaseManagedResources()
    {
      disposed = true;
    }

    private void ReleaseUnmanagedResources()
    {
    }
    #endregion

    #region construction/initialization/destruction/cleanup.

    /// <summary>
    /// Creates a new GngMediaHdr
    /// </summary>
    /// <returns>Returns a new instance of GngMediaHdr.</returns>
    /// <remarks>GngMediaHdr initializer.</remarks>
    /// <since>3.0</since>
    /// <logic>Initializes the managed instances attributes.</logic>
    public unsafe GngMediaHdr()
    {
      this.disposed = false;
      this.m_NativeMediaHdr = null;
      this._SubClass = 0;
      this._NativeMediaHdrHandle = IntPtr.Zero;
    }
    internal unsafe GngMediaHdr(global::Gng.TMediaHdr* initNativeMediaHdr)
    {
      this.m_NativeMediaHdr = initNativeMediaHdr;
      this._SubClass = *((Byte*)initNativeMediaHdr + 9);
      this._NativeMediaHdrHandle = (System.IntPtr)initNativeMediaHdr;
    }

    #endregion

    #region methods
    /// <summary>
    /// May return null for a header built with the parameterless constructor.
    /// </summary>
    internal unsafe global::Gng.TMediaHdr* GetNativeMediaHdrHandle()
    {
      return m_NativeMediaHdr;
    }
    /// <summary>
    /// Returns the same address as GetNativeMediaHdrHandle for both constructors, because the
    /// handle and the pointer are set together.
    /// </summary>
    internal unsafe global::Gng.TMediaHdr* ToNative()
    {
      return ((global::Gng.TMediaHdr*)this._NativeMediaHdrHandle.ToPointer());
    }

    #endregion

    #region Properties

    // A header made without native memory (the parameterless constructor, or a descriptor with no
    // header pointer) reads as a zeroed header and keeps no written values except SubClass.
    public unsafe Int64 Checksum
    {
      get
      {
        // The 32-bit value at byte 0 is reinterpreted as unsigned before widening, so a stored
        // 0xFFFFFFFF reads as 4294967295 rather than -1.
        return this.m_NativeMediaHdr == null ? 0 : ((UInt32)(*((Int32*)this.m_NativeMediaHdr)));
      }
      set
      {
        // Keeps only the low 32 bits; for example, setting 4294967297 stores 1.
        if (this.m_NativeMediaHdr != null) *((Int32*)this.m_NativeMediaHdr) = (Int32)value;
      }
    }
    public unsafe GngMediaHdrFlags Flags
    {
      get
      {
        // The 32-bit flags word starts at byte 4, since index 1 of an Int32 pointer is 1 × 4
        // bytes.
        return this.m_NativeMediaHdr == null ? 0 : (GngMediaHdrFlags)(*((Int32*)(this.m_NativeMediaHdr) + 1));
      }
      set
      {
        if (this.m_NativeMediaHdr != null) *((Int32*)(this.m_NativeMediaHdr) + 1) = (Int32)value;
      }
    }
    public unsafe GngMediaClass MediaClass
    {
      get
      {
        // Reads byte 8 as unsigned. The setter writes the same bit pattern as SByte, so a class
        // value of 200 is stored as 0xC8 and reads back as 200.
        return this.m_NativeMediaHdr == null ? 0 : (GngMediaClass)(*((Byte*)this.m_NativeMediaHdr + 8));
      }
      set
      {
        if (this.m_NativeMediaHdr != null) *((SByte*)this.m_NativeMediaHdr + 8) = (SByte)value;
      }
    }
    public unsafe Int16 SubClass
    {
      get
      {
        // Returns the cached byte, so a change to native byte 9 made by anything other than this
        // setter is not seen here.
        return this._SubClass;
      }
      set
      {
        // Values are cut to 8 bits, so 300 becomes 44. The cache is updated even when no native
        // header exists.
        this._SubClass = (Byte)value;
        if (this.m_NativeMediaHdr != null) *((Byte*)this.m_NativeMediaHdr + 9) = (Byte)value;
      }
    }
    public unsafe Int32 DataOfs
    {
      get
      {
        // Index 5 of a UInt16 pointer is byte offset 10. The value is zero-extended, giving a
        // range of 0 to 65535.
        return this.m_NativeMediaHdr == null ? 0 : *((UInt16*)this.m_NativeMediaHdr + 5);
      }
      set
      {
        // Stores the low 16 bits; for example, 65536 becomes 0.
        if (this.m_NativeMediaHdr != null) *((Int16*)this.m_NativeMediaHdr + 5) = (Int16)value;
      }
    }
    public unsafe Int64 DataSize
    {
      get
      {
        // Index 3 of an Int32 pointer is byte offset 12. The value is read unsigned and widened,
        // as Checksum is.
        return this.m_NativeMediaHdr == null ? 0 : ((UInt32)(*((Int32*)(this.m_NativeMediaHdr) + 3)));
      }
      set
      {
        if (this.m_NativeMediaHdr != null) *((Int32*)(this.m_NativeMediaHdr) + 3) = (Int32)value;
      }
    }

    #endregion

    [HandleProcessCorruptedStateExceptions] protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        ReleaseManagedResources();
      }
      else
      {
        ReleaseUnmanagedResources();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }


  /// <summary>
  /// Chooses how the native sub-header is viewed, based on the class and subclass bytes of the
  /// media header. It holds at most one of a video or an audio view, plus an optional MPEG view
  /// over the same address.
  /// </summary>
  public class GngMediaSubHdr : IDisposable
  {
    #region Attributes
    private GngVideoHdr _VideoHdr;

    private GngAudioHdr _AudioHdr;

    private GngVideoHdrMpeg _VideoHdrMpeg;

    /// <summary>
    /// Set only for media class values 0, 3 and 5.
    /// </summary>
    private Boolean _isVideoHdr;

    /// <summary>
    /// Set only for media class values 1 and 4.
    /// </summary>
    private Boolean _isAudioHdr;

    /// <summary>
    /// Depends on the subclass alone, so it can be true even for an audio or unclassified header.
    /// </summary>
    private Boolean _isExtendedVideoHdr;
    #endregion
    #region Methods
    private bool disposed = false;

    private void ReleaseManagedResources()
    {
      disposed = true;
    }

    private void ReleaseUnmanagedResources()
    {
    }
    #endregion

    #region construction/initialization/destruction/cleanup.

    /// <summary>
    /// Creates a new GngMediaSubHdr
    /// </summary>
    /// <returns>Returns a new instance of GngMediaSubHdr.</returns>
    /// <remarks>GngMediaSubHdr initializer.</remarks>
    /// <since>3.0</since>
    /// <logic>Initializes the managed instances attributes.</logic>
    public GngMediaSubHdr()
    {
      this.disposed = false;
      this._isVideoHdr = false;
      this._isExtendedVideoHdr = false;
      this._isAudioHdr = false;
      this._VideoHdr = null;
      this._VideoHdrMpeg = null;
      this._AudioHdr = null;
    }
    /// <summary>
    /// Both pointers must be valid. The header is dereferenced for its class and subclass bytes,
    /// and the sub-header address is only stored in the views built here.
    /// </summary>
    internal unsafe GngMediaSubHdr(System.IntPtr MediaSubHdr, System.IntPtr MediaHdr)
    {
      this.disposed = false;
      this._isVideoHdr = false;
      this._isExtendedVideoHdr = false;
      this._isAudioHdr = false;
      this._VideoHdr = null;
      this._VideoHdrMpeg = null;
      this._AudioHdr = null;
      global::Gng.TMediaHdr* nativeMediaHdr = (global::Gng.TMediaHdr*)MediaHdr.ToPointer();
      void* nativeMediaSubHdr = MediaSubHdr.ToPointer();
      // Byte 8 selects the view: 0, 3 and 5 mean video, and 1 and 4 mean audio. Any other value
      // builds no view, so VideoHdr and AudioHdr return null.
      Byte mediaClass = *((Byte*)nativeMediaHdr + 8);
      switch (mediaClass)
      {
        case 0:
        case 3:
        case 5:
          this._isVideoHdr = true;
          break;
      }
      switch (mediaClass)
      {
        case 1:
        case 4:
          this._isAudioHdr = true;
          break;
      }
      Byte mediaSubClass = *((Byte*)nativeMediaHdr + 9);
      Boolean isExtendedVideoHdr;
      // Together with the next switch, subclass values 4, 7, 8, 9, 10 and 11 mark the extended
      // video form. Every other subclass leaves the flag false.
      switch (mediaSubClass)
      {
        case 4:
        case 9:
        case 11:
          isExtendedVideoHdr = true;
          break;
        default:
          isExtendedVideoHdr = false;
          break;
      }
      if (!isExtendedVideoHdr)
      {
        switch (mediaSubClass)
        {
          case 7:
          case 8:
          case 10:
            isExtendedVideoHdr = true;
            break;
        }
      }
      this._isExtendedVideoHdr = isExtendedVideoHdr;
      // With class 3 and subclass 8, both a video view and an MPEG view are built over one
      // address. With class 1 and subclass 8, only the audio view exists, yet IsExtendedVideoHdr
      // is true.
      if (this._isVideoHdr)
      {
        GngVideoHdr videoHdr = new GngVideoHdr((global::Gng.TVideoHdr*)nativeMediaSubHdr);
        this._VideoHdr = videoHdr;
        if (this._isExtendedVideoHdr)
        {
          // The MPEG view reads Int32 slots 10 to 13, which are bytes 40 to 55. These follow the
          // 40 bytes (offsets 0 to 39) that the plain video view covers.
          this._VideoHdrMpeg = new GngVideoHdrMpeg(videoHdr, (global::Gng.TVideoHdrMpeg*)nativeMediaSubHdr);
        }
      }
      else
      {
        if (this._isAudioHdr)
        {
          this._AudioHdr = new GngAudioHdr((global::Gng.TAudioHdr*)nativeMediaSubHdr);
        }
      }
    }

    #endregion

    #region methods

    /// <summary>
    /// Writes one pointer into the first pointer-sized slot of the caller's struct and returns that
    /// same struct pointer. Audio is checked first, then video. A video sub-header gets the plain
    /// video address, which equals the MPEG view's address. If no flag is set, the slot is left
    /// unchanged.
    /// </summary>
    internal unsafe global::Gng.TGngMediaSubHdr* ToNative(global::Gng.TGngMediaSubHdr* nativeMediaSubHdr)
    {
      if (this._isAudioHdr)
      {
        *((void**)nativeMediaSubHdr) = this._AudioHdr.GetNativeAudioHdrHandle();
      }
      else if (this._isVideoHdr)
      {
        *((void**)nativeMediaSubHdr) = this._VideoHdr.GetNativeVideoHdrHandle();
      }
      else if (this._isExtendedVideoHdr)
      {
        *((void**)nativeMediaSubHdr) = this._VideoHdrMpeg.GetNativeVideoHdrMpegHandle();
      }
      return nativeMediaSubHdr;
    }

    #endregion

    #region properties
    public GngVideoHdr VideoHdr
    {
      get
      {
        // Returns null unless the media class selected the video view.
        if (!(this._isVideoHdr))
        {
          return null;
        }
        return this._VideoHdr;
      }
    }
    public GngAudioHdr AudioHdr
    {
      get
      {
        // Returns null unless the media class selected the audio view.
        if (!(this._isAudioHdr))
        {
          return null;
        }
        return this._AudioHdr;
      }
    }
    public GngVideoHdrMpeg VideoHdrMpeg
    {
      get
      {
        // Returns the field whenever IsExtendedVideoHdr is true. That field is null when the class
        // chose audio or no view, so callers should test the result for null.
        if (!(this._isExtendedVideoHdr))
        {
          return null;
        }
        return this._VideoHdrMpeg;
      }
    }
    public Boolean IsVideoHdr
    {
      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      get
      {
        return this._isVideoHdr;
      }
    }
    public Boolean IsAudioHdr
    {
      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      get
      {
        return this._isAudioHdr;
      }
    }
    public Boolean IsExtendedVideoHdr
    {
      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
      get
      {
        return this._isExtendedVideoHdr;
      }
    }
    #endregion

    [HandleProcessCorruptedStateExceptions] protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        ReleaseManagedResources();
      }
      else
      {
        ReleaseUnmanagedResources();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
  /// <summary>
  /// A read-only view of a native video header. It has no setters, and every getter except
  /// NativePointer dereferences m_NativeVideoHdr, which the parameterless constructor leaves null.
  /// </summary>
  public class GngVideoHdr : IDisposable
  {


    #region Attributes

    private unsafe global::Gng.TVideoHdr* m_NativeVideoHdr;
    #endregion

    #region Methods
    private bool disposed = false;

    private void ReleaseManagedResources()
    {
      disposed = true;
    }

    private void ReleaseUnmanagedResources()
    {
    }
    #endregion

    #region construction/initialization/destruction/cleanup.

    /// <summary>
    /// Creates a new GngVideoHdr
    /// </summary>
    /// <returns>Returns a new instance of GngVideoHdr.</returns>
    /// <remarks>GngVideoHdr initializer.</remarks>
    /// <since>3.0</since>
    /// <logic>Initializes the managed instances attributes.</logic>
    public GngVideoHdr()
    {
      this.disposed = false;
    }
    internal unsafe GngVideoHdr(global::Gng.TVideoHdr* initNativeVideoHdr)
    {
      this.m_NativeVideoHdr = initNativeVideoHdr;
    }

    #endregion

    #region methods
    internal unsafe global::Gng.TVideoHdr* GetNativeVideoHdrHandle()
    {
      return m_NativeVideoHdr;
    }

    #endregion

    #region Properties

    public unsafe Int64 TimeStamp
    {
      get
      {
        // A 64-bit value at byte 0.
        return (*((Int64*)this.m_NativeVideoHdr));
      }
    }
    public unsafe GngVideoHdrFlags Flags
    {
      get
      {
        // Int32 index 2 is byte offset 8.
        return (GngVideoHdrFlags)(*((Int32*)(this.m_NativeVideoHdr) + 2));
      }
    }
    public unsafe Int64 InternalUserParam
    {
      get
      {
        // Byte 12, read unsigned and widened to 64 bits.
        return ((UInt32)(*((Int32*)(this.m_NativeVideoHdr) + 3)));
      }
    }
    public unsafe Int32 HSize
    {
      get
      {
        // UInt16 index 8 is byte offset 16. VSize follows at index 9, which is byte 18.
        return *((UInt16*)(this.m_NativeVideoHdr) + 8);
      }
    }
    public unsafe Int32 VSize
    {
      get
      {
        return *((UInt16*)(this.m_NativeVideoHdr) + 9);
      }
    }
    public unsafe Int32 Contrast
    {
      get
      {
        // Int32 index 5 is byte 20. Unlike the neighbouring offsets, it is returned signed.
        return *((Int32*)(this.m_NativeVideoHdr) + 5);
      }
    }
    public unsafe Int64 SecondFieldOfs
    {
      get
      {
        // Index 6 is byte 24, and ActivityDataOfs at index 7 is byte 28. Both are read unsigned.
        return ((UInt32)(*((Int32*)(this.m_NativeVideoHdr) + 6)));
      }
    }
    public unsafe Int64 ActivityDataOfs
    {
      get
      {
        return ((UInt32)(*((Int32*)(this.m_NativeVideoHdr) + 7)));
      }
    }
    public unsafe GngFrameClass FrameClass
    {
      get
      {
        // The single-byte fields run from byte 32 to byte 37: frame class, differential type,
        // colour coding, quality level and the two reserved bytes.
        return (GngFrameClass)(*((Byte*)this.m_NativeVideoHdr + 32));
      }
    }
    public unsafe GngDifferentialType DifferentialType
    {
      get
      {
        return (GngDifferentialType)(*((Byte*)this.m_NativeVideoHdr + 33));
      }
    }
    public unsafe GngColorCoding ColorCoding
    {
      get
      {
        return (GngColorCoding)(*((Byte*)this.m_NativeVideoHdr + 34));
      }
    }
    public unsafe Int16 QualityLevel
    {
      get
      {
        return *((Byte*)this.m_NativeVideoHdr + 35);
      }
    }
    public unsafe Int16 reserved_FrameRate_m
    {
      get
      {
        return *((Byte*)this.m_NativeVideoHdr + 36);
      }
    }
    public unsafe Int16 reserved_FrameRate_n
    {
      get
      {
        return *((Byte*)this.m_NativeVideoHdr + 37);
      }
    }
    public unsafe Int32 QualityScaleFactor
    {
      get
      {
        // UInt16 index 19 is byte 38, the last two bytes this view reads. The extended MPEG fields
        // start at byte 40.
        return *((UInt16*)(this.m_NativeVideoHdr) + 19);
      }
    }
    public unsafe IntPtr NativePointer
    {
      get
      {
        // Returns the address given at construction, or zero when the parameterless constructor
        // was used.
        return (System.IntPtr)m_NativeVideoHdr;
      }
    }
    #endregion

    [HandleProcessCorruptedStateExceptions] protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        ReleaseManagedResources();
      }
      else
      {
        ReleaseUnmanagedResources();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }


  /// <summary>
  /// A view of the extended video header that shares its address with the plain video view passed
  /// in. It reads only the fields that lie past that view's 40 bytes.
  /// </summary>
  public class GngVideoHdrMpeg : IDisposable
  {
    #region Attributes
    private GngVideoHdr _videoHdr;

    private unsafe global::Gng.TVideoHdrMpeg* m_NativeVideoHdrMpeg;

    private GngCodecCompressorType _compressorType;

    private Int64 _reserved2;

    private Int64 _timeOfsToPrevRefPic;

    private Int64 _timeOfsToNextRefPic;
    #endregion
    #region Methods
    private bool disposed = false;

    private void ReleaseManagedResources()
    {
      disposed = true;
    }

    private void ReleaseUnmanagedResources()
    {
    }

    #endregion

    #region construction/initialization/destruction/cleanup.

    /// <summary>
    /// Creates a new GngVideoHdrMpeg
    /// </summary>
    /// <returns>Returns a new instance of GngVideoHdrMpeg.</returns>
    /// <remarks>GngVideoHdrMpeg initializer.</remarks>
    /// <since>3.0</since>
    /// <logic>Initializes the managed instances attributes.</logic>
    public GngVideoHdrMpeg()
    {
      this.disposed = false;
    }
    internal unsafe GngVideoHdrMpeg(GngVideoHdr videoHdr, global::Gng.TVideoHdrMpeg* initNativeVideoHdrMpeg)
    {
      this._videoHdr = videoHdr;
      // The pointer is stored without being read, so construction does not touch native memory.
      this.m_NativeVideoHdrMpeg = initNativeVideoHdrMpeg;
    }

    #endregion

    #region methods
    internal unsafe global::Gng.TVideoHdrMpeg* GetNativeVideoHdrMpegHandle()
    {
      return m_NativeVideoHdrMpeg;
    }

    #endregion

    #region Properties
    public GngVideoHdr videoHdr
    {
      get
      {
        return _videoHdr;
      }
    }
    public unsafe GngCodecCompressorType compressorType
    {
      get
      {
        // Int32 index 10 is byte offset 40.
        return (GngCodecCompressorType)(*((Int32*)(this.m_NativeVideoHdrMpeg) + 10));
      }
    }
    public unsafe Int64 reserved2
    {
      get
      {
        // Byte 44, read unsigned and widened.
        return ((UInt32)(*((Int32*)(this.m_NativeVideoHdrMpeg) + 11)));
      }
    }
    public unsafe Int64 timeOfsToPrevRefPic
    {
      get
      {
        // Byte 48, read unsigned and widened.
        return ((UInt32)(*((Int32*)(this.m_NativeVideoHdrMpeg) + 12)));
      }
    }
    public unsafe Int64 timeOfsToNextRefPic
    {
      get
      {
        // Byte 52, read unsigned and widened.
        return ((UInt32)(*((Int32*)(this.m_NativeVideoHdrMpeg) + 13)));
      }
    }
    public unsafe IntPtr NativePointer
    {
      get
      {
        return (System.IntPtr)m_NativeVideoHdrMpeg;
      }
    }
    #endregion

    [HandleProcessCorruptedStateExceptions] protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        ReleaseManagedResources();
      }
      else
      {
        ReleaseUnmanagedResources();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// A read-only view of a native audio header, with an embedded level record at byte 28 that is
  /// exposed through Audio.
  /// </summary>
  public class GngAudioHdr : IDisposable
  {
    #region Attributes

    private unsafe global::Gng.TAudioHdr* m_NativeAudioHdr;

    private GngCombinedAudioLevel _Audio;
    #endregion
    #region Methods
    private bool disposed = false;

    private void ReleaseManagedResources()
    {
      disposed = true;
    }

    private void ReleaseUnmanagedResources()
    {
    }
    #endregion

    #region construction/initialization/destruction/cleanup.

    /// <summary>
    /// Creates a new GngAudioHdr
    /// </summary>
    /// <returns>Returns a new instance of GngAudioHdr.</returns>
    /// <remarks>GngAudioHdr initializer.</remarks>
    /// <since>3.0</since>
    /// <logic>Initializes the managed instances attributes.</logic>
    public GngAudioHdr()
    {
      this.disposed = false;
    }
    internal unsafe GngAudioHdr(global::Gng.TAudioHdr* initNativeAudioHdr)
    {
      this.m_NativeAudioHdr = initNativeAudioHdr;
      // The level wrapper is created eagerly from the address 28 bytes past the header. This
      // involves only pointer arithmetic, so nothing is read yet.
      this._Audio = new GngCombinedAudioLevel((global::Gng.TCombinedAudioLevel*)((Byte*)initNativeAudioHdr + 28));
    }

    #endregion

    #region methods
    internal unsafe global::Gng.TAudioHdr* GetNativeAudioHdrHandle()
    {
      return m_NativeAudioHdr;
    }

    #endregion

    #region Properties

    public unsafe Int64 TimeStamp
    {
      get
      {
        // A 64-bit value at byte 0. Flags at byte 8 and InternalUserParam at byte 12 follow the
        // same layout as the video header.
        return (*((Int64*)this.m_NativeAudioHdr));
      }
    }
    public unsafe GngAudioHdrFlags Flags
    {
      get
      {
        return (GngAudioHdrFlags)(*((Int32*)(this.m_NativeAudioHdr) + 2));
      }
    }
    public unsafe Int64 InternalUserParam
    {
      get
      {
        return ((UInt32)(*((Int32*)(this.m_NativeAudioHdr) + 3)));
      }
    }
    public unsafe Int16 nChannels
    {
      get
      {
        // A single byte at offset 16. nBitsPerSample is the next byte, at offset 17.
        return *((Byte*)this.m_NativeAudioHdr + 16);
      }
    }
    public unsafe Int16 nBitsPerSample
    {
      get
      {
        return *((Byte*)this.m_NativeAudioHdr + 17);
      }
    }
    public unsafe Int16 nBlockAlign
    {
      get
      {
        // UInt16 index 9 is byte 18. The cast to Int16 makes values above 32767 negative; for
        // example, 40000 reads as -25536.
        return (Int16)(*((UInt16*)this.m_NativeAudioHdr + 9));
      }
    }
    public unsafe Int64 nSamplesPerSec
    {
      get
      {
        // Int32 index 5 is byte 20, read unsigned.
        return ((UInt32)(*((Int32*)(this.m_NativeAudioHdr) + 5)));
      }
    }
    public unsafe Int64 nSampleCount
    {
      get
      {
        // Int32 index 6 is byte 24, read unsigned. The level record begins right after it, at byte
        // 28.
        return ((UInt32)(*((Int32*)(this.m_NativeAudioHdr) + 6)));
      }
    }
    public GngCombinedAudioLevel Audio
    {
      get
      {
        return _Audio;
      }
    }
    public unsafe IntPtr NativePointer
    {
      get
      {
        return (System.IntPtr)m_NativeAudioHdr;
      }
    }
    #endregion

    [HandleProcessCorruptedStateExceptions] protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        ReleaseManagedResources();
      }
      else
      {
        ReleaseUnmanagedResources();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
  /// <summary>
  /// Two views of the same four native bytes: one 32-bit combined value and a pair of 16-bit
  /// channel levels.
  /// </summary>
  public class GngCombinedAudioLevel : IDisposable
  {
    #region Attributes

    private unsafe global::Gng.TCombinedAudioLevel* m_NativeCombinedAudioLevel;

    private GngAudioLevel _Level;
    #endregion
    #region Methods
    private bool disposed = false;

    private void ReleaseManagedResources()
    {
      disposed = true;
    }

    private void ReleaseUnmanagedResources()
    {
    }

    #endregion

    #region construction/initialization/destruction/cleanup.

    /// <summary>
    /// Creates a new GngCombinedAudioLevel
    /// </summary>
    /// <returns>Returns a new instance of GngCombinedAudioLevel.</returns>
    /// <remarks>GngCombinedAudioLevel initializer.</remarks>
    /// <since>3.0</since>
    /// <logic>Initializes the managed instances attributes.</logic>
    public GngCombinedAudioLevel()
    {
      this.disposed = false;
    }
    internal unsafe GngCombinedAudioLevel(global::Gng.TCombinedAudioLevel* initNativeCombinedAudioLevel)
    {
      this.m_NativeCombinedAudioLevel = initNativeCombinedAudioLevel;
      // The channel-level view gets the same address, so LevelCombined and Level always reflect
      // the same bytes.
      this._Level = new GngAudioLevel((global::Gng.TAudioLevel*)initNativeCombinedAudioLevel);
    }

    #endregion

    #region Properties

    public unsafe Int64 LevelCombined
    {
      get
      {
        // On a little-endian machine this equals Left + Right × 65536; for example, Left 16 and
        // Right 32 give 2097168.
        return ((UInt32)(*((Int32*)this.m_NativeCombinedAudioLevel)));
      }
    }
    public GngAudioLevel Level
    {
      get
      {
        return _Level;
      }
    }
    #endregion

    [HandleProcessCorruptedStateExceptions] protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        ReleaseManagedResources();
      }
      else
      {
        ReleaseUnmanagedResources();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
  public class GngAudioLevel : IDisposable
  {
    #region Attributes

    private unsafe global::Gng.TAudioLevel* m_NativeAudioLevel;
    #endregion

    #region Methods
    private bool disposed = false;

    private void ReleaseManagedResources()
    {
      disposed = true;
    }

    private void ReleaseUnmanagedResources()
    {
    }

    #endregion

    #region construction/initialization/destruction/cleanup.

    /// <summary>
    /// Creates a new GngAudioLevel
    /// </summary>
    /// <returns>Returns a new instance of GngAudioLevel.</returns>
    /// <remarks>GngAudioLevel initializer.</remarks>
    /// <since>3.0</since>
    /// <logic>Initializes the managed instances attributes.</logic>
    public GngAudioLevel()
    {
      this.disposed = false;
    }
    internal unsafe GngAudioLevel(global::Gng.TAudioLevel* initNativeAudioLevel)
    {
      this.m_NativeAudioLevel = initNativeAudioLevel;
    }

    #endregion

    #region Properties
    public unsafe Int32 Left
    {
      get
      {
        // The first 16 bits at the record's start, zero-extended to the range 0 to 65535.
        return *((UInt16*)this.m_NativeAudioLevel);
      }
    }
    public unsafe Int32 Right
    {
      get
      {
        // UInt16 index 1 is the two bytes at offset 2.
        return *((UInt16*)this.m_NativeAudioLevel + 1);
      }
    }
    #endregion

    [HandleProcessCorruptedStateExceptions] protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        ReleaseManagedResources();
      }
      else
      {
        ReleaseUnmanagedResources();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// <para>parameter to configure the behaviour of DBIWriteBlockedDatabase().<br></br>
  /// Encapsulates the native TBlockedDatabaseSettings struct.</para>
  /// </summary>
  public class GngBlockedDatabaseSettings : IDisposable
  {

    #region Attributes

    /// <summary>
    /// Like every field in this class, it is copied once at construction and does not follow later
    /// changes to native memory.
    /// </summary>
    private Int64 _StructSize;
    private GngBlockedDatabaseMode _Mode;
    private Int64 _OlderThanInMinutes;
    private Int64 _TimeBefore;
    private Int64 _DaysBefore;
    #endregion
    #region Methods
    private bool disposed = false;

    private void ReleaseManagedResources()
    {
      disposed = true;
    }

    private void ReleaseUnmanagedResources()
    {
    }

    #endregion

    #region construction/initialization/destruction/cleanup.

    /// <summary>
    /// Creates a new GngBlockedDatabaseSettings
    /// </summary>
    /// <returns>Returns a new instance of GngBlockedDatabaseSettings.</returns>
    /// <remarks>GngBlockedDatabaseSettings initializer.</remarks>
    /// <since>3.0</since>
    /// <logic>Initializes the managed instances attributes.</logic>
    public GngBlockedDatabaseSettings()
    {
      this.disposed = false;
      this._StructSize = 0;
      // bdmDummyValue is the default mode for settings that were not read from native memory.
      this._Mode = GngBlockedDatabaseMode.bdmDummyValue;
      this._OlderThanInMinutes = 0;
      this._TimeBefore = 0;
      this._DaysBefore = 0;
    }
    /// <summary>
    /// Reads five consecutive Int32 values at bytes 0, 4, 8, 12 and 16. The pointer must be valid,
    /// because all five are dereferenced here.
    /// </summary>
    internal unsafe GngBlockedDatabaseSettings(global::Gng.TBlockedDatabaseSettings* initNativeDatabaseSettings)
    {
      this.disposed = false;
      this._StructSize = (UInt32)(*((Int32*)initNativeDatabaseSettings));
      int mode = (*((Int32*)initNativeDatabaseSettings + 1));
      // Only 1, 2, 3 and Int32.MaxValue are mapped. Any other value leaves _Mode at the enum's
      // zero value, because this constructor assigns it nowhere else.
      switch (mode)
      {
        case 1:
          this._Mode = GngBlockedDatabaseMode.bdmAll;
          break;
        case 2:
          this._Mode = GngBlockedDatabaseMode.bdmOlderThan;
          break;
        case 3:
          this._Mode = GngBlockedDatabaseMode.bdmBefore;
          break;
        case Int32.MaxValue:
          this._Mode = GngBlockedDatabaseMode.bdmDummyValue;
          break;
      }
      // Each of the three values is reinterpreted as unsigned, so a stored -1 reads as 4294967295.
      this._OlderThanInMinutes = (UInt32)(*((Int32*)initNativeDatabaseSettings + 2));
      this._TimeBefore = (UInt32)(*((Int32*)initNativeDatabaseSettings + 3));
      this._DaysBefore = (UInt32)(*((Int32*)initNativeDatabaseSettings + 4));
    }

    #endregion

    #region Properties

    public Int64 StructSize
    {
      get
      {
        return this._StructSize;
      }
    }
    public GngBlockedDatabaseMode Mode
    {
      get
      {
        return this._Mode;
      }
    }
    public Int64 OlderThanInMinutes
    {
      get
      {
        return this._OlderThanInMinutes;
      }
    }
    public Int64 TimeBefore
    {
      get
      {
        return this._TimeBefore;
      }
    }
    public Int64 DaysBefore
    {
      get
      {
        return this._DaysBefore;
      }
    }
    #endregion

    [HandleProcessCorruptedStateExceptions] protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        ReleaseManagedResources();
      }
      else
      {
        ReleaseUnmanagedResources();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
