namespace IAStorIcon
{
    /// <summary>
    /// The state of the storage system that the tray icon shows.
    /// </summary>
    public enum SystemState
    {
        Normal,
        Degraded,
        Error,
        Trial,
        TrialExpired,
    }
}
