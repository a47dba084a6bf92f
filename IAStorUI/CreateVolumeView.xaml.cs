using System;
using System.Windows;
using System.Windows.Controls;
using IAStorUI.Model;
using Page = IAStorUI.Model.Page;

namespace IAStorUI
{
    /// <summary>
    /// The first step of the create-volume wizard: the controller, the RAID level and, where one can take it, the array
    /// of an additional volume. Entering the wizard sets the model's defaults and activates it for the wizard's steps.
    /// </summary>
    public partial class CreateVolumeView : IPageViewFor<CreateVolumeViewModel>
    {
        /// <summary>
        /// This is static, so one activation is shared by every instance of the page and lasts
        /// until EndWizard disposes it.
        /// </summary>
        private static IDisposable activation;

        public CreateVolumeView(WindowViewModel window) : base(Page.CreateVolume, window)
        {
            InitializeComponent();
            DataContext = Data;
        }

        public override void Activate()
        {
            // Its defaults need a controller that can create a volume; the page is disabled while none can.
            if (!Data.CreateVolume.Enabled)
            {
                return;
            }

            Data.CreateVolume.InitializeDefaults();
            // ??= keeps the first activation when the page is entered again. Assigning a second
            // one would drop the earlier activation without disposing it.
            activation ??= Data.CreateVolume.Activator.Activate();
        }

        public override void Deactivate() => EndWizard();

        /// <summary>
        /// Ends the activation of the wizard's model, when the window leaves the wizard from any of its steps.
        /// </summary>
        internal static void EndWizard()
        {
            activation?.Dispose();
            activation = null;
        }

        private void SelectController(object sender, SelectionChangedEventArgs e)
        {
            // Choosing the controller that is already current issues no command.
            if (((ListBox)sender).SelectedItem is ControllerViewModel controller && controller != Data.CurrentController)
            {
                Data.CreateVolume.SelectControllerCommand.Execute(controller);
            }
        }

        private void SelectRaidLevel(object sender, SelectionChangedEventArgs e) => Data.CreateVolume.RefreshPropertiesDependentOnSelectedRaidLevel();

        /// <summary>
        /// An additional volume on an existing array skips drive selection and goes to the advanced
        /// step.
        /// </summary>
        private void Next(object sender, RoutedEventArgs e) =>
            Show(Data.CreateVolume.AddVolumeToExistingArray ? Window.Advanced : Window.SelectDrivesToCreateVolume);
    }
}
