/*
 * Stands in for the declarations of the video-management vendor's native client library and its
 * C++ runtime (std, GLib, Gdiplus, Gng, GngPLC, ElleviaPLC, Ellevia) that the wrapper's Module1
 * names: records and enums only, laid out where the code reads them by field.
 */
using System.Runtime.InteropServices;

public unsafe partial struct CComBSTR { }
public unsafe partial struct GngDeviceBrowserCallbackWrapper { }
public unsafe partial struct GngServerConnectProgressCallbackWrapper { }
public unsafe partial struct PLCCallbackWrapper { }
public unsafe partial struct StringToAnsiChar { }
public unsafe partial struct _Cvtvec { }

namespace Ellevia
{
    public unsafe partial struct PluginSettingsResolution { }
    public unsafe partial struct TConcurrentSearchResult { }
    public unsafe partial struct TDbeGTectFailoverHostState { }
    public unsafe partial struct TDbeRingBufferStatistics { }
    public unsafe partial struct TElleviaMediaChannelState { }
    public unsafe partial struct TElleviaPlcNotification { }
    public unsafe partial struct TElleviaRegVariant { }
    public unsafe partial struct TElleviaRegVariantValue { }
    public unsafe partial struct TElleviaRegistry { }
    public unsafe partial struct TElleviaServerVolumeInfo { }
    public unsafe partial struct TElleviaSetupReadRequest { }
    public unsafe partial struct TElleviaSetupWriteRequest { }
    public unsafe partial struct TElleviaWriteNodesEx { }
    public enum THardwareInfoType {  }
    public unsafe partial struct TMetaDataMOSXMLValueFilter { }
    public unsafe partial struct TVCADataInBase { }
    public unsafe partial struct TVCADataInW { }
}

namespace ElleviaPLC
{
    public unsafe partial struct CElleviaAction { }
    public unsafe partial struct CElleviaMatchAction { }
    public unsafe partial struct CElleviaMessage { }
    public unsafe partial struct TElleviaAction { }
    public unsafe partial struct TElleviaMatchAction { }
    public unsafe partial struct TElleviaMessage { }
    public unsafe partial struct aaa { }
    public unsafe partial struct aab { }
    public unsafe partial struct aac { }
    public unsafe partial struct aad { }
    public unsafe partial struct pn { }
    public unsafe partial struct zz { }
    public enum ElleviaMessageClass { cxxx_ElleviaMessageClass_Undefined, cxxx_ElleviaMessageClass_Action, cxxx_ElleviaMessageClass_MatchAction }
}

namespace GLib
{
    public unsafe partial struct Buffer { }
    public unsafe partial struct BufferOffset { }
    public unsafe partial struct BufferPool { }
    public unsafe partial struct EGLibDateTime { }
    public unsafe partial struct GLibException { }
    public unsafe partial struct IGlibStream { public unsafe partial struct IGLibStreamException { } }
    public unsafe partial struct NonCopyable { }
    public unsafe partial struct StringConversionException { }
    public unsafe partial struct TGLibDateTime { }
    public enum TGLibDateTimeMode { UTC }
    public unsafe partial struct TGLibTimeSpan { }
    public unsafe partial struct TGLibTimer { }
    public unsafe partial struct ThreadEvent { }
    public unsafe partial struct eu { }
    public unsafe partial struct ev { }
}

namespace Gdiplus
{
    public unsafe partial struct GpPath { }
    public unsafe partial struct GraphicsPath { }
    public unsafe partial struct Point { }
    public unsafe partial struct PointF { }
    public unsafe partial struct Size { }
    public unsafe partial struct SizeF { }
    public enum Status { Ok }
    public unsafe partial struct StringFormat { }
}

namespace Gng
{
    public unsafe partial struct TConnectResultEx { }
    public enum TDbeFileOperation {  }
    public enum TDirectImageFeedType {  }
    public unsafe partial struct TGngArchiveLevelClassic { }
    public unsafe partial struct TGngArchiveLevelFLTM { }
    public unsafe partial struct TGngLicenceInfo { }
    public unsafe partial struct TGngPlcActionData { }
    public unsafe partial struct TGngPlcBlockingFilterData { }
    public unsafe partial struct TGngPlcCycleData { }
    public unsafe partial struct TGngPlcEventCommandResult { }
    public unsafe partial struct TGngPlcEventData { }
    public unsafe partial struct TGngPlcEventDataSet { }
    public unsafe partial struct TGngPlcEventHeader { }
    public unsafe partial struct TGngPlcTimerData { }
    public unsafe partial struct TGngPlcTourData { }
    public unsafe partial struct TGngServer { }
    public unsafe partial struct TGngServerConnectParams { }
    public unsafe partial struct TGngServerFileParams { }
    public unsafe partial struct TGngSetupReadRequest { }
    public unsafe partial struct TGngSetupWriteRequest { }
    public unsafe partial struct TLiveStreamData { }
    public unsafe partial struct TLiveStreamDescriptor { }
    public unsafe partial struct TLiveStreamNotification { }
    public unsafe partial struct TLiveStreamParameter { }
    public unsafe partial struct TMetaDataMOSXMLValueFilter { }
    public unsafe partial struct TSendDirectImageFeedPictureReturnValue { }
    public unsafe partial struct TTemplateCommand { }
    public unsafe partial struct TVCADataInBase { }
    public unsafe partial struct TVCADataInW { }
    public unsafe partial struct TCachedMetaDataMOS { }
    public unsafe partial struct TCachedMetaDataMOSFilter { }
    public unsafe partial struct TConcurrentSearch { }
    public unsafe partial struct TConnectResultExInternal { }
    public unsafe partial struct TGngDataSet { }
    public unsafe partial struct TGngDeviceBrowserInfoW { }
    public unsafe partial struct TGngLiveStream { }
    public unsafe partial struct TGngPLC { }
    public unsafe partial struct TGngPlcBlockingFilterAsGuid { }
    public unsafe partial struct TGngPlcBlockingFilterAsString { }
    public unsafe partial struct TGngSQLFieldDefs { }
    public unsafe partial struct TIPCFilterList { }
    public unsafe partial struct TMetaDataMOS { }
    public unsafe partial struct TMetaDataMOSItemDesc { }
    public unsafe partial struct TSQLFieldDef { }
    public unsafe partial struct TGngDataPacket { }
    public enum InitObjectWithDefaultValuesEnum { SetFlagsAndSize }
    public enum TDataSetOptions {  }
    public enum TLiveStreamConnectionType {  }
    public enum LiveStreamStatisticsMode {  }
    public enum TGngPlcNotificationType {  }
    public enum TMediaTaskMode {  }
}

