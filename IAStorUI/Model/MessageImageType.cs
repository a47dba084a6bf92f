namespace IAStorUI.Model
{
    /// <summary>
    /// The image of a popup message.
    /// </summary>
    public enum MessageImageType
    {
        /// <summary>
        /// The message is shown without an image.
        /// </summary>
        None,
        Information,
        Warning,
        Error,
    }
}
