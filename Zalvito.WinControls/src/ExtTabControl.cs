/*
 * A WPF tab control that keeps a collection of tab items in step with two templated panels: each
 * item goes into a header stack panel and its ChildPresenter into a content panel. SelectedItem,
 * SelectedIndex and each item's IsSelected flag update one another through property callbacks and
 * the items' IsSelectedChanged event. Headers scroll by animating the X of the header panel's
 * TranslateTransform. CanScrollPrevTab and CanScrollNextTab are recomputed whenever the panel's
 * size, extended width or scroll need changes. The item's RequestClosing event is relayed as the
 * cancellable ItemClosing, and its RequestClosed event removes the item from Items. Setting
 * IsWindowShow moves the templated container into a maximized modal ExtWindow and back.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Zalvito.WinControls.Primitives;

namespace Zalvito.WinControls
{
    /// <summary>
    /// Elements declared as XAML content of the control are added to Items.
    /// </summary>
    [ContentProperty(nameof(Items))]
    public class ExtTabControl : Control
    {
        /// <summary>
        /// Shared across all instances: set while one control handles Ctrl+Tab and cleared on the
        /// next dispatcher pass. KeyDown is handled with handledEventsToo, so marking the event
        /// handled does not stop enclosing tab controls from seeing it; this flag does, so only the
        /// innermost control advances.
        /// </summary>
        private static ExtTabControl current = null;

        private ExtStackPanel tabPanel;
        private Panel contentPresenter;
        private TranslateTransform translate;
        private Storyboard storyBoard;
        private DoubleAnimation animation;
        /// <summary>
        /// True until the storyboard animation is bound to the current header panel;
        /// OnApplyTemplate resets it so a new template's panel gets rebound.
        /// </summary>
        private bool isFrst = true;
        private Grid mainContainer;
        private Grid containerParrent;
        private ExtWindow wd;
        /// <summary>
        /// The tab whose header was right-clicked when the context menu opened; Close and Close
        /// other act on it.
        /// </summary>
        private ExtTabItem contextMenuTab;

        /// <summary>
        /// These three menu items are identified by reference in Cm_MouseUp, so they must stay the
        /// same instances that were added to the menu.
        /// </summary>
        private SplitMenuItem closeMenuItem = new SplitMenuItem() { Header = Zalvito.WinControls.Language.TXT_CLOSE };
        private SplitMenuItem closeOtherMenuItem = new SplitMenuItem() { Header = Zalvito.WinControls.Language.TXT_CLOSE_OTHER };
        private SplitMenuItem closeAllMenuItem = new SplitMenuItem() { Header = Zalvito.WinControls.Language.TXT_CLOSE_ALL };

        private static readonly DependencyProperty ItemsProperty;
        public static readonly DependencyProperty SelectedItemProperty;
        public static readonly DependencyProperty SelectedIndexProperty;
        private static readonly DependencyPropertyKey ScrollTabCommandPropertyKey;
        public static readonly DependencyProperty ScrollTabCommandProperty;
        private static readonly DependencyPropertyKey CanScrollPrevTabPropertyKey;
        public static readonly DependencyProperty CanScrollPrevTabProperty;
        private static readonly DependencyPropertyKey CanScrollNextTabPropertyKey;
        public static readonly DependencyProperty CanScrollNextTabProperty;
        public static readonly DependencyProperty IsWindowShowProperty;
        public static readonly DependencyProperty TabItemHeaderMaxWidthProperty;
        public static readonly DependencyProperty TabItemHeaderMinWidthProperty;

        static ExtTabControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExtTabControl), new FrameworkPropertyMetadata(typeof(ExtTabControl)));

            ItemsProperty = DependencyProperty.Register(nameof(Items), typeof(ObservableCollection<ExtTabItem>), typeof(ExtTabControl));
            SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(ExtTabItem), typeof(ExtTabControl),
                new PropertyMetadata(null, OnSelectedItemChanged));
            // -1 is the "nothing selected" value, matching the null default of SelectedItem.
            SelectedIndexProperty = DependencyProperty.Register(nameof(SelectedIndex), typeof(int), typeof(ExtTabControl),
                new PropertyMetadata(-1, OnSelectedIndexChanged));
            // Read-only properties are written only through their private keys, so outside code
            // can read and bind to them but not set them.
            ScrollTabCommandPropertyKey = DependencyProperty.RegisterReadOnly(nameof(ScrollTabCommand), typeof(ICommand), typeof(ExtTabControl), new PropertyMetadata((PropertyChangedCallback)null));
            ScrollTabCommandProperty = ScrollTabCommandPropertyKey.DependencyProperty;
            CanScrollPrevTabPropertyKey = DependencyProperty.RegisterReadOnly(nameof(CanScrollPrevTab), typeof(bool), typeof(ExtTabControl), new PropertyMetadata(false));
            CanScrollPrevTabProperty = CanScrollPrevTabPropertyKey.DependencyProperty;
            CanScrollNextTabPropertyKey = DependencyProperty.RegisterReadOnly(nameof(CanScrollNextTab), typeof(bool), typeof(ExtTabControl), new PropertyMetadata(false));
            CanScrollNextTabProperty = CanScrollNextTabPropertyKey.DependencyProperty;
            IsWindowShowProperty = DependencyProperty.Register(nameof(IsWindowShow), typeof(bool), typeof(ExtTabControl), new PropertyMetadata(false, OnIsWindowShowChanged));
            // Defaults of 150 and 100 device-independent units; within this class the two widths
            // are only stored.
            TabItemHeaderMaxWidthProperty = DependencyProperty.Register(nameof(TabItemHeaderMaxWidth), typeof(double), typeof(ExtTabControl), new PropertyMetadata(150.0));
            TabItemHeaderMinWidthProperty = DependencyProperty.Register(nameof(TabItemHeaderMinWidth), typeof(double), typeof(ExtTabControl), new PropertyMetadata(100.0));
        }

        public ExtTabControl()
        {
            // The control itself takes no keyboard focus; selection changes move focus into its
            // content instead.
            IsTabStop = false;
            Focusable = false;
            var cm = new ContextMenu();
            // Registered with handledEventsToo so the handler still runs after a menu item has
            // already handled the mouse up.
            cm.AddHandler(MouseUpEvent, new MouseButtonEventHandler(Cm_MouseUp), true);
            cm.Items.Add(this.closeMenuItem);
            cm.Items.Add(this.closeOtherMenuItem);
            cm.Items.Add(this.closeAllMenuItem);
            this.ContextMenu = cm;
            this.ScrollTabCommand = new ActionCommand(this.DoScrollTab);
            // Items is created once here and the setter is private, so the CollectionChanged
            // subscription below covers the control's whole life.
            this.Items = new ObservableCollection<ExtTabItem>();
            this.Items.CollectionChanged += Items_CollectionChanged;
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
        }

        public event EventHandler<ValueChangedEventArgs> SelectedItemChanged;

        public event EventHandler<ItemCancelEventArgs> ItemClosing;

        public event EventHandler<ParamEventArgs> ItemClosed;

        /// <summary>
        /// Keeps the index and the item flags in step with the new item. The nested updates settle
        /// at once: the index callback resolves back to the same item, and setting IsSelected
        /// re-enters ExtTabItem_IsSelectedChanged, which finds the selection already equal.
        /// </summary>
        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var _this = d as ExtTabControl;
            _this.SelectedIndex = _this.SelectedItem == null ? -1 : _this.Items.IndexOf(_this.SelectedItem);
            var newItem = e.NewValue as ExtTabItem;
            if (newItem != null)
                newItem.IsSelected = true;
            var oldItem = e.OldValue as ExtTabItem;
            if (oldItem != null)
                oldItem.IsSelected = false;
            _this.OnSelectedItemChanged(new ValueChangedEventArgs(newItem, oldItem));
        }

        /// <summary>
        /// A negative index clears the selection; an index at or past Items.Count makes the
        /// collection indexer throw ArgumentOutOfRangeException.
        /// </summary>
        private static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var _this = d as ExtTabControl;
            _this.SelectedItem = _this.SelectedIndex < 0 ? null : _this.Items[_this.SelectedIndex];
        }

        private static void OnIsWindowShowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var _this = d as ExtTabControl;
            _this.OnIsWindowShowChanged();
        }

        public ObservableCollection<ExtTabItem> Items
        {
            get { return GetValue(ItemsProperty) as ObservableCollection<ExtTabItem>; }
            private set { SetValue(ItemsProperty, value); }
        }

        public ExtTabItem SelectedItem
        {
            get { return GetValue(SelectedItemProperty) as ExtTabItem; }
            set { SetValue(SelectedItemProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public ICommand ScrollTabCommand
        {
            get { return (ICommand)GetValue(ScrollTabCommandProperty); }
            private set { SetValue(ScrollTabCommandPropertyKey, value); }
        }

        public bool CanScrollNextTab
        {
            get { return (bool)GetValue(CanScrollNextTabProperty); }
            private set { SetValue(CanScrollNextTabPropertyKey, value); }
        }

        public bool CanScrollPrevTab
        {
            get { return (bool)GetValue(CanScrollPrevTabProperty); }
            private set { SetValue(CanScrollPrevTabPropertyKey, value); }
        }

        public bool IsWindowShow
        {
            get { return (bool)GetValue(IsWindowShowProperty); }
            set { SetValue(IsWindowShowProperty, value); }
        }

        public double TabItemHeaderMaxWidth
        {
            get { return (double)GetValue(TabItemHeaderMaxWidthProperty); }
            set { SetValue(TabItemHeaderMaxWidthProperty, value); }
        }

        public double TabItemHeaderMinWidth
        {
            get { return (double)GetValue(TabItemHeaderMinWidthProperty); }
            set { SetValue(TabItemHeaderMinWidthProperty, value); }
        }

        private ICommand closeOtherCommand;
        public ICommand CloseOtherCommand
        {
            get
            {
                // Created lazily on first read and then reused, so bindings always see one command
                // instance.
                if (this.closeOtherCommand == null)
                    this.closeOtherCommand = new ActionCommand(this.DoCloseOther);
                return this.closeOtherCommand;
            }
        }

        private ICommand closeAllCommand;
        public ICommand CloseAllCommand
        {
            get
            {
                if (this.closeAllCommand == null)
                    this.closeAllCommand = new ActionCommand(this.DoCloseAll);
                return this.closeAllCommand;
            }
        }

        /// <summary>
        /// Items are UI elements and can have only one parent. The old template's panels are
        /// therefore emptied and unhooked before the same items are added to the panels of the new
        /// template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (this.tabPanel != null)
            {
                this.tabPanel.NeedScrollViewerChanged -= TabPanel_NeedScrollViewerChanged;
                this.tabPanel.SizeChanged -= TabPanel_SizeChanged;
                this.tabPanel.ExtendWidthChanged -= TabPanel_ExtendWidthChanged;
                this.tabPanel.RenderTransform = null;
                this.tabPanel.Children.Clear();
            }
            if (this.contentPresenter != null)
            {
                this.contentPresenter.Children.Clear();
            }
            // Each named part is required; a missing part or a wrong type throws immediately
            // instead of failing later during scrolling or window switching.
            this.tabPanel = this.Template.FindName("PART_TabPanel", this) as ExtStackPanel;
            if (this.tabPanel == null)
                throw new Exception($"模板中属性 {nameof(ExtTabControl)}中{nameof(ExtTabControl.tabPanel)}为空！");
            this.contentPresenter = this.Template.FindName("PART_TabContentPresenter", this) as Panel;
            if (this.contentPresenter == null)
                throw new Exception($"模板中属性 {nameof(ExtTabControl)}中{nameof(ExtTabControl.contentPresenter)}为空！");
            // The template must give the header panel a TranslateTransform, because scrolling
            // animates its X property.
            this.translate = this.tabPanel.RenderTransform as TranslateTransform;
            if (this.translate == null)
                throw new Exception($"模板中属性 {nameof(ExtTabControl)}中{nameof(ExtTabControl.translate)}为空！");
            this.mainContainer = this.Template.FindName("PART_MainContainer", this) as Grid;
            if (this.mainContainer == null)
                throw new Exception($"模板中属性 {nameof(ExtTabControl)}中{nameof(ExtTabControl.mainContainer)}为空！");
            this.containerParrent = this.Template.FindName("PART_ContainerParrent", this) as Grid;
            if (this.containerParrent == null)
                throw new Exception($"模板中属性 {nameof(ExtTabControl)}中{nameof(ExtTabControl.containerParrent)}为空！");
            // Forces ScrollCont to retarget its animation at the newly found panel.
            this.isFrst = true;
            this.tabPanel.NeedScrollViewerChanged += TabPanel_NeedScrollViewerChanged;
            this.tabPanel.SizeChanged += TabPanel_SizeChanged;
            this.tabPanel.ExtendWidthChanged += TabPanel_ExtendWidthChanged;
            // handledEventsToo lets Ctrl+Tab reach this handler even when a focused child has
            // already handled the key.
            this.containerParrent.AddHandler(KeyDownEvent, new KeyEventHandler(ContainerParrent_KeyDown), true);
            // Items added before the template was applied exist only in Items until this point, so
            // they are attached here in collection order.
            foreach (var item in Items)
            {
                this.tabPanel.Children.Add(item);
                this.contentPresenter.Children.Add(item.ChildPresenter);
            }
            UpdateScrollButton();
            UpdateWindowST();
        }

        /// <summary>
        /// Suppresses the menu unless the click landed on a tab whose close button is visible, so
        /// tabs that cannot be closed get no close menu.
        /// </summary>
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            var item = (e.OriginalSource as UIElement).FindFirstParentByType(typeof(ExtTabItem)) as ExtTabItem;
            if (item == null || item.CloseButtonVisibility != Visibility.Visible)
            {
                e.Handled = true;
                return;
            }
            this.contextMenuTab = item;
            base.OnContextMenuOpening(e);
        }

        private void OnIsWindowShowChanged()
        {
            UpdateWindowST();
        }

        /// <summary>
        /// Runs only once the control is loaded and the template parts exist, which is why both
        /// OnLoaded and OnApplyTemplate call it. Any earlier window is closed first, so a repeated
        /// call never leaves two windows.
        /// </summary>
        private void UpdateWindowST()
        {
            if (!this.IsLoaded)
                return;
            if (this.containerParrent == null || this.mainContainer == null)
                return;
            ClearWindow();
            if (this.IsWindowShow)
            {
                // Detaching containerParrent from mainContainer is required before it can become
                // the window's content.
                this.mainContainer.Children.Clear();
                wd = new ExtWindow() { Title = "TabControl" };
                this.containerParrent.Margin = new Thickness(1, 1, 1, 1);
                wd.Closed += Wd_Closed;
                wd.Content = this.containerParrent;
                wd.WindowState = WindowState.Maximized;
                // ShowDialog blocks in a modal loop, so it is posted to the dispatcher rather than
                // run inside the property-change callback or the Loaded handler.
                this.Dispatcher.BeginInvoke(new Action(() => wd.ShowDialog()));
            }
            else
            {
                this.containerParrent.Margin = new Thickness(0, 0, 0, 0);
                // The count check prevents adding containerParrent a second time when it is
                // already in place.
                if (this.mainContainer.Children.Count == 0)
                    this.mainContainer.Children.Add(this.containerParrent);
            }
        }

        /// <summary>
        /// Handles a user-closed window. Content is cleared first so the container is free, and
        /// then resetting IsWindowShow re-runs UpdateWindowST, which puts the container back into
        /// mainContainer.
        /// </summary>
        private void Wd_Closed(object sender, EventArgs e)
        {
            wd.Closed -= Wd_Closed;
            wd.Content = null;
            wd = null;
            this.IsWindowShow = false;
        }

        private void ClearWindow()
        {
            if (this.wd != null)
            {
                // Unsubscribing before Close stops Wd_Closed from running and flipping
                // IsWindowShow back to false during a programmatic close.
                wd.Closed -= Wd_Closed;
                wd.Close();
                wd.Content = null;
                wd = null;
            }
        }

        /// <summary>
        /// The command parameter is matched by enum name through ToString, so "Next" or a
        /// ScrollItemType value both work; null or an unknown name scrolls to keep the current tab
        /// visible.
        /// </summary>
        private void DoScrollTab(object obj)
        {
            if (obj == null)
            {
                ScrollCont(ScrollItemType.Current);
            }
            else if (Enum.TryParse<ScrollItemType>(obj.ToString(), out var sit))
            {
                ScrollCont(sit);
            }
            else
            {
                ScrollCont(ScrollItemType.Current);
            }
        }

        /// <summary>
        /// animation.To holds the panel's target X offset, which is 0 or negative. left is how many
        /// pixels of headers are hidden on the left, and right is the visible right edge in panel
        /// coordinates. Each tab counts as ChildMinWidth wide. Example: ActualWidth 300,
        /// ChildMinWidth 100, ExtendWidth 800, To -200 gives left 200 and right 500. Selecting
        /// index 6 gives min 600 and max 700; since right is 500, below 700, to becomes 300-700 =
        /// -400.
        /// </summary>
        private void ScrollCont(ScrollItemType type = ScrollItemType.Current)
        {
            // The resting offset and also the largest X the panel may take; scrolled positions are
            // always at or below it.
            const double maxOffset = 0;
            if (this.tabPanel == null)
                return;
            if (this.storyBoard == null)
            {
                // Built once; HoldEnd keeps the panel at the final X after the animation
                // completes, and To starts at 0 to match an unshifted panel.
                this.storyBoard = new Storyboard { FillBehavior = FillBehavior.HoldEnd };
                this.animation = new DoubleAnimation { To = 0, Duration = new Duration(TimeSpan.FromSeconds(0.2)) };
                this.storyBoard.Children.Add(this.animation);
            }
            if (this.isFrst)
            {
                Storyboard.SetTarget(this.animation, this.tabPanel);
                Storyboard.SetTargetProperty(this.animation, new PropertyPath("(StackPanel.RenderTransform).(TranslateTransform.X)"));
                this.isFrst = false;
            }
            double offset = maxOffset;
            double left = offset - this.animation.To.Value;
            double right = this.tabPanel.ActualWidth - this.animation.To.Value;
            double min = 0;
            double max = this.tabPanel.ChildMinWidth;
            double? to = null;
            if (this.CanScrollPrevTab || this.CanScrollNextTab)
            {
                if (type == ScrollItemType.Current)
                {
                    // With no selection IndexOf returns -1, which makes min negative, so the
                    // following block is skipped.
                    min = this.tabPanel.ChildMinWidth * this.tabPanel.Children.IndexOf(this.SelectedItem);
                    if (min >= 0)
                    {
                        max = min + this.tabPanel.ChildMinWidth;
                        // The selected tab starts left of the visible area, so it is aligned to
                        // the left edge; in the example above, selected index 1 with left 200
                        // gives to = -100.
                        if (left > min)
                        {
                            to = -min;
                        }
                        else if (right < max)
                        {
                            to = this.tabPanel.ActualWidth - max;
                        }
                        else if (right > this.tabPanel.ExtendWidth)
                        {
                            to = this.tabPanel.ActualWidth - this.tabPanel.ExtendWidth;
                        }
                        else if (left > (this.tabPanel.ExtendWidth - this.tabPanel.ActualWidth))
                        {
                            to = 0;
                        }
                    }
                }
                else if (type == ScrollItemType.Next && CanScrollNextTab)
                {
                    // Snaps to the nearest whole tab and then moves one tab further: left 200 with
                    // width 100 gives index 3 and to -300. The Prev branch gives index 1 and to
                    // -100.
                    int index = (int)Math.Round(left / this.tabPanel.ChildMinWidth) + 1;
                    to = -index * this.tabPanel.ChildMinWidth;
                }
                else if (type == ScrollItemType.Prev && CanScrollPrevTab)
                {
                    int index = (int)Math.Round(left / this.tabPanel.ChildMinWidth) - 1;
                    to = -index * this.tabPanel.ChildMinWidth;
                }
                else if (type == ScrollItemType.First && CanScrollPrevTab)
                {
                    if (left != 0)
                        to = maxOffset;
                }
                else if (type == ScrollItemType.Last && CanScrollNextTab)
                {
                    if (right != this.tabPanel.ExtendWidth)
                        to = this.tabPanel.ActualWidth - this.tabPanel.ExtendWidth;
                }
            }
            else
            {
                // Scrolling is not possible in either direction, so the panel is returned to its
                // resting offset if it is shifted.
                if (left != 0)
                    to = maxOffset;
            }
            if (to != null)
            {
                // The flags are computed from the target offset rather than the current animated
                // position, so the buttons show where the scroll will end. With to -400 from the
                // example: 300+400 = 700 < 800 enables Next, and -400 != 0 enables Prev.
                CanScrollNextTab = (this.tabPanel.ActualWidth - to) < this.tabPanel.ExtendWidth;
                CanScrollPrevTab = to != maxOffset;
                this.storyBoard.Stop();
                // Starting from the previous target makes each move animate from where the last
                // one was heading, even when it is stopped midway.
                this.animation.From = this.animation.To;
                this.animation.To = to;
                this.storyBoard.Begin();
            }
        }

        /// <summary>
        /// Recomputes both flags from the current target offset and then re-runs ScrollCont. When
        /// no scrolling is needed, the cleared flags make ScrollCont snap the panel back to 0;
        /// otherwise ScrollCont keeps the selected tab visible.
        /// </summary>
        private void UpdateScrollButton()
        {
            if (this.tabPanel == null)
                return;
            if (!this.tabPanel.NeedScrollViewer)
            {
                CanScrollPrevTab = false;
                CanScrollNextTab = false;
                ScrollCont(ScrollItemType.Current);
            }
            else
            {
                var right = this.tabPanel.ActualWidth - this.animation.To;
                CanScrollNextTab = (right < this.tabPanel.ExtendWidth);
                CanScrollPrevTab = this.animation.To != 0;
                ScrollCont(ScrollItemType.Current);
            }
        }

        private void ContainerParrent_KeyDown(object sender, KeyEventArgs e)
        {
            if (ExtTabControl.current != null)
                return;
            if (this.Items.Count == 0)
                return;
            // Ctrl+Tab moves to the next visible tab and Ctrl+Shift+Tab to the previous one,
            // wrapping at both ends.
            if (e.Key == Key.Tab && Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                ExtTabControl.current = this;
                int index = -1;
                if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                {
                    index = GetNextItemIndex(this.SelectedIndex);
                }
                else
                {
                    index = GetPrevItemIndex(this.SelectedIndex);
                }
                this.SelectedIndex = index;
                e.Handled = true;
                // Cleared on a later dispatcher pass, after enclosing controls have seen the same
                // key event and skipped it.
                this.Dispatcher.BeginInvoke(new Action(() => ExtTabControl.current = null));
                return;
            }
        }

        /// <summary>
        /// Steps forward with wrap-around and skips items whose Visibility is not Visible. It stops
        /// when it comes back round to SelectedIndex and returns that index unchanged. Example:
        /// four items, index 3 selected, item 0 collapsed: 4 wraps to 0, which is hidden, so the
        /// recursion returns 1.
        /// </summary>
        private int GetNextItemIndex(int index)
        {
            int nextIndex = index + 1;
            if (nextIndex >= this.Items.Count)
                nextIndex = 0;
            if (nextIndex == this.SelectedIndex)
                return this.SelectedIndex;
            if (this.Items[nextIndex].Visibility != Visibility.Visible)
            {
                return GetNextItemIndex(nextIndex);
            }
            else
            {
                return nextIndex;
            }
        }

        /// <summary>
        /// Mirror of GetNextItemIndex: it steps backward, wraps from -1 to the last item, and skips
        /// items that are not Visible.
        /// </summary>
        private int GetPrevItemIndex(int index)
        {
            int nextIndex = index - 1;
            if (nextIndex <= -1)
                nextIndex = this.Items.Count - 1;
            if (nextIndex == this.SelectedIndex)
                return this.SelectedIndex;
            if (this.Items[nextIndex].Visibility != Visibility.Visible)
            {
                return GetPrevItemIndex(nextIndex);
            }
            else
            {
                return nextIndex;
            }
        }
        /// <summary>
        /// Replace and Move supply both OldItems and NewItems, so a removal followed by an insert
        /// at NewStartingIndex covers them. A Reset from Clear carries no OldItems, so Clear()
        /// works from the header panel's children, which are the only remaining record of the old
        /// items.
        /// </summary>
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null && e.OldItems.Count > 0)
            {
                foreach (ExtTabItem item in e.OldItems)
                {
                    RemoveItem(item);
                }
            }
            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                int index = e.NewStartingIndex;
                foreach (ExtTabItem item in e.NewItems)
                {
                    AddItem(index, item);
                    index++;
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                Clear();
            }
        }

        /// <summary>
        /// Maps an item's own flag to the control's selection. A deselect clears the selection only
        /// if that item is the current one, so the old item going false during a switch does not
        /// wipe the new selection.
        /// </summary>
        private void ExtTabItem_IsSelectedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var item = sender as ExtTabItem;
            if (!(bool)e.NewValue)
            {
                if (this.SelectedItem == item)
                {
                    this.SelectedItem = null;
                }
            }
            else
            {
                this.SelectedItem = item;
            }
        }

        protected virtual void OnSelectedItemChanged(ValueChangedEventArgs e)
        {
            // Posted so that focus moves after the selection change has been applied; if no child
            // accepts focus, the control itself is tried.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First)))
                    this.Focus();
            }));
            var oldItem = e.OldValue as ExtTabItem;
            var newItem = e.NewValue as ExtTabItem;
            // Clears the flag on every other item, which also covers items that set IsSelected on
            // their own without going through SelectedItem.
            foreach (var item in this.Items)
            {
                if (item != newItem)
                    item.IsSelected = false;
            }
            if (oldItem != null)
            {
                var index = this.Items.IndexOf(oldItem);
                // Earlier tabs stack above later ones at 1000 - index, and the selected tab sits
                // at 1001 above all of them. Example: tabs at 1000, 999 and 998; selecting index 2
                // raises it to 1001, and deselecting it later restores 998.
                if (index > -1)
                    Panel.SetZIndex(oldItem, 1000 - index);
            }
            if (newItem != null)
            {
                Panel.SetZIndex(newItem, 1001);
            }
            // Scrolls the newly selected tab into view and refreshes the button flags before
            // listeners are notified.
            UpdateScrollButton();
            SelectedItemChanged?.Invoke(this, e);
        }

        /// <summary>
        /// When called from Items_CollectionChanged the item has already left Items, so the checks
        /// below see the collection after the change. ItemClosed is raised before the selection is
        /// reassigned.
        /// </summary>
        protected virtual void RemoveItem(ExtTabItem item)
        {
            item.RequestClosing -= Item_RequestClosing;
            item.RequestClosed -= Item_RequestClosed;
            item.IsSelectedChanged -= ExtTabItem_IsSelectedChanged;
            if (this.tabPanel != null)
                this.tabPanel.Children.Remove(item);
            if (this.contentPresenter != null)
                this.contentPresenter.Children.Remove(item.ChildPresenter);
            ItemClosed?.Invoke(this, new ParamEventArgs(item));
            // Another tab was closed: the selection stays and its index follows it. A closed
            // selected tab passes the selection to the tab that takes its place, or the last one.
            if (this.SelectedItem != null && this.Items.Contains(this.SelectedItem))
            {
                this.SelectedIndex = this.Items.IndexOf(this.SelectedItem);
            }
            else if (this.Items.Count > this.SelectedIndex && this.SelectedIndex >= 0)
            {
                this.SelectedItem = this.Items[this.SelectedIndex];
            }
            else if (this.Items.Count > 0)
            {
                this.SelectedItem = this.Items[this.Items.Count - 1];
            }
            else
            {
                this.SelectedItem = null;
            }
        }


        protected virtual void AddItem(int index, ExtTabItem item)
        {
            // Gives earlier positions higher z-order so earlier headers overlap later ones,
            // matching the rule used when a selection is dropped.
            Panel.SetZIndex(item, 1000 - index);
            item.RequestClosing += Item_RequestClosing;
            item.RequestClosed += Item_RequestClosed;
            item.IsSelectedChanged += ExtTabItem_IsSelectedChanged;
            // Inserting at the same index in both panels keeps headers, content presenters and
            // Items in the same order; without a template the item is attached later by
            // OnApplyTemplate.
            if (this.tabPanel != null)
            {
                this.tabPanel.Children.Insert(index, item);
                if (this.contentPresenter != null)
                    this.contentPresenter.Children.Insert(index, item.ChildPresenter);
            }
            // 没有选中项时自动选中第一项
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.SelectedItem == null && this.Items.Count > 0)
                    this.SelectedItem = this.Items[0];
            }));
        }

        protected virtual void Clear()
        {
            if (this.tabPanel == null)
                return;
            // Works from a copy because RemoveItem removes each child from the panel while the
            // loop runs.
            var items = this.tabPanel.Children.Cast<ExtTabItem>().ToList();
            foreach (var item in items)
            {
                RemoveItem(item);
            }
        }


        private void DoCloseOther(object obj)
        {
            // Iterates a copy because closed items can be removed from Items by Item_RequestClosed
            // during the loop; the selected tab is kept open.
            foreach (var item in this.Items.ToList())
            {
                if (item == null)
                    continue;
                if (item == this.SelectedItem)
                    continue;
                item.RequestClose();
            }
        }

        private void DoCloseAll(object obj)
        {
            var items = this.Items.ToList();
            foreach (var item in items)
            {
                if (item == null)
                    continue;
                item.RequestClose();
            }
        }


        /// <summary>
        /// Restores the window or inline placement that matches IsWindowShow whenever the control
        /// is loaded again.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.UpdateWindowST();
        }

        /// <summary>
        /// Closes any open window without resetting IsWindowShow, so the window reopens on the next
        /// load.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            ClearWindow();
        }

        private void Item_RequestClosed(object sender, EventArgs e)
        {
            this.Items.Remove(sender as ExtTabItem);
        }

        /// <summary>
        /// Passes on the item's current Cancel value so ItemClosing handlers see any earlier veto,
        /// then copies their decision back to the item.
        /// </summary>
        private void Item_RequestClosing(object sender, CancelEventArgs e)
        {
            var args = new ItemCancelEventArgs(sender) { Cancel = e.Cancel };
            ItemClosing?.Invoke(this, args);
            e.Cancel = args.Cancel;
        }

        /// <summary>
        /// All three header panel changes can alter whether scrolling is possible, so each one
        /// recomputes the buttons and the offset.
        /// </summary>
        private void TabPanel_NeedScrollViewerChanged(object sender, ParamEventArgs e)
        {
            UpdateScrollButton();
        }

        private void TabPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateScrollButton();
        }

        private void TabPanel_ExtendWidthChanged(object sender, ParamEventArgs e)
        {
            UpdateScrollButton();
        }

        /// <summary>
        /// Uses the tab saved when the menu opened. The clicked element is resolved to its MenuItem
        /// and compared by reference with the three stored items.
        /// </summary>
        private void Cm_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.contextMenuTab == null)
                return;
            var menuItem = (e.OriginalSource as UIElement).FindFirstParentByType(typeof(MenuItem)) as MenuItem;
            if (menuItem == null)
                return;
            if (menuItem == this.closeMenuItem)
            {
                this.contextMenuTab.RequestClose();
            }
            else if (menuItem == this.closeOtherMenuItem)
            {
                // Unlike CloseOtherCommand, this keeps the right-clicked tab open rather than the
                // selected one, and it iterates a copy for the same removal reason.
                var items = this.Items.ToList();
                foreach (var item in items)
                {
                    if (item == null)
                        continue;
                    if (item == this.contextMenuTab)
                        continue;
                    item.RequestClose();
                }
            }
            else if (menuItem == this.closeAllMenuItem)
            {
                this.DoCloseAll(null);
            }
        }
    }
}
