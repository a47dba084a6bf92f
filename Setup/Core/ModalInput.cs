namespace Bootstrapper.Core
{
    using Intel.Deployment.Package;

    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    using ErrorEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs;

    /// <summary>
    /// Defines the input modal to display to the user.
    /// </summary>
    public class ModalInput : IModalInput
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ModalInput"/> class.
        /// </summary>
        /// <param name="args">
        /// The error event arguments.
        /// </param>
        internal ModalInput(ErrorEventArgs args)
        {
            this.Message = args.ErrorMessage;

            // Every button starts hidden. A value of 0 or of 7 to 15 reaches the default case and
            // leaves no button shown, with only a log entry recording it.
            this.DisplayOkButton = false;
            this.DisplayYesButton = false;
            this.DisplayNoButton = false;
            this.DisplayRetryButton = false;
            this.DisplayAbortButton = false;
            this.DisplayIgnoreButton = false;
            this.DisplayCancelButton = false;

            // Only the low four bits of UIHint select the button set, and higher bits are ignored
            // here. For example, a hint of 0x24 gives 0x24 & 15 = 4, which shows Yes and No.
            var buttonFlags = args.UIHint & 15;
            switch (buttonFlags)
            {
                case 1:
                    this.DisplayOkButton = this.DisplayCancelButton = true;
                    break;
                // Value 6 shows the same Retry, Abort and Ignore set as value 2.
                case 6:
                case 2:
                    this.DisplayRetryButton = this.DisplayAbortButton = this.DisplayIgnoreButton = true;
                    break;
                case 3:
                    this.DisplayYesButton = this.DisplayNoButton = this.DisplayCancelButton = true;
                    break;
                case 4:
                    this.DisplayYesButton = this.DisplayNoButton = true;
                    break;
                case 5:
                    this.DisplayRetryButton = this.DisplayCancelButton = true;
                    break;
                default:
                    Log.WriteException("Unsupported modal UI input arguments. UIHint flags: {0}", buttonFlags);
                    break;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the message to display to the user.
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// Gets a value indicating whether to display the Ok button.
        /// </summary>
        public bool DisplayOkButton { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to display the Yes button.
        /// </summary>
        public bool DisplayYesButton { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to display the No button.
        /// </summary>
        public bool DisplayNoButton { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to display the Retry button.
        /// </summary>
        public bool DisplayRetryButton { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to display the Abort button.
        /// </summary>
        public bool DisplayAbortButton { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to display the Ignore button.
        /// </summary>
        public bool DisplayIgnoreButton { get; private set; }

        /// <summary>
        /// Gets a value indicating whether to display the Cancel button.
        /// </summary>
        public bool DisplayCancelButton { get; private set; }

        /// <summary>
        /// Gets or sets the result the Bootstrapper should take as a result of the user clicking a button in the UI.
        /// </summary>
        public Result ReturnResult { get; set; }

        #endregion

        /// <summary>
        /// Retry is allowed exactly when the Retry button is shown, which happens for values 2, 5
        /// and 6.
        /// </summary>
        internal bool IsRetryAllowed => this.DisplayRetryButton;

        /// <summary>
        /// Determines if the <see cref="ErrorEventArgs"/> dictates that user input is requested.
        /// </summary>
        /// <param name="e">
        /// The <see cref="ErrorEventArgs"/> to determine.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if input is requested; Otherwise, <see langword="false"/>.
        /// </returns>
        internal static bool IsUserInputRequested(ErrorEventArgs e)
        {
            // This accepts the same range, 1 to 6, that the constructor maps to buttons. If a case
            // is added there, this bound must move with it.
            var buttonFlags = e.UIHint & 15;
            return buttonFlags > 0
                   && buttonFlags < 7;
        }
    }
}
