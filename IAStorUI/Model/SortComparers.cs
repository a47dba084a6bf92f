/*
 * Comparers that sort drive rows by one column in either direction. NaturalStringComparer and
 * NumericComparer hold the direction logic as static Compare methods. Each Drive comparer derives
 * from DirectionComparer, picks one property from the two DriveViewModel rows and hands it to one
 * of those methods or, for location, to CompareTo; descending order always comes from swapping the
 * operands. Rows lacking the value, such as drives with no volume or non-VMD drives, sort after
 * rows that have it regardless of direction. String keys must not be null, since the natural
 * comparison throws on null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IAStorUI.Model
{
    /// <summary>
    /// Uses StrCmpLogicalW, so runs of digits compare by numeric value: "Disk 2" sorts before "Disk
    /// 10".
    /// </summary>
    public sealed class NaturalStringComparer : Comparer<string>
    {
        private readonly ListSortDirection direction;

        public NaturalStringComparer(ListSortDirection direction)
        {
            this.direction = direction;
        }

        public override int Compare(string lhs, string rhs)
        {
            return Compare(direction, lhs, rhs);
        }

        public static int Compare(ListSortDirection direction, string lhs, string rhs)
        {
            // A null key throws, so a column property that can be null aborts the whole sort.
            if(lhs == null)
            {
                throw new System.ArgumentNullException("lhs");
            }
            if (rhs == null)
            {
                throw new System.ArgumentNullException("rhs");
            }

            // Descending swaps the operands instead of negating the result.
            return direction == ListSortDirection.Ascending ?
                NativeMethods.StrCmpLogicalW(lhs, rhs) :
                NativeMethods.StrCmpLogicalW(rhs, lhs);
        }
    }

    public sealed class NumericComparer<T> : Comparer<T> where T : IComparable
    {
        private readonly ListSortDirection direction;

        public NumericComparer(ListSortDirection direction)
        {
            this.direction = direction;
        }

        public override int Compare(T lhs, T rhs)
        {
            return Compare(direction, lhs, rhs);
        }

        /// <summary>
        /// Works for any IComparable, such as the ulong drive sizes. For a reference type, lhs must
        /// not be null because CompareTo is called on it.
        /// </summary>
        public static int Compare(ListSortDirection direction, T lhs, T rhs)
        {
            return direction == ListSortDirection.Ascending ?
                 lhs.CompareTo(rhs) :
                 rhs.CompareTo(lhs);
        }
    }

    /// <summary>
    /// Holds the sort direction for the drive comparers. It is fixed at construction, so changing
    /// direction needs a new comparer instance.
    /// </summary>
    public abstract class DirectionComparer<T> : Comparer<T>
    {
        protected DirectionComparer(ListSortDirection direction)
        {
            Direction = direction;
        }

        protected ListSortDirection Direction
        {
            get;
        }
    }

    public sealed class DriveModelNumberComparer : DirectionComparer<DriveViewModel>
    {
        public DriveModelNumberComparer(ListSortDirection direction) : base(direction)
        {
        }

        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            // Model numbers such as "X20" and "X100" are ordered by their embedded number.
            return NaturalStringComparer.Compare(Direction, lhs.Model.ModelNumber, rhs.Model.ModelNumber);
        }
    }

    public sealed class DriveSerialNumberComparer : DirectionComparer<DriveViewModel>
    {
        public DriveSerialNumberComparer(ListSortDirection direction) : base(direction)
        {
        }

        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            return NaturalStringComparer.Compare(Direction, lhs.Model.SerialNumber, rhs.Model.SerialNumber);
        }
    }

    public sealed class DriveLocationComparer : DirectionComparer<DriveViewModel>
    {
        public DriveLocationComparer(ListSortDirection direction) : base(direction)
        {
        }

        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            // Uses the ScsiAddress value's own CompareTo rather than the displayed location text.
            return Direction == ListSortDirection.Ascending
                     ? lhs.Model.ScsiAddress.CompareTo(rhs.Model.ScsiAddress)
                     : rhs.Model.ScsiAddress.CompareTo(lhs.Model.ScsiAddress);
        }
    }

    public sealed class DriveStatusComparer : DirectionComparer<DriveViewModel>
    {
        public DriveStatusComparer(ListSortDirection direction) : base(direction)
        {
        }

        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            // Compares the status text the row shows, not an underlying status enum.
            return NaturalStringComparer.Compare(Direction, lhs.Status, rhs.Status);
        }
    }

    public sealed class DriveUsageComparer : DirectionComparer<DriveViewModel>
    {
        public DriveUsageComparer(ListSortDirection direction) : base(direction)
        {
        }

        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            return NaturalStringComparer.Compare(Direction, lhs.Usage, rhs.Usage);
        }
    }

    public sealed class DriveMemberOfComparer : DirectionComparer<DriveViewModel>
    {
        public DriveMemberOfComparer(ListSortDirection direction) : base(direction)
        {
        }

        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            // Only each drive's first volume counts. Example: A has Vol1 and B has none, so A
            // comes before B in either direction; if neither has a volume, the result is 0.
            VolumeViewModel lhsVolume = lhs.VolumesOnDrive.FirstOrDefault();
            VolumeViewModel rhsVolume = rhs.VolumesOnDrive.FirstOrDefault();

            if (lhsVolume == null)
            {
                return rhsVolume == null ? 0 : 1;
            }

            return rhsVolume == null ? -1 : NaturalStringComparer.Compare(Direction, lhsVolume.Model.Name, rhsVolume.Model.Name);
        }
    }

    public sealed class DriveArrayComparer : DirectionComparer<DriveViewModel>
    {
        public DriveArrayComparer(ListSortDirection direction) : base(direction)
        {
        }

        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            // The null-conditional checks also let a null row fall into the no-array group, which
            // sorts last.
            if (lhs?.ArrayOnDrive == null)
            {
                return rhs?.ArrayOnDrive == null ? 0 : 1;
            }

            return rhs?.ArrayOnDrive == null ? -1 : NaturalStringComparer.Compare(Direction, lhs.ArrayOnDrive.Name, rhs.ArrayOnDrive.Name);
        }
    }

    public sealed class DriveTypeComparer : DirectionComparer<DriveViewModel>
    {
        public DriveTypeComparer(ListSortDirection direction) : base(direction)
        {
        }

        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            return NaturalStringComparer.Compare(Direction, lhs.Type, rhs.Type);
        }
    }

    public class DriveSizeComparer : DirectionComparer<DriveViewModel>
    {
        public DriveSizeComparer(ListSortDirection direction) : base(direction)
        {
        }

        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            // Sizes compare as ulong byte counts rather than as formatted text.
            return NumericComparer<ulong>.Compare(this.Direction, lhs.Model.TotalSize, rhs.Model.TotalSize);
        }
    }

    public class DriveSystemComparer : DirectionComparer<DriveViewModel>
    {
        public DriveSystemComparer(ListSortDirection direction) : base(direction)
        {
        }

        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            // This SystemDrive is the row's text, unlike the bool on the model that StorageQueries
            // reads.
            return NaturalStringComparer.Compare(Direction, lhs.SystemDrive, rhs.SystemDrive);
        }
    }

    public sealed class DriveNegotiatedLinkRateComparer : DirectionComparer<DriveViewModel>
    {
        public DriveNegotiatedLinkRateComparer(ListSortDirection direction) : base(direction)
        {
        }

        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            return NaturalStringComparer.Compare(Direction, lhs.NegotiatedLinkRate, rhs.NegotiatedLinkRate);
        }
    }

    public sealed class DriveDataCacheComparer : DirectionComparer<DriveViewModel>
    {
        public DriveDataCacheComparer(ListSortDirection direction) : base(direction)
        {
        }

        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            return NaturalStringComparer.Compare(Direction, lhs.DriveDataCache, rhs.DriveDataCache);
        }
    }

    public sealed class DriveCommandQueuingComparer : DirectionComparer<DriveViewModel>
    {
        public DriveCommandQueuingComparer(ListSortDirection direction) : base(direction)
        {
        }

        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            return NaturalStringComparer.Compare(Direction, lhs.CommandQueuing, rhs.CommandQueuing);
        }
    }

    public sealed class DriveFirmwareComparer : DirectionComparer<DriveViewModel>
    {
        public DriveFirmwareComparer(ListSortDirection direction) : base(direction)
        {
        }

        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            return NaturalStringComparer.Compare(Direction, lhs.Model.FirmwareRevision, rhs.Model.FirmwareRevision);
        }
    }

    public sealed class DrivePhysicalSectorSizeComparer : DirectionComparer<DriveViewModel>
    {
        public DrivePhysicalSectorSizeComparer(ListSortDirection direction) : base(direction)
        {
        }

        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            // Sector sizes compare as text in natural order, so "512" sorts before "4096".
            return NaturalStringComparer.Compare(Direction, lhs.PhysicalSectorSize, rhs.PhysicalSectorSize);
        }
    }

    public sealed class DriveLogicalSectorSizeComparer : DirectionComparer<DriveViewModel>
    {
        public DriveLogicalSectorSizeComparer(ListSortDirection direction) : base(direction)
        {
        }

        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            return NaturalStringComparer.Compare(Direction, lhs.LogicalSectorSize, rhs.LogicalSectorSize);
        }
    }

    public sealed class DriveIsPchConnectedComparer : DirectionComparer<DriveViewModel>
    {
        public DriveIsPchConnectedComparer(ListSortDirection direction) : base(direction)
        {
        }

        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            // IsPchConnected is compared as text, so the order follows its displayed values.
            return NaturalStringComparer.Compare(Direction, lhs.IsPchConnected, rhs.IsPchConnected);
        }
    }

    public sealed class DriveCpuSocketNumberComparer : DirectionComparer<DriveViewModel>
    {
        public DriveCpuSocketNumberComparer(ListSortDirection direction) : base(direction)
        {
        }

        /// <summary>
        /// Socket number exists only on VmdDriveViewModel. Any other drive rows are equal to each
        /// other and sort after every VMD row in both directions.
        /// </summary>
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            VmdDriveViewModel rhsDrive= rhs as VmdDriveViewModel;
            VmdDriveViewModel lhsDrive = lhs as VmdDriveViewModel;

            if (lhsDrive == null)
            {
                return rhsDrive == null ? 0 : 1;
            }

            return rhsDrive == null ? -1 : NaturalStringComparer.Compare(Direction, lhsDrive.SocketNumber, rhsDrive.SocketNumber);
        }
    }

    public sealed class DriveVmdControllerNumberComparer : DirectionComparer<DriveViewModel>
    {
        public DriveVmdControllerNumberComparer(ListSortDirection direction) : base(direction)
        {
        }

        /// <summary>
        /// Applies the same VMD-only rule as the socket comparer, keyed on VmdControllerNumber.
        /// </summary>
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            VmdDriveViewModel rhsDrive= rhs as VmdDriveViewModel;
            VmdDriveViewModel lhsDrive = lhs as VmdDriveViewModel;

            if (lhsDrive == null)
            {
                return rhsDrive == null ? 0 : 1;
            }

            return rhsDrive == null ? -1 : NaturalStringComparer.Compare(Direction, lhsDrive.VmdControllerNumber, rhsDrive.VmdControllerNumber);
        }
    }

    public sealed class DriveRootPortOffsetComparer : DirectionComparer<DriveViewModel>
    {
        public DriveRootPortOffsetComparer(ListSortDirection direction) : base(direction)
        {
        }

        /// <summary>
        /// Applies the same VMD-only rule, keyed on RootPortOffset.
        /// </summary>
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            VmdDriveViewModel rhsDrive= rhs as VmdDriveViewModel;
            VmdDriveViewModel lhsDrive = lhs as VmdDriveViewModel;

            if (lhsDrive == null)
            {
                return rhsDrive == null ? 0 : 1;
            }

            return rhsDrive == null ? -1 : NaturalStringComparer.Compare(Direction, lhsDrive.RootPortOffset, rhsDrive.RootPortOffset);
        }
    }

    public sealed class DrivePhysicalSlotNumberComparer : DirectionComparer<DriveViewModel>
    {
        public DrivePhysicalSlotNumberComparer(ListSortDirection direction) : base(direction)
        {
        }

        /// <summary>
        /// Applies the same VMD-only rule, keyed on PhysicalSlotNumber.
        /// </summary>
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            VmdDriveViewModel rhsDrive= rhs as VmdDriveViewModel;
            VmdDriveViewModel lhsDrive = lhs as VmdDriveViewModel;

            if (lhsDrive == null)
            {
                return rhsDrive == null ? 0 : 1;
            }

            return rhsDrive == null ? -1 : NaturalStringComparer.Compare(Direction, lhsDrive.PhysicalSlotNumber, rhsDrive.PhysicalSlotNumber);
        }
    }
}
