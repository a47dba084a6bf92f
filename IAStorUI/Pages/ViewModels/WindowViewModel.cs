/*
 * Drives page navigation for the main window, keeping the shown page, a back/next history of page
 * snapshots and the selected hamburger menu entry in step. Navigation enters through
 * ChangePageCommand or ChangeHamburgerPageIndex and ends in ChangeViewModel. ChangeViewModel
 * records the page being left in PagesPath, deactivates pages of the menu group being left and
 * activates the new page. Targets must be in the Pages list filled by InitializePages. Three
 * collection-changed handlers prune history entries that refer to removed controllers, arrays or
 * volumes, and fall back to Home with an error dialog when the shown item itself is gone.
 */
using IAStorUI.Helpers;
using IAStorUI.Pages.ViewModels.Base;
using SSI_Managed;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Resources = L10N.IAStorUI;

namespace IAStorUI.Pages.ViewModels
{
    public class WindowViewModel : BaseViewModel
    {
        /* Backing field for command that changes current page. */
        private ICommand changePageCommand;

        /// <summary>
        /// Lazily created command that forwards an object[] of menu index and Page to
        /// ChangeHamburgerPageIndexHelper.
        /// </summary>
        private ICommand changeSelectedIndexCommand;

        /* Backing field for current page. */
        private IPageViewModel currentPage;

        /// <summary>
        /// The user's position in PagesPath. Back/next enablement and forward-history truncation
        /// are computed from it.
        /// </summary>
        private int currentPageListIndex;

        /// <summary>
        /// Set by ChangeHamburgerPageIndex. While true, ChangeViewModel keeps the forward history
        /// and leaves CurrentPageListIndex unchanged; ChangeViewModel clears it only when it
        /// consumes a pending newPage.
        /// </summary>
        private bool fromNavigationButtons;

        /// <summary>
        /// Pending target set by ChangeHamburgerPageIndex. When non-null, ChangeViewModel shows it
        /// instead of its own argument and then clears it.
        /// </summary>
        private IPageViewModel newPage;

        /// <summary>
        /// The page that was current before the latest switch; reset to null when the history is
        /// cleared.
        /// </summary>
        private IPageViewModel parentPage;

        /// <summary>
        /// Menu group of the shown page as returned by GetSelectedPageIndex, for example 2 for any
        /// page of the volume creation flow.
        /// </summary>
        private int? selectedPageIndex;

        /// <summary>
        /// The menu entry the user picked. It can differ from SelectedPageIndex while a switch is
        /// still pending.
        /// </summary>
        private int? selectedPageIndexForHamburger;

        /// <summary>
        /// While true, ChangeViewModel does not append the page being left to PagesPath; it is
        /// reset after each completed switch.
        /// </summary>
        private bool usedNextButton;

        /// <summary>
        /// Serializes the three collection-changed handlers' edits of PagesPath and
        /// CurrentPageListIndex.
        /// </summary>
        private readonly object pagesUpdateLock = new object();

        /// <summary>
        /// Navigation history. Each PageInformation holds a page with the controller, array and
        /// volume selected at that moment, plus filter state for the Drives and Notifications
        /// pages.
        /// </summary>
        public List<PageInformation> PagesPath { get; } = new List<PageInformation>();

        /// <summary>
        /// SystemDataViewModel is registered in CleanUp. The three subscriptions made here are what
        /// prune the history when hardware objects disappear.
        /// </summary>
        public WindowViewModel(IDialogProvider dialogProvider, StorageManagementBase? storageManagement = null)
        {
            SystemData = new(this, dialogProvider, storageManagement);
            CleanUp.Add(SystemData);

            SystemData.Management.Volumes.CollectionChanged += Volumes_CollectionChanged;
            SystemData.Management.Arrays.CollectionChanged += Arrays_CollectionChanged;
            SystemData.Management.Controllers.CollectionChanged += Controllers_CollectionChanged;
        }

        /// <summary>
        /// Since it is not possible to set flowdirection to RightToLeft on RadioButton objects, FlowDirection variable works as workaround.
        /// </summary>
        public static FlowDirection FlowDirection { get; set; } = FlowDirection.LeftToRight;

