using System.Linq;
using SSI_Managed;

namespace IAStorUI.Model;

public class StorageHelpers
{
    /// <summary>
    /// Only a POR level on a VMD controller with at least one drive gets a count-based size. If the
    /// level does not support the preferred size, the level's base default is used instead.
    /// </summary>
    public static StripSizeViewModel GetDefaultStripSize(RaidLevelViewModel raidLevel, int numberOfDrives, ControllerViewModel controller)
    {
        var defaultStripSize = GetBaseDefaultStripSize(raidLevel);

        if (!StorageQueries.IsVmdController(controller) || raidLevel.RaidLevel != ssi_raid_level.SSI_LVL_POR || numberOfDrives == 0)
        {
            return defaultStripSize;
        }

        // Three drives or any even count use the table below, and other odd counts get 64. For
        // example, 16 drives give 4, 6 drives give 32, and 5 drives give 64.
        if (numberOfDrives == 3 ||
            numberOfDrives % 2 == 0)
        {
            return numberOfDrives switch
            {
                16 => raidLevel.SupportedStripSizes.FirstOrDefault(stripSize => stripSize.StripSize.Equals(ssi_strip_size.SSI_STRIP_SIZE_4))
                      ?? defaultStripSize,
                8 or 24 => raidLevel.SupportedStripSizes.FirstOrDefault(stripSize => stripSize.StripSize.Equals(ssi_strip_size.SSI_STRIP_SIZE_8))
                      ?? defaultStripSize,
                4 or 12 or 20 => raidLevel.SupportedStripSizes.FirstOrDefault(stripSize => stripSize.StripSize.Equals(ssi_strip_size.SSI_STRIP_SIZE_16))
                      ?? defaultStripSize,
                _ => raidLevel.SupportedStripSizes.FirstOrDefault(stripSize => stripSize.StripSize.Equals(ssi_strip_size.SSI_STRIP_SIZE_32))
                       ?? defaultStripSize,
            };
        }

        return raidLevel.SupportedStripSizes.FirstOrDefault(stripSize => stripSize.StripSize.Equals(ssi_strip_size.SSI_STRIP_SIZE_64))
            ?? defaultStripSize;
    }

    /*
     * This method simply returns the given default strip size for the RAID level parameter.
     * If the given size isn't found in the level, the first strip size is returned, this should never fail
     * as at least one strip size must exist.
     */
    private static StripSizeViewModel GetBaseDefaultStripSize(RaidLevelViewModel raidLevel)
    {
        return raidLevel.SupportedStripSizes.FirstOrDefault(stripSize => stripSize.StripSize.Equals(raidLevel.DefaultStripSize))
            ?? raidLevel.SupportedStripSizes.First();
    }
}
