using System.Windows.Controls;
using IAStorUI.Model;
using Page = IAStorUI.Model.Page;

namespace IAStorUI
{
    /// <summary>
    /// A page of the window: it shows its part of the window model.
    /// </summary>
    public class PageView : ContentControl, IPageViewFor<CreateVolumeViewModel>
    {
        private readonly Page page;

        public PageView(Page page, object viewModel)
        {
            this.page = page;
            DataContext = viewModel;
            Content = new TextBlock { Text = page.ToString(), FontSize = 18 };
        }

        public bool IsActivated { get; set; }

        Page IPageViewModel.Name => page;

        public void Activate()
        {
        }

        public void Deactivate()
        {
        }

        /// <summary>
        /// Gives the window model one page for each <see cref="Page"/>.
        /// </summary>
        /// <param name="window">The window model.</param>
        public static void CreatePages(WindowViewModel window)
        {
            var data = window.SystemData;
            window.Home = new PageView(Page.Home, data);
            window.ControllerInformation = new PageView(Page.ControllerInformation, data);
            window.ArrayInformation = new PageView(Page.ArrayInformation, data);
            window.VolumeInformation = new PageView(Page.VolumeInformation, data);
            window.Drives = new PageView(Page.Drives, data);
            window.CreateVolume = new PageView(Page.CreateVolume, data.CreateVolume);
            window.SelectDrivesToCreateVolume = new PageView(Page.SelectDrivesToCreateVolume, data.CreateVolume);
            window.Advanced = new PageView(Page.Advanced, data.CreateVolume);
            window.ConfirmVolumeCreation = new PageView(Page.ConfirmVolumeCreation, data.CreateVolume);
            window.Notifications = new PageView(Page.Notifications, data);
            window.Preferences = new PageView(Page.Preferences, data);
            window.Scheduler = new PageView(Page.Scheduler, data);
            window.SystemReport = new PageView(Page.SystemReport, data);
            window.About = new PageView(Page.About, data);
        }
    }
}