namespace GngPLC
{
    public unsafe partial struct CGngAction { }
    public unsafe partial struct CGngMatchAction { }
    public unsafe partial struct CGngMessage { }
    public enum GngMessageClass { GngUndefinedMessage, GngMessageNormal, GngMessageAction, gmcAction, gmcMatch }
    public unsafe partial struct TGngAction { }
    public unsafe partial struct TGngMatchAction { }
    public unsafe partial struct TGngMessage { }
    public unsafe partial struct TPlcActionEventDataRecord { }
    public unsafe partial struct TPlcRect { }
    public unsafe partial struct TPlcVideoResultData { }
    public unsafe partial struct aaa { }
    public unsafe partial struct aab { }
    public unsafe partial struct aac { }
    public unsafe partial struct pn { }
    public unsafe partial struct zz { }
}

namespace std
{
    public unsafe partial struct _Container_base0 { }
    public unsafe partial struct _Container_base12 { }
    public unsafe partial struct _General_ptr_iterator_tag { }
    public unsafe partial struct _Iterator_base0 { }
    public unsafe partial struct _Iterator_base12 { }
    public unsafe partial struct _Really_trivial_ptr_iterator_tag { }
    public unsafe partial struct _Trivially_copyable_ptr_iterator_tag { }
    public unsafe partial struct _Unused_parameter { }
    public unsafe partial struct aag { }
    public unsafe partial struct aah { }
    public unsafe partial struct aai { }
    public unsafe partial struct aaj { }
    public unsafe partial struct aak { }
    public unsafe partial struct aal { }
    public unsafe partial struct ab { public unsafe partial struct __l2 { public unsafe partial struct zt { } } }
    public unsafe partial struct ac { public unsafe partial struct __l2 { public unsafe partial struct zu { } } }
    public unsafe partial struct ad { public unsafe partial struct __l2 { public unsafe partial struct zs { } } }
    public unsafe partial struct basic_string_wchar_t_ { }
    public unsafe partial struct ci { }
    public unsafe partial struct de { }
    public unsafe partial struct eg { }
    public unsafe partial struct ep { }
    public unsafe partial struct er { }
    public unsafe partial struct exception_ptr { }
    public unsafe partial struct forward_iterator_tag { }
    public unsafe partial struct gs { }
    public unsafe partial struct gt { }
    public unsafe partial struct gw { }
    public unsafe partial struct gx { }
    public unsafe partial struct ha { public unsafe partial struct _Bxty { } }
    public unsafe partial struct hb { public unsafe partial struct _Bxty { } }
    public unsafe partial struct hf { }
    public unsafe partial struct hk { }
    public unsafe partial struct os { }
    public unsafe partial struct ow { }
    public unsafe partial struct oz { }
    public unsafe partial struct ph { }
    public unsafe partial struct qe { }
    public unsafe partial struct qg { }
    public unsafe partial struct qt { }
    public unsafe partial struct qu { }
    public unsafe partial struct qv { }
    public unsafe partial struct random_access_iterator_tag { }
    public unsafe partial struct rk { }
    public unsafe partial struct ru { }
    public unsafe partial struct se { }
    public unsafe partial struct so { }
    public unsafe partial struct ss { }
    public unsafe partial struct su { }
    public unsafe partial struct sw { }
    public unsafe partial struct tc { }
    public unsafe partial struct te { }
    public unsafe partial struct tg { }
    public unsafe partial struct tp { }
    public unsafe partial struct vb { }
    public unsafe partial struct vd { }
    public unsafe partial struct vector_TMetaDataMOSXMLValueFilter_ { }
    public unsafe partial struct vector__GUID_ { }
    public unsafe partial struct vector___int64_ { }
    public unsafe partial struct vector_signed_int_ { }
    public unsafe partial struct vector_unsigned_int_ { }
    public unsafe partial struct vector_wchar_t_ptr_ { }
    public unsafe partial struct vh { }
    public unsafe partial struct wy { }
    public unsafe partial struct xg { }
    public unsafe partial struct ym { }
    public unsafe partial struct zx { }
    public unsafe partial struct zy { }
}
