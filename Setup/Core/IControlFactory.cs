using System;
using System.Windows.Controls;

namespace Bootstrapper.Core
{
    /// <summary>
    /// Controls factory Interface.
    /// </summary>
    public interface IControlFactory
    {
        /// <summary>
        /// Create a control of the indicated type.
        /// </summary>
        /// <param name="type">The control type.</param>
        /// <returns>The instance of the control.</returns>
        Control Create(Type type);
    }
}
