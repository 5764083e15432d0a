/*
 * A column header whose only change is its default style key, so a theme style can target
 * ExtDataGridColumnHeader; ExtDataGridColumnHeadersPresenter creates these.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Zalvito.WinControls
{
    public class ExtDataGridColumnHeader : DataGridColumnHeader
    {
        static ExtDataGridColumnHeader()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtDataGridColumnHeader), new FrameworkPropertyMetadata(
                typeof(ExtDataGridColumnHeader)));
        }

        public ExtDataGridColumnHeader()
        {
        }

    }
}
