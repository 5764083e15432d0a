/*
 * Extends ComboBox with a filter text box, which the control template supplies as the part named
 * filterBox. Each change of FilterText runs through OnFilterTextChanged into
 * FilterTextChangedHandler, which raises FilterTextChanged, refreshes the items view and selects
 * an item again. Filtering only takes effect after ApplyDefaultFilter installs ComboBoxfilter on
 * the ItemsSource, which must be an ICollectionView. Arrow keys pressed in the filter box move the
 * selection with wrap-around.
 */
namespace Zalvito.WinControls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.ComponentModel;

    /// <summary>  
    /// A custom ComboBox with a filter textbox for its items.  
    /// </summary>  
    public class ExtComboBox : ComboBox
    {
        private TextBox _filterBox;
        private EventHandler<FilterTextChangedEventArgs> _filterTextChangedEventHandler;
        public event EventHandler<FilterTextChangedEventArgs> FilterTextChanged
        {
            add { _filterTextChangedEventHandler += value; }
            remove { _filterTextChangedEventHandler -= value; }
        }
        static ExtComboBox()
        {
            // FilterText defaults to an empty string, which ComboBoxfilter treats as matching
            // every non-null item.
            FilterTextProperty = DependencyProperty.Register("FilterText", typeof(string), typeof(ExtComboBox)
                , new PropertyMetadata("", new PropertyChangedCallback(OnFilterTextChanged)));
            FilterBoxVisibilityProperty = DependencyProperty.Register("FilterBoxVisibility", typeof(Visibility), typeof(ExtComboBox)
                , new PropertyMetadata(Visibility.Visible));
            FilterBoxToolTipProperty = DependencyProperty.Register("FilterBoxToolTip", typeof(Object), typeof(ExtComboBox)
                , new PropertyMetadata("过滤子项输入..."));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtComboBox), new FrameworkPropertyMetadata(typeof(ExtComboBox)));
        }
        #region public properties

        public static readonly DependencyProperty FilterTextProperty;
        public string FilterText
        {
            get { return GetValue(FilterTextProperty) as string; }
            set { SetValue(FilterTextProperty, value); }
        }

        private static void OnFilterTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ExtComboBox).FilterTextChangedHandler(e);
        }

        public static readonly DependencyProperty FilterBoxVisibilityProperty;
        public Visibility FilterBoxVisibility
        {
            get { return (Visibility)GetValue(FilterBoxVisibilityProperty); }
            set { SetValue(FilterBoxVisibilityProperty, value); }
        }

        public static readonly DependencyProperty FilterBoxToolTipProperty;
        public Object FilterBoxToolTip
        {
            get { return GetValue(FilterBoxToolTipProperty); }
            set { SetValue(FilterBoxToolTipProperty, value); }
        }
        #endregion

        #region public method
        /// <summary>  
        /// Apply default filter
        /// </summary>  
        public void ApplyDefaultFilter()
        {
            Predicate<object> filter = ComboBoxfilter;
            // Only an ICollectionView source can carry a filter, so any other ItemsSource,
            // including null, makes this method throw instead of filtering.
            var view = this.ItemsSource as ICollectionView;
            if (view != null)
            {
                view.Filter = filter;
            }
            else
            { 
                throw new Exception("bound source is not a collectionview!"); 
            }
        }
        public void FocusFilterBox()
        {
            // Focus is deferred through the dispatcher, and the null check runs at that later
            // time.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (null != _filterBox)
                {
                    _filterBox.Focus();
                }
            }));
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Detaches the handlers from the previous template's box before looking up the new
            // one, so a re-applied template leaves the old box unwired.
            if (_filterBox != null)
            {
                _filterBox.Loaded -= FilterBox_Loaded;
                _filterBox.KeyDown -= FilterBox_KeyDown;
                _filterBox.MouseDown -= FilterBox_MouseDown;
            }
            _filterBox = this.GetTemplateChild("filterBox") as TextBox;
            if (_filterBox != null)
            {
                _filterBox.Loaded += FilterBox_Loaded;
                // Passing true for handledEventsToo lets these handlers run even when the TextBox
                // has already marked the key or mouse event as handled.
                _filterBox.AddHandler(TextBox.KeyDownEvent, new KeyEventHandler(FilterBox_KeyDown), true);
                _filterBox.AddHandler(TextBox.MouseDownEvent, new MouseButtonEventHandler(FilterBox_MouseDown), true);
            }
        }
        #endregion

        #region override member
        /// <summary>
        /// Every container generated for an item is an ExtComboBoxItem, so items take that type's
        /// default style.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ExtComboBoxItem();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.F8)
            {
                this.IsDropDownOpen = true;
            }
        }
        #endregion

        #region private method
        /// <summary>
        /// An item matches when its lower-cased ToString contains every space-separated token of
        /// the lower-cased filter. For example, the filter "Ab  c" gives the tokens ab and c, so
        /// "Cab" passes and "Abx" fails. Null items never match, and a blank filter passes every
        /// other item.
        /// </summary>
        private bool ComboBoxfilter(object d)
        {
            if (d == null) return false;
            if (string.IsNullOrWhiteSpace(this.FilterText)) return true;
            var value = d.ToString().ToLower();
            foreach (var txt in this.FilterText.ToLower().Split(new char[] {' '}
                , StringSplitOptions.RemoveEmptyEntries))
            {
                if (!value.Contains(txt)) return false;
            }
            return true;
        }

        private void FilterBox_Loaded(object sender, RoutedEventArgs e)
        {
            this.FocusFilterBox();
        }

        private void FilterTextChangedHandler(DependencyPropertyChangedEventArgs e)
        {
            if (null != _filterTextChangedEventHandler)
            {
                _filterTextChangedEventHandler.Invoke(this, new FilterTextChangedEventArgs(e.NewValue as string));
            }
            var view = this.ItemsSource as ICollectionView;
            // Refresh is skipped while no filter is installed, so before ApplyDefaultFilter a text
            // change only raises the event and touches the selection.
            if (view != null && view.Filter != null)
            {
                view.Refresh();
            }
            // After the refresh, Items holds only the matching entries. With no selection the
            // first match is chosen; otherwise the current item is cleared and assigned again, so
            // the selection is set anew against the refreshed list.
            if (this.Items.Count != 0)
            {
                if (this.SelectedItem == null) this.SelectedIndex = 0;
                else
                {
                    var item = this.SelectedItem;
                    this.SelectedItem = null;
                    this.SelectedItem = item;         
                }
            }
            // The filter box is there only once the template has been applied.
            _filterBox?.Focus();
        }

        private void FilterBox_KeyDown(object sender, KeyEventArgs e)
        {
            // With no items the key is ignored and focus is left as it is.
            if (this.Items.Count == 0) return;
            if (e.Key == Key.Down)
            {
                // Down steps forward and wraps to the first item, and Up steps back and wraps to
                // the last. With 3 items, Down from index 2 gives 3, which wraps to 0. Up with
                // nothing selected (-1) gives -2, which wraps to 2.
                var index = this.SelectedIndex + 1;
                if (index >= this.Items.Count) index = 0;
                this.SelectedIndex = index;
            }
            if (e.Key == Key.Up)
            {
                var index = this.SelectedIndex - 1;
                if (index < 0) index = this.Items.Count - 1;
                this.SelectedIndex = index;
            }
            _filterBox.Focus();
        }

        private void FilterBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.FocusFilterBox();
        }
        #endregion
    }

    /// <summary>
    /// a item in the ComboBox of this type
    /// </summary>
    public class ExtComboBoxItem : ComboBoxItem
    {
        static ExtComboBoxItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtComboBoxItem), new FrameworkPropertyMetadata(typeof(ExtComboBoxItem)));
        }
    }
}
