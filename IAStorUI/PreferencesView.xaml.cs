using System.Windows;
using IAStorUI.Model;
using Page = IAStorUI.Model.Page;

namespace IAStorUI
{
    /// <summary>
    /// The tray icon's settings: the icon, its notifications and the e-mail alerts with their mail server.
    /// </summary>
    public partial class PreferencesView
    {
        public PreferencesView(WindowViewModel window) : base(Page.Preferences, window)
        {
            InitializeComponent();
        }

        // The page shows the settings file as it is now, and follows its changes while it is shown.
        public override void Activate()
        {
            Data.Preferences.Initialize();
            Data.Preferences.HandleLoadedEvent();
            // Setting null first makes the bindings read the settings again, even though the same
            // object is assigned.
            DataContext = null;
            DataContext = Data.Preferences;
        }

        /// <summary>
        /// Ends what HandleLoadedEvent started in Activate.
        /// </summary>
        public override void Deactivate() => Data.Preferences.HandleUnloadedEvent();

        private void Save(object sender, RoutedEventArgs e) => Data.Preferences.SaveSettings();
    }
}
