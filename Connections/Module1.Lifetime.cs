/*
 * Supplies pointer-level helpers over native memory layouts: ownership moves between
 * single-pointer records, zero checks that turn an int result into a bool, pointer swaps and
 * pass-through forwards, overflow checks before byte-count multiplication, and destroy-then-free
 * routines for 80-byte blocks. The record types are handled as one 64-bit pointer in their first
 * eight bytes, read and written through long or ulong casts rather than through named fields. A
 * block's life runs through these helpers in turn: a MoveAssignHandle method moves its pointer
 * into a new owner and clears the old one, and later a DestroyNode method reads the stored
 * pointer, runs the matching DestroyBlock routine on the contents and gives the 80 bytes back to
 * delete. Several methods do nothing, and many simply return the pointer they receive.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal unsafe partial class Module1
{
    /// <summary>
    /// Turns the int at *result into a bool: 0 gives false and any other value gives true, so 1, -1
    /// and 42 all give true. Only *result decides the outcome; the closure pointer is not read.
    /// ResultToBool2 to ResultToBool14 repeat this test over other closure layouts.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ResultToBool1(NativeLayouts.Block80Layout77* closure, int* result)
    {
        // Set on both branches below, so it always holds a value when returned.
        bool value;

        if (*result == 0) 
        {
            value = false;
        }
        else 
        {
            value = true;
        }

        return value;
    }

    /// <summary>
    /// Moves ownership of one block pointer from _Right to target, the way a move assignment of a
    /// single-pointer owner behaves. Both records are read and written only in their first eight
    /// bytes. The old pointer in target is simply overwritten; nothing in this method destroys the
    /// block it pointed to.
    /// </summary>
    internal static std.NativeRecord27* MoveAssignHandle1(std.NativeRecord27* target, std.NativeRecord27* _Right)
    {
        NativeLayouts.DigestBlock* pointer;

        // The source pointer is read before _Right is cleared. With this order, passing the same
        // record as target and _Right leaves it unchanged: the value is read, the slot is zeroed,
        // then the same value is written back.
        pointer = (NativeLayouts.DigestBlock*)*(long*)_Right;
        *(long*)_Right = 0L;
        *(long*)target = (long)pointer;
        // Returns target so the caller can chain further use of the record, as an assignment
        // operator does.
        return target;
    }

    /// <summary>
    /// Same zero test as ResultToBool1, for a different closure layout: a result of 0 gives false,
    /// anything else true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ResultToBool2(NativeLayouts.Block80Layout79* closure, int* result)
    {
        bool value;

        if (*result == 0) 
        {
            value = false;
        }
        else 
        {
            value = true;
        }

        return value;
    }

    /// <summary>
    /// Forwards the byte range [_First, _Last) and the destination to CopyBytesCore, and passes its
    /// returned pointer straight back.
    /// </summary>
    internal static sbyte* CopyBytesRange(sbyte* _First, sbyte* _Last, sbyte* _Dest)
    {
        return Module1.CopyBytesCore(_First, _Last, _Dest);
    }

    /// <summary>
    /// Reads the byte pointer stored in the iterator slot at _It and returns it.
    /// </summary>
    internal static sbyte* BytePointerDeref(sbyte** _It)
    {
        return *_It;
    }

    /// <summary>
    /// Treats both arguments as slots holding byte pointers and subtracts their values, so the
    /// result is a count of bytes. For example, stored addresses 0x1000 and 0x1010 give 16. If
    /// _Last holds the lower address the result is negative.
    /// </summary>
    internal static long BytePointerDistance(sbyte** _First, sbyte** _Last)
    {
        return *(long*)_Last - *(long*)_First;
    }

    /// <summary>
    /// Reads the byte pointer held in *_It and returns it, as BytePointerDeref does.
    /// </summary>
    internal static sbyte* BytePointerPeek(sbyte** _It, long _Off)
    {
        return *_It;
    }

    /// <summary>
    /// Same read, clear, write ownership move as MoveAssignHandle1, for a record that holds a
    /// TallyBlock pointer.
    /// </summary>
    internal static std.NativeRecord31* MoveAssignHandle2(std.NativeRecord31* target, std.NativeRecord31* _Right)
    {
        NativeLayouts.TallyBlock* pointer;

        // Read first so that clearing _Right cannot lose the value, even when both arguments are
        // the same record.
        pointer = (NativeLayouts.TallyBlock*)*(long*)_Right;
        *(long*)_Right = 0L;
        *(long*)target = (long)pointer;
        return target;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ResultToBool3(NativeLayouts.Block80Layout83* closure, int* result)
    {
        bool value;

        if (*result == 0) 
        {
            value = false;
        }
        else 
        {
            value = true;
        }

        return value;
    }

    /// <summary>
    /// Moves a SpindleBlock pointer from _Right into target and zeroes _Right; target's old pointer
    /// is overwritten without being released.
    /// </summary>
    internal static std.NativeRecord41* MoveAssignHandle3(std.NativeRecord41* target, std.NativeRecord41* _Right)
    {
        NativeLayouts.SpindleBlock* pointer;

        pointer = (NativeLayouts.SpindleBlock*)*(long*)_Right;
        *(long*)_Right = 0L;
        *(long*)target = (long)pointer;
        return target;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ResultToBool4(NativeLayouts.Block80Layout95* closure, int* result)
    {
        bool value;

        if (*result == 0) 
        {
            value = false;
        }
        else 
        {
            value = true;
        }

        return value;
    }

    /// <summary>
    /// Moves a KnotBlock pointer from _Right into target and leaves _Right holding zero.
    /// </summary>
    internal static std.NativeRecord43* MoveAssignHandle4(std.NativeRecord43* target, std.NativeRecord43* _Right)
    {
        NativeLayouts.KnotBlock* pointer;

        pointer = (NativeLayouts.KnotBlock*)*(long*)_Right;
        *(long*)_Right = 0L;
        *(long*)target = (long)pointer;
        return target;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ResultToBool5(NativeLayouts.Block80Layout97* closure, int* result)
    {
        bool value;

        if (*result == 0) 
        {
            value = false;
        }
        else 
        {
            value = true;
        }

        return value;
    }

    /// <summary>
    /// Moves a Block80Layout27 pointer between owners; after the call only target refers to the
    /// block.
    /// </summary>
    internal static std.NativeRecord53* MoveAssignHandle5(std.NativeRecord53* target, std.NativeRecord53* _Right)
    {
        NativeLayouts.Block80Layout27* pointer;

        pointer = (NativeLayouts.Block80Layout27*)*(long*)_Right;
        *(long*)_Right = 0L;
        *(long*)target = (long)pointer;
        return target;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ResultToBool6(NativeLayouts.Block80Layout101* closure, int* result)
    {
        bool value;

        if (*result == 0) 
        {
            value = false;
        }
        else 
        {
            value = true;
        }

        return value;
    }

    /// <summary>
    /// Returns the Drive** stored in the first eight bytes of the iterator record, the position the
    /// iterator currently refers to.
    /// </summary>
    internal static NativeLayouts.Drive** DriveIteratorDeref(std.DriveIterator* _It)
    {
        return *(NativeLayouts.Drive***)_It;
    }

    /// <summary>
    /// Counts elements between two slots of Drive** pointers. The byte difference is taken first
    /// and then shifted right by 3, because in C# subtraction binds tighter than &gt;&gt;, giving a
    /// divide by 8, the size of one pointer element. Example: stored addresses 0x2000 and 0x2028
    /// differ by 40 bytes, and 40 &gt;&gt; 3 = 3 elements.
    /// </summary>
    internal static long DriveRangeCount(NativeLayouts.Drive*** _First, NativeLayouts.Drive*** _Last)
    {
        return *(long*)_Last - *(long*)_First >> 3;
    }

    /// <summary>
    /// Returns _It unchanged; the _Off argument plays no part in the result.
    /// </summary>
    internal static std.DriveIteratorBase* IteratorOffsetIdentity(std.DriveIteratorBase* _It, long _Off)
    {
        return _It;
    }

    /// <summary>
    /// Ownership move for an OwnedBlockC pointer, with the same read, zero, store order as the
    /// other MoveAssignHandle methods.
    /// </summary>
    internal static std.OwnerRecordC* MoveAssignHandle6(std.OwnerRecordC* target, std.OwnerRecordC* _Right)
    {
        NativeLayouts.OwnedBlockC* pointer;

        // The pointer is taken from _Right before _Right is zeroed; reversing these lines would
        // copy zero into target.
        pointer = (NativeLayouts.OwnedBlockC*)*(long*)_Right;
        *(long*)_Right = 0L;
        *(long*)target = (long)pointer;
        return target;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ResultToBool7(NativeLayouts.Block80Layout29* closure, int* result)
    {
        bool value;

        if (*result == 0) 
        {
            value = false;
        }
        else 
        {
            value = true;
        }

        return value;
    }

    /// <summary>
    /// Moves an OwnedBlockB pointer from _Right into target and clears _Right.
    /// </summary>
    internal static std.OwnerRecordB* MoveAssignHandle7(std.OwnerRecordB* target, std.OwnerRecordB* _Right)
    {
        NativeLayouts.OwnedBlockB* pointer;

        pointer = (NativeLayouts.OwnedBlockB*)*(long*)_Right;
        *(long*)_Right = 0L;
        *(long*)target = (long)pointer;
        return target;
    }

    /// <summary>
    /// Moves an OwnedBlockA pointer from _Right into target and clears _Right.
    /// </summary>
    internal static std.OwnerRecordA* MoveAssignHandle8(std.OwnerRecordA* target, std.OwnerRecordA* _Right)
    {
        NativeLayouts.OwnedBlockA* pointer;

        pointer = (NativeLayouts.OwnedBlockA*)*(long*)_Right;
        *(long*)_Right = 0L;
        *(long*)target = (long)pointer;
        return target;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ResultToBool8(NativeLayouts.Block80Layout39* closure, int* result)
    {
        bool value;

        if (*result == 0) 
        {
            value = false;
        }
        else 
        {
            value = true;
        }

        return value;
    }

    /// <summary>
    /// Moves a BeaconBlock pointer into target and zeroes the source slot, so only one record owns
    /// it afterwards.
    /// </summary>
    internal static std.NativeRecord21* MoveAssignHandle9(std.NativeRecord21* target, std.NativeRecord21* _Right)
    {
        NativeLayouts.BeaconBlock* pointer;

        pointer = (NativeLayouts.BeaconBlock*)*(long*)_Right;
        *(long*)_Right = 0L;
        *(long*)target = (long)pointer;
        return target;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ResultToBool9(NativeLayouts.Block80Layout75* closure, int* result)
    {
        bool value;

        if (*result == 0) 
        {
            value = false;
        }
        else 
        {
            value = true;
        }

        return value;
    }

    /// <summary>
    /// Moves a FilterBlock pointer into target and zeroes the source slot.
    /// </summary>
    internal static std.NativeRecord23* MoveAssignHandle10(std.NativeRecord23* target, std.NativeRecord23* _Right)
    {
        NativeLayouts.FilterBlock* pointer;

        pointer = (NativeLayouts.FilterBlock*)*(long*)_Right;
        *(long*)_Right = 0L;
        *(long*)target = (long)pointer;
        return target;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ResultToBool10(NativeLayouts.Block80Layout73* closure, int* result)
    {
        bool value;

        if (*result == 0) 
        {
            value = false;
        }
        else 
        {
            value = true;
        }

        return value;
    }

    /// <summary>
    /// Moves a PulseBlock pointer into target and zeroes the source slot.
    /// </summary>
    internal static std.NativeRecord29* MoveAssignHandle11(std.NativeRecord29* target, std.NativeRecord29* _Right)
    {
        NativeLayouts.PulseBlock* pointer;

        pointer = (NativeLayouts.PulseBlock*)*(long*)_Right;
        *(long*)_Right = 0L;
        *(long*)target = (long)pointer;
        return target;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ResultToBool11(NativeLayouts.Block80Layout81* closure, int* result)
    {
        bool value;

        if (*result == 0) 
        {
            value = false;
        }
        else 
        {
            value = true;
        }

        return value;
    }

    /// <summary>
    /// Moves a SpanBlock pointer into target and zeroes the source slot.
    /// </summary>
    internal static std.NativeRecord33* MoveAssignHandle12(std.NativeRecord33* target, std.NativeRecord33* _Right)
    {
        NativeLayouts.SpanBlock* pointer;

        pointer = (NativeLayouts.SpanBlock*)*(long*)_Right;
        *(long*)_Right = 0L;
        *(long*)target = (long)pointer;
        return target;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ResultToBool12(NativeLayouts.Block80Layout85* closure, int* result)
    {
        bool value;

        if (*result == 0) 
        {
            value = false;
        }
        else 
        {
            value = true;
        }

        return value;
    }

    /// <summary>
    /// Moves a ReedBlock pointer into target and zeroes the source slot.
    /// </summary>
    internal static std.NativeRecord45* MoveAssignHandle13(std.NativeRecord45* target, std.NativeRecord45* _Right)
    {
        NativeLayouts.ReedBlock* pointer;

        pointer = (NativeLayouts.ReedBlock*)*(long*)_Right;
        *(long*)_Right = 0L;
        *(long*)target = (long)pointer;
        return target;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ResultToBool13(NativeLayouts.Block80Layout93* closure, int* result)
    {
        bool value;

        if (*result == 0) 
        {
            value = false;
        }
        else 
        {
            value = true;
        }

        return value;
    }

    /// <summary>
    /// Moves a Block80Layout25 pointer into target and zeroes the source slot.
    /// </summary>
    internal static std.NativeRecord51* MoveAssignHandle14(std.NativeRecord51* target, std.NativeRecord51* _Right)
    {
        NativeLayouts.Block80Layout25* pointer;

        pointer = (NativeLayouts.Block80Layout25*)*(long*)_Right;
        *(long*)_Right = 0L;
        *(long*)target = (long)pointer;
        return target;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ResultToBool14(NativeLayouts.Block80Layout99* closure, int* result)
    {
        bool value;

        if (*result == 0) 
        {
            value = false;
        }
        else 
        {
            value = true;
        }

        return value;
    }

    /// <summary>
    /// Returns the same address as _Pr, typed as a guid pointer, so the guid is read from offset 0
    /// of the pair. The tag argument does not affect the result. GuidFromPointer2 to
    /// GuidFromPointer4 do the same for other pair types.
    /// </summary>
    internal static NativeLayouts._ssi_guid* GuidFromPointer1(std.GuidPair1* _Pr, std.UnwrapTag tag)
    {
        return (NativeLayouts._ssi_guid*)_Pr;
    }

    /// <summary>
    /// Returns _Pr's address typed as a ushort pointer, so callers read the 16-bit value at offset
    /// 0 of the pair.
    /// </summary>
    internal static ushort* UshortFromPointer1(std.UshortPair* _Pr, std.UnwrapTag tag)
    {
        return (ushort*)_Pr;
    }

    internal static NativeLayouts._ssi_guid* GuidFromPointer2(std.GuidPair2* _Pr, std.UnwrapTag tag)
    {
        return (NativeLayouts._ssi_guid*)_Pr;
    }

    internal static NativeLayouts._ssi_guid* GuidFromPointer3(std.GuidPair3* _Pr, std.UnwrapTag tag)
    {
        return (NativeLayouts._ssi_guid*)_Pr;
    }

    internal static NativeLayouts._ssi_guid* GuidFromPointer4(std.GuidPair4* _Pr, std.UnwrapTag tag)
    {
        return (NativeLayouts._ssi_guid*)_Pr;
    }

    /// <summary>
    /// Releases the three map parts in a fixed order: the map itself first, then its head record,
    /// then its tail record. Each part goes to its own release routine; none of the three pointers
    /// is checked for null here.
    /// </summary>
    internal static void ReleaseMapParts(std.MapRecord* map, std.MapHeadRecord* head, std.MapTailRecord* tail)
    {
        Module1.ReleaseMap(map);
        Module1.ReleaseMapHead(head);
        Module1.ReleaseMapTail(tail);
    }

    /// <summary>
    /// Returns the guid pointer as an untyped pointer with the same address.
    /// </summary>
    internal static void* GuidToVoidPointer(NativeLayouts._ssi_guid* _It)
    {
        return _It;
    }

    /// <summary>
    /// Exchange step: stores the pointer held in *_New_val into *_Val and returns the pointer *_Val
    /// held before. *_New_val itself is not changed. Example: if *_Val is node A and *_New_val is
    /// node B, afterwards *_Val is B and A is returned.
    /// </summary>
    internal static std.ListNode56A* SwapPointerValue1(std.ListNode56A** _Val, std.ListNode56A** _New_val)
    {
        long previous;

        // The old value is saved before the overwrite; without this it could not be returned.
        previous = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (std.ListNode56A*)previous;
    }

    /// <summary>
    /// Frees one node with the fixed size of 56 bytes. Only the node pointer and that size reach
    /// delete; the allocator argument is not consulted.
    /// </summary>
    internal static void FreeBlock56A(std.NodeAllocatorA* _Al, std.ListNode56A* _Ptr)
    {
        Module1.delete(_Ptr, 56UL);
    }

    /// <summary>
    /// Same exchange as SwapPointerValue1 for ListNode56B: writes *_New_val into *_Val and returns
    /// the previous pointer.
    /// </summary>
    internal static std.ListNode56B* SwapPointerValue2(std.ListNode56B** _Val, std.ListNode56B** _New_val)
    {
        long previous;

        previous = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (std.ListNode56B*)previous;
    }

    /// <summary>
    /// Frees a ListNode56B as a 56-byte block through delete, without consulting the allocator.
    /// </summary>
    internal static void FreeBlock56B(std.NodeAllocatorB* _Al, std.ListNode56B* _Ptr)
    {
        Module1.delete(_Ptr, 56UL);
    }

    /// <summary>
    /// Same exchange for ListNode56C; the caller gets back the node that *_Val held before.
    /// </summary>
    internal static std.ListNode56C* SwapPointerValue3(std.ListNode56C** _Val, std.ListNode56C** _New_val)
    {
        long previous;

        previous = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (std.ListNode56C*)previous;
    }

    /// <summary>
    /// Frees a ListNode56C as a 56-byte block.
    /// </summary>
    internal static void FreeBlock56C(std.NodeAllocatorC* _Al, std.ListNode56C* _Ptr)
    {
        Module1.delete(_Ptr, 56UL);
    }

    /// <summary>
    /// Forwards the name range [_First, _Last) and the destination to CopyControllerNames,
    /// reinterpreting the allocator record as a controller-name allocator, and returns its result.
    /// </summary>
    internal static std.ControllerName* CopyRangeWithDest(std.NativeRecord68* allocator, std.ControllerName* _First, std.ControllerName* _Last, std.ControllerName* _Dest)
    {
        return Module1.CopyControllerNames(_First, _Last, _Dest, (std.ControllerNameAllocator*)allocator);
    }

    /// <summary>
    /// Returns the ushort pointer it receives; no value is read or copied.
    /// </summary>
    internal static ushort* PassThroughUshort1(ushort* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Stores the ushort pointer into the first eight bytes of holder and returns holder, so the
    /// holder ends up referring to value's address rather than copying the 16-bit value.
    /// </summary>
    internal static std.UshortHolder1* AssignPointerUshort1(std.UshortHolder1* holder, ushort* value)
    {
        *(long*)holder = (long)value;
        return holder;
    }

    internal static std.ValueRecord* PassThroughMm(std.ValueRecord* value)
    {
        return value;
    }

    /// <summary>
    /// Reinterprets the value record's address as a ushort pointer, so the 16-bit value is taken
    /// from offset 0.
    /// </summary>
    internal static ushort* UshortFromValue1(std.UshortValue* _Val)
    {
        return (ushort*)_Val;
    }

    internal static ushort* PassThroughUshort2(ushort* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same as AssignPointerUshort1 for a second holder type: the address of value goes into
    /// holder's first eight bytes.
    /// </summary>
    internal static std.UshortHolder2* AssignPointerUshort2(std.UshortHolder2* holder, ushort* value)
    {
        *(long*)holder = (long)value;
        return holder;
    }

    /// <summary>
    /// Returns the pair's address typed as a ushort pointer.
    /// </summary>
    internal static ushort* UshortFromValue2(std.UshortPair* _Val)
    {
        return (ushort*)_Val;
    }

    /// <summary>
    /// Exchange for 48-byte list nodes: *_Val receives *_New_val and the former pointer is
    /// returned.
    /// </summary>
    internal static std.ListNode48* SwapPointerValue4(std.ListNode48** _Val, std.ListNode48** _New_val)
    {
        long previous;

        previous = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (std.ListNode48*)previous;
    }

    /// <summary>
    /// Frees a ListNode48 through delete with a size of 48 bytes; FreeBlock48B below makes the same
    /// call.
    /// </summary>
    internal static void FreeBlock48A(std.NodeAllocatorD* _Al, std.ListNode48* _Ptr)
    {
        Module1.delete(_Ptr, 48UL);
    }

    internal static void FreeBlock48B(std.NodeAllocatorD* _Al, std.ListNode48* _Ptr)
    {
        Module1.delete(_Ptr, 48UL);
    }

    /// <summary>
    /// Returns the guid pointer unchanged.
    /// </summary>
    internal static NativeLayouts._ssi_guid* PassThroughGuid1(NativeLayouts._ssi_guid* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Writes the guid address into holder's first eight bytes and returns holder for chaining.
    /// </summary>
    internal static std.GuidHolder* AssignPointerGuid1(std.GuidHolder* holder, NativeLayouts._ssi_guid* value)
    {
        *(long*)holder = (long)value;
        return holder;
    }

    /// <summary>
    /// Returns the address of the pair typed as a guid pointer, the same conversion as
    /// GuidFromPointer1.
    /// </summary>
    internal static NativeLayouts._ssi_guid* GuidFromValue1(std.GuidPair1* _Val)
    {
        return (NativeLayouts._ssi_guid*)_Val;
    }

    /// <summary>
    /// Exchange for ListNode56D: writes *_New_val into *_Val and returns the old node pointer.
    /// </summary>
    internal static std.ListNode56D* SwapPointerValue5(std.ListNode56D** _Val, std.ListNode56D** _New_val)
    {
        long previous;

        previous = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (std.ListNode56D*)previous;
    }

    /// <summary>
    /// Frees a ListNode56D as 56 bytes; FreeBlock56E makes the same call with the same allocator
    /// type.
    /// </summary>
    internal static void FreeBlock56D(std.NodeAllocatorE* _Al, std.ListNode56D* _Ptr)
    {
        Module1.delete(_Ptr, 56UL);
    }

    internal static void FreeBlock56E(std.NodeAllocatorE* _Al, std.ListNode56D* _Ptr)
    {
        Module1.delete(_Ptr, 56UL);
    }

    /// <summary>
    /// Returns the migration descriptor pointer as an untyped pointer with the same address.
    /// </summary>
    internal static void* VoidFromMigrationDescriptor(NativeLayouts._ssi_migration_descriptor* _It)
    {
        return _It;
    }

    /// <summary>
    /// Returns its argument unchanged; the PassThrough methods below do the same for other record
    /// types and pointer kinds.
    /// </summary>
    internal static std.ForwardRecordA* PassThroughTd(std.ForwardRecordA* _Arg)
    {
        return _Arg;
    }

    internal static NativeLayouts._ssi_migration_descriptor** PassThroughMigrationPointer(NativeLayouts._ssi_migration_descriptor** _Arg)
    {
        return _Arg;
    }

    internal static std.ForwardRecordB* PassThroughTg(std.ForwardRecordB* _Arg)
    {
        return _Arg;
    }

    internal static std.ForwardRecordC* PassThroughTh(std.ForwardRecordC* _Arg)
    {
        return _Arg;
    }

    internal static std.ForwardRecordD* PassThroughSp(std.ForwardRecordD* _Arg)
    {
        return _Arg;
    }

    internal static std._Zero_then_variadic_args_t* PassThroughZeroArgsTag(std._Zero_then_variadic_args_t* _Arg)
    {
        return _Arg;
    }

    internal static std.ForwardRecordE* PassThroughSu(std.ForwardRecordE* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Does nothing: the pointer record slot and whatever it points to are left as they are.
    /// </summary>
    internal static void ReleaseObject1(std.PointerRecord** _Obj)
    {
    }

    internal static float* PassThroughFloat(float* _Arg)
    {
        return _Arg;
    }

    internal static std.ForwardRecordF* PassThroughSw(std.ForwardRecordF* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Returns the address of the iterator slot, not the iterator value inside it, as an untyped
    /// pointer.
    /// </summary>
    internal static void* VoidFromSdIterator(std.IteratorRecord** _It)
    {
        return _It;
    }

    internal static std.IteratorRecord** PassThroughSdIterator(std.IteratorRecord** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Does nothing with the iterator slot.
    /// </summary>
    internal static void ReleaseObject2(std.IteratorRecord** _Obj)
    {
    }

    internal static char** PassThroughChar1(char** _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Returns the address of the char pointer slot as an untyped pointer; *_It is not read.
    /// </summary>
    internal static void* VoidFromCharIterator(char** _It)
    {
        return _It;
    }

    internal static char** PassThroughChar2(char** _Arg)
    {
        return _Arg;
    }

    internal static sbyte** PassThroughByte1(sbyte** _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Returns the address of the byte pointer slot as an untyped pointer; *_It is not read.
    /// </summary>
    internal static void* VoidFromByteIterator(sbyte** _It)
    {
        return _It;
    }

    internal static sbyte** PassThroughByte2(sbyte** _Arg)
    {
        return _Arg;
    }

    internal static sbyte** PassThroughByte3(sbyte** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Takes no action on the range; no element between _First and _Last is touched.
    /// </summary>
    internal static void ReleaseRange(std.RangeRecord** _First, std.RangeRecord** _Last)
    {
    }

    /// <summary>
    /// Copies the node pointer in *source into *_Obj; both slots then refer to the same node, and
    /// source keeps its value.
    /// </summary>
    internal static void AssignFromPointer1(std.ListNode48** _Obj, std.ListNode48** source)
    {
        *(long*)_Obj = *(long*)source;
    }

    /// <summary>
    /// Copies the ListNode56D pointer in *source into *_Obj without changing source.
    /// </summary>
    internal static void AssignFromPointer2(std.ListNode56D** _Obj, std.ListNode56D** source)
    {
        *(long*)_Obj = *(long*)source;
    }

    internal static char** PassThroughChar3(char** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Returns the slot pointer unchanged.
    /// </summary>
    internal static std.PointerRecord** PassThroughUn1(std.PointerRecord** _Val)
    {
        return _Val;
    }

    internal static void* VoidFromUnIterator(std.PointerRecord** _It)
    {
        return _It;
    }

    internal static std.PointerRecord** PassThroughUn2(std.PointerRecord** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copies the iterator pointer in *source into *_Obj.
    /// </summary>
    internal static void AssignFromPointer3(std.IteratorRecord** _Obj, std.IteratorRecord** source)
    {
        *(long*)_Obj = *(long*)source;
    }

    /// <summary>
    /// Does nothing with the node slot.
    /// </summary>
    internal static void ReleaseObject3(std.ListNode56D** _Obj)
    {
    }

    internal static std.GuidPair1* PassThroughOi(std.GuidPair1* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Does nothing; neither the allocator nor _Ptr is used.
    /// </summary>
    internal static void ReleaseAllocation1(std.NodeAllocatorE* allocator, std.GuidPair1* _Ptr)
    {
    }

    /// <summary>
    /// Exchange where the new value comes from an untyped slot: the eight bytes at _New_val are
    /// stored into *_Val as a node pointer and the old node pointer is returned.
    /// </summary>
    internal static std.ListNode56D* SwapPointerValue6(std.ListNode56D** _Val, void** _New_val)
    {
        long previous;

        previous = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (std.ListNode56D*)previous;
    }

    /// <summary>
    /// Does nothing with the node slot.
    /// </summary>
    internal static void ReleaseObject4(std.ListNode48** _Obj)
    {
    }

    internal static std.UshortPair* PassThroughOg(std.UshortPair* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Does nothing; neither the allocator nor _Ptr is used.
    /// </summary>
    internal static void ReleaseAllocation2(std.NodeAllocatorD* allocator, std.UshortPair* _Ptr)
    {
    }

    /// <summary>
    /// Same untyped-source exchange for ListNode48: *_Val takes the eight bytes at _New_val and the
    /// old pointer is returned.
    /// </summary>
    internal static std.ListNode48* SwapPointerValue7(std.ListNode48** _Val, void** _New_val)
    {
        long previous;

        previous = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (std.ListNode48*)previous;
    }

    internal static std.UshortValue* PassThroughAcn(std.UshortValue* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Untyped-source exchange for PointerRecord: replaces *_Val and returns what it held before.
    /// </summary>
    internal static std.PointerRecord* SwapPointerValue8(std.PointerRecord** _Val, void** _New_val)
    {
        long previous;

        previous = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (std.PointerRecord*)previous;
    }

    internal static std.PassRecordC* PassThroughAgy(std.PassRecordC* _Val)
    {
        return _Val;
    }

    internal static std.PassRecordD* PassThroughAgz(std.PassRecordD* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Reads the guid pointer stored in the iterator slot and returns it.
    /// </summary>
    internal static NativeLayouts._ssi_guid* GuidFromIterator(NativeLayouts._ssi_guid** _It)
    {
        return *_It;
    }

    /// <summary>
    /// Converts an element count to a byte count for 16-byte elements, checking overflow first. The
    /// limit is the largest count whose product fits in a ulong, ulong.MaxValue / 16 rounded down.
    /// A count of 3 gives 48; a count of 0 gives 0.
    /// </summary>
    internal static ulong CheckedMultiplyBy16(ulong _Count)
    {
        if (_Count <= 1152921504606846975UL)
        {
        }
        else 
        {
            // Reached only when the count exceeds the limit, so the multiplication below would
            // wrap; the throw routine is called instead of producing a wrapped size.
            Module1.ThrowArrayTooLong();
        }

        return 16UL * _Count;
    }

    internal static std.PassRecordA* PassThroughAhb(std.PassRecordA* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Reads the ControllerName pointer stored in the iterator slot and returns it.
    /// </summary>
    internal static std.ControllerName* NeFromIterator(std.ControllerName** _It)
    {
        return *_It;
    }

    /// <summary>
    /// Copies the PointerRecord pointer in *source into *_Obj.
    /// </summary>
    internal static void AssignFromPointer4(std.PointerRecord** _Obj, std.PointerRecord** source)
    {
        *(long*)_Obj = *(long*)source;
    }

    internal static std.PassRecordB* PassThroughRr(std.PassRecordB* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Byte count for 56-byte elements with the same overflow check as CheckedMultiplyBy16. The
    /// limit equals ulong.MaxValue / 56 rounded down; at that count the product is
    /// 18446744073709551600, still inside ulong range. A count of 2 gives 112.
    /// </summary>
    internal static ulong CheckedMultiplyBy56(ulong _Count)
    {
        if (_Count <= 329406144173384850UL)
        {
        }
        else 
        {
            Module1.ThrowArrayTooLong();
        }

        return 56UL * _Count;
    }

    internal static std.ControllerName* PassThroughNe(std.ControllerName* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Reads the migration descriptor pointer stored in the iterator slot and returns it.
    /// </summary>
    internal static NativeLayouts._ssi_migration_descriptor* MigrationDescriptorFromIterator(NativeLayouts._ssi_migration_descriptor** _It)
    {
        return *_It;
    }

    /// <summary>
    /// Byte count for 4-byte elements. The limit is ulong.MaxValue / 4 rounded down, so 4 times it
    /// stays below the ulong maximum. A count of 10 gives 40.
    /// </summary>
    internal static ulong CheckedMultiplyBy4(ulong _Count)
    {
        if (_Count <= 4611686018427387903UL)
        {
        }
        else 
        {
            Module1.ThrowArrayTooLong();
        }

        return 4UL * _Count;
    }

    internal static std.GuidPair2* PassThroughHd(std.GuidPair2* _Val)
    {
        return _Val;
    }

    internal static std.GuidPair4* PassThroughOc(std.GuidPair4* _Val)
    {
        return _Val;
    }

    internal static std.PassRecordE* PassThroughRn(std.PassRecordE* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Compares the two 16-bit keys by value and reports true when they differ; equal keys such as
    /// 7 and 7 give false. The compare object is not read.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool KeyValuesDiffer(std.KeyCompare* compare, ushort* _Keyval1, ushort* _Keyval2)
    {
        return *_Keyval1 != *_Keyval2;
    }

    /// <summary>
    /// Takes no action on the volume range or its allocator.
    /// </summary>
    internal static void ReleaseVolumeRange(NativeLayouts.Volume** _First, NativeLayouts.Volume** _Last, std.VolumeAllocator* _Al)
    {
    }

    /// <summary>
    /// Takes no action on the array range or its allocator.
    /// </summary>
    internal static void ReleaseArrayRange(NativeLayouts.Array** _First, NativeLayouts.Array** _Last, std.ArrayAllocator* _Al)
    {
    }

    /// <summary>
    /// Takes no action on the drive range or its allocator.
    /// </summary>
    internal static void ReleaseDriveRange(NativeLayouts.Drive** _First, NativeLayouts.Drive** _Last, std.DriveAllocator* _Al)
    {
    }

    /// <summary>
    /// Takes no action on the uint range or its allocator.
    /// </summary>
    internal static void ReleaseUintRange(uint* _First, uint* _Last, std.UintAllocator* _Al)
    {
    }

    /// <summary>
    /// Takes no action on the ioctl object.
    /// </summary>
    internal static void ReleaseSynchronousIoctl(NativeLayouts.SynchronousIoctl* ioctl)
    {
    }

    internal static void ReleaseIoctlInterface(NativeLayouts.IoctlInterface* ioctl)
    {
    }

    /// <summary>
    /// Takes no action on the record.
    /// </summary>
    internal static void ReleaseAhf(std.ReleaseRecordA* record)
    {
    }

    internal static void ReleaseAhi(std.ReleaseRecordB* record)
    {
    }

    /// <summary>
    /// Hands the record to DestroyNativeRecord66; nothing more happens here.
    /// </summary>
    internal static void ReleaseAhn(std.NativeRecord66* record)
    {
        Module1.DestroyNativeRecord66(record);
    }

    /// <summary>
    /// Destroys and frees the block an owner record points to. The pointer is read from the owner's
    /// first eight bytes; if it is zero nothing happens, so an empty or already moved-from owner is
    /// left alone. Otherwise the contents are torn down and the 80 bytes are released. The owner
    /// slot is not cleared, so after the call it still holds the freed address.
    /// </summary>
    internal static void DestroyNode1(std.NativeRecord06* owner)
    {
        NativeLayouts.MaskBlock* block;
        ulong address;

        // Read as an unsigned 64-bit address so it can be tested against zero before any cast to a
        // block type.
        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.MaskBlock*)address;
            // The contents are destroyed before delete runs, because the destroy routine reads the
            // block and delete returns its memory.
            Module1.DestroyBlock80Layout62((NativeLayouts.Block80Layout62*)block);
            // Size 80 matches the fixed size of every block these DestroyNode methods free.
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same zero check, destroy, then 80-byte delete sequence as DestroyNode1, for a LinkBlock.
    /// </summary>
    internal static void DestroyNode2(std.DeleterRecordA* owner)
    {
        NativeLayouts.LinkBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.LinkBlock*)address;
            Module1.DestroyBlock80Layout32((NativeLayouts.Block80Layout32*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Destroys a CommandBlock through the Block80Layout40 routine, then frees 80 bytes; a zero
    /// owner is a no-op.
    /// </summary>
    internal static void DestroyNode3(std.DeleterRecordB* owner)
    {
        NativeLayouts.CommandBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.CommandBlock*)address;
            Module1.DestroyBlock80Layout40((NativeLayouts.Block80Layout40*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same destroy-then-free sequence for a TokenBlock, using the Block80Layout54 routine.
    /// </summary>
    internal static void DestroyNode4(std.DeleterRecordC* owner)
    {
        NativeLayouts.TokenBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.TokenBlock*)address;
            Module1.DestroyBlock80Layout54((NativeLayouts.Block80Layout54*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a SignalBlock, using the Block80Layout48 routine.
    /// </summary>
    internal static void DestroyNode5(std.DeleterRecordD* owner)
    {
        NativeLayouts.SignalBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.SignalBlock*)address;
            Module1.DestroyBlock80Layout48((NativeLayouts.Block80Layout48*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a LedgerBlock, using the Block80Layout66 routine.
    /// </summary>
    internal static void DestroyNode6(std.NativeRecord14* owner)
    {
        NativeLayouts.LedgerBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.LedgerBlock*)address;
            Module1.DestroyBlock80Layout66((NativeLayouts.Block80Layout66*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a SectorBlock, using the Block80Layout58 routine.
    /// </summary>
    internal static void DestroyNode7(std.DeleterRecordE* owner)
    {
        NativeLayouts.SectorBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.SectorBlock*)address;
            Module1.DestroyBlock80Layout58((NativeLayouts.Block80Layout58*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a Block80Layout24 pointer, whose contents are torn down through the
    /// Block80Layout98 routine.
    /// </summary>
    internal static void DestroyNode8(std.NativeRecord50* owner)
    {
        NativeLayouts.Block80Layout24* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.Block80Layout24*)address;
            Module1.DestroyBlock80Layout98((NativeLayouts.Block80Layout98*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a WickBlock, using the Block80Layout92 routine.
    /// </summary>
    internal static void DestroyNode9(std.NativeRecord44* owner)
    {
        NativeLayouts.WickBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.WickBlock*)address;
            Module1.DestroyBlock80Layout92((NativeLayouts.Block80Layout92*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a HatchBlock, using the Block80Layout84 routine.
    /// </summary>
    internal static void DestroyNode10(std.NativeRecord32* owner)
    {
        NativeLayouts.HatchBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.HatchBlock*)address;
            Module1.DestroyBlock80Layout84((NativeLayouts.Block80Layout84*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a SampleBlock, using the Block80Layout80 routine.
    /// </summary>
    internal static void DestroyNode11(std.NativeRecord28* owner)
    {
        NativeLayouts.SampleBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.SampleBlock*)address;
            Module1.DestroyBlock80Layout80((NativeLayouts.Block80Layout80*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a RelayBlock, using the Block80Layout72 routine.
    /// </summary>
    internal static void DestroyNode12(std.NativeRecord22* owner)
    {
        NativeLayouts.RelayBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.RelayBlock*)address;
            Module1.DestroyBlock80Layout72((NativeLayouts.Block80Layout72*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a SpoolBlock, using the Block80Layout74 routine.
    /// </summary>
    internal static void DestroyNode13(std.NativeRecord20* owner)
    {
        NativeLayouts.SpoolBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.SpoolBlock*)address;
            Module1.DestroyBlock80Layout74((NativeLayouts.Block80Layout74*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a PortBlock, using the Block80Layout38 routine.
    /// </summary>
    internal static void DestroyNode14(std.DeleterRecordF* owner)
    {
        NativeLayouts.PortBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.PortBlock*)address;
            Module1.DestroyBlock80Layout38((NativeLayouts.Block80Layout38*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a ShardBlock; DestroyNode16 tears down a ShardMirrorBlock through this
    /// same Block80Layout28 routine, so both block types are destroyed the same way.
    /// </summary>
    internal static void DestroyNode15(std.DeleterRecordG* owner)
    {
        NativeLayouts.ShardBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.ShardBlock*)address;
            Module1.DestroyBlock80Layout28((NativeLayouts.Block80Layout28*)block);
            Module1.delete(block, 80UL);
        }
    }

    internal static void DestroyNode16(std.DeleterRecordH* owner)
    {
        NativeLayouts.ShardMirrorBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.ShardMirrorBlock*)address;
            Module1.DestroyBlock80Layout28((NativeLayouts.Block80Layout28*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a ProbeBlock; DestroyNode18 uses the same Block80Layout60 routine for a
    /// LatchBlock.
    /// </summary>
    internal static void DestroyNode17(std.NativeRecord10* owner)
    {
        NativeLayouts.ProbeBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.ProbeBlock*)address;
            Module1.DestroyBlock80Layout60((NativeLayouts.Block80Layout60*)block);
            Module1.delete(block, 80UL);
        }
    }

    internal static void DestroyNode18(std.NativeRecord04* owner)
    {
        NativeLayouts.LatchBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.LatchBlock*)address;
            Module1.DestroyBlock80Layout60((NativeLayouts.Block80Layout60*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a Block80Layout26 pointer, torn down through the Block80Layout100 routine.
    /// </summary>
    internal static void DestroyNode19(std.NativeRecord52* owner)
    {
        NativeLayouts.Block80Layout26* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.Block80Layout26*)address;
            Module1.DestroyBlock80Layout100((NativeLayouts.Block80Layout100*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for an ArcBlock, using the Block80Layout96 routine.
    /// </summary>
    internal static void DestroyNode20(std.NativeRecord42* owner)
    {
        NativeLayouts.ArcBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.ArcBlock*)address;
            Module1.DestroyBlock80Layout96((NativeLayouts.Block80Layout96*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a PrismBlock, using the Block80Layout94 routine.
    /// </summary>
    internal static void DestroyNode21(std.NativeRecord40* owner)
    {
        NativeLayouts.PrismBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.PrismBlock*)address;
            Module1.DestroyBlock80Layout94((NativeLayouts.Block80Layout94*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a GlyphBlock, using the Block80Layout82 routine.
    /// </summary>
    internal static void DestroyNode22(std.NativeRecord30* owner)
    {
        NativeLayouts.GlyphBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.GlyphBlock*)address;
            Module1.DestroyBlock80Layout82((NativeLayouts.Block80Layout82*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a MeterBlock, using the Block80Layout78 routine.
    /// </summary>
    internal static void DestroyNode23(std.NativeRecord26* owner)
    {
        NativeLayouts.MeterBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.MeterBlock*)address;
            Module1.DestroyBlock80Layout78((NativeLayouts.Block80Layout78*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a StreamBlock, using the Block80Layout76 routine.
    /// </summary>
    internal static void DestroyNode24(std.NativeRecord24* owner)
    {
        NativeLayouts.StreamBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.StreamBlock*)address;
            Module1.DestroyBlock80Layout76((NativeLayouts.Block80Layout76*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a ZoneBlock, using the Block80Layout70 routine.
    /// </summary>
    internal static void DestroyNode25(std.NativeRecord18* owner)
    {
        NativeLayouts.ZoneBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.ZoneBlock*)address;
            Module1.DestroyBlock80Layout70((NativeLayouts.Block80Layout70*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a BridgeBlock, using the Block80Layout46 routine.
    /// </summary>
    internal static void DestroyNode26(std.DeleterRecordI* owner)
    {
        NativeLayouts.BridgeBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.BridgeBlock*)address;
            Module1.DestroyBlock80Layout46((NativeLayouts.Block80Layout46*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a StatusBlock, using the Block80Layout44 routine.
    /// </summary>
    internal static void DestroyNode27(std.DeleterRecordJ* owner)
    {
        NativeLayouts.StatusBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.StatusBlock*)address;
            Module1.DestroyBlock80Layout44((NativeLayouts.Block80Layout44*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for an EventBlock, using the Block80Layout42 routine.
    /// </summary>
    internal static void DestroyNode28(std.DeleterRecordK* owner)
    {
        NativeLayouts.EventBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.EventBlock*)address;
            Module1.DestroyBlock80Layout42((NativeLayouts.Block80Layout42*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a NodeBlock, using the Block80Layout36 routine.
    /// </summary>
    internal static void DestroyNode29(std.DeleterRecordL* owner)
    {
        NativeLayouts.NodeBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.NodeBlock*)address;
            Module1.DestroyBlock80Layout36((NativeLayouts.Block80Layout36*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a PathBlock, using the Block80Layout34 routine.
    /// </summary>
    internal static void DestroyNode30(std.DeleterRecordM* owner)
    {
        NativeLayouts.PathBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.PathBlock*)address;
            Module1.DestroyBlock80Layout34((NativeLayouts.Block80Layout34*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a SlotBlock, using the Block80Layout30 routine.
    /// </summary>
    internal static void DestroyNode31(std.DeleterRecordN* owner)
    {
        NativeLayouts.SlotBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.SlotBlock*)address;
            Module1.DestroyBlock80Layout30((NativeLayouts.Block80Layout30*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a JournalBlock; DestroyNode33 uses the same Block80Layout68 routine for a
    /// RegionBlock.
    /// </summary>
    internal static void DestroyNode32(std.NativeRecord12* owner)
    {
        NativeLayouts.JournalBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.JournalBlock*)address;
            Module1.DestroyBlock80Layout68((NativeLayouts.Block80Layout68*)block);
            Module1.delete(block, 80UL);
        }
    }

    internal static void DestroyNode33(std.NativeRecord16* owner)
    {
        NativeLayouts.RegionBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.RegionBlock*)address;
            Module1.DestroyBlock80Layout68((NativeLayouts.Block80Layout68*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a CradleBlock, using the Block80Layout86 routine.
    /// </summary>
    internal static void DestroyNode34(std.NativeRecord34* owner)
    {
        NativeLayouts.CradleBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.CradleBlock*)address;
            Module1.DestroyBlock80Layout86((NativeLayouts.Block80Layout86*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a ScopeBlock; DestroyNode36 uses the same Block80Layout50 routine for a
    /// CursorBlock.
    /// </summary>
    internal static void DestroyNode35(std.NativeRecord08* owner)
    {
        NativeLayouts.ScopeBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.ScopeBlock*)address;
            Module1.DestroyBlock80Layout50((NativeLayouts.Block80Layout50*)block);
            Module1.delete(block, 80UL);
        }
    }

    internal static void DestroyNode36(std.DeleterRecordO* owner)
    {
        NativeLayouts.CursorBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.CursorBlock*)address;
            Module1.DestroyBlock80Layout50((NativeLayouts.Block80Layout50*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a QuillBlock, using the Block80Layout90 routine.
    /// </summary>
    internal static void DestroyNode37(std.NativeRecord38* owner)
    {
        NativeLayouts.QuillBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.QuillBlock*)address;
            Module1.DestroyBlock80Layout90((NativeLayouts.Block80Layout90*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a VaultBlock, using the Block80Layout88 routine.
    /// </summary>
    internal static void DestroyNode38(std.NativeRecord36* owner)
    {
        NativeLayouts.VaultBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.VaultBlock*)address;
            Module1.DestroyBlock80Layout88((NativeLayouts.Block80Layout88*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a FrameBlock, using the Block80Layout56 routine.
    /// </summary>
    internal static void DestroyNode39(std.DeleterRecordP* owner)
    {
        NativeLayouts.FrameBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.FrameBlock*)address;
            Module1.DestroyBlock80Layout56((NativeLayouts.Block80Layout56*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a RouteBlock, using the Block80Layout63 routine.
    /// </summary>
    internal static void DestroyNode40(std.NativeRecord07* owner)
    {
        NativeLayouts.RouteBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.RouteBlock*)address;
            Module1.DestroyBlock80Layout63((NativeLayouts.Block80Layout63*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a CacheBlock, using the Block80Layout33 routine.
    /// </summary>
    internal static void DestroyNode41(std.DeleterRecordQ* owner)
    {
        NativeLayouts.CacheBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.CacheBlock*)address;
            Module1.DestroyBlock80Layout33((NativeLayouts.Block80Layout33*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a QueryBlock, using the Block80Layout41 routine.
    /// </summary>
    internal static void DestroyNode42(std.DeleterRecordR* owner)
    {
        NativeLayouts.QueryBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.QueryBlock*)address;
            Module1.DestroyBlock80Layout41((NativeLayouts.Block80Layout41*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a PacketBlock, using the Block80Layout55 routine.
    /// </summary>
    internal static void DestroyNode43(std.DeleterRecordS* owner)
    {
        NativeLayouts.PacketBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.PacketBlock*)address;
            Module1.DestroyBlock80Layout55((NativeLayouts.Block80Layout55*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a BufferBlock, using the Block80Layout49 routine.
    /// </summary>
    internal static void DestroyNode44(std.DeleterRecordT* owner)
    {
        NativeLayouts.BufferBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.BufferBlock*)address;
            Module1.DestroyBlock80Layout49((NativeLayouts.Block80Layout49*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a TicketBlock, using the Block80Layout67 routine.
    /// </summary>
    internal static void DestroyNode45(std.NativeRecord15* owner)
    {
        NativeLayouts.TicketBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.TicketBlock*)address;
            Module1.DestroyBlock80Layout67((NativeLayouts.Block80Layout67*)block);
            Module1.delete(block, 80UL);
        }
    }

    /// <summary>
    /// Same sequence for a ClusterBlock, using the Block80Layout59 routine; as in every DestroyNode
    /// method, a zero owner pointer skips both the destroy call and the delete.
    /// </summary>
    internal static void DestroyNode46(std.DeleterRecordU* owner)
    {
        NativeLayouts.ClusterBlock* block;
        ulong address;

        address = *(ulong*)owner;
        if (address == 0U)
        {
        }
        else 
        {
            block = (NativeLayouts.ClusterBlock*)address;
            Module1.DestroyBlock80Layout59((NativeLayouts.Block80Layout59*)block);
            Module1.delete(block, 80UL);
        }
    }
}
