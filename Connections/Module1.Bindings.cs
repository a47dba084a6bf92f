/*
 * Small unsafe helpers that fill in or hand back native memory records. The BindPointer methods
 * store a block's address in the first pointer-sized slot of a holder record. The AssignPointer
 * methods read the address held in a source slot and copy it into a pair record. The PassThrough
 * methods return their argument unchanged. Apart from ReleaseBuffers001, which hands five
 * containers to destroy helpers in a fixed order, no method here allocates, frees or checks
 * memory, and each writes at most one pointer or one 16-bit value. The writing methods return the
 * target they were given, so a caller can fill a record and use it in one expression.
 */
using System.Runtime.InteropServices;

internal unsafe partial class Module1 {
    /// <summary>
    /// Casts target to void** and stores the WindowBlock address in the first pointer-sized slot,
    /// then returns target. Only that slot changes. In a 64-bit process bytes 0 to 7 of the record
    /// are overwritten; in a 32-bit process bytes 0 to 3. Any later bytes of a larger record keep
    /// what they held. target must be non-null and writable. pointer is neither read nor checked,
    /// so a null pointer is stored as given.
    /// </summary>
    internal static std.NativeRecord17* BindPointer001(std.NativeRecord17* target, NativeLayouts.WindowBlock* pointer) {
        *(void**)target = pointer;
        // The value returned is the same address that came in as target, not a copy of the record,
        // so writes made through the result land in the caller's record.
        return target;
    }

