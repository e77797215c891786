using System.Runtime.InteropServices;

internal partial class Module1 {
    internal unsafe static uint ecw(ElleviaPLC.zz* Buffer, ElleviaPLC.TElleviaMessage* Message) {
        return edn(Message, Buffer, 0);
    }
    internal unsafe static uint ecw(ElleviaPLC.aaa* Buffer, ElleviaPLC.TElleviaMessage* Message) {
        return edo(Message, Buffer, 0);
    }
    internal unsafe static uint ecx(std.zx* Buffer, ElleviaPLC.TElleviaMessage* Message) {
        return edp(Message, Buffer, 0);
    }
    internal unsafe static uint ecx(std.zy* Buffer, ElleviaPLC.TElleviaMessage* Message) {
        return edq(Message, Buffer, 0);
    }
    internal unsafe static uint ecx(ElleviaPLC.zz* Buffer, ElleviaPLC.TElleviaMessage* Message) {
        return edr(Message, Buffer, 0);
    }
    internal unsafe static uint ecx(ElleviaPLC.aaa* Buffer, ElleviaPLC.TElleviaMessage* Message) {
        return eds(Message, Buffer, 0);
    }
    internal unsafe static std.eg* ecw(std.eg* Buffer, ElleviaPLC.TElleviaMessage* Message) {
        uint iLen;
        uint ecUsed;
        iLen = edt(Message, Buffer, 0);
        if (0 < iLen) {
            ecUsed = iLen - 1;
            if (ecUsed <= (uint)(Buffer->ecUsed)) {
                czk(Buffer, ecUsed);
            }
            else {
                czm(Buffer, ecUsed - (uint)(Buffer->ecUsed), 0);
            }
        }
        return Buffer;
    }
    internal unsafe static std.er* ecw(std.er* Buffer, ElleviaPLC.TElleviaMessage* Message) {
        uint iLen;
        uint ecUsed;
        iLen = edu(Message, Buffer, 0);
        if (0 < iLen) {
            ecUsed = iLen - 1;
            if (ecUsed <= (uint)(Buffer->ecUsed)) {
                ebh(Buffer, ecUsed);
            }
            else {
                ebj(Buffer, ecUsed - (uint)(Buffer->ecUsed), (char)(0));
            }
        }
        return Buffer;
    }
    internal unsafe static std.eg* ecx(std.eg* Buffer, ElleviaPLC.TElleviaMessage* Message) {
        uint iLen;
        uint ecUsed;
        iLen = edv(Message, Buffer, 0);
        if (0 < iLen) {
            ecUsed = iLen - 1;
            if (ecUsed <= (uint)(Buffer->ecUsed)) {
                czk(Buffer, ecUsed);
            }
            else {
                czm(Buffer, ecUsed - (uint)(Buffer->ecUsed), 0);
            }
        }
        return Buffer;
    }
    internal unsafe static std.er* ecx(std.er* Buffer, ElleviaPLC.TElleviaMessage* Message) {
        uint iLen;
        uint ecUsed;
        iLen = edw(Message, Buffer, 0);
        if (0 < iLen) {
            ecUsed = iLen - 1;
            if (ecUsed <= (uint)(Buffer->ecUsed)) {
                ebh(Buffer, ecUsed);
            }
            else {
                ebj(Buffer, ecUsed - (uint)(Buffer->ecUsed), (char)(0));
            }
        }
        return Buffer;
    }
    internal unsafe static ElleviaPLC.TElleviaMessage** ecy(std.eg* Buffer, ElleviaPLC.TElleviaMessage** Message) {
        return edx(Buffer, Message);
    }
    internal unsafe static ElleviaPLC.TElleviaMessage** ecy(std.er* Buffer, ElleviaPLC.TElleviaMessage** Message) {
        return edy(Buffer, Message);
    }
    internal unsafe static ElleviaPLC.TElleviaAction** ecy(std.eg* Buffer, ElleviaPLC.TElleviaAction** Message) {
        return edz(Buffer, Message);
    }
    internal unsafe static ElleviaPLC.TElleviaAction** ecy(std.er* Buffer, ElleviaPLC.TElleviaAction** Message) {
        return eea(Buffer, Message);
    }
    internal unsafe static ElleviaPLC.TElleviaMatchAction** ecy(std.eg* Buffer, ElleviaPLC.TElleviaMatchAction** Message) {
        return eeb(Buffer, Message);
    }
    internal unsafe static ElleviaPLC.TElleviaMatchAction** ecy(std.er* Buffer, ElleviaPLC.TElleviaMatchAction** Message) {
        return eec(Buffer, Message);
    }
    internal unsafe static ElleviaPLC.TElleviaMessage** ecy(ElleviaPLC.aab* Buffer, ElleviaPLC.TElleviaMessage** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferA(BufferPtr, BufferSize, 0, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaMessage** ecy(ElleviaPLC.aac* Buffer, ElleviaPLC.TElleviaMessage** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferW(BufferPtr, BufferSize, 0, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaAction** ecy(ElleviaPLC.aab* Buffer, ElleviaPLC.TElleviaAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferA(BufferPtr, BufferSize, 3, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaAction** ecy(ElleviaPLC.aac* Buffer, ElleviaPLC.TElleviaAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferW(BufferPtr, BufferSize, 3, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaMatchAction** ecy(ElleviaPLC.aab* Buffer, ElleviaPLC.TElleviaMatchAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferA(BufferPtr, BufferSize, 4, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaMatchAction** ecy(ElleviaPLC.aac* Buffer, ElleviaPLC.TElleviaMatchAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferW(BufferPtr, BufferSize, 4, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaMessage** ecy(std.os* Buffer, ElleviaPLC.TElleviaMessage** Message) {
        uint tFirstVal;
        void* BufferPtr;
        uint BufferSize;
        tFirstVal = ((uint)(Buffer->_First));
        BufferSize = (((uint)(Buffer->_Last)) - tFirstVal);
        BufferPtr = ((void*)(tFirstVal));
        *Message = GCore_Action_CreateFromBinBuffer(BufferPtr, BufferSize, 0, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaAction** ecy(std.os* Buffer, ElleviaPLC.TElleviaAction** Message) {
        uint tFirstVal;
        void* BufferPtr;
        uint BufferSize;
        tFirstVal = ((uint)(Buffer->_First));
        BufferSize = (((uint)(Buffer->_Last)) - tFirstVal);
        BufferPtr = ((void*)(tFirstVal));
        *Message = GCore_Action_CreateFromBinBuffer(BufferPtr, BufferSize, 3, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaMatchAction** ecy(std.os* Buffer, ElleviaPLC.TElleviaMatchAction** Message) {
        uint tFirstVal;
        void* BufferPtr;
        uint BufferSize;
        tFirstVal = ((uint)(Buffer->_First));
        BufferSize = (((uint)(Buffer->_Last)) - tFirstVal);
        BufferPtr = ((void*)(tFirstVal));
        *Message = GCore_Action_CreateFromBinBuffer(BufferPtr, BufferSize, 4, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaMessage** ecy(ElleviaPLC.aad* Buffer, ElleviaPLC.TElleviaMessage** Message) {
        void* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((void*)(Buffer->apBits));
        *Message = GCore_Action_CreateFromBinBuffer(BufferPtr, BufferSize, 0, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaAction** ecy(ElleviaPLC.aad* Buffer, ElleviaPLC.TElleviaAction** Message) {
        void* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((void*)(Buffer->apBits));
        *Message = GCore_Action_CreateFromBinBuffer(BufferPtr, BufferSize, 3, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaMatchAction** ecy(ElleviaPLC.aad* Buffer, ElleviaPLC.TElleviaMatchAction** Message) {
        void* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((void*)(Buffer->apBits));
        *Message = GCore_Action_CreateFromBinBuffer(BufferPtr, BufferSize, 4, 0);
        return Message;
    }
    internal unsafe static uint ecw(std.os* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        return eem(Message, Buffer, 0);
    }
    internal unsafe static uint ecw(std.zx* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        return een(Message, Buffer, 0);
    }
    internal unsafe static uint ecw(std.zy* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        return eeo(Message, Buffer, 0);
    }
    internal unsafe static uint ecw(ElleviaPLC.pn* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        return eep(Message, Buffer, 0);
    }
    internal unsafe static uint ecw(ElleviaPLC.zz* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        return eeq(Message, Buffer, 0);
    }
    internal unsafe static uint ecw(ElleviaPLC.aaa* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        return eer(Message, Buffer, 0);
    }
    internal unsafe static uint ecx(std.zx* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        return ees(Message, Buffer, 0);
    }
    internal unsafe static uint ecx(std.zy* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        return eet(Message, Buffer, 0);
    }
    internal unsafe static uint ecx(ElleviaPLC.zz* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        return eeu(Message, Buffer, 0);
    }
    internal unsafe static uint ecx(ElleviaPLC.aaa* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        return eev(Message, Buffer, 0);
    }
    internal unsafe static std.eg* ecw(std.eg* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        uint iLen;
        uint ecUsed;
        iLen = eew(Message, Buffer, 0);
        if (0 < iLen) {
            ecUsed = iLen - 1;
            if (ecUsed <= (uint)(Buffer->ecUsed)) {
                czk(Buffer, ecUsed);
            }
            else {
                czm(Buffer, ecUsed - (uint)(Buffer->ecUsed), 0);
            }
        }
        return Buffer;
    }
    internal unsafe static std.er* ecw(std.er* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        uint iLen;
        uint ecUsed;
        iLen = eex(Message, Buffer, 0);
        if (0 < iLen) {
            ecUsed = iLen - 1;
            if (ecUsed <= (uint)(Buffer->ecUsed)) {
                ebh(Buffer, ecUsed);
            }
            else {
                ebj(Buffer, ecUsed - (uint)(Buffer->ecUsed), (char)(0));
            }
        }
        return Buffer;
    }
    internal unsafe static std.eg* ecx(std.eg* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        uint iLen;
        uint ecUsed;
        iLen = eey(Message, Buffer, 0);
        if (0 < iLen) {
            ecUsed = iLen - 1;
            if (ecUsed <= (uint)(Buffer->ecUsed)) {
                czk(Buffer, ecUsed);
            }
            else {
                czm(Buffer, ecUsed - (uint)(Buffer->ecUsed), 0);
            }
        }
        return Buffer;
    }
    internal unsafe static std.er* ecx(std.er* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        uint iLen;
        uint ecUsed;
        iLen = eez(Message, Buffer, 0);
        if (0 < iLen) {
            ecUsed = iLen - 1;
            if (ecUsed <= (uint)(Buffer->ecUsed)) {
                ebh(Buffer, ecUsed);
            }
            else {
                ebj(Buffer, ecUsed - (uint)(Buffer->ecUsed), (char)(0));
            }
        }
        return Buffer;
    }
    internal unsafe static ElleviaPLC.CElleviaMessage** ecy(std.eg* Buffer, ElleviaPLC.CElleviaMessage** Message) {
        return efa(Buffer, Message);
    }
    internal unsafe static ElleviaPLC.CElleviaMessage** ecy(std.er* Buffer, ElleviaPLC.CElleviaMessage** Message) {
        return efb(Buffer, Message);
    }
    internal unsafe static ElleviaPLC.CElleviaAction** ecy(std.eg* Buffer, ElleviaPLC.CElleviaAction** Message) {
        return efc(Buffer, Message);
    }
    internal unsafe static ElleviaPLC.CElleviaAction** ecy(std.er* Buffer, ElleviaPLC.CElleviaAction** Message) {
        return efd(Buffer, Message);
    }
    internal unsafe static ElleviaPLC.CElleviaMatchAction** ecy(std.eg* Buffer, ElleviaPLC.CElleviaMatchAction** Message) {
        return efe(Buffer, Message);
    }
    internal unsafe static ElleviaPLC.CElleviaMatchAction** ecy(std.er* Buffer, ElleviaPLC.CElleviaMatchAction** Message) {
        return eff(Buffer, Message);
    }
    internal unsafe static ElleviaPLC.CElleviaMessage** ecy(ElleviaPLC.aab* Buffer, ElleviaPLC.CElleviaMessage** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferA(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Undefined, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaMessage** ecy(ElleviaPLC.aac* Buffer, ElleviaPLC.CElleviaMessage** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferW(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Undefined, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaAction** ecy(ElleviaPLC.aab* Buffer, ElleviaPLC.CElleviaAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferA(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Action, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaAction** ecy(ElleviaPLC.aac* Buffer, ElleviaPLC.CElleviaAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferW(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Action, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaMatchAction** ecy(ElleviaPLC.aab* Buffer, ElleviaPLC.CElleviaMatchAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferA(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_MatchAction, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaMatchAction** ecy(ElleviaPLC.aac* Buffer, ElleviaPLC.CElleviaMatchAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferW(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_MatchAction, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaMessage** ecy(std.os* Buffer, ElleviaPLC.CElleviaMessage** Message) {
        uint tFirstVal;
        void* BufferPtr;
        uint BufferSize;
        tFirstVal = ((uint)(Buffer->_First));
        BufferSize = (((uint)(Buffer->_Last)) - tFirstVal);
        BufferPtr = ((void*)(tFirstVal));
        *Message = ElleviaAct_CreateFromBinBuffer(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Undefined, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaAction** ecy(std.os* Buffer, ElleviaPLC.CElleviaAction** Message) {
        uint tFirstVal;
        void* BufferPtr;
        uint BufferSize;
        tFirstVal = ((uint)(Buffer->_First));
        BufferSize = (((uint)(Buffer->_Last)) - tFirstVal);
        BufferPtr = ((void*)(tFirstVal));
        *Message = ElleviaAct_CreateFromBinBuffer(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Action, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaMatchAction** ecy(std.os* Buffer, ElleviaPLC.CElleviaMatchAction** Message) {
        uint tFirstVal;
        void* BufferPtr;
        uint BufferSize;
        tFirstVal = ((uint)(Buffer->_First));
        BufferSize = (((uint)(Buffer->_Last)) - tFirstVal);
        BufferPtr = ((void*)(tFirstVal));
        *Message = ElleviaAct_CreateFromBinBuffer(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_MatchAction, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaMessage** ecy(ElleviaPLC.aad* Buffer, ElleviaPLC.CElleviaMessage** Message) {
        void* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((void*)(Buffer->apBits));
        *Message = ElleviaAct_CreateFromBinBuffer(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Undefined, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaAction** ecy(ElleviaPLC.aad* Buffer, ElleviaPLC.CElleviaAction** Message) {
        void* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((void*)(Buffer->apBits));
        *Message = ElleviaAct_CreateFromBinBuffer(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Action, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaMatchAction** ecy(ElleviaPLC.aad* Buffer, ElleviaPLC.CElleviaMatchAction** Message) {
        void* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((void*)(Buffer->apBits));
        *Message = ElleviaAct_CreateFromBinBuffer(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_MatchAction, 0);
        return Message;
    }
    internal unsafe static uint ecz(ElleviaPLC.aad* Buffer) {
        return Buffer->nLen;
    }
    internal unsafe static byte* eda(ElleviaPLC.aad* Buffer) {
        return ((byte*)(Buffer->apBits));
    }
    internal unsafe static void edc(std.qt* e, std.er* _Val) {
        edd(e, _Val);
    }
    internal unsafe static void edd(std.qt* Vector, std.er* Value) {
        uint tHelper;
        bool tBool;
        tHelper = Vector->_Next;
        if (Vector->_Last == tHelper) tBool = false; else tBool = true;
        if (tBool) {
            euy(tHelper, Value);
            Vector->_Next += 24;
        }
        else {
            efr(Vector, tHelper, Value);
        }
    }
    internal unsafe static void ede(std.qt* Vector, std.er* Value) {
        euy(Vector->_Next, Value);
        Vector->_Next += 24;
    }
    internal unsafe static void edg(std.wy* e, std.eg* _Val) {
        dlq(e, _Val);
    }
    internal unsafe static std.qv* bhn(std.os* Vector, std.qv* Result) {
        *(uint*)Result = ((uint)(Vector->_First));
        return Result;
    }
    internal unsafe static void edh(std.qt* Vector, std.er* First, std.er* Last) {
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool edi(std.qt* Vector) {
        bool tBool;
        if (Vector->_Next == Vector->_Last) tBool = false; else tBool = true;
        return tBool;
    }
    internal unsafe static std.er** ewa(std.rk* Pair) {
        return ((std.er**)(((std.rk*)((byte*)Pair + 4))));
    }
    internal unsafe static ElleviaPLC.TElleviaMessage** edx(std.eg* Buffer, ElleviaPLC.TElleviaMessage** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((sbyte*)Buffer);
        bool tBool;
        if (16 <= (uint)(Buffer->ecRes))
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((sbyte*)(Buffer->aText0));
        }
        *Message = GCore_Action_CreateFromTextBufferA(BufferPtr, BufferSize, 0, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaMessage** edy(std.er* Buffer, ElleviaPLC.TElleviaMessage** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((char*)Buffer);
        bool tBool;
        if (8 <= (uint)(Buffer->ecRes))
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((char*)(Buffer->aText0));
        }
        *Message = GCore_Action_CreateFromTextBufferW(BufferPtr, BufferSize, 0, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaAction** edz(std.eg* Buffer, ElleviaPLC.TElleviaAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((sbyte*)Buffer);
        bool tBool;
        if (16 <= (uint)(Buffer->ecRes))
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((sbyte*)(Buffer->aText0));
        }
        *Message = GCore_Action_CreateFromTextBufferA(BufferPtr, BufferSize, 3, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaAction** eea(std.er* Buffer, ElleviaPLC.TElleviaAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((char*)Buffer);
        bool tBool;
        if (8 <= (uint)(Buffer->ecRes))
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((char*)(Buffer->aText0));
        }
        *Message = GCore_Action_CreateFromTextBufferW(BufferPtr, BufferSize, 3, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaMatchAction** eeb(std.eg* Buffer, ElleviaPLC.TElleviaMatchAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((sbyte*)Buffer);
        bool tBool;
        if (16 <= (uint)(Buffer->ecRes))
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((sbyte*)(Buffer->aText0));
        }
        *Message = GCore_Action_CreateFromTextBufferA(BufferPtr, BufferSize, 4, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaMatchAction** eec(std.er* Buffer, ElleviaPLC.TElleviaMatchAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((char*)Buffer);
        bool tBool;
        if (8 <= (uint)(Buffer->ecRes))
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((char*)(Buffer->aText0));
        }
        *Message = GCore_Action_CreateFromTextBufferW(BufferPtr, BufferSize, 4, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaMessage** eed(ElleviaPLC.aab* Buffer, ElleviaPLC.TElleviaMessage** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferA(BufferPtr, BufferSize, 0, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaMessage** eee(ElleviaPLC.aac* Buffer, ElleviaPLC.TElleviaMessage** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferW(BufferPtr, BufferSize, 0, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaAction** eef(ElleviaPLC.aab* Buffer, ElleviaPLC.TElleviaAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferA(BufferPtr, BufferSize, 3, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaAction** eeg(ElleviaPLC.aac* Buffer, ElleviaPLC.TElleviaAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferW(BufferPtr, BufferSize, 3, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaMatchAction** eeh(ElleviaPLC.aab* Buffer, ElleviaPLC.TElleviaMatchAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferA(BufferPtr, BufferSize, 4, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaMatchAction** eei(ElleviaPLC.aac* Buffer, ElleviaPLC.TElleviaMatchAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferW(BufferPtr, BufferSize, 4, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaMessage** eej(byte* BufferPtr, uint BufferSize, ElleviaPLC.TElleviaMessage** Message) {
        *Message = GCore_Action_CreateFromBinBuffer(BufferPtr, BufferSize, 0, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaAction** eek(byte* BufferPtr, uint BufferSize, ElleviaPLC.TElleviaAction** Message) {
        *Message = GCore_Action_CreateFromBinBuffer(BufferPtr, BufferSize, 3, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaMatchAction** eel(byte* BufferPtr, uint BufferSize, ElleviaPLC.TElleviaMatchAction** Message) {
        *Message = GCore_Action_CreateFromBinBuffer(BufferPtr, BufferSize, 4, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaMessage** efa(std.eg* Buffer, ElleviaPLC.CElleviaMessage** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((sbyte*)Buffer);
        bool tBool;
        if (16 <= (uint)(Buffer->ecRes))
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((sbyte*)(Buffer->aText0));
        }
        *Message = ElleviaAct_CreateFromTextBufferA(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Undefined, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaMessage** efb(std.er* Buffer, ElleviaPLC.CElleviaMessage** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((char*)Buffer);
        bool tBool;
        if (8 <= (uint)(Buffer->ecRes))
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((char*)(Buffer->aText0));
        }
        *Message = ElleviaAct_CreateFromTextBufferW(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Undefined, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaAction** efc(std.eg* Buffer, ElleviaPLC.CElleviaAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((sbyte*)Buffer);
        bool tBool;
        if (16 <= (uint)(Buffer->ecRes))
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((sbyte*)(Buffer->aText0));
        }
        *Message = ElleviaAct_CreateFromTextBufferA(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Action, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaAction** efd(std.er* Buffer, ElleviaPLC.CElleviaAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((char*)Buffer);
        bool tBool;
        if (8 <= (uint)(Buffer->ecRes))
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((char*)(Buffer->aText0));
        }
        *Message = ElleviaAct_CreateFromTextBufferW(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Action, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaMatchAction** efe(std.eg* Buffer, ElleviaPLC.CElleviaMatchAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((sbyte*)Buffer);
        bool tBool;
        if (16 <= (uint)(Buffer->ecRes))
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((sbyte*)(Buffer->aText0));
        }
        *Message = ElleviaAct_CreateFromTextBufferA(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_MatchAction, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaMatchAction** eff(std.er* Buffer, ElleviaPLC.CElleviaMatchAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((char*)Buffer);
        bool tBool;
        if (8 <= (uint)(Buffer->ecRes))
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((char*)(Buffer->aText0));
        }
        *Message = ElleviaAct_CreateFromTextBufferW(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_MatchAction, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaMessage** efg(ElleviaPLC.aab* Buffer, ElleviaPLC.CElleviaMessage** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferA(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Undefined, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaMessage** efh(ElleviaPLC.aac* Buffer, ElleviaPLC.CElleviaMessage** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferW(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Undefined, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaAction** efi(ElleviaPLC.aab* Buffer, ElleviaPLC.CElleviaAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferA(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Action, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaAction** efj(ElleviaPLC.aac* Buffer, ElleviaPLC.CElleviaAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferW(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Action, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaMatchAction** efk(ElleviaPLC.aab* Buffer, ElleviaPLC.CElleviaMatchAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferA(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_MatchAction, false, 0);
        return Message;
    }
}
