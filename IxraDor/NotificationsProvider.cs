/*
 * Persists StorageEvent objects as child elements of a single Notifications root in an XML file
 * under the per-user application data directory. Every public method that touches the file first
 * takes one named mutex and releases it on each return path; the Global prefix makes it visible
 * across sessions, so separate processes take turns. SerializeStorageEvent appends an event and
 * trims the oldest entries, DeserializeStorageEvents reads them all back, and
 * RemoveNotificationFromXmlFile deletes one matching entry or every entry. Failures are reported
 * as an empty list or false rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using Components;

namespace IxraDor
{
    public class NotificationsProvider
    {
        /// <summary>
        /// After an append, the oldest children are removed for as long as the root holds this many
        /// or more, which keeps the file bounded.
        /// </summary>
        const int MaxNumberOfEvents = 1000;
        const string MutexName = "Global\\INTEL-F708539B-477A-43E3-A1CB-268127F9105B";
        const string NotificationsNodeName = "Notifications";
        
        public static readonly string FileName = "Notifications.xml";
        
        /// <summary>
        /// Shared by every caller in the process. A Mutex is owned by the thread that acquired it,
        /// so each ReleaseMutex must run on the same thread as its WaitOne.
        /// </summary>
        static readonly Mutex NotificationsMutex;

        static NotificationsProvider()
        {
            // Opening an existing instance first lets this process share the object another
            // process created; it is created unowned, so no thread holds it until WaitOne.
            if (!Mutex.TryOpenExisting(MutexName, out NotificationsMutex))
            {
                NotificationsMutex = new Mutex(initiallyOwned: false, MutexName);
            }
        }

        /// <summary>
        /// Returns an empty list when the file is missing, cannot be loaded, has no Notifications
        /// element, or a child fails to deserialize.
        /// </summary>
        public static List<StorageEvent> DeserializeStorageEvents()
        {
            NotificationsMutex.WaitOne();
            
            var storageEvents = new List<StorageEvent>();

            var notificationsFile = GetFilePath();

            if (!File.Exists(notificationsFile))
            {
                NotificationsMutex.ReleaseMutex();
                return storageEvents;
            }

            var document = new XmlDocument();
            
            try
            {
                document.Load(notificationsFile);
            }
            catch (Exception ex) when (
                ex is XmlException
                or ArgumentException
                or PathTooLongException
                or DirectoryNotFoundException
                or IOException
                or UnauthorizedAccessException
                or NotSupportedException
                or System.Security.SecurityException)
            {
                NotificationsMutex.ReleaseMutex();
                return storageEvents;
            }

            var notificationNodes = document.GetElementsByTagName(NotificationsNodeName);

            if (notificationNodes.Count == 0)
            {
                NotificationsMutex.ReleaseMutex();
                return storageEvents;
            }

            var notificationNode = notificationNodes[0];
            // Each child is read through its own XmlNodeReader; an element that does not match
            // StorageEvent makes Deserialize throw InvalidOperationException, which is caught
            // below.
            var storageEventsSerializer = new XmlSerializer(typeof(StorageEvent));

            try
            {
                storageEvents.AddRange(notificationNode.ChildNodes
                                                       .Cast<XmlNode>()
                                                       .Where(node => node != null)
                                                       .Select(node => storageEventsSerializer.Deserialize(new XmlNodeReader(node)) as StorageEvent));
            }
            catch (InvalidOperationException)
            {
                NotificationsMutex.ReleaseMutex();
                return storageEvents;
            }

            NotificationsMutex.ReleaseMutex();
            return storageEvents;
        }

        public static string GetFilePath()
        {
            return Path.Combine(PathProvider.GetUserApplicationDataDirectory(), FileName);
        }

        /// <summary>
        /// The entry to delete is found by comparing a key string with each StorageEvent element's
        /// InnerText, which joins the text of all its descendants without separators.
        /// </summary>
        public static void RemoveNotificationFromXmlFile(StorageEvent? @event, bool removeAll = false)
        {
            NotificationsMutex.WaitOne();

            XmlDocument doc = new();
            string     path = GetFilePath();
            string     info = string.Empty;
            if (@event is not null)
            {
                // The data values are joined with no separator, so ["a","b"] gives "ab", matching
                // how InnerText joins the child values.
                var data = @event.Data.Aggregate(
                    string.Empty,
                    (current, value) => current + value);
                // The parts must follow the same order and formatting the serializer used when
                // writing the element, or no InnerText will equal this key.
                info = $"{@event.Severity.GetHashCode()}{@event.Type.GetHashCode()}{XmlConvert.ToString(@event.TimeOccurred, XmlDateTimeSerializationMode.Local)}{@event.Id}{data}";
            }

            try
            {
                // A missing file raises FileNotFoundException, an IOException, so the catch below
                // turns that case into a no-op.
                doc.Load(path);
                XmlNodeList? nodes = doc.SelectNodes("/Notifications/StorageEvent");
                if (nodes is null)
                {
                    NotificationsMutex.ReleaseMutex();
                    return;
                }

                if (removeAll)
                {
                    // RemoveAll on the parent clears every child of the Notifications element but
                    // keeps the element itself, so later appends still find a root.
                    nodes[0]?.ParentNode?.RemoveAll();
                }
                else
                {
                    // Only the first matching element is removed; duplicates of the same event
                    // stay in the file.
                    for (int i = 0; i < nodes.Count; i++)
                    {
                        if (nodes[i]?.InnerText == info)
                        {
                            if (nodes[i] is not { } node)
                            {
                                break;
                            }

                            if (node.ParentNode is not { } parentNode)
                            {
                                break;
                            }

                            parentNode.RemoveChild(nodes[i]!);
                            break;
                        }
                    }
                }

                doc.Save(path);
            }
            catch (Exception ex) when (
                ex is XmlException
                or ArgumentException
                or PathTooLongException
                or DirectoryNotFoundException
                or IOException
                or UnauthorizedAccessException
                or NotSupportedException
                or System.Security.SecurityException)
            {
            }
            finally
            {
                NotificationsMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Returns true without touching the file for an empty event, and false when the file
        /// cannot be created, loaded or saved.
        /// </summary>
        public static bool SerializeStorageEvent(StorageEvent @event)
        {
            if (@event.IsEmpty)
            {
                return true;
            }

            NotificationsMutex.WaitOne();

            string notificationsFile = GetFilePath();

            if (!File.Exists(notificationsFile))
            {
                CreateNotificationsFile();
            }

            // Checked again because CreateNotificationsFile swallows its own errors, leaving the
            // file missing.
            if (!File.Exists(notificationsFile))
            {
                NotificationsMutex.ReleaseMutex();
                return false;
            }

            var document = new XmlDocument();

            try
            {
                document.Load(notificationsFile);
            }
            catch (Exception ex) when (
                ex is XmlException
                or ArgumentException
                or PathTooLongException
                or DirectoryNotFoundException
                or IOException
                or UnauthorizedAccessException
                or NotSupportedException
                or System.Security.SecurityException)
            {
                NotificationsMutex.ReleaseMutex();
                return false;
            }

            var notificationNodes = document.GetElementsByTagName(NotificationsNodeName);

            // A file without a Notifications element is deleted and rebuilt empty, discarding its
            // old content, and the method then runs again on the new file.
            if (notificationNodes.Count == 0)
            {
                try
                {
                    File.Delete(notificationsFile);
                    CreateNotificationsFile();
                }
                catch
                {
                    NotificationsMutex.ReleaseMutex();
                    return false;
                }

                NotificationsMutex.ReleaseMutex();
                // The mutex is released before the recursive call, which acquires it afresh.
                return SerializeStorageEvent(@event);
            }

            var notificationNode = notificationNodes[0];
            var nav = notificationNode.CreateNavigator();
            // A namespace list holding only the empty name keeps the serializer from adding its
            // default xsi and xsd declarations to each event element.
            var ns = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });

            try
            {
                // The writer appends after the existing children, so children stay in insertion
                // order and FirstChild is always the oldest event.
                using var writer = nav.AppendChild();
                var serializer = new XmlSerializer(@event.GetType());
                writer.WriteWhitespace(string.Empty);

                serializer.Serialize(writer, @event, ns);

                if (notificationNode.ChildNodes.Count >= MaxNumberOfEvents)
                {
                    while (notificationNode.ChildNodes.Count >= MaxNumberOfEvents)
                    {
                        notificationNode.RemoveChild(notificationNode.FirstChild!);
                    }
                }
                    
                // The writer is closed before saving so the appended content is complete in the
                // document when it is written out.
                writer.Close();
                document.Save(notificationsFile);
            }
            catch (Exception ex) when (
                ex is InvalidOperationException
                or ArgumentException
                or XmlException
                or IOException
                or UnauthorizedAccessException)
            {
                NotificationsMutex.ReleaseMutex();
                return false;
            }

            NotificationsMutex.ReleaseMutex();
            return true;
        }

        /// <summary>
        /// Writes an XML declaration and an empty Notifications root. It takes no mutex itself and
        /// is called only from SerializeStorageEvent while the mutex is held; errors are swallowed,
        /// so callers check File.Exists afterwards.
        /// </summary>
        static void CreateNotificationsFile()
        {
            try
            {
                XmlTextWriter xmlWriter = new XmlTextWriter(GetFilePath(), System.Text.Encoding.UTF8)
                {
                    Formatting = Formatting.Indented
                };
                xmlWriter.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                xmlWriter.WriteStartElement(NotificationsNodeName);
                // Closing the writer ends the still open root element.
                xmlWriter.Close();
            }
            catch    
            {
            }
        }
    }
}
