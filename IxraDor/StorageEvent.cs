using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using IxraDor.DataConverters;

using L10N;

using SSI_Managed;

namespace IxraDor
{
    /// <summary>
    /// The <see cref="StorageEvent"/> class represents a single storage event.
    /// </summary>
    public class StorageEvent : IEquatable<StorageEvent>, IXmlSerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StorageEvent"/> class.
        /// </summary>
        public StorageEvent()
        {
            // XmlSerializer needs this constructor. It leaves Severity None, Type at its default
            // and TimeOccurred at DateTime.MinValue; this is the state Empty and IsEmpty compare
            // against.
            this.Id   = String.Empty;
            this.Data = new List<String>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StorageEvent"/> class with the specified
        /// <see cref="EventSeverity"/>, <see cref="EventType"/>, id and data.
        /// </summary>
        /// <param name="severity">Event severity to use for the new instance.</param>
        /// <param name="type">Event type to use for the new instance.</param>
        /// <param name="relatedObjectId">Id of the associated storage object.</param>
        /// <param name="data">Extended data to use for the new instance.</param>
        public StorageEvent(EventSeverity severity, EventType type, SSI_Managed.Guid relatedObjectId, params String[] data)
        {
            this.Severity    = severity;
            this.Type        = type;
            // The time is local, matching the Local mode used in WriteXml, ReadXml and the removal
            // key in NotificationsProvider.
            this.TimeOccurred = DateTime.Now;
            this.Id          = relatedObjectId.ToString();
            // The data is copied into a new list; a null params array makes ToList throw
            // ArgumentNullException.
            this.Data        = data.ToList();
        }

        /// <summary>
        /// Gets the extended data contained in this event.
        /// </summary>
        [DataMember]
        public List<String> Data
        {
            get; 
            private set;
        }

        /// <summary>
        /// Gets the ID associated with the storage object contained in this event.
        /// </summary>
        [DataMember]
        public String Id
        {
            get; 
            private set;
        }

        /// <summary>
        /// Indicates whether the <see cref="StorageEvent"/> is equal to the default instance.
        /// </summary>
        public Boolean IsEmpty
        {
            // Every field is compared, including TimeOccurred, so an event built by the other
            // constructor, which stamps DateTime.Now, is not empty.
            get { return Equals(StorageEvent.Empty); }
        }

        /// <summary>
        /// Gets the <see cref="EventSeverity"/> of this <see cref="StorageEvent"/>.
        /// </summary>
        [DataMember]
        public EventSeverity Severity
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Gets the date and time when the event occurred.
        /// </summary>
        [DataMember]
        public DateTime TimeOccurred
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="EventType"/> of this <see cref="StorageEvent"/>.
        /// </summary>
        [DataMember]
        public EventType Type
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns default instance that represents a <see cref="StorageEvent"/> that has no settings.
        /// </summary>
        public static readonly StorageEvent Empty = new StorageEvent();

        //######################################################################
        // creates specialized StorageEvents
        //######################################################################

        /// <summary>
        /// Creates a <see cref="StorageEvent"/> instance for the <see cref="DriveFailed"/> event.
        /// </summary>
        /// <param name="drive">The <see cref="Drive"/> from which information should be retrieved.</param>
        /// <returns>The constructed <see cref="StorageEvent"/> instance.</returns>
        public static StorageEvent CreateDriveFailedEvent(Drive drive)
        {
            return CreateDriveLocationEvent(EventSeverity.Error, EventType.DriveFailed, drive);
        }

        /// <summary>
        /// Creates a <see cref="StorageEvent"/> instance for the <see cref="DriveMissing"/> event.
        /// </summary>
        /// <param name="drive">The <see cref="Drive"/> from which information should be retrieved.</param>
        /// <returns>The constructed <see cref="StorageEvent"/> instance.</returns>
        public static StorageEvent CreateDriveMissingEvent(Drive drive)
        {
            return CreateDriveUsageEvent(EventSeverity.Information, EventType.DriveMissing, drive);
        }

        /// <summary>
        /// Creates a <see cref="StorageEvent"/> instance for the <see cref="DriveSmart"/> event.
        /// </summary>
        /// <param name="drive">The <see cref="Drive"/> from which information should be retrieved.</param>
        /// <returns>The constructed <see cref="StorageEvent"/> instance.</returns>
        public static StorageEvent CreateDriveSmartEvent(Drive drive)
        {
            return CreateDriveLocationEvent(EventSeverity.Warning, EventType.DriveSmart, drive);
        }

        /// <summary>
        /// Creates a <see cref="StorageEvent"/> instance for the <see cref="JournalingDriveFailed"/> event.
        /// </summary>
        /// <param name="drive">The <see cref="Drive"/> from which information should be retrieved.</param>
        /// <returns>The constructed <see cref="StorageEvent"/> instance.</returns>
        public static StorageEvent CreateJournalingDriveFailedEvent(Drive drive)
        {
            return CreateDriveLocationEvent(EventSeverity.Error, EventType.JournalingDriveFailed, drive);
        }

        /// <summary>
        /// Creates a <see cref="StorageEvent"/> instance for the <see cref="DriveAdded"/> event.
        /// </summary>
        /// <param name="drive">The <see cref="Drive"/> from which information should be retrieved.</param>
        /// <returns>The constructed <see cref="StorageEvent"/> instance.</returns>
        public static StorageEvent CreateNewDriveAddedEvent(Drive drive)
        {
            return CreateDriveLocationEvent(EventSeverity.Information, EventType.DriveAdded, drive);
        }

        /// <summary>
        /// Creates a <see cref="StorageEvent"/> instance for the <see cref="DriveRemoved"/> event.
        /// </summary>
        /// <param name="drive">The <see cref="Drive"/> from which information should be retrieved.</param>
        /// <returns>The constructed <see cref="StorageEvent"/> instance.</returns>
        public static StorageEvent CreateRemovedDriveEvent(Drive drive)
        {
            return CreateDriveUsageEvent(EventSeverity.Information, EventType.DriveRemoved, drive);
        }

        /// <summary>
        /// Creates a <see cref="StorageEvent"/> instance for the <see cref="VolumeCreated"/> event.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> from which information should be retrieved.</param>
        /// <returns>The constructed <see cref="StorageEvent"/> instance.</returns>
        public static StorageEvent CreateVolumeCreatedEvent(Volume volume)
        {
            return CreateVolumeEvent(EventSeverity.Information, EventType.VolumeCreated, volume);
        }

        /// <summary>
        /// Creates a <see cref="StorageEvent"/> instance for the <see cref="VolumeDegraded"/> event.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> from which information should be retrieved.</param>
        /// <returns>The constructed <see cref="StorageEvent"/> instance.</returns>
        public static StorageEvent CreateVolumeDegradedEvent(Volume volume)
        {
            return CreateVolumeEvent(EventSeverity.Warning, EventType.VolumeDegraded, volume);
        }

        /// <summary>
        /// Creates a <see cref="StorageEvent"/> instance for the <see cref="VolumeDeleted"/> event.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> from which information should be retrieved.</param>
        /// <returns>The constructed <see cref="StorageEvent"/> instance.</returns>
        public static StorageEvent CreateVolumeDeletedEvent(Volume volume)
        {
            return CreateVolumeEvent(EventSeverity.Information, EventType.VolumeDeleted, volume);
        }

        /// <summary>
        /// Creates a <see cref="StorageEvent"/> instance for the <see cref="VolumeFailed"/> event.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> from which information should be retrieved.</param>
        /// <returns>The constructed <see cref="StorageEvent"/> instance.</returns>
        public static StorageEvent CreateVolumeFailedEvent(Volume volume)
        {
            return CreateVolumeEvent(EventSeverity.Error, EventType.VolumeFailed, volume);
        }

        /// <summary>
        /// Creates a <see cref="StorageEvent"/> instance for the <see cref="VolumeInitializeComplete"/> event.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> from which information should be retrieved.</param>
        /// <returns>The constructed <see cref="StorageEvent"/> instance.</returns>
        public static StorageEvent CreateVolumeInitializationCompleteEvent(Volume volume)
        {
            return CreateVolumeEvent(EventSeverity.Information, EventType.VolumeInitializeComplete, volume);
        }

        /// <summary>
        /// Creates a <see cref="StorageEvent"/> instance for the <see cref="VolumeInitializeStarted"/> event.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> from which information should be retrieved.</param>
        /// <returns>The constructed <see cref="StorageEvent"/> instance.</returns>
        public static StorageEvent CreateVolumeInitializationStartedEvent(Volume volume)
        {
            return CreateVolumeEvent(EventSeverity.Information, EventType.VolumeInitializeStarted, volume);
        }

        /// <summary>
        /// Creates a <see cref="StorageEvent"/> instance for the <see cref="VolumeMigrationComplete"/> event.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> from which information should be retrieved.</param>
        /// <returns>The constructed <see cref="StorageEvent"/> instance.</returns>
        public static StorageEvent CreateVolumeMigrationCompleteEvent(Volume volume)
        {
            return CreateVolumeEvent(EventSeverity.Information, EventType.VolumeMigrationComplete, volume);
        }

        /// <summary>
        /// Creates a <see cref="StorageEvent"/> instance for the <see cref="VolumeMigrationStarted"/> event.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> from which information should be retrieved.</param>
        /// <returns>The constructed <see cref="StorageEvent"/> instance.</returns>
        public static StorageEvent CreateVolumeMigrationStartedEvent(Volume volume)
        {
            return CreateVolumeEvent(EventSeverity.Information, EventType.VolumeMigrationStarted, volume);
        }

        /// <summary>
        /// Creates a <see cref="StorageEvent"/> instance for the <see cref="VolumeRebuildComplete"/> event.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> from which information should be retrieved.</param>
        /// <returns>The constructed <see cref="StorageEvent"/> instance.</returns>
        public static StorageEvent CreateVolumeRebuildCompleteEvent(Volume volume)
        {
            return CreateVolumeEvent(EventSeverity.Information, EventType.VolumeRebuildComplete, volume);
        }

        /// <summary>
        /// Creates a <see cref="StorageEvent"/> instance for the <see cref="VolumeRebuildStarted"/> event.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> from which information should be retrieved.</param>
        /// <returns>The constructed <see cref="StorageEvent"/> instance.</returns>
        public static StorageEvent CreateVolumeRebuildStartedEvent(Volume volume)
        {
            return CreateVolumeEvent(EventSeverity.Information, EventType.VolumeRebuildStarted, volume);
        }

        /// <summary>
        /// Creates a <see cref="StorageEvent"/> instance for the <see cref="VolumeVerifyAndFixStop"/> event.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> from which information should be retrieved.</param>
        /// <returns>The constructed <see cref="StorageEvent"/> instance.</returns>
        public static StorageEvent CreateVolumeVerifyAndRepairCompletedEvent(Volume volume)
        {
            return CreateVolumeEvent(EventSeverity.Information, EventType.VolumeVerifyAndFixStop, volume);
        }

        /// <summary>
        /// Creates a <see cref="StorageEvent"/> instance for the <see cref="VolumeVerifyAndFixStarted"/> event.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> from which information should be retrieved.</param>
        /// <returns>The constructed <see cref="StorageEvent"/> instance.</returns>
        public static StorageEvent CreateVolumeVerifyAndRepairStartedEvent(Volume volume)
        {
            return CreateVolumeEvent(EventSeverity.Information, EventType.VolumeVerifyAndFixStarted, volume);
        }

        /// <summary>
        /// Creates a <see cref="StorageEvent"/> instance for the <see cref="VolumeVerifyStop"/> event.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> from which information should be retrieved.</param>
        /// <returns>The constructed <see cref="StorageEvent"/> instance.</returns>
        public static StorageEvent CreateVolumeVerifyCompletedEvent(Volume volume)
        {
            return CreateVolumeEvent(EventSeverity.Information, EventType.VolumeVerifyStop, volume);
        }

        /// <summary>
        /// Creates a <see cref="StorageEvent"/> instance for the <see cref="VolumeVerifyStarted"/> event.
        /// </summary>
        /// <param name="volume">The <see cref="Volume"/> from which information should be retrieved.</param>
        /// <returns>The constructed <see cref="StorageEvent"/> instance.</returns>
        public static StorageEvent CreateVolumeVerifyStartedEvent(Volume volume)
        {
            return CreateVolumeEvent(EventSeverity.Information, EventType.VolumeVerifyStarted, volume);
        }

        /// <summary>
        /// Gets a message indicating that the user's RST trial has expired.
        /// </summary>
        /// <param name="cultureInfo">Determines the language in which to format the message.</param>
        /// <returns>The message.</returns>
        public static String GetTrialExpiredMessage(CultureInfo cultureInfo)
        {
            // The key is used as a plain resource lookup; no values are formatted into it.
            return CultureSupport.ResourceManagerUI.GetString("I_5_2_1", cultureInfo);
        }

        /// <summary>
        /// Gets a message indicating that the user's RST trial has started.
        /// </summary>
        /// <param name="remainingTrialDays">Number of days remaining in the trial.</param>
        /// <param name="cultureInfo">Determines the language in which to format the message.</param>
        /// <returns>The message.</returns>
        public static String GetTrialStartedMessage(UInt16 remainingTrialDays, CultureInfo cultureInfo)
        {
            // The remaining days fill the {0} placeholder of the resource text.
            return String.Format(cultureInfo, 
                                 CultureSupport.ResourceManagerUI.GetString("I_5_2_0", cultureInfo),
                                 remainingTrialDays);
        }

        /// <summary>
        /// Indicates whether the current <see cref="StorageEvent"/> and a given
        /// <see cref="StorageEvent"/> are equal.
        /// </summary>
        /// <param name="other">The <see cref="StorageEvent"/> to compare with.</param>
        /// <returns><c>true</c> if both instances are equal; otherwise <c>false</c>.</returns>
        public Boolean Equals(StorageEvent other)
        {
            // Data is compared in order. DateTime equality compares ticks only, so two times that
            // differ only in Kind are equal.
            return (other != null     &&
                    Id.Equals(other.Id) &&
                    Data.SequenceEqual(other.Data) &&
                    Severity == other.Severity &&
                    TimeOccurred.Equals(other.TimeOccurred) &&
                    Type == other.Type);
        }

        /// <summary>
        /// Indicates whether the current <see cref="StorageEvent"/> and an object are equal.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns><c>true</c> if <paramref name="obj"/> is a <see cref="StorageEvent"/> and is equal
        /// to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(Object obj)
        {
            StorageEvent other = obj as StorageEvent;
            return (other != null && this.Equals(other));
        }

        /// <summary>
        /// Gets a hash code for this instance.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override Int32 GetHashCode()
            => HashCode.Combine(this.Id, String.Concat(this.Data), (Int32)this.Severity, this.TimeOccurred, (Int32)this.Type);

        /// <summary>
        /// Returns a message corresponding to the <see cref="Type"/> and <see cref="Data"/> in this
        /// event.
        /// </summary>
        /// <param name="cultureInfo">Specifies culture to use when formatting numbers in the string.</param>
        /// <returns>The generated message.</returns>
        public String GetMessage(CultureInfo cultureInfo)
        {
            String driveType;
            // Each Data item fills the placeholder of the same index. Volume events carry one
            // item, the volume name, for {0}.
            Object?[] args = Data.ToArray();

            // volume messages
            if (Type == EventType.VolumeCreated)
            {
                return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("I_1_0_19", cultureInfo), args);
            }
            else if (Type == EventType.VolumeFailed)
            {
                return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("DM_1_0_11", cultureInfo), args);
            }
            else if (Type == EventType.VolumeInitializeComplete)
            {
                return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("I_1_0_29", cultureInfo), args);
            }
            else if (Type == EventType.VolumeRebuildStarted)
            {
                return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("I_1_0_20", cultureInfo), args);
            }
            else if (Type == EventType.VolumeRebuildComplete)
            {
                return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("I_1_0_21", cultureInfo), args);
            }
            else if (Type == EventType.VolumeVerifyStarted)
            {
                return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("I_1_0_22", cultureInfo), args);
            }
            else if (Type == EventType.VolumeVerifyStop)
            {
                return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("I_1_0_23", cultureInfo), args);
            }
            else if (Type == EventType.VolumeVerifyAndFixStarted)
            {
                return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("I_1_0_24", cultureInfo), args);
            }
            else if (Type == EventType.VolumeVerifyAndFixStop)
            {
                return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("I_1_0_25", cultureInfo), args);
            }
            else if (Type == EventType.VolumeMigrationStarted)
            {
                return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("I_1_0_26", cultureInfo), args);
            }
            else if (Type == EventType.VolumeMigrationComplete)
            {
                return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("I_1_0_27", cultureInfo), args);
            }
            else if (Type == EventType.VolumeInitializeStarted)
            {
                return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("I_1_0_28", cultureInfo), args);
            }
            else if (Type == EventType.VolumeDegraded)
            {
                return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("DM_1_0_14", cultureInfo), args);
            }
            else if (Type == EventType.VolumeDeleted)
            {
                return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("I_1_0_36", cultureInfo), args);
            }
            else if(Type == EventType.StartedEventManager)
            {
                // StartedEventManager has no factory in this class; its Data is passed straight to
                // the format text.
                return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("DM_1_0_1", cultureInfo), args);
            }

            //Get the corresponding drive type string
            driveType = GetDriveType(Convert.ToByte(args[0] ?? 0), cultureInfo);

            // drive messages
            if (args.Length == 3)
            {
                //Get the corresponding drive location
                var driveLocation = GetDriveLocation(Convert.ToByte(args[1] ?? 0), Convert.ToByte(args[2] ?? 0), cultureInfo);

                // Data[0] has already been read as the drive type, so a non-volume event needs a
                // non-empty Data. Convert.ToByte parses the text, so non-numeric items throw
                // FormatException and values above 255 throw OverflowException. Location events
                // carry three items: type, host, port.
                if (Type == EventType.DriveAdded)
                {
                    return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("I_1_0_10", cultureInfo), driveType, driveLocation);
                }
                else if (Type == EventType.DriveFailed)
                {
                    return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("I_1_0_11", cultureInfo), driveType, driveLocation);
                }
                else if (Type == EventType.DriveSmart)
                {
                    return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("I_1_0_14", cultureInfo), driveType, driveLocation);
                }
                else if (Type == EventType.JournalingDriveFailed)
                {
                    return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("I_5_0_1", cultureInfo), driveType, driveLocation);
                }
            }

            // Usage events carry two items: type and usage. A type that matches no branch for its
            // item count ends at the ArgumentOutOfRangeException below.
            if (args.Length == 2)
            {
                //Get the corresponding drive usage
                var driveUsage = GetDriveUsage(Convert.ToByte(args[1] ?? 0), cultureInfo);

                if (Type == EventType.DriveMissing)
                {
                    return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("I_1_0_12", cultureInfo), driveType, driveUsage);
                }
                else if (Type == EventType.DriveRemoved)
                {
                    return String.Format(cultureInfo, CultureSupport.ResourceManagerUI.GetString("I_1_0_13", cultureInfo), driveType, driveUsage);
                }
            }

            // we didn't handle the event type
            throw new ArgumentOutOfRangeException("Type", Type, null);
        }

        /// <summary>
        /// This method is reserved and should not be used.
        /// </summary>
        /// <returns>null</returns>
        public XmlSchema GetSchema()
        {
            // always return null
            return null;
        }

        /// <summary>
        /// Converts an XML document into the current <see cref="StorageEvent"/> object.
        /// </summary>
        /// <param name="reader">XmlReader stream from which the object is deserialized.</param>
        public void ReadXml(XmlReader reader)
        {
            // The reader is left untouched if it is not on a StorageEvent element.
            if (reader.MoveToContent() != XmlNodeType.Element || reader.LocalName != "StorageEvent")
            {
                return;
            }

            // The element checks below must stay in WriteXml order. ReadElementContentAsString
            // leaves the reader on the next node, and if that is the next element, the following
            // check handles it. Otherwise the Read at the top of the loop would skip it.
            while (reader.Read())
            {
                // loop until we hit the end of the StorageEvent element
                if ((reader.LocalName == "StorageEvent") &&
                    (reader.NodeType == XmlNodeType.EndElement))
                {
                    // The reader is moved past the end element so the caller resumes after this
                    // event, as IXmlSerializable requires.
                    reader.Read();
                    break;
                }

                // check for element nodes
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "Severity")
                    {
                        // Only numbers of defined members are accepted; anything else throws, and
                        // XmlSerializer wraps it in InvalidOperationException.
                        if (Int32.TryParse(reader.ReadElementContentAsString(), out Int32 severity) &&
                            Enum.IsDefined(typeof(EventSeverity), severity))
                        {
                            Severity = (EventSeverity)severity;
                        }
                        else
                        {
                            throw new ArgumentException("Value out of range.", "Severity");
                        }
                    }

                    if (reader.LocalName == "Type")
                    {
                        if (Int32.TryParse(reader.ReadElementContentAsString(), out Int32 type) &&
                            Enum.IsDefined(typeof(EventType), type))
                        {
                            Type = (EventType)type;
                        }
                        else
                        {
                            throw new ArgumentException("Value out of range.", "Type");
                        }
                    }

                    if (reader.LocalName == "TimeOccurred")
                    {
                        String timeOccurred = reader.ReadElementContentAsString();
                        if (String.IsNullOrEmpty(timeOccurred))
                        {
                            throw new ArgumentNullException("TimeOccurred");
                        }

                        // The time is parsed in Local mode, the same as WriteXml, so a round trip
                        // keeps the local time.
                        TimeOccurred = XmlConvert.ToDateTime(timeOccurred, XmlDateTimeSerializationMode.Local);
                    }

                    if (reader.LocalName == "Id")
                    {
                        this.Id = reader.ReadElementContentAsString() ?? throw new ArgumentNullException("Id");
                    }

                    // An empty Data element adds nothing. Otherwise each child element's text is
                    // appended until the closing Data node is reached; the child element's name is
                    // not checked.
                    if (reader.LocalName == "Data" && !reader.IsEmptyElement)
                    {
                        reader.MoveToContent();
                        while (reader.Read())
                        {
                            if (reader.LocalName == "Data")
                            {
                                break;
                            }

                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                reader.Read();
                                // Items are appended to the existing list, so reading into an
                                // instance that already holds data adds to it.
                                Data.Add(reader.Value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts the current <see cref="StorageEvent"/> object into XML representation.
        /// </summary>
        /// <param name="writer">XmlWriter stream to which the object is serialized.</param>
        public void WriteXml(XmlWriter writer)
        {
            // Severity and Type are stored as numbers. Renumbering either enum changes how files
            // that are already stored read back.
            writer.WriteElementString("Severity", Convert.ToString((Int32)this.Severity));
            writer.WriteElementString("Type", Convert.ToString((Int32)this.Type));
            writer.WriteElementString("TimeOccurred", XmlConvert.ToString(this.TimeOccurred, XmlDateTimeSerializationMode.Local));
            writer.WriteElementString("Id", this.Id);
            // Data is always written, even when empty, and each item becomes a Value element in
            // list order.
            writer.WriteStartElement("Data");
            foreach (String dataItem in this.Data)
            {
                writer.WriteElementString("Value", dataItem);
            }
            writer.WriteEndElement();
        }

        //######################################################################
        // static CreateDriveLocationEvent, CreateDriveUsageEvent and
        // CreateVolumeEvent
        //######################################################################

        private static StorageEvent CreateDriveLocationEvent(
            EventSeverity severity,
            EventType eventType,
            Drive drive)
        {
            // The order is fixed: drive type as a number, host, then port. GetMessage reads them
            // back as bytes by position, so each must be in the range 0 to 255.
            var data = new String[] {
                drive.Type.ToString("D"),
                drive.ScsiAddress.Host.ToString(),
                DriveConverters.GetDrivePortNumber(drive).ToString() };

            return new StorageEvent(severity, eventType, drive.Id, data);
        }

        private static StorageEvent CreateDriveUsageEvent(
            EventSeverity severity,
            EventType eventType,
            Drive drive
            )
        {
            // Both items are numeric enum values, read back by GetDriveType and GetDriveUsage.
            var data = new String[] {
                drive.Type.ToString("D"),
                drive.Usage.ToString("D") };

            return new StorageEvent(severity, eventType, drive.Id, data);
        }

        private static StorageEvent CreateVolumeEvent(
            EventSeverity severity,
            EventType eventType,
            Volume volume)
        {
            // The single item is the volume name, used as {0} of the volume texts.
            var data = new String[] { volume.Name };

            return new StorageEvent(severity, eventType, volume.Id, data);
        }

        /// <summary>
        /// The format text takes four values: a label, the controller number, a label and the port.
        /// </summary>
        private static String GetDriveLocation(Byte controllerNumber, Byte port, CultureInfo cultureInfo)
        {
            return String.Format(
                cultureInfo,
                CultureSupport.ResourceManagerUI.GetString("U_8_0_178", cultureInfo),
                CultureSupport.ResourceManagerUI.GetString("I_3_0_1", cultureInfo),
                controllerNumber,
                CultureSupport.ResourceManagerUI.GetString("I_3_0_2", cultureInfo),
                port);
        }

        private static String GetDriveType(Byte driveTypeValue, CultureInfo cultureInfo)
        {
            // Enum.IsDefined throws ArgumentException unless ssi_drive_type's underlying type is
            // byte, because a Byte value is passed.
            if (!Enum.IsDefined(typeof(ssi_drive_type), driveTypeValue))
            {
                return CultureSupport.ResourceManagerUI.GetString("I_3_0_6", cultureInfo);
            }

            var type = (ssi_drive_type)driveTypeValue;

            // Only SSD and hybrid have their own text. Every other defined type shares the text
            // used for undefined values.
            return (type == ssi_drive_type.SSI_MEDIA_TYPE_SSD) ? CultureSupport.ResourceManagerUI.GetString("I_3_0_8", cultureInfo)
                 : (type == ssi_drive_type.SSI_MEDIA_TYPE_HYBRID) ? CultureSupport.ResourceManagerUI.GetString("I_5_0_0", cultureInfo)
                 : CultureSupport.ResourceManagerUI.GetString("I_3_0_6", cultureInfo);
        }

        private static String GetDriveUsage(Byte driveUsageValue, CultureInfo cultureInfo)
        {
            // As in GetDriveType, ssi_drive_usage's underlying type must be byte for this check
            // not to throw.
            if (!Enum.IsDefined(typeof(ssi_drive_usage), driveUsageValue))
            {
                return CultureSupport.ResourceManagerUI.GetString("I_3_0_6", cultureInfo);
            }

            var usage = (ssi_drive_usage)driveUsageValue;

            switch(usage)
            {
                case ssi_drive_usage.SSI_UNASSIGNED_USAGE:
                    return CultureSupport.ResourceManagerUI.GetString("I_3_0_10", cultureInfo);

                case ssi_drive_usage.SSI_RAID_USAGE:
                    return CultureSupport.ResourceManagerUI.GetString("I_3_0_12", cultureInfo);

                case ssi_drive_usage.SSI_CACHE_USAGE:
                    return CultureSupport.ResourceManagerUI.GetString("I_3_0_11", cultureInfo);

                default:
                    return CultureSupport.ResourceManagerUI.GetString("I_3_0_6", cultureInfo);
            }
        }
    }
}
