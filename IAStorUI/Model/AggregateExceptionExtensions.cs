/*
 * Builds the error text shown when a storage operation fails. ToPrintableMessage returns one fixed
 * localized line. ToPrintableMessageForDriveAction takes a map from each drive to the exception
 * raised for it and splits native SSI failures from all other exceptions. It groups the SSI
 * failures by status code and then adds one trailing block for the rest, so drives that share a
 * cause are listed together under one message.
 */
using System.Collections.Generic;
using System.Linq;
using SSI_Managed;

namespace IAStorUI.Model
{
    public static class AggregateExceptionExtensions
    {
        public static string ToPrintableMessage(this System.AggregateException aggregateException)
        {
            return L10N.IAStorUI.U_8_0_140 + "\n";
        }

        public static string ToPrintableMessageForDriveAction(this System.AggregateException aggregateException,
            Dictionary<DriveViewModel, NativeVrocException> driveExceptionList)
        {
            string errorText = string.Empty;

            // Keyed by the exception rather than the drive so the next step can group by each
            // exception's Status. Add throws ArgumentException if one exception instance is
            // recorded for two drives.
            Dictionary<NativeSsiException, DriveViewModel> knownSsiExceptions =
                new Dictionary<NativeSsiException, DriveViewModel>();
            List<DriveViewModel> remindingExceptions = new List<DriveViewModel>();

            foreach (var (drive, exception) in driveExceptionList)
            {
                switch (exception)
                {
                    case NativeSsiException nativeSsiException:
                        knownSsiExceptions.Add(nativeSsiException, drive);
                        break;
                    default:
                        // Other exception types carry no status to group by, so only the drive is
                        // kept for the generic block.
                        remindingExceptions.Add(drive);
                        break;
                }
            }

            Dictionary<SSI_Managed.ssi_status, List<DriveViewModel>> knownSsiExceptionsGroupedByStatus = knownSsiExceptions
                .GroupBy(ex => ex.Key.Status)
                .ToDictionary(ex => ex.Key, ex => ex.Select(i => i.Value).ToList());

            foreach (var (ssiStatus, affectedDrives) in knownSsiExceptionsGroupedByStatus)
            {
                // Two or more drives with one status give a header line, a blank line, then one
                // location per line. A single drive gives one line in the form location, colon,
                // message.
                if(affectedDrives.Count > 1)
                    errorText +=
                        $"{ssiStatus.ToPrintableMessage(false)} {L10N.IAStorUI.U_8_0_130}\n\n{affectedDrives.Aggregate(string.Empty, (current, affectedDrive) => current + affectedDrive.Location + "\n")}";
                else
                    errorText += $"{affectedDrives[0].Location}: {ssiStatus.ToPrintableMessage(false)}\n";
            }

            if (remindingExceptions.Any())
            {
                errorText +=
                    $"{L10N.IAStorUI.U_8_0_140} {L10N.IAStorUI.U_8_0_130}\n\n{remindingExceptions.Aggregate(string.Empty, (current, affectedDrive) => current + affectedDrive.Location + "\n")}";
            }

            return errorText;
        }
    }
}
