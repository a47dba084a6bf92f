/*
 * Presents one RAID level for selection, with its localized name and description, fixed
 * protection, performance and drive-utilization figures, the strip sizes the controller's
 * descriptor allows, and, for RTP only, write-hole policy choices. Two support flags that other
 * code sets combine into IsSupported, and EstimateVolumeSize gives the capacity for a drive count
 * and the smallest drive size.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ReactiveUI;
using SSI_Managed;

namespace IAStorUI.Model
{
    using L10N;

    public class RaidLevelViewModel : ReactiveObject
    {
        public ObservableCollection<RaidWriteHoleViewModel> SupportedRwhModes { get; } = new ObservableCollection<RaidWriteHoleViewModel>();

        public ObservableCollection<StripSizeViewModel> SupportedStripSizes { get; } = new ObservableCollection<StripSizeViewModel>();

        public RaidLevelViewModel(SystemDataViewModel dataModel, ControllerViewModel controllerViewModel, ssi_raid_level raidLevel)
        {
            DataModel = dataModel;
            // DataModel is assigned before this check, so a null controller still throws after
            // that assignment.
            if (controllerViewModel is null)
            {
                throw new ArgumentNullException(nameof(controllerViewModel));
            }

            RaidLevel = raidLevel;
            SetUpRaidTypeGraphics(raidLevel);

            // If no descriptor matches, the strip size list stays empty, DefaultStripSize keeps
            // its default and RaidLevelDescriptor stays null. If several match, their sizes are
            // all added, and the last match supplies the default and the descriptor.
            foreach ((ssi_raid_level key, RaidLevelDescriptor value) in controllerViewModel.Model.RaidLevelDescriptors.Where(capability => capability.Key == RaidLevel))
            {
                foreach (ssi_strip_size stripSize in value.SupportedStripSizes)
                {
                    SupportedStripSizes.Add(new StripSizeViewModel(stripSize));
                }

                DefaultStripSize = value.DefaultStripSize;
                RaidLevelDescriptor = value;
            }

            if (RaidLevel != ssi_raid_level.SSI_RL_RTP)
            {
                return;
            }

            // Lists every value of the ssi_rwh_policy enum, without filtering against the
            // controller. Other levels leave SupportedRwhModes empty.
            foreach (ssi_rwh_policy mode in Enum.GetValues(typeof(ssi_rwh_policy)))
            {
                SupportedRwhModes.Add(new RaidWriteHoleViewModel(mode));
            }
        }

        public ssi_strip_size DefaultStripSize { get; }

        public string Description { get; private set; }

        public int DriveUtilization { get; private set; }

        /// <summary>
        /// Every level not listed here, SSI_RL_RAID_NONE included, falls back to UH_1_0_41.
        /// </summary>
        public string FullName => RaidLevel switch
        {
            ssi_raid_level.SSI_RL_RAID0 => IAStorUI.UH_1_0_6,
            ssi_raid_level.SSI_RL_RAID1 => IAStorUI.UH_1_0_7,
            ssi_raid_level.SSI_RL_RTP => IAStorUI.UH_1_0_8,
            ssi_raid_level.SSI_RL_RAID5 => IAStorUI.UH_1_0_9,
            _ => IAStorUI.UH_1_0_41
        };

        public bool IsSelected
        {
            get => isSelected;
            set => this.RaiseAndSetIfChanged(ref isSelected, value);
        }

        /// <summary>
        /// Computed, so the two setters below raise a change for IsSupported along with their own.
        /// IsSupportedForTypeChange is not part of it.
        /// </summary>
        public bool IsSupported => IsSupportedForMatrix || IsSupportedForRaidCreation;

        public bool IsSupportedForMatrix
        {
            get => isSupportedForMatrix;
            set
            {
                if (isSupportedForMatrix == value)
                {
                    return;
                }

                isSupportedForMatrix = value;
                this.RaisePropertyChanged();
                this.RaisePropertyChanged(nameof(IsSupported));
            }
        }

        public bool IsSupportedForRaidCreation
        {
            get
            {
                return isSupportedForRaidCreation;
            }

            set
            {
                if (isSupportedForRaidCreation == value)
                {
                    return;
                }

                isSupportedForRaidCreation = value;
                this.RaisePropertyChanged();
                this.RaisePropertyChanged(nameof(IsSupported));
            }
        }

        public bool IsSupportedForTypeChange
        {
            get
            {
                return isSupportedForTypeChange;
            }

            set => this.RaiseAndSetIfChanged(ref isSupportedForTypeChange, value);
        }

        public int Performance { get; private set; }

        public int Protection { get; private set; }

        /// <summary>
        /// Description, the three figures, the strip sizes and the RWH modes are computed once in
        /// the constructor. Assigning a new level later changes only FullName,
        /// ShowSupportedStripSizes and EstimateVolumeSize.
        /// </summary>
        public ssi_raid_level RaidLevel { get; set; }

        public RaidLevelDescriptor RaidLevelDescriptor { get; }

        public bool ShowSupportedStripSizes => RaidLevel != ssi_raid_level.SSI_RL_RAID1;

        private SystemDataViewModel DataModel { get; }

        /// <summary>
        /// Leaves the list unchanged and only deselects its items; for non-RTP levels the list is
        /// empty, so this does nothing.
        /// </summary>
        public void ClearRwhOptions()
        {
            foreach (RaidWriteHoleViewModel mode in SupportedRwhModes)
            {
                mode.IsSelected = false;
            }
        }

        /// <summary>
        /// For 3 drives whose smallest size is 100 bytes: RAID0 gives 300, RAID1 gives 100, RTP
        /// gives 200, and RAID5 gives 300 / 2 = 150. A product that overflows ulong throws
        /// OverflowException.
        /// </summary>
        public ulong EstimateVolumeSize(uint driveCount, ulong minSizeBytes)
        {
            // The early return also keeps driveCount - 1 in the RTP case from underflowing, which
            // inside checked would throw.
            if (driveCount == 0)
            {
                return 0;
            }

            return RaidLevel switch
            {
                ssi_raid_level.SSI_RL_RAID0 => checked(minSizeBytes * driveCount),
                ssi_raid_level.SSI_RL_RAID1 => minSizeBytes,
                ssi_raid_level.SSI_RL_RTP => checked(minSizeBytes * (driveCount - 1)),
                ssi_raid_level.SSI_RL_RAID5 => checked(minSizeBytes * driveCount) / 2,
                ssi_raid_level.SSI_RL_RAID_NONE => 0,
                _ => 0,
            };
        }

        /// <summary>
        /// Sets fixed display values, all between 0 and 100. Any other level leaves Description
        /// null and all three numbers at 0.
        /// </summary>
        private void SetUpRaidTypeGraphics(ssi_raid_level level)
        {
            switch (level)
            {
                case ssi_raid_level.SSI_RL_RAID0:
                    Description = IAStorUI.UH_1_0_101;
                    Protection = 0;
                    Performance = 100;
                    DriveUtilization = 100;
                    break;
                case ssi_raid_level.SSI_RL_RAID1:
                    Description = IAStorUI.UH_1_0_102;
                    Protection = 100;
                    Performance = 25;
                    DriveUtilization = 50;
                    break;
                case ssi_raid_level.SSI_RL_RTP:
                    Description = IAStorUI.UH_1_0_103;
                    Protection = 100;
                    Performance = 75;
                    DriveUtilization = 66;
                    break;
                case ssi_raid_level.SSI_RL_RAID5:
                    Description = IAStorUI.UH_1_0_104;
                    Protection = 100;
                    Performance = 100;
                    DriveUtilization = 50;
                    break;
            }
        }

        private bool isSelected;

        private bool isSupportedForMatrix;

        private bool isSupportedForRaidCreation;

        private bool isSupportedForTypeChange;
    }
}
