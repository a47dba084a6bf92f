#region

using IAStorUI.Pages.ViewModels;
using L10N;
using SSI_Managed;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace IAStorUI.Helpers
{
    /// <summary>
    /// Extension methods for the <see cref="AggregateException"/> type.
    /// </summary>
    public static class AggregateExceptionExtensions
    {
        /// <summary>
        /// Provides a string representation of the inner exception(s) of the current <see cref="AggregateException"/> type.
        /// </summary>
        /// <param name="aggregateException"></param>
        /// <returns>Returns a string</returns>
		public static string ToPrintableMessage(this AggregateException aggregateException)
        {
            // Returns one fixed localized line, whatever the inner exceptions are.
            return
                $"{L10N.IAStorUI.U_8_0_140}" + "\n";
        }

        /// <summary>
        /// Provides a string representation of the inner exception(s) of the current <see cref="AggregateException"/> type.
        /// </summary>
        /// <param name="aggregateException"></param>
        /// <param name="driveExceptionList"></param>
        /// <returns>Returns a string</returns>
		public static string ToPrintableMessageForDriveAction(this AggregateException aggregateException, Dictionary<DriveViewModel, NativeVrocException> driveExceptionList)
        {
            string innerExceptionMessage = String.Empty;

            //Split the dictionary into SSI exceptions and non-SSI exceptions.
            Dictionary<NativeSsiException, DriveViewModel> ssiExceptionDriveDictionary = new Dictionary<NativeSsiException, DriveViewModel>();
            List<DriveViewModel> nonSsiExceptionDriveDictionary = new List<DriveViewModel>();
            // Drives that failed with an SSI exception are grouped by status. All other drives
            // share one generic message.
            foreach (var (driveViewModel, driveException) in driveExceptionList)
            {
                if (driveException is NativeSsiException ssiEx)
                {
                    // The dictionary is keyed by exception, so each drive needs its own exception
                    // instance. Add throws on a repeated key.
                    ssiExceptionDriveDictionary.Add(ssiEx, driveViewModel);
                    continue;
                }

                nonSsiExceptionDriveDictionary.Add(driveViewModel);
            }

            // For example, three drives failing with the same status give one entry holding three
            // drives.
            var test = ssiExceptionDriveDictionary
                .GroupBy(ex => ex.Key.Status)
                .ToDictionary(
                    ex => ex.Key,
                    ex => ex.Select(i => i.Value).ToList());

            foreach (var (driveStatus, driveList) in test)
            {
                // Several drives under one status give the status, the shared text and one
                // location per line. A single drive gives "location: status".
                if (driveList.Count > 1)
                {
                    innerExceptionMessage +=
                        $"{driveStatus} {L10N.IAStorUI.U_8_0_130}\n\n{driveList.Aggregate(string.Empty, (current, affectedDrive) => current + affectedDrive.Location + "\n")}";
                    continue;
                }
                innerExceptionMessage += $"{driveList[0].Location}: {driveStatus}\n";
            }

            //Add the drive exceptions that are NOT SSI Exceptions.
            if (nonSsiExceptionDriveDictionary.Count > 0)
            {
                innerExceptionMessage += L10N.IAStorUI.U_8_0_140 + " " + L10N.IAStorUI.U_8_0_130 + "\n\n" + nonSsiExceptionDriveDictionary.Aggregate(string.Empty, (current, affectedDrive) => current + affectedDrive.Location + "\n");
            }

            // The result is empty when the dictionary is empty.
            return innerExceptionMessage;
        }
    }
}
