/*
 * Holds one weekday with its fixed display text and a checked flag whose changes are announced to
 * bindings through ReactiveUI.
 */
using ReactiveUI;
using System;

namespace IAStorUI.Model
{
	public class DayOfWeekViewModel : ReactiveObject
	{
		private bool isChecked;

		public DayOfWeekViewModel(DayOfWeek dayOfWeek, string text)
		{
			DayOfWeek = dayOfWeek;
			Text = text;
		}

		public DayOfWeek DayOfWeek { get; }

		public bool IsChecked { get => isChecked; set => this.RaiseAndSetIfChanged(ref isChecked, value); }

		public string Text { get; }
	}
}
