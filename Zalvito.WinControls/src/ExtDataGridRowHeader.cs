/*
 * A row header that changes nothing but its default style key, so a theme style keyed on
 * ExtDataGridRowHeader can apply to it.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Zalvito.WinControls
{
    public class ExtDataGridRowHeader : DataGridRowHeader
    {
        static ExtDataGridRowHeader()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtDataGridRowHeader),
                    new FrameworkPropertyMetadata(typeof(ExtDataGridRowHeader)));
        }
        public ExtDataGridRowHeader()
        {
        }
    }
}
