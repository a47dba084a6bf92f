/*
 * Static pointer helpers for native layout types, all working only through the memory the caller
 * passes in and keeping no state of their own. Most calls return their argument unchanged or
 * recast the same address as another layout type. The rest do one of these: dereference once, swap
 * a stored pointer for a new one, take a stored pointer and zero its slot, write one pointer into
 * an object's first slot, return a fixed size, or forward a release to a routine that takes a
 * shared layout. A Take…Ownership call empties its slot, so any later read of that slot sees a
 * null pointer until something is assigned again. Each Take…Ownership method is followed by a Cast
 * method over the same source type.
 */
using System;
using System.Runtime.InteropServices;
using dll=NativeLayouts;
using std;

internal unsafe partial class Module1
{

/// <summary>
/// Every Pass…Pointer method returns its argument unchanged and reads no memory, so a null argument
/// comes straight back as null.
/// </summary>
internal static dll.LockBlock** PassLockBlockPointer(dll.LockBlock** _Arg) => _Arg;
internal static dll.DigestBlock** PassDigestBlockPointer(dll.DigestBlock** _Arg) => _Arg;
/// <summary>
/// Dereferences exactly once and returns the sbyte pointer stored at _Val; _Val must point to
/// readable memory because there is no null check.
/// </summary>
internal static sbyte* ReadSbytePointer(sbyte** _Val) => *_Val;
internal static sbyte** PassSbytePointer(sbyte** _Arg) => _Arg;
internal static dll.TallyBlock** PassTallyBlockPointer(dll.TallyBlock** _Arg) => _Arg;
internal static dll.SpindleBlock** PassSpindleBlockPointer(dll.SpindleBlock** _Arg) => _Arg;
internal static dll.KnotBlock** PassKnotBlockPointer(dll.KnotBlock** _Arg) => _Arg;
internal static dll.Block80Layout27** PassXhPointer(dll.Block80Layout27** _Arg) => _Arg;
internal static dll.Drive** PassDrivePointer(dll.Drive** _Arg) => _Arg;
internal static std.ib* PassIbPointer(std.ib* _Arg) => _Arg;
internal static dll.xf** PassXfPointer(dll.xf** _Arg) => _Arg;
internal static dll.xd** PassXdPointer(dll.xd** _Arg) => _Arg;
internal static dll.xb** PassXbPointer(dll.xb** _Arg) => _Arg;
internal static dll.BeaconBlock** PassBeaconBlockPointer(dll.BeaconBlock** _Arg) => _Arg;
internal static dll.FilterBlock** PassFilterBlockPointer(dll.FilterBlock** _Arg) => _Arg;
internal static dll.PulseBlock** PassPulseBlockPointer(dll.PulseBlock** _Arg) => _Arg;
internal static dll.SpanBlock** PassSpanBlockPointer(dll.SpanBlock** _Arg) => _Arg;
internal static dll.ReedBlock** PassReedBlockPointer(dll.ReedBlock** _Arg) => _Arg;
internal static dll.Block80Layout25** PassWpPointer(dll.Block80Layout25** _Arg) => _Arg;
internal static dll.Controller** PassControllerPointer(dll.Controller** _Arg) => _Arg;
internal static dll.Array** PassArrayPointer(dll.Array** _Arg) => _Arg;
internal static dll.Volume** PassVolumePointer(dll.Volume** _Arg) => _Arg;
/// <summary>
/// Same signature and body as PassDrivePointer above, so the two can be used interchangeably.
/// </summary>
internal static dll.Drive** PassDriveHandlePointer(dll.Drive** _Arg) => _Arg;

/// <summary>
/// The body is empty, so neither *_Obj nor the object it points to is changed or freed; ReleaseRm
/// and ReleaseRo below behave the same way.
/// </summary>
internal static void ReleaseRk(std.rk** _Obj)
{
    
}

internal static void ReleaseRm(std.rm** _Obj)
{
    
}

internal static void ReleaseRo(std.ro** _Obj)
{
    
}

/// <summary>
/// Writes _This_arg into the first pointer-sized slot of self and returns self, so the object ends
/// up holding just that pointer; the tag argument is never read and only selects this overload, and
/// bytes of self past the first slot are left as they were.
/// </summary>
internal static std.agt* InitAgtFromPointer(std.agt* self, std._Exact_args_t __unnamed000, ushort* _This_arg)
{
    *(ushort**)self = _This_arg;
    return self;
}
/// <summary>
/// Get…Address methods return the same address as void* without reading through it.
/// </summary>
internal static void* GetAcnAddress(std.acn* _It) => _It;
/// <summary>
/// Same store-then-return pattern as InitAgtFromPointer: only the first pointer slot of self is
/// written, and the tag argument is ignored.
/// </summary>
internal static std.agu* InitAguFromPointer(std.agu* self, std._Exact_args_t __unnamed000, ushort* _This_arg)
{
    *(ushort**)self = _This_arg;
    return self;
}
internal static void* GetOgAddress(std.og* _It) => _It;
internal static std.rq** PassRqPointer(std.rq** _Arg) => _Arg;
/// <summary>
/// Stores the guid pointer itself, not a copy of the guid, so the guid must stay valid for as long
/// as self is used.
/// </summary>
internal static std.agw* InitAgwFromGuid(std.agw* self, std._Exact_args_t __unnamed000, dll._ssi_guid* _This_arg)
{
    *(dll._ssi_guid**)self = _This_arg;
    return self;
}
internal static void* GetOiAddress(std.oi* _It) => _It;
internal static std.rs** PassRsPointer(std.rs** _Arg) => _Arg;
internal static void* GetRaAddress(dll.ChannelBlock* _It) => _It;
internal static std.gm* PassGmPointer(std.gm* _Val) => _Val;
internal static void* GetGmAddress(std.gm* _It) => _It;
internal static std.ControllerName* PassNePointer(std.ControllerName* _Arg) => _Arg;
internal static std.acl* PassAclPointer(std.acl* _Arg) => _Arg;
/// <summary>
/// The triple-pointer variants are also plain identity returns; the Read…Pointer methods further
/// down strip one level from these same types.
/// </summary>
internal static dll.Volume*** PassVolumeHandlePointer(dll.Volume*** _Arg) => _Arg;
internal static std.acm* PassAcmPointer(std.acm* _Arg) => _Arg;
internal static dll.Array*** PassArrayHandlePointer(dll.Array*** _Arg) => _Arg;
internal static std.aco* PassAcoPointer(std.aco* _Arg) => _Arg;
internal static dll.Drive*** PassDriveHandleSlot(dll.Drive*** _Arg) => _Arg;
internal static std.oc* PassOcPointer(std.oc* _Arg) => _Arg;
internal static std.hd* PassHdPointer(std.hd* _Arg) => _Arg;
internal static std.hc* PassHcPointer(std.hc* _Arg) => _Arg;

/// <summary>
/// Copies 8 bytes from self into _Obj, treating both slots as 64-bit words; note the argument
/// order, with the destination first and the source second, and that self is left unchanged, so
/// both slots then hold the same pointer.
/// </summary>
internal static void CopyRkPointer(std.rk** _Obj, std.rk** self)
{
    *(long*)_Obj = *(long*)self;
}

/// <summary>
/// Same 8-byte copy as CopyRkPointer, with the destination first.
/// </summary>
internal static void CopyRmPointer(std.rm** _Obj, std.rm** self)
{
    *(long*)_Obj = *(long*)self;
}

/// <summary>
/// Same 8-byte copy again, with the destination first.
/// </summary>
internal static void CopyRoPointer(std.ro** _Obj, std.ro** self)
{
    *(long*)_Obj = *(long*)self;
}

/// <summary>
/// Returns the uint pointer stored at _Val, with no null check on _Val.
/// </summary>
internal static uint* ReadUintPointer(uint** _Val) => *_Val;
internal static dll.DeviceHandle** PassDeviceHandlePointer(dll.DeviceHandle** _Arg) => _Arg;
internal static std._Ref_count_base** PassRefCountBasePointer(std._Ref_count_base** _Arg) => _Arg;
/// <summary>
/// Removes one level of indirection by returning the double pointer stored at _Val; _Val itself
/// must not be null.
/// </summary>
internal static dll.Volume** ReadVolumePointer(dll.Volume*** _Val) => *_Val;
internal static dll.Array** ReadArrayPointer(dll.Array*** _Val) => *_Val;
internal static dll.Drive** ReadDrivePointer(dll.Drive*** _Val) => *_Val;

/// <summary>
/// Reads the current pointer, stores the pointer found at *_New_val (not _New_val itself), and
/// returns the old one. For example, if *_Val holds A and *_New_val holds B, afterwards *_Val holds
/// B, *_New_val still holds B, and A is returned. Plain reads and writes are used, with no
/// interlocked operation.
/// </summary>
internal static std.ro* ExchangeRoPointer(std.ro** _Val, void** _New_val)
{
    var _Old_val=*_Val;
    *_Val=(std.ro*)*_New_val;
    return _Old_val;
}

/// <summary>
/// Same exchange as ExchangeRoPointer: the new value is read through _New_val and the old value is
/// returned.
/// </summary>
internal static std.rm* ExchangeRmPointer(std.rm** _Val, void** _New_val)
{
    var _Old_val=*_Val;
    *_Val=(std.rm*)*_New_val;
    return _Old_val;
}

/// <summary>
/// Same exchange pattern, for rk slots.
/// </summary>
internal static std.rk* ExchangeRkPointer(std.rk** _Val, void** _New_val)
{
    var _Old_val=*_Val;
    *_Val=(std.rk*)*_New_val;
    return _Old_val;
}

/// <summary>
/// Same exchange pattern; the caller receives the previous ThreadBlock pointer and is responsible
/// for whatever happens to it next.
/// </summary>
internal static dll.ThreadBlock* ExchangeThreadBlockPointer(dll.ThreadBlock** _Val, void** _New_val)
{
    var _Old_val=*_Val;
    *_Val=(dll.ThreadBlock*)*_New_val;
    return _Old_val;
}

/// <summary>
/// Same exchange pattern, for WindowBlock slots.
/// </summary>
internal static dll.WindowBlock* ExchangeWindowBlockPointer(dll.WindowBlock** _Val, void** _New_val)
{
    var _Old_val=*_Val;
    *_Val=(dll.WindowBlock*)*_New_val;
    return _Old_val;
}

/// <summary>
/// Same exchange pattern, for MailboxBlock slots.
/// </summary>
internal static dll.MailboxBlock* ExchangeMailboxBlockPointer(dll.MailboxBlock** _Val, void** _New_val)
{
    var _Old_val=*_Val;
    *_Val=(dll.MailboxBlock*)*_New_val;
    return _Old_val;
}

internal static std.sj* PassSjPointer(std.sj* _Arg) => _Arg;

/// <summary>
/// Exchanges only the pointer to the guid, never the guid bytes themselves.
/// </summary>
internal static dll._ssi_guid* ExchangeGuidPointer(dll._ssi_guid** _Val, void** _New_val)
{
    var _Old_val=*_Val;
    *_Val=(dll._ssi_guid*)*_New_val;
    return _Old_val;
}

internal static dll._ssi_migration_descriptor* PassMigrationDescriptor(dll._ssi_migration_descriptor* _Arg) => _Arg;

/// <summary>
/// Swaps the two bytes through a temporary. With *_Left = 3 and *_Right = 7, tmp becomes 3, *_Left
/// becomes 7, and *_Right becomes 3. If both pointers are the same address, the value stays
/// unchanged because tmp holds the original.
/// </summary>
internal static void SwapSbyteValues(sbyte* _Left, sbyte* _Right)
{
    var _Tmp=*_Left;
    *_Left=*_Right;
    *_Right=_Tmp;
}

/// <summary>
/// Empty body: calling it has no effect on self.
/// </summary>
internal static void ReleaseAwk(std.awk* self)
{
    
}

/// <summary>
/// Only when _Dealloc is true does it pass self and the size 16 to delete; when it is false,
/// nothing happens. The U1 marshalling makes the flag a one-byte value, and _Block only receives
/// self for that call.
/// </summary>
internal static void DeallocateAwm(std.awm* self, [MarshalAs(UnmanagedType.U1)]bool _Dealloc)
{
    if(_Dealloc)
    {
        void* _Block;
        delete(_Block=self,16);
    }
}

/// <summary>
/// Same conditional release as DeallocateAwm, also with size 16.
/// </summary>
internal static void DeallocateAwn(std.awn* self, [MarshalAs(UnmanagedType.U1)]bool _Dealloc)
{
    if(_Dealloc)
    {
        void* _Block;
        delete(_Block=self,16);
    }
}

/// <summary>
/// The Get…Size methods return a fixed constant and never read self, so they give the same result
/// for any pointer, including null.
/// </summary>
internal static uint GetAwpSize(dll.awp* self)=>278552;

internal static uint GetAwqSize(dll.awq* self)=>278564;

internal static uint GetAwrSize(dll.awr* self)=>295008;

internal static uint GetAwsSize(dll.aws* self)=>295012;

internal static uint GetAwtSize(dll.awt* self)=>278572;

/// <summary>
/// Reads the pointer stored at the start of self, writes eight zero bytes over that slot, and
/// returns the old pointer. The caller then holds the only copy that came from this slot. For
/// example, if the slot holds P, the first call returns P and a second call returns null.
/// </summary>
internal static dll.PortBlock* TakePortBlockOwnership(std.auc* self)
{
    var __Tmp = *(dll.PortBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

/// <summary>
/// Cast…Pointer methods reinterpret the same address as another layout type, with no offset and no
/// read.
/// </summary>
internal static std.avs* CastAucPointer(std.auc* self) => (std.avs*) self;

/// <summary>
/// Same take-and-zero step as TakePortBlockOwnership; because the slot is zeroed, no release
/// reached through self will see the RingBlock afterwards.
/// </summary>
internal static dll.RingBlock* TakeRingBlockOwnership(std.aue* self)
{
    var __Tmp = *(dll.RingBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.avu* CastAuePointer(std.aue* self) => (std.avu*) self;

internal static uint GetAwuSize(dll.awu* self)=>278532;

/// <summary>
/// Same take-and-zero step; it is the counterpart of AssignAugFromAuh further down, which stores a
/// LaneBlock pointer into the same kind of slot.
/// </summary>
internal static dll.LaneBlock* TakeLaneBlockOwnership(std.aug* self)
{
    var __Tmp = *(dll.LaneBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.avw* CastAugPointer(std.aug* self) => (std.avw*) self;

/// <summary>
/// Same take-and-zero step; AssignAuiFromAuj further down refills this kind of slot.
/// </summary>
internal static dll.SocketBlock* TakeSocketBlockOwnership(std.aui* self)
{
    var __Tmp = *(dll.SocketBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.avy* CastAuiPointer(std.aui* self) => (std.avy*) self;

internal static uint GetAwvSize(dll.awv* self)=>278568;

internal static uint GetAwwSize(dll.aww* self)=>278544;

internal static uint GetAwxSize(dll.awx* self)=>278536;

internal static uint GetAwySize(dll.awy* self)=>278540;

internal static uint GetAwzSize(dll.awz* self)=>278548;

internal static uint GetAxaSize(dll.axa* self)=>278560;

/// <summary>
/// The source type here is a NativeRecord layout rather than a three-letter one, but the
/// take-and-zero steps are the same.
/// </summary>
internal static dll.MaskBlock* TakeMaskBlockOwnership(std.NativeRecord06* self)
{
    var __Tmp = *(dll.MaskBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.aic* CastAflPointer(std.NativeRecord06* self) => (std.aic*) self;

internal static dll.aig* TakeAfkOwnership(std.afk* self)
{
    var __Tmp = *(dll.aig**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.aif* CastAfkPointer(std.afk* self) => (std.aif*) self;

internal static dll.CommandBlock* TakeCommandBlockOwnership(std.afj* self)
{
    var __Tmp = *(dll.CommandBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.aii* CastAfjPointer(std.afj* self) => (std.aii*) self;

internal static dll.TokenBlock* TakeTokenBlockOwnership(std.afi* self)
{
    var __Tmp = *(dll.TokenBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.ail* CastAfiPointer(std.afi* self) => (std.ail*) self;

internal static dll.SignalBlock* TakeSignalBlockOwnership(std.afh* self)
{
    var __Tmp = *(dll.SignalBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.aio* CastAfhPointer(std.afh* self) => (std.aio*) self;

internal static dll.LedgerBlock* TakeLedgerBlockOwnership(std.NativeRecord14* self)
{
    var __Tmp = *(dll.LedgerBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.air* CastAfgPointer(std.NativeRecord14* self) => (std.air*) self;

internal static dll.SectorBlock* TakeSectorBlockOwnership(std.aff* self)
{
    var __Tmp = *(dll.SectorBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.aiu* CastAffPointer(std.aff* self) => (std.aiu*) self;

/// <summary>
/// Same take-and-zero step, returning the stored pointer typed as Block80Layout24.
/// </summary>
internal static dll.Block80Layout24* TakeAfeOwnership(std.NativeRecord50* self)
{
    var __Tmp = *(dll.Block80Layout24**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.aix* CastAfePointer(std.NativeRecord50* self) => (std.aix*) self;

internal static dll.WickBlock* TakeWickBlockOwnership(std.NativeRecord44* self)
{
    var __Tmp = *(dll.WickBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.aja* CastAfdPointer(std.NativeRecord44* self) => (std.aja*) self;

internal static dll.HatchBlock* TakeHatchBlockOwnership(std.NativeRecord32* self)
{
    var __Tmp = *(dll.HatchBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.ajd* CastAfcPointer(std.NativeRecord32* self) => (std.ajd*) self;

internal static dll.SampleBlock* TakeSampleBlockOwnership(std.NativeRecord28* self)
{
    var __Tmp = *(dll.SampleBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.ajg* CastAfbPointer(std.NativeRecord28* self) => (std.ajg*) self;

internal static dll.RelayBlock* TakeRelayBlockOwnership(std.NativeRecord22* self)
{
    var __Tmp = *(dll.RelayBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.ajj* CastAfaPointer(std.NativeRecord22* self) => (std.ajj*) self;

internal static dll.SpoolBlock* TakeSpoolBlockOwnership(std.NativeRecord20* self)
{
    var __Tmp = *(dll.SpoolBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.ajm* CastAezPointer(std.NativeRecord20* self) => (std.ajm*) self;

internal static dll.ajq* TakeAeyOwnership(std.aey* self)
{
    var __Tmp = *(dll.ajq**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.ajp* CastAeyPointer(std.aey* self) => (std.ajp*) self;

internal static dll.ajt* TakeAexOwnership(std.aex* self)
{
    var __Tmp = *(dll.ajt**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.ajs* CastAexPointer(std.aex* self) => (std.ajs*) self;

internal static dll.ajw* TakeAewOwnership(std.aew* self)
{
    var __Tmp = *(dll.ajw**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.ajv* CastAewPointer(std.aew* self) => (std.ajv*) self;

internal static dll.ProbeBlock* TakeProbeBlockOwnership(std.NativeRecord10* self)
{
    var __Tmp = *(dll.ProbeBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.ajy* CastAevPointer(std.NativeRecord10* self) => (std.ajy*) self;

internal static dll.GateBlock* TakeGateBlockOwnership(std.aeu* self)
{
    var __Tmp = *(dll.GateBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.akb* CastAeuPointer(std.aeu* self) => (std.akb*) self;

internal static dll.SlotBlock* TakeSlotBlockOwnership(std.NativeRecord02* self)
{
    var __Tmp = *(dll.SlotBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.ake* CastAetPointer(std.NativeRecord02* self) => (std.ake*) self;

internal static dll.LatchBlock* TakeLatchBlockOwnership(std.NativeRecord04* self)
{
    var __Tmp = *(dll.LatchBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.akh* CastAesPointer(std.NativeRecord04* self) => (std.akh*) self;

/// <summary>
/// Same take-and-zero step, returning the stored pointer typed as Block80Layout26.
/// </summary>
internal static dll.Block80Layout26* TakeAerOwnership(std.NativeRecord52* self)
{
    var __Tmp = *(dll.Block80Layout26**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.akk* CastAerPointer(std.NativeRecord52* self) => (std.akk*) self;

internal static dll.ArcBlock* TakeArcBlockOwnership(std.NativeRecord42* self)
{
    var __Tmp = *(dll.ArcBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.akn* CastAeqPointer(std.NativeRecord42* self) => (std.akn*) self;

internal static dll.PrismBlock* TakePrismBlockOwnership(std.NativeRecord40* self)
{
    var __Tmp = *(dll.PrismBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.akq* CastAepPointer(std.NativeRecord40* self) => (std.akq*) self;

internal static dll.GlyphBlock* TakeGlyphBlockOwnership(std.NativeRecord30* self)
{
    var __Tmp = *(dll.GlyphBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.akt* CastAeoPointer(std.NativeRecord30* self) => (std.akt*) self;

internal static dll.MeterBlock* TakeMeterBlockOwnership(std.NativeRecord26* self)
{
    var __Tmp = *(dll.MeterBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.akw* CastAenPointer(std.NativeRecord26* self) => (std.akw*) self;

internal static dll.StreamBlock* TakeStreamBlockOwnership(std.NativeRecord24* self)
{
    var __Tmp = *(dll.StreamBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.akz* CastAemPointer(std.NativeRecord24* self) => (std.akz*) self;

internal static dll.ZoneBlock* TakeZoneBlockOwnership(std.NativeRecord18* self)
{
    var __Tmp = *(dll.ZoneBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.alc* CastAelPointer(std.NativeRecord18* self) => (std.alc*) self;

internal static dll.BridgeBlock* TakeBridgeBlockOwnership(std.aek* self)
{
    var __Tmp = *(dll.BridgeBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.alf* CastAekPointer(std.aek* self) => (std.alf*) self;

internal static dll.StatusBlock* TakeStatusBlockOwnership(std.aej* self)
{
    var __Tmp = *(dll.StatusBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.ali* CastAejPointer(std.aej* self) => (std.ali*) self;

internal static dll.EventBlock* TakeEventBlockOwnership(std.aei* self)
{
    var __Tmp = *(dll.EventBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.all* CastAeiPointer(std.aei* self) => (std.all*) self;

/// <summary>
/// Same take-and-zero step; the returned type comes from the dll namespace while the slot owner
/// comes from std.
/// </summary>
internal static dll.alp* TakeAehOwnership(std.aeh* self)
{
    var __Tmp = *(dll.alp**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.alo* CastAehPointer(std.aeh* self) => (std.alo*) self;

internal static dll.als* TakeAegOwnership(std.aeg* self)
{
    var __Tmp = *(dll.als**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.alr* CastAegPointer(std.aeg* self) => (std.alr*) self;

internal static dll.alv* TakeAefOwnership(std.aef* self)
{
    var __Tmp = *(dll.alv**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.alu* CastAefPointer(std.aef* self) => (std.alu*) self;

internal static dll.JournalBlock* TakeJournalBlockOwnership(std.NativeRecord12* self)
{
    var __Tmp = *(dll.JournalBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.alx* CastAeePointer(std.NativeRecord12* self) => (std.alx*) self;

internal static dll.RegionBlock* TakeRegionBlockOwnership(std.NativeRecord16* self)
{
    var __Tmp = *(dll.RegionBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.ama* CastAedPointer(std.NativeRecord16* self) => (std.ama*) self;

internal static dll.CradleBlock* TakeCradleBlockOwnership(std.NativeRecord34* self)
{
    var __Tmp = *(dll.CradleBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.amd* CastAecPointer(std.NativeRecord34* self) => (std.amd*) self;

internal static dll.ScopeBlock* TakeScopeBlockOwnership(std.NativeRecord08* self)
{
    var __Tmp = *(dll.ScopeBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.amg* CastAebPointer(std.NativeRecord08* self) => (std.amg*) self;

internal static dll.CursorBlock* TakeCursorBlockOwnership(std.aea* self)
{
    var __Tmp = *(dll.CursorBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.amj* CastAeaPointer(std.aea* self) => (std.amj*) self;

internal static dll.NookBlock* TakeNookBlockOwnership(std.NativeRecord48* self)
{
    var __Tmp = *(dll.NookBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.amm* CastAdzPointer(std.NativeRecord48* self) => (std.amm*) self;

internal static dll.QuillBlock* TakeQuillBlockOwnership(std.NativeRecord38* self)
{
    var __Tmp = *(dll.QuillBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.amp* CastAdyPointer(std.NativeRecord38* self) => (std.amp*) self;

/// <summary>
/// Same take-and-zero step for a VaultBlock slot.
/// </summary>
internal static dll.VaultBlock* TakeVaultBlockOwnership(std.NativeRecord36* self)
{
    var __Tmp = *(dll.VaultBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.ams* CastAdxPointer(std.NativeRecord36* self) => (std.ams*) self;

internal static dll.FrameBlock* TakeFrameBlockOwnership(std.adv* self)
{
    var __Tmp = *(dll.FrameBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.amy* CastAdvPointer(std.adv* self) => (std.amy*) self;

internal static dll.RouteBlock* TakeRouteBlockOwnership(std.NativeRecord07* self)
{
    var __Tmp = *(dll.RouteBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.anb* CastAduPointer(std.NativeRecord07* self) => (std.anb*) self;

internal static dll.ang* TakeAdtOwnership(std.adt* self)
{
    var __Tmp = *(dll.ang**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.anf* CastAdtPointer(std.adt* self) => (std.anf*) self;

internal static dll.QueryBlock* TakeQueryBlockOwnership(std.adr* self)
{
    var __Tmp = *(dll.QueryBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.ani* CastAdrPointer(std.adr* self) => (std.ani*) self;

internal static dll.PacketBlock* TakePacketBlockOwnership(std.adq* self)
{
    var __Tmp = *(dll.PacketBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.anl* CastAdqPointer(std.adq* self) => (std.anl*) self;

internal static dll.BufferBlock* TakeBufferBlockOwnership(std.adp* self)
{
    var __Tmp = *(dll.BufferBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.ano* CastAdpPointer(std.adp* self) => (std.ano*) self;

internal static dll.TicketBlock* TakeTicketBlockOwnership(std.NativeRecord15* self)
{
    var __Tmp = *(dll.TicketBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.anr* CastAdoPointer(std.NativeRecord15* self) => (std.anr*) self;

internal static dll.ClusterBlock* TakeClusterBlockOwnership(std.adn* self)
{
    var __Tmp = *(dll.ClusterBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.anu* CastAdnPointer(std.adn* self) => (std.anu*) self;

internal static dll.ClockBlock* TakeClockBlockOwnership(std.NativeRecord11* self)
{
    var __Tmp = *(dll.ClockBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.anx* CastAdmPointer(std.NativeRecord11* self) => (std.anx*) self;

/// <summary>
/// Same take-and-zero step; the PoolBlock it returns is the type that ReleaseAobAsArg later
/// forwards to nxf.
/// </summary>
internal static dll.PoolBlock* TakePoolBlockOwnership(std.NativeRecord01* self)
{
    var __Tmp = *(dll.PoolBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.aoa* CastAdlPointer(std.NativeRecord01* self) => (std.aoa*) self;

internal static dll.VectorBlock* TakeVectorBlockOwnership(std.NativeRecord05* self)
{
    var __Tmp = *(dll.VectorBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.aof* CastAdjPointer(std.NativeRecord05* self) => (std.aof*) self;

internal static dll.ShardBlock* TakeShardBlockOwnership(std.NativeRecord13* self)
{
    var __Tmp = *(dll.ShardBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.aoi* CastAdiPointer(std.NativeRecord13* self) => (std.aoi*) self;

internal static dll.GrantBlock* TakeGrantBlockOwnership(std.NativeRecord09* self)
{
    var __Tmp = *(dll.GrantBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.aon* CastAdgPointer(std.NativeRecord09* self) => (std.aon*) self;

internal static dll.OasisBlock* TakeOasisBlockOwnership(std.NativeRecord49* self)
{
    var __Tmp = *(dll.OasisBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.aos* CastAdePointer(std.NativeRecord49* self) => (std.aos*) self;

/// <summary>
/// This is the last take-and-zero pair; the CanopyBlock it returns is the type ReleaseAowAsAti
/// forwards to olh.
/// </summary>
internal static dll.CanopyBlock* TakeCanopyBlockOwnership(std.NativeRecord47* self)
{
    var __Tmp = *(dll.CanopyBlock**)self;
    *(long*)self=0;
    return __Tmp;
}

internal static std.aov* CastAdcPointer(std.NativeRecord47* self) => (std.aov*) self;
/// <summary>
/// Casts from one source type to different targets: an ol address can be viewed as rl or as sp, and
/// ou, ov, atj, atk and atl also cast to sp.
/// </summary>
internal static std.rl* CastOlToRl(std.ol* self) => (std.rl*) self;
internal static std.sp* CastOlToSp(std.ol* self) => (std.sp*) self;
internal static std.sk* PassSkPointer(std.sk* self) => self;
internal static std.sp* CastOuToSp(std.ou* self) => (std.sp*) self;
internal static std.sq* PassSqPointer(std.sq* self) => self;
internal static std.rp* CastOvToRp(std.ov* self) => (std.rp*) self;
internal static std.sp* CastOvToSp(std.ov* self) => (std.sp*) self;
internal static std.sr* PassSrPointer(std.sr* self) => self;

/// <summary>
/// Passes pDesc together with the first 64-bit word of self, by value, to qla, and then returns
/// pDesc as void*; self is only read.
/// </summary>
internal static void* WriteEventDescriptor(ni* self, _EVENT_DATA_DESCRIPTOR* pDesc)
{
    qla(pDesc, *(long*)self);
    return (void*)pDesc;
}
/// <summary>
/// Reads the pointer stored at the start of self and adds 32 bytes to it, returning an address
/// without reading there. If the stored pointer is null, the result is address 32, not null.
/// </summary>
internal static std.oi* OffsetNcByHeader(std.nc* self) => (std.oi*)(*(byte**)self+32);

/// <summary>
/// Recasts the block to Block80Layout52 and forwards it to ojv. ReleaseAmwAsAsy and ReleaseAufAsAsy
/// do the same, so three block types share this path.
/// </summary>
internal static void ReleaseAudAsAsy(dll.PortBlock* self)
{
    ojv((dll.Block80Layout52*)self);
}

internal static void ReleaseAmwAsAsy(dll.BastionBlock* self)
{
    ojv((dll.Block80Layout52*)self);
}

internal static void ReleaseAufAsAsy(dll.RingBlock* self)
{
    ojv((dll.Block80Layout52*)self);
}

/// <summary>
/// Recasts the block to Block80Layout53 and forwards it to olh, as the next two methods also do for
/// CanopyBlock and SocketBlock.
/// </summary>
internal static void ReleaseAuhAsAti(dll.LaneBlock* self)
{
    olh((dll.Block80Layout53*)self);
}

internal static void ReleaseAowAsAti(dll.CanopyBlock* self)
{
    olh((dll.Block80Layout53*)self);
}

internal static void ReleaseAujAsAti(dll.SocketBlock* self)
{
    olh((dll.Block80Layout53*)self);
}

/// <summary>
/// Recasts the block to Block80Layout61 and forwards it to nxf; ReleaseAhoAsArg sends ThreadBlock
/// the same way.
/// </summary>
internal static void ReleaseAobAsArg(dll.PoolBlock* self)
{
    nxf((dll.Block80Layout61*)self);
}

/// <summary>
/// Recasts the block to Block80Layout60 and forwards it to ogv; ReleaseAkcAsAse does the same for
/// GateBlock.
/// </summary>
internal static void ReleaseAkfAsAse(dll.SlotBlock* self)
{
    ogv((dll.Block80Layout60*)self);
}

internal static void ReleaseAkcAsAse(dll.GateBlock* self)
{
    ogv((dll.Block80Layout60*)self);
}

internal static void ReleaseAhoAsArg(dll.ThreadBlock* self)
{
    nxf((dll.Block80Layout61*)self);
}
internal static std.oi* PassOiPointer(std.oi*_Val) => _Val;

/// <summary>
/// Adds _Pos to the base pointer stored in self as a raw byte offset with no scaling, so _Pos 3
/// gives base+3. There is no bounds check.
/// </summary>
internal static dll.ssi_event_type* OffsetAdsByPosition(std.NativeRecord64* self, ulong _Pos)
{
    return (dll.ssi_event_type*)(*(byte**)self+_Pos);
}

/// <summary>
/// Scales _Pos by 16 before adding it, so elements are stepped in 16-byte units. For example, _Pos
/// 3 gives base+48 and _Pos 0 gives the base itself. There is no bounds check.
/// </summary>
internal static dll._ssi_guid* OffsetOaByPosition(std.NativeRecord60* self, ulong _Pos)
{
    return (dll._ssi_guid*)(*(byte**)self+_Pos*16);
}
internal static std.sp* CastAtjToSp(std.atj* self) => (std.sp*) self;
internal static std.sp* CastAtkToSp(std.atk* self) => (std.sp*) self;
internal static std.sp* CastAtlToSp(std.atl* self) => (std.sp*) self;
/// <summary>
/// Two different source layouts, NativeRecord66 and aqx, are both viewed as aqs at the same
/// address.
/// </summary>
internal static std.aqs* CastAhnToAqs(std.NativeRecord66* self) => (std.aqs*) self;
internal static std.aqs* CastAqxToAqs(std.aqx* self) => (std.aqs*) self;
/// <summary>
/// Returns self and never reads _Al.
/// </summary>
internal static std.ada* PassAdaWithAllocator(std.ada* self, std.ada*_Al) => self;

internal static std.aov* PassAovPointer(std.aov* _Arg) => _Arg;

/// <summary>
/// Copies the 8-byte pointer stored at _Val2 into the first slot of self; the tag and _Val1 are not
/// read. _Val2 is not cleared, so both slots hold the same CanopyBlock pointer afterwards.
/// </summary>
internal static std.aou* InitAouFromAow(std.aou* self, std._One_then_variadic_args_t __unnamed000, std.aov* _Val1, dll.CanopyBlock** _Val2)
{
    *(long*)self=*(long*)_Val2;
    return self;
}

internal static std.anx* PassAnxPointer(std.anx* _Arg) => _Arg;

/// <summary>
/// Same copy as InitAouFromAow: the ClockBlock pointer is duplicated into self, and _Val2 keeps its
/// copy.
/// </summary>
internal static std.anw* InitAnwFromAny(std.anw* self, std._One_then_variadic_args_t __unnamed000, std.anx* _Val1, dll.ClockBlock** _Val2)
{
    *(long*)self=*(long*)_Val2;
    return self;
}

internal static std.anu* PassAnuPointer(std.anu* _Arg) => _Arg;

/// <summary>
/// Same copy: the ClusterBlock pointer at _Val2 is duplicated into self, and _Val1 is unused.
/// </summary>
internal static std.ant* InitAntFromAnv(std.ant* self, std._One_then_variadic_args_t __unnamed000, std.anu* _Val1, dll.ClusterBlock** _Val2)
{
    *(long*)self=*(long*)_Val2;
    return self;
}

internal static dll.DeviceHandle** PassDeviceHandleSlot(dll.DeviceHandle** _Arg) => _Arg;

internal static dll.ssi_scope_type* PassScopeType(dll.ssi_scope_type* _Arg) => _Arg;

internal static uint* PassUintPointer(uint* _Arg) => _Arg;

/// <summary>
/// Stores _Ptr into the first slot of self and returns self. The previous value is overwritten, and
/// nothing is called on it.
/// </summary>
internal static std.yo* AssignYoFromYp(std.yo* self, dll.MarkerBlock* _Ptr)
{
    *(dll.MarkerBlock**)self=_Ptr;
    return self;
}

/// <summary>
/// Same assignment; the old SocketBlock pointer, if any, is overwritten without any call being made
/// on it.
/// </summary>
internal static std.aui* AssignAuiFromAuj(std.aui* self, dll.SocketBlock* _Ptr)
{
    *(dll.SocketBlock**)self=_Ptr;
    return self;
}

internal static std.avy* PassAvyPointer(std.avy* _Arg) => _Arg;

/// <summary>
/// aou is also filled from a SocketBlock slot here and from a LaneBlock slot below, in each case by
/// copying 8 bytes from _Val2.
/// </summary>
internal static std.aou* InitAouFromAuj(std.aou* self, std._One_then_variadic_args_t __unnamed000, std.avy* _Val1, dll.SocketBlock** _Val2)
{
    *(long*)self=*(long*)_Val2;
    return self;
}

/// <summary>
/// Same assignment; it fills the kind of slot that TakeLaneBlockOwnership later empties.
/// </summary>
internal static std.aug* AssignAugFromAuh(std.aug* self, dll.LaneBlock* _Ptr)
{
    *(dll.LaneBlock**)self=_Ptr;
    return self;
}

internal static std.avw* PassAvwPointer(std.avw* _Arg) => _Arg;

/// <summary>
/// Same 8-byte copy into aou, leaving the LaneBlock pointer at _Val2 in place.
/// </summary>
internal static std.aou* InitAouFromAuh(std.aou* self, std._One_then_variadic_args_t __unnamed000, std.avw* _Val1, dll.LaneBlock** _Val2)
{
    *(long*)self=*(long*)_Val2;
    return self;
}

/// <summary>
/// Returns the request pointer unchanged; the request contents are neither read nor validated.
/// </summary>
internal static dll._ssi_set_read_patrol_policy_request* PassReadPatrolPolicyRequest(dll._ssi_set_read_patrol_policy_request* _Arg) => _Arg;

/// <summary>
/// Stores the ForgeBlock pointer into the NativeRecord37 slot and returns self, so calls can be
/// chained.
/// </summary>
internal static std.NativeRecord37* AssignYmFromYn(std.NativeRecord37* self, dll.ForgeBlock* _Ptr)
{
    *(dll.ForgeBlock**)self=_Ptr;
    return self;
}

internal static dll._ssi_set_rohi_policy_request* PassRohiPolicyRequest(dll._ssi_set_rohi_policy_request* _Arg) => _Arg;

internal static std.NativeRecord39* AssignYkFromYl(std.NativeRecord39* self, dll.MantleBlock* _Ptr)
{
    *(dll.MantleBlock**)self=_Ptr;
    return self;
}

/// <summary>
/// Refills the kind of slot that TakeOasisBlockOwnership empties.
/// </summary>
internal static std.NativeRecord49* AssignAdeFromAot(std.NativeRecord49* self, dll.OasisBlock* _Ptr)
{
    *(dll.OasisBlock**)self=_Ptr;
    return self;
}

internal static std.aos* PassAosPointer(std.aos* _Arg) => _Arg;

/// <summary>
/// Copies the OasisBlock pointer from _Val2 into self, so both slots then hold the same pointer.
/// </summary>
internal static std.aor* InitAorFromAot(std.aor* self, std._One_then_variadic_args_t __unnamed000, std.aos* _Val1, dll.OasisBlock** _Val2)
{
    *(long*)self=*(long*)_Val2;
    return self;
}

/// <summary>
/// Identical to PassScopeType above.
/// </summary>
internal static dll.ssi_scope_type* PassScopeTypeAlt(dll.ssi_scope_type* _Arg) => _Arg;

/// <summary>
/// Stores the MailboxBlock pointer and returns self; compare ExchangeMailboxBlockPointer, which
/// also hands back the old value.
/// </summary>
internal static std.adf* AssignAdfFromAhq(std.adf* self, dll.MailboxBlock* _Ptr)
{
    *(dll.MailboxBlock**)self=_Ptr;
    return self;
}

/// <summary>
/// Refills the kind of slot that TakeGrantBlockOwnership empties.
/// </summary>
internal static std.NativeRecord09* AssignAdgFromAoo(std.NativeRecord09* self, dll.GrantBlock* _Ptr)
{
    *(dll.GrantBlock**)self=_Ptr;
    return self;
}

internal static std.aon* PassAonPointer(std.aon* _Arg) => _Arg;

/// <summary>
/// Copies the GrantBlock pointer from _Val2 into self without clearing _Val2.
/// </summary>
internal static std.aom* InitAomFromAoo(std.aom* self, std._One_then_variadic_args_t __unnamed000, std.aon* _Val1, dll.GrantBlock** _Val2)
{
    *(long*)self=*(long*)_Val2;
    return self;
}

internal static dll._ssi_set_volatile_write_cache_on_array_request* PassVolatileWriteCacheRequest(dll._ssi_set_volatile_write_cache_on_array_request* _Arg) => _Arg;

/// <summary>
/// Stores the TetherBlock pointer into the first slot and returns self.
/// </summary>
internal static std.NativeRecord35* AssignYhFromYi(std.NativeRecord35* self, dll.TetherBlock* _Ptr)
{
    *(dll.TetherBlock**)self=_Ptr;
    return self;
}

/// <summary>
/// Same as PassUintPointer: the uint pointer is returned unchanged.
/// </summary>
internal static uint* PassUintSlot(uint* _Arg) => _Arg;
}
