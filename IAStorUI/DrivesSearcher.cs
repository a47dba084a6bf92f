using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using DynamicData;
using DynamicData.Binding;
using IAStorUI.Model;
using ReactiveUI;

namespace IAStorUI
{
    /// <summary>
    /// Main object that filters a list of drives.
    /// </summary>
    public class DrivesSearcher : BaseViewModel, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Non-empty text shorter than this does not filter by text and is reported as a validation
        /// error.
        /// </summary>
        private const int MinimumCharactersRequiredToSearch = 3;

        private readonly ReadOnlyObservableCollection<DriveViewModel> filteredDrives;

        private string controllerType = string.Empty;

        private string searchText = string.Empty;

        private bool showOnlySelected;

        /// <summary>
        /// Initializes a new instance of the <see cref="DrivesSearcher"/> class.
        /// </summary>
        /// <param name="systemData">Drive source used on the filtering process.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when the <see cref="SystemDataViewModel"/> is null.</exception>
        public DrivesSearcher(SystemDataViewModel systemData)
        {
            if (systemData is null)
            {
                throw new ArgumentNullException(nameof(systemData));
            }

            // With a throttle, the filter is rebuilt only after typing pauses for that long. A
            // zero throttle rebuilds it on every change.
            var drivesFilter = UxConfiguration.ThrottleValue != TimeSpan.Zero
                                   ? this.WhenValueChanged(foo => foo.SearchText).Throttle(UxConfiguration.ThrottleValue)
                                         .Select(BuildFilter)
                                   : this.WhenValueChanged(foo => foo.SearchText).Select(BuildFilter);

            // ObserveOn moves the filtered changes to the main thread before Bind, because the
            // view reads the bound collection there.
            CleanUp.Add(systemData.DrivesSource.Connect().Filter(drivesFilter).ObserveOn(RxApp.MainThreadScheduler)
                                  .Bind(out filteredDrives).Subscribe());
        }

        /// <summary>
        /// Gets or sets the type of the controller.
        /// </summary>
        /// <value>
        /// The type of the controller.
        /// </value>
        public string ControllerType
        {
            get => controllerType;

            set
            {
                if (controllerType == value)
                {
                    return;
                }

                // The filter reads this field each time it runs, but drives are re-filtered only
                // when a new filter is emitted.
                controllerType = value;
                this.RaisePropertyChanged(nameof(ControllerType));

                // Hack to force a research when changing controller type.
                this.RaisePropertyChanged(nameof(SearchText));
            }
        }

        /// <inheritdoc />
        public string Error => string.Empty;

        /// <summary>
        /// Gets the filtered drives.
        /// </summary>
        public ReadOnlyObservableCollection<DriveViewModel> FilteredDrives => filteredDrives;

        /// <summary>
        /// Gets or sets the text to search.
        /// </summary>
        /// <value>
        /// The search text.
        /// </value>
        public string SearchText
        {
            get => searchText;

            set => this.RaiseAndSetIfChanged(ref searchText, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show only selected drives.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance shows only selected; otherwise, <c>false</c>.
        /// </value>
        public bool ShowOnlySelected
        {
            get => showOnlySelected;
            set
            {
                if (showOnlySelected == value)
                {
                    return;
                }

                // The filter reads this field each time it runs, but drives are re-filtered only
                // when a new filter is emitted.
                showOnlySelected = value;
                this.RaisePropertyChanged(nameof(ShowOnlySelected));

                // Hack to force a research when changing the selection filter.
                this.RaisePropertyChanged(nameof(SearchText));
            }
        }

        /// <inheritdoc />
        public string this[string columnName]
        {
            get
            {
                // Empty text is valid and shows all drives. With a minimum of 3, text of 1 or 2
                // characters is an error.
                if (columnName == nameof(SearchText) && SearchText.Length < MinimumCharactersRequiredToSearch && SearchText.Length != 0)
                {
                    return string.Format(CultureInfo.CurrentCulture, L10N.IAStorUI.U_8_0_33);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Builds the filter to be used on the <see cref="FilteredDrives"/>.
        /// </summary>
        /// <param name="text">Text used to filter.</param>
        /// <returns>Instance of a <see cref="Func{T,TResult}"/> that returns a boolean when receiving a <see cref="DriveViewModel"/>.</returns>
        private Func<DriveViewModel, bool> BuildFilter(string text)
        {
            if (!string.IsNullOrEmpty(text) && text.Length >= MinimumCharactersRequiredToSearch)
            {
                // The lambda reads ShowOnlySelected and ControllerType when it runs, not when it
                // is built. Because && binds tighter than ||, the array name is checked only when
                // the drive has an array.
                return drive => ((ShowOnlySelected && drive.IsDriveSelected) || !ShowOnlySelected)
                                && (string.IsNullOrEmpty(ControllerType) || drive.ControllerFriendlyName == ControllerType)
                                && (drive.Model.SerialNumber.Contains(text, StringComparison.OrdinalIgnoreCase)
                                    || drive.Model.ModelNumber.Contains(text, StringComparison.OrdinalIgnoreCase)
                                    || drive.Usage.Contains(text, StringComparison.OrdinalIgnoreCase)
                                    || drive.Status.Contains(text, StringComparison.OrdinalIgnoreCase)
                                    || drive.ArrayOnDrive != null
                                    && drive.ArrayOnDrive.Name.Contains(text, StringComparison.OrdinalIgnoreCase)
                                    || drive.VolumesOnDrive.Any(volume => volume.Model.Name.Contains(text, StringComparison.OrdinalIgnoreCase)));
            }

            // Below the minimum length the text is ignored, but the selection and controller rules
            // still apply.
            if (ShowOnlySelected)
            {
                return drive => (string.IsNullOrEmpty(ControllerType) || drive.ControllerFriendlyName == ControllerType) && drive.IsDriveSelected;
            }

            // With no controller type set, every drive passes.
            return string.IsNullOrEmpty(ControllerType)
                       ? _ => true
                       : (Func<DriveViewModel, bool>)(drive => drive.ControllerFriendlyName == ControllerType);
        }
    }
}
