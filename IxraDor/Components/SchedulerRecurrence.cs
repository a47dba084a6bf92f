namespace Components
{
    /// <summary>
    /// How often the scheduled verification runs; the value is kept in the user's settings.
    /// </summary>
    public enum SchedulerRecurrence
    {
        /// <summary>
        /// The numbers are stored in the settings, so existing values must not change.
        /// </summary>
        Once = 0,
        Daily = 1,
        Weekly = 2,
        Monthly = 3,
        Quarterly = 4,
    }
}
