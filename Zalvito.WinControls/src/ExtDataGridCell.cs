/*
 * A DataGridCell whose only change is a default style key of its own type;
 * ExtDataGridCellsPresenter creates these.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zalvito.WinControls
{
    public class ExtDataGridCell : DataGridCell
    {
        static ExtDataGridCell()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtDataGridCell), new FrameworkPropertyMetadata(typeof(ExtDataGridCell)));
        }

        public ExtDataGridCell()
        {
        }
    }
}
