/*
 * Provides shared helpers for the data model: one resets the selection state of every drive and
 * controller, and one checks a proposed volume name against ordered rules.
 */
using IAStorUI.Helpers;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using static IAStorUI.Helpers.VolumeNameValidation;

namespace IAStorUI.Pages.ViewModels
{
    public class HelperViewModel
    {
        /// <summary>
        /// Allows the ASCII characters from space to '[' and from ']' to '~', which is printable
        /// ASCII without the backslash.
        /// </summary>
        private static readonly Regex ValidVolumeNameChars =
            new Regex(@"^[ -\[\]-~]*$", RegexOptions.Compiled);

        public HelperViewModel(SystemDataViewModel dataModel)
        {
            this.DataModel = dataModel ?? throw new ArgumentNullException(nameof(dataModel));
        }

        private SystemDataViewModel DataModel { get; }

        public void CleanAllSelectedItems()
        {
            // Resets all three checkbox modes on every drive, not just the current one.
            foreach (DriveViewModel drive in this.DataModel.AvailableDrives)
            {
                drive.IsDriveEnabled = true;
                drive.IsDriveSelected = false;
                drive.IsDriveToCreateEnabled = true;
                drive.IsDriveToCreateSelected = false;
                drive.IsDriveToKeepDataEnabled = true;
                drive.IsDriveToKeepDataSelected = false;
            }

            foreach (ControllerViewModel controller in this.DataModel.AvailableControllers)
                controller.IsSelected = false;
        }

        public VolumeNameValidation IsVolumeNameCorrect(string volumeName)
        {
            if (string.IsNullOrEmpty(volumeName))
                return Empty;

            if (volumeName.Length > SSI_Managed.Volume.MaxNameLength)
                return TooLong;

            // Only a leading space is rejected; other whitespace fails the character check
            // instead.
            if (string.Compare(volumeName.Substring(0, 1), " ", StringComparison.CurrentCultureIgnoreCase) == 0)
                return LeadingWhitespaces;

            if (!ValidVolumeNameChars.IsMatch(volumeName))
                return InvalidCharacters;

            // The checks run in order, so " \\" returns LeadingWhitespaces before the character
            // check runs. VolumeExist is returned only when the name matches, ignoring case, both
            // a volume in Management.Volumes and one in AvailableVolumes.
            return this.DataModel.AvailableVolumes
                .Where(volume =>
                    string.IsNullOrEmpty(volumeName) ||
                    this.DataModel.Management.Volumes.Values.Any(volumeModel => string.Compare(volumeModel.Name, volumeName, StringComparison.OrdinalIgnoreCase) == 0))            
                .Any(volume => string.Compare(volumeName, volume.Model.Name, StringComparison.OrdinalIgnoreCase) == 0) ? VolumeExist : Correct;
        }
    }
}
