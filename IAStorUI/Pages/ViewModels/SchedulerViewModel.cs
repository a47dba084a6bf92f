/*
 * Backs a scheduling page by holding the recurrence kind, frequency, start time, weekday choices,
 * day of month, and the enabled and auto-repair flags, and by deriving the next run date from
 * them. User-facing setters ignore no-op changes, reset out-of-range input, set CanApplyChanges,
 * and the schedule-related ones call SetNextSchedule. InitializeSettings loads the persisted
 * UserSettings through those same setters and then clears CanApplyChanges. ApplySchedule saves the
 * current state and then either registers the schedule with SchedulerSupport or deletes it.
 */
using Components;
using IAStorUI.Helpers;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using L10N;
using System.Globalization;

namespace IAStorUI.Pages.ViewModels
{
    public class SchedulerViewModel : ReactiveObject
    {
        private const int DaysInYear = 365;
        private const int WeeksInYear = 52;
        private const int MonthsInYear = 12;
        private const double MinimumFrequencyValue = 1.0;
        private const double MinimumMonthDayFrequencyValue = 1.0;
        private const double MaximumMonthDayFrequencyValue = 31.0;
        private RelayCommand? applyScheduleCommand;
        /// <summary>
        /// Created on first access; its can-execute check reads CanApplyChanges.
        /// </summary>
        public RelayCommand ApplyScheduleCommand => applyScheduleCommand ??= new RelayCommand(_ => ApplySchedule(), _ => CanApplyChanges);

        public List<DayOfWeekViewModel> DaysOfWeek { get; }

        /// <summary>The threshold can be any value from 1 - 365</summary>
        private double frequencyValue = MinimumFrequencyValue;
        /// <summary>
        /// Upper bound checked by the FrequencyValue setter; the RecurrenceOption setter replaces
        /// it with 52 for weekly, 12 for monthly and 365 otherwise.
        /// </summary>
        private double maximumFrequencyValue = DaysInYear;
        /// <summary>The threshold can be any value from 1 - 31</summary>
        private double monthDayFrequencyValue = MinimumMonthDayFrequencyValue;
        private bool autoRepair;
        private bool canApplyChanges;
        private bool isEnabled;
        private DateTime nextSchedule;
        private KeyValuePair<SchedulerRecurrence, string> recurrenceOption;
        private DateTime startSchedule;

        public SchedulerViewModel()
        {
            RecurrenceOptions = new List<KeyValuePair<SchedulerRecurrence, string>>();
            foreach (SchedulerRecurrence recurrence in Enum.GetValues(typeof(SchedulerRecurrence)))
            {
                RecurrenceOptions.Add(new KeyValuePair<SchedulerRecurrence, string>(recurrence, recurrence.ScheduleRecurrenceToString()));
            }

            // Enum.GetValues returns members sorted by underlying value, so the default is the
            // lowest-valued recurrence.
            recurrenceOption = RecurrenceOptions.First();

            // Monday to Friday are always listed in order, and Saturday and Sunday are placed
            // around them by the culture's first day of the week. For example, a Sunday-first
            // culture gives Sunday, Monday to Friday, Saturday. A Saturday-first culture gives
            // Saturday, Sunday, Monday to Friday.
            DaysOfWeek = new List<DayOfWeekViewModel>
            {
                new DayOfWeekViewModel(DayOfWeek.Monday, L10N.IAStorUI.U_8_0_62),
                new DayOfWeekViewModel(DayOfWeek.Tuesday, L10N.IAStorUI.U_8_0_63),
                new DayOfWeekViewModel(DayOfWeek.Wednesday, L10N.IAStorUI.U_8_0_64),
                new DayOfWeekViewModel(DayOfWeek.Thursday, L10N.IAStorUI.U_8_0_65),
                new DayOfWeekViewModel(DayOfWeek.Friday, L10N.IAStorUI.U_8_0_66)
            };

            if (CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek == DayOfWeek.Monday)
            {
                DaysOfWeek.Add(new DayOfWeekViewModel(DayOfWeek.Saturday, L10N.IAStorUI.U_8_0_67));
                DaysOfWeek.Add(new DayOfWeekViewModel(DayOfWeek.Sunday, L10N.IAStorUI.U_8_0_61));
            }
            else if (CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek == DayOfWeek.Saturday)
            {
                DaysOfWeek.Insert(0, new DayOfWeekViewModel(DayOfWeek.Saturday, L10N.IAStorUI.U_8_0_67));
                DaysOfWeek.Insert(1, new DayOfWeekViewModel(DayOfWeek.Sunday, L10N.IAStorUI.U_8_0_61));
            }
            else if (CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek == DayOfWeek.Sunday)
            {
                DaysOfWeek.Insert(0, new DayOfWeekViewModel(DayOfWeek.Sunday, L10N.IAStorUI.U_8_0_61));
                DaysOfWeek.Add(new DayOfWeekViewModel(DayOfWeek.Saturday, L10N.IAStorUI.U_8_0_67));
            }
            else
            {
                DaysOfWeek.Add(new DayOfWeekViewModel(DayOfWeek.Saturday, L10N.IAStorUI.U_8_0_67));
                DaysOfWeek.Add(new DayOfWeekViewModel(DayOfWeek.Sunday, L10N.IAStorUI.U_8_0_61));
            }

            // Toggling any day checkbox counts as a pending change.
            foreach (DayOfWeekViewModel day in DaysOfWeek)
            {
                day.PropertyChanged += DayOfWeek_PropertyChanged;
            }
        }
        public bool AutoRepair
        {
            get => autoRepair;
            set
            {
                if (autoRepair == value)
                {
                    return;
                }

                autoRepair = value;
                this.RaisePropertyChanged();
                CanApplyChanges = true;
            }
        }

