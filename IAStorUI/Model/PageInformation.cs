/*
 * Records one navigation target: the page view model, the optional controller, array and volume
 * context it was opened with, and the current filter state. The context is fixed at construction,
 * while search text, controller type and the show flags can be changed later. Search text and
 * controller type start empty rather than null.
 */
namespace IAStorUI.Model
{
    public class PageInformation
    {
        public PageInformation(IPageViewModel viewModel, ControllerViewModel currentController, ArrayViewModel currentArray, VolumeViewModel currentVolume)
        {
            PageViewModel = viewModel;
            CurrentControllerViewModel = currentController;
            CurrentArrayViewModel = currentArray;
            CurrentVolumeViewModel = currentVolume;
            SearchText = string.Empty;
            ControllerType = string.Empty;
        }

        /// <summary>
        /// Used for pages with no storage context; all three context properties stay null.
        /// </summary>
        public PageInformation(IPageViewModel viewModel)
        {
            PageViewModel = viewModel;
            CurrentControllerViewModel = null;
            CurrentArrayViewModel = null;
            CurrentVolumeViewModel = null;
            SearchText = string.Empty;
            ControllerType = string.Empty;
        }

        public ArrayViewModel CurrentArrayViewModel { get; }

        public ControllerViewModel CurrentControllerViewModel { get; }

        public VolumeViewModel CurrentVolumeViewModel { get; }

        public IPageViewModel PageViewModel { get; }

        public string SearchText { get; set; }

        /// <summary>
        /// The three show flags default to false and are set only through their setters.
        /// </summary>
        public bool ShowErrors { get; set; }

        public bool ShowInfo { get; set; }

        public bool ShowWarnings { get; set; }

        public string ControllerType { get; set; }

        /// <summary>
        /// Null arguments become empty strings, so filter code reading these values does not need
        /// null checks.
        /// </summary>
        public void AssignFilterInformation(string searchText, string controllerType)
        {
            SearchText = searchText ?? string.Empty;
            ControllerType = controllerType ?? string.Empty;
        }
    }
}