        /// <summary>
        /// RightToLeft only for right-to-left UI cultures other than he-IL; a he-IL UI gets
        /// LeftToRight.
        /// </summary>
        public static FlowDirection SetDirectionForHelpSign =>
            CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft && !CultureInfo.CurrentUICulture.Name.Equals("he-IL", StringComparison.OrdinalIgnoreCase)
            ? FlowDirection.RightToLeft
            : FlowDirection.LeftToRight;

        public IPageViewModel About { get; set; }

        public IPageViewModel Advanced { get; set; }

        public IPageViewModel ArrayInformation { get; set; }

        /* Command for changing the page. */
        public ICommand ChangePageCommand => changePageCommand ??= new RelayCommand(p => ChangeViewModel((IPageViewModel)p), p => p is IPageViewModel);

        /// <summary>
        /// Can always execute, but the parameter must be an object[] of int and Page, or the
        /// helper's casts throw.
        /// </summary>
        public ICommand ChangeSelectedIndexCommand => changeSelectedIndexCommand ??= new RelayCommand(ChangeHamburgerPageIndexHelper, p => true);

        public IPageViewModel ConfirmVolumeCreation { get; set; }

        public IPageViewModel ControllerInformation { get; set; }

        public IPageViewFor<CreateVolumeViewModel> CreateVolume { get; set; }

        /* Current page. */
        public IPageViewModel CurrentPage { get => currentPage; set => this.RaiseAndSetIfChanged(ref currentPage, value); }

        public int CurrentPageListIndex { get => currentPageListIndex; set => this.RaiseAndSetIfChanged(ref currentPageListIndex, value); }

        /* All pages. */
        public IPageViewModel Drives { get; set; }

        public IPageViewModel Home { get; set; }

        /// <summary>
        /// Back requires an earlier history position or exactly one history entry, and a shown page
        /// that supports global navigation. For example, index 0 with two entries gives false.
        /// </summary>
        public bool IsBackButtonEnabled => (CurrentPageListIndex > 0 || PagesPath.Count == 1) && CurrentPage != null && CurrentPage.SupportsGlobalNavigation;

        /// <summary>
        /// Next is allowed while entries lie beyond the current position; for example, index 1 of 3
        /// entries gives true.
        /// </summary>
        public bool IsNextButtonEnabled => CurrentPageListIndex < PagesPath.Count - 1;

        public IPageViewModel NewPageViewModel { get => newPage; set => this.RaiseAndSetIfChanged(ref newPage, value); }

        public IPageViewModel Notifications { get; set; }

        /// <summary>
        /// Lookup list for ChangeViewModel; a target missing here leaves CurrentPage null.
        /// </summary>
        public List<IPageViewModel> Pages { get; set; }

        public IPageViewModel ParentPage { get => parentPage; set => this.RaiseAndSetIfChanged(ref parentPage, value); }

        public IPageViewModel Preferences { get; set; }

        public IPageViewModel Scheduler { get; set; }
        public IPageViewModel SelectDrivesToCreateVolume { get; set; }

        public int? SelectedPageIndex { get => selectedPageIndex; set => this.RaiseAndSetIfChanged(ref selectedPageIndex, value); }

        public int? SelectedPageIndexForHamburger { get => selectedPageIndexForHamburger; set => this.RaiseAndSetIfChanged(ref selectedPageIndexForHamburger, value); }

        public SystemDataViewModel SystemData { get; }

        public IPageViewModel SystemReport { get; set; }

        public IPageViewModel VolumeInformation { get; set; }

        /// <summary>
        /// Maps a page to its hamburger menu entry. Detail pages share Home's entry 0 and all
        /// volume creation steps share entry 2, so moving among them is not a change of group. A
        /// null page or an unknown name gives -1.
        /// </summary>
        public static int GetSelectedPageIndex(IPageViewModel viewModel) => viewModel?.Name switch
        {
            Page.Home => 0,

            Page.ControllerInformation or
            Page.ArrayInformation or
            Page.VolumeInformation => 0,

            Page.Drives => 1,

            Page.CreateVolume or
            Page.SelectDrivesToCreateVolume or
            Page.Advanced or
            Page.ConfirmVolumeCreation => 2,

            Page.Notifications => 3,

            Page.Preferences => 4,

            Page.Scheduler => 5,

            Page.SystemReport => 6,

            Page.About => 7,

            _ => -1,
        };

