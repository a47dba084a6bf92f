// Stand-in for the storage driver's managed API: the storage objects. Their values come from the XML state file
// (one attribute a property); a changed value raises PropertyChanged.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Components.Interfaces
{
    public interface IVolume
    {
        SSI_Managed.ssi_volume_state State { get; }
    }
}

namespace SSI_Managed
{
    public struct Guid : IEquatable<Guid>
    {
        private readonly System.Guid value;

        internal Guid(System.Guid value)
        {
            this.value = value;
        }

        public static Guid Empty => default;

        public bool IsEmpty => value == System.Guid.Empty;

        internal static Guid Parse(string text) => new Guid(System.Guid.Parse(text));

        public bool Equals(Guid other) => value == other.value;

        public override bool Equals(object obj) => obj is Guid other && Equals(other);

        public override int GetHashCode() => value.GetHashCode();

        public override string ToString() => value.ToString("B").ToUpperInvariant();
    }

    public struct ScsiAddress : IComparable<ScsiAddress>
    {
        public byte Host { get; private set; }

        public byte Bus { get; private set; }

        public byte Target { get; private set; }

        public byte Lun { get; private set; }

        internal static ScsiAddress Parse(string text)
        {
            var parts = text.Split(':').Select(byte.Parse).ToArray();
            return new ScsiAddress { Host = parts[0], Bus = parts[1], Target = parts[2], Lun = parts[3] };
        }

        public int CompareTo(ScsiAddress other) =>
            (Host, Bus, Target, Lun).CompareTo((other.Host, other.Bus, other.Target, other.Lun));

        public override string ToString() => $"{Host}:{Bus}:{Target}:{Lun}";
    }

    public abstract class StorageObject : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        // The attributes of the last read: one that is gone from the file reads as unset again.
        private HashSet<string> fileValues = new HashSet<string>();

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid Id => Get<Guid>();

        protected T Get<T>([CallerMemberName] string name = null) =>
            values.TryGetValue(name, out var value) ? (T)value : default;

        protected virtual void Set(string name, object value)
        {
            if (values.TryGetValue(name, out var old) && Equals(old, value))
            {
                return;
            }

            values[name] = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        internal void Read(XElement element)
        {
            foreach (var property in GetType().GetProperties().Where(property => element.Attribute(property.Name) != null || fileValues.Contains(property.Name)))
            {
                var text = (string)element.Attribute(property.Name);
                var type = property.PropertyType;
                Set(property.Name, text != null ? Parse(type, text) : type.IsValueType ? Activator.CreateInstance(type) : null);
            }

            fileValues = new HashSet<string>(element.Attributes().Select(attribute => attribute.Name.LocalName));
        }

        private static object Parse(Type type, string text)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }

            if (type == typeof(Guid))
            {
                return Guid.Parse(text);
            }

