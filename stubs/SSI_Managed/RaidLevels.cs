// Stand-in for the storage driver's managed API: the RAID levels that a controller supports, their drive counts and
// the migrations between them, as the VROC driver documents them.
using System.Collections.Generic;

namespace SSI_Managed
{
    public class MigrationDescriptor
    {
        internal MigrationDescriptor(ssi_raid_level targetRaidLevel, int minAdditionalDriveCount)
        {
            TargetRaidLevel = targetRaidLevel;
            MinAdditionalDriveCount = minAdditionalDriveCount;
        }

        public ssi_raid_level TargetRaidLevel { get; }

        public int MinAdditionalDriveCount { get; }
    }

    public class RaidLevelDescriptor
    {
        internal RaidLevelDescriptor(int minDrivesCount, int maxDrivesCount, params MigrationDescriptor[] migrationDescriptors)
        {
            MinDrivesCount = minDrivesCount;
            MaxDrivesCount = maxDrivesCount;
            MigrationDescriptors = migrationDescriptors;
        }

        public int MinDrivesCount { get; }

        public int MaxDrivesCount { get; }

        public IReadOnlyList<MigrationDescriptor> MigrationDescriptors { get; }

        public ssi_strip_size DefaultStripSize { get; private set; } = ssi_strip_size.SSI_STRIP_SIZE_64;

        public IEnumerable<ssi_strip_size> SupportedStripSizes { get; } = new[] { ssi_strip_size.SSI_STRIP_SIZE_4, ssi_strip_size.SSI_STRIP_SIZE_8, ssi_strip_size.SSI_STRIP_SIZE_16, ssi_strip_size.SSI_STRIP_SIZE_32, ssi_strip_size.SSI_STRIP_SIZE_64, ssi_strip_size.SSI_STRIP_SIZE_128 };

        public bool OddDriveCount { get; private set; }

        public bool EvenDriveCount { get; private set; }

        internal static Dictionary<ssi_raid_level, RaidLevelDescriptor> For(int maxDrives) => new Dictionary<ssi_raid_level, RaidLevelDescriptor>
        {
            [ssi_raid_level.SSI_RAID_LEVEL_RAID0] = new RaidLevelDescriptor(2, maxDrives, new MigrationDescriptor(ssi_raid_level.SSI_RAID_LEVEL_RAID5, 1)),
            [ssi_raid_level.SSI_RAID_LEVEL_RAID1] = new RaidLevelDescriptor(2, 2, new MigrationDescriptor(ssi_raid_level.SSI_RAID_LEVEL_RAID0, 0), new MigrationDescriptor(ssi_raid_level.SSI_RAID_LEVEL_RAID5, 1)) { EvenDriveCount = true },
            [ssi_raid_level.SSI_RAID_LEVEL_RAID5] = new RaidLevelDescriptor(3, maxDrives) { DefaultStripSize = ssi_strip_size.SSI_STRIP_SIZE_128 },
            [ssi_raid_level.SSI_RAID_LEVEL_RAID10] = new RaidLevelDescriptor(4, 4, new MigrationDescriptor(ssi_raid_level.SSI_RAID_LEVEL_RAID5, 0)) { EvenDriveCount = true },
        };
    }
}
