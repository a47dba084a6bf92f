/*
 * Builds a read-only grid of drive properties in which each column is bound one way to a property
 * path of its row item. Setting Selectable to true adds a check-box column in front, through which
 * the user can change each row's Selected value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using L10N;

namespace IAStorUI
{
    /// <summary>
    /// A list of drives: model, serial number, location, status, usage, type and size, and where asked a check box
    /// for the drive's selection (the selection that the drive's <c>CurrentCheckBox</c> stands for).
    /// </summary>
    public class DriveList : ListView
    {
        public DriveList()
        {
            var view = new GridView();
            // Each pair is a localized header and the binding path of its column, and the array
            // order is the left-to-right order of the columns.
            foreach (var (header, path) in new[]
                     {
                         (IAStorHelp.HE_3_0_359, "Model.ModelNumber"), (IAStorHelp.H_1_0_486, "Model.SerialNumber"), (IAStorHelp.HE_3_0_351, "Location"),
                         (IAStorHelp.H_1_0_111, "Status"), (IAStorHelp.H_1_0_484, "Usage"), (IAStorHelp.H_1_0_575, "Type"), (IAStorHelp.H_1_0_485, "TotalSize"),
                     })
            {
                view.Columns.Add(new GridViewColumn { Header = header, DisplayMemberBinding = new Binding(path) { Mode = BindingMode.OneWay } });
            }

            View = view;
            MaxHeight = 240;
        }

        public bool Selectable
        {
            // The property has only a setter. False does nothing, each true inserts another
            // check-box column, and it relies on View being the GridView set in the constructor.
            set
            {
                if (!value)
                {
                    return;
                }

                var check = new FrameworkElementFactory(typeof(CheckBox));
                // Left in its default mode, which for IsChecked is two-way, so a click writes back
                // to the item's Selected.
                check.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding("Selected"));
                check.SetBinding(IsEnabledProperty, new Binding("Enabled") { Mode = BindingMode.OneWay });
                check.SetBinding(ToolTipProperty, new Binding("DisabledReason") { Mode = BindingMode.OneWay });
                // Lets the DisabledReason tooltip appear even when the box is disabled.
                check.SetValue(ToolTipService.ShowOnDisabledProperty, true);
                ((GridView)View).Columns.Insert(0, new GridViewColumn { CellTemplate = new DataTemplate { VisualTree = check } });
            }
        }
    }
}
