/*
 * View model exposing the bundle as IVROCBundle and a command that opens a store page through the
 * shell, with IsOpeningStore true while the launch runs.
 */
using AsyncAwaitBestPractices.MVVM;
using Intel.Deployment.Package;
using Prism.Events;
using System;

namespace Bootstrapper.UI.VROC
{
    public class RemoveUWPAppViewModel : BaseViewModel
    {
        public RemoveUWPAppViewModel(IBundle bundle, IEventAggregator eventAggregator, IResources resources, IWizard wizard) : base(bundle, eventAggregator, resources, wizard)
        {
            // The as cast yields null, not an exception, when the bundle is not an IVROCBundle.
            VROCBundle = bundle as IVROCBundle;
            OpenStoreCommand = new AsyncCommand(async () =>
            {
                IsOpeningStore = true;
                await Helpers.LaunchUrl(AppStoreLink);
                // LaunchUrl catches its own failures, so the flag is cleared after a failed launch
                // too.
                IsOpeningStore = false;
            });
        }

        readonly string AppStoreLink = "ms-windows-store://pdp/?ProductId=9NKZ23F1NFKV";

        bool isOpeningStore;
        public bool IsOpeningStore
        {
            get => isOpeningStore;
            set => SetProperty(ref isOpeningStore, value);
        }

        public System.Windows.Input.ICommand OpenStoreCommand { get; }

        public virtual IWizardStep Step => UISteps.Install;

        public IVROCBundle VROCBundle { get; }
    }
}
