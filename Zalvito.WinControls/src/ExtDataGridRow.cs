/*
 * A row whose only change is a default style key of ExtDataGridRow; ExtDataGrid creates these as
 * its item containers.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zalvito.WinControls
{
    public class ExtDataGridRow : DataGridRow
    {
        static ExtDataGridRow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtDataGridRow), new FrameworkPropertyMetadata(typeof(ExtDataGridRow)));
        }

        public ExtDataGridRow()
        {
        }
    }
}
