/*
 * Turns Ellevia message objects into buffer contents and builds message objects back from text or
 * binary buffers, for two parallel families. The TElleviaMessage family creates through the
 * GCore_Action_* entry points with an integer class argument. The CElleviaMessage family creates
 * through the ElleviaAct_* entry points with an ElleviaMessageClass value. The StoreMessage and
 * StoreMessageAsPlainText overloads hand the message and buffer to a helper chosen by buffer type;
 * for std.eg and std.er buffers the returned length is then used to adjust the buffer's ecUsed
 * count. The CreateMessageFromBuffer overloads pick a creator by buffer type and by the type of
 * the Message slot, and every creator writes the new object through Message and returns that same
 * slot pointer. A few helpers at the end read aad buffer fields and append to wide-string vectors
 * that advance in 24-byte steps.
 */
using System.Runtime.InteropServices;

internal partial class Module1 {
    /// <summary>
    /// Passes the message first and the buffer second, with a trailing 0, to edn and returns its
    /// unsigned result unchanged; every other short StoreMessage and StoreMessageAsPlainText
    /// overload in this file has this same shape and differs only in the helper it calls.
    /// </summary>
    internal unsafe static uint StoreMessage(ElleviaPLC.zz* Buffer, ElleviaPLC.TElleviaMessage* Message) {
        return edn(Message, Buffer, 0);
    }
    internal unsafe static uint StoreMessage(ElleviaPLC.aaa* Buffer, ElleviaPLC.TElleviaMessage* Message) {
        return edo(Message, Buffer, 0);
    }
    /// <summary>
    /// Plain-text variant for std.zx buffers; only the helper differs from the StoreMessage
    /// overloads, so the choice between the two method names decides which helper fills the buffer.
    /// </summary>
    internal unsafe static uint StoreMessageAsPlainText(std.zx* Buffer, ElleviaPLC.TElleviaMessage* Message) {
        return edp(Message, Buffer, 0);
    }
    internal unsafe static uint StoreMessageAsPlainText(std.zy* Buffer, ElleviaPLC.TElleviaMessage* Message) {
        return edq(Message, Buffer, 0);
    }
    internal unsafe static uint StoreMessageAsPlainText(ElleviaPLC.zz* Buffer, ElleviaPLC.TElleviaMessage* Message) {
        return edr(Message, Buffer, 0);
    }
    internal unsafe static uint StoreMessageAsPlainText(ElleviaPLC.aaa* Buffer, ElleviaPLC.TElleviaMessage* Message) {
        return eds(Message, Buffer, 0);
    }
    /// <summary>
    /// Lets edt fill the std.eg buffer, then reconciles the buffer's ecUsed field with the returned
    /// length, and returns the same Buffer pointer it was given.
    /// </summary>
    internal unsafe static std.eg* StoreMessage(std.eg* Buffer, ElleviaPLC.TElleviaMessage* Message) {
        uint iLen;
        uint ecUsed;
        // The wanted used count is taken as one less than this result, so the result is never used
        // directly as a count.
        iLen = edt(Message, Buffer, 0);
        // A zero result skips the adjustment entirely; without this check iLen - 1 would wrap
        // around to 4294967295 as an unsigned value.
        if (0 < iLen) {
            // Example: a result of 11 gives a target of 10.
            ecUsed = iLen - 1;
            // If the target does not exceed the current ecUsed, czk receives the target itself,
            // e.g. target 10 with ecUsed 25 calls czk(Buffer, 10).
            if (ecUsed <= Buffer->ecUsed) {
                czk(Buffer, ecUsed);
            }
            else {
                // Otherwise czm receives the shortfall rather than the target: target 10 with
                // ecUsed 4 calls czm(Buffer, 6, 0).
                czm(Buffer, ecUsed - Buffer->ecUsed, 0);
            }
        }
        return Buffer;
    }
    /// <summary>
    /// Same steps as the std.eg overload for std.er buffers, using edu for the fill, ebh for the
    /// not-larger case and ebj with a (char)0 argument for the shortfall.
    /// </summary>
    internal unsafe static std.er* StoreMessage(std.er* Buffer, ElleviaPLC.TElleviaMessage* Message) {
        uint iLen;
        uint ecUsed;
        iLen = edu(Message, Buffer, 0);
        if (0 < iLen) {
            // A result of 1 gives a target of 0, so ebh is called with 0 whenever the current
            // ecUsed is at least 0.
            ecUsed = iLen - 1;
            if (ecUsed <= Buffer->ecUsed) {
                ebh(Buffer, ecUsed);
            }
            else {
                ebj(Buffer, ecUsed - Buffer->ecUsed, (char)(0));
            }
        }
        return Buffer;
    }
    /// <summary>
    /// Plain-text counterpart of the std.eg StoreMessage overload; only the fill helper edv
    /// differs, the used-count reconciliation is identical.
    /// </summary>
    internal unsafe static std.eg* StoreMessageAsPlainText(std.eg* Buffer, ElleviaPLC.TElleviaMessage* Message) {
        uint iLen;
        uint ecUsed;
        iLen = edv(Message, Buffer, 0);
        if (0 < iLen) {
            ecUsed = iLen - 1;
            if (ecUsed <= Buffer->ecUsed) {
                czk(Buffer, ecUsed);
            }
            else {
                czm(Buffer, ecUsed - Buffer->ecUsed, 0);
            }
        }
        return Buffer;
    }
    /// <summary>
    /// Plain-text counterpart for std.er, filling with edw and reconciling through ebh or ebj as in
    /// the std.er StoreMessage overload.
    /// </summary>
    internal unsafe static std.er* StoreMessageAsPlainText(std.er* Buffer, ElleviaPLC.TElleviaMessage* Message) {
        uint iLen;
        uint ecUsed;
        iLen = edw(Message, Buffer, 0);
        if (0 < iLen) {
            ecUsed = iLen - 1;
            if (ecUsed <= Buffer->ecUsed) {
                ebh(Buffer, ecUsed);
            }
            else {
                ebj(Buffer, ecUsed - Buffer->ecUsed, (char)(0));
            }
        }
        return Buffer;
    }
    /// <summary>
    /// Routes std.eg text to CreateMessageFromString, which decides where the characters are read
    /// from before creating; the std.er overload below does the same for wide text through
    /// CreateMessageFromWString.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaMessage** CreateMessageFromBuffer(std.eg* Buffer, ElleviaPLC.TElleviaMessage** Message) {
        return CreateMessageFromString(Buffer, Message);
    }
    internal unsafe static ElleviaPLC.TElleviaMessage** CreateMessageFromBuffer(std.er* Buffer, ElleviaPLC.TElleviaMessage** Message) {
        return CreateMessageFromWString(Buffer, Message);
    }
    /// <summary>
    /// Same routing, but the TElleviaAction slot type selects the action helper, which passes class
    /// argument 3 instead of 0.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaAction** CreateMessageFromBuffer(std.eg* Buffer, ElleviaPLC.TElleviaAction** Message) {
        return CreateActionFromString(Buffer, Message);
    }
    internal unsafe static ElleviaPLC.TElleviaAction** CreateMessageFromBuffer(std.er* Buffer, ElleviaPLC.TElleviaAction** Message) {
        return CreateActionFromWString(Buffer, Message);
    }
    /// <summary>
    /// Match-action routing; the helpers it reaches pass class argument 4.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaMatchAction** CreateMessageFromBuffer(std.eg* Buffer, ElleviaPLC.TElleviaMatchAction** Message) {
        return CreateMatchActionFromString(Buffer, Message);
    }
    internal unsafe static ElleviaPLC.TElleviaMatchAction** CreateMessageFromBuffer(std.er* Buffer, ElleviaPLC.TElleviaMatchAction** Message) {
        return CreateMatchActionFromWString(Buffer, Message);
    }
    /// <summary>
    /// Builds a message from an aab buffer by taking nLen as the length and apText, viewed as
    /// narrow characters, as the start, then stores what GCore_Action_CreateFromTextBufferA returns
    /// into *Message.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaMessage** CreateMessageFromBuffer(ElleviaPLC.aab* Buffer, ElleviaPLC.TElleviaMessage** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        // An empty aab buffer reaches the creator with length 0; what results is decided by the
        // creator, not here.
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferA(BufferPtr, BufferSize, 0, false, 0);
        return Message;
    }
    /// <summary>
    /// Wide counterpart: apText is viewed as char data and passed to the W creator with the same
    /// nLen, class 0, false flag and trailing 0.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaMessage** CreateMessageFromBuffer(ElleviaPLC.aac* Buffer, ElleviaPLC.TElleviaMessage** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferW(BufferPtr, BufferSize, 0, false, 0);
        return Message;
    }
    /// <summary>
    /// Action variant of the aab path; identical reads, class argument 3.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaAction** CreateMessageFromBuffer(ElleviaPLC.aab* Buffer, ElleviaPLC.TElleviaAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferA(BufferPtr, BufferSize, 3, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaAction** CreateMessageFromBuffer(ElleviaPLC.aac* Buffer, ElleviaPLC.TElleviaAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferW(BufferPtr, BufferSize, 3, false, 0);
        return Message;
    }
    /// <summary>
    /// Match-action variant of the aab path with class argument 4; the aac overloads beside these
    /// mirror each one with the W creator.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaMatchAction** CreateMessageFromBuffer(ElleviaPLC.aab* Buffer, ElleviaPLC.TElleviaMatchAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferA(BufferPtr, BufferSize, 4, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaMatchAction** CreateMessageFromBuffer(ElleviaPLC.aac* Buffer, ElleviaPLC.TElleviaMatchAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferW(BufferPtr, BufferSize, 4, false, 0);
        return Message;
    }
    /// <summary>
    /// Builds a message from an std.os buffer described by its _First and _Last pointers, passing
    /// the span between them to the binary creator with class 0.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaMessage** CreateMessageFromBuffer(std.os* Buffer, ElleviaPLC.TElleviaMessage** Message) {
        uint tFirstVal;
        void* BufferPtr;
        uint BufferSize;
        // The start pointer is held as a 32-bit unsigned value so the size can be computed by
        // plain subtraction.
        tFirstVal = ((uint)(Buffer->_First));
        // Size is the byte distance between the two pointers, e.g. _First at 4096 and _Last at
        // 4160 gives 64; equal pointers give 0.
        BufferSize = (((uint)(Buffer->_Last)) - tFirstVal);
        // The same 32-bit value is turned back into the data pointer handed to the creator.
        BufferPtr = ((void*)(tFirstVal));
        *Message = GCore_Action_CreateFromBinBuffer(BufferPtr, BufferSize, 0, 0);
        return Message;
    }
    /// <summary>
    /// Action variant of the std.os path, class argument 3.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaAction** CreateMessageFromBuffer(std.os* Buffer, ElleviaPLC.TElleviaAction** Message) {
        uint tFirstVal;
        void* BufferPtr;
        uint BufferSize;
        tFirstVal = ((uint)(Buffer->_First));
        BufferSize = (((uint)(Buffer->_Last)) - tFirstVal);
        BufferPtr = ((void*)(tFirstVal));
        *Message = GCore_Action_CreateFromBinBuffer(BufferPtr, BufferSize, 3, 0);
        return Message;
    }
    /// <summary>
    /// Match-action variant of the std.os path, class argument 4.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaMatchAction** CreateMessageFromBuffer(std.os* Buffer, ElleviaPLC.TElleviaMatchAction** Message) {
        uint tFirstVal;
        void* BufferPtr;
        uint BufferSize;
        tFirstVal = ((uint)(Buffer->_First));
        BufferSize = (((uint)(Buffer->_Last)) - tFirstVal);
        BufferPtr = ((void*)(tFirstVal));
        *Message = GCore_Action_CreateFromBinBuffer(BufferPtr, BufferSize, 4, 0);
        return Message;
    }
    /// <summary>
    /// Builds from an aad buffer using nLen as the size and apBits as the data, the same two values
    /// BinaryBufferLength and BinaryBufferData report for that buffer.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaMessage** CreateMessageFromBuffer(ElleviaPLC.aad* Buffer, ElleviaPLC.TElleviaMessage** Message) {
        void* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = Buffer->apBits;
        *Message = GCore_Action_CreateFromBinBuffer(BufferPtr, BufferSize, 0, 0);
        return Message;
    }
    /// <summary>
    /// Action variant of the aad path, class argument 3.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaAction** CreateMessageFromBuffer(ElleviaPLC.aad* Buffer, ElleviaPLC.TElleviaAction** Message) {
        void* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = Buffer->apBits;
        *Message = GCore_Action_CreateFromBinBuffer(BufferPtr, BufferSize, 3, 0);
        return Message;
    }
    /// <summary>
    /// Match-action variant of the aad path, class argument 4.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaMatchAction** CreateMessageFromBuffer(ElleviaPLC.aad* Buffer, ElleviaPLC.TElleviaMatchAction** Message) {
        void* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = Buffer->apBits;
        *Message = GCore_Action_CreateFromBinBuffer(BufferPtr, BufferSize, 4, 0);
        return Message;
    }
    /// <summary>
    /// Store overloads for the CElleviaMessage family; each forwards to its own helper from eem
    /// through eev with the message first and a trailing 0, and returns that helper's unsigned
    /// result.
    /// </summary>
    internal unsafe static uint StoreMessage(std.os* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        return eem(Message, Buffer, 0);
    }
    internal unsafe static uint StoreMessage(std.zx* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        return een(Message, Buffer, 0);
    }
    internal unsafe static uint StoreMessage(std.zy* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        return eeo(Message, Buffer, 0);
    }
    /// <summary>
    /// The pn and std.os buffer types have StoreMessage overloads only in this family.
    /// </summary>
    internal unsafe static uint StoreMessage(ElleviaPLC.pn* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        return eep(Message, Buffer, 0);
    }
    internal unsafe static uint StoreMessage(ElleviaPLC.zz* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        return eeq(Message, Buffer, 0);
    }
    internal unsafe static uint StoreMessage(ElleviaPLC.aaa* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        return eer(Message, Buffer, 0);
    }
    internal unsafe static uint StoreMessageAsPlainText(std.zx* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        return ees(Message, Buffer, 0);
    }
    internal unsafe static uint StoreMessageAsPlainText(std.zy* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        return eet(Message, Buffer, 0);
    }
    internal unsafe static uint StoreMessageAsPlainText(ElleviaPLC.zz* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        return eeu(Message, Buffer, 0);
    }
    internal unsafe static uint StoreMessageAsPlainText(ElleviaPLC.aaa* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        return eev(Message, Buffer, 0);
    }
    /// <summary>
    /// Same used-count reconciliation as the TElleviaMessage std.eg overload, with eew doing the
    /// fill; a zero result leaves the buffer as eew left it.
    /// </summary>
    internal unsafe static std.eg* StoreMessage(std.eg* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        uint iLen;
        uint ecUsed;
        iLen = eew(Message, Buffer, 0);
        if (0 < iLen) {
            ecUsed = iLen - 1;
            if (ecUsed <= Buffer->ecUsed) {
                czk(Buffer, ecUsed);
            }
            else {
                czm(Buffer, ecUsed - Buffer->ecUsed, 0);
            }
        }
        return Buffer;
    }
    /// <summary>
    /// Wide counterpart using eex, then ebh for a target of at most the current ecUsed and ebj with
    /// (char)0 for the shortfall, e.g. a result of 8 against ecUsed 3 gives a target of 7 and calls
    /// ebj(Buffer, 4, 0).
    /// </summary>
    internal unsafe static std.er* StoreMessage(std.er* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        uint iLen;
        uint ecUsed;
        iLen = eex(Message, Buffer, 0);
        if (0 < iLen) {
            ecUsed = iLen - 1;
            if (ecUsed <= Buffer->ecUsed) {
                ebh(Buffer, ecUsed);
            }
            else {
                ebj(Buffer, ecUsed - Buffer->ecUsed, (char)(0));
            }
        }
        return Buffer;
    }
    /// <summary>
    /// Plain-text std.eg variant for this family; eey fills, then czk or czm adjust ecUsed as
    /// above.
    /// </summary>
    internal unsafe static std.eg* StoreMessageAsPlainText(std.eg* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        uint iLen;
        uint ecUsed;
        iLen = eey(Message, Buffer, 0);
        if (0 < iLen) {
            ecUsed = iLen - 1;
            if (ecUsed <= Buffer->ecUsed) {
                czk(Buffer, ecUsed);
            }
            else {
                czm(Buffer, ecUsed - Buffer->ecUsed, 0);
            }
        }
        return Buffer;
    }
    /// <summary>
    /// Plain-text std.er variant for this family; eez fills, then ebh or ebj adjust ecUsed as
    /// above.
    /// </summary>
    internal unsafe static std.er* StoreMessageAsPlainText(std.er* Buffer, ElleviaPLC.CElleviaMessage* Message) {
        uint iLen;
        uint ecUsed;
        iLen = eez(Message, Buffer, 0);
        if (0 < iLen) {
            ecUsed = iLen - 1;
            if (ecUsed <= Buffer->ecUsed) {
                ebh(Buffer, ecUsed);
            }
            else {
                ebj(Buffer, ecUsed - Buffer->ecUsed, (char)(0));
            }
        }
        return Buffer;
    }
    /// <summary>
    /// Routes std.eg and std.er text to the CElleviaMessage string helpers further down, which read
    /// either from the buffer object itself or through aText0 before calling ElleviaAct_*.
    /// </summary>
    internal unsafe static ElleviaPLC.CElleviaMessage** CreateMessageFromBuffer(std.eg* Buffer, ElleviaPLC.CElleviaMessage** Message) {
        return CreateMessageFromString(Buffer, Message);
    }
    internal unsafe static ElleviaPLC.CElleviaMessage** CreateMessageFromBuffer(std.er* Buffer, ElleviaPLC.CElleviaMessage** Message) {
        return CreateMessageFromWString(Buffer, Message);
    }
    internal unsafe static ElleviaPLC.CElleviaAction** CreateMessageFromBuffer(std.eg* Buffer, ElleviaPLC.CElleviaAction** Message) {
        return CreateActionFromString(Buffer, Message);
    }
    internal unsafe static ElleviaPLC.CElleviaAction** CreateMessageFromBuffer(std.er* Buffer, ElleviaPLC.CElleviaAction** Message) {
        return CreateActionFromWString(Buffer, Message);
    }
    internal unsafe static ElleviaPLC.CElleviaMatchAction** CreateMessageFromBuffer(std.eg* Buffer, ElleviaPLC.CElleviaMatchAction** Message) {
        return CreateMatchActionFromString(Buffer, Message);
    }
    internal unsafe static ElleviaPLC.CElleviaMatchAction** CreateMessageFromBuffer(std.er* Buffer, ElleviaPLC.CElleviaMatchAction** Message) {
        return CreateMatchActionFromWString(Buffer, Message);
    }
    /// <summary>
    /// Same aab reads as the TElleviaMessage family, but the class is given as
    /// ElleviaMessageClass.cxxx_ElleviaMessageClass_Undefined and the object comes from
    /// ElleviaAct_CreateFromTextBufferA.
    /// </summary>
    internal unsafe static ElleviaPLC.CElleviaMessage** CreateMessageFromBuffer(ElleviaPLC.aab* Buffer, ElleviaPLC.CElleviaMessage** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferA(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Undefined, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaMessage** CreateMessageFromBuffer(ElleviaPLC.aac* Buffer, ElleviaPLC.CElleviaMessage** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferW(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Undefined, false, 0);
        return Message;
    }
    /// <summary>
    /// Action variant of the aab path for this family, passing cxxx_ElleviaMessageClass_Action.
    /// </summary>
    internal unsafe static ElleviaPLC.CElleviaAction** CreateMessageFromBuffer(ElleviaPLC.aab* Buffer, ElleviaPLC.CElleviaAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferA(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Action, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaAction** CreateMessageFromBuffer(ElleviaPLC.aac* Buffer, ElleviaPLC.CElleviaAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferW(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Action, false, 0);
        return Message;
    }
    /// <summary>
    /// Match-action variant of the aab path for this family, passing
    /// cxxx_ElleviaMessageClass_MatchAction; the aac overloads mirror these with the W creator.
    /// </summary>
    internal unsafe static ElleviaPLC.CElleviaMatchAction** CreateMessageFromBuffer(ElleviaPLC.aab* Buffer, ElleviaPLC.CElleviaMatchAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferA(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_MatchAction, false, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaMatchAction** CreateMessageFromBuffer(ElleviaPLC.aac* Buffer, ElleviaPLC.CElleviaMatchAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferW(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_MatchAction, false, 0);
        return Message;
    }
    /// <summary>
    /// std.os path for CElleviaMessage: the same _First/_Last subtraction, so a span from 4096 to
    /// 4096 gives size 0, passed to ElleviaAct_CreateFromBinBuffer with the Undefined class.
    /// </summary>
    internal unsafe static ElleviaPLC.CElleviaMessage** CreateMessageFromBuffer(std.os* Buffer, ElleviaPLC.CElleviaMessage** Message) {
        uint tFirstVal;
        void* BufferPtr;
        uint BufferSize;
        tFirstVal = ((uint)(Buffer->_First));
        BufferSize = (((uint)(Buffer->_Last)) - tFirstVal);
        BufferPtr = ((void*)(tFirstVal));
        *Message = ElleviaAct_CreateFromBinBuffer(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Undefined, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaAction** CreateMessageFromBuffer(std.os* Buffer, ElleviaPLC.CElleviaAction** Message) {
        uint tFirstVal;
        void* BufferPtr;
        uint BufferSize;
        tFirstVal = ((uint)(Buffer->_First));
        BufferSize = (((uint)(Buffer->_Last)) - tFirstVal);
        BufferPtr = ((void*)(tFirstVal));
        *Message = ElleviaAct_CreateFromBinBuffer(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Action, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaMatchAction** CreateMessageFromBuffer(std.os* Buffer, ElleviaPLC.CElleviaMatchAction** Message) {
        uint tFirstVal;
        void* BufferPtr;
        uint BufferSize;
        tFirstVal = ((uint)(Buffer->_First));
        BufferSize = (((uint)(Buffer->_Last)) - tFirstVal);
        BufferPtr = ((void*)(tFirstVal));
        *Message = ElleviaAct_CreateFromBinBuffer(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_MatchAction, 0);
        return Message;
    }
    /// <summary>
    /// aad path for CElleviaMessage: nLen and apBits go to ElleviaAct_CreateFromBinBuffer, with the
    /// class picked by the slot type here and in the two overloads that follow.
    /// </summary>
    internal unsafe static ElleviaPLC.CElleviaMessage** CreateMessageFromBuffer(ElleviaPLC.aad* Buffer, ElleviaPLC.CElleviaMessage** Message) {
        void* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = Buffer->apBits;
        *Message = ElleviaAct_CreateFromBinBuffer(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Undefined, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaAction** CreateMessageFromBuffer(ElleviaPLC.aad* Buffer, ElleviaPLC.CElleviaAction** Message) {
        void* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = Buffer->apBits;
        *Message = ElleviaAct_CreateFromBinBuffer(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Action, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.CElleviaMatchAction** CreateMessageFromBuffer(ElleviaPLC.aad* Buffer, ElleviaPLC.CElleviaMatchAction** Message) {
        void* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = Buffer->apBits;
        *Message = ElleviaAct_CreateFromBinBuffer(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_MatchAction, 0);
        return Message;
    }
    /// <summary>
    /// Reports the aad buffer's stored nLen, the same value the aad creators pass as the size.
    /// </summary>
    internal unsafe static uint BinaryBufferLength(ElleviaPLC.aad* Buffer) {
        return Buffer->nLen;
    }
    /// <summary>
    /// Returns apBits viewed as bytes; together with BinaryBufferLength it gives the pointer and
    /// size pair that CreateMessageFromBinary and its action variants accept.
    /// </summary>
    internal unsafe static byte* BinaryBufferData(ElleviaPLC.aad* Buffer) {
        return ((byte*)(Buffer->apBits));
    }
    /// <summary>
    /// Forwards to WStringVectorEmplaceBack, so pushing and emplacing share one append path.
    /// </summary>
    internal unsafe static void WStringVectorPushBack(std.qt* e, std.er* _Val) {
        WStringVectorEmplaceBack(e, _Val);
    }
    /// <summary>
    /// Appends Value to the vector: when _Next differs from _Last the element is built at _Next by
    /// euy and _Next moves on by 24 bytes; when they are equal the whole append is handed to efr
    /// with the current _Next as the position.
    /// </summary>
    internal unsafe static void WStringVectorEmplaceBack(std.qt* Vector, std.er* Value) {
        uint tHelper;
        bool tBool;
        tHelper = Vector->_Next;
        // Equal _Next and _Last make tBool false and select the efr path instead of building at
        // _Next.
        if (Vector->_Last == tHelper) tBool = false; else tBool = true;
        if (tBool) {
            euy(tHelper, Value);
            // Each element occupies 24 bytes, so two in-place appends in a row move _Next from
            // 1000 to 1048.
            Vector->_Next += 24;
        }
        else {
            // efr receives the vector and the current _Next; _Next is not advanced on this branch,
            // so any change to it is left to efr.
            efr(Vector, tHelper, Value);
        }
    }
    /// <summary>
    /// Appends without comparing _Next to _Last, so callers use it only after
    /// WStringVectorHasUnusedCapacity has returned true for the same vector.
    /// </summary>
    internal unsafe static void WStringVectorEmplaceLast(std.qt* Vector, std.er* Value) {
        euy(Vector->_Next, Value);
        // Same 24-byte step as the in-place branch of WStringVectorEmplaceBack.
        Vector->_Next += 24;
    }
    /// <summary>
    /// Narrow-string vectors go straight to dlq, with no capacity test in this method.
    /// </summary>
    internal unsafe static void StringVectorPushBack(std.wy* e, std.eg* _Val) {
        dlq(e, _Val);
    }
    /// <summary>
    /// Writes the vector's _First pointer as a 32-bit value into the first four bytes of Result and
    /// returns Result, so the caller supplies the storage for the returned position.
    /// </summary>
    internal unsafe static std.qv* ByteVectorBegin(std.os* Vector, std.qv* Result) {
        *(uint*)Result = ((uint)(Vector->_First));
        return Result;
    }
    internal unsafe static void WStringVectorOrphanRange(std.qt* Vector, std.er* First, std.er* Last) {
    }
    /// <summary>
    /// The bool crosses to native code as a single byte, 1 for true and 0 for false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool WStringVectorHasUnusedCapacity(std.qt* Vector) {
        bool tBool;
        // True exactly when _Next and _Last differ, the same condition WStringVectorEmplaceBack
        // tests before building in place.
        if (Vector->_Next == Vector->_Last) tBool = false; else tBool = true;
        return tBool;
    }
    /// <summary>
    /// Returns the address four bytes into the Pair object, typed as a pointer to an std.er
    /// pointer; nothing at that address is read or checked.
    /// </summary>
    internal unsafe static std.er** WStringVectorLast(std.rk* Pair) {
        return (std.er**)((byte*)Pair + 4);
    }
    /// <summary>
    /// Builds a TElleviaMessage from std.eg text: the length is ecUsed, and where the characters
    /// start depends on ecRes.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaMessage** CreateMessageFromString(std.eg* Buffer, ElleviaPLC.TElleviaMessage** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        // Default start is the buffer object's own address, used while ecRes is below 16.
        BufferPtr = ((sbyte*)Buffer);
        bool tBool;
        // With ecRes of 16 or more the characters are read through aText0 instead, e.g. ecRes 15
        // keeps the object's address and ecRes 31 switches to aText0.
        if (16 <= Buffer->ecRes)
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((sbyte*)(Buffer->aText0));
        }
        *Message = GCore_Action_CreateFromTextBufferA(BufferPtr, BufferSize, 0, false, 0);
        return Message;
    }
    /// <summary>
    /// Wide counterpart: the same choice is made with a threshold of 8 on ecRes, so ecRes 7 reads
    /// from the object itself and ecRes 8 reads through aText0.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaMessage** CreateMessageFromWString(std.er* Buffer, ElleviaPLC.TElleviaMessage** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((char*)Buffer);
        bool tBool;
        if (8 <= Buffer->ecRes)
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((char*)(Buffer->aText0));
        }
        *Message = GCore_Action_CreateFromTextBufferW(BufferPtr, BufferSize, 0, false, 0);
        return Message;
    }
    /// <summary>
    /// Action builder for std.eg text; same length and start selection as CreateMessageFromString,
    /// class argument 3.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaAction** CreateActionFromString(std.eg* Buffer, ElleviaPLC.TElleviaAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((sbyte*)Buffer);
        bool tBool;
        if (16 <= Buffer->ecRes)
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((sbyte*)(Buffer->aText0));
        }
        *Message = GCore_Action_CreateFromTextBufferA(BufferPtr, BufferSize, 3, false, 0);
        return Message;
    }
    /// <summary>
    /// Wide action builder; threshold 8 on ecRes as in CreateMessageFromWString, class argument 3.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaAction** CreateActionFromWString(std.er* Buffer, ElleviaPLC.TElleviaAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((char*)Buffer);
        bool tBool;
        if (8 <= Buffer->ecRes)
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((char*)(Buffer->aText0));
        }
        *Message = GCore_Action_CreateFromTextBufferW(BufferPtr, BufferSize, 3, false, 0);
        return Message;
    }
    /// <summary>
    /// Narrow match-action builder; threshold 16 on ecRes, class argument 4.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaMatchAction** CreateMatchActionFromString(std.eg* Buffer, ElleviaPLC.TElleviaMatchAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((sbyte*)Buffer);
        bool tBool;
        if (16 <= Buffer->ecRes)
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((sbyte*)(Buffer->aText0));
        }
        *Message = GCore_Action_CreateFromTextBufferA(BufferPtr, BufferSize, 4, false, 0);
        return Message;
    }
    /// <summary>
    /// Wide match-action builder; threshold 8 on ecRes, class argument 4.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaMatchAction** CreateMatchActionFromWString(std.er* Buffer, ElleviaPLC.TElleviaMatchAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((char*)Buffer);
        bool tBool;
        if (8 <= Buffer->ecRes)
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((char*)(Buffer->aText0));
        }
        *Message = GCore_Action_CreateFromTextBufferW(BufferPtr, BufferSize, 4, false, 0);
        return Message;
    }
    /// <summary>
    /// Same reads of nLen and apText and same creator arguments as the aab CreateMessageFromBuffer
    /// overload for TElleviaMessage, under a name that states the text width.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaMessage** CreateMessageFromNarrowText(ElleviaPLC.aab* Buffer, ElleviaPLC.TElleviaMessage** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferA(BufferPtr, BufferSize, 0, false, 0);
        return Message;
    }
    /// <summary>
    /// Wide form of the above, matching the aac CreateMessageFromBuffer overload with class 0.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaMessage** CreateMessageFromWideText(ElleviaPLC.aac* Buffer, ElleviaPLC.TElleviaMessage** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferW(BufferPtr, BufferSize, 0, false, 0);
        return Message;
    }
    /// <summary>
    /// Narrow action form with class 3, matching the aab action overload of
    /// CreateMessageFromBuffer.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaAction** CreateActionFromNarrowText(ElleviaPLC.aab* Buffer, ElleviaPLC.TElleviaAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferA(BufferPtr, BufferSize, 3, false, 0);
        return Message;
    }
    /// <summary>
    /// Wide action form with class 3, matching the aac action overload of CreateMessageFromBuffer.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaAction** CreateActionFromWideText(ElleviaPLC.aac* Buffer, ElleviaPLC.TElleviaAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferW(BufferPtr, BufferSize, 3, false, 0);
        return Message;
    }
    /// <summary>
    /// Narrow match-action form with class 4.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaMatchAction** CreateMatchActionFromNarrowText(ElleviaPLC.aab* Buffer, ElleviaPLC.TElleviaMatchAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferA(BufferPtr, BufferSize, 4, false, 0);
        return Message;
    }
    /// <summary>
    /// Wide match-action form with class 4.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaMatchAction** CreateMatchActionFromWideText(ElleviaPLC.aac* Buffer, ElleviaPLC.TElleviaMatchAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = GCore_Action_CreateFromTextBufferW(BufferPtr, BufferSize, 4, false, 0);
        return Message;
    }
    /// <summary>
    /// Binary creator taking a raw pointer and size directly, such as the pair from
    /// BinaryBufferData and BinaryBufferLength; class argument 0 here, 3 and 4 in the two that
    /// follow.
    /// </summary>
    internal unsafe static ElleviaPLC.TElleviaMessage** CreateMessageFromBinary(byte* BufferPtr, uint BufferSize, ElleviaPLC.TElleviaMessage** Message) {
        *Message = GCore_Action_CreateFromBinBuffer(BufferPtr, BufferSize, 0, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaAction** CreateActionFromBinary(byte* BufferPtr, uint BufferSize, ElleviaPLC.TElleviaAction** Message) {
        *Message = GCore_Action_CreateFromBinBuffer(BufferPtr, BufferSize, 3, 0);
        return Message;
    }
    internal unsafe static ElleviaPLC.TElleviaMatchAction** CreateMatchActionFromBinary(byte* BufferPtr, uint BufferSize, ElleviaPLC.TElleviaMatchAction** Message) {
        *Message = GCore_Action_CreateFromBinBuffer(BufferPtr, BufferSize, 4, 0);
        return Message;
    }
    /// <summary>
    /// CElleviaMessage form of the std.eg builder: length from ecUsed, start from the object itself
    /// below ecRes 16 or through aText0 at 16 and above, then ElleviaAct_CreateFromTextBufferA with
    /// the Undefined class.
    /// </summary>
    internal unsafe static ElleviaPLC.CElleviaMessage** CreateMessageFromString(std.eg* Buffer, ElleviaPLC.CElleviaMessage** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((sbyte*)Buffer);
        bool tBool;
        // ecRes 16 is the first value that reads through aText0; 15 and below keep the object's
        // own address.
        if (16 <= Buffer->ecRes)
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((sbyte*)(Buffer->aText0));
        }
        *Message = ElleviaAct_CreateFromTextBufferA(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Undefined, false, 0);
        return Message;
    }
    /// <summary>
    /// Wide form for this family with the threshold at 8, so ecRes 8 is the first value that reads
    /// through aText0.
    /// </summary>
    internal unsafe static ElleviaPLC.CElleviaMessage** CreateMessageFromWString(std.er* Buffer, ElleviaPLC.CElleviaMessage** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((char*)Buffer);
        bool tBool;
        if (8 <= Buffer->ecRes)
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((char*)(Buffer->aText0));
        }
        *Message = ElleviaAct_CreateFromTextBufferW(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Undefined, false, 0);
        return Message;
    }
    /// <summary>
    /// Narrow action builder for this family, passing cxxx_ElleviaMessageClass_Action after the
    /// same start selection.
    /// </summary>
    internal unsafe static ElleviaPLC.CElleviaAction** CreateActionFromString(std.eg* Buffer, ElleviaPLC.CElleviaAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((sbyte*)Buffer);
        bool tBool;
        if (16 <= Buffer->ecRes)
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((sbyte*)(Buffer->aText0));
        }
        *Message = ElleviaAct_CreateFromTextBufferA(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Action, false, 0);
        return Message;
    }
    /// <summary>
    /// Wide action builder for this family, threshold 8, Action class.
    /// </summary>
    internal unsafe static ElleviaPLC.CElleviaAction** CreateActionFromWString(std.er* Buffer, ElleviaPLC.CElleviaAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((char*)Buffer);
        bool tBool;
        if (8 <= Buffer->ecRes)
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((char*)(Buffer->aText0));
        }
        *Message = ElleviaAct_CreateFromTextBufferW(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Action, false, 0);
        return Message;
    }
    /// <summary>
    /// Narrow match-action builder for this family, threshold 16, MatchAction class.
    /// </summary>
    internal unsafe static ElleviaPLC.CElleviaMatchAction** CreateMatchActionFromString(std.eg* Buffer, ElleviaPLC.CElleviaMatchAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((sbyte*)Buffer);
        bool tBool;
        if (16 <= Buffer->ecRes)
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((sbyte*)(Buffer->aText0));
        }
        *Message = ElleviaAct_CreateFromTextBufferA(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_MatchAction, false, 0);
        return Message;
    }
    /// <summary>
    /// Wide match-action builder for this family, threshold 8, MatchAction class.
    /// </summary>
    internal unsafe static ElleviaPLC.CElleviaMatchAction** CreateMatchActionFromWString(std.er* Buffer, ElleviaPLC.CElleviaMatchAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->ecUsed;
        BufferPtr = ((char*)Buffer);
        bool tBool;
        if (8 <= Buffer->ecRes)
            tBool = true;
        else
            tBool = false;
        if (tBool) {
            BufferPtr = ((char*)(Buffer->aText0));
        }
        *Message = ElleviaAct_CreateFromTextBufferW(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_MatchAction, false, 0);
        return Message;
    }
    /// <summary>
    /// Narrow-text form for CElleviaMessage with the same nLen and apText reads as the aab
    /// CreateMessageFromBuffer overload, Undefined class.
    /// </summary>
    internal unsafe static ElleviaPLC.CElleviaMessage** CreateMessageFromNarrowText(ElleviaPLC.aab* Buffer, ElleviaPLC.CElleviaMessage** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferA(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Undefined, false, 0);
        return Message;
    }
    /// <summary>
    /// Wide-text form for CElleviaMessage, reading aac nLen and apText, Undefined class.
    /// </summary>
    internal unsafe static ElleviaPLC.CElleviaMessage** CreateMessageFromWideText(ElleviaPLC.aac* Buffer, ElleviaPLC.CElleviaMessage** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferW(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Undefined, false, 0);
        return Message;
    }
    /// <summary>
    /// Narrow action form for this family with the Action class.
    /// </summary>
    internal unsafe static ElleviaPLC.CElleviaAction** CreateActionFromNarrowText(ElleviaPLC.aab* Buffer, ElleviaPLC.CElleviaAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferA(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Action, false, 0);
        return Message;
    }
    /// <summary>
    /// Wide action form for this family with the Action class.
    /// </summary>
    internal unsafe static ElleviaPLC.CElleviaAction** CreateActionFromWideText(ElleviaPLC.aac* Buffer, ElleviaPLC.CElleviaAction** Message) {
        char* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((char*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferW(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_Action, false, 0);
        return Message;
    }
    /// <summary>
    /// Narrow match-action form for this family; the aab reads are the same as in every other
    /// narrow-text creator in this file, only the MatchAction class differs.
    /// </summary>
    internal unsafe static ElleviaPLC.CElleviaMatchAction** CreateMatchActionFromNarrowText(ElleviaPLC.aab* Buffer, ElleviaPLC.CElleviaMatchAction** Message) {
        sbyte* BufferPtr;
        uint BufferSize;
        BufferSize = Buffer->nLen;
        BufferPtr = ((sbyte*)(Buffer->apText));
        *Message = ElleviaAct_CreateFromTextBufferA(BufferPtr, BufferSize, ElleviaPLC.ElleviaMessageClass.cxxx_ElleviaMessageClass_MatchAction, false, 0);
        return Message;
    }
}
