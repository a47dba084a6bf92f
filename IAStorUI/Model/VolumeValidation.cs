/*
 * Adds an extension that turns a VolumeNameValidation result into the message shown to the user.
 * Ok gives an empty string, and each failure maps to its own localized text.
 */
#region Using directives

using System;
using System.Globalization;

#endregion

namespace IAStorUI.Model
{
    public static class VolumeValidation
    {
        public static string VolumeNameValidationToString(this VolumeNameValidation volumeNameValidation)
        {
            // TooLong is the only case that takes a value: the message is formatted with the
            // current culture and filled with the volume's maximum name length. Any enum value not
            // listed here throws ArgumentOutOfRangeException instead of returning a default.
            return volumeNameValidation switch
            {
                VolumeNameValidation.Ok => string.Empty,
                VolumeNameValidation.Empty => L10N.IAStorUI.UH_1_0_92,
                VolumeNameValidation.TooLong => string.Format(CultureInfo.CurrentCulture, L10N.IAStorUI.UH_1_0_94, SSI_Managed.Volume.MaxNameLength),
                VolumeNameValidation.LeadingHyphens => L10N.IAStorUI.UV_11_5_6,
                VolumeNameValidation.InvalidCharacters => L10N.IAStorUI.UH_1_0_95,
                VolumeNameValidation.AlreadyExists => L10N.IAStorUI.UH_1_0_91,
                VolumeNameValidation.LeadingPeriod => L10N.IAStorUI.U_9_1_0,
                _ => throw new ArgumentOutOfRangeException(nameof(volumeNameValidation), volumeNameValidation, null),
            };
        }
    }
}
