using System.Drawing;

namespace IAStorIcon.Properties
{
    /// <summary>
    /// The tray icons, embedded from the Resources folder (blank placeholders for the product's art).
    /// </summary>
    internal static class Resources
    {
        internal static Icon TrayDiskNormal { get; } = Load(nameof(TrayDiskNormal));

        internal static Icon TrayDiskWarning { get; } = Load(nameof(TrayDiskWarning));

        internal static Icon TrayDiskError { get; } = Load(nameof(TrayDiskError));

        internal static Icon TrayNoServiceWarning { get; } = Load(nameof(TrayNoServiceWarning));

        private static Icon Load(string name)
        {
            using var stream = typeof(Resources).Assembly.GetManifestResourceStream("IAStorIcon.Resources." + name + ".ico");
            return new Icon(stream);
        }
    }
}