            if (type == typeof(ScsiAddress))
            {
                return ScsiAddress.Parse(text);
            }

            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }

    public class Controller : StorageObject
    {
        public ushort DeviceId => Get<ushort>();

        public ushort VendorId => Get<ushort>();

        public byte HardwareRevision => Get<byte>();

        public string Name => Get<string>();

        public ssi_controller_type Type => Get<ssi_controller_type>();

        public bool RohiEnabled => Get<bool>();

        public uint MaxDrivesPerController => Get<uint>();

        public string OsDriverVersion => Get<string>();

        public string PreosDriverVersion => Get<string>();

        public bool ReadPatrolEnabled => Get<bool>();

        public int MaxVolumesPerArray => Get<int>();

        public Dictionary<ssi_raid_level, RaidLevelDescriptor> RaidLevelDescriptors => RaidLevelDescriptor.For((int)MaxDrivesPerController);
    }

    public class VmdController : Controller
    {
        public ssi_sku_mode SkuMode => Get<ssi_sku_mode>();

        public ssi_trial_state TrialState => Get<ssi_trial_state>();

        public ushort RemainingTrialDays => Get<ushort>();

        public bool NonProduction => Get<bool>();
    }

    public class Array : StorageObject
    {
        public Guid ControllerId => Get<Guid>();

        public string Name => Get<string>();

        public ulong TotalSize => Get<ulong>();

        public ulong FreeSize => Get<ulong>();

        public bool WriteCacheEnabled => Get<bool>();
    }

    public class Volume : StorageObject, Components.Interfaces.IVolume
    {
        public Guid ArrayId => Get<Guid>();

        public Guid ControllerId => Get<Guid>();

        public string Name => Get<string>();

        public ssi_volume_state State => Get<ssi_volume_state>();

        public ssi_volume_state PreviousState => Get<ssi_volume_state>();

        public ssi_raid_level RaidLevel => Get<ssi_raid_level>();

        public const int MaxNameLength = 16;

        public ulong Size => Get<ulong>();

        public uint NumberOfDrives => Get<uint>();

        public bool Migrating => Get<bool>();

        public uint? MigrationProgress => Get<uint?>();

        public Guid JournalingDriveId => Get<Guid>();

        public ssi_strip_size StripSize => Get<ssi_strip_size>();

        public ssi_volume_cache_policy CachePolicy => Get<ssi_volume_cache_policy>();

        public ssi_rwh_policy RwhPolicy => Get<ssi_rwh_policy>();

        public bool SystemVolume => Get<bool>();

        public bool Initialized => Get<bool>();

        public uint VerifyErrors => Get<uint>();

        public uint VerifyBadBlocks => Get<uint>();

        public uint LogicalBlockSize => Get<uint>();

        protected override void Set(string name, object value)
        {
            if (name == nameof(State) && !Equals(State, value))
            {
                base.Set(nameof(PreviousState), State);
            }

            base.Set(name, value);
        }
    }

    public class Drive : StorageObject
    {
        public Guid ArrayId => Get<Guid>();

        public Guid ControllerId => Get<Guid>();

        public ssi_drive_type Type => Get<ssi_drive_type>();

        public ssi_drive_usage Usage => Get<ssi_drive_usage>();

        public ssi_drive_status Status => Get<ssi_drive_status>();

        public ScsiAddress ScsiAddress => Get<ScsiAddress>();

        public bool IsPlaceholder => Get<bool>();

        public bool WriteCacheEnabled => Get<bool>();

        public bool SystemDrive => Get<bool>();

        public string SerialNumber => Get<string>();

        public string ModelNumber => Get<string>();

        public string FirmwareRevision => Get<string>();

        public ulong TotalSize => Get<ulong>();

        public uint PhysicalBlockSize => Get<uint>();

        public uint LogicalBlockSize => Get<uint>();

        public ssi_encryption_ability EncryptionAbility => Get<ssi_encryption_ability>();

        public ssi_encryption_status EncryptionStatus => Get<ssi_encryption_status>();

        public string ServiceLabel => Get<string>();

        public bool LedActive => Get<bool>();

        public bool ActivateLedSupport => Get<bool>();

        public bool PreBootVisible => Get<bool>();

        public bool ContainsPartition => Get<bool>();

        public byte VolumeLocation0 => Get<byte>();
    }

    public class SataDrive : Drive
    {
        public bool NcqSupport => Get<bool>();

        public bool IsSsd => Get<bool>();

        public ssi_ata_negotiated_link_rate NegotiatedLinkRate => Get<ssi_ata_negotiated_link_rate>();
    }

    public class SataOpticalDrive : Drive
    {
    }

    public class NvmeDrive : Drive
    {
    }

    public class VmdDrive : NvmeDrive
    {
        public ushort VendorId => Get<ushort>();

        public ssi_pci_link_rate NegotiatedLinkRate => Get<ssi_pci_link_rate>();

        public byte NegotiatedLinkWidth => Get<byte>();

        public bool PchAttached => Get<bool>();

        public byte SocketNumber => Get<byte>();

        public byte VmdControllerNumber => Get<byte>();

        public byte RootPortOffset => Get<byte>();

        public byte PhysicalSlotNumber => Get<byte>();
    }

    public class NativeException : Exception
    {
        protected NativeException(string message)
            : base(message)
        {
        }
    }

    public class NativeVrocException : NativeException
    {
        protected NativeVrocException(string message)
            : base(message)
        {
        }
    }

    public class NativeSsiException : NativeVrocException
    {
        internal NativeSsiException(ssi_status status, string message)
            : base(message)
        {
            Status = status;
        }

        public ssi_status Status { get; }
    }
}
