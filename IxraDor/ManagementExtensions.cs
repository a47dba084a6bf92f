/*
 * Answers membership questions among the drives, volumes, arrays and controllers held in a
 * StorageManagementBase. Each Get method filters the values of one of its dictionaries with an
 * IsMember predicate. Array and volume membership compares ArrayId values, while controller
 * membership goes through IsControllerMember, which checks a controller guid against both the
 * controller's device id and its own id. The queries are lazy LINQ sequences, so they read the
 * collections only when enumerated and reflect whatever those hold at that moment.
 */
using System.Collections.Generic;
using System.Linq;
using SSI_Managed;
using Array = SSI_Managed.Array;

namespace IxraDor
{
    public static class ManagementExtensions
    {
        public static IEnumerable<Drive> GetArrayMemberDrives(this Array array, StorageManagementBase management)
        {
            return management.Drives.Values.Where(drive => IsMemberDrive(drive, array));
        }

        public static IEnumerable<Volume> GetArrayMemberVolumes(this Array array, StorageManagementBase management)
        {
            return management.Volumes.Values.Where(volume => IsMemberVolume(volume, array));
        }

        public static IEnumerable<Array> GetControllerMemberArrays(this Controller controller, StorageManagementBase management)
        {
            return management.Arrays.Values.Where(array => IsMemberArray(array, management, controller));
        }

        public static IEnumerable<Drive> GetControllerMemberDrives(this Controller controller, StorageManagementBase management)
        {
            return management.Drives.Values.Where(drive => IsMemberDrive(drive, management, controller));
        }

        public static IEnumerable<Volume> GetControllerMemberVolumes(this Controller controller, StorageManagementBase management)
        {
            return management.Volumes.Values.Where(volume => IsMemberVolume(volume, management, controller));
        }

        public static IEnumerable<VmdController> GetVmdControllers(this StorageManagementBase management)
        {
            // Only controllers reporting the VMD type are kept, and the explicit cast then
            // requires each of them to be a VmdController instance, otherwise enumeration throws
            // an InvalidCastException.
            return management.Controllers.Values.Where(controller => controller.Type == ssi_controller_type.SSI_RAIDTECH_VMD).Select(controller => (VmdController)controller);
        }

        public static IEnumerable<Drive> GetVolumeMemberDrives(this Volume volume, StorageManagementBase management)
        {
            return management.Drives.Values.Where(drive => IsMemberDrive(drive, volume));
        }

        public static bool IsControllerMember(this SSI_Managed.Guid controllerId, StorageManagementBase management, Controller controller)
        {
            // A guid matches when it maps to the controller's device id, so several guids sharing
            // one device id all count as members; the direct id comparison is evaluated only when
            // the device ids differ.
            return management.ControllerGuidToDeviceId[controllerId] == controller.DeviceId || controllerId.Equals(controller.Id);
        }

        public static bool IsMemberArray(this Array array, StorageManagementBase management, Controller controller)
        {
            return IsControllerMember(array.ControllerId, management, controller);
        }

        public static bool IsMemberDrive(this Drive drive, Array array)
        {
            return drive.ArrayId.Equals(array.Id);
        }

        public static bool IsMemberDrive(this Drive drive, Volume volume)
        {
            // Drives are linked to arrays, not volumes, so every drive of the volume's array
            // counts, and two volumes on the same array return the same drives.
            return drive.ArrayId.Equals(volume.ArrayId);
        }

        public static bool IsMemberDrive(this Drive drive, StorageManagementBase management, Controller controller)
        {
            return IsControllerMember(drive.ControllerId, management, controller);
        }

        public static bool IsMemberVolume(this Volume volume, StorageManagementBase management, Controller controller)
        {
            return IsControllerMember(volume.ControllerId, management, controller);
        }

        public static bool IsMemberVolume(this Volume volume, Array array)
        {
            return volume.ArrayId.Equals(array.Id);
        }    
    }
}
