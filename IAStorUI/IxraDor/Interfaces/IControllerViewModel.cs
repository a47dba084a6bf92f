namespace IxraDor.Interfaces
{
    /// <summary>
    /// A view model of a controller of the storage system.
    /// </summary>
    public interface IControllerViewModel
    {
    }
}
