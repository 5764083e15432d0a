/*
 * A DataGrid that can number its rows in the row header and can enter edit mode whenever it gets
 * focus or the current cell changes. Rows are created as ExtDataGridRow, so they take that type's
 * default style. ShowRowIndex, off by default, switches the numbering. EditOnCellFocus, on by
 * default, switches the editing, which starts only when the grid is not read-only.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace Zalvito.WinControls
{
    public class ExtDataGrid : DataGrid
    {
        static ExtDataGrid()
        {
            ShowRowIndexProperty = DependencyProperty.Register("ShowRowIndex", typeof(bool), typeof(ExtDataGrid), new PropertyMetadata(false));
            EditOnCellFocusProperty = DependencyProperty.Register("EditOnCellFocus", typeof(bool), typeof(ExtDataGrid), new PropertyMetadata(true));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtDataGrid), new FrameworkPropertyMetadata(typeof(ExtDataGrid)));
        }

        public ExtDataGrid()
        {
            // Subscribing in the constructor means every move of the current cell calls BeginEdit
            // while editing on focus is enabled.
            CurrentCellChanged += new EventHandler<EventArgs>(ExtDataGrid_CurrentCellChanged);
        }

        public static readonly DependencyProperty ShowRowIndexProperty;
        public bool ShowRowIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(ShowRowIndexProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(ShowRowIndexProperty, value); }
        }

        public static readonly DependencyProperty EditOnCellFocusProperty;
        public bool EditOnCellFocus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(EditOnCellFocusProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(EditOnCellFocusProperty, value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnLoadingRow(DataGridRowEventArgs e)
        {
            base.OnLoadingRow(e);
            // Numbering needs the row headers to be shown and needs ItemsSource to be a
            // CollectionView itself, so that IndexOf can find the item; otherwise the header is
            // left unchanged.
            if (ShowRowIndex)
            {
                if (this.HeadersVisibility == DataGridHeadersVisibility.Row || this.HeadersVisibility == DataGridHeadersVisibility.All)
                {
                    var view = this.ItemsSource as System.Windows.Data.CollectionView;
                    if (view != null)
                    {
                        // The new-item row's data context is the placeholder object, and matching
                        // its text form keeps that row from being numbered.
                        if (e.Row.DataContext != null && e.Row.DataContext.ToString() == "{NewItemPlaceholder}")
                        {
                            return;
                        }
                        // IndexOf is zero-based, so the first item gets header 1, and an item not
                        // found in the view gives -1 + 1 = 0.
                        e.Row.Header = view.IndexOf(e.Row.DataContext) + 1;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            if (this.IsReadOnly == false && this.EditOnCellFocus == true)
            {
                // Starts editing the current cell as soon as the grid gets focus, with the same
                // conditions as the cell-change handler below.
                this.BeginEdit();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ExtDataGridRow();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ExtDataGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            if (this.IsReadOnly == false && this.EditOnCellFocus == true)
            {
                this.BeginEdit();
            }
        }
    }
}
