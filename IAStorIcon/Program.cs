using System;
using System.Windows.Forms;

namespace IAStorIcon
{
    internal static class Program
    {
        // Starts the tray icon: reports the volumes already degraded or failed, then runs until the icon is closed.
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            using var storageIcon = new StorageIcon();
            if (storageIcon.IconForm.IsDisposed)
                return;

            storageIcon.IconForm.FormClosed += (sender, e) => Application.ExitThread();
            storageIcon.CheckVolumeStatus();
            Application.Run();
        }
    }
}
