/*
 * Checks rules of the management window that run without a WPF host: driver status messages,
 * volume name checks, volume size estimates, the scheduler's saved settings and task arguments,
 * the CSV writer's header rule and the RAID write hole policy names. View models are made with
 * RuntimeHelpers.GetUninitializedObject, so no constructor runs. Reflection then fills only the
 * private fields that a rule reads. Some tests point process-wide environment variables (the state
 * file, XDG_CONFIG_HOME, PATH) at files of their own before they build the objects that read them.
 */
using System;
using System.Collections.ObjectModel;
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
        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts with English culture
        /// whatever the machine's settings are.
        /// </summary>
        public WindowLogicTests()
        {
            // The chained assignment gives the UI culture and the formatting culture the same
            // value, so both the resource texts and any number formatting are English.
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = L10N.CultureSupport.EnglishCulture;
        }

        [Fact]
        public void DriverErrorsBecomeMessagesAndACancelKeepsTheDataWhenAsked()
        {
            Assert.Equal("The volume is in use.", ssi_status.operation_volume_in_use_error.ToPrintableMessage());
            Assert.Equal("The operation was cancelled.", ssi_status.operation_cancelled.ToPrintableMessage());
            // keepWithExistingData only adds a second sentence to the cancel message.
            Assert.Equal("The operation was cancelled. The data of the drive that was kept is unchanged.", ssi_status.operation_cancelled.ToPrintableMessage(keepWithExistingData: true));
            // A status that has no message of its own falls back to the generic text.
            Assert.Equal("An unexpected error occurred.", ssi_status.SSI_STATUS_INVALID_PARAMETER.ToPrintableMessage());
        }

        [Fact]
        public void VolumeNamesFollowTheNameRules()
        {
            // An empty list of available volumes means no name is taken yet, so only the character
            // and length rules can fail here.
            var data = (SystemDataViewModel)RuntimeHelpers.GetUninitializedObject(typeof(SystemDataViewModel));
            typeof(SystemDataViewModel).GetField("availableVolumes", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(data, new ReadOnlyObservableCollection<VolumeViewModel>(new ObservableCollection<VolumeViewModel>()));
            var helper = new HelperViewModel(data);

            // Letters, digits, underscore, period and hyphen are all accepted inside a name.
            Assert.Equal(VolumeNameValidation.Ok, helper.IsVolumeNameCorrect("Data_01.a-b"));
            Assert.Equal(VolumeNameValidation.Empty, helper.IsVolumeNameCorrect(string.Empty));
            // The name is one character longer than Volume.MaxNameLength, the smallest length that
            // is too long.
            Assert.Equal(VolumeNameValidation.TooLong, helper.IsVolumeNameCorrect(new string('a', Volume.MaxNameLength + 1)));
            Assert.Equal(VolumeNameValidation.LeadingHyphens, helper.IsVolumeNameCorrect("-data"));
            Assert.Equal(VolumeNameValidation.LeadingPeriod, helper.IsVolumeNameCorrect(".data"));
            Assert.Equal(VolumeNameValidation.InvalidCharacters, helper.IsVolumeNameCorrect("my data"));

            // A name is taken whatever its letters' case.
            Environment.SetEnvironmentVariable(StorageManagementBase.StateVariable, Path.Combine(AppContext.BaseDirectory, "sample-state.xml"));
            // The management object reads the sample state through the variable set just above, so
            // the variable has to be set before it is built.
            var management = new StorageManagementBase();
            management.SetAllVolumesInfo();
            var volume = (VolumeViewModel)RuntimeHelpers.GetUninitializedObject(typeof(VolumeViewModel));
            // Single() needs the sample to hold exactly one volume. The Model property's backing
            // field is written directly because the view model's constructor never ran.
            typeof(VolumeViewModel).GetField("<Model>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(volume, management.Volumes.Values.Single());
            typeof(SystemDataViewModel).GetField("availableVolumes", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(data, new ReadOnlyObservableCollection<VolumeViewModel>(new ObservableCollection<VolumeViewModel> { volume }));
            // Both the volume list and the management field are filled, so the helper sees the
            // loaded volume however it looks it up.
            typeof(SystemDataViewModel).GetField("management", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(data, management);
            Assert.Equal(VolumeNameValidation.AlreadyExists, helper.IsVolumeNameCorrect("volume_0000"));
            // The message checked here states the length limit used by the TooLong rule.
            Assert.Equal("The volume name can have at most 16 characters.", VolumeNameValidation.TooLong.VolumeNameValidationToString());
        }

        [Fact]
        public void TheVolumeSizeFollowsTheRaidLevel()
        {
            // Builds a bare RaidLevelViewModel that has only its level set, and estimates the size
            // for the given number of drives with 1000 as the second argument. For example, RAID 0
            // over three drives gives 3 × 1000 = 3000, and RAID 1 over two drives gives 1000.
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
            // With zero drives the estimate is 0, not an error.
            Assert.Equal(0UL, Estimate(ssi_raid_level.SSI_RAID_LEVEL_RAID0, 0));
        }

        [Fact]
        public void TheScheduleOffersEveryDayKeepsTheTraySettingsAndRunsOnItsMonthDay()
        {
            // A fresh folder for the user settings, so this test's saved settings start empty and
            // never touch the user's own.
            var folder = Directory.CreateTempSubdirectory("iastorui-").FullName;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);

            // Windows' task scheduler is not on this machine: a script in its place keeps the arguments it is given.
            var schtasks = Path.Combine(folder, "schtasks.exe");
            // The script writes its arguments to a file named after its own path ($0) plus
            // ".args", which the last assert reads.
            File.WriteAllText(schtasks, "#!/bin/sh\necho \"$@\" > \"$0.args\"\n");
            // File.SetUnixFileMode is not supported on Windows, so this test needs a Unix host.
            // The script has to be executable to run at all.
            File.SetUnixFileMode(schtasks, UnixFileMode.UserRead | UnixFileMode.UserExecute);
            // Putting the folder first on PATH makes a lookup of schtasks.exe find the script
            // before anything else.
            Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));

            // These settings are written before the scheduler runs; the asserts after
            // ApplySchedule show they survive next to AutoRepair.
            new UserSettings { ShowIcon = false, EmailErrors = true, SmtpHost = "mail.example" }.Write();
            // InvariantCulture is read-only, so a clone is needed before its first day of week can
            // change.
            var fridayFirst = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            fridayFirst.DateTimeFormat.FirstDayOfWeek = DayOfWeek.Friday;
            CultureInfo.CurrentCulture = fridayFirst;
            var scheduler = new SchedulerViewModel();
            // The week still lists seven days when it starts on a Friday.
            Assert.Equal(7, scheduler.DaysOfWeek.Count);

            // InitializeSettings runs before any property is set, so the values below are the last
            // ones written before ApplySchedule.
            scheduler.InitializeSettings();
            scheduler.AutoRepair = true;
            scheduler.IsEnabled = true;
            scheduler.RecurrenceOption = scheduler.RecurrenceOptions.Single(option => option.Key == SchedulerRecurrence.Monthly);
            scheduler.MonthDayFrequencyValue = 15;
            scheduler.ApplySchedule();

            var saved = UserSettings.Load();
            Assert.True(saved.AutoRepair);
            Assert.False(saved.ShowIcon);
            Assert.True(saved.EmailErrors);
            Assert.Equal("mail.example", saved.SmtpHost);
            // In the schtasks arguments, /SC MONTHLY /MO 1 means every month and /D 15 is the day
            // of the month set above.
            Assert.Contains("/SC MONTHLY /MO 1 /D 15 ", File.ReadAllText(schtasks + ".args"));
        }

        [Fact]
        public void TheCsvExportTakesOneHeaderWithItsOwnMessage()
        {
            // The export's writer and texts are the window's own (its IAStorUI.Model.Properties.Resources).
            var writer = Activator.CreateInstance(typeof(VersionChecker).Assembly.GetType("IAStorUI.CsvWriter"));
            var writeHeader = writer.GetType().GetMethod("WriteHeader");
            writeHeader.Invoke(writer, new object[] { new[] { "Model", "Serial" } });
            // A method called through reflection wraps what it throws in
            // TargetInvocationException, so the real error is the InnerException.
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
