using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using IxraDor;
using IAStorUI.Pages.ViewModels;
using ReactiveUI;

namespace IAStorUI.Pages.ViewModels
{
    /// <summary>
    ///     The view model that populates the report panel.
    /// </summary>
    public class SystemReportViewModel : ReactiveObject
    {
        /// <summary>
        ///     Confirms if the value of the system report has been jotted down.
        /// </summary>
        private bool isReady;

        /// <summary>
        ///     The value of the string builder that prints the hardware data to the user.
        /// </summary>
        private string hardwareInformation = string.Empty;

        /// <summary>
        ///     The value of the string builder that prints the software data to the user.
        /// </summary>
        private string softwareInformation = string.Empty;

        /// <summary>
        ///     The value of the string builder that prints the system data to the user.
        /// </summary>
        private string systemInformation = string.Empty;

        /// <summary>
        ///     The value of the system version.
        /// </summary>
        private string uxVersion = string.Empty;

        /// <summary>
        ///     Constructor for the system report view model class
        /// </summary>
        /// <param name="dataModel">Data model class that holds system information.</param>
        public SystemReportViewModel(SystemDataViewModel dataModel) =>
            DataModel = dataModel ?? throw new ArgumentNullException(nameof(dataModel));

        /// <summary>
        ///     Gets or sets the value that holds the string builder that holds the
        ///     hardware data to be shown to the user.
        /// </summary>
        public string HardwareInformation
        {
            get => hardwareInformation;
            private set => this.RaiseAndSetIfChanged(ref hardwareInformation, value);
        }

        /// <summary>
        ///     Gets a value indicating whether the system report values have already
        ///     been jotted down.
        /// </summary>
        public bool IsReady
        {
            get => isReady;
            set => this.RaiseAndSetIfChanged(ref isReady, value);
        }

        /// <summary>
        ///     Gets or sets the value that holds the string builder that holds the
        ///     software data to be shown to the user.
        /// </summary>
        public string SoftwareInformation
        {
            get => softwareInformation;
            private set => this.RaiseAndSetIfChanged(ref softwareInformation, value);
        }

        /// <summary>
        ///     Gets or sets the value that holds the string builder that holds the
        ///     system data to be shown to the user.
        /// </summary>
        public string SystemInformation
        {
            get => systemInformation;
            private set => this.RaiseAndSetIfChanged(ref systemInformation, value);
        }

        /// <summary>
        ///     Gets or sets the value field for the system version.
        /// </summary>
        public string UxVersion
        {
            get => uxVersion;
            private set => this.RaiseAndSetIfChanged(ref uxVersion, value);
        }

        /// <summary>
        ///     Gets the model class that holds the data that the gathering is based off of.
        /// </summary>
        private SystemDataViewModel DataModel { get; }

        /// <summary>
        ///     Fills the system report view model data
        /// </summary>
        public async void FillSystemReportData()
        {
            // As an async void method, any exception would escape to the synchronization context
            // instead of a caller, so everything is caught here. Sections assigned before a
            // failure keep their new text.
            try
            {
                var provider = new SystemReportProvider(DataModel.Management);
                // After ConfigureAwait(false) the setters below may run off the calling thread, so
                // PropertyChanged can be raised from a thread-pool thread.
                var reportSB = await provider.GatherSystemReport(CultureInfo.CurrentCulture, false).ConfigureAwait(false);
                // The array is read as system, software, hardware. Fewer than three builders
                // throws, which is caught below.
                SystemInformation = reportSB[0].ToString();
                SoftwareInformation = reportSB[1].ToString();
                HardwareInformation = reportSB[2].ToString();
            }
            catch (Exception)
            {
                // a report that cannot be gathered leaves its sections empty
            }
        }

        /// <summary>
        ///     This function will set the version string
        /// </summary>
        public void FillUxVersion() => UxVersion = SystemReportProvider.GetUxVersion(CultureInfo.CurrentCulture);

        /// <summary>
        ///     Goes through out the model class and tallies up all relevant and useful
        ///     data, and gets it ready to be uploaded to the user.
        /// </summary>
        /// <param name="culture">culture of the system</param>
        public async Task<StringBuilder[]> GatherSystemReport(CultureInfo culture)
        {
            var provider = new SystemReportProvider(DataModel.Management);
            // Unlike FillSystemReportData, this passes true and returns the raw builders.
            // Exceptions propagate to the awaiting caller.
            return await provider.GatherSystemReport(culture, true).ConfigureAwait(false);
        }
    }
}
