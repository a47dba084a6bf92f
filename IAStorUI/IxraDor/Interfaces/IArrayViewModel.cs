namespace IxraDor.Interfaces
{
    /// <summary>
    /// A view model of a array of the storage system.
    /// </summary>
    public interface IArrayViewModel
    {
    }
}
