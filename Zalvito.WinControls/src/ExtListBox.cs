/*
 * Adds a filter text box to a ListBox, driven by the FilterText dependency property. When
 * FilterText changes, the control raises FilterTextChanged, refreshes the ItemsSource collection
 * view if it already has a filter, adjusts the selection and puts focus back in the box.
 * ApplyDefaultFilter installs the word-matching predicate, and it must be called once before
 * typing changes what is shown. OnApplyTemplate finds the template's "TXTBX_Filter" box and hooks
 * it, so Up and Down typed there move the list selection, wrapping at both ends.
 */
namespace Zalvito.WinControls
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public class ExtListBox : ListBox
    {
        /// <summary>
        /// Template part set in OnApplyTemplate; it stays null if the template has no matching
        /// TextBox, so every use checks for null first.
        /// </summary>
        private TextBox m_txtbxFilter;
        public static readonly DependencyProperty FilterTextProperty;
        public event EventHandler<FilterTextChangedEventArgs> FilterTextChanged;
        public static readonly DependencyProperty FilterBoxVisibilityProperty;
        public static readonly DependencyProperty FilterBoxToolTipProperty;

        static ExtListBox()
        {
            // The default is an empty string, and the static callback forwards each change to the
            // instance's OnFilterTextChanged.
            FilterTextProperty = DependencyProperty.Register("FilterText", typeof(string), typeof(ExtListBox),
                new PropertyMetadata(string.Empty, new PropertyChangedCallback(FilterText_Changed)));

            FilterBoxVisibilityProperty = DependencyProperty.Register("FilterBoxVisibility", typeof(Visibility), typeof(ExtListBox),
                new PropertyMetadata(Visibility.Visible, null));

            FilterBoxToolTipProperty = DependencyProperty.Register("FilterBoxToolTip", typeof(object), typeof(ExtListBox),
                new PropertyMetadata("Type a full or partial string to filter the items in this box", null));


            // Makes the control look up its default style under its own type instead of ListBox,
            // so that style supplies the template holding TXTBX_Filter.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtListBox), new FrameworkPropertyMetadata(typeof(ExtListBox)));
        }

        public ExtListBox()
        {

        }

        public string FilterText
        {
            get
            {
                var text = GetValue(FilterTextProperty);

                // The cast yields null, not an exception, if a non-string value was stored.
                return text as string;
            }
            set
            {
                SetValue(FilterTextProperty, value);
            }
        }

        private static void FilterText_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var extListBox = d as ExtListBox;

            if (null == extListBox)
            {
                return;
            }

            extListBox.OnFilterTextChanged(e);
        }

        public Visibility FilterBoxVisibility
        {
            get
            {
                return (Visibility)GetValue(FilterBoxVisibilityProperty);
            }
            set
            {
                SetValue(FilterBoxVisibilityProperty, value);
            }
        }

        public object FilterBoxToolTip
        {
            get
            {
                return GetValue(FilterBoxToolTipProperty);
            }
            set
            {
                SetValue(FilterBoxToolTipProperty, value);
            }
        }

        public void ApplyDefaultFilter()
        {
            // FilterText is read each time the predicate runs, so one installed predicate follows
            // later edits on each Refresh. For example, the filter "red ap" keeps "Red Apple"
            // because both words appear in "red apple", but drops "Red Pear".
            var predicate = new Predicate<object>(itemObject =>
            {
                if (null == itemObject)
                {
                    return false;
                }

                // If no filter string, then no filter
                if (String.IsNullOrWhiteSpace(FilterText))
                {
                    return true;
                }

                var itemString = itemObject.ToString().ToLower();
                // Splitting on spaces with RemoveEmptyEntries makes repeated spaces harmless, and
                // word order does not matter.
                var filters = FilterText.ToLower().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                // All filter words must be found within the item
                foreach (var filterWord in filters)
                {
                    if (!itemString.Contains(filterWord))
                    {
                        // Filter word item didn't match the item

                        return false;
                    }
                }

                // Item passed all the filters

                return true;
            });

            // Only an ItemsSource that is an ICollectionView can take the filter; a plain list
            // assigned to ItemsSource throws here.
            var collectionView = ItemsSource as ICollectionView;
            if (null != collectionView)
            {
                collectionView.Filter = predicate;
            }
            else
            {
                throw new Exception("ExtListBox.ApplyDefaultFilter supports only a ListCollectionView at this time.");
            }
        }

        public void FocusFilterBox()
        {
            // Queues the focus call on the dispatcher instead of calling it now, so it runs after
            // the current event handling finishes.
            Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (null != m_txtbxFilter)
                    {
                        m_txtbxFilter.Focus();
                    }
                }));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Detaches from the box of any earlier template so a reapplied template does not leave
            // handlers on a stale TextBox.
            if (null != m_txtbxFilter)
            {
                m_txtbxFilter.Loaded -= TxtbxFilter_Loaded;
                m_txtbxFilter.KeyDown -= TxtbxFilter_KeyDown;
            }

            m_txtbxFilter = GetTemplateChild("TXTBX_Filter") as TextBox;
            if (null != m_txtbxFilter)
            {
                m_txtbxFilter.Loaded += TxtbxFilter_Loaded;
                // Registered with handledEventsToo set to true, so Up and Down reach this handler
                // even after the TextBox has marked them handled.
                m_txtbxFilter.AddHandler(TextBox.KeyDownEvent, new KeyEventHandler(TxtbxFilter_KeyDown), true);
            }
        }

        private void TxtbxFilter_Loaded(object sender, RoutedEventArgs e)
        {
            FocusFilterBox();
        }

        /// <summary>
        /// Wraps each item in an ExtListBoxItem so containers get that type's own default style.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ExtListBoxItem();
        }

        private void OnFilterTextChanged(DependencyPropertyChangedEventArgs e)
        {
            if (null != FilterTextChanged)
            {
                FilterTextChanged(this, new FilterTextChangedEventArgs(e.NewValue as string));
            }

            var collectionView = ItemsSource as ICollectionView;
            // Refresh is skipped when no filter is installed, since it would not change which
            // items show.
            if (null != collectionView && null != collectionView.Filter)
            {
                // Need to refresh the filter

                collectionView.Refresh();
            }

            // Select first item acceptable to filter

            if (Items.Count > 0)
            {
                // After the refresh, an empty selection becomes the first visible item. An
                // existing one is cleared and set again, so it changes twice instead of being a
                // no-op assignment.
                if (null == SelectedItem)
                {
                    SelectedIndex = 0;
                }
                else
                {
                    var selectedItem = SelectedItem;
                    SelectedItem = null;    // Temporarily unselect the current item
                    SelectedItem = selectedItem; // Select that item again
                }
            }

            // Focus the filter box

            if (null != m_txtbxFilter)
            {
                // Keeps keyboard focus in the filter box after the selection changes, so typing
                // can go on.
                m_txtbxFilter.Focus();
            }
        }

        private void TxtbxFilter_KeyDown(object sender, KeyEventArgs e)
        {
            // An empty list is left alone; otherwise Up would compute index -1 as the last item.
            if (Items.Count == 0)
            {
                return;
            }

            if (e.Key == Key.Down)
            {
                // With 5 items, Down from index 4 gives 5, which wraps to 0; with no selection
                // (-1) it gives 0.
                var newIndex = SelectedIndex + 1;
                if (newIndex >= Items.Count)
                {
                    // Wrap to beginning

                    newIndex = 0;
                }
                SelectedIndex = newIndex;
                ScrollIntoView(SelectedItem);
            }
            if (e.Key == Key.Up)
            {
                // Up from index 0 gives -1 and wraps to Count - 1; with no selection, -2 also
                // lands on the last item. The key event is not marked handled.
                var newIndex = SelectedIndex - 1;
                if (newIndex < 0)
                {
                    // Wrap to end

                    newIndex = Items.Count - 1;
                }
                SelectedIndex = newIndex;
                ScrollIntoView(SelectedItem);
            }
        }
    }
}
