/*
 * Declares what a drive view exposes: string properties for display, plus the underlying Drive
 * model.
 */
using SSI_Managed;

namespace IxraDor.Interfaces
{
    public interface IDriveViewModel
    {
        /// <summary>
        /// This and the next three members have default implementations that return an empty
        /// string, so implementers may omit them. Those defaults are reachable only through an
        /// IDriveViewModel reference, not through the class type.
        /// </summary>
        public string PhysicalSlotNumber => string.Empty;

        public string RootPortOffset => string.Empty;

        public string SocketNumber => string.Empty;

        public string VmdControllerNumber => string.Empty;

        public string CommandQueuing { get; }

        public string DriveDataCache { get; }

        public string DriveId { get; }

        public string IsPchConnected { get; }

        public string Location { get; }

        public string LogicalSectorSize { get; }

        public string NegotiatedLinkRate { get; }

        public string PhysicalSectorSize { get; }

        public string Status { get; }

        public string SystemDrive { get; }

        public string TotalSize { get; }

        public string Type { get; }

        public string Usage { get; }

        public Drive Model { get; }
    }
}
