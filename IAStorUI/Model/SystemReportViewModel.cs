using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using IxraDor;
using ReactiveUI;

namespace IAStorUI.Model
{
    /// <summary>
    /// Provides data elements and methods used by the
    /// corresponding view model in support of creating
    /// system reports
    /// via <c><see cref="SystemReportProvider"/></c>.
    /// </summary>
    public class SystemReportViewModel : ReactiveObject
    {
        #region Fields

        private bool               isReady;
        private string             hardwareInformation = string.Empty;
        private string             softwareInformation = string.Empty;
        private string             systemInformation = string.Empty;
        private string             uxVersion = string.Empty;

        #endregion

        /// <summary>
        /// Fills standard system report data elements asynchronously.
        /// </summary>
        public async void FillSystemReportData()
        {
            // The method is async void, so no caller can await it or see its errors. The catch
            // keeps a failed gather from escaping to the synchronization context. Because of
            // ConfigureAwait(false), the setters below may run off the calling thread.
            try
            {
                var provider = new SystemReportProvider(this.DataModel.Management);
                var result   = await provider
                                     .GatherSystemReport(CultureInfo.CurrentCulture, false)
                                     .ConfigureAwait(false);

                // The sections are read by position: 0 is system, 1 is software, 2 is hardware. If
                // the result has fewer entries, the indexing throws and the catch keeps whatever
                // sections were already set.
                this.SystemInformation   = result[0].ToString();
                this.SoftwareInformation = result[1].ToString();
                this.HardwareInformation = result[2].ToString();
            }
            catch (Exception)
            {
                // a report that cannot be gathered leaves its sections empty
            }

        } // FillSystemReportData

        /// <summary>
        /// Fills the private version backing store holding the abstracted
        /// representation or product version of the executable assembly.
        /// </summary>
        public void FillUxVersion() { UxVersion = SystemReportProvider.GetUxVersion(CultureInfo.CurrentCulture); }

        /// <summary>
        /// Gathers and collects a set of property bag data used in creating
        /// backup system reports.
        /// </summary>
        /// <param name="culture">
        /// Specific culture information, i.e. current UI thread or invariant.
        /// </param>
        /// <returns>
        /// A <c>StringBuilder</c> array containing collated system report data.
        /// </returns>
        public async Task<StringBuilder[]> GatherSystemReport(CultureInfo culture)
        {
            // This differs from FillSystemReportData only in passing true as the second argument
            // and in returning the builders instead of storing them.
            return await new SystemReportProvider(this.DataModel.Management)
                             .GatherSystemReport(culture, true)
                             .ConfigureAwait(false);
        } // GatherSystemReport

        /// <summary>
        /// Parameterized class constructor.  Initializes a new instance
        /// of the <c>SystemReportViewModel</c> class.
        /// </summary>
        /// <param name="dataModel">Reference to primary UI model data.</param>
        public SystemReportViewModel(SystemDataViewModel dataModel)
        {
            // The provider is built from DataModel.Management on every gather, so a missing model
            // has to fail here rather than later.
            DataModel = dataModel ?? throw new ArgumentNullException(nameof(dataModel));
        } // SystemReportViewModel

        #region Properties

        /// <summary>
        /// Present hardware description.
        /// </summary>
        public string HardwareInformation
        {
            get => this.hardwareInformation;
            private set => this.RaiseAndSetIfChanged(ref this.hardwareInformation, value);
        }

        /// <summary>
        /// Mirrors the boolean complement of the data-bound "busy" icon's visibility.
        /// </summary>
        public bool IsReady 
        { 
            // Unlike the report sections, this setter is public, so outside code drives the busy
            // state.
            get => this.isReady; 
            set => this.RaiseAndSetIfChanged(ref this.isReady, value);
        }

        /// <summary>
        /// Present software provisions summary.
        /// </summary>
        public string SoftwareInformation
        {
            get => this.softwareInformation;
            private set => this.RaiseAndSetIfChanged(ref this.softwareInformation, value);
        }

        /// <summary>
        /// Present OS description.
        /// </summary>
        public string SystemInformation
        {
            get => this.systemInformation;
            private set => this.RaiseAndSetIfChanged(ref this.systemInformation, value);
        }

        /// <summary>
        /// Display friendly version number.
        /// </summary>
        public string UxVersion
        {
            get => this.uxVersion;
            private set => this.RaiseAndSetIfChanged(ref this.uxVersion, value);
        }

        // 
        // private members
        // 

        /// <summary>
        /// Instance reference to primary UI model data.
        /// </summary>
        private SystemDataViewModel DataModel { get; }

        #endregion Properties

    } // SystemReportViewModel

} // IAStorUI.Model

// eof "SystemReportViewModel.cs"
