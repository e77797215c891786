using System;

internal partial class Module1
{
    [System.Runtime.InteropServices.DllImport("msvcrt.dll", EntryPoint = "memmove", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    internal static extern unsafe void* memmove(void* p0, void* p1, uint p2);

    internal static unsafe Ellevia.TElleviaMediaChannelState* csi(Ellevia.TElleviaMediaChannelState* _Arg)
    {
        return _Arg;
    }

    internal static unsafe Ellevia.TDbeRingBufferStatistics* csj(Ellevia.TDbeRingBufferStatistics* _Arg)
    {
        return _Arg;
    }

    internal static unsafe int csk(Ellevia.TElleviaRegistry** _First, Ellevia.TElleviaRegistry** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (int)((nint)_Last - (nint)_First >> 2);
    }

    internal static unsafe Ellevia.TElleviaRegistry** csl(Ellevia.TElleviaRegistry** _First, Ellevia.TElleviaRegistry** _Last, Ellevia.TElleviaRegistry** _Dest, std.tc* _Al)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TElleviaRegistry**)((int)Count + (nint)_Dest);
    }

    internal static unsafe int csm(Ellevia.TElleviaRegistry*** _First, Ellevia.TElleviaRegistry*** _Last)
    {
        return *(int*)_Last - *(int*)_First >> 2;
    }

    internal static unsafe void csn(Ellevia.TElleviaRegistry*** _Where, int _Off)
    {
        *(int*)_Where = *(int*)_Where + (_Off << 2);
    }

    internal static unsafe std._Really_trivial_ptr_iterator_tag* cso(std._Really_trivial_ptr_iterator_tag* result, Ellevia.TElleviaRegistry*** _0, Ellevia.TElleviaRegistry*** _1)
    {
        return result;
    }

