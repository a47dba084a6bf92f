/*
 * Backs a schedule editor. It lists the recurrence choices and culture-ordered weekday toggles,
 * keeps the frequency, month-day and start values in range, and recomputes NextSchedule whenever
 * the recurrence, the start or either frequency changes. Every user-facing setter, and any weekday
 * toggle, sets CanApplyChanges, which gates ApplyScheduleCommand. InitializeSettings loads stored
 * UserSettings through those setters and then clears the flag. ApplySchedule clears it, writes the
 * settings back, and then calls either SchedulerSupport.ApplySchedule or
 * SchedulerSupport.DeleteSchedule depending on IsEnabled. Dispose detaches the handlers the
 * constructor attached to each DayOfWeekViewModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;

namespace IAStorUI.Model
{
	public class SchedulerViewModel : ReactiveObject, IDisposable
	{
		/// <summary>
		/// FrequencyValue's upper bound is a count per year chosen by RecurrenceOption: days, weeks
		/// or months. MonthDayFrequencyValue is kept within 1 to 31.
		/// </summary>
		private const int DaysInYear = 365;
		private const double MaximumMonthDayFrequencyValue = 31;
		private const double MinimumFrequencyValue = 1.0;
		private const double MinimumMonthDayFrequencyValue = 1.0;
		private const int MonthsInYear = 12;
		private const int WeeksInYear = 52;

		private RelayCommand applyScheduleCommand;
		private bool autoRepair;
		private bool canApplyChanges;
		private double frequencyValue = MinimumFrequencyValue;
		private bool isEnabled;
		private double maximumFrequencyValue = DaysInYear;
		private double monthDayFrequencyValue = MinimumMonthDayFrequencyValue;
		private DateTime nextSchedule;
		private KeyValuePair<Components.SchedulerRecurrence, string> recurrenceOption;
		private DateTime startSchedule;

		public SchedulerViewModel()
		{
			// There is one option per enum value, in declaration order, paired with its display
			// text. The first option is stored straight into the field, bypassing the setter, so
			// no maximum or next date is computed here.
			RecurrenceOptions = new List<KeyValuePair<Components.SchedulerRecurrence, string>>();
			foreach (Components.SchedulerRecurrence i in Enum.GetValues(typeof(Components.SchedulerRecurrence)))
			{
				RecurrenceOptions.Add(new KeyValuePair<Components.SchedulerRecurrence, string>(i, SchedulerConverters.ScheduleRecurrenceToString(i)));
			}

			recurrenceOption = RecurrenceOptions.First();

			// Hard code first five elements that represent workweek
			// Insert Saturday and Sunday where appropriate
			DaysOfWeek = new List<DayOfWeekViewModel>
			             {
				             new DayOfWeekViewModel(DayOfWeek.Monday, L10N.IAStorUI.U_8_0_62),
				             new DayOfWeekViewModel(DayOfWeek.Tuesday, L10N.IAStorUI.U_8_0_63),
				             new DayOfWeekViewModel(DayOfWeek.Wednesday, L10N.IAStorUI.U_8_0_64),
				             new DayOfWeekViewModel(DayOfWeek.Thursday, L10N.IAStorUI.U_8_0_65),
				             new DayOfWeekViewModel(DayOfWeek.Friday, L10N.IAStorUI.U_8_0_66)
			             };

			// The weekend follows the culture's first day of week. For Monday, or any day not
			// listed, Saturday and Sunday are appended. For Saturday, both go in front. For
			// Sunday, Sunday goes first and Saturday last, giving Sun, Mon…Fri, Sat.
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

			// Any property change on a day marks the schedule as modified; Dispose removes these
			// handlers.
			foreach (DayOfWeekViewModel dayOfWeek in DaysOfWeek)
			{
				dayOfWeek.PropertyChanged += this.DayOfWeek_PropertyChanged;
			}
		}

		/// <summary>
		/// The command is created on first access; it runs ApplySchedule and can execute only while
		/// CanApplyChanges is true.
		/// </summary>
		public RelayCommand ApplyScheduleCommand => applyScheduleCommand ?? (applyScheduleCommand = new RelayCommand(_ => ApplySchedule(), _ => CanApplyChanges));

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
				this.RaisePropertyChanged(nameof(AutoRepair));

				CanApplyChanges = true;
			}
		}

		public bool CanApplyChanges
		{
			get => canApplyChanges;
			set => this.RaiseAndSetIfChanged(ref canApplyChanges, value);
		}

		public List<DayOfWeekViewModel> DaysOfWeek { get; }

		public string FrequencyText => RecurrenceOption.Key.SchedulerRecurrenceToFrequency();

		public double FrequencyValue
		{
			get => frequencyValue;
			set
			{
				// Out-of-range input is reset to 1, not clamped: under Weekly (maximum 52), an
				// entry of 60 becomes 1.
				if (value < MinimumFrequencyValue || value > MaximumFrequencyValue)
				{
					value = MinimumFrequencyValue;
				}

				// Values less than 0.1 apart count as equal, so a near-identical double raises no
				// notification and leaves CanApplyChanges unchanged.
				if (Math.Abs(frequencyValue - value) < 0.1)
				{
					return;
				}

				frequencyValue = value;
				this.RaisePropertyChanged(nameof(FrequencyValue));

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
				this.RaisePropertyChanged(nameof(IsEnabled));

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
				this.RaisePropertyChanged(nameof(MaximumFrequencyValue));

				CanApplyChanges = true;
			}
		}
		public double MonthDayFrequencyValue
		{
			get => monthDayFrequencyValue;
			set
			{
				if (value < MinimumMonthDayFrequencyValue || value > MaximumMonthDayFrequencyValue)
				{
					value = MinimumMonthDayFrequencyValue;
				}

				if (Math.Abs(monthDayFrequencyValue - value) < 0.1)
				{
					return;
				}

				monthDayFrequencyValue = value;
				this.RaisePropertyChanged(nameof(MonthDayFrequencyValue));

				CanApplyChanges = true;

				SetNextSchedule();
			}
		}

		public DateTime NextSchedule
		{
			get => nextSchedule;
			private set => this.RaiseAndSetIfChanged(ref nextSchedule, value);
		}

		public KeyValuePair<Components.SchedulerRecurrence, string> RecurrenceOption
		{
			get => recurrenceOption;
			set
			{
				// Options are compared by key only, so choosing the same recurrence again does
				// nothing.
				if (recurrenceOption.Key == value.Key)
				{
					return;
				}

				recurrenceOption = value;

				this.RaisePropertyChanged(nameof(RecurrenceOption));
				this.RaisePropertyChanged(nameof(FrequencyText));

				// This sets the frequency bound for the new recurrence: 52 for Weekly, 12 for
				// Monthly and 365 for every other kind.
				switch (RecurrenceOption.Key)
				{
					case Components.SchedulerRecurrence.Weekly:
						MaximumFrequencyValue = WeeksInYear;
						break;
					case Components.SchedulerRecurrence.Monthly:
						MaximumFrequencyValue = MonthsInYear;
						break;
					default:
						MaximumFrequencyValue = DaysInYear;
						break;
				}

				CanApplyChanges = true;

				SetNextSchedule();
			}
		}

		public List<KeyValuePair<Components.SchedulerRecurrence, string>> RecurrenceOptions { get; }

		public DateTime StartSchedule
		{
			get => startSchedule;
			set
			{
				// Dates at or before the task scheduler's minimum, such as a default DateTime,
				// become the current time.
				if (value <= Components.SchedulerSupport.MinimumSupportedDateByTaskScheduler)
				{
					value = DateTime.Now;
				}

				if (startSchedule == value)
				{
					return;
				}

				startSchedule = value;
				this.RaisePropertyChanged(nameof(StartSchedule));

				CanApplyChanges = true;

				SetNextSchedule();
			}
		}

		public void ApplySchedule()
		{
			// The flag is cleared first so the command disables. Settings are saved whether the
			// schedule is enabled or not.
			CanApplyChanges = false;

			SaveSettings();

			if (IsEnabled)
			{
			    // The casts truncate the doubles, so 2.9 becomes 2. Checked days are passed in the
			    // list's culture-dependent display order.
			    Components.SchedulerSupport.ApplySchedule(RecurrenceOption.Key, (int)FrequencyValue, StartSchedule, DaysOfWeek.Where(dayOfWeek => dayOfWeek.IsChecked).Select(dayOfWeek => dayOfWeek.DayOfWeek).ToArray(), (int)MonthDayFrequencyValue);
			}
			else
			{
				Components.SchedulerSupport.DeleteSchedule();
			}
		}

		public void Dispose()
		{
			foreach (DayOfWeekViewModel dayOfWeek in DaysOfWeek)
			{
				dayOfWeek.PropertyChanged -= DayOfWeek_PropertyChanged;
			}

			GC.SuppressFinalize(this);
		}

		public void InitializeSettings()
		{
			// If no stored settings load, a default UserSettings instance is used.
			Components.UserSettings userSettings = Components.UserSettings.Load() ?? new Components.UserSettings();

			IsEnabled = userSettings.IsEnabled;

			// The stored integer is checked first because First throws when nothing matches. Every
			// defined value has an option, since the constructor adds one per enum value.
			if (Enum.IsDefined(typeof(Components.SchedulerRecurrence), userSettings.Recurrence))
			{
				RecurrenceOption = RecurrenceOptions.First(option => (Components.SchedulerRecurrence)userSettings.Recurrence == option.Key);
			}

			// Unpacked flags are matched by index to days sorted by descending DayOfWeek value:
			// Saturday first, through Sunday last.
			if (RecurrenceOption.Key == Components.SchedulerRecurrence.Weekly)
			{
				bool[] selectedDays = userSettings.SelectedDays.BitUnpackBooleans();
				DayOfWeekViewModel[] orderedDaysOfWeek = DaysOfWeek.OrderByDescending(dayOfWeek => dayOfWeek.DayOfWeek).ToArray();
				for (int i = 0; i < orderedDaysOfWeek.Length; ++i)
				{
					orderedDaysOfWeek[i].IsChecked = selectedDays[i];
				}
			}

			StartSchedule = userSettings.StartSchedule;
			// FrequencyValue is assigned after RecurrenceOption, so the setter's range check uses
			// that recurrence's maximum.
			FrequencyValue = userSettings.Frequency;
			// The 1 to 31 check here uses the same fallback of 1 as the setter.
			MonthDayFrequencyValue = (userSettings.MonthDayFrequency >= 1.0 && userSettings.MonthDayFrequency <= 31.0) ? userSettings.MonthDayFrequency : MinimumMonthDayFrequencyValue;
			AutoRepair = userSettings.AutoRepair;

			// The setters above each set CanApplyChanges, so clearing it last shows the loaded
			// state as unmodified.
			CanApplyChanges = false;
		}

		/// <summary>
		/// This fires for any DayOfWeekViewModel property change, not only the checked state.
		/// </summary>
		private void DayOfWeek_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			CanApplyChanges = true;
		}

		private void SaveSettings()
		{
			// The stored settings are reloaded first, so properties of UserSettings that are not
			// assigned below keep their loaded values.
			Components.UserSettings userSettings = Components.UserSettings.Load() ?? new Components.UserSettings();
			userSettings.AutoRepair = AutoRepair;
			userSettings.IsEnabled = IsEnabled;
			userSettings.Frequency = (int)FrequencyValue;
			userSettings.Recurrence = (int)RecurrenceOption.Key;
			userSettings.NextSchedule = NextSchedule;
			userSettings.MonthDayFrequency = (int)MonthDayFrequencyValue;
			userSettings.StartSchedule = StartSchedule;
			// Days are packed only for Weekly, in ascending DayOfWeek order with Sunday first;
			// otherwise the stored days stay as loaded.
			if (RecurrenceOption.Key == Components.SchedulerRecurrence.Weekly)
			{
				userSettings.SelectedDays = DaysOfWeek.OrderBy(daysOfWeek => daysOfWeek.DayOfWeek).Select(day => day.IsChecked).ToArray().BitPackBooleans();
			}

			userSettings.Write();
		}

		private void SetNextSchedule()
		{
			DateTime startSchedule = StartSchedule;
			// For Once, no calculation is needed: the next run is the start itself.
			if (RecurrenceOption.Key == Components.SchedulerRecurrence.Once)
			{
				NextSchedule = startSchedule;
				return;
			}

			// Convert.ToInt32 rounds to the nearest integer, with halves going to even: 2.5 gives
			// 2 and 2.6 gives 3. This differs from the truncating casts in ApplySchedule and
			// SaveSettings.
			NextSchedule = Components.SchedulerSupport.FindNextDate(startSchedule,
				RecurrenceOption.Key,
				Convert.ToInt32(FrequencyValue),
				Convert.ToInt32(MonthDayFrequencyValue));
		}
	}
}