        public bool CanApplyChanges
        {
            get => canApplyChanges;
            set => this.RaiseAndSetIfChanged(ref canApplyChanges, value);
        }

        /// <summary>
        /// Label derived from the recurrence; the RecurrenceOption setter raises its change notice
        /// because it has no setter of its own.
        /// </summary>
        public string FrequencyText => RecurrenceOption.Key.SchedulerRecurrenceToFrequency();

        public double FrequencyValue
        {
            get => frequencyValue;
            set
            {
                // Out-of-range input is reset to 1 rather than clamped to the nearest bound, so
                // entering 60 while weekly (maximum 52) yields 1.
                if (value < MinimumFrequencyValue || value > MaximumFrequencyValue)
                {
                    value = MinimumFrequencyValue;
                }

                // Values closer than 0.1 count as equal, so rebinding the same number raises
                // nothing and leaves CanApplyChanges unchanged.
                if (Math.Abs(frequencyValue - value) < 0.1)
                {
                    return;
                }

                frequencyValue = value;
                this.RaisePropertyChanged();
                CanApplyChanges = true;
                SetNextSchedule();
            }
        }

        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                {
                    return;
                }

                isEnabled = value;
                this.RaisePropertyChanged();
                CanApplyChanges = true;
            }
        }

        public double MaximumFrequencyValue
        {
            get => maximumFrequencyValue;
            set
            {
                if (Math.Abs(maximumFrequencyValue - value) < 0.1)
                {
                    return;
                }

                maximumFrequencyValue = value;
                this.RaisePropertyChanged();
                CanApplyChanges = true;
            }
        }

        public double MonthDayFrequencyValue
        {
            get => monthDayFrequencyValue;
            set
            {
                // Same reset-to-1 rule as FrequencyValue, with a range of 1 to 31.
                if (value < MinimumMonthDayFrequencyValue || value > MaximumMonthDayFrequencyValue)
                {
                    value = MinimumMonthDayFrequencyValue;
                }

                if (Math.Abs(monthDayFrequencyValue - value) < 0.1)
                {
                    return;
                }

                monthDayFrequencyValue = value;
                this.RaisePropertyChanged();
                CanApplyChanges = true;
                SetNextSchedule();
            }
        }

        public DateTime NextSchedule
        {
            get => nextSchedule;
            // Only SetNextSchedule writes this, so it always reflects the current start,
            // recurrence and frequencies.
            private set => this.RaiseAndSetIfChanged(ref nextSchedule, value);
        }

        public KeyValuePair<SchedulerRecurrence, string> RecurrenceOption
        {
            get => recurrenceOption;
            set
            {
                if (recurrenceOption.Key == value.Key)
                {
                    return;
                }

                recurrenceOption = value;
                this.RaisePropertyChanged();
                this.RaisePropertyChanged(nameof(FrequencyText));

                // Changing the maximum does not re-check the current FrequencyValue against it.
                MaximumFrequencyValue = RecurrenceOption.Key switch
                {
                    SchedulerRecurrence.Weekly => WeeksInYear,
                    SchedulerRecurrence.Monthly => MonthsInYear,
                    _ => DaysInYear
                };

                CanApplyChanges = true;
                SetNextSchedule();
            }
        }
        public List<KeyValuePair<SchedulerRecurrence, string>> RecurrenceOptions { get; }

        public DateTime StartSchedule
        {
            get => startSchedule;
            set
            {
                // Dates at or before the task scheduler's minimum become the current time. A
                // default DateTime always falls in this case.
                if (value <= SchedulerSupport.MinimumSupportedDateByTaskScheduler)
                {
                    value = DateTime.Now;
                }

                if (startSchedule == value)
                {
                    return;
                }

                startSchedule = value;
                this.RaisePropertyChanged();
                CanApplyChanges = true;
                SetNextSchedule();
            }
        }

        public void ApplySchedule()
        {
            // Cleared before saving and scheduling.
            CanApplyChanges = false;

            SaveSettings();

            if (IsEnabled)
            {
                // The frequencies are truncated by the casts. Only the checked days are passed, in
                // display order.
                SchedulerSupport.ApplySchedule(RecurrenceOption.Key, (int)FrequencyValue, StartSchedule, DaysOfWeek.Where(dayOfWeek => dayOfWeek.IsChecked).Select(dayOfWeek => dayOfWeek.DayOfWeek).ToArray(), (int)MonthDayFrequencyValue);
            }
            else
            {
                SchedulerSupport.DeleteSchedule();
            }
        }

        public void InitializeSettings()
        {
            // A null from Load falls back to a fresh UserSettings.
            UserSettings settings = UserSettings.Load() ?? new UserSettings();

            IsEnabled = settings.IsEnabled;

            // A stored recurrence that is not a defined enum value is ignored, which keeps the
            // current option.
            if (Enum.IsDefined(typeof(SchedulerRecurrence), settings.Recurrence))
            {
                RecurrenceOption = RecurrenceOptions.First(option => settings.Recurrence == (int)option.Key);
            }

            if (RecurrenceOption.Key == SchedulerRecurrence.Weekly)
            {
                // Flags are assigned by position to the days sorted by descending DayOfWeek
                // (Saturday first, Sunday last). SaveSettings sorts ascending before packing, so
                // restoring the right days depends on the bit order used by BitPackBooleans and
                // BitUnpackBooleans. The loop also needs at least seven unpacked flags.
                var daysOfWeek = settings.SelectedDays.BitUnpackBooleans();
                DayOfWeekViewModel[] daysOfWeekArray = DaysOfWeek.OrderByDescending(dayOfWeek => dayOfWeek.DayOfWeek).ToArray();

                for (int i = 0; i < daysOfWeekArray.Length; i++)
                {
                    daysOfWeekArray[i].IsChecked = daysOfWeek[i];
                }
            }

            // Recurrence is set before the frequencies so that MaximumFrequencyValue is already
            // correct when FrequencyValue validates. For example, a stored monthly frequency of 10
            // passes against the maximum of 12. Each setter here recomputes NextSchedule.
            StartSchedule = settings.StartSchedule;
            FrequencyValue = settings.Frequency;
            // A stored day outside 1 to 31 becomes 1.
            MonthDayFrequencyValue = settings.MonthDayFrequency is >= 1 and <= 31 ? settings.MonthDayFrequency : 1;
            AutoRepair = settings.AutoRepair;
            // The setters above set the flag while loading, so it is cleared here to show the
            // loaded state as unchanged.
            CanApplyChanges = false;
        }

        /// <summary>
        /// Attached to every day in the constructor.
        /// </summary>
        private void DayOfWeek_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CanApplyChanges = true;
        }

        private void SaveSettings()
        {
            var settings = new UserSettings
            {
                AutoRepair = AutoRepair,
                IsEnabled = IsEnabled,
                Frequency = (int)FrequencyValue,
                Recurrence = (int)RecurrenceOption.Key,
                NextSchedule = NextSchedule,
                MonthDayFrequency = (int)MonthDayFrequencyValue,
                StartSchedule = StartSchedule,
            };

            // SelectedDays is written only for weekly schedules; otherwise it keeps the
            // UserSettings default.
            if (RecurrenceOption.Key == SchedulerRecurrence.Weekly)
            {
                // Packed in ascending DayOfWeek order (Sunday first), independent of display
                // order.
                settings.SelectedDays = DaysOfWeek.OrderBy(daysOfWeek => daysOfWeek.DayOfWeek).Select(day => day.IsChecked).ToArray().BitPackBooleans();
            }

            settings.Write();
        }

        private void SetNextSchedule()
        {
            DateTime scheduledStartTime = StartSchedule;

            // A one-time schedule runs at its start time, so no date search is needed.
            if (RecurrenceOption.Key == SchedulerRecurrence.Once)
            {
                NextSchedule = scheduledStartTime;
            }
            else
            {
                // Convert.ToInt32 rounds to the nearest integer, with ties going to even, so 2.6
                // gives 3 and 2.5 gives 2.
                NextSchedule = SchedulerSupport.FindNextDate(scheduledStartTime, RecurrenceOption.Key, Convert.ToInt32(FrequencyValue), Convert.ToInt32(MonthDayFrequencyValue));
            }
        }
    }
}
