using System.Windows.Input;
using IAStorUI.Model;

namespace IAStorUI
{
    /// <summary>
    /// BreadCrumbViewModel class.
    /// </summary>
    public class BreadCrumbViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BreadCrumbViewModel"/> class.
        /// </summary>
        /// <param name="name">Name of the breadcraumb.</param>
        /// <param name="changePageCommand">Command to change the page.</param>
        public BreadCrumbViewModel(string name, ICommand changePageCommand, IPageViewModel parentPage)
        {
            ParentPage = parentPage;
            DisplayName = name;
            ChangePageCommand = changePageCommand;
        }

        /// <summary>
        /// Gets the change page command.
        /// </summary>
        /// <value>
        /// The change page command.
        /// </value>
        public ICommand ChangePageCommand { get; }

        /// <summary>
        /// Gets or sets the name of the bread crumb.
        /// </summary>
        /// <value>
        /// The name of the bread crumb.
        /// </value>
        public string DisplayName { get; set; }

        public IPageViewModel ParentPage { get; set; }
    }
}
