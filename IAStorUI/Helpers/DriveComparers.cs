/*
 * Comparers that order DriveViewModel items by a single drive property, one comparer per property,
 * in the ListSortDirection passed to the constructor and held in the DirectionComparer base. Most
 * of them hand the property text to NaturalStringComparer.Compare, which swaps its operands for
 * descending order and throws ArgumentNullException when either string is null. DriveSizeComparer
 * uses NumericComparer<ulong> instead, and DriveLocationComparer calls CompareTo on the two
 * addresses directly. Comparers for values that a drive may lack (a first volume, an array, VMD
 * data) check for the missing value before Direction is consulted. Those drives therefore come
 * after all others in both directions.
 */
#region

using IAStorUI.Pages.ViewModels;
using System.ComponentModel;
using System.Linq;

#endregion

namespace IAStorUI.Helpers
{
    /// <summary>
    /// Compares drives by model number.
    /// </summary>
    public sealed class DriveModelNumberComparer : DirectionComparer<DriveViewModel>
    {
        /// <summary>
        /// Direction is fixed at construction and read by every Compare call, so a comparer sorts
        /// one way only; sorting the other way needs a new instance.
        /// </summary>
        public DriveModelNumberComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
            => NaturalStringComparer.Compare(Direction, lhs.Model.ModelNumber, rhs.Model.ModelNumber);
    }

    /// <summary>
    /// Compares drives by serial number.
    /// </summary>
    public sealed class DriveSerialNumberComparer : DirectionComparer<DriveViewModel>
    {
        /// <summary>
        /// Serial numbers use natural comparison, so runs of digits compare by value: ascending
        /// puts "SN9" before "SN10", where ordinal comparison would put it after.
        /// </summary>
        public DriveSerialNumberComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
            => NaturalStringComparer.Compare(Direction, lhs.Model.SerialNumber, rhs.Model.SerialNumber);
    }

    /// <summary>
    /// Compares drives by SCSI address.
    /// </summary>
    public sealed class DriveLocationComparer : DirectionComparer<DriveViewModel>
    {
        /// <summary>
        /// For descending order the operands are swapped rather than the result negated, so
        /// ascending and descending results mirror each other exactly.
        /// </summary>
        public DriveLocationComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
            => Direction == ListSortDirection.Ascending
                ? lhs.Model.ScsiAddress.CompareTo(rhs.Model.ScsiAddress)
                : rhs.Model.ScsiAddress.CompareTo(lhs.Model.ScsiAddress);
    }

    /// <summary>
    /// Compares drives by status.
    /// </summary>
    public sealed class DriveStatusComparer : DirectionComparer<DriveViewModel>
    {
        /// <summary>
        /// Status is compared as its displayed text, so the order follows the strings themselves.
        /// </summary>
        public DriveStatusComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
            => NaturalStringComparer.Compare(Direction, lhs.Status, rhs.Status);
    }

    /// <summary>
    /// Compares drives by usage.
    /// </summary>
    public sealed class DriveUsageComparer : DirectionComparer<DriveViewModel>
    {
        /// <summary>
        /// Usage is compared as text; a null Usage on either drive makes
        /// NaturalStringComparer.Compare throw ArgumentNullException.
        /// </summary>
        public DriveUsageComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
            => NaturalStringComparer.Compare(Direction, lhs.Usage, rhs.Usage);
    }

    /// <summary>
    /// Compares drives by the name of the first volume on the drive; drives without a volume sort last.
    /// </summary>
    public sealed class DriveMemberOfComparer : DirectionComparer<DriveViewModel>
    {
        public DriveMemberOfComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            // Only the first entry in VolumesOnDrive is used, so a drive in several volumes sorts
            // by whichever volume is listed first.
            VolumeViewModel lhsVolume = lhs.VolumesOnDrive.FirstOrDefault();
            VolumeViewModel rhsVolume = rhs.VolumesOnDrive.FirstOrDefault();

            // With both volumes missing the drives tie (0); with only the left one missing, 1
            // places it after the right one. These fixed results skip Direction, so drives without
            // a volume stay at the end in both sort directions.
            if (lhsVolume is null)
            {
                return rhsVolume is null ? 0 : 1;
            }

            // Mirror case: the left drive has a volume and the right does not, so -1 keeps the
            // left drive ahead.
            if (rhsVolume is null)
            {
                return -1;
            }

