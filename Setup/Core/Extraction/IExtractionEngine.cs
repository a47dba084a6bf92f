namespace Bootstrapper.Core.Extraction
{
    /// <summary> Extraction Engine interface. </summary>
    public interface IExtractionEngine
    {
        /// <summary> Extract the package contents. </summary>
        /// <param name="destination"> The destination folder. </param>
        /// <returns> The error code. </returns>
        int Extract(Folder destination);

        /// <summary> Extract only the inf &amp; cat files. </summary>
        /// <param name="destination"> The destination folder. </param>
        /// <returns> The error code. </returns>
        int ExtractInf(Folder destination);

        /// <summary> Extracts MUP packages. </summary>
        /// <param name="destination"> The destination folder. </param>
        /// <returns> The error code. </returns>
        int ExtractMup(Folder destination);
    }
}
