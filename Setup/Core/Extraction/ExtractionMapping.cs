/*
 * Holds one semicolon-separated ExtractionMapping entry (Id, ResourceId, Destination,
 * MupOSFolderRegex, Condition), then the source file and type found in the bundle manifest, and
 * the file copies collected during extraction.
 */
using System;
using System.Collections.Generic;

namespace Bootstrapper.Core.Extraction
{
    /// <summary> Class to map a package Id and destination to extracted files. </summary>
    class ExtractionMapping
    {
        public ExtractionMapping(string id)
        {
            Id = id;
        }

        public string Id { get; }
        /// <summary>
        /// Empty matches every driver row; otherwise it is used as a regex against each driver Id.
        /// </summary>
        public string ResourceId { get; set; } = String.Empty;
        public string MupOSFolderRegex { get; set; } = String.Empty;
        public List<MupMapping> MupMappings { get; } = new List<MupMapping>();
        public ExtractionMappingSource SourceType { get; set; }
        public string SourceFile { get; set; }
        public string Destination { get; set; } = String.Empty;
        public string Condition { get; set; } = String.Empty;
        public List<ExtractedFileMapping> ExtractedFileMappings { get; } = new List<ExtractedFileMapping>();
    }
}
