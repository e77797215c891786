internal partial class Module1
{
	internal static unsafe void AssignByteVector(std.os* Vector, byte* First, byte* Last)
	{
		// When First is null the first 32-bit field of Vector is copied into the second, so both
		// hold the same value and nothing is read from First. When only Last is null, First alone
		// goes to bhp. Otherwise the range goes to cyl, and the default forward_iterator_tag picks
		// the forward-iterator overload.
		if (First == null)
			*(int*)((byte*)Vector + 4) = *(int*)Vector;
		else if (Last == null)
			bhp(Vector, First);
		else
			cyl(Vector, First, Last, default(std.forward_iterator_tag));
	}

	internal static unsafe void AssignGuidVector(std.ow* Vector, _GUID* First, _GUID* Last)
	{
		// This follows the same three-way choice as AssignByteVector, but for _GUID elements: a
		// null First sets the second 32-bit field equal to the first, a null Last calls beu with
		// First alone, and a full range goes to dvv.
		if (First == null)
			*(int*)((byte*)Vector + 4) = *(int*)Vector;
		else if (Last == null)
			beu(Vector, First);
		else
			dvv(Vector, First, Last, default(std.forward_iterator_tag));
	}

	internal static unsafe void AssignWideCharVector(std.oz* Vector, ushort* First, ushort* Last)
	{
		// This follows the same pattern for 16-bit wide characters: a null First makes the second
		// field equal to the first, a null Last calls dpy, and a full range goes to dvx.
		if (First == null)
			*(int*)((byte*)Vector + 4) = *(int*)Vector;
		else if (Last == null)
			dpy(Vector, First);
		else
			dvx(Vector, First, Last, default(std.forward_iterator_tag));
	}

	internal static unsafe void WideToAnsi(std.eg* AnsiResult, char* WideString, int WideStringLength)
	{
		// WideString and WideStringLength go straight to czc with the constants 0u and 512u, and
		// the result is written into AnsiResult.
		czc(AnsiResult, 0u, 512u, WideString, WideStringLength);
	}

	internal static unsafe GLib.TGLibDateTime* RegVariantValueAsDateTime(Ellevia.TElleviaRegVariantValue* Value)
	{
		// Nothing is copied here. The returned pointer addresses the same memory as Value, so
		// writes through it change Value.
		return (GLib.TGLibDateTime*)Value;
	}

	internal static unsafe Ellevia.TElleviaRegVariant* InitRegVariant(Ellevia.TElleviaRegVariant* Variant)
	{
		*(int*)Variant = 0;
		*(long*)((byte*)Variant + 4) = 0L;
		// The variant's first 4 bytes and the following 8 bytes at offset 4 were set to zero. The
		// same pointer is returned so the call can be used inline where a fresh variant is needed.
		return Variant;
	}

	internal static unsafe void DestroyRegistry(void* Ptr)
	{
		// The untyped pointer is cast to a registry without any check, so Ptr must really address
		// one.
		ElleviaRegistry_Destroy((Ellevia.TElleviaRegistry*)Ptr);
	}

	internal static unsafe void RegistryClear(Ellevia.TElleviaRegistry* Registry, _GUID* RootID)
	{
		// The native call reports failure by returning false, and only then is eby called. Every
		// wrapper below follows this pattern.
		if (!ElleviaRegistry_Clear(Registry, RootID))
			eby();
	}

	internal static unsafe void RegistryReadSetup(Ellevia.TElleviaRegistry* Registry,
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool AlsoReadAllTemplates)
	{
		// The bool is marshalled as one byte (U1) and passed straight through.
		if (!ElleviaRegistry_ReadSetup(Registry, AlsoReadAllTemplates))
			eby();
	}

	internal static unsafe void RegistryWriteSetup(Ellevia.TElleviaRegistry* Registry,
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool AlsoWriteAllTemplates,
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool Reload,
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool WaitForAnswer,
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool RestartServer)
	{
		// The four flags reach the native function in the same order as the parameters, so
		// changing the parameter order here changes their meaning.
		if (!ElleviaRegistry_WriteSetup(Registry, AlsoWriteAllTemplates, Reload, WaitForAnswer, RestartServer))
			eby();
	}

	internal static unsafe void RegistryReadNodes(Ellevia.TElleviaRegistry* Registry,
		Ellevia.TElleviaSetupReadRequest* ReadRequest, uint RequestCount)
	{
		// RequestCount and the ReadRequest pointer are passed together unchanged, so the array at
		// ReadRequest must hold RequestCount entries.
		if (!ElleviaRegistry_ReadNodes(Registry, ReadRequest, RequestCount))
			eby();
	}

	internal static unsafe void RegistryWriteNodes(Ellevia.TElleviaRegistry* Registry,
		Ellevia.TElleviaSetupWriteRequest* WriteRequest, uint RequestCount,
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool Reload)
	{
		// This works like RegistryReadNodes, with the extra Reload byte forwarded after the count.
		if (!ElleviaRegistry_WriteNodes(Registry, WriteRequest, RequestCount, Reload))
			eby();
	}

	internal static unsafe void RegistryWriteNodesEx(Ellevia.TElleviaRegistry* Registry, Ellevia.TElleviaWriteNodesEx* Cmd)
	{
		// All write options travel in the single Cmd structure rather than as separate arguments.
		if (!ElleviaRegistry_WriteNodesEx(Registry, Cmd))
			eby();
	}

	internal static unsafe void RegistryCloneByPath(Ellevia.TElleviaRegistry* Registry, Ellevia.TElleviaRegistry* Clone, char* path)
	{
		// Both registries are passed as given; Clone is the second argument and path the third.
		if (!ElleviaRegistry_CloneByPath(Registry, Clone, path))
			eby();
	}

	internal static unsafe void RegistryGetHardwareInfo(Ellevia.TElleviaRegistry* Registry, Ellevia.THardwareInfoType HardwareInfoType)
	{
		// HardwareInfoType is passed through unchanged; the call has no output parameter, so any
		// result stays inside Registry.
		if (!ElleviaRegistry_GetHardwareInfo(Registry, HardwareInfoType))
			eby();
	}

	internal static unsafe void RegistryLoadFile(Ellevia.TElleviaRegistry* Registry, char* Filename, uint* RegistryType,
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool CheckModified)
	{
		// RegistryType is passed by pointer, so the native side can read it, write it, or both.
		if (!ElleviaRegistry_LoadFileW(Registry, Filename, RegistryType, CheckModified))
			eby();
	}

	internal static unsafe void RegistryLoadCustomFile(Ellevia.TElleviaRegistry* Registry, char* Filename,
		uint* RegistryKind, uint* RegistryType,
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool CheckModified)
	{
		// The custom loader adds RegistryKind before RegistryType; both are pointers forwarded
		// unchanged.
		if (!ElleviaRegistry_LoadCustomFile(Registry, Filename, RegistryKind, RegistryType, CheckModified))
			eby();
	}

	internal static unsafe void RegistrySaveFile(Ellevia.TElleviaRegistry* Registry, char* Filename, uint RegistryType)
	{
		// Unlike the loaders, RegistryType is passed by value here.
		if (!ElleviaRegistry_SaveFileW(Registry, Filename, RegistryType))
			eby();
	}

	internal static unsafe _GUID* RegNodeNodeID(Ellevia.TElleviaRegNode* Node, _GUID* NodeIDGUID)
	{
		// NodeIDGUID is caller-owned storage that the native call fills.
		if (!ElleviaRegNode_NodeID(Node, NodeIDGUID))
			eby();

		// The caller's own buffer is returned, which allows the call to sit inside an expression.
		return NodeIDGUID;
	}

	internal static unsafe void RegNodeRenameSubNode(Ellevia.TElleviaRegNode* Node, sbyte* CurNodeName, sbyte* NewNodeName)
	{
		if (!ElleviaRegNode_RenameSubNode(Node, CurNodeName, NewNodeName))
			eby();
	}

	internal static unsafe void RegNodeRenameValue(Ellevia.TElleviaRegNode* Node, sbyte* CurValueName, sbyte* NewValueName)
	{
		if (!ElleviaRegNode_RenameValue(Node, CurValueName, NewValueName))
			eby();
	}

	internal static unsafe Ellevia.TElleviaRegVariant* RegNodeReadVariant(Ellevia.TElleviaRegNode* Node,
		Ellevia.TElleviaRegVariant* VariantValue, sbyte* ValueName)
	{
		*(int*)VariantValue = 0;
		*(long*)((byte*)VariantValue + 4) = 0L;

		// The variant was zeroed first, so its first 12 bytes start at zero no matter what the
		// caller passed. The two nulls mean no default value is supplied and no default-used flag
		// is requested.
		if (!ElleviaRegNode_ReadVariant(Node, ValueName, VariantValue, null, null))
			eby();

		return VariantValue;
	}

	internal static unsafe _FILETIME* RegNodeReadFileTime(Ellevia.TElleviaRegNode* Node, _FILETIME* Value, sbyte* ValueName)
	{
		// Value is not cleared beforehand, unlike in RegNodeReadVariant and RegNodeReadDateTime.
		// The two nulls supply no default and no default-used flag.
		if (!ElleviaRegNode_ReadFileTime(Node, ValueName, Value, null, null))
			eby();

		return Value;
	}

	internal static unsafe _FILETIME* RegNodeReadFileTime(Ellevia.TElleviaRegNode* Node, _FILETIME* Value, sbyte* ValueName,
		_FILETIME* DefaultValue, bool* DefaultValueUsed)
	{
		// DefaultValue and DefaultValueUsed are forwarded as given, so the caller decides whether
		// a fallback exists.
		if (!ElleviaRegNode_ReadFileTime(Node, ValueName, Value, DefaultValue, DefaultValueUsed))
			eby();

		return Value;
	}

	internal static unsafe GLib.TGLibDateTime* RegNodeReadDateTime(Ellevia.TElleviaRegNode* Node,
		GLib.TGLibDateTime* Value, sbyte* ValueName)
	{
		*(long*)Value = 0L;

		// The first 8 bytes of Value were zeroed before the call, and no default is offered.
		if (!ElleviaRegNode_ReadDateTime(Node, ValueName, Value, null, null))
			eby();

		return Value;
	}

	internal static unsafe GLib.TGLibDateTime* RegNodeReadDateTime(Ellevia.TElleviaRegNode* Node,
		GLib.TGLibDateTime* Value, sbyte* ValueName,
		GLib.TGLibDateTime* DefaultValue, bool* DefaultValueUsed)
	{
		*(long*)Value = 0L;

		// This works like the overload above, with Value zeroed first, but it forwards the
		// caller's default pointer and flag pointer.
		if (!ElleviaRegNode_ReadDateTime(Node, ValueName, Value, DefaultValue, DefaultValueUsed))
			eby();

		return Value;
	}

	/// <summary>
	/// Erzeugt aus einem unmanaged Handle ein neues ElleviaRegNode-Objekt.
	/// </summary>
	/// <param name="node"></param>
	/// <returns></returns>
	internal static unsafe ALVEZO.Ellevia.Wrapper.DBI.ElleviaRegNode ConvertNodeHandleToObject(Ellevia.TElleviaRegNode* node)
	{
		// A null handle becomes a null reference instead of a wrapper object around a null
		// pointer.
		if (node != null)
			return new ALVEZO.Ellevia.Wrapper.DBI.ElleviaRegNode(node);
		else
			return null;
	}
}
