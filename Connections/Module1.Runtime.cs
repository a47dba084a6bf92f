/*
 * Collects the static state and unmanaged entry points that the rest of Module1 calls, along with
 * a few small managed helpers. The externs cover Win32 and C runtime functions, C++ exception and
 * locale support, and routines that open controllers, volumes, arrays and drives and run IOCTLs
 * against device handles. Many externs are linked by the types they share, so one call's result
 * can be the next call's input. For example, GetControllerName returns the std.ControllerName that
 * OpenController takes, and GetControllerGuid returns the _ssi_guid that the GUID comparers read.
 * The managed helpers at the end are thin: placement @new returns the address it is given, and the
 * container and iterator hooks do nothing beyond one eight-byte copy.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

internal unsafe partial class Module1
{
    /// <summary>
    /// Every static here carries FixedAddressValueType, so the runtime keeps each value at one
    /// fixed address for the app domain's lifetime, and native code holding a pointer to it sees it
    /// stay put.
    /// </summary>
    [FixedAddressValueType]
    internal static delegate*<void>* __onexitend_app_domain;
    [FixedAddressValueType]
    internal static void* ReservedHandle;
    [FixedAddressValueType]
    internal static int ReservedFlags;
    [FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;
    [FixedAddressValueType]
    internal static delegate*<void>* __onexitbegin_app_domain;
    [FixedAddressValueType]
    internal static int StateCounter;
    [FixedAddressValueType]
    internal static b.Progress PrimaryProgress;
    [FixedAddressValueType]
    internal static b.Progress SecondaryProgress;
    [FixedAddressValueType]
    internal static int WriteCounter;
    [FixedAddressValueType]
    internal static bool IsCompleted;
    [FixedAddressValueType]
    internal static b.Progress ReadProgress;
    [FixedAddressValueType]
    internal static b.Progress WriteProgress;

    /// <summary>
    /// Reverses EncodePointer within the same process. A value stored encoded must pass through
    /// here before it is called or dereferenced. Decoding a value that was never encoded gives a
    /// meaningless address.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint="DecodePointer")]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCritical]
    public static extern void* DecodePointer(void* _Ptr);

    /// <summary>
    /// Kernel32 combines the pointer with a per-process secret, so the stored result is not a
    /// usable address until DecodePointer turns it back. The ReliabilityContract declares that
    /// neither call corrupts state, which lets them run inside constrained execution regions.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint="EncodePointer")]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCritical]
    public static extern void* EncodePointer(void* _Ptr);

    /// <summary>
    /// MethodImplOptions.Unmanaged with PreserveSig marks the body as native code and hands back
    /// its return value unchanged, with no HRESULT-to-exception mapping. Every extern below that
    /// carries this same pair behaves the same way.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint ResolveLocaleId(ulong p0);

    /// <summary>
    /// CreateCtypeFacet, GetUpperCaseTable and GetLowerCaseTable all take a std._Locinfo, so one
    /// _Locinfo prepared for a locale can be passed to each of them in turn.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern CodeConversionVector* CreateCtypeFacet(std._Locinfo* p0, CodeConversionVector* p1);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern ushort* GetUpperCaseTable(std._Locinfo* p0);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern ushort* GetLowerCaseTable(std._Locinfo* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void RegisterNotification(NativeLayouts.Small.Block8Layout02* p0, _CM_NOTIFY_EVENT_DATA* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void UnregisterNotification(NativeLayouts.Small.Block8Layout01* p0, _CM_NOTIFY_EVENT_DATA* p1);

    /// <summary>
    /// Reports an invalid argument to the C runtime's handler and, unlike
    /// _invalid_parameter_noinfo, does not return to its caller.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void _invalid_parameter_noinfo_noreturn();

    /// <summary>
    /// Follows the Win32 parameter order: code page, flags, wide source, source length, byte
    /// destination, destination size, default char, and a flag telling whether the default was
    /// used. With p5 of zero it writes nothing and returns the byte count needed, so a caller can
    /// size the buffer first.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

    /// <summary>
    /// Follows the ETW parameter order: registration handle, event descriptor, activity id, related
    /// activity id, data descriptor count, and the descriptor array. The uint result is a Win32
    /// error code, and zero means the event was written.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern uint EventWriteTransfer(ulong p0, _EVENT_DESCRIPTOR* p1, _GUID* p2, _GUID* p3, uint p4, _EVENT_DATA_DESCRIPTOR* p5);

    /// <summary>
    /// Takes LoggerEntity storage and returns a LoggerEntity pointer. DestroyLoggerEntity takes the
    /// same type.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern LoggerEntity* CreateLoggerEntity(LoggerEntity* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void DestroyLoggerEntity(LoggerEntity* p0);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern int __CxxQueryExceptionSize();

    /// <summary>
    /// Raises a native C++ exception from the object at p0, described by the throw information at
    /// p1. Control does not come back from this call.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void* AllocateMemory(ulong p0);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern int __CxxDetectRethrow(void* p0);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

    /// <summary>
    /// Returns the address of the calling thread's errno, so the value must be read on the same
    /// thread as the call that set it.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern int* _errno();

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    /// <summary>
    /// The runtime half of a C++ dynamic_cast. When a pointer cast fails, it yields null rather
    /// than throwing.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void* __RTDynamicCast(void* p0, int p1, void* p2, void* p3, int p4);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern float ceilf(float p0);

    /// <summary>
    /// Reads the calling thread's last Win32 error. It has to be called before any other call on
    /// that thread can overwrite the value.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern uint GetLastError();

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void __ExceptionPtrDestroy(void* p0);

    /// <summary>
    /// With p5 of zero, it writes nothing and returns the count of wide characters needed. With p3
    /// of -1, the source is read up to and including its terminating null, so the count includes
    /// that null.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern int MultiByteToWideChar(uint p0, uint p1, sbyte* p2, int p3, char* p4, int p5);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void delete(void* p0, ulong p1);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void _invalid_parameter_noinfo();

    /// <summary>
    /// Copies the message data of one std::exception record (p0) into another (p1).
    /// __std_exception_destroy releases what a record holds.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern NativeLayouts.Volume* OpenVolume(NativeLayouts.Volume* p0, NativeLayouts._ssi_volume_info* p1);

    /// <summary>
    /// The bool is marshaled as a single byte (U1) to match a native one-byte bool, instead of the
    /// four-byte Win32 BOOL the marshaler would otherwise use.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern NativeLayouts.ControllerDeviceBuilder* BuildControllerDevice(NativeLayouts.ControllerDeviceBuilder* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void SetDeviceBuilderName(NativeLayouts.ControllerDeviceBuilder* p0, std.NativeRecord68* p1);

    /// <summary>
    /// Its std.ControllerName result has the type that OpenController takes as its second argument.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern std.ControllerName* GetControllerName(NativeLayouts.Controller* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern NativeLayouts.Controller* OpenController(NativeLayouts.Controller* p0, std.ControllerName* p1, NativeLayouts._ssi_controller_info* p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern NativeLayouts.Controller* QueryController(NativeLayouts.Controller* p0, NativeLayouts._ssi_controller_info* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern NativeLayouts.Drive* QueryDrive(NativeLayouts.Drive* p0, NativeLayouts._ssi_drive_info* p1);

    /// <summary>
    /// After the Scsi object, it takes four separate single-byte arguments.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern NativeLayouts.Scsi* SendScsiCommand(NativeLayouts.Scsi* p0, byte p1, byte p2, byte p3, byte p4);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern NativeLayouts.Array* QueryArray(NativeLayouts.Array* p0, NativeLayouts._ssi_array_info* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern ushort GetDeviceStatus(NativeLayouts.DeviceHandle* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int GetIoctlVersion(NativeLayouts.IoctlInterface* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void FillMemory(void* p0, ulong p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void StartPnpListener(NativeLayouts.PnpListener* p0);

    /// <summary>
    /// The GUID is passed by value, not by pointer, and the one-byte U1 return matches a native
    /// bool.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern bool IsPnpListening(NativeLayouts.PnpListener* p0, _GUID p1);

    /// <summary>
    /// Takes storage of its own type, a device handle, a uint, and two pointer-and-size pairs.
    /// GetSynchronousIoctlResult reads its int from the same SynchronousIoctl type.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern NativeLayouts.SynchronousIoctl* InitSynchronousIoctl(NativeLayouts.SynchronousIoctl* p0, NativeLayouts.DeviceHandle* p1, uint p2, void* p3, uint p4, void* p5, uint p6);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int GetSynchronousIoctlResult(NativeLayouts.SynchronousIoctl* p0);

    /// <summary>
    /// Returns the _ssi_guid type that AreGuidsDifferent and AreGuidsEqualReversed compare.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern NativeLayouts._ssi_guid* GetControllerGuid(NativeLayouts.SsiControllerHandle* p0);

    /// <summary>
    /// Takes the same argument list as InitSynchronousIoctl. GetAsynchronousIoctlResult reads from
    /// the AsynchronousIoctl type this call takes as storage.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern NativeLayouts.AsynchronousIoctl* InitAsynchronousIoctl(NativeLayouts.AsynchronousIoctl* p0, NativeLayouts.DeviceHandle* p1, uint p2, void* p3, uint p4, void* p5, uint p6);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int GetAsynchronousIoctlResult(NativeLayouts.AsynchronousIoctl* p0);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void PrintDebugText(sbyte* p0);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void ResetRuntimeState();

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void FlushRuntimeState();

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void __ExceptionPtrCopy(void* p0, void* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void* @new(ulong p0);

    /// <summary>
    /// Sends a null-terminated ANSI string, which is why it takes sbyte*, to an attached debugger.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void OutputDebugStringA(sbyte* p0);

    /// <summary>
    /// __CxxRegisterExceptionObject and __CxxUnregisterExceptionObject are entry points of the C++
    /// exception runtime. __CxxDetectRethrow takes the same kind of exception pointer.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

    /// <summary>
    /// Unlike memcpy, memmove copies correctly when the source and destination ranges overlap. It
    /// returns the destination.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void* memmove(void* p0, void* p1, ulong p2);

    /// <summary>
    /// Allocates p0 elements of p1 bytes each, zero-filled, and returns null when the allocation
    /// fails.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void* calloc(ulong p0, ulong p1);

    /// <summary>
    /// Converts one multibyte character to a wide character, keeping shift state in _Mbstatet
    /// between calls. Consecutive bytes of one string should share a single state object.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern int _Mbrtowc(char* p0, sbyte* p1, ulong p2, _Mbstatet* p3, CodeConversionVector* p4);

    /// <summary>
    /// The two ReleaseBuffer overloads differ only by the trailing ulong argument.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void ReleaseBuffer(void* p0, ulong p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void ReleaseBuffer(void* p0);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void __std_exception_destroy(__std_exception_data* p0);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void** __current_exception_context();

    /// <summary>
    /// terminate and abort both end the process rather than unwinding back to the caller.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void terminate();

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void** __current_exception();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void* _getFiberPtrId();

    /// <summary>
    /// Runs the C runtime's exit-time cleanup without ending the process.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void _cexit();

    /// <summary>
    /// The argument is a wait in milliseconds.
    /// </summary>
    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void Sleep(uint p0);

    [DllImport("", EntryPoint="", SetLastError=true, CallingConvention=CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    internal static extern void abort();

    /// <summary>
    /// Sets up the stack-protection cookie that buffer-overrun checks compare against.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();

    internal static void* @new(ulong size, void* _Where, c.__clr_placement_new_t tag)
    {
        return _Where;
    }

    /// <summary>
    /// Returns the negation of kva applied to the same operands, in the same order.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreGuidsDifferent(NativeLayouts._ssi_guid* lhs, NativeLayouts._ssi_guid* rhs)
    {
        return !kva(lhs, rhs);
    }

    /// <summary>
    /// Passes rhs as kva's sibling kvc's first argument and lhs as its second, the reverse of this
    /// method's own parameter order.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreGuidsEqualReversed(NativeLayouts._ssi_guid* lhs, NativeLayouts._ssi_guid* rhs)
    {
        return kvc(rhs, lhs);
    }

    internal static long GetMaxSizeValue()
    {
        // The result is 9223372036854775807 (2^63 − 1), the largest signed 64-bit value rather
        // than ulong.MaxValue, so a limit taken from it also fits in a long.
        return long.MaxValue;
    }

    internal static ushort GetMaxUShortValue()
    {
        // 65535 is 2^16 − 1, the full range of the ushort that GetDeviceStatus returns.
        return 65535;
    }

    internal static void* @new(ulong _Size, void* _Where)
    {
        return _Where;
    }

    internal static void DestroyExceptionPointer(std.exception_ptr* target)
    {
        // Forwards to the runtime with no null check, so any check a caller needs has to happen
        // before this call.
        __ExceptionPtrDestroy(target);
    }

    [SpecialName]
    internal static std.exception_ptr* AssignExceptionPointer(std.exception_ptr* target, std.exception_ptr* _Rhs)
    {
        // Copies _Rhs into target first, then returns target, so assignments can chain:
        // AssignExceptionPointer(a, AssignExceptionPointer(b, c)) leaves both a and b holding c's
        // value.
        __ExceptionPtrCopy(target, _Rhs);
        return target;
    }

    internal static void* AllocateBytes(ulong _Bytes)
    {
        // Passes the byte count to the allocating @new unchanged, with no rounding or overflow
        // check.
        return @new(_Bytes);
    }

    internal static ulong GetLength(ulong _Len)
    {
        // Returns its argument unchanged; for example, GetLength(12) gives 12.
        return _Len;
    }

    /// <summary>
    /// The body is empty, so resetting, swapping, assigning an allocator and initializing an
    /// iterator all have no effect, and these calls can come in any order.
    /// </summary>
    internal static void ResetContainerBase(std._Container_base0* container)
    {
    }

    internal static void SwapContainerBase(std._Container_base0* container, std._Container_base0* other)
    {
    }

    internal static void AssignContainerAllocator(std._Container_base0* container, std._Fake_allocator* allocator)
    {
    }

    internal static void InitIteratorBase(std._Iterator_base0* iterator, void* container)
    {
    }

    /// <summary>
    /// Always returns null, which agrees with InitIteratorBase recording nothing about a container.
    /// </summary>
    internal static std._Container_base0* GetIteratorContainer(std._Iterator_base0* iterator)
    {
        return null;
    }

    internal static std._Iterator_base12* CopyIteratorBase(std._Iterator_base12* target, std._Iterator_base12* _Right)
    {
        *(long*)target = *(long*)_Right;
        // Exactly the first eight bytes of _Right (one long) are copied into target, and target is
        // returned so the copy can be used inside a larger expression.
        return target;
    }
}
