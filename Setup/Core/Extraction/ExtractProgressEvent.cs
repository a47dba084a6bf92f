using Microsoft.Deployment.Compression;
using Prism.Events;

namespace Bootstrapper.Core.Extraction
{
    /// <summary>
    /// Tracks the completion of the extraction of specific items.
    /// </summary>
    public class ExtractProgressEvent : PubSubEvent<ArchiveProgressEventArgs>
    {
    }
}
