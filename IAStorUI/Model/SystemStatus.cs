namespace IAStorUI.Model
{
    /// <summary>
    /// The status shown in the window's status banner.
    /// </summary>
    public enum SystemStatus
    {
        /// <summary>
        /// Ok is zero, so an unset SystemStatus reads as Ok.
        /// </summary>
        Ok,
        Warning,
        Error,
    }
}
