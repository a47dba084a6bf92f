using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Components
{
    /// <summary>
    /// Registers the scheduled verification of the volumes with the Windows task scheduler.
    /// </summary>
    public static class SchedulerSupport
    {
        /// <summary>
        /// The name of the scheduled task.
        /// </summary>
        public const string TaskName = "Intel VROC Scheduled Verification";

        /// <summary>
        /// Gets the earliest date that the task scheduler takes.
        /// </summary>
        public static DateTime MinimumSupportedDateByTaskScheduler { get; } = new DateTime(1900, 1, 1);

        /// <summary>
        /// Registers the task, replacing the one registered before.
        /// </summary>
        /// <param name="recurrence">How often the task runs.</param>
        /// <param name="frequency">The number of days, weeks or months between two runs.</param>
        /// <param name="start">The first run.</param>
        /// <param name="daysOfWeek">The days on which a weekly task runs.</param>
        /// <param name="monthDay">The day of the month of a monthly or quarterly run.</param>
        public static void ApplySchedule(SchedulerRecurrence recurrence, int frequency, DateTime start, DayOfWeek[] daysOfWeek, int monthDay)
        {
            // Weekly days become three-letter codes (Monday gives MON). Quarterly runs monthly
            // every 3 months and ignores frequency. Once and unknown values run a single time.
            var schedule = recurrence switch
            {
                SchedulerRecurrence.Daily => $"/SC DAILY /MO {frequency}",
                SchedulerRecurrence.Weekly => $"/SC WEEKLY /MO {frequency} /D {string.Join(",", daysOfWeek.Select(day => day.ToString().Substring(0, 3).ToUpperInvariant()))}",
                SchedulerRecurrence.Monthly => $"/SC MONTHLY /MO {frequency} /D {monthDay}",
                SchedulerRecurrence.Quarterly => $"/SC MONTHLY /MO 3 /D {monthDay}",
                _ => "/SC ONCE",
            };
            // The verifier is expected beside the running program.
            var verifier = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IAStorVerify.exe");
            // /F replaces a task of the same name without asking. The invariant culture with
            // quoted '/' and ':' keeps MM/dd/yyyy and HH:mm in every locale. The escaped quotes
            // keep a verifier path with spaces as one command.
            RunTaskScheduler(string.Format(
                CultureInfo.InvariantCulture,
                "/Create /F /TN \"{0}\" /TR \"\\\"{1}\\\"\" {2} /SD {3:MM'/'dd'/'yyyy} /ST {3:HH':'mm}",
                TaskName,
                verifier,
                schedule,
                start));
        }

        /// <summary>
        /// Removes the task.
        /// </summary>
        public static void DeleteSchedule()
        {
            RunTaskScheduler($"/Delete /F /TN \"{TaskName}\"");
        }

        /// <summary>
        /// Finds the next run after now of a schedule that starts at the given date.
        /// </summary>
        /// <param name="start">The first run.</param>
        /// <param name="recurrence">How often the task runs.</param>
        /// <param name="frequency">The number of days, weeks or months between two runs.</param>
        /// <param name="monthDay">The day of the month of a monthly or quarterly run.</param>
        /// <returns>The next run.</returns>
        public static DateTime FindNextDate(DateTime start, SchedulerRecurrence recurrence, int frequency, int monthDay)
        {
            // A frequency below 1 counts as 1, so each step moves forward and the loop ends.
            frequency = Math.Max(frequency, 1);
            var next = start;
            // Each run is computed from the start, not from the run before, so one short month's
            // day clamping does not carry forward. A start already in the future is returned as
            // is.
            for (var step = 1; next <= DateTime.Now; step++)
            {
                next = recurrence switch
                {
                    SchedulerRecurrence.Daily => start.AddDays(step * frequency),
                    SchedulerRecurrence.Weekly => start.AddDays(7 * step * frequency),
                    SchedulerRecurrence.Monthly => OnMonthDay(start.AddMonths(step * frequency), monthDay),
                    SchedulerRecurrence.Quarterly => OnMonthDay(start.AddMonths(3 * step), monthDay),
                    _ => start,
                };

                // A one-time schedule returns its start even when that has passed.
                if (recurrence == SchedulerRecurrence.Once)
                {
                    break;
                }
            }

            return next;
        }

        /// <summary>
        /// Moves to monthDay kept within 1 and the month's length, keeping the time of day: day 31
        /// in a 30-day month gives the 30th.
        /// </summary>
        private static DateTime OnMonthDay(DateTime date, int monthDay) =>
            date.AddDays(Math.Min(Math.Max(monthDay, 1), DateTime.DaysInMonth(date.Year, date.Month)) - date.Day);

        private static void RunTaskScheduler(string arguments)
        {
            // Blocks until schtasks exits; Process.Start may return null.
            using var process = Process.Start(new ProcessStartInfo("schtasks.exe", arguments) { UseShellExecute = false, CreateNoWindow = true });
            process?.WaitForExit();
        }
    }
}
