/*
 * A headers presenter that uses its own default style key and creates ExtDataGridColumnHeader
 * containers for the columns. Each header therefore picks up that type's style rather than the
 * stock DataGridColumnHeader style.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Runtime.CompilerServices;
namespace Zalvito.WinControls
{
    public class ExtDataGridColumnHeadersPresenter : DataGridColumnHeadersPresenter
    {
        static ExtDataGridColumnHeadersPresenter()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtDataGridColumnHeadersPresenter), new FrameworkPropertyMetadata(
                typeof(ExtDataGridColumnHeadersPresenter)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ExtDataGridColumnHeader();
        }
    }
}
