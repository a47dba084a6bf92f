using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using IAStorUI.Model;
using Page = IAStorUI.Model.Page;

namespace IAStorUI
{
    /// <summary>
    /// A page of the window: the view of one <see cref="Page"/>, shown and activated by the window model.
    /// </summary>
    public class PageBase : UserControl, IPageViewModel
    {
        private readonly Page name;

        protected PageBase(Page name, WindowViewModel window)
        {
            this.name = name;
            Window = window;
        }

        public bool IsActivated { get; set; }

        public Page Name => name;

        protected WindowViewModel Window { get; }

        /// <summary>
        /// Read through the window each time, so a page always sees the window's current system
        /// data.
        /// </summary>
        protected SystemDataViewModel Data => Window.SystemData;

        /// <summary>
        /// Empty hooks; a page overrides them to act when the window shows or leaves it.
        /// </summary>
        public virtual void Activate()
        {
        }

        public virtual void Deactivate()
        {
        }

        /// <summary>
        /// Makes the drives' check boxes stand for the given selection.
        /// </summary>
        protected static void SetCheckBoxes(IEnumerable<DriveViewModel> drives, CheckBoxType selection)
        {
            foreach (var drive in drives)
            {
                // The selection is assigned before the refresh, so the refreshed check box state
                // reflects it.
                drive.CurrentCheckBox = selection;
                drive.RefreshCheckboxState();
            }
        }

        /// <summary>
        /// Shows another page of the window, as the menu does.
        /// </summary>
        protected void Show(IPageViewModel page) => Window.ChangeHamburgerPageIndex(WindowViewModel.GetSelectedPageIndex(page), page);

        /// <summary>
        /// Opens the page of the controller, array or volume that is double-clicked in a list, with its parents current.
        /// </summary>
        protected void Open(object sender, MouseButtonEventArgs e)
        {
            // Nothing happens when the sender is not a ListBox, nothing is selected, or the item
            // is of another type.
            switch ((sender as ListBox)?.SelectedItem)
            {
                case ControllerViewModel controller:
                    // The controller must be current before the information page is shown, because
                    // that page shows the current controller.
                    Data.CurrentController = controller;
                    Show(Window.ControllerInformation);
                    break;
                // The parent controller is made current before the array, so the current
                // controller and array agree when the array view opens.
                case ArrayViewModel array:
                    Data.CurrentController = array.ParentController;
                    Data.CurrentArray = array;
                    array.ChangeView();
                    break;
                case VolumeViewModel volume:
                    volume.SetCurrent();
                    volume.ChangeView();
                    break;
            }
        }
    }
}