    internal static unsafe Ellevia.TElleviaRegistry** csp(Ellevia.TElleviaRegistry** _First, Ellevia.TElleviaRegistry** _Last, Ellevia.TElleviaRegistry** _Dest, std._Trivially_copyable_ptr_iterator_tag __unnamed003)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TElleviaRegistry**)((int)Count + (nint)_Dest);
    }

    internal static unsafe int csq(Ellevia.TConcurrentSearchResult* _First, Ellevia.TConcurrentSearchResult* _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (int)(((nint)_Last - (nint)_First) / 72);
    }

    internal static unsafe int css(Ellevia.TConcurrentSearchResult** _First, Ellevia.TConcurrentSearchResult** _Last)
    {
        return (*(int*)_Last - *(int*)_First) / (int)72;
    }

    internal static unsafe void cst(Ellevia.TConcurrentSearchResult** _Where, int _Off)
    {
        *(int*)_Where = *(int*)_Where + _Off * (int)72;
    }

    internal static unsafe Ellevia.TConcurrentSearchResult* csv(Ellevia.TConcurrentSearchResult* _First, Ellevia.TConcurrentSearchResult* _Last, Ellevia.TConcurrentSearchResult* _Dest, std._General_ptr_iterator_tag __unnamed003)
    {
        if (_First != _Last)
        {
            do
            {
                cvg(_Dest, _First);
                _Dest = (Ellevia.TConcurrentSearchResult*)((nint)_Dest + 72);
                _First = (Ellevia.TConcurrentSearchResult*)((nint)_First + 72);
            }
            while (_First != _Last);
        }
        return _Dest;
    }

    internal static unsafe int csw(Ellevia.TElleviaPlcNotification** _First, Ellevia.TElleviaPlcNotification** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (int)((nint)_Last - (nint)_First >> 2);
    }

    internal static unsafe Ellevia.TElleviaPlcNotification** csx(Ellevia.TElleviaPlcNotification** _First, Ellevia.TElleviaPlcNotification** _Last, Ellevia.TElleviaPlcNotification** _Dest, std.ss* _Al)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TElleviaPlcNotification**)((int)Count + (nint)_Dest);
    }

    internal static unsafe int csy(Ellevia.TElleviaPlcNotification*** _First, Ellevia.TElleviaPlcNotification*** _Last)
    {
        return *(int*)_Last - *(int*)_First >> 2;
    }

    internal static unsafe void csz(Ellevia.TElleviaPlcNotification*** _Where, int _Off)
    {
        *(int*)_Where = *(int*)_Where + (_Off << 2);
    }

    internal static unsafe std._Really_trivial_ptr_iterator_tag* cta(std._Really_trivial_ptr_iterator_tag* result, Ellevia.TElleviaPlcNotification*** _0, Ellevia.TElleviaPlcNotification*** _1)
    {
        return result;
    }

    internal static unsafe Ellevia.TElleviaPlcNotification** ctb(Ellevia.TElleviaPlcNotification** _First, Ellevia.TElleviaPlcNotification** _Last, Ellevia.TElleviaPlcNotification** _Dest, std._Trivially_copyable_ptr_iterator_tag __unnamed003)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TElleviaPlcNotification**)((int)Count + (nint)_Dest);
    }

    internal static unsafe int ctc(uint* _First, uint* _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (int)((nint)_Last - (nint)_First >> 2);
    }

    internal static unsafe uint* ctd(uint* _First, uint* _Last, uint* _Dest, std.qe* _Al)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (uint*)((int)Count + (nint)_Dest);
    }

    internal static unsafe int cte(uint** _First, uint** _Last)
    {
        return *(int*)_Last - *(int*)_First >> 2;
    }

    internal static unsafe void ctf(uint** _Where, int _Off)
    {
        *(int*)_Where = *(int*)_Where + (_Off << 2);
    }

    internal static unsafe std._Really_trivial_ptr_iterator_tag* ctg(std._Really_trivial_ptr_iterator_tag* result, uint** _0, uint** _1)
    {
        return result;
    }

    internal static unsafe uint* cth(uint* _First, uint* _Last, uint* _Dest, std._Trivially_copyable_ptr_iterator_tag __unnamed003)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (uint*)((int)Count + (nint)_Dest);
    }

    internal static unsafe int cti(long* _First, long* _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (int)((nint)_Last - (nint)_First >> 3);
    }

    internal static unsafe long* ctj(long* _First, long* _Last, long* _Dest, std.qg* _Al)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (long*)((int)Count + (nint)_Dest);
    }

    internal static unsafe int ctk(long** _First, long** _Last)
    {
        return *(int*)_Last - *(int*)_First >> 3;
    }

    internal static unsafe void ctl(long** _Where, int _Off)
    {
        *(int*)_Where = *(int*)_Where + (_Off << 3);
    }

    internal static unsafe std._Really_trivial_ptr_iterator_tag* ctm(std._Really_trivial_ptr_iterator_tag* result, long** _0, long** _1)
    {
        return result;
    }

    internal static unsafe long* ctn(long* _First, long* _Last, long* _Dest, std._Trivially_copyable_ptr_iterator_tag __unnamed003)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (long*)((int)Count + (nint)_Dest);
    }

    internal static unsafe int cto(Ellevia.TDbeGTectFailoverHostState* _First, Ellevia.TDbeGTectFailoverHostState* _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (int)((nint)_Last - (nint)_First >> 5);
    }

    internal static unsafe Ellevia.TDbeGTectFailoverHostState* ctp(Ellevia.TDbeGTectFailoverHostState* _First, Ellevia.TDbeGTectFailoverHostState* _Last, Ellevia.TDbeGTectFailoverHostState* _Dest, std.sw* _Al)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TDbeGTectFailoverHostState*)((int)Count + (nint)_Dest);
    }

    internal static unsafe int ctq(Ellevia.TDbeGTectFailoverHostState** _First, Ellevia.TDbeGTectFailoverHostState** _Last)
    {
        return *(int*)_Last - *(int*)_First >> 5;
    }

    internal static unsafe void ctr(Ellevia.TDbeGTectFailoverHostState** _Where, int _Off)
    {
        *(int*)_Where = *(int*)_Where + _Off * (int)32;
    }

    internal static unsafe std._Really_trivial_ptr_iterator_tag* cts(std._Really_trivial_ptr_iterator_tag* result, Ellevia.TDbeGTectFailoverHostState** _0, Ellevia.TDbeGTectFailoverHostState** _1)
    {
        return result;
    }

    internal static unsafe Ellevia.TDbeGTectFailoverHostState* ctt(Ellevia.TDbeGTectFailoverHostState* _First, Ellevia.TDbeGTectFailoverHostState* _Last, Ellevia.TDbeGTectFailoverHostState* _Dest, std._Trivially_copyable_ptr_iterator_tag __unnamed003)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TDbeGTectFailoverHostState*)((int)Count + (nint)_Dest);
    }

    internal static unsafe int ctu(Ellevia.TElleviaMediaChannelState* _First, Ellevia.TElleviaMediaChannelState* _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (int)(((nint)_Last - (nint)_First) / 48);
    }

    internal static unsafe Ellevia.TElleviaMediaChannelState* ctv(Ellevia.TElleviaMediaChannelState* _First, Ellevia.TElleviaMediaChannelState* _Last, Ellevia.TElleviaMediaChannelState* _Dest, std.su* _Al)
    {
        std._Unused_parameter __unnamed00;
        std._General_ptr_iterator_tag __unnamed01;
        return cwh(_First, _Last, _Dest, _Al, __unnamed01, __unnamed00);
    }

    internal static unsafe int ctw(Ellevia.TElleviaMediaChannelState** _First, Ellevia.TElleviaMediaChannelState** _Last)
    {
        return (*(int*)_Last - *(int*)_First) / (int)48;
    }

    internal static unsafe void ctx(Ellevia.TElleviaMediaChannelState** _Where, int _Off)
    {
        *(int*)_Where = *(int*)_Where + _Off * (int)48;
    }

    internal static unsafe std._Trivially_copyable_ptr_iterator_tag* cty(std._Trivially_copyable_ptr_iterator_tag* result, Ellevia.TElleviaMediaChannelState** _0, Ellevia.TElleviaMediaChannelState** _1)
    {
        return result;
    }

    internal static unsafe Ellevia.TElleviaMediaChannelState* ctz(Ellevia.TElleviaMediaChannelState* _First, Ellevia.TElleviaMediaChannelState* _Last, Ellevia.TElleviaMediaChannelState* _Dest, std._Trivially_copyable_ptr_iterator_tag __unnamed003)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TElleviaMediaChannelState*)((int)Count + (nint)_Dest);
    }

    internal static unsafe int cua(Ellevia.TDbeRingBufferStatistics* _First, Ellevia.TDbeRingBufferStatistics* _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (int)(((nint)_Last - (nint)_First) / 24);
    }

    internal static unsafe int cuc(Ellevia.TDbeRingBufferStatistics** _First, Ellevia.TDbeRingBufferStatistics** _Last)
    {
        return (*(int*)_Last - *(int*)_First) / (int)24;
    }

    internal static unsafe void cud(Ellevia.TDbeRingBufferStatistics** _Where, int _Off)
    {
        *(int*)_Where = *(int*)_Where + _Off * (int)24;
    }

    internal static unsafe Ellevia.TDbeRingBufferStatistics* cuf(Ellevia.TDbeRingBufferStatistics* _First, Ellevia.TDbeRingBufferStatistics* _Last, Ellevia.TDbeRingBufferStatistics* _Dest, std._General_ptr_iterator_tag __unnamed003)
    {
        if (_First != _Last)
        {
            do
            {
                cvh(_Dest, _First);
                _Dest = (Ellevia.TDbeRingBufferStatistics*)((nint)_Dest + 24);
                _First = (Ellevia.TDbeRingBufferStatistics*)((nint)_First + 24);
            }
            while (_First != _Last);
        }
        return _Dest;
    }

    internal static unsafe int cug(Ellevia.TElleviaServerVolumeInfo* _First, Ellevia.TElleviaServerVolumeInfo* _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (int)(((nint)_Last - (nint)_First) / 3704);
    }

    internal static unsafe Ellevia.TElleviaServerVolumeInfo* cuh(Ellevia.TElleviaServerVolumeInfo* _First, Ellevia.TElleviaServerVolumeInfo* _Last, Ellevia.TElleviaServerVolumeInfo* _Dest, std.tp* _Al)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TElleviaServerVolumeInfo*)((int)Count + (nint)_Dest);
    }

    internal static unsafe int cui(Ellevia.TElleviaServerVolumeInfo** _First, Ellevia.TElleviaServerVolumeInfo** _Last)
    {
        return (*(int*)_Last - *(int*)_First) / (int)3704;
    }

    internal static unsafe void cuj(Ellevia.TElleviaServerVolumeInfo** _Where, int _Off)
    {
        *(int*)_Where = *(int*)_Where + _Off * (int)3704;
    }

    internal static unsafe std._Really_trivial_ptr_iterator_tag* cuk(std._Really_trivial_ptr_iterator_tag* result, Ellevia.TElleviaServerVolumeInfo** _0, Ellevia.TElleviaServerVolumeInfo** _1)
    {
        return result;
    }

    internal static unsafe Ellevia.TElleviaServerVolumeInfo* cul(Ellevia.TElleviaServerVolumeInfo* _First, Ellevia.TElleviaServerVolumeInfo* _Last, Ellevia.TElleviaServerVolumeInfo* _Dest, std._Trivially_copyable_ptr_iterator_tag __unnamed003)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TElleviaServerVolumeInfo*)((int)Count + (nint)_Dest);
    }

    internal static unsafe Ellevia.TVCADataInW* cun(Ellevia.TVCADataInW* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void cuo(std.ph* __unnamed000, Ellevia.TVCADataInW* _Ptr, Ellevia.TVCADataInW* _Val)
    {
        aur((Ellevia.TVCADataInBase*)_Ptr, (Ellevia.TVCADataInBase*)_Val);
        *(int*)((nint)_Ptr + 120) = *(int*)((nint)_Val + 120);
    }

    internal static unsafe void cup(std.qu* __unnamed000, std.er* _Ptr)
    {
        aod(_Ptr);
    }

    internal static unsafe char** cus(char** _First, char** _Last, char** _Dest)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (char**)((int)Count + (nint)_Dest);
    }

    internal static unsafe _GUID* cut(_GUID* _First, _GUID* _Last, _GUID* _Dest)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (_GUID*)((int)Count + (nint)_Dest);
    }

    internal static unsafe Ellevia.TElleviaRegistry** cuu(Ellevia.TElleviaRegistry** _First, Ellevia.TElleviaRegistry** _Last, Ellevia.TElleviaRegistry** _Dest)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TElleviaRegistry**)((int)Count + (nint)_Dest);
    }

    internal static unsafe void cuv(std.vh* _This, Ellevia.TConcurrentSearchResult* _Src)
    {
        fag(*(int*)((nint)_This + 4), _Src);
        *(int*)((nint)_This + 4) = *(int*)((nint)_This + 4) + (int)72;
    }

    internal static unsafe Ellevia.TElleviaPlcNotification** cuw(Ellevia.TElleviaPlcNotification** _First, Ellevia.TElleviaPlcNotification** _Last, Ellevia.TElleviaPlcNotification** _Dest)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TElleviaPlcNotification**)((int)Count + (nint)_Dest);
    }

    internal static unsafe uint* cux(uint* _First, uint* _Last, uint* _Dest)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (uint*)((int)Count + (nint)_Dest);
    }

    internal static unsafe long* cuy(long* _First, long* _Last, long* _Dest)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (long*)((int)Count + (nint)_Dest);
    }

    internal static unsafe Ellevia.TDbeGTectFailoverHostState* cuz(Ellevia.TDbeGTectFailoverHostState* _First, Ellevia.TDbeGTectFailoverHostState* _Last, Ellevia.TDbeGTectFailoverHostState* _Dest)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TDbeGTectFailoverHostState*)((int)Count + (nint)_Dest);
    }

    internal static unsafe void cvb(std.vd* _This, Ellevia.TDbeRingBufferStatistics* _Src)
    {
        fah(*(int*)((nint)_This + 4), _Src);
        *(int*)((nint)_This + 4) = *(int*)((nint)_This + 4) + (int)24;
    }

    internal static unsafe Ellevia.TElleviaServerVolumeInfo* cvc(Ellevia.TElleviaServerVolumeInfo* _First, Ellevia.TElleviaServerVolumeInfo* _Last, Ellevia.TElleviaServerVolumeInfo* _Dest)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TElleviaServerVolumeInfo*)((int)Count + (nint)_Dest);
    }

    internal static unsafe byte* cvd(byte* _First, byte* _Last, byte* _Dest)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (byte*)((int)Count + (nint)_Dest);
    }

    internal static unsafe void cve(std.vh* _This, Ellevia.TConcurrentSearchResult* _Src)
    {
        cbi(*(int*)((nint)_This + 4), _Src);
        *(int*)((nint)_This + 4) = *(int*)((nint)_This + 4) + (int)72;
    }

    internal static unsafe void cvf(std.vd* _This, Ellevia.TDbeRingBufferStatistics* _Src)
    {
        cbm(*(int*)((nint)_This + 4), _Src);
        *(int*)((nint)_This + 4) = *(int*)((nint)_This + 4) + (int)24;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    internal static unsafe Ellevia.TVCADataInW* aus(Ellevia.TVCADataInW* _This, Ellevia.TVCADataInW* _Val)
    {
        aur((Ellevia.TVCADataInBase*)_This, (Ellevia.TVCADataInBase*)_Val);
        *(int*)((nint)_This + 120) = *(int*)((nint)_Val + 120);
        return _This;
    }

    internal static unsafe Ellevia.PluginSettingsResolution* cvi(Ellevia.PluginSettingsResolution* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe int cvj(Ellevia.TElleviaRegistry*** _First, Ellevia.TElleviaRegistry*** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return *(int*)_Last - *(int*)_First >> 2;
    }

    internal static unsafe Ellevia.TElleviaRegistry** cvk(Ellevia.TElleviaRegistry** _First, Ellevia.TElleviaRegistry** _Last, Ellevia.TElleviaRegistry** _Dest, std.tc* __unnamed003, std._Really_trivial_ptr_iterator_tag __unnamed004, std.ci __unnamed005)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TElleviaRegistry**)((int)Count + (nint)_Dest);
    }

    internal static unsafe void cvl(Ellevia.TElleviaRegistry*** _Where, int _Off, std.random_access_iterator_tag __unnamed002)
    {
        *(int*)_Where = *(int*)_Where + (_Off << 2);
    }

    internal static unsafe Ellevia.TElleviaRegistry** cvm(Ellevia.TElleviaRegistry** _First, Ellevia.TElleviaRegistry** _Last, Ellevia.TElleviaRegistry** _Dest)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TElleviaRegistry**)((int)Count + (nint)_Dest);
    }

    internal static unsafe int cvn(Ellevia.TConcurrentSearchResult** _First, Ellevia.TConcurrentSearchResult** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (*(int*)_Last - *(int*)_First) / (int)72;
    }

    internal static unsafe void cvp(Ellevia.TConcurrentSearchResult** _Where, int _Off, std.random_access_iterator_tag __unnamed002)
    {
        *(int*)_Where = *(int*)_Where + _Off * (int)72;
    }

    internal static unsafe int cvq(Ellevia.TElleviaPlcNotification*** _First, Ellevia.TElleviaPlcNotification*** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return *(int*)_Last - *(int*)_First >> 2;
    }

    internal static unsafe Ellevia.TElleviaPlcNotification** cvr(Ellevia.TElleviaPlcNotification** _First, Ellevia.TElleviaPlcNotification** _Last, Ellevia.TElleviaPlcNotification** _Dest, std.ss* __unnamed003, std._Really_trivial_ptr_iterator_tag __unnamed004, std.ci __unnamed005)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TElleviaPlcNotification**)((int)Count + (nint)_Dest);
    }

    internal static unsafe void cvs(Ellevia.TElleviaPlcNotification*** _Where, int _Off, std.random_access_iterator_tag __unnamed002)
    {
        *(int*)_Where = *(int*)_Where + (_Off << 2);
    }

    internal static unsafe Ellevia.TElleviaPlcNotification** cvt(Ellevia.TElleviaPlcNotification** _First, Ellevia.TElleviaPlcNotification** _Last, Ellevia.TElleviaPlcNotification** _Dest)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TElleviaPlcNotification**)((int)Count + (nint)_Dest);
    }

    internal static unsafe int cvu(uint** _First, uint** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return *(int*)_Last - *(int*)_First >> 2;
    }

    internal static unsafe uint* cvv(uint* _First, uint* _Last, uint* _Dest, std.qe* __unnamed003, std._Really_trivial_ptr_iterator_tag __unnamed004, std.ci __unnamed005)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (uint*)((int)Count + (nint)_Dest);
    }

    internal static unsafe void cvw(uint** _Where, int _Off, std.random_access_iterator_tag __unnamed002)
    {
        *(int*)_Where = *(int*)_Where + (_Off << 2);
    }

    internal static unsafe uint* cvx(uint* _First, uint* _Last, uint* _Dest)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (uint*)((int)Count + (nint)_Dest);
    }

    internal static unsafe int cvy(long** _First, long** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return *(int*)_Last - *(int*)_First >> 3;
    }

    internal static unsafe long* cvz(long* _First, long* _Last, long* _Dest, std.qg* __unnamed003, std._Really_trivial_ptr_iterator_tag __unnamed004, std.ci __unnamed005)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (long*)((int)Count + (nint)_Dest);
    }

    internal static unsafe void cwa(long** _Where, int _Off, std.random_access_iterator_tag __unnamed002)
    {
        *(int*)_Where = *(int*)_Where + (_Off << 3);
    }

    internal static unsafe long* cwb(long* _First, long* _Last, long* _Dest)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (long*)((int)Count + (nint)_Dest);
    }

    internal static unsafe int cwc(Ellevia.TDbeGTectFailoverHostState** _First, Ellevia.TDbeGTectFailoverHostState** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return *(int*)_Last - *(int*)_First >> 5;
    }

    internal static unsafe Ellevia.TDbeGTectFailoverHostState* cwd(Ellevia.TDbeGTectFailoverHostState* _First, Ellevia.TDbeGTectFailoverHostState* _Last, Ellevia.TDbeGTectFailoverHostState* _Dest, std.sw* __unnamed003, std._Really_trivial_ptr_iterator_tag __unnamed004, std.ci __unnamed005)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TDbeGTectFailoverHostState*)((int)Count + (nint)_Dest);
    }

    internal static unsafe void cwe(Ellevia.TDbeGTectFailoverHostState** _Where, int _Off, std.random_access_iterator_tag __unnamed002)
    {
        *(int*)_Where = *(int*)_Where + _Off * (int)32;
    }

    internal static unsafe Ellevia.TDbeGTectFailoverHostState* cwf(Ellevia.TDbeGTectFailoverHostState* _First, Ellevia.TDbeGTectFailoverHostState* _Last, Ellevia.TDbeGTectFailoverHostState* _Dest)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TDbeGTectFailoverHostState*)((int)Count + (nint)_Dest);
    }

    internal static unsafe int cwg(Ellevia.TElleviaMediaChannelState** _First, Ellevia.TElleviaMediaChannelState** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (*(int*)_Last - *(int*)_First) / (int)48;
    }

    internal static unsafe void cwi(Ellevia.TElleviaMediaChannelState** _Where, int _Off, std.random_access_iterator_tag __unnamed002)
    {
        *(int*)_Where = *(int*)_Where + _Off * (int)48;
    }

    internal static unsafe Ellevia.TElleviaMediaChannelState* cwj(Ellevia.TElleviaMediaChannelState* _First, Ellevia.TElleviaMediaChannelState* _Last, Ellevia.TElleviaMediaChannelState* _Dest)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TElleviaMediaChannelState*)((int)Count + (nint)_Dest);
    }

    internal static unsafe int cwk(Ellevia.TDbeRingBufferStatistics** _First, Ellevia.TDbeRingBufferStatistics** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (*(int*)_Last - *(int*)_First) / (int)24;
    }

    internal static unsafe void cwm(Ellevia.TDbeRingBufferStatistics** _Where, int _Off, std.random_access_iterator_tag __unnamed002)
    {
        *(int*)_Where = *(int*)_Where + _Off * (int)24;
    }

    internal static unsafe int cwn(Ellevia.TElleviaServerVolumeInfo** _First, Ellevia.TElleviaServerVolumeInfo** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (*(int*)_Last - *(int*)_First) / (int)3704;
    }

    internal static unsafe Ellevia.TElleviaServerVolumeInfo* cwo(Ellevia.TElleviaServerVolumeInfo* _First, Ellevia.TElleviaServerVolumeInfo* _Last, Ellevia.TElleviaServerVolumeInfo* _Dest, std.tp* __unnamed003, std._Really_trivial_ptr_iterator_tag __unnamed004, std.ci __unnamed005)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TElleviaServerVolumeInfo*)((int)Count + (nint)_Dest);
    }

    internal static unsafe void cwp(Ellevia.TElleviaServerVolumeInfo** _Where, int _Off, std.random_access_iterator_tag __unnamed002)
    {
        *(int*)_Where = *(int*)_Where + _Off * (int)3704;
    }

    internal static unsafe Ellevia.TElleviaServerVolumeInfo* cwq(Ellevia.TElleviaServerVolumeInfo* _First, Ellevia.TElleviaServerVolumeInfo* _Last, Ellevia.TElleviaServerVolumeInfo* _Dest)
    {
        uint Count = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, Count);
        return (Ellevia.TElleviaServerVolumeInfo*)((int)Count + (nint)_Dest);
    }

    internal static unsafe Ellevia.PluginSettingsResolution* cwr(Ellevia.PluginSettingsResolution* _Arg)
    {
        return _Arg;
    }

    internal static unsafe Ellevia.TMetaDataMOSXMLValueFilter* cwt(Ellevia.TMetaDataMOSXMLValueFilter* _Arg)
    {
        return _Arg;
    }

    internal static unsafe Ellevia.TConcurrentSearchResult* cwv(Ellevia.TConcurrentSearchResult* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void cww(std.so* __unnamed000, Ellevia.TConcurrentSearchResult* _Ptr, Ellevia.TConcurrentSearchResult* _Val)
    {
        fag(_Ptr, _Val);
    }

    internal static unsafe Ellevia.TElleviaMediaChannelState* cwx(Ellevia.TElleviaMediaChannelState* _Arg)
    {
        return _Arg;
    }

    internal static unsafe Ellevia.TDbeRingBufferStatistics* cwz(Ellevia.TDbeRingBufferStatistics* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void cxa(std.te* __unnamed000, Ellevia.TDbeRingBufferStatistics* _Ptr, Ellevia.TDbeRingBufferStatistics* _Val)
    {
        fah(_Ptr, _Val);
    }

    internal static unsafe Ellevia.TConcurrentSearchResult* cxb(Ellevia.TConcurrentSearchResult* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void cxc(std.so* __unnamed000, Ellevia.TConcurrentSearchResult* _Ptr, Ellevia.TConcurrentSearchResult* _Val)
    {
        cbi(_Ptr, _Val);
    }

    internal static unsafe Ellevia.TDbeRingBufferStatistics* cxd(Ellevia.TDbeRingBufferStatistics* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void cxe(std.te* __unnamed000, Ellevia.TDbeRingBufferStatistics* _Ptr, Ellevia.TDbeRingBufferStatistics* _Val)
    {
        cbm(_Ptr, _Val);
    }

    internal static unsafe void cxf(std.vh* _This, Ellevia.TConcurrentSearchResult* _Src)
    {
        cbi(*(int*)((nint)_This + 4), _Src);
        *(int*)((nint)_This + 4) = *(int*)((nint)_This + 4) + (int)72;
    }

    internal static unsafe void cxh(std.vd* _This, Ellevia.TDbeRingBufferStatistics* _Src)
    {
        cbm(*(int*)((nint)_This + 4), _Src);
        *(int*)((nint)_This + 4) = *(int*)((nint)_This + 4) + (int)24;
    }

    internal static unsafe void cxi()
    {
        ahs = ahu;
    }

    internal static unsafe void cxj()
    {
        ahw = ahx;
    }

    internal static unsafe void cxm(std.gs* _This, std.hf* _Al)
    {
    }

    internal static unsafe void cxn(std.gt* _This, std.hk* _Al)
    {
    }

    internal static unsafe std.er* cxr(std.er* _Val)
    {
        return _Val;
    }

    internal static unsafe std.hb* cxs(std.hb* _Val)
    {
        return _Val;
    }

    internal static unsafe std.eg* cxt(std.eg* _Val)
    {
        return _Val;
    }

    internal static unsafe std.eg* cxu(std.eg* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.hk* cxv(std.hk* _Arg)
    {
        return _Arg;
    }
}
