/*
 * Bindable contract for the AHCI warning page: back and forward commands and its wizard step.
 */
using Bootstrapper.UI;
using System.ComponentModel;
using System.Windows.Input;

namespace Bootstrapper.UI.VROC
{
    public interface IAHCIUninstallWarningViewModel : INotifyPropertyChanged
    {
        ICommand NextPage { get; }

        ICommand PreviousPage { get; }

        IWizardStep Step { get; }
    }
}
