namespace IxraDor.Interfaces
{
    /// <summary>
    /// A view model of a volume of the storage system.
    /// </summary>
    public interface IVolumeViewModel
    {
    }
}
