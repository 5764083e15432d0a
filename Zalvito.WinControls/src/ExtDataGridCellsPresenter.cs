/*
 * A cells presenter that creates ExtDataGridCell containers instead of plain DataGridCell objects
 * for the cells of a row.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Runtime.CompilerServices;

namespace Zalvito.WinControls
{
    public class ExtDataGridCellsPresenter : DataGridCellsPresenter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ExtDataGridCell();
        }
    }
}
