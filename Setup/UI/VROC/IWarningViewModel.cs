/*
 * Describes a bindable wizard page that exposes a warning text, its wizard step, and forward and
 * back commands.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace Bootstrapper.UI.VROC {
    public interface IWarningViewModel: INotifyPropertyChanged {
        ICommand NextPage  {get;}
        ICommand PreviousPage {get;}
        IWizardStep Step {get;}
        string Warning{get;}
    }
}
