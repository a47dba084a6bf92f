// Stand-in for the storage driver's managed API: the storage system is the XML state file named by the
// environment variable SSI_STANDIN_STATE. The Update* calls reload the file when it changed; SynchronizeStorageData
// applies the differences to the dictionaries (collection-changed events) and to the objects (property-changed events).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace SSI_Managed
{
    public class ObservableDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, INotifyCollectionChanged
    {
        private readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        internal IEnumerable<TKey> Keys => items.Keys;

        public IEnumerable<TValue> Values => items.Values;

        internal bool TryGetValue(TKey key, out TValue value) => items.TryGetValue(key, out value);

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal void Add(TKey key, TValue value)
        {
            items.Add(key, value);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value)));
        }

        internal void Remove(TKey key)
        {
            var value = items[key];
            items.Remove(key);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new KeyValuePair<TKey, TValue>(key, value)));
        }
    }

    public partial class StorageManagementBase
    {
        public const string StateVariable = "SSI_STANDIN_STATE";

        private readonly SemaphoreSlim ioSemaphore = new SemaphoreSlim(1, 1);
        private readonly object fileLock = new object();
        private XElement state;
        private string stateText;
        private List<XElement> controllerUpdates, arrayUpdates, volumeUpdates, driveUpdates;

        public ObservableDictionary<ushort, Controller> Controllers { get; } = new ObservableDictionary<ushort, Controller>();

        public ObservableDictionary<Guid, Array> Arrays { get; } = new ObservableDictionary<Guid, Array>();

        public ObservableDictionary<Guid, Volume> Volumes { get; } = new ObservableDictionary<Guid, Volume>();

        public ObservableDictionary<Guid, Drive> Drives { get; } = new ObservableDictionary<Guid, Drive>();

        public Dictionary<Guid, ushort> ControllerGuidToDeviceId =>
            Controllers.Values.ToDictionary(controller => controller.Id, controller => controller.DeviceId);

        private static string StatePath => Environment.GetEnvironmentVariable(StateVariable) ?? string.Empty;

        public SemaphoreSlim GetIoSemaphore() => ioSemaphore;

        public void ClearUpdatesData()
        {
            controllerUpdates = arrayUpdates = volumeUpdates = driveUpdates = null;
        }

        public void UpdateAllControllers() => controllerUpdates = ReadState(typeof(Controller));

        public void UpdateAllArrays() => arrayUpdates = ReadState(typeof(Array));

        public void UpdateAllVolumes() => volumeUpdates = ReadState(typeof(Volume));

        public void UpdateAllDrives() => driveUpdates = ReadState(typeof(Drive));

        public void SetAllControllersInfo()
        {
            UpdateAllControllers();
            SynchronizeStorageData();
        }

        public void SetAllArraysInfo()
        {
            UpdateAllArrays();
            SynchronizeStorageData();
        }

        public void SetAllVolumesInfo()
        {
            UpdateAllVolumes();
            SynchronizeStorageData();
        }

        public void SetAllDrivesInfo()
        {
            UpdateAllDrives();
            SynchronizeStorageData();
        }

        public void SynchronizeStorageData()
        {
            Synchronize(Controllers, controllerUpdates, element => ushort.Parse((string)element.Attribute(nameof(Controller.DeviceId))));
            Synchronize(Arrays, arrayUpdates, ElementId);
            Synchronize(Volumes, volumeUpdates, ElementId);
            Synchronize(Drives, driveUpdates, ElementId);
            ClearUpdatesData();
        }

        private static Guid ElementId(XElement element) => Guid.Parse((string)element.Attribute(nameof(StorageObject.Id)));

        private static void Synchronize<TKey, TValue>(ObservableDictionary<TKey, TValue> dictionary, List<XElement> elements, Func<XElement, TKey> key)
            where TValue : StorageObject
        {
            if (elements == null)
            {
                return;
            }

            var keys = elements.Select(key).ToList();
            foreach (var removed in dictionary.Keys.Except(keys).ToList())
            {
                dictionary.Remove(removed);
            }

            foreach (var element in elements)
            {
                if (dictionary.TryGetValue(key(element), out var item) && item.GetType().Name == element.Name.LocalName)
                {
                    item.Read(element);
                    continue;
                }

                if (item != null)
                {
                    dictionary.Remove(key(element));
                }

                item = (TValue)Activator.CreateInstance(typeof(TValue).Assembly.GetType(typeof(TValue).Namespace + "." + element.Name.LocalName));
                item.Read(element);
                dictionary.Add(key(element), item);
            }
        }

        private List<XElement> ReadState(Type baseType)
        {
            lock (fileLock)
            {
                try
                {
                    // Another program may be writing the file: share it, and skip this poll if it is half written.
                    string text;
                    using (var reader = new StreamReader(new FileStream(StatePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
                    {
                        text = reader.ReadToEnd();
                    }

                    if (text != stateText)
                    {
                        state = XElement.Parse(text);
                        stateText = text;
                    }
                }
                catch (Exception exception) when (exception is IOException or ArgumentException or UnauthorizedAccessException or System.Xml.XmlException)
                {
                    throw new NativeSsiException(ssi_status.SSI_STATUS_NOT_AVAILABLE, exception.Message);
                }

                return state.Elements().Where(element => baseType.IsAssignableFrom(baseType.Assembly.GetType(baseType.Namespace + "." + element.Name.LocalName))).ToList();
            }
        }
    }
}
