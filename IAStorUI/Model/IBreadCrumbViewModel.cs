namespace IAStorUI.Model
{
    /// <summary>
    /// A view model shown in the breadcrumb.
    /// </summary>
    public interface IBreadCrumbViewModel
    {
        /// <summary>
        /// The breadcrumb entry for this view model.
        /// </summary>
        BreadCrumbViewModel BreadCrumbModel { get; }
    }
}
