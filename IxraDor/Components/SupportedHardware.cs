using System.Collections.Generic;

namespace Components
{
    /// <summary>
    /// The storage controllers that the storage programs support.
    /// </summary>
    public static class SupportedHardware
    {
        /// <summary>
        /// Gets the friendly names of the supported controllers by their PCI device ids.
        /// </summary>
        public static Dictionary<ushort, string> SupportedControllers { get; } = new Dictionary<ushort, string>
        {
            [0x201D] = "Intel(R) Volume Management Device NVMe RAID Controller",
            [0x28C0] = "Intel(R) Volume Management Device NVMe RAID Controller",
            [0x2822] = "Intel(R) Virtual RAID on CPU SATA Controller",
            [0x2826] = "Intel(R) Virtual RAID on CPU sSATA Controller",
        };
    }
}
