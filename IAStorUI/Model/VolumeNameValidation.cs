namespace IAStorUI.Model
{
    /// <summary>
    /// The result of checking a volume name.
    /// </summary>
    public enum VolumeNameValidation
    {
        /// <summary>
        /// Ok is zero, so an unset result reads as valid.
        /// </summary>
        Ok,
        Empty,
        TooLong,
        LeadingHyphens,
        LeadingPeriod,
        InvalidCharacters,
        AlreadyExists,
    }
}
