namespace Bootstrapper.UI
{
    /// <summary>
    /// A step of the wizard, shown in its list of steps.
    /// </summary>
    public interface IWizardStep
    {
        string Name { get; }
    }

    /// <summary>
    /// The steps of the setup wizard.
    /// </summary>
    public static class UISteps
    {
        public static IWizardStep Warnings { get; } = new Step("Warnings");

        public static IWizardStep License { get; } = new Step("License");

        public static IWizardStep Install { get; } = new Step("Install");

        public static IWizardStep Finish { get; } = new Step("Finish");

        /// <summary>
        /// Each step is one shared instance, so steps compare by reference. ToString gives the name
        /// where a step is shown without a template.
        /// </summary>
        private sealed class Step : IWizardStep
        {
            public Step(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public override string ToString() => Name;
        }
    }
}