    /// <summary>
    /// Same single-slot write as BindPointer001, here for a ShardBlock. It stores the same kind of
    /// address that AssignPointer001 copies out of a ShardBlock** slot.
    /// </summary>
    internal static std.NativeRecord13* BindPointer002(std.NativeRecord13* target, NativeLayouts.ShardBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Returns the deleter pointer without dereferencing it, so a null or stale value comes back
    /// exactly as given. AssignPointer001 accepts a value of this type but does not read it.
    /// </summary>
    internal static std.ShardDeleter* PassThrough001(std.ShardDeleter* value)
         => value;

    /// <summary>
    /// Reads the address stored at *source and writes it into the first pointer-sized slot of
    /// target. target therefore ends up pointing at the ShardBlock itself, not at the source slot.
    /// tag and deleter are not read. *source is left as it was, so afterwards the source slot and
    /// target both hold the same address, and the block must be released through only one of them.
    /// Both source and target must be non-null.
    /// </summary>
    internal static std.ShardPair* AssignPointer001(std.ShardPair* target, std._One_then_variadic_args_t tag, std.ShardDeleter* deleter, NativeLayouts.ShardBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Identity function for a NativeRecord60 pointer: no read, no write and no null check, so it
    /// cannot fail for any input.
    /// </summary>
    internal static std.NativeRecord60* PassThrough002(std.NativeRecord60* value)
         => value;

    /// <summary>
    /// Binds a ReplyBlock address into a ReplyHolder's leading slot. Calling it twice on the same
    /// target overwrites the first address without releasing it.
    /// </summary>
    internal static std.ReplyHolder* BindPointer003(std.ReplyHolder* target, NativeLayouts.ReplyBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Writes the NoticeBlock address over whatever the NoticeHolder's first slot held. The earlier
    /// value is dropped, not freed, by this call.
    /// </summary>
    internal static std.NoticeHolder* BindPointer004(std.NoticeHolder* target, NativeLayouts.NoticeBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Returns the strip size pointer untouched. The value it points at is neither read nor
    /// range-checked, so any limits on it must be enforced where it is filled in.
    /// </summary>
    internal static NativeLayouts.ssi_strip_size* PassThrough003(NativeLayouts.ssi_strip_size* value)
         => value;

    /// <summary>
    /// Hands back the raid level pointer as given. Nothing is dereferenced, so a null argument
    /// returns null rather than failing here.
    /// </summary>
    internal static NativeLayouts.ssi_raid_level* PassThrough004(NativeLayouts.ssi_raid_level* value)
         => value;

    /// <summary>
    /// Stores a ParamBlock address in a ParamHolder. In a 32-bit process the write covers holder
    /// bytes 0 to 3; in a 64-bit process bytes 0 to 7.
    /// </summary>
    internal static std.ParamHolder* BindPointer005(std.ParamHolder* target, NativeLayouts.ParamBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Returns the new volume parameters pointer unchanged. It neither copies the structure nor
    /// extends its lifetime, so the memory must stay valid for as long as the returned pointer is
    /// used.
    /// </summary>
    internal static NativeLayouts._ssi_new_volume_parameters* PassThrough005(NativeLayouts._ssi_new_volume_parameters* value)
         => value;

    /// <summary>
    /// Places a ResponseBlock address in the ResponseHolder's first slot. Because of the void**
    /// cast, this write works with any holder layout. The holder must begin with a pointer-sized
    /// field for the stored value to be read back as an address.
    /// </summary>
    internal static std.ResponseHolder* BindPointer006(std.ResponseHolder* target, NativeLayouts.ResponseBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// ConfigBlock counterpart of BindPointer006. The stored address is exactly the argument, with
    /// no offset added.
    /// </summary>
    internal static std.ConfigHolder* BindPointer007(std.ConfigHolder* target, NativeLayouts.ConfigBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Identity on the expand volume request pointer. The request's fields are left for the caller
    /// to fill or read.
    /// </summary>
    internal static NativeLayouts._ssi_expand_volume_request* PassThrough006(NativeLayouts._ssi_expand_volume_request* value)
         => value;

    /// <summary>
    /// Writes a TimerBlock address into a TimerHolder. For example, if pointer is 0x1000, reading
    /// the holder's first slot afterwards yields 0x1000.
    /// </summary>
    internal static std.TimerHolder* BindPointer008(std.TimerHolder* target, NativeLayouts.TimerBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Binds a PhaseBlock into NativeRecord19. Any bytes of the record beyond the first pointer are
    /// not cleared.
    /// </summary>
    internal static std.NativeRecord19* BindPointer009(std.NativeRecord19* target, NativeLayouts.PhaseBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// LockBlock version of the single-slot bind. It does not read or change the LockBlock's
    /// contents; it only records where the block is.
    /// </summary>
    internal static std.NativeRecord25* BindPointer010(std.NativeRecord25* target, NativeLayouts.LockBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Stores a DigestBlock address into NativeRecord27 without reading the block.
    /// </summary>
    internal static std.NativeRecord27* BindPointer011(std.NativeRecord27* target, NativeLayouts.DigestBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Returns the rename request pointer as given. No field inside the request is examined, so an
    /// empty or malformed request passes through unnoticed.
    /// </summary>
    internal static NativeLayouts._ssi_rename_volume_request* PassThrough007(NativeLayouts._ssi_rename_volume_request* value)
         => value;

    /// <summary>
    /// Binds a TallyBlock into NativeRecord31 with the same write-then-return sequence as the other
    /// binders.
    /// </summary>
    internal static std.NativeRecord31* BindPointer012(std.NativeRecord31* target, NativeLayouts.TallyBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Identity on the cache policy request pointer. No check is made here on which policy value
    /// the request holds.
    /// </summary>
    internal static NativeLayouts._ssi_set_volume_cache_policy_request* PassThrough008(NativeLayouts._ssi_set_volume_cache_policy_request* value)
         => value;

    /// <summary>
    /// Binds a SpindleBlock address into NativeRecord41's first slot.
    /// </summary>
    internal static std.NativeRecord41* BindPointer013(std.NativeRecord41* target, NativeLayouts.SpindleBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Returns the write hole policy request pointer unchanged, without dereferencing it.
    /// </summary>
    internal static NativeLayouts._ssi_set_raid_write_hole_policy_request* PassThrough009(NativeLayouts._ssi_set_raid_write_hole_policy_request* value)
         => value;

    /// <summary>
    /// Binds a KnotBlock into NativeRecord43; the block's memory is not touched.
    /// </summary>
    internal static std.NativeRecord43* BindPointer014(std.NativeRecord43* target, NativeLayouts.KnotBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Returns the verify volume request pointer as given.
    /// </summary>
    internal static NativeLayouts._ssi_verify_volume_request* PassThrough010(NativeLayouts._ssi_verify_volume_request* value)
         => value;

    /// <summary>
    /// Binds a Block80Layout27 address. The same pattern is used for Block80Layout25, 26 and 24 in
    /// BindPointer028, 059 and 072, each writing into a different NativeRecord type.
    /// </summary>
    internal static std.NativeRecord53* BindPointer015(std.NativeRecord53* target, NativeLayouts.Block80Layout27* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Binds a VectorBlock into NativeRecord05. The matching copy of a VectorBlock address into a
    /// VectorPair is done by AssignPointer002.
    /// </summary>
    internal static std.NativeRecord05* BindPointer016(std.NativeRecord05* target, NativeLayouts.VectorBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Returns the VectorDeleter pointer unchanged. AssignPointer002 takes a value of this type but
    /// does not read it.
    /// </summary>
    internal static std.VectorDeleter* PassThrough011(std.VectorDeleter* value)
         => value;

    /// <summary>
    /// Copies the VectorBlock address held at *source into the VectorPair's first slot. Example: if
    /// source points at a slot holding 0x2000, target's first slot becomes 0x2000, and the slot at
    /// source still holds 0x2000 as well.
    /// </summary>
    internal static std.VectorPair* AssignPointer002(std.VectorPair* target, std._One_then_variadic_args_t tag, std.VectorDeleter* deleter, NativeLayouts.VectorBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a ThreadBlock into NativeRecord03. PassThrough072 handles a ThreadBlock** separately
    /// and does not go through this record.
    /// </summary>
    internal static std.NativeRecord03* BindPointer017(std.NativeRecord03* target, NativeLayouts.ThreadBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Binds a PoolBlock into NativeRecord01, overwriting the record's first pointer-sized slot.
    /// </summary>
    internal static std.NativeRecord01* BindPointer018(std.NativeRecord01* target, NativeLayouts.PoolBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Returns the PoolDeleter pointer unchanged.
    /// </summary>
    internal static std.PoolDeleter* PassThrough012(std.PoolDeleter* value)
         => value;

    /// <summary>
    /// Moves the PoolBlock address from *source into the PoolPair. Because deleter is ignored,
    /// nothing here sets up how the block will later be released.
    /// </summary>
    internal static std.PoolPair* AssignPointer003(std.PoolPair* target, std._One_then_variadic_args_t tag, std.PoolDeleter* deleter, NativeLayouts.PoolBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a ClockBlock into NativeRecord11.
    /// </summary>
    internal static std.NativeRecord11* BindPointer019(std.NativeRecord11* target, NativeLayouts.ClockBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Stores a ShelfBlock address in a ShelfHolder.
    /// </summary>
    internal static std.ShelfHolder* BindPointer020(std.ShelfHolder* target, NativeLayouts.ShelfBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Stores a TraceBlock address in a TraceHolder, leaving the trace data unread.
    /// </summary>
    internal static std.TraceHolder* BindPointer021(std.TraceHolder* target, NativeLayouts.TraceBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Stores a MarkBlock address in a MarkHolder.
    /// </summary>
    internal static std.MarkHolder* BindPointer022(std.MarkHolder* target, NativeLayouts.MarkBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Binds a BeaconBlock into NativeRecord21.
    /// </summary>
    internal static std.NativeRecord21* BindPointer023(std.NativeRecord21* target, NativeLayouts.BeaconBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Binds a FilterBlock into NativeRecord23.
    /// </summary>
    internal static std.NativeRecord23* BindPointer024(std.NativeRecord23* target, NativeLayouts.FilterBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Binds a PulseBlock into NativeRecord29.
    /// </summary>
    internal static std.NativeRecord29* BindPointer025(std.NativeRecord29* target, NativeLayouts.PulseBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Binds a SpanBlock into NativeRecord33. Only the address is stored; no length or extent is
    /// recorded.
    /// </summary>
    internal static std.NativeRecord33* BindPointer026(std.NativeRecord33* target, NativeLayouts.SpanBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Returns the bool pointer as given. The flag it points at is neither read nor changed.
    /// </summary>
    internal static bool* PassThrough013(bool* value)
         => value;

    /// <summary>
    /// Binds a ReedBlock into NativeRecord45.
    /// </summary>
    internal static std.NativeRecord45* BindPointer027(std.NativeRecord45* target, NativeLayouts.ReedBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Binds a Block80Layout25 address into NativeRecord51.
    /// </summary>
    internal static std.NativeRecord51* BindPointer028(std.NativeRecord51* target, NativeLayouts.Block80Layout25* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Stores a ClusterBlock address in a ClusterHolder.
    /// </summary>
    internal static std.ClusterHolder* BindPointer029(std.ClusterHolder* target, NativeLayouts.ClusterBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    /// <summary>
    /// Binds a TicketBlock into NativeRecord15. AssignPointer004 fills a TicketPair from a
    /// TicketBlock** slot instead.
    /// </summary>
    internal static std.NativeRecord15* BindPointer030(std.NativeRecord15* target, NativeLayouts.TicketBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.TicketDeleter* PassThrough014(std.TicketDeleter* value)
         => value;

    /// <summary>
    /// Copies the TicketBlock address from *source into the TicketPair and leaves *source
    /// unchanged.
    /// </summary>
    internal static std.TicketPair* AssignPointer004(std.TicketPair* target, std._One_then_variadic_args_t tag, std.TicketDeleter* deleter, NativeLayouts.TicketBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Stores a BufferBlock address in a BufferHolder; the buffer's size is not recorded anywhere
    /// in this call.
    /// </summary>
    internal static std.BufferHolder* BindPointer031(std.BufferHolder* target, NativeLayouts.BufferBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.BufferDeleter* PassThrough015(std.BufferDeleter* value)
         => value;

    /// <summary>
    /// Fills the BufferPair from the slot at source. If that slot holds null, null is copied.
    /// </summary>
    internal static std.BufferPair* AssignPointer005(std.BufferPair* target, std._One_then_variadic_args_t tag, std.BufferDeleter* deleter, NativeLayouts.BufferBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Stores a PacketBlock address in a PacketHolder.
    /// </summary>
    internal static std.PacketHolder* BindPointer032(std.PacketHolder* target, NativeLayouts.PacketBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.PacketDeleter* PassThrough016(std.PacketDeleter* value)
         => value;

    /// <summary>
    /// Fills the PacketPair with the address read through source. Both pointers must be valid,
    /// since source is dereferenced and target is written.
    /// </summary>
    internal static std.PacketPair* AssignPointer006(std.PacketPair* target, std._One_then_variadic_args_t tag, std.PacketDeleter* deleter, NativeLayouts.PacketBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Returns the event subscription request pointer unchanged.
    /// </summary>
    internal static NativeLayouts._ssi_create_event_subscription_request* PassThrough017(NativeLayouts._ssi_create_event_subscription_request* value)
         => value;

    /// <summary>
    /// Identity on a NativeRecord64 pointer.
    /// </summary>
    internal static std.NativeRecord64* PassThrough018(std.NativeRecord64* value)
         => value;

    /// <summary>
    /// Stores a QueryBlock address in a QueryHolder.
    /// </summary>
    internal static std.QueryHolder* BindPointer033(std.QueryHolder* target, NativeLayouts.QueryBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.QueryDeleter* PassThrough019(std.QueryDeleter* value)
         => value;

    /// <summary>
    /// Copies the QueryBlock address out of *source into the QueryPair. The deleter argument has no
    /// effect on the result.
    /// </summary>
    internal static std.QueryPair* AssignPointer007(std.QueryPair* target, std._One_then_variadic_args_t tag, std.QueryDeleter* deleter, NativeLayouts.QueryBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Returns the event subscription id pointer as given; the id value itself is not read.
    /// </summary>
    internal static NativeLayouts._ssi_event_subscription_id* PassThrough020(NativeLayouts._ssi_event_subscription_id* value)
         => value;

    /// <summary>
    /// Stores an EntryBlock address in an EntryHolder.
    /// </summary>
    internal static std.EntryHolder* BindPointer034(std.EntryHolder* target, NativeLayouts.EntryBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.EntryDeleter* PassThrough021(std.EntryDeleter* value)
         => value;

    /// <summary>
    /// Fills the EntryPair from *source. Afterwards two slots refer to the same EntryBlock.
    /// </summary>
    internal static std.EntryPair* AssignPointer008(std.EntryPair* target, std._One_then_variadic_args_t tag, std.EntryDeleter* deleter, NativeLayouts.EntryBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Returns the get events request pointer unchanged.
    /// </summary>
    internal static NativeLayouts._ssi_get_events_request* PassThrough022(NativeLayouts._ssi_get_events_request* value)
         => value;

    /// <summary>
    /// Binds a RouteBlock into NativeRecord07.
    /// </summary>
    internal static std.NativeRecord07* BindPointer035(std.NativeRecord07* target, NativeLayouts.RouteBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.RouteDeleter* PassThrough023(std.RouteDeleter* value)
         => value;

    /// <summary>
    /// Copies the RouteBlock address from *source into the RoutePair.
    /// </summary>
    internal static std.RoutePair* AssignPointer009(std.RoutePair* target, std._One_then_variadic_args_t tag, std.RouteDeleter* deleter, NativeLayouts.RouteBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Stores a FrameBlock address in a FrameHolder.
    /// </summary>
    internal static std.FrameHolder* BindPointer036(std.FrameHolder* target, NativeLayouts.FrameBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.FrameDeleter* PassThrough024(std.FrameDeleter* value)
         => value;

    /// <summary>
    /// Fills the FramePair with the FrameBlock address read through source.
    /// </summary>
    internal static std.FramePair* AssignPointer010(std.FramePair* target, std._One_then_variadic_args_t tag, std.FrameDeleter* deleter, NativeLayouts.FrameBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Stores a RingBlock address in a RingHolder.
    /// </summary>
    internal static std.RingHolder* BindPointer037(std.RingHolder* target, NativeLayouts.RingBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.RingDeleter* PassThrough025(std.RingDeleter* value)
         => value;

    /// <summary>
    /// Writes a RingBlock address into a SharedPair. AssignPointer012 writes a PortBlock address
    /// into the same SharedPair type. Because the write goes through void**, the record keeps no
    /// note of which block kind it holds, so a reader must know this from context.
    /// </summary>
    internal static std.SharedPair* AssignPointer011(std.SharedPair* target, std._One_then_variadic_args_t tag, std.RingDeleter* deleter, NativeLayouts.RingBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    internal static std.PortHolder* BindPointer038(std.PortHolder* target, NativeLayouts.PortBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.PortDeleter* PassThrough026(std.PortDeleter* value)
         => value;

    /// <summary>
    /// PortBlock counterpart of AssignPointer011, sharing its SharedPair target type. Only the
    /// first slot changes.
    /// </summary>
    internal static std.SharedPair* AssignPointer012(std.SharedPair* target, std._One_then_variadic_args_t tag, std.PortDeleter* deleter, NativeLayouts.PortBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a VaultBlock into NativeRecord36.
    /// </summary>
    internal static std.NativeRecord36* BindPointer039(std.NativeRecord36* target, NativeLayouts.VaultBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.VaultDeleter* PassThrough027(std.VaultDeleter* value)
         => value;

    /// <summary>
    /// Copies the VaultBlock address from *source into the VaultPair.
    /// </summary>
    internal static std.VaultPair* AssignPointer013(std.VaultPair* target, std._One_then_variadic_args_t tag, std.VaultDeleter* deleter, NativeLayouts.VaultBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a QuillBlock into NativeRecord38.
    /// </summary>
    internal static std.NativeRecord38* BindPointer040(std.NativeRecord38* target, NativeLayouts.QuillBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.QuillDeleter* PassThrough028(std.QuillDeleter* value)
         => value;

    /// <summary>
    /// Fills the QuillPair from *source.
    /// </summary>
    internal static std.QuillPair* AssignPointer014(std.QuillPair* target, std._One_then_variadic_args_t tag, std.QuillDeleter* deleter, NativeLayouts.QuillBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a NookBlock into NativeRecord48.
    /// </summary>
    internal static std.NativeRecord48* BindPointer041(std.NativeRecord48* target, NativeLayouts.NookBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.NookDeleter* PassThrough029(std.NookDeleter* value)
         => value;

    /// <summary>
    /// Fills the NookPair from *source; tag and deleter are not read.
    /// </summary>
    internal static std.NookPair* AssignPointer015(std.NookPair* target, std._One_then_variadic_args_t tag, std.NookDeleter* deleter, NativeLayouts.NookBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Stores a CursorBlock address in a CursorHolder; the cursor's position data is not touched.
    /// </summary>
    internal static std.CursorHolder* BindPointer042(std.CursorHolder* target, NativeLayouts.CursorBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.CursorDeleter* PassThrough030(std.CursorDeleter* value)
         => value;

    /// <summary>
    /// Fills the CursorPair from *source.
    /// </summary>
    internal static std.CursorPair* AssignPointer016(std.CursorPair* target, std._One_then_variadic_args_t tag, std.CursorDeleter* deleter, NativeLayouts.CursorBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a ScopeBlock into NativeRecord08.
    /// </summary>
    internal static std.NativeRecord08* BindPointer043(std.NativeRecord08* target, NativeLayouts.ScopeBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.ScopeDeleter* PassThrough031(std.ScopeDeleter* value)
         => value;

    /// <summary>
    /// Fills the ScopePair from *source.
    /// </summary>
    internal static std.ScopePair* AssignPointer017(std.ScopePair* target, std._One_then_variadic_args_t tag, std.ScopeDeleter* deleter, NativeLayouts.ScopeBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a CradleBlock into NativeRecord34.
    /// </summary>
    internal static std.NativeRecord34* BindPointer044(std.NativeRecord34* target, NativeLayouts.CradleBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.CradleDeleter* PassThrough032(std.CradleDeleter* value)
         => value;

    /// <summary>
    /// Fills the CradlePair from *source.
    /// </summary>
    internal static std.CradlePair* AssignPointer018(std.CradlePair* target, std._One_then_variadic_args_t tag, std.CradleDeleter* deleter, NativeLayouts.CradleBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a RegionBlock into NativeRecord16.
    /// </summary>
    internal static std.NativeRecord16* BindPointer045(std.NativeRecord16* target, NativeLayouts.RegionBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.RegionDeleter* PassThrough033(std.RegionDeleter* value)
         => value;

    /// <summary>
    /// Fills the RegionPair from *source.
    /// </summary>
    internal static std.RegionPair* AssignPointer019(std.RegionPair* target, std._One_then_variadic_args_t tag, std.RegionDeleter* deleter, NativeLayouts.RegionBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a JournalBlock into NativeRecord12.
    /// </summary>
    internal static std.NativeRecord12* BindPointer046(std.NativeRecord12* target, NativeLayouts.JournalBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.JournalDeleter* PassThrough034(std.JournalDeleter* value)
         => value;

    /// <summary>
    /// Fills the JournalPair from *source; the journal contents are not read.
    /// </summary>
    internal static std.JournalPair* AssignPointer020(std.JournalPair* target, std._One_then_variadic_args_t tag, std.JournalDeleter* deleter, NativeLayouts.JournalBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Stores an OrbitBlock address in an OrbitHolder.
    /// </summary>
    internal static std.OrbitHolder* BindPointer047(std.OrbitHolder* target, NativeLayouts.OrbitBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.OrbitDeleter* PassThrough035(std.OrbitDeleter* value)
         => value;

    internal static std.OrbitPair* AssignPointer021(std.OrbitPair* target, std._One_then_variadic_args_t tag, std.OrbitDeleter* deleter, NativeLayouts.OrbitBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Stores an AnchorBlock address in an AnchorHolder.
    /// </summary>
    internal static std.AnchorHolder* BindPointer048(std.AnchorHolder* target, NativeLayouts.AnchorBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.AnchorDeleter* PassThrough036(std.AnchorDeleter* value)
         => value;

    internal static std.AnchorPair* AssignPointer022(std.AnchorPair* target, std._One_then_variadic_args_t tag, std.AnchorDeleter* deleter, NativeLayouts.AnchorBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Stores a CoilBlock address in a CoilHolder.
    /// </summary>
    internal static std.CoilHolder* BindPointer049(std.CoilHolder* target, NativeLayouts.CoilBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.CoilDeleter* PassThrough037(std.CoilDeleter* value)
         => value;

    internal static std.CoilPair* AssignPointer023(std.CoilPair* target, std._One_then_variadic_args_t tag, std.CoilDeleter* deleter, NativeLayouts.CoilBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Stores an EventBlock address in an EventHolder. No event is raised or queued.
    /// </summary>
    internal static std.EventHolder* BindPointer050(std.EventHolder* target, NativeLayouts.EventBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.EventDeleter* PassThrough038(std.EventDeleter* value)
         => value;

    /// <summary>
    /// Fills the EventPair from *source.
    /// </summary>
    internal static std.EventPair* AssignPointer024(std.EventPair* target, std._One_then_variadic_args_t tag, std.EventDeleter* deleter, NativeLayouts.EventBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Stores a StatusBlock address in a StatusHolder. For copying just a 16-bit status value, see
    /// StoreStatusCode001.
    /// </summary>
    internal static std.StatusHolder* BindPointer051(std.StatusHolder* target, NativeLayouts.StatusBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.StatusDeleter* PassThrough039(std.StatusDeleter* value)
         => value;

    internal static std.StatusPair* AssignPointer025(std.StatusPair* target, std._One_then_variadic_args_t tag, std.StatusDeleter* deleter, NativeLayouts.StatusBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Stores a BridgeBlock address in a BridgeHolder.
    /// </summary>
    internal static std.BridgeHolder* BindPointer052(std.BridgeHolder* target, NativeLayouts.BridgeBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.BridgeDeleter* PassThrough040(std.BridgeDeleter* value)
         => value;

    internal static std.BridgePair* AssignPointer026(std.BridgePair* target, std._One_then_variadic_args_t tag, std.BridgeDeleter* deleter, NativeLayouts.BridgeBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a ZoneBlock into NativeRecord18.
    /// </summary>
    internal static std.NativeRecord18* BindPointer053(std.NativeRecord18* target, NativeLayouts.ZoneBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.ZoneDeleter* PassThrough041(std.ZoneDeleter* value)
         => value;

    internal static std.ZonePair* AssignPointer027(std.ZonePair* target, std._One_then_variadic_args_t tag, std.ZoneDeleter* deleter, NativeLayouts.ZoneBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a StreamBlock into NativeRecord24; no stream position or data is read.
    /// </summary>
    internal static std.NativeRecord24* BindPointer054(std.NativeRecord24* target, NativeLayouts.StreamBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.StreamDeleter* PassThrough042(std.StreamDeleter* value)
         => value;

    internal static std.StreamPair* AssignPointer028(std.StreamPair* target, std._One_then_variadic_args_t tag, std.StreamDeleter* deleter, NativeLayouts.StreamBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a MeterBlock into NativeRecord26.
    /// </summary>
    internal static std.NativeRecord26* BindPointer055(std.NativeRecord26* target, NativeLayouts.MeterBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.MeterDeleter* PassThrough043(std.MeterDeleter* value)
         => value;

    internal static std.MeterPair* AssignPointer029(std.MeterPair* target, std._One_then_variadic_args_t tag, std.MeterDeleter* deleter, NativeLayouts.MeterBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a GlyphBlock into NativeRecord30.
    /// </summary>
    internal static std.NativeRecord30* BindPointer056(std.NativeRecord30* target, NativeLayouts.GlyphBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.GlyphDeleter* PassThrough044(std.GlyphDeleter* value)
         => value;

    internal static std.GlyphPair* AssignPointer030(std.GlyphPair* target, std._One_then_variadic_args_t tag, std.GlyphDeleter* deleter, NativeLayouts.GlyphBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a PrismBlock into NativeRecord40.
    /// </summary>
    internal static std.NativeRecord40* BindPointer057(std.NativeRecord40* target, NativeLayouts.PrismBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.PrismDeleter* PassThrough045(std.PrismDeleter* value)
         => value;

    internal static std.PrismPair* AssignPointer031(std.PrismPair* target, std._One_then_variadic_args_t tag, std.PrismDeleter* deleter, NativeLayouts.PrismBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds an ArcBlock into NativeRecord42.
    /// </summary>
    internal static std.NativeRecord42* BindPointer058(std.NativeRecord42* target, NativeLayouts.ArcBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.ArcDeleter* PassThrough046(std.ArcDeleter* value)
         => value;

    internal static std.ArcPair* AssignPointer032(std.ArcPair* target, std._One_then_variadic_args_t tag, std.ArcDeleter* deleter, NativeLayouts.ArcBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a Block80Layout26 into NativeRecord52. AssignPointer033 copies the same block type
    /// into a Layout26Pair.
    /// </summary>
    internal static std.NativeRecord52* BindPointer059(std.NativeRecord52* target, NativeLayouts.Block80Layout26* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.Layout26Deleter* PassThrough047(std.Layout26Deleter* value)
         => value;

    /// <summary>
    /// Fills the Layout26Pair from the Block80Layout26 address at *source.
    /// </summary>
    internal static std.Layout26Pair* AssignPointer033(std.Layout26Pair* target, std._One_then_variadic_args_t tag, std.Layout26Deleter* deleter, NativeLayouts.Block80Layout26** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a LatchBlock into NativeRecord04; the latch state is not read.
    /// </summary>
    internal static std.NativeRecord04* BindPointer060(std.NativeRecord04* target, NativeLayouts.LatchBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.LatchDeleter* PassThrough048(std.LatchDeleter* value)
         => value;

    internal static std.LatchPair* AssignPointer034(std.LatchPair* target, std._One_then_variadic_args_t tag, std.LatchDeleter* deleter, NativeLayouts.LatchBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a SlotBlock into NativeRecord02.
    /// </summary>
    internal static std.NativeRecord02* BindPointer061(std.NativeRecord02* target, NativeLayouts.SlotBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.SlotDeleter* PassThrough049(std.SlotDeleter* value)
         => value;

    internal static std.SlotPair* AssignPointer035(std.SlotPair* target, std._One_then_variadic_args_t tag, std.SlotDeleter* deleter, NativeLayouts.SlotBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Stores a GateBlock address in a GateHolder.
    /// </summary>
    internal static std.GateHolder* BindPointer062(std.GateHolder* target, NativeLayouts.GateBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.GateDeleter* PassThrough050(std.GateDeleter* value)
         => value;

    internal static std.GatePair* AssignPointer036(std.GatePair* target, std._One_then_variadic_args_t tag, std.GateDeleter* deleter, NativeLayouts.GateBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a ProbeBlock into NativeRecord10.
    /// </summary>
    internal static std.NativeRecord10* BindPointer063(std.NativeRecord10* target, NativeLayouts.ProbeBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.ProbeDeleter* PassThrough051(std.ProbeDeleter* value)
         => value;

    internal static std.ProbePair* AssignPointer037(std.ProbePair* target, std._One_then_variadic_args_t tag, std.ProbeDeleter* deleter, NativeLayouts.ProbeBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Stores a HingeBlock address in a HingeHolder.
    /// </summary>
    internal static std.HingeHolder* BindPointer064(std.HingeHolder* target, NativeLayouts.HingeBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.HingeDeleter* PassThrough052(std.HingeDeleter* value)
         => value;

    internal static std.HingePair* AssignPointer038(std.HingePair* target, std._One_then_variadic_args_t tag, std.HingeDeleter* deleter, NativeLayouts.HingeBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Stores a RivetBlock address in a RivetHolder.
    /// </summary>
    internal static std.RivetHolder* BindPointer065(std.RivetHolder* target, NativeLayouts.RivetBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.RivetDeleter* PassThrough053(std.RivetDeleter* value)
         => value;

    internal static std.RivetPair* AssignPointer039(std.RivetPair* target, std._One_then_variadic_args_t tag, std.RivetDeleter* deleter, NativeLayouts.RivetBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Stores a SocketBlock address in a SocketHolder. No connection is opened or checked.
    /// </summary>
    internal static std.SocketHolder* BindPointer066(std.SocketHolder* target, NativeLayouts.SocketBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.SocketDeleter* PassThrough054(std.SocketDeleter* value)
         => value;

    internal static std.SocketPair* AssignPointer040(std.SocketPair* target, std._One_then_variadic_args_t tag, std.SocketDeleter* deleter, NativeLayouts.SocketBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a SpoolBlock into NativeRecord20.
    /// </summary>
    internal static std.NativeRecord20* BindPointer067(std.NativeRecord20* target, NativeLayouts.SpoolBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.SpoolDeleter* PassThrough055(std.SpoolDeleter* value)
         => value;

    internal static std.SpoolPair* AssignPointer041(std.SpoolPair* target, std._One_then_variadic_args_t tag, std.SpoolDeleter* deleter, NativeLayouts.SpoolBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a RelayBlock into NativeRecord22.
    /// </summary>
    internal static std.NativeRecord22* BindPointer068(std.NativeRecord22* target, NativeLayouts.RelayBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.RelayDeleter* PassThrough056(std.RelayDeleter* value)
         => value;

    internal static std.RelayPair* AssignPointer042(std.RelayPair* target, std._One_then_variadic_args_t tag, std.RelayDeleter* deleter, NativeLayouts.RelayBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a SampleBlock into NativeRecord28.
    /// </summary>
    internal static std.NativeRecord28* BindPointer069(std.NativeRecord28* target, NativeLayouts.SampleBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.SampleDeleter* PassThrough057(std.SampleDeleter* value)
         => value;

    internal static std.SamplePair* AssignPointer043(std.SamplePair* target, std._One_then_variadic_args_t tag, std.SampleDeleter* deleter, NativeLayouts.SampleBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a HatchBlock into NativeRecord32.
    /// </summary>
    internal static std.NativeRecord32* BindPointer070(std.NativeRecord32* target, NativeLayouts.HatchBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.HatchDeleter* PassThrough058(std.HatchDeleter* value)
         => value;

    internal static std.HatchPair* AssignPointer044(std.HatchPair* target, std._One_then_variadic_args_t tag, std.HatchDeleter* deleter, NativeLayouts.HatchBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a WickBlock into NativeRecord44.
    /// </summary>
    internal static std.NativeRecord44* BindPointer071(std.NativeRecord44* target, NativeLayouts.WickBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.WickDeleter* PassThrough059(std.WickDeleter* value)
         => value;

    internal static std.WickPair* AssignPointer045(std.WickPair* target, std._One_then_variadic_args_t tag, std.WickDeleter* deleter, NativeLayouts.WickBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a Block80Layout24 into NativeRecord50. AssignPointer046 fills a Layout24Pair with the
    /// same block type.
    /// </summary>
    internal static std.NativeRecord50* BindPointer072(std.NativeRecord50* target, NativeLayouts.Block80Layout24* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.Layout24Deleter* PassThrough060(std.Layout24Deleter* value)
         => value;

    internal static std.Layout24Pair* AssignPointer046(std.Layout24Pair* target, std._One_then_variadic_args_t tag, std.Layout24Deleter* deleter, NativeLayouts.Block80Layout24** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Stores a SectorBlock address in a SectorHolder.
    /// </summary>
    internal static std.SectorHolder* BindPointer073(std.SectorHolder* target, NativeLayouts.SectorBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.SectorDeleter* PassThrough061(std.SectorDeleter* value)
         => value;

    internal static std.SectorPair* AssignPointer047(std.SectorPair* target, std._One_then_variadic_args_t tag, std.SectorDeleter* deleter, NativeLayouts.SectorBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a LedgerBlock into NativeRecord14.
    /// </summary>
    internal static std.NativeRecord14* BindPointer074(std.NativeRecord14* target, NativeLayouts.LedgerBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.LedgerDeleter* PassThrough062(std.LedgerDeleter* value)
         => value;

    internal static std.LedgerPair* AssignPointer048(std.LedgerPair* target, std._One_then_variadic_args_t tag, std.LedgerDeleter* deleter, NativeLayouts.LedgerBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Stores a SignalBlock address in a SignalHolder.
    /// </summary>
    internal static std.SignalHolder* BindPointer075(std.SignalHolder* target, NativeLayouts.SignalBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.SignalDeleter* PassThrough063(std.SignalDeleter* value)
         => value;

    internal static std.SignalPair* AssignPointer049(std.SignalPair* target, std._One_then_variadic_args_t tag, std.SignalDeleter* deleter, NativeLayouts.SignalBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Stores a TokenBlock address in a TokenHolder.
    /// </summary>
    internal static std.TokenHolder* BindPointer076(std.TokenHolder* target, NativeLayouts.TokenBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.TokenDeleter* PassThrough064(std.TokenDeleter* value)
         => value;

    internal static std.TokenPair* AssignPointer050(std.TokenPair* target, std._One_then_variadic_args_t tag, std.TokenDeleter* deleter, NativeLayouts.TokenBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Stores a CommandBlock address in a CommandHolder; no command is run.
    /// </summary>
    internal static std.CommandHolder* BindPointer077(std.CommandHolder* target, NativeLayouts.CommandBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.CommandDeleter* PassThrough065(std.CommandDeleter* value)
         => value;

    internal static std.CommandPair* AssignPointer051(std.CommandPair* target, std._One_then_variadic_args_t tag, std.CommandDeleter* deleter, NativeLayouts.CommandBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Stores a ValveBlock address in a ValveHolder.
    /// </summary>
    internal static std.ValveHolder* BindPointer078(std.ValveHolder* target, NativeLayouts.ValveBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.ValveDeleter* PassThrough066(std.ValveDeleter* value)
         => value;

    internal static std.ValvePair* AssignPointer052(std.ValvePair* target, std._One_then_variadic_args_t tag, std.ValveDeleter* deleter, NativeLayouts.ValveBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Binds a MaskBlock into NativeRecord06.
    /// </summary>
    internal static std.NativeRecord06* BindPointer079(std.NativeRecord06* target, NativeLayouts.MaskBlock* pointer) {
        *(void**)target = pointer;
        return target;
    }

    internal static std.MaskDeleter* PassThrough067(std.MaskDeleter* value)
         => value;

    /// <summary>
    /// Fills the MaskPair from *source, the last of the AssignPointer copies. Like the others, it
    /// leaves the source slot as it was.
    /// </summary>
    internal static std.MaskPair* AssignPointer053(std.MaskPair* target, std._One_then_variadic_args_t tag, std.MaskDeleter* deleter, NativeLayouts.MaskBlock** source) {
        *(void**)target = *(void**)source;
        return target;
    }

    /// <summary>
    /// Takes a pointer and does nothing with it. The argument is not read, so any value, including
    /// null, is accepted, and nothing is released.
    /// </summary>
    internal static void NoOpPointer001(void* pointer) {
    }

    /// <summary>
    /// IsTrueForIq001 returns true without reading value. The U1 return attribute marshals the bool
    /// as a single byte when it crosses into native code, so the caller there sees 1.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsTrueForIq001(NativeLayouts.Small.Block8Layout02* value)
         => true;

    /// <summary>
    /// Returns the Block8Layout02 pointer unchanged.
    /// </summary>
    internal static NativeLayouts.Small.Block8Layout02* PassThrough068(NativeLayouts.Small.Block8Layout02* value)
         => value;

    /// <summary>
    /// IsTrueForIr001 behaves like IsTrueForIq001 for a Block8Layout01 argument: the result is true
    /// and the argument is never read.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsTrueForIr001(NativeLayouts.Small.Block8Layout01* value)
         => true;

    /// <summary>
    /// Returns the Block8Layout01 pointer unchanged.
    /// </summary>
    internal static NativeLayouts.Small.Block8Layout01* PassThrough069(NativeLayouts.Small.Block8Layout01* value)
         => value;

    /// <summary>
    /// Returns a MailboxBlock** as given. Neither the outer slot nor the block it leads to is read.
    /// </summary>
    internal static NativeLayouts.MailboxBlock** PassThrough070(NativeLayouts.MailboxBlock** value)
         => value;

    /// <summary>
    /// Returns a WindowBlock** unchanged. Compare BindPointer001, which stores a single
    /// WindowBlock* in a record.
    /// </summary>
    internal static NativeLayouts.WindowBlock** PassThrough071(NativeLayouts.WindowBlock** value)
         => value;

    /// <summary>
    /// Returns a ThreadBlock** unchanged, with no dereference at either level.
    /// </summary>
    internal static NativeLayouts.ThreadBlock** PassThrough072(NativeLayouts.ThreadBlock** value)
         => value;

    /// <summary>
    /// Unlike the AssignPointer methods, this stores the address of the controller slot itself, not
    /// the Controller pointer read from it. target's first slot ends up holding controller, so
    /// reaching the Controller through the holder takes two dereferences. The slot at controller
    /// must stay valid for as long as the holder is used. tag is not read.
    /// </summary>
    internal static std.ControllerHolder* BindControllerPointer001(std.ControllerHolder* target, std._Exact_args_t tag, NativeLayouts.Controller** controller) {
        *(void**)target = controller;
        return target;
    }

    /// <summary>
    /// Passes each of the five containers to its destroy helper in parameter order: the map, then
    /// both sets, then both lists. The calls run one after another with no try/finally, so if one
    /// helper throws, the containers after it are not handed on.
    /// </summary>
    internal static void ReleaseBuffers001(std.NameMap* map, std.NameSet* first, std.NameSet* second, std.NameList* third, std.NameList* fourth) {
        DestroyMap(map);
        // first and second both go through DestroySet, one after the other.
        DestroySet(first);
        DestroySet(second);
        // third and fourth both go through DestroyList, in that order.
        DestroyList(third);
        DestroyList(fourth);
    }

    /// <summary>
    /// Copies exactly two bytes, read as a ushort from the start of status, into the start of
    /// target, then returns target. Any further bytes in either record are ignored. Example: if
    /// status begins with the bytes 0x05 0x00, target afterwards begins with 0x05 0x00, which a
    /// little-endian reader sees as 5.
    /// </summary>
    internal static std.StatusCopy* StoreStatusCode001(std.StatusCopy* target, NativeLayouts.ssi_status* status) {
        *(ushort*)target = *(ushort*)status;
        // Returning target lets the caller read the copied code straight from the result.
        return target;
    }
}
