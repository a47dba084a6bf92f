/*
 * Wraps an ssi_strip_size value as a selectable list item with a localized display name.
 */
using System.Globalization;
using ReactiveUI;
using SSI_Managed;

namespace IAStorUI.Model
{
	public class StripSizeViewModel : ReactiveObject
	{
		private bool isSelected;

		public StripSizeViewModel(ssi_strip_size stripSize)
		{
			StripSize = stripSize;

			// Values up to 256 are formatted as twice the value (128 shows 256); larger values are
			// divided by 512 (1024 shows 2).
			Name = (int) StripSize <= 256
				? string.Format(CultureInfo.CurrentCulture, L10N.IAStorUI.UH_1_0_17, ((int) stripSize) * 2)
				: string.Format(CultureInfo.CurrentCulture, L10N.IAStorUI.UH_1_0_12, (int) stripSize / 512);
		}

		public bool IsSelected
		{
			get => isSelected;
			set => this.RaiseAndSetIfChanged(ref isSelected, value);
		}

		public string Name { get; set; }
		public ssi_strip_size StripSize { get; set; }
	}
}
