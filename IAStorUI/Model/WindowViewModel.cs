/*
 * Runs window navigation across a fixed set of page view models grouped into hamburger-menu
 * groups. ChangeViewModel is the single switching path: it trims forward history, records the page
 * being left in PagesPath together with the current controller, array and volume selection,
 * deactivates pages of a group being left, and activates the new page. ChangeHamburgerPageIndex
 * and the two commands feed into it, using private flags that ChangeViewModel reads and then
 * resets. Handlers on the volume, array and controller collections prune PagesPath under a lock
 * when items are removed. If the item on screen is gone, they show an error on the dispatcher and
 * return Home. InitializePages must run after the page properties are assigned and before any
 * navigation.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ReactiveUI;

#endregion

namespace IAStorUI.Model
{
    public class WindowViewModel : BaseViewModel
    {
        #region Fields and Constructor

        /// <summary>
        /// Both commands are created lazily on first read of their properties and then reused.
        /// </summary>
        private ICommand changePageCommand;
        private ICommand changeSelectedIndexCommand;

        private IPageViewModel currentPage;
        /// <summary>
        /// Position of the displayed page within PagesPath. Back and Next move it, and
        /// ChangeViewModel sets it to the last entry after recording a page.
        /// </summary>
        private int currentPageListIndex;

        /// <summary>
        /// Set by ChangeHamburgerPageIndex. While true, ChangeViewModel keeps the forward history
        /// and leaves CurrentPageListIndex for the caller to manage. It is reset only when a
        /// pending page is displayed.
        /// </summary>
        private bool fromNavigationButtons;

        /// <summary>
        /// Pending target stored by ChangeHamburgerPageIndex. When non-null, ChangeViewModel
        /// displays it instead of its own argument and then clears it.
        /// </summary>
        private IPageViewModel newPage;
        private IPageViewModel parentPage;

        /// <summary>
        /// Hamburger group of the page currently shown, as computed by GetSelectedPageIndex. The
        /// field below is the group that was last requested, which may differ until navigation
        /// happens.
        /// </summary>
        private int? selectedPageIndex;
        private int? selectedPageIndexForHamburger;

        /// <summary>
        /// When true, ChangeViewModel does not append the page being left to PagesPath. It is
        /// cleared after any successful page display.
        /// </summary>
        private bool usedNextButton;

        /// <summary>
        /// Object used for ensuring that multiple threads don't change
        /// the <see cref="PagesPath"/> at the same time, which would produce an
        /// inconsistent state.
        /// </summary>
        private readonly object pagesUpdateLock = new object();

        /// <summary>
        /// storageManagement may be null, and it is passed straight to SystemDataViewModel. The
        /// three collection subscriptions made here are removed again in Dispose.
        /// </summary>
        public WindowViewModel(IDialogProvider dialogProvider, SSI_Managed.StorageManagementBase storageManagement = null)
        {
            SystemData = new SystemDataViewModel(this, dialogProvider, storageManagement);
            CleanUp.Add(SystemData);

            SystemData.Management.Volumes.CollectionChanged += Volumes_CollectionChanged;
            SystemData.Management.Arrays.CollectionChanged += Arrays_CollectionChanged;
            SystemData.Management.Controllers.CollectionChanged += Controllers_CollectionChanged;
        }

        #endregion

        #region Properties

        public static FlowDirection FlowDirection { get; set; }

        /// <summary>
        /// Right-to-left UI cultures get RightToLeft, except Hebrew (he-IL), which is forced to
        /// LeftToRight. Example: ar-SA gives RightToLeft, while he-IL and en-US give LeftToRight.
        /// </summary>
        public static FlowDirection SetDirectionForHelpSign
        {
            get
            {
                var currentCulture = System.Globalization.CultureInfo.CurrentUICulture;

                return currentCulture.TextInfo.IsRightToLeft && !currentCulture.Name.Equals("he-IL", StringComparison.OrdinalIgnoreCase)
                           ? FlowDirection.RightToLeft
                           : FlowDirection.LeftToRight;
            }
        }

        public IPageViewModel About { get; set; }

        public IPageViewModel Advanced { get; set; }

        public IPageViewModel ArrayInformation { get; set; }

        /// <summary>
        /// Can execute only when the parameter is an IPageViewModel. It calls ChangeViewModel
        /// directly, so the private navigation flags keep whatever values the previous call left.
        /// </summary>
        public ICommand ChangePageCommand => changePageCommand ?? (changePageCommand = new RelayCommand(p => ChangeViewModel((IPageViewModel)p),
                                                                                                        p => p is IPageViewModel));

        /// <summary>
        /// Always executable. Its parameter must be an object[] holding a group index and a Page
        /// value (see ChangeHamburgerPageIndexHelper).
        /// </summary>
        public ICommand ChangeSelectedIndexCommand => changeSelectedIndexCommand ?? (changeSelectedIndexCommand = new RelayCommand(ChangeHamburgerPageIndexHelper,
                                                                                                                                   p => true));

        public IPageViewModel ConfirmVolumeCreation { get; set; }

        public IPageViewModel ControllerInformation { get; set; }

        public IPageViewFor<CreateVolumeViewModel> CreateVolume { get; set; }

        public IPageViewModel CurrentPage
        {
            get => currentPage;
            set => this.RaiseAndSetIfChanged(ref currentPage, value);
        }

        public int CurrentPageListIndex
        {
            get => currentPageListIndex;
            set => this.RaiseAndSetIfChanged(ref currentPageListIndex, value);
        }

        public IPageViewModel Drives { get; set; }

        public IPageViewModel Home { get; set; }

        /// <summary>
        /// Example: with index 0 and one recorded entry, Back is enabled if the current page
        /// supports global navigation. With index 0 and zero or two or more entries, it is
        /// disabled.
        /// </summary>
        public bool IsBackButtonEnabled => (CurrentPageListIndex > 0 || PagesPath.Count == 1) && CurrentPage != null &&
                                           CurrentPage.SupportsGlobalNavigation;

        /// <summary>
        /// Example: 3 entries at index 1 gives true, and index 2 gives false. An empty path at
        /// index 0 gives false, because 0 &lt; -1 does not hold.
        /// </summary>
        public bool IsNextButtonEnabled => CurrentPageListIndex < PagesPath.Count - 1;

        public IPageViewModel NewPageViewModel
        {
            get => newPage;
            set => this.RaiseAndSetIfChanged(ref newPage, value);
        }

        public IPageViewModel Notifications { get; set; }

        /// <summary>
        /// ChangeViewModel finds the page to display by reference in this list. If the list is null
        /// or lacks the target, CurrentPage becomes null.
        /// </summary>
        public List<IPageViewModel> Pages { get; set; }

        public IPageViewModel ParentPage
        {
            get => parentPage;
            set => this.RaiseAndSetIfChanged(ref parentPage, value);
        }

        /// <summary>
        /// Navigation history used by the Back and Next buttons. Each entry holds a page and the
        /// selection context that was current when the page was left.
        /// </summary>
        public List<PageInformation> PagesPath { get; } = [];

        public IPageViewModel Preferences { get; set; }

        public IPageViewModel Scheduler { get; set; }

        public IPageViewModel SelectDrivesToCreateVolume { get; set; }

        public int? SelectedPageIndex
        {
            get => selectedPageIndex;
            set => this.RaiseAndSetIfChanged(ref selectedPageIndex, value);
        }

        public int? SelectedPageIndexForHamburger
        {
            get => selectedPageIndexForHamburger;
            set => this.RaiseAndSetIfChanged(ref selectedPageIndexForHamburger, value);
        }

        public SystemDataViewModel SystemData { get; }

        public IPageViewModel SystemReport { get; set; }

        public IPageViewModel VolumeInformation { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Maps a page to its hamburger group. Home and the three information pages share group 0,
        /// and the volume-creation pages share group 2. Null or an unlisted name gives -1.
        /// </summary>
        public static int GetSelectedPageIndex(IPageViewModel viewModel)
        {
            if (viewModel is null)
            {
                return -1;
            }

            switch (viewModel.Name)
            {
                case Page.Home:
                case Page.ControllerInformation:
                case Page.ArrayInformation:
                case Page.VolumeInformation:
                    return 0;
                case Page.Drives:
                    return 1;
                case Page.CreateVolume:
                case Page.SelectDrivesToCreateVolume:
                case Page.Advanced:
                case Page.ConfirmVolumeCreation:
                    return 2;
                case Page.Notifications:
                    return 3;
                case Page.Preferences:
                    return 4;
                case Page.Scheduler:
                    return 5;
                case Page.SystemReport:
                    return 6;
                case Page.About:
                    return 7;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Stores the target and flags, then navigates only when the page is non-null and either
        /// the call comes from the navigation buttons or the requested group equals the group
        /// shown. In effect the test is fromNavigationButton || same group. Example: a menu call
        /// asking for group 3 while group 0 is shown stores the pending page without calling
        /// ChangeViewModel. An early return on the current page leaves all flags untouched.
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

            if (NewPageViewModel is not null && ((fromNavigationButtons && SelectedPageIndexForHamburger != SelectedPageIndex) ||
                                                 (SelectedPageIndexForHamburger == SelectedPageIndex)))
            {
                ChangeViewModel(NewPageViewModel);
            }
        }

        public void ChangeViewModel(IPageViewModel viewModel)
        {
            #region Reset the forward indexes

            // Checked before any state is touched, so a null argument changes nothing.
            if (viewModel is null)
            {
                throw new ArgumentNullException(nameof(viewModel));
            }

            // A normal navigation discards the forward history. Example: 5 entries at index 2
            // removes indexes 3 and 4, leaving 3 entries.
            if (!fromNavigationButtons && CurrentPageListIndex + 1 <= PagesPath.Count - 1)
            {
                PagesPath.RemoveRange(CurrentPageListIndex + 1, PagesPath.Count - CurrentPageListIndex - 1);
            }

            // With no page shown yet, the call stops after trimming and displays nothing. The
            // first page therefore comes from InitializePages, which sets CurrentPage directly.
            if (CurrentPage is null)
            {
                return;
            }

            #endregion Reset the forward indexes

            #region Save page information

            // Add the information to the path, except for when the current view is the most recent
            // of the path (except the instance when the CurrentPageListIndex is -1) or when the CurrentPage added has the same viewModel as the
            // ImPageViewModel already in the path.
            //If there is already a pageInformation with the current viewModel page inside the PagesPath, don't add that viewModel again.

            if (PagesPath.Count == 0 || PagesPath.Count - 1 == CurrentPageListIndex)
            {
                // A page is recorded only when the path is empty or the index sits on its last
                // entry. The snapshot keeps the controller, array and volume selected at the
                // moment of leaving.
                var pageInfo = new PageInformation(CurrentPage, SystemData.CurrentController, SystemData.CurrentArray, SystemData.CurrentVolume);

                // Drives also keeps its search text and controller-type filter, so returning
                // through history can restore them.
                if (CurrentPage == Drives)
                {
                    pageInfo.AssignFilterInformation(SystemData.DrivesSearcher.SearchText, SystemData.DrivesSearcher.ControllerType);
                }

                // Notifications keeps its search text and the three severity toggles. The
                // controller-type slot is filled with an empty string.
                if (CurrentPage == Notifications)
                {
                    pageInfo.AssignFilterInformation(SystemData.NotificationsSearcher.SearchText, string.Empty);
                    pageInfo.ShowErrors = SystemData.NotificationsSearcher.ErrorsEnabled;
                    pageInfo.ShowWarnings = SystemData.NotificationsSearcher.WarningsEnabled;
                    pageInfo.ShowInfo = SystemData.NotificationsSearcher.InfoEnabled;
                }

                // Appends only when the last entry is a different page and Next was not used. This
                // prevents the same page from appearing twice in a row.
                if ((!PagesPath.Any() || (PagesPath.Any() && (!PagesPath.Last().PageViewModel.Equals(pageInfo.PageViewModel)))) && !usedNextButton)
                {
                    PagesPath.Add(pageInfo);
                }


                // Button-driven moves leave the index where the Back or Next logic put it, and
                // every other move points it at the newest entry.
                if (!fromNavigationButtons)
                {
                    CurrentPageListIndex = PagesPath.Count - 1;
                }
            }

            #endregion Save page information

            // SelectedPageIndex takes the group of the requested argument, even when a pending
            // page is displayed later. ParentPage becomes the page being left.
            SelectedPageIndex = GetSelectedPageIndex(viewModel);
            ParentPage = CurrentPage;

            #region Clear Navigation Pages

            var parentPageHamburgerIndex = GetSelectedPageIndex(ParentPage);

            // Deactivation happens only when the move crosses to another hamburger group. Moves
            // within a group keep the earlier pages active.
            if (ParentPage != null && parentPageHamburgerIndex != SelectedPageIndex)
            {
                ParentPage.Deactivate();
                ParentPage.IsActivated = false;

                // Walks backward from the second-to-last entry while entries belong to the group
                // being left. Example: for the path [Home, Drives, CreateVolume, SelectDrives],
                // leaving group 2 visits CreateVolume and stops at Drives (group 1).
                for (var i = PagesPath.Count - 2; i >= 0 && GetSelectedPageIndex(PagesPath[i].PageViewModel) == parentPageHamburgerIndex; i--)
                {
                    // If moving to the CreateVolume page, the ParentPage can only be Drives or it's own page (Fix for US11013).
                    var preceedingPage = PagesPath[i].PageViewModel;

                    // A CreateVolume entry is only marked inactive, not deactivated, when the page
                    // being left is CreateVolume itself.
                    if (preceedingPage != CreateVolume || ParentPage != CreateVolume)
                    {
                        preceedingPage.Deactivate();
                    }

                    preceedingPage.IsActivated = false;
                }

                // Clear PagesPath when moving to a new hamburger group or when the Parent page doesn't support the global navigation. 
                if (!ParentPage.SupportsGlobalNavigation)
                {
                    // This also sets ParentPage to null, so the history starts over from the next
                    // recorded page.
                    ClearPages();
                }
            }

            #endregion Clear Navigation Pages

            #region Display correct page

            // The second clause is already covered by the first, so the test is simply whether a
            // pending page exists. Without one, the argument is displayed. Otherwise the pending
            // page is displayed and the pending state is reset.
            if (newPage is null || (fromNavigationButtons && newPage is null))
            {
                CurrentPage = Pages?.FirstOrDefault(vm => vm == viewModel);
            }
            else
            {
                CurrentPage = Pages?.FirstOrDefault(vm => vm == NewPageViewModel);
                // The backing field is written directly, so no change notification is raised for
                // NewPageViewModel.
                newPage = null;
                fromNavigationButtons = false;
            }

            #endregion Display correct page

            // A target missing from Pages ends here with CurrentPage null. usedNextButton stays
            // set, and the button states are not refreshed.
            if (CurrentPage is null)
            {
                return;
            }

            usedNextButton = false;
            this.RaisePropertyChanged(nameof(IsBackButtonEnabled));
            this.RaisePropertyChanged(nameof(IsNextButtonEnabled));

            // Within the same group, an already activated page is not activated again. After a
            // group change, the indexes differ and Activate always runs.
            if (parentPageHamburgerIndex == GetSelectedPageIndex(CurrentPage) && CurrentPage.IsActivated)
            {
                return;
            }

            CurrentPage.Activate();
            CurrentPage.IsActivated = true;
        }

        /// <summary>
        /// The list captures the page references held at this moment, so later reassignment of a
        /// page property is not seen by ChangeViewModel. Home is set as current without
        /// ChangeViewModel, so no history entry is made and Activate is not called.
        /// </summary>
        public void InitializePages()
        {
            Pages =
            [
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
            ];

            CurrentPage = Home;
            SelectedPageIndex = GetSelectedPageIndex(CurrentPage);
            // The hamburger request starts at group 0 to match Home's group.
            SelectedPageIndexForHamburger = 0;
        }

        /// <summary>
        /// The handlers are removed only on explicit disposal, so the management collections stop
        /// calling into this instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SystemData.Management.Volumes.CollectionChanged -= Volumes_CollectionChanged;
                SystemData.Management.Arrays.CollectionChanged -= Arrays_CollectionChanged;
                SystemData.Management.Controllers.CollectionChanged -= Controllers_CollectionChanged;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Reacts only to Remove and Reset. Each old item is expected to be a key/value pair of
        /// array id and array. For each removed array, the handler finds the first ArrayInformation
        /// history entry showing it.
        /// </summary>
        private void Arrays_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            var shouldGoHome = false;

            if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Remove &&
                e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                return;
            }

            // The lock serializes history edits between handlers that may run on other threads.
            // The dispatcher work further down runs after it is released.
            lock (pagesUpdateLock)
            {
                // A Reset that carries no old items ends here without any change.
                if (e.OldItems is null)
                {
                    return;
                }

                foreach (KeyValuePair<SSI_Managed.Guid, SSI_Managed.Array> deleted in e.OldItems)
                {
                    var deletedPageLocation = -1;
                    var deletedArrayId = deleted.Key;

                    for (var index = 0; index < PagesPath.Count; index++)
                    {
                        var item = PagesPath[index];

                        if (item.PageViewModel.Name != Page.ArrayInformation ||
                            !item.CurrentArrayViewModel.Model.Id.Equals(deletedArrayId))
                        {
                            continue;
                        }

                        deletedPageLocation = index;
                        break;
                    }

                    // When the array is not in the history, only a removal of the array currently
                    // on screen forces a return Home.
                    if (deletedPageLocation < 0)
                    {
                        if (CurrentPage == ArrayInformation &&
                            SystemData.CurrentArray != null &&
                            SystemData.CurrentArray.Model.Id.Equals(deletedArrayId))
                        {
                            // Going Home is not thread-safe, which means we need to call it using the dispatcher.
                            shouldGoHome = true;
                        }

                        continue;
                    }

                    // If the deleted array was the last PageInformation, go home to avoid an exception.
                    if (CurrentPage == ArrayInformation && ((SystemData.CurrentArray != null && SystemData.CurrentArray.Model.Id.Equals(
                            deletedArrayId)) || !SystemData.AvailableArrays.Any(array => array.Model.Id.Equals(deletedArrayId))) && deletedPageLocation == CurrentPageListIndex)
                    {
                        // Going Home is not thread-safe, which means we need to call it using the dispatcher.
                        shouldGoHome = true;
                        // The history is left untouched here, because the dispatcher code clears
                        // it after going Home.
                        continue;
                    }

                    // Remove all pages from the page we are currently at to the deleted one to avoid an invalid state.
                    PagesPath.RemoveRange(0, deletedPageLocation + 1);

                    // Removing from the start drops the deleted entry and everything older, so the
                    // index shifts down by that count. Example: 6 entries, deleted at 1, index 4
                    // removes 2 entries and gives index 2, the same page. An index at or below the
                    // deleted one clamps to 0.
                    CurrentPageListIndex = Math.Max(0, CurrentPageListIndex - deletedPageLocation - 1);
                    this.RaisePropertyChanged(nameof(IsBackButtonEnabled));
                    this.RaisePropertyChanged(nameof(IsNextButtonEnabled));
                }
            }

            if (!shouldGoHome)
            {
                return;
            }

            // Runs on the dispatcher thread: it shows the error, goes Home, then clears the path.
            // The clear comes after ChangeViewModel because that call may record the page being
            // left. The result is an empty path at index 0, and the array is marked invalid.
            CurrentDispatcher.Invoke(async () =>
            {
                await SystemData.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_165, string.Empty);
                ChangeViewModel(Home);

                PagesPath.Clear();

                CurrentPageListIndex = 0;
                this.RaisePropertyChanged(nameof(IsBackButtonEnabled));
                this.RaisePropertyChanged(nameof(IsNextButtonEnabled));

                SystemData.IsCurrentArrayValid = false;
            });
        }

        /// <summary>
        /// A parameter that is not an object[] of {int, Page} makes the casts throw. The call never
        /// counts as coming from the navigation buttons.
        /// </summary>
        private void ChangeHamburgerPageIndexHelper(object newProperties)
        {
            var properties = newProperties as object[];
            ChangeHamburgerPageIndex((int)properties[0], GetSelectedPageViewModel((Page)properties[1]));
        }

        /// <summary>
        /// Resets the history to empty at index 0 and forgets the parent page.
        /// </summary>
        private void ClearPages()
        {
            PagesPath.Clear();
            CurrentPageListIndex = 0;
            ParentPage = null;
        }

        /// <summary>
        /// Same pruning as the array handler, but keyed by the controller's ushort device id. On
        /// return Home it does not reset any validity flag.
        /// </summary>
        private void Controllers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            var shouldGoHome = false;

            if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Remove &&
                e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                return;
            }

            lock (pagesUpdateLock)
            {
                if (e.OldItems is null)
                {
                    return;
                }

                foreach (KeyValuePair<ushort, SSI_Managed.Controller> deleted in e.OldItems)
                {
                    var deletedPageLocation = -1;
                    var deletedControllerDeviceId = deleted.Key;

                    for (var index = 0; index < PagesPath.Count; index++)
                    {
                        var item = PagesPath[index];

                        if (item.PageViewModel.Name != Page.ControllerInformation ||
                            !item.CurrentControllerViewModel.Model.DeviceId.Equals(deletedControllerDeviceId))
                        {
                            continue;
                        }

                        deletedPageLocation = index;
                        break;
                    }

                    if (deletedPageLocation < 0)
                    {
                        if (CurrentPage == ControllerInformation && SystemData.CurrentController != null && SystemData.CurrentController.Model.DeviceId.Equals(deletedControllerDeviceId))
                        {
                            // Going Home is not thread-safe, which means we need to call it using the dispatcher.
                            shouldGoHome = true;
                        }
                    }
                    else
                    {
                        if (CurrentPage == ControllerInformation && ((SystemData.CurrentController != null && SystemData.CurrentController.Model.DeviceId.Equals(deletedControllerDeviceId)) ||
                                                                     !SystemData.AvailableControllers.Any(controller => controller.Model.DeviceId.Equals(deletedControllerDeviceId))) &&
                            deletedPageLocation == CurrentPageListIndex)
                        {
                            // Going Home is not thread-safe, which means we need to call it using the dispatcher.
                            shouldGoHome = true;
                        }
                        else
                        {
                            // Drops the deleted entry and all older ones, then shifts the index by
                            // the same count, clamping at 0.
                            PagesPath.RemoveRange(0, deletedPageLocation + 1);
                            CurrentPageListIndex = Math.Max(0, CurrentPageListIndex - deletedPageLocation - 1);
                            this.RaisePropertyChanged(nameof(IsBackButtonEnabled));
                            this.RaisePropertyChanged(nameof(IsNextButtonEnabled));
                        }
                    }
                }
            }

            if (!shouldGoHome)
            {
                return;
            }

            // Runs on the dispatcher: it shows the error, navigates Home, then clears the history
            // that ChangeViewModel may have just extended.
            CurrentDispatcher.Invoke(async () =>
            {
                await SystemData.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_167, string.Empty);
                ChangeViewModel(Home);

                PagesPath.Clear();

                CurrentPageListIndex = 0;
                this.RaisePropertyChanged(nameof(IsBackButtonEnabled));
                this.RaisePropertyChanged(nameof(IsNextButtonEnabled));
            });
        }

        /// <summary>
        /// Reverse of GetSelectedPageIndex: it maps a Page value to its page property. Null or an
        /// unlisted value gives null, and ChangeHamburgerPageIndex then does not navigate unless
        /// the current page is also null.
        /// </summary>
        private IPageViewModel GetSelectedPageViewModel(Page? viewModel)
        {
            if (viewModel is null)
            {
                return null;
            }

            switch (viewModel)
            {
                case Page.Home:
                    return Home;
                case Page.ControllerInformation:
                    return ControllerInformation;
                case Page.ArrayInformation:
                    return ArrayInformation;
                case Page.VolumeInformation:
                    return VolumeInformation;
                case Page.Drives:
                    return Drives;
                case Page.CreateVolume:
                    return CreateVolume;
                case Page.SelectDrivesToCreateVolume:
                    return SelectDrivesToCreateVolume;
                case Page.Advanced:
                    return Advanced;
                case Page.ConfirmVolumeCreation:
                    return ConfirmVolumeCreation;
                case Page.Notifications:
                    return Notifications;
                case Page.Preferences:
                    return Preferences;
                case Page.Scheduler:
                    return Scheduler;
                case Page.SystemReport:
                    return SystemReport;
                case Page.About:
                    return About;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Same pruning as the array handler, applied to VolumeInformation entries keyed by volume
        /// id.
        /// </summary>
        private void Volumes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            var shouldGoHome = false;

            if (e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Remove &&
                e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                return;
            }

            lock (pagesUpdateLock)
            {
                if (e.OldItems is null)
                {
                    return;
                }

                foreach (KeyValuePair<SSI_Managed.Guid, SSI_Managed.Volume> deleted in e.OldItems)
                {
                    var deletedPageLocation = -1;
                    var deletedVolumeId = deleted.Key;

                    for (var index = 0; index < PagesPath.Count; index++)
                    {
                        var item = PagesPath[index];

                        if (item.PageViewModel.Name != Page.VolumeInformation ||
                            !item.CurrentVolumeViewModel.Model.Id.Equals(deletedVolumeId))
                        {
                            continue;
                        }

                        deletedPageLocation = index;
                        break;
                    }

                    if (deletedPageLocation < 0)
                    {
                        if (CurrentPage == VolumeInformation && SystemData.CurrentVolume != null && SystemData.CurrentVolume.Model.Id.Equals(deletedVolumeId))
                        {
                            // Going Home is not thread-safe, which means we need to call it using the dispatcher.
                            shouldGoHome = true;
                        }

                        continue;
                    }

                    // If the deleted volume was the last PageInformation, go home to avoid an exception.
                    if (CurrentPage == VolumeInformation && ((SystemData.CurrentVolume != null && SystemData.CurrentVolume.Model.Id.Equals(
                            deletedVolumeId)) || !SystemData.AvailableVolumes.Any(volume => volume.Model.Id.Equals(deletedVolumeId))) && deletedPageLocation == CurrentPageListIndex)
                    {
                        // Going Home is not thread-safe, which means we need to call it using the dispatcher.
                        shouldGoHome = true;
                        continue;
                    }

                    // Remove all pages from the page we are currently at to the deleted one to avoid an invalid state.
                    PagesPath.RemoveRange(0, deletedPageLocation + 1);

                    // Example: 4 entries, deleted at 0, index 2 removes 1 entry and gives index 1,
                    // so the same page stays selected.
                    CurrentPageListIndex = Math.Max(0, CurrentPageListIndex - deletedPageLocation - 1);
                    this.RaisePropertyChanged(nameof(IsBackButtonEnabled));
                    this.RaisePropertyChanged(nameof(IsNextButtonEnabled));
                }
            }

            if (!shouldGoHome)
            {
                return;
            }

            // Runs on the dispatcher: it shows the error, goes Home, clears the path to index 0,
            // then marks the current volume invalid.
            CurrentDispatcher.Invoke(async () =>
            {
                await SystemData.DialogProvider.ShowErrorDialogAsync(L10N.IAStorUI.U_8_0_164, string.Empty);
                ChangeViewModel(Home);

                PagesPath.Clear();

                CurrentPageListIndex = 0;
                this.RaisePropertyChanged(nameof(IsBackButtonEnabled));
                this.RaisePropertyChanged(nameof(IsNextButtonEnabled));

                SystemData.IsCurrentVolumeValid = false;
            });
        }

        #endregion
    }
}
