namespace Intel.Deployment.Package
{
    /// <summary>
    /// A window that can stand as the wizard's user interface.
    /// </summary>
    public interface IWizardUserInterface
    {
    }
}
