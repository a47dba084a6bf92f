using System;
using System.Globalization;
using System.Linq;
using Components;
using IAStorUI.Model;
using SSI_Managed;
using Xunit;

namespace IAStorUI.Tests
{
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
        public void VolumeNameRulesHaveTheirMessages()
        {
            Assert.Equal(string.Empty, VolumeNameValidation.Ok.VolumeNameValidationToString());
            Assert.Equal("The volume name can have at most 16 characters.", VolumeNameValidation.TooLong.VolumeNameValidationToString());
            Assert.Throws<ArgumentOutOfRangeException>(() => ((VolumeNameValidation)99).VolumeNameValidationToString());
        }

        [Fact]
        public void StripSizesShowInKilobytesAndMegabytes()
        {
            Assert.Equal("64 KB", new StripSizeViewModel(ssi_strip_size.SSI_STRIP_SIZE_64).Name);
            Assert.Equal("2 MB", new StripSizeViewModel((ssi_strip_size)1024).Name);
        }

        [Fact]
        public void EachRaidWriteHolePolicyIsListedOnceByItsName()
        {
            // The create-volume and change-policy lists hold one entry for each value of the policy.
            var names = Enum.GetValues(typeof(ssi_rwh_policy)).Cast<ssi_rwh_policy>().Select(mode => new RaidWriteHoleViewModel(mode).Name);
            Assert.Equal(new[] { "Off", "Distributed partial parity log", "Journaling drive" }, names);
        }

        [Fact]
        public void ScheduledVerificationRunsNextAfterNow()
        {
            var start = DateTime.Now.Date.AddDays(-10).AddHours(3);
            Assert.Equal(start.AddDays(12), SchedulerSupport.FindNextDate(start, SchedulerRecurrence.Daily, 3, 1));
            Assert.Equal(start, SchedulerSupport.FindNextDate(start, SchedulerRecurrence.Once, 1, 1));

            var monthly = SchedulerSupport.FindNextDate(new DateTime(2000, 1, 31, 3, 0, 0), SchedulerRecurrence.Monthly, 1, 31);
            Assert.True(monthly > DateTime.Now);
            Assert.Equal(DateTime.DaysInMonth(monthly.Year, monthly.Month), monthly.Day);
        }
    }
}
