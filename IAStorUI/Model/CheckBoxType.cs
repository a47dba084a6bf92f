namespace IAStorUI.Model
{
    /// <summary>
    /// Which selection a drive's check box stands for.
    /// </summary>
    public enum CheckBoxType
    {
        /// <summary>
        /// Numeric values follow declaration order, starting at zero.
        /// </summary>
        AllAvailableDrives,
        DrivesAvailableToKeepData,
        DrivesAvailableToCreate,
    }
}
