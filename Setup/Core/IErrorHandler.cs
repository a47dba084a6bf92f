using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Bootstrapper.Core
{
    /// <summary> Bootstrapper error handler interface. </summary>
    internal interface IErrorHandler
    {
        /// <summary> Handle the bootstrapper OnError event. </summary>
        /// <param name="args"> The arguments for the onError event. </param>
        /// <returns> The error return code. </returns>
        int HandleError(ErrorEventArgs args);
    }
}
