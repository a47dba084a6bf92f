namespace IxraDor
{
    /// <summary>
    /// The severity of a <see cref="StorageEvent"/>.
    /// </summary>
    public enum EventSeverity
    {
        None = 0,
        Information = 1,
        /// <summary>
        /// Info is an alias with the same value as Information, so parsing, casting and
        /// Enum.IsDefined treat the two alike.
        /// </summary>
        Info = Information,
        Warning = 2,
        Error = 3,
    }
}
