namespace Bootstrapper.Core.Extraction
{
    /// <summary> The extraction source package type. </summary>
    public enum ExtractionMappingSource
    {
        /// <summary>
        /// Listed first, so this is the zero value and the default.
        /// </summary>
        Unsupported,
        UXPayload,
        ExePackage,
        MsiPackage
    }
}
