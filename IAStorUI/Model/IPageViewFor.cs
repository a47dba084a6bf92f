namespace IAStorUI.Model
{
    /// <summary>
    /// A page that shows the given view model, such as a step of the create-volume wizard.
    /// </summary>
    /// <typeparam name="TViewModel">The type of the view model shown.</typeparam>
    public interface IPageViewFor<TViewModel> : IPageViewModel
    {
    }
}
