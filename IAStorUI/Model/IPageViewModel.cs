/*
 * Contract for navigable pages; global navigation is on unless an implementation overrides it.
 */
namespace IAStorUI.Model
{
    public interface IPageViewModel
    {
        bool SupportsGlobalNavigation => true;
        bool IsActivated { get; set; }
        Page Name { get; }
        void Activate();
        void Deactivate();
    }
}