        /// <summary>
        /// Returns early when the target is already shown. Otherwise it stores the target and the
        /// flags before deciding whether to switch.
        /// </summary>
        public void ChangeHamburgerPageIndex(int newSelectedHamburgerIndex, IPageViewModel newViewModel, bool fromNavigationButton = false, bool nextButtonUsed = false)
        {
            if (CurrentPage == newViewModel)
            {
                return;
            }

            NewPageViewModel = newViewModel;
            fromNavigationButtons = fromNavigationButton;
            usedNextButton = nextButtonUsed;
            SelectedPageIndexForHamburger = newSelectedHamburgerIndex;
            // Switches at once only when the request comes from navigation buttons or the picked
            // entry equals SelectedPageIndex. Otherwise the target stays pending in
            // NewPageViewModel, and the next ChangeViewModel call shows it instead of its own
            // argument.
            if (NewPageViewModel != null && ((fromNavigationButtons && SelectedPageIndexForHamburger != SelectedPageIndex) || SelectedPageIndexForHamburger == SelectedPageIndex))
            {
                ChangeViewModel(NewPageViewModel);
            }
        }

        /// <summary>
        /// Switches to viewModel while keeping the history, the menu group and the activation flags
        /// consistent.
        /// </summary>
        public void ChangeViewModel(IPageViewModel viewModel)
        {
            _ = viewModel ?? throw new ArgumentNullException(nameof(viewModel));

            // A fresh navigation discards forward history; for example, with 4 entries and index
            // 1, entries 2 and 3 are removed. Button-driven moves keep it so that Next can return.
            if (!fromNavigationButtons && CurrentPageListIndex + 1 <= PagesPath.Count - 1)
            {
                PagesPath.RemoveRange(CurrentPageListIndex + 1, PagesPath.Count - CurrentPageListIndex - 1);
            }

            // Before InitializePages sets CurrentPage there is nothing to record or leave, so the
            // call ends here.
            if (CurrentPage == null)
            {
                return;
            }

            // The page being left is recorded only at the end of the history. For example, from
            // Home with an empty history, going to Drives records Home at index 0. Then going to
            // Notifications records Drives at index 1.
            if (PagesPath.Count == 0 ||
                PagesPath.Count - 1 == CurrentPageListIndex)
            {
                // The snapshot keeps the selected controller, array and volume, so the entry
                // refers to the same objects later.
                var pageInformation = new PageInformation(CurrentPage, SystemData.CurrentController, SystemData.CurrentArray, SystemData.CurrentVolume);
                if (CurrentPage == Drives)
                {
                    pageInformation.AssignFilterInformation(SystemData.DrivesSearcher.SearchText, SystemData.DrivesSearcher.ControllerType);
                }

                if (CurrentPage == Notifications)
                {
                    pageInformation.AssignFilterInformation(SystemData.NotificationsSearcher.SearchText);
                    pageInformation.ShowErrors = SystemData.NotificationsSearcher.ErrorsEnabled;
                    pageInformation.ShowWarnings = SystemData.NotificationsSearcher.WarningsEnabled;
                    pageInformation.ShowInfo = SystemData.NotificationsSearcher.InfoEnabled;
                }

                // Skips a duplicate of the last entry, and skips recording entirely after a Next
                // move.
                if ((!PagesPath.Any() || !PagesPath.Last().PageViewModel.Equals(pageInformation.PageViewModel)) && !usedNextButton)
                {
                    PagesPath.Add(pageInformation);
                }

                if (!fromNavigationButtons)
                {
                    CurrentPageListIndex = PagesPath.Count - 1;
                }
            }

            // ParentPage takes the page being left, and previousSelectedIndex is its menu group.
            SelectedPageIndex = GetSelectedPageIndex(viewModel);
            ParentPage = CurrentPage;
            int previousSelectedIndex = GetSelectedPageIndex(ParentPage);

            // Only a change of menu group deactivates pages: the page left, then the history
            // entries before the last one, walking back while they belong to that same group.
            if (ParentPage != null && previousSelectedIndex != SelectedPageIndex)
            {
                ParentPage.Deactivate();
                ParentPage.IsActivated = false;
                // Starts at Count - 2 because the last entry is normally the page just left, which
                // was deactivated above.
                for (int i = PagesPath.Count - 2; i >= 0 && GetSelectedPageIndex(PagesPath[i].PageViewModel) == previousSelectedIndex; i--)
                {
                    IPageViewModel page = PagesPath[i].PageViewModel;
                    // CreateVolume is not deactivated a second time when it is both the page left
                    // and this entry, but it is still marked inactive.
                    if (page != CreateVolume || ParentPage != CreateVolume)
                    {
                        page.Deactivate();
                    }

                    page.IsActivated = false;
                }

                // Leaving a group from a page without global navigation drops the whole history.
                if (!ParentPage.SupportsGlobalNavigation)
                {
                    ClearPages();
                }
            }

            // A pending newPage takes priority over the argument; consuming it also clears
            // fromNavigationButtons.
            if (newPage == null || (fromNavigationButtons && newPage == null))
            {
                CurrentPage = Pages?.FirstOrDefault(vm => vm == viewModel);
            }
            else
            {
                CurrentPage = Pages?.FirstOrDefault(vm => vm == newPage);
                newPage = null;
                fromNavigationButtons = false;
            }

            // A target not found in Pages leaves CurrentPage null and skips activation.
            if (CurrentPage == null)
            {
                return;
            }

            usedNextButton = false;
            this.RaisePropertyChanged(nameof(IsBackButtonEnabled));
            this.RaisePropertyChanged(nameof(IsNextButtonEnabled));

            // Activates on a change of group, or when the page is marked inactive. Moving within
            // one group therefore does not reactivate an active page.
            if (GetSelectedPageIndex(CurrentPage) != previousSelectedIndex || !CurrentPage.IsActivated)
            {
                CurrentPage.Activate();
                CurrentPage.IsActivated = true;
            }
        }

