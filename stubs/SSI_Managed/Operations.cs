// Stand-in for the storage driver's managed API: the operations. Each checks its input against the state file,
// changes the state and writes the file back; the next poll of every program then sees the change. Bad input throws
// NativeSsiException.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SSI_Managed
{
    public static class SsiStatusExtensions
    {
        public static bool IsSuccess(this ssi_status status) => status == ssi_status.SSI_STATUS_SUCCESS;
    }

    public partial class StorageManagementBase
    {
        public void ActivateDriveLed(ref Controller controller, ref Guid drive, bool enable) =>
            ChangeDrive(drive, element => element.SetAttributeValue(nameof(Drive.LedActive), enable));

        public void CancelVerifyVolume(ref Controller controller, ref Guid volume) =>
            ChangeVolume(volume, element => SetState(element, ssi_volume_state.VOLUME_STATE_NORMAL, ssi_volume_state.VOLUME_STATE_VERIFYING, ssi_volume_state.VOLUME_STATE_FIXING));

        public void ChangeRaidLayout(ref Controller controller, ref Guid volume, ssi_strip_size stripSize, ssi_raid_level raidLevel, ref IEnumerable<Guid> drives)
        {
            var added = drives.ToList();
            var id = volume;
            Change(state =>
            {
                var element = Find(state, id);
                SetState(element, ssi_volume_state.VOLUME_STATE_MIGRATING, ssi_volume_state.VOLUME_STATE_NORMAL);
                foreach (var drive in added.Select(id => Find(state, id)))
                {
                    Join(drive, (string)element.Attribute(nameof(Volume.ArrayId)), ssi_drive_usage.SSI_DRIVE_USAGE_MEMBER);
                }

                element.SetAttributeValue(nameof(Volume.RaidLevel), raidLevel);
                element.SetAttributeValue(nameof(Volume.StripSize), stripSize);
                element.SetAttributeValue(nameof(Volume.Migrating), true);
                element.SetAttributeValue(nameof(Volume.NumberOfDrives), (uint?)element.Attribute(nameof(Volume.NumberOfDrives)) + (uint)added.Count);
            });
        }

        public void ClearDriveMetadata(ref Controller controller, ref Guid drive) =>
            ChangeDrive(drive, element =>
            {
                element.SetAttributeValue(nameof(Drive.ArrayId), null);
                element.SetAttributeValue(nameof(Drive.Usage), ssi_drive_usage.SSI_DRIVE_USAGE_AVAILABLE);
            });

        public (ssi_status, Guid) CreateVolume(ref Controller controller, ref IEnumerable<Guid> drives, ref string name, ssi_strip_size stripSize, ssi_raid_level raidLevel, ulong sizeInMebiBytes, bool initialize, bool keepExistingData, ssi_rwh_policy rwhPolicy, ref Guid keepExistingDrive, ref Guid journalingDrive)
        {
            var members = drives.ToList();
            var volumeName = name;
            var controllerId = controller.Id.ToString();
            var descriptor = controller.RaidLevelDescriptors.TryGetValue(raidLevel, out var level) ? level : throw Invalid("RAID level not supported");
            var id = new Guid(System.Guid.NewGuid());
            var journal = journalingDrive;
            Change(state =>
            {
                CheckName(state, volumeName);
                var memberElements = members.Select(drive => Find(state, drive)).ToList();
                var arrayIds = memberElements.Select(drive => (string)drive.Attribute(nameof(Drive.ArrayId))).Distinct().ToList();
                if (memberElements.Count < descriptor.MinDrivesCount || memberElements.Count > descriptor.MaxDrivesCount)
                {
                    throw Invalid("the RAID level does not take " + memberElements.Count + " drives");
                }

                XElement array;
                if (arrayIds.Count == 1 && arrayIds[0] != null)
                {
                    array = Find(state, Guid.Parse(arrayIds[0]));
                }
                else
                {
                    if (memberElements.Any(drive => (string)drive.Attribute(nameof(Drive.ArrayId)) != null || (string)drive.Attribute(nameof(Drive.Usage)) is not (null or nameof(ssi_drive_usage.SSI_UNASSIGNED_USAGE) or nameof(ssi_drive_usage.SSI_DRIVE_USAGE_PASSTHROUGH) or nameof(ssi_drive_usage.SSI_DRIVE_USAGE_AVAILABLE))))
                    {
                        throw Invalid("drives not available");
                    }

                    var total = memberElements.Aggregate(0ul, (sum, drive) => sum + (ulong)drive.Attribute(nameof(Drive.TotalSize)));
                    array = new XElement(nameof(Array), new XAttribute(nameof(Array.Id), new Guid(System.Guid.NewGuid())), new XAttribute(nameof(Array.ControllerId), controllerId),
                        new XAttribute(nameof(Array.Name), "Array_" + state.Elements(nameof(Array)).Count().ToString("0000", CultureInfo.InvariantCulture)),
                        new XAttribute(nameof(Array.TotalSize), total), new XAttribute(nameof(Array.FreeSize), total));
                    state.Add(array);
                    memberElements.ForEach(drive => Join(drive, (string)array.Attribute(nameof(Array.Id)), ssi_drive_usage.SSI_DRIVE_USAGE_MEMBER));
                }

                var free = (ulong)array.Attribute(nameof(Array.FreeSize));
                var count = (ulong)memberElements.Count;
                var dataDrives = DataDrives(raidLevel, count);
                var size = Math.Min(sizeInMebiBytes == 0 ? ulong.MaxValue : sizeInMebiBytes * 1048576, free * dataDrives / Math.Max(count, 1));
                if (size == 0)
                {
                    throw Invalid("no free space");
                }

                array.SetAttributeValue(nameof(Array.FreeSize), free - size * count / Math.Max(dataDrives, 1));
                state.Add(new XElement(nameof(Volume), new XAttribute(nameof(Volume.Id), id), new XAttribute(nameof(Volume.ArrayId), (string)array.Attribute(nameof(Array.Id))),
                    new XAttribute(nameof(Volume.ControllerId), controllerId), new XAttribute(nameof(Volume.Name), volumeName),
                    new XAttribute(nameof(Volume.State), initialize ? ssi_volume_state.VOLUME_STATE_INITIALIZING : ssi_volume_state.VOLUME_STATE_NORMAL),
                    new XAttribute(nameof(Volume.RaidLevel), raidLevel), new XAttribute(nameof(Volume.StripSize), stripSize), new XAttribute(nameof(Volume.Size), size),
                    new XAttribute(nameof(Volume.NumberOfDrives), count), new XAttribute(nameof(Volume.RwhPolicy), rwhPolicy),
                    new XAttribute(nameof(Volume.JournalingDriveId), journal), new XAttribute(nameof(Volume.Initialized), initialize),
                    new XAttribute(nameof(Volume.LogicalBlockSize), (string)memberElements[0].Attribute(nameof(Drive.LogicalBlockSize)) ?? "512")));
                MarkJournal(state, rwhPolicy, journal);
            });

            return (ssi_status.SSI_STATUS_SUCCESS, id);
        }

        public void DeleteVolume(ref Controller controller, ref Guid volume)
        {
            var id = volume;
            Change(state =>
            {
                var element = Find(state, id);
                var arrayId = (string)element.Attribute(nameof(Volume.ArrayId));
                element.Remove();
                if (state.Elements(nameof(Volume)).Any(other => (string)other.Attribute(nameof(Volume.ArrayId)) == arrayId))
                {
                    var array = Find(state, Guid.Parse(arrayId));
                    var (count, dataDrives) = VolumeDrives(element);
                    array.SetAttributeValue(nameof(Array.FreeSize), (ulong)array.Attribute(nameof(Array.FreeSize)) + (ulong)element.Attribute(nameof(Volume.Size)) * count / Math.Max(dataDrives, 1));
                    return;
                }

                state.Elements().Where(other => (string)other.Attribute(nameof(Array.Id)) == arrayId).Remove();
                foreach (var drive in state.Elements().Where(other => (string)other.Attribute(nameof(Drive.ArrayId)) == arrayId).ToList())
                {
                    Join(drive, null, ssi_drive_usage.SSI_DRIVE_USAGE_AVAILABLE);
                }
            });
        }

        public void ExpandVolume(ref Controller controller, ref Guid volume, ulong size)
        {
            var id = volume;
            Change(state =>
            {
                var element = Find(state, id);
                var array = Find(state, Guid.Parse((string)element.Attribute(nameof(Volume.ArrayId))));
                var free = (ulong)array.Attribute(nameof(Array.FreeSize));
                var (count, dataDrives) = VolumeDrives(element);
                var growth = free * dataDrives / Math.Max(count, 1);
                if (growth == 0)
                {
                    throw Invalid("no free space");
                }

                element.SetAttributeValue(nameof(Volume.Size), (ulong)element.Attribute(nameof(Volume.Size)) + growth);
                array.SetAttributeValue(nameof(Array.FreeSize), free - growth * count / Math.Max(dataDrives, 1));
            });
        }

        public void InitializeVolume(ref Controller controller, ref Guid volume) =>
            ChangeVolume(volume, element =>
            {
                SetState(element, ssi_volume_state.VOLUME_STATE_INITIALIZING, ssi_volume_state.VOLUME_STATE_NORMAL, ssi_volume_state.NEED_INITIALIZE);
                element.SetAttributeValue(nameof(Volume.Initialized), true);
            });

        public void MarkDriveAsNormal(ref Controller controller, ref Guid drive) =>
            ChangeDrive(drive, element => element.SetAttributeValue(nameof(Drive.Status), ssi_drive_status.SSI_DRIVE_STATUS_NORMAL));

        public void MarkDriveAsSpare(ref Controller controller, ref Guid drive) =>
            ChangeDrive(drive, element => Join(element, null, ssi_drive_usage.SSI_DRIVE_USAGE_SPARE));

        public void MarkVolumeAsNormal(ref Controller controller, ref Guid volume) =>
            ChangeVolume(volume, element => SetState(element, ssi_volume_state.VOLUME_STATE_NORMAL, ssi_volume_state.VOLUME_STATE_FAILED));

        public void RebuildVolume(ref Controller controller, ref Guid volume, ref IEnumerable<Guid> drives)
        {
            var id = volume;
            var replacements = drives.ToList();
            Change(state =>
            {
                var element = Find(state, id);
                SetState(element, ssi_volume_state.VOLUME_STATE_REBUILDING, ssi_volume_state.VOLUME_STATE_DEGRADED);
                replacements.ForEach(drive => Join(Find(state, drive), (string)element.Attribute(nameof(Volume.ArrayId)), ssi_drive_usage.SSI_DRIVE_USAGE_MEMBER));
            });
        }

        public void RemoveDrive(ref Controller controller, ref Guid drive) => ChangeDrive(drive, element => element.Remove());

        public void RenameVolume(ref Controller controller, ref Guid volume, ref string name)
        {
            var id = volume;
            var newName = name;
            Change(state =>
            {
                CheckName(state, newName);
                Find(state, id).SetAttributeValue(nameof(Volume.Name), newName);
            });
        }

        public void ResetSmartEvent(ref Controller controller, ref Guid drive) =>
            ChangeDrive(drive, element => element.SetAttributeValue(nameof(Drive.Status), ssi_drive_status.SSI_DRIVE_STATUS_NORMAL));

        public void SetArrayCachePolicy(ref Controller controller, ref Guid array, bool enable) =>
            ChangeVolume(array, element => element.SetAttributeValue(nameof(Array.WriteCacheEnabled), enable));

        public void SetControllerReadPatrolPolicy(ref Controller controller, bool enable)
        {
            var id = controller.Id;
            Change(state => Find(state, id).SetAttributeValue(nameof(Controller.ReadPatrolEnabled), enable));
        }

        public void SetControllerRohiPolicy(ref Controller controller, bool enable)
        {
            var id = controller.Id;
            Change(state => Find(state, id).SetAttributeValue(nameof(Controller.RohiEnabled), enable));
        }

        public void SetVolumeCachePolicy(ref Controller controller, ref Guid volume, ssi_volume_cache_policy policy) =>
            ChangeVolume(volume, element => element.SetAttributeValue(nameof(Volume.CachePolicy), policy));

        public void SetVolumeCachePolicyFromManagedGuid(ref Controller controller, ref Guid volume, ssi_volume_cache_policy policy) =>
            SetVolumeCachePolicy(ref controller, ref volume, policy);

        public void SetVolumeRaidWriteHolePolicy(ref Controller controller, ref Guid volume, ssi_rwh_policy policy, ref Guid journalingDrive)
        {
            var id = volume;
            var journal = journalingDrive;
            Change(state =>
            {
                var element = Find(state, id);
                MarkJournal(state, policy, journal);
                element.SetAttributeValue(nameof(Volume.RwhPolicy), policy);
                element.SetAttributeValue(nameof(Volume.JournalingDriveId), policy == ssi_rwh_policy.SSI_RWH_JOURNALING_DRIVE ? journal : Guid.Empty);
            });
        }

        public void UnmarkSpareDrive(ref Controller controller, ref Guid drive) =>
            ChangeDrive(drive, element => Join(element, null, ssi_drive_usage.SSI_DRIVE_USAGE_AVAILABLE));

        public void VerifyVolume(ref Controller controller, ref Guid volume, bool repair) =>
            ChangeVolume(volume, element => SetState(element, repair ? ssi_volume_state.VOLUME_STATE_FIXING : ssi_volume_state.VOLUME_STATE_VERIFYING, ssi_volume_state.VOLUME_STATE_NORMAL));

        private static NativeSsiException Invalid(string message) => new NativeSsiException(ssi_status.SSI_STATUS_INVALID_PARAMETER, message);

        private static XElement Find(XElement state, Guid id) =>
            state.Elements().FirstOrDefault(element => (string)element.Attribute(nameof(StorageObject.Id)) is string text && Guid.Parse(text).Equals(id))
            ?? throw Invalid("no such object: " + id);

        private static void CheckName(XElement state, string name)
        {
            if (string.IsNullOrEmpty(name) || name.Length > Volume.MaxNameLength ||
                state.Elements(nameof(Volume)).Any(volume => string.Equals((string)volume.Attribute(nameof(Volume.Name)), name, StringComparison.OrdinalIgnoreCase)))
            {
                throw Invalid("bad volume name: " + name);
            }
        }

        // The data drives of a RAID level on this many drives: the share of the array's space that its volumes hold.
        private static ulong DataDrives(ssi_raid_level raidLevel, ulong count) =>
            raidLevel switch { ssi_raid_level.SSI_RAID_LEVEL_RAID0 => count, ssi_raid_level.SSI_RAID_LEVEL_RAID5 => count - 1, _ => count / 2 };

        private static (ulong, ulong) VolumeDrives(XElement volume)
        {
            var count = (ulong?)volume.Attribute(nameof(Volume.NumberOfDrives)) ?? 0;
            return (count, DataDrives((ssi_raid_level)Enum.Parse(typeof(ssi_raid_level), (string)volume.Attribute(nameof(Volume.RaidLevel))), count));
        }

        private static void MarkJournal(XElement state, ssi_rwh_policy policy, Guid journal)
        {
            if (policy == ssi_rwh_policy.SSI_RWH_JOURNALING_DRIVE)
            {
                Join(Find(state, journal), null, ssi_drive_usage.DISK_USAGE_JOURNAL);
            }
        }

        private static void Join(XElement drive, string arrayId, ssi_drive_usage usage)
        {
            drive.SetAttributeValue(nameof(Drive.ArrayId), arrayId);
            drive.SetAttributeValue(nameof(Drive.Usage), usage);
        }

        private static void SetState(XElement volume, ssi_volume_state state, params ssi_volume_state[] from)
        {
            var current = (ssi_volume_state)Enum.Parse(typeof(ssi_volume_state), (string)volume.Attribute(nameof(Volume.State)) ?? nameof(ssi_volume_state.VOLUME_STATE_NORMAL));
            if (!from.Contains(current))
            {
                throw new NativeSsiException(ssi_status.SSI_STATUS_INVALID_STATE, $"volume is {current}");
            }

            volume.SetAttributeValue(nameof(Volume.State), state);
        }

        private void ChangeDrive(Guid drive, Action<XElement> change) => Change(state => change(Find(state, drive)));

        private void ChangeVolume(Guid volume, Action<XElement> change) => Change(state => change(Find(state, volume)));

        private void Change(Action<XElement> change)
        {
            lock (fileLock)
            {
                try
                {
                    var state = XElement.Load(StatePath);
                    change(state);
                    state.Save(StatePath);
                }
                catch (Exception exception) when (exception is IOException or ArgumentException or UnauthorizedAccessException or System.Xml.XmlException)
                {
                    throw new NativeSsiException(ssi_status.SSI_STATUS_NOT_AVAILABLE, exception.Message);
                }
            }
        }
    }
}
