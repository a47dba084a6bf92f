/*
 * Clears selections and validates volume names against a shared system data model supplied at
 * construction. Validation applies a fixed sequence of rules and returns the first one the name
 * breaks, ending with a lookup for names already in use.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace IAStorUI.Model
{
    public class HelperViewModel
    {
        /// <summary>
        /// A null data model is rejected here, so later members do not check it.
        /// </summary>
        public HelperViewModel(SystemDataViewModel dataModel) => DataModel = dataModel ?? throw new ArgumentNullException(nameof(dataModel));

        private SystemDataViewModel DataModel { get; }

        public void CleanAllSelectedItems()
        {
            // Remove the selection for the selected drives
            DataModel.UnselectAllDrives();

            // Remove the selection for the selected controllers
            foreach (ControllerViewModel controller in DataModel.AvailableControllers)
            {
                controller.IsSelected = false;
            }

            // Remove any RAID supported by the currently selected drive combination
            DataModel.CreateVolume.SupportedRaidLevels.Clear();
        }

        /// <summary>
        /// Checks run in order, so a name such as "-a b" reports LeadingHyphens even though its
        /// space would also fail the character rule.
        /// </summary>
        public VolumeNameValidation IsVolumeNameCorrect(string volumeName)
        {
            if (string.IsNullOrEmpty(volumeName))
            {
                return VolumeNameValidation.Empty;
            }
            else if (volumeName.Length > SSI_Managed.Volume.MaxNameLength)
            {
                return VolumeNameValidation.TooLong;
            }
            else if (string.Compare(volumeName.Substring(0, 1), "-", StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                return VolumeNameValidation.LeadingHyphens;
            }
            else if (string.Compare(volumeName.Substring(0, 1), ".", StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                return VolumeNameValidation.LeadingPeriod;
            }
            else if (!ValidVolumeNameChars.IsMatch(volumeName))
            {
                return VolumeNameValidation.InvalidCharacters;
            }
            else if (DataModel.AvailableVolumes.Where(volume => string.IsNullOrEmpty(volumeName)
                                                               || DataModel.Management.Volumes.Values.Any(volumeModel => string.Compare(volumeModel.Name, volumeName, StringComparison.OrdinalIgnoreCase) == 0))
                                                .Any(volume => string.Compare(volumeName, volume.Model.Name, StringComparison.OrdinalIgnoreCase) == 0))
            {
                // A duplicate is reported only when an available volume's model name matches
                // ignoring case and the management volume collection also holds a volume with that
                // name.
                return VolumeNameValidation.AlreadyExists;
            }
            else
            {
                return VolumeNameValidation.Ok;
            }
        }

        /// <summary>
        /// Allows one or more word characters, underscores, periods or hyphens and nothing else, so
        /// "Data_1.x" passes while a name with a space fails.
        /// </summary>
        private static readonly Regex ValidVolumeNameChars = new("^[\\w_.-]+$", RegexOptions.Compiled);
    }
}
