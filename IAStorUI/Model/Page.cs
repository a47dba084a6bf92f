/*
 * Names the pages that the views report through Name and that back and next switch on to restore a
 * page's context.
 */
namespace IAStorUI.Model
{
    /// <summary>
    /// The pages of the window.
    /// </summary>
    public enum Page
    {
        Home,
        ControllerInformation,
        ArrayInformation,
        VolumeInformation,
        Drives,
        CreateVolume,
        SelectDrivesToCreateVolume,
        Advanced,
        ConfirmVolumeCreation,
        Notifications,
        Preferences,
        Scheduler,
        SystemReport,
        About,
    }
}
