using System.Windows;

namespace IAStorUI
{
    /// <summary>
    /// Class that proxies the data on the Binding process for compound objects inside WPF using a <see cref="DependencyProperty"/>.
    /// </summary>
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        public object Data
        {
            // The value lives in the dependency property so bindings can set it, and the Freezable
            // can hold the inherited DataContext for elements outside the visual tree.
            get => GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }

        /// <summary>
        /// <see cref="DependencyProperty"/> used for the <see cref="Data"/> part.
        /// </summary>
        public static readonly DependencyProperty DataProperty = DependencyProperty.Register(
            nameof(Data),
            typeof(object),
            typeof(BindingProxy),
            new UIPropertyMetadata(null));

        /// <inheritdoc />
        protected override Freezable CreateInstanceCore()
        {
            // Freezable clones and frozen copies are built from this, so it must return a new
            // instance of this same type.
            return new BindingProxy();
        }
    }
}
