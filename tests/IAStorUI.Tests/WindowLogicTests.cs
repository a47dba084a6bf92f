using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Components;
using IAStorUI.Model;
using SSI_Managed;
using Xunit;

namespace IAStorUI.Tests
{
    /// <summary>
    /// The management window's rules that need no WPF, in its own assembly. The view models that WPF builds are taken
    /// without their constructors, with only what the rule reads.
    /// </summary>
    public class WindowLogicTests
    {
        public WindowLogicTests()
        {
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = L10N.CultureSupport.EnglishCulture;
        }

        [Fact]
        public void DriverErrorsBecomeMessagesAndACancelKeepsTheDataWhenAsked()
        {
            Assert.Equal("The volume is in use.", ssi_status.operation_volume_in_use_error.ToPrintableMessage());
            Assert.Equal("The operation was cancelled.", ssi_status.operation_cancelled.ToPrintableMessage());
            Assert.Equal("The operation was cancelled. The data of the drive that was kept is unchanged.", ssi_status.operation_cancelled.ToPrintableMessage(keepWithExistingData: true));
            Assert.Equal("An unexpected error occurred.", ssi_status.SSI_STATUS_INVALID_PARAMETER.ToPrintableMessage());
        }

        [Fact]
        public void VolumeNamesFollowTheNameRules()
        {
            var data = (SystemDataViewModel)RuntimeHelpers.GetUninitializedObject(typeof(SystemDataViewModel));
            typeof(SystemDataViewModel).GetField("availableVolumes", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(data, new ReadOnlyObservableCollection<VolumeViewModel>(new ObservableCollection<VolumeViewModel>()));
            var helper = new HelperViewModel(data);

            Assert.Equal(VolumeNameValidation.Ok, helper.IsVolumeNameCorrect("Data_01.a-b"));
            Assert.Equal(VolumeNameValidation.Empty, helper.IsVolumeNameCorrect(string.Empty));
            Assert.Equal(VolumeNameValidation.TooLong, helper.IsVolumeNameCorrect(new string('a', Volume.MaxNameLength + 1)));
            Assert.Equal(VolumeNameValidation.LeadingHyphens, helper.IsVolumeNameCorrect("-data"));
            Assert.Equal(VolumeNameValidation.LeadingPeriod, helper.IsVolumeNameCorrect(".data"));
            Assert.Equal(VolumeNameValidation.InvalidCharacters, helper.IsVolumeNameCorrect("my data"));
            Assert.Equal("The volume name can have at most 16 characters.", VolumeNameValidation.TooLong.VolumeNameValidationToString());
        }

        [Fact]
        public void TheVolumeSizeFollowsTheRaidLevel()
        {
            ulong Estimate(ssi_raid_level level, uint drives)
            {
                var raidLevel = (RaidLevelViewModel)RuntimeHelpers.GetUninitializedObject(typeof(RaidLevelViewModel));
                raidLevel.RaidLevel = level;
                return raidLevel.EstimateVolumeSize(drives, 1000);
            }

            Assert.Equal(3000UL, Estimate(ssi_raid_level.SSI_RAID_LEVEL_RAID0, 3));
            Assert.Equal(1000UL, Estimate(ssi_raid_level.SSI_RAID_LEVEL_RAID1, 2));
            Assert.Equal(2000UL, Estimate(ssi_raid_level.SSI_RL_RTP, 3));
            Assert.Equal(2000UL, Estimate(ssi_raid_level.SSI_RL_RAID5, 4));
            Assert.Equal(0UL, Estimate(ssi_raid_level.SSI_RAID_LEVEL_RAID0, 0));
        }

        [Fact]
        public void SavingTheScheduleKeepsTheTraySettings()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory("iastorui-").FullName);
            new UserSettings { ShowIcon = false, EmailErrors = true, SmtpHost = "mail.example" }.Write();
            var scheduler = new SchedulerViewModel();
            scheduler.InitializeSettings();
            scheduler.AutoRepair = true;
            try
            {
                scheduler.ApplySchedule();
            }
            catch (Win32Exception)
            {
                // Windows' task scheduler is not on this machine; the settings are saved before it is asked.
            }

            var saved = UserSettings.Load();
            Assert.True(saved.AutoRepair);
            Assert.False(saved.ShowIcon);
            Assert.True(saved.EmailErrors);
            Assert.Equal("mail.example", saved.SmtpHost);
        }

        [Fact]
        public void TheCsvExportTakesOneHeaderWithItsOwnMessage()
        {
            // The export's writer and texts are the window's own (its IAStorUI.Model.Properties.Resources).
            var writer = Activator.CreateInstance(typeof(VersionChecker).Assembly.GetType("IAStorUI.CsvWriter"));
            var writeHeader = writer.GetType().GetMethod("WriteHeader");
            writeHeader.Invoke(writer, new object[] { new[] { "Model", "Serial" } });
            var twice = Assert.Throws<TargetInvocationException>(() => writeHeader.Invoke(writer, new object[] { new[] { "Model" } }));
            Assert.Equal("The header row can only be present once in the CSV file.", Assert.IsType<InvalidDataException>(twice.InnerException).Message);
        }

        [Fact]
        public void EachRaidWriteHolePolicyIsListedOnceByItsName()
        {
            // The create-volume and change-policy lists hold one entry for each value of the policy.
            var names = Enum.GetValues(typeof(ssi_rwh_policy)).Cast<ssi_rwh_policy>().Select(mode => new RaidWriteHoleViewModel(mode).Name);
            Assert.Equal(new[] { "Off", "Distributed partial parity log", "Journaling drive" }, names);
        }
    }
}