        /// <summary>
        /// Must run after every page property is assigned, because the list holds the references
        /// present at this moment. Home becomes current here without Activate being called.
        /// </summary>
        public void InitializePages()
        {
            Pages = new()
            {
                Home,
                Advanced,
                ControllerInformation,
                CreateVolume,
                Drives,
                Notifications,
                Preferences,
                Scheduler,
                ArrayInformation,
                VolumeInformation,
                SelectDrivesToCreateVolume,
                ConfirmVolumeCreation,
                SystemReport,
                About
            };

            CurrentPage = Home;

            SelectedPageIndex = GetSelectedPageIndex(CurrentPage);
            SelectedPageIndexForHamburger = 0;
        }

        /// <summary>
        /// Only removals and resets can invalidate history entries.
        /// </summary>
        private void Arrays_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Remove && e.Action != NotifyCollectionChangedAction.Reset)
            {
                return;
            }

            bool displayErrorMessage = false;
            lock (pagesUpdateLock)
            {
                // An event without OldItems is ignored.
                if (e.OldItems is null)
                {
                    return;
                }

                // Each removed pair is handled on its own by locating the first ArrayInformation
                // history entry for the removed Id.
                foreach (KeyValuePair<SSI_Managed.Guid, SSI_Managed.Array> item in e.OldItems)
                {
                    int pageIndex = -1;
                    var deletedArrayId = item.Key;
                    for (int i = 0; i < PagesPath.Count; i++)
                    {
                        PageInformation page = PagesPath[i];
                        if (page.PageViewModel.Name == Page.ArrayInformation &&
                            page.CurrentArrayViewModel.Model.Id.Equals(deletedArrayId))
                        {
                            pageIndex = i;
                            break;
                        }
                    }

                    // Without a matching entry, an error is due only if the array page is
                    // currently showing that array.
                    if (pageIndex < 0)
                    {
                        if (CurrentPage == ArrayInformation &&
                            SystemData.CurrentArray != null &&
                            SystemData.CurrentArray.Model.Id.Equals(deletedArrayId))
                        {
                            displayErrorMessage = true;
                        }
                    }
                    else
                    {
                        // The entry sits at the current position while the array page shows a
                        // removed array. The history is left for the reset below, and the next
                        // item is processed.
                        if (CurrentPage == ArrayInformation &&
                            ((SystemData.CurrentArray != null &&
                              SystemData.CurrentArray.Model.Id.Equals(deletedArrayId)) ||
                             !SystemData.AvailableArrays.Any(array => array.Model.Id.Equals(deletedArrayId))) &&
                            pageIndex == CurrentPageListIndex)
                        {
                            displayErrorMessage = true;
                            continue;
                        }

                        // Otherwise all history up to and including the entry is dropped and the
                        // index is shifted. For example, with 5 entries and index 4, a match at 1
                        // removes 2 entries and gives index 2; a match at or past the index clamps
                        // to 0.
                        PagesPath.RemoveRange(0, pageIndex + 1);
                        CurrentPageListIndex = Math.Max(0, CurrentPageListIndex - pageIndex - 1);
                        this.RaisePropertyChanged(nameof(IsBackButtonEnabled));
                        this.RaisePropertyChanged(nameof(IsNextButtonEnabled));
                    }
                }
            }

