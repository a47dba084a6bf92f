namespace IAStorUI.Model
{
    /// <summary>
    /// The entries of the hamburger menu, in their order.
    /// </summary>
    public enum HamburgerSelectedIndex
    {
        /// <summary>
        /// Values are menu positions; reordering the menu requires renumbering these.
        /// </summary>
        Home = 0,
        Drives = 1,
        CreateVolume = 2,
        Notifications = 3,
        Preferences = 4,
        Scheduler = 5,
        SystemReport = 6,
        About = 7,
    }
}