            // Reached only when both drives have a volume, so the names are compared in the
            // requested direction.
            return NaturalStringComparer.Compare(Direction, lhsVolume.Model.Name, rhsVolume.Model.Name);
        }
    }

    /// <summary>
    /// Compares drives by the name of their array; drives without an array sort last.
    /// </summary>
    public sealed class DriveArrayComparer : DirectionComparer<DriveViewModel>
    {
        public DriveArrayComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            // The null-conditional operator makes a null drive count the same as a drive with no
            // array. Two such drives tie, and otherwise the array-less one goes last.
            if (lhs?.ArrayOnDrive is null)
            {
                return rhs?.ArrayOnDrive is null ? 0 : 1;
            }

            // The left drive has an array and the right does not, so -1 keeps the drive with an
            // array ahead whatever the direction.
            if (rhs?.ArrayOnDrive is null)
            {
                return -1;
            }

            // Both ArrayOnDrive values are non-null here, so the names can be read directly.
            return NaturalStringComparer.Compare(Direction, lhs.ArrayOnDrive.Name, rhs.ArrayOnDrive.Name);
        }
    }

    /// <summary>
    /// Compares drives by type.
    /// </summary>
    public sealed class DriveTypeComparer : DirectionComparer<DriveViewModel>
    {
        /// <summary>
        /// Type is compared as text in natural order.
        /// </summary>
        public DriveTypeComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
            => NaturalStringComparer.Compare(Direction, lhs.Type, rhs.Type);
    }

    /// <summary>
    /// Compares drives by total size.
    /// </summary>
    public class DriveSizeComparer : DirectionComparer<DriveViewModel>
    {
        /// <summary>
        /// Sizes are compared as numbers, not text. For example, TotalSize 4096 against 512
        /// ascending gives a positive result, so 512 sorts first; descending swaps the operands, so
        /// 4096 sorts first.
        /// </summary>
        public DriveSizeComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
            => NumericComparer<ulong>.Compare(Direction, lhs.Model.TotalSize, rhs.Model.TotalSize);
    }

    /// <summary>
    /// Compares drives by system drive.
    /// </summary>
    public class DriveSystemComparer : DirectionComparer<DriveViewModel>
    {
        /// <summary>
        /// SystemDrive is compared as text in natural order.
        /// </summary>
        public DriveSystemComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
            => NaturalStringComparer.Compare(Direction, lhs.SystemDrive, rhs.SystemDrive);
    }

    /// <summary>
    /// Compares drives by negotiated link rate.
    /// </summary>
    public sealed class DriveNegotiatedLinkRateComparer : DirectionComparer<DriveViewModel>
    {
        /// <summary>
        /// Link rates are strings, so natural comparison orders any embedded figures by value, for
        /// example "3" before "12".
        /// </summary>
        public DriveNegotiatedLinkRateComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
            => NaturalStringComparer.Compare(Direction, lhs.NegotiatedLinkRate, rhs.NegotiatedLinkRate);
    }

    /// <summary>
    /// Compares drives by data cache setting.
    /// </summary>
    public sealed class DriveDataCacheComparer : DirectionComparer<DriveViewModel>
    {
        /// <summary>
        /// The data cache setting is compared as its text.
        /// </summary>
        public DriveDataCacheComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
            => NaturalStringComparer.Compare(Direction, lhs.DriveDataCache, rhs.DriveDataCache);
    }

    /// <summary>
    /// Compares drives by command queuing.
    /// </summary>
    public sealed class DriveCommandQueuingComparer : DirectionComparer<DriveViewModel>
    {
        /// <summary>
        /// Command queuing is compared as its text.
        /// </summary>
        public DriveCommandQueuingComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
            => NaturalStringComparer.Compare(Direction, lhs.CommandQueuing, rhs.CommandQueuing);
    }

    /// <summary>
    /// Compares drives by firmware revision.
    /// </summary>
    public sealed class DriveFirmwareComparer : DirectionComparer<DriveViewModel>
    {
        /// <summary>
        /// Firmware revisions are compared naturally, so a digit run such as "2" sorts before "10"
        /// at the same position.
        /// </summary>
        public DriveFirmwareComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
            => NaturalStringComparer.Compare(Direction, lhs.Model.FirmwareRevision, rhs.Model.FirmwareRevision);
    }

    /// <summary>
    /// Compares drives by physical sector size.
    /// </summary>
    public sealed class DrivePhysicalSectorSizeComparer : DirectionComparer<DriveViewModel>
    {
        /// <summary>
        /// The physical sector size is compared as a string; natural ordering puts "512" before
        /// "4096" in ascending order.
        /// </summary>
        public DrivePhysicalSectorSizeComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
            => NaturalStringComparer.Compare(Direction, lhs.PhysicalSectorSize, rhs.PhysicalSectorSize);
    }

    /// <summary>
    /// Compares drives by logical sector size.
    /// </summary>
    public sealed class DriveLogicalSectorSizeComparer : DirectionComparer<DriveViewModel>
    {
        /// <summary>
        /// The logical sector size follows the same natural string ordering as the physical one.
        /// </summary>
        public DriveLogicalSectorSizeComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
            => NaturalStringComparer.Compare(Direction, lhs.LogicalSectorSize, rhs.LogicalSectorSize);
    }

    /// <summary>
    /// Compares drives by whether they are connected to the PCH.
    /// </summary>
    public sealed class DriveIsPchConnectedComparer : DirectionComparer<DriveViewModel>
    {
        /// <summary>
        /// The value is turned into text with ToString before comparing, so the order is that of
        /// the resulting strings.
        /// </summary>
        public DriveIsPchConnectedComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
            => NaturalStringComparer.Compare(Direction, lhs.IsPchConnected.ToString(), rhs.IsPchConnected.ToString());
    }

    /// <summary>
    /// Compares VMD drives by CPU socket number; other drives sort last.
    /// </summary>
    public sealed class DriveCpuSocketNumberComparer : DirectionComparer<DriveViewModel>
    {
        public DriveCpuSocketNumberComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            // The as casts give null both for drives that are not VmdDriveViewModel and for null
            // drives, and both are then treated as having no socket number.
            VmdDriveViewModel rhsVmdDrive = rhs as VmdDriveViewModel;
            VmdDriveViewModel lhsVmdDrive = lhs as VmdDriveViewModel;

            // Non-VMD drives tie with each other and follow VMD drives; because Direction is not
            // applied here, they stay last when descending as well.
            if (lhsVmdDrive is null)
            {
                return rhsVmdDrive is null ? 0 : 1;
            }

            // The left drive is VMD and the right is not, so -1 keeps the VMD drive first.
            if (rhsVmdDrive is null)
            {
                return -1;
            }

            // Both drives are VMD drives, so the socket numbers are compared as text in the
            // requested direction.
            return NaturalStringComparer.Compare(Direction, lhsVmdDrive.SocketNumber, rhsVmdDrive.SocketNumber);
        }
    }

    /// <summary>
    /// Compares VMD drives by VMD controller number; other drives sort last.
    /// </summary>
    public sealed class DriveVmdControllerNumberComparer : DirectionComparer<DriveViewModel>
    {
        public DriveVmdControllerNumberComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            // Drives that are not VMD drives, and null drives, become null here and count as
            // having no controller number.
            VmdDriveViewModel rhsVmdDrive = rhs as VmdDriveViewModel;
            VmdDriveViewModel lhsVmdDrive = lhs as VmdDriveViewModel;

            // The same fixed rule applies: non-VMD drives always go after VMD drives, whatever the
            // direction.
            if (lhsVmdDrive is null)
            {
                return rhsVmdDrive is null ? 0 : 1;
            }

            if (rhsVmdDrive is null)
            {
                return -1;
            }

            // Controller numbers are strings, compared naturally so that multi-digit values order
            // by magnitude.
            return NaturalStringComparer.Compare(Direction, lhsVmdDrive.VmdControllerNumber, rhsVmdDrive.VmdControllerNumber);
        }
    }

    /// <summary>
    /// Compares VMD drives by root port offset; other drives sort last.
    /// </summary>
    public sealed class DriveRootPortOffsetComparer : DirectionComparer<DriveViewModel>
    {
        public DriveRootPortOffsetComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            // Only VmdDriveViewModel instances carry a root port offset; every other drive is cast
            // to null.
            VmdDriveViewModel rhsVmdDrive = rhs as VmdDriveViewModel;
            VmdDriveViewModel lhsVmdDrive = lhs as VmdDriveViewModel;

            // Non-VMD drives sort last and tie with each other.
            if (lhsVmdDrive is null)
            {
                return rhsVmdDrive is null ? 0 : 1;
            }

            if (rhsVmdDrive is null)
            {
                return -1;
            }

            // The offsets are compared as strings in natural order, following Direction.
            return NaturalStringComparer.Compare(Direction, lhsVmdDrive.RootPortOffset, rhsVmdDrive.RootPortOffset);
        }
    }

    /// <summary>
    /// Compares VMD drives by physical slot number; other drives sort last.
    /// </summary>
    public sealed class DrivePhysicalSlotNumberComparer : DirectionComparer<DriveViewModel>
    {
        public DrivePhysicalSlotNumberComparer(ListSortDirection direction)
            : base(direction)
        {
        }

        /// <inheritdoc />
        public override int Compare(DriveViewModel lhs, DriveViewModel rhs)
        {
            // A failed cast marks the drive as having no physical slot number.
            VmdDriveViewModel rhsVmdDrive = rhs as VmdDriveViewModel;
            VmdDriveViewModel lhsVmdDrive = lhs as VmdDriveViewModel;

            // This is the same null handling as the other VMD comparers, so non-VMD drives end up
            // after VMD drives.
            if (lhsVmdDrive is null)
            {
                return rhsVmdDrive is null ? 0 : 1;
            }

            if (rhsVmdDrive is null)
            {
                return -1;
            }

            // Slot numbers compare naturally, so "Slot 2" sorts before "Slot 11" in ascending
            // order.
            return NaturalStringComparer.Compare(Direction, lhsVmdDrive.PhysicalSlotNumber, rhsVmdDrive.PhysicalSlotNumber);
        }
    }
}