            // Runs after the lock is released, through the dispatcher. Once the error dialog
            // completes, it returns to Home, empties the history and marks the current array
            // invalid.
            if (displayErrorMessage)
            {
                CurrentDispatcher.Invoke(async () =>
                {
                    await SystemData.DialogProvider.ShowErrorDialogAsync(Resources.U_8_0_165);
                    ChangeViewModel(Home);
                    PagesPath.Clear();
                    CurrentPageListIndex = 0;
                    this.RaisePropertyChanged(nameof(IsBackButtonEnabled));
                    this.RaisePropertyChanged(nameof(IsNextButtonEnabled));
                    SystemData.IsCurrentArrayValid = false;
                });
            }
        }

        /// <summary>
        /// An unmapped Page yields a null target, so only SelectedPageIndexForHamburger changes.
        /// </summary>
        private void ChangeHamburgerPageIndexHelper(object newProperties)
        {
            var casted = newProperties as object[];
            ChangeHamburgerPageIndex((int)casted[0], GetSelectedPageViewModel((Page)casted[1]));
        }

        /// <summary>
        /// Resets the history to empty and forgets the previous page.
        /// </summary>
        private void ClearPages()
        {
            PagesPath.Clear();
            CurrentPageListIndex = 0;
            ParentPage = null;
        }

        /// <summary>
        /// Applies the same pruning as the arrays handler, keyed by controller DeviceId on
        /// ControllerInformation entries. Its fallback sets no validity flag.
        /// </summary>
        private void Controllers_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Remove && e.Action != NotifyCollectionChangedAction.Reset)
            {
                return;
            }

            bool displayErrorMessage = false;
            lock (pagesUpdateLock)
            {
                if (e.OldItems is null)
                {
                    return;
                }

                foreach (KeyValuePair<ushort, Controller> item in e.OldItems)
                {
                    int pageIndex = -1;
                    var deletedControllerDeviceId = item.Key;
                    for (int i = 0; i < PagesPath.Count; i++)
                    {
                        PageInformation page = PagesPath[i];
                        if (page.PageViewModel.Name == Page.ControllerInformation &&
                            page.CurrentControllerViewModel.Model.DeviceId.Equals(deletedControllerDeviceId))
                        {
                            pageIndex = i;
                            break;
                        }
                    }

                    if (pageIndex < 0)
                    {
                        if (CurrentPage == ControllerInformation &&
                            SystemData.CurrentController != null &&
                            SystemData.CurrentController.Model.DeviceId.Equals(deletedControllerDeviceId))
                        {
                            displayErrorMessage = true;
                        }
                    }
                    else
                    {
                        if (CurrentPage == ControllerInformation &&
                            ((SystemData.CurrentController != null &&
                              SystemData.CurrentController.Model.DeviceId.Equals(deletedControllerDeviceId)) ||
                             !SystemData.AvailableControllers.Any(controller =>
                                 controller.Model.DeviceId.Equals(deletedControllerDeviceId))) &&
                            pageIndex == CurrentPageListIndex)
                        {
                            displayErrorMessage = true;
                            continue;
                        }

                        PagesPath.RemoveRange(0, pageIndex + 1);
                        CurrentPageListIndex = Math.Max(0, CurrentPageListIndex - pageIndex - 1);
                        this.RaisePropertyChanged(nameof(IsBackButtonEnabled));
                        this.RaisePropertyChanged(nameof(IsNextButtonEnabled));
                    }
                }
            }

            if (displayErrorMessage)
            {
                CurrentDispatcher.Invoke(async () =>
                {
                    await SystemData.DialogProvider.ShowErrorDialogAsync(Resources.U_8_0_165);
                    ChangeViewModel(Home);
                    PagesPath.Clear();
                    CurrentPageListIndex = 0;
                    this.RaisePropertyChanged(nameof(IsBackButtonEnabled));
                    this.RaisePropertyChanged(nameof(IsNextButtonEnabled));
                });
            }
        }

        /// <summary>
        /// Reverse lookup from a Page value to the page property; null or an unknown value gives
        /// null.
        /// </summary>
        private IPageViewModel GetSelectedPageViewModel(Page? viewModel) => viewModel switch
        {
            Page.Home => Home,
            Page.ControllerInformation => ControllerInformation,
            Page.ArrayInformation => ArrayInformation,
            Page.VolumeInformation => VolumeInformation,
            Page.Drives => Drives,
            Page.CreateVolume => CreateVolume,
            Page.SelectDrivesToCreateVolume => SelectDrivesToCreateVolume,
            Page.Advanced => Advanced,
            Page.ConfirmVolumeCreation => ConfirmVolumeCreation,
            Page.Notifications => Notifications,
            Page.Preferences => Preferences,
            Page.Scheduler => Scheduler,
            Page.SystemReport => SystemReport,
            Page.About => About,
            _ => null
        };

        /// <summary>
        /// Applies the same pruning for VolumeInformation entries keyed by volume Id. Its fallback
        /// shows its own message and marks the current volume invalid.
        /// </summary>
        private void Volumes_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Remove && e.Action != NotifyCollectionChangedAction.Reset)
            {
                return;
            }

            bool displayErrorMessage = false;
            lock (pagesUpdateLock)
            {
                if (e.OldItems is null)
                {
                    return;
                }

                foreach (KeyValuePair<SSI_Managed.Guid, Volume> item in e.OldItems)
                {
                    int pageIndex = -1;
                    var deletedVolumeId = item.Key;
                    for (int i = 0; i < PagesPath.Count; i++)
                    {
                        PageInformation page = PagesPath[i];
                        if (page.PageViewModel.Name == Page.VolumeInformation &&
                            page.CurrentVolumeViewModel.Model.Id.Equals(deletedVolumeId))
                        {
                            pageIndex = i;
                            break;
                        }
                    }

                    if (pageIndex < 0)
                    {
                        if (CurrentPage == VolumeInformation &&
                            SystemData.CurrentVolume != null &&
                            SystemData.CurrentVolume.Model.Id.Equals(deletedVolumeId))
                        {
                            displayErrorMessage = true;
                        }
                    }
                    else
                    {
                        if (CurrentPage == VolumeInformation &&
                            ((SystemData.CurrentVolume != null &&
                              SystemData.CurrentVolume.Model.Id.Equals(deletedVolumeId)) ||
                             !SystemData.AvailableVolumes.Any(volume => volume.Model.Id.Equals(deletedVolumeId))) &&
                            pageIndex == CurrentPageListIndex)
                        {
                            displayErrorMessage = true;
                            continue;
                        }

                        // For example, with 3 entries, index 2 and a match at 0, one entry is
                        // removed and the index becomes 1.
                        PagesPath.RemoveRange(0, pageIndex + 1);
                        CurrentPageListIndex = Math.Max(0, CurrentPageListIndex - pageIndex - 1);
                        this.RaisePropertyChanged(nameof(IsBackButtonEnabled));
                        this.RaisePropertyChanged(nameof(IsNextButtonEnabled));
                    }
                }
            }

            if (displayErrorMessage)
            {
                CurrentDispatcher.Invoke(async () =>
                {
                    await SystemData.DialogProvider.ShowErrorDialogAsync(Resources.U_8_0_164);
                    ChangeViewModel(Home);
                    PagesPath.Clear();
                    CurrentPageListIndex = 0;
                    this.RaisePropertyChanged(nameof(IsBackButtonEnabled));
                    this.RaisePropertyChanged(nameof(IsNextButtonEnabled));
                    SystemData.IsCurrentVolumeValid = false;
                });
            }
        }
    }
}
