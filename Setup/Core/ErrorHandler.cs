namespace Bootstrapper.Core
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;

    using Intel.Deployment.Framework;
    using Intel.Deployment.Package;
    using Intel.Deployment.WindowsInstaller;

    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    using ErrorEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs;

    /// <summary>
    /// Defines the execute error handling for the <see cref="CoreEngine"/> object.
    /// </summary>
    internal class ErrorHandler : IErrorHandler
    {
        #region Constants

        /// <summary>
        /// When installMux or uninstallMui returns this value ('ErrorOverride_XXXX'). The error will be
        /// overridden with the 'XXX' value. This allows us to change the error code that is passed to
        /// bootstrapper 'Error' event handler.
        /// </summary>
        private const string ErrorOverrideIndicator = "ErrorOverride_";

        #endregion

        #region Fields

        /// <summary>
        /// The current bundle object.
        /// </summary>
        private readonly IBundle bundle;

        /// <summary>
        /// The wizard object.
        /// </summary>
        private readonly IWizard wizard;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorHandler"/> class.
        /// </summary>
        /// <param name="bundle">
        /// The bundle object.
        /// </param>
        /// <param name="wizard">
        /// The wizard object.
        /// </param>
        public ErrorHandler(IBundle bundle, IWizard wizard)
        {
            this.bundle = bundle;
            this.wizard = wizard;
        }

        /// <summary>
        /// Handles the error event.
        /// </summary>
        /// <param name="args">
        /// The <see cref="ErrorEventArgs"/> object.
        /// </param>
        public int HandleError(ErrorEventArgs args)
        {
            // Stays 0 unless an override or the custom action check supplies a code.
            // TryGetOverrideError writes 0 when no override matches, so every later return passes
            // that value back.
            int nextErrorCode;

            // Check for and handle error overrides requested by installMui/uninstallMui.
            if (TryGetOverrideError(args.ErrorMessage, out nextErrorCode))
            {
                return nextErrorCode;
            }

            // Check for and handle errors from custom actions.
            if (CustomActionProperties.IsSDFCustomActionError(args.Data, ref nextErrorCode))
            {
                return nextErrorCode;
            }

            // When cancelling, avoid post-processing the errors
            if (IsCancellation(args.ErrorCode))
            {
                args.Result = Result.Cancel;
                return nextErrorCode;
            }

            // Capture the ModalInputAttribute to determines if there's a modal that we need to display to the user.
            if (ModalInput.IsUserInputRequested(args) == false)
            {
                return nextErrorCode;
            }

            var modalInput = new ModalInput(args);
            // Automatic retry is tried before the UI. The dialog appears only once the retry
            // limits for this message are used up, or when retry is not allowed.
            if (RetryAutomatically(modalInput))
            {
                // Each automatic retry first blocks this thread for 250 ms. With a count limit of
                // 4, that adds at least one second before the user is asked.
                Thread.Sleep(250);
                args.Result = Result.Retry;
                Log.WriteLine($"Automatic retry: {args.ErrorMessage}");
            }
            else if (this.bundle.ShowUI)
            {
                // If there's a UI, then let's give the user the opportunity to decide what they want to do.
                this.wizard.DisplayModalInputDialog(modalInput);

                // A result at or below Result.None means the dialog gave no answer, and the
                // engine's default result stays in place. Without UI and without automatic retry,
                // args.Result is never changed.
                if (modalInput.ReturnResult > Result.None)
                {
                    args.Result = modalInput.ReturnResult;
                }
            }

            return nextErrorCode;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Determines if the input request is retryable and if so determines if it should be done automatically.
        /// </summary>
        /// <param name="modalInput">
        /// The modal input.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if it should auto-retry; Otherwise <see langword="false"/>.
        /// </returns>
        private bool RetryAutomatically(ModalInput modalInput)
        {
            // Both limits must be positive to enable auto-retry, and AutoRetryTimeLimit is
            // compared with elapsed milliseconds. Example: a count limit of 3 and a time limit of
            // 10000 give the first three occurrences of a message within 10 s an automatic retry.
            // The fourth drops the tracker and returns false.
            if (modalInput.IsRetryAllowed && bundle.AutoRetryCountLimit > 0 && bundle.AutoRetryTimeLimit > 0)
            {
                // Trackers live in a static list, so counts carry over between ErrorHandler
                // instances for the life of the process. Messages are matched ordinally, ignoring
                // case.
                var tracker = RetryTrackers.FirstOrDefault(t => t.Equals(modalInput.Message));
                if (tracker == null)
                {
                    tracker = new AutoRetryTracker(modalInput.Message);
                    RetryTrackers.Add(tracker);
                }

                if (tracker.RetryTimer.ElapsedMilliseconds < bundle.AutoRetryTimeLimit
                    && tracker.RetryCount < bundle.AutoRetryCountLimit)
                {
                    ++tracker.RetryCount;
                    return true;
                }

                // Dropping the tracker means the next occurrence of the same message starts a
                // fresh count and timer, and gets automatic retries again.
                tracker.RetryTimer.Stop();
                RetryTrackers.Remove(tracker);
            }

            return false;
        }

        /// <summary>
        /// Determines if the specified error was the result of a cancellation. E.g. The user clicked the Cancel button
        /// in an Installer GUI.
        /// </summary>
        /// <param name="error">
        /// The error code to check.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if it was a cancellation; Otherwise, <see langword="false"/>.
        /// </returns>
        private static bool IsCancellation(int error)
        {
            // 1602 is the Windows Installer user-exit code and 1223 the Win32 cancelled code. Both
            // mean the user stopped the operation.
            return error == ErrorCodes.ERROR_INSTALL_USEREXIT || error == ErrorCodes.ERROR_CANCELLED;
        }

        /// <summary>
        /// Attempt to get error code from the errorMessage. If successful then return true. Otherwise false.
        /// </summary>
        /// <param name="errorMessage">
        /// The error message to parse.
        /// </param>
        /// <param name="errorCode">
        /// The out error code if successful.
        /// </param>
        private static bool TryGetOverrideError(string errorMessage, out int errorCode)
        {
            // The prefix match is case-sensitive. int.TryParse accepts a sign and surrounding
            // white space: "ErrorOverride_3010" gives 3010, "ErrorOverride_-1" gives -1, and
            // "ErrorOverride_x" falls through to false.
            if (errorMessage != null && errorMessage.StartsWith(ErrorOverrideIndicator))
            {
                errorMessage = errorMessage.Substring(ErrorOverrideIndicator.Length);
                if (int.TryParse(errorMessage, out errorCode))
                {
                    return true;
                }
            }

            // The out value must be assigned on every path, and callers receive 0 when no override
            // is present.
            errorCode = 0;
            return false;
        }

        #endregion

        /// <summary>
        /// Keeps track of the auto-retry context.
        /// </summary>
        private class AutoRetryTracker : IEquatable<AutoRetryTracker>
        {
            #region Constructors and Destructors

            /// <summary>
            /// Initializes a new instance of the <see cref="AutoRetryTracker"/> class.
            /// </summary>
            /// <param name="errorMessage">
            /// The error message representing this instance.
            /// </param>
            public AutoRetryTracker(string errorMessage)
            {
                this.ErrorMessage = errorMessage;
                this.RetryCount = 0;
                this.RetryTimer = new Stopwatch();
                // The timer starts when the message is first seen, so the time limit counts from
                // the first failure, not from the latest retry.
                this.RetryTimer.Start();
            }

            #endregion

            #region Public Properties

            /// <summary>
            /// Gets the error message.
            /// </summary>
            public string ErrorMessage { get; }

            /// <summary>
            /// Gets the retry count.
            /// </summary>
            public int RetryCount { get; set; }

            /// <summary>
            /// Gets the retry timer.
            /// </summary>
            public Stopwatch RetryTimer { get; }

            #endregion

            /// <summary>
            /// Determines whether this instance and another specified <see cref="AutoRetryTracker"/> object have the
            /// same value.
            /// </summary>
            /// <param name="tracker1">
            /// The first <see cref="AutoRetryTracker"/> to compare.
            /// </param>
            /// <param name="tracker2">
            /// The second <see cref="AutoRetryTracker"/> to compare.
            /// </param>
            /// <returns>
            /// <see langword="True"/> if <paramref name="tracker1"/> .Equals(<paramref name="tracker2"/>); Otherwise,
            /// <see langword="false"/>.
            /// </returns>
            public static bool Equals(AutoRetryTracker tracker1, AutoRetryTracker tracker2)
            {
                // The same instance is equal even with a blank message. Otherwise a tracker with a
                // blank message never matches, because of the check below.
                if (ReferenceEquals(tracker1, tracker2))
                {
                    return true;
                }

                if (tracker1 == null || tracker2 == null)
                {
                    return false;
                }

                if (_String.IsBlank(tracker1.ErrorMessage)
                    || _String.IsBlank(tracker2.ErrorMessage))
                {
                    return false;
                }

                return string.Equals(tracker1.ErrorMessage, tracker2.ErrorMessage, System.StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// Determines whether this instance and another specified <see cref="string"/> object have the same
            /// value.
            /// </summary>
            /// <param name="tracker">
            /// The first <see cref="AutoRetryTracker"/> to compare.
            /// </param>
            /// <param name="errorMessage">
            /// The second <see cref="string"/> to compare.
            /// </param>
            /// <returns>
            /// <see langword="true"/> if the value of the <paramref name="tracker"/> .Equals(<paramref name="errorMessage"/>);
            /// Otherwise, <see langword="false"/>.
            /// </returns>
            public static bool Equals(AutoRetryTracker tracker, string errorMessage)
            {
                if (tracker == null || errorMessage == null)
                {
                    return false;
                }

                if (_String.IsBlank(tracker.ErrorMessage)
                    || _String.IsBlank(errorMessage))
                {
                    return false;
                }

                return string.Equals(tracker.ErrorMessage, errorMessage, System.StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// Determines whether this instance and another specified <see cref="AutoRetryTracker"/> object have the
            /// same value.
            /// </summary>
            /// <param name="other">
            /// The <see cref="AutoRetryTracker"/> to compare.
            /// </param>
            /// <returns>
            /// <see langword="true"/> if the value of the <paramref name="other"/> .Equals(<see cref="AutoRetryTracker"/>);
            /// Otherwise, <see langword="false"/>.
            /// </returns>
            public bool Equals(AutoRetryTracker other)
            {
                return Equals(this, other);
            }

            /// <summary>
            /// Determines whether this <see cref="AutoRetryTracker"/> has the same value as a specified
            /// <paramref name="errorMessage"/> object.
            /// </summary>
            /// <param name="errorMessage">
            /// The <paramref name="errorMessage"/> to compare.
            /// </param>
            /// <returns>
            /// <see langword="true"/> if the value of the <paramref name="errorMessage"/> .Equals(<see cref="string"/>);
            /// Otherwise, <see langword="false"/>.
            /// </returns>
            public bool Equals(string errorMessage)
            {
                return Equals(this, errorMessage);
            }

            /// <summary>
            /// Determines whether this instance and a specified object, which must also be a <see cref="AutoRetryTracker"/>
            /// object, have the same value.
            /// </summary>
            /// <param name="obj">
            /// The <see cref="AutoRetryTracker"/> to compare.
            /// </param>
            /// <returns>
            /// <see langword="true"/> if the value of the <paramref name="obj"/> .Equals(<see cref="AutoRetryTracker"/>);
            /// Otherwise, <see langword="false"/>.
            /// </returns>
            public override bool Equals(object obj)
            {
                return Equals(this, obj as AutoRetryTracker);
            }

            /// <summary>
            /// Serves as a hash function for a particular type. <see cref="EqualityComparer{T}"/> is suitable for
            /// use in hashing algorithms and data structures like a hash table.
            /// </summary>
            /// <returns>
            /// A hash code for the current object.
            /// </returns>
            public override int GetHashCode()
            {
                return this.ErrorMessage?.GetHashCode() ?? 0;
            }
        }

        /// <summary>
        /// Keeps track of the number of times certain error messages have happened.
        /// </summary>
        private static List<AutoRetryTracker> RetryTrackers = new List<AutoRetryTracker>();
    }
}
