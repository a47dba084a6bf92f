/*
 * Holds one extracted file's temporary path and final path; ExtractionEngine fills both, then
 * calls Copy once the package's cabinets are extracted.
 */
using System.IO;

namespace Bootstrapper.Core.Extraction
{
    /// <summary> Class to map extracted files to their destinations within a package. </summary>
    class ExtractedFileMapping
    {
        public string Source { get; set; }
        public string Destination { get; set; }

        public void Copy()
        {
            string destinationDirectory = Path.GetDirectoryName(this.Destination);
            if (!Directory.Exists(destinationDirectory))
            {
                Directory.CreateDirectory(destinationDirectory);
            }
            Log.WriteLine("Copying. Intermediate file: '{0}' Mapped destination: '{1}'", Source, Destination);
            // Overwrite is true, so a file mapped twice, or left by an earlier run, is replaced
            // instead of raising an IOException.
            File.Copy(Source, Destination, true);
        }
    }
}
