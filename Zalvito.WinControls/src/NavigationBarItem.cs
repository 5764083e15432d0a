/*
 * Draws one step of the navigation bar as a ContentControl whose template holds separate header,
 * body and tail grids, each with a step-number text block. When its template is applied, it finds
 * the owning NavigationBar, shows only the grid that matches Position, writes the item's one-based
 * place in the bar's Items into the number blocks, and shifts body and tail items 16 units left. A
 * change to IsSelected calls back into the bar to update SelectedItem or clear SelectedIndex. It
 * also makes the item a tab stop only while it is selected and refreshes the visual states, which
 * also follow mouse hover and the enabled state of the item and its bar.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Runtime.CompilerServices;

namespace Zalvito.WinControls
{
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Selected", GroupName = "SelectionStates")]
    [TemplatePart(Name = "TemplateHead", Type = typeof(Grid))]
    [TemplatePart(Name = "TemplateBody", Type = typeof(Grid))]
    [TemplateVisualState(Name = "Unfocused", GroupName = "FocusStates")]
    [TemplateVisualState(Name = "Focused", GroupName = "FocusStates")]
    [TemplatePart(Name = "TemplateTail", Type = typeof(Grid))]
    [TemplatePart(Name = "TbStepNumberBody", Type = typeof(TextBlock))]
    [TemplatePart(Name = "TbStepNumberTail", Type = typeof(TextBlock))]
    [TemplatePart(Name = "TbStepNumberHead", Type = typeof(TextBlock))]
    [TemplateVisualState(Name = "Unselected", GroupName = "SelectionStates")]
    public class NavigationBarItem : ContentControl
    {
        #region member fields

        /// <summary>
        /// Set on mouse enter and cleared on mouse leave; UpdateVisualState reads it to choose the
        /// MouseOver state.
        /// </summary>
        private bool hasCurrentMouse;  
        private FrameworkElement pnTemplateHeader;
        private FrameworkElement pnTemplateBody;
        private FrameworkElement pnTemplateTail;

        private TextBlock tbStepNumberHead;
        private TextBlock tbStepNumberBody; 
        private TextBlock tbStepNumberTail;
        /// <summary>
        /// A plain field rather than a dependency property: it is read only in OnApplyTemplate, so
        /// changing it after the template is applied does not redraw the item.
        /// </summary>
        private BarItemPostion position;
        #endregion
        #region Associated NavigationBar
        /// <summary>
        /// Recomputed on each access. It tries the logical Parent first, then walks up the visual
        /// tree starting at the item itself, and returns null when no NavigationBar is found.
        /// </summary>
        private NavigationBar navigationBar
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                NavigationBar parent = this.Parent as NavigationBar;
                if (parent != null)
                {
                    return parent;
                }

                DependencyObject nextControl = this;
                do
                {
                    NavigationBar nb = nextControl as NavigationBar;
                    if (nb != null)
                    {
                        return nb;
                    }
                    nextControl = VisualTreeHelper.GetParent(nextControl);
                }
                while (nextControl != null);

                return null;
            }
        }
        #endregion
        #region public BarItemPostion Position
        public BarItemPostion Position
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return position; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { position = value; }
        }
        #endregion
        #region public bool IsSelected
        /// <summary>
        /// The default value is false, so items start unselected.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(NavigationBarItem), new PropertyMetadata(IsSelectedPropertyChanged));

        public bool IsSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return (bool)GetValue(IsSelectedProperty);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                SetValue(IsSelectedProperty, value);
            }
        }

        /// <summary>
        /// Selecting the item pushes it into the bar's SelectedItem, and unselecting it may clear
        /// the bar's index. The item accepts Tab focus only while it is selected, and the visual
        /// states are refreshed last so they reflect the new value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void IsSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NavigationBarItem navigationBarItem = d as NavigationBarItem;
            bool isNewlySelected = (bool)e.NewValue;
            if (isNewlySelected)
            {
                RoutedEventArgs selectedEventArgs = new RoutedEventArgs();
                navigationBarItem.OnSelected(selectedEventArgs);
            }
            else
            {
                RoutedEventArgs unselectedEventArgs = new RoutedEventArgs();
                navigationBarItem.OnUnselected(unselectedEventArgs);
            }
            navigationBarItem.IsTabStop = isNewlySelected;

            // Update the visual state
            navigationBarItem.UpdateVisualState(true);
        }
        #endregion

        /// <summary>
        /// Position defaults to header until NavigationBar.OnApplyTemplate assigns the real
        /// position.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NavigationBarItem()
        {
            this.Position = BarItemPostion.header;

            this.MouseLeftButtonDown += OnClick;

            this.DefaultStyleKey = typeof(NavigationBarItem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NavigationBarItem(string content)
            : this()
        {
            this.Content = content;
        }

        #region Event handlers

        /// <summary>
        /// Clearing the hover flag before refreshing lets the item fall back from MouseOver to
        /// Normal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.hasCurrentMouse = false;
            this.UpdateVisualState();
        }

        /// <summary>
        /// Hover shows only when the item is enabled and not selected; see UpdateVisualState.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            this.hasCurrentMouse = true;
            this.UpdateVisualState();

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
             
            // Without an owning bar, the template parts are not looked up and
            // IniExtNavigationBarItem is not called, because that method reads the bar's Items.
            if (this.navigationBar == null)
                return; 

            this.pnTemplateHeader = this.GetTemplateChild("TemplateHead") as Grid;
            this.pnTemplateBody = this.GetTemplateChild("TemplateBody") as Grid;
            this.pnTemplateTail = this.GetTemplateChild("TemplateTail") as Grid;

            this.tbStepNumberHead = this.GetTemplateChild("TbStepNumberHead") as TextBlock;
            this.tbStepNumberBody = this.GetTemplateChild("TbStepNumberBody") as TextBlock;
            this.tbStepNumberTail = this.GetTemplateChild("TbStepNumberTail") as TextBlock;

            IniExtNavigationBarItem(this.position);
            // Update the visual state
            this.UpdateVisualState();
        }
        
        /// <summary>
        /// Expects all six template parts to be present and an owning bar to exist. The step number
        /// is the item's index in the bar's Items plus one; for example, the third of four items
        /// gets body, the text "3" and a left margin of -16. An item missing from Items shows "0".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IniExtNavigationBarItem(BarItemPostion position)
        {
             
            // All three grids are hidden first so that exactly one, the one matching the position,
            // is left visible.
            this.pnTemplateHeader.Visibility = Visibility.Collapsed;
            this.pnTemplateBody.Visibility = Visibility.Collapsed;
            this.pnTemplateTail.Visibility = Visibility.Collapsed;

            this.tbStepNumberHead.Text = (this.navigationBar.Items.IndexOf(this) + 1).ToString();
            this.tbStepNumberBody.Text = (this.navigationBar.Items.IndexOf(this) + 1).ToString();
            this.tbStepNumberTail.Text = (this.navigationBar.Items.IndexOf(this) + 1).ToString();

            switch (position)
            {
                case BarItemPostion.header:
                    this.pnTemplateHeader.Visibility = Visibility.Visible;
                    break;
                case BarItemPostion.body:
                    this.pnTemplateBody.Visibility = Visibility.Visible;
                    // The negative left margin pulls the item under the edge of the previous one;
                    // header items keep their own margin.
                    this.Margin = new Thickness(-16, 0, 0, 0);
                    break;
                case BarItemPostion.tail:
                    this.pnTemplateTail.Visibility = Visibility.Visible;
                    this.Margin = new Thickness(-16, 0, 0, 0);
                    break;
            }
        }

        /// <summary>
        /// 设置状态信号的状态
        /// </summary>
        /// <param name="useTransitions">是否使用转换处理</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateVisualState(bool useTransitions = true)
        {
            // Handle the Common States
            if (!IsEnabled || this.navigationBar != null && !this.navigationBar.IsEnabled)
            {
                VisualStates.GoToState(this, useTransitions, VisualStates.StateDisabled, VisualStates.StateNormal);
            }
            else if (this.hasCurrentMouse && !IsSelected)
            {
                VisualStates.GoToState(this, useTransitions, VisualStates.StateMouseOver);
            }
            else
            {
                VisualStates.GoToState(this, useTransitions, VisualStates.StateNormal);
            }

            // Handle the Selected states
            if (this.IsSelected == true)
            {
                VisualStates.GoToState(this, useTransitions, VisualStates.StateSelected);
            }
            else
            {
                VisualStates.GoToState(this, useTransitions, VisualStates.StateUnselected);
            }
        }
        
        /// <summary>
        /// Assigning SelectedItem runs the bar's callback, which updates SelectedIndex and the
        /// IsSelected value of every item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnSelected(RoutedEventArgs e)
        {
            if (this.navigationBar != null)
            {
                this.navigationBar.SelectedItem = this;
            }
        }

        /// <summary>
        /// Clears the bar only when this item is the bar's current selection. When the bar itself
        /// moves the selection to another item, SelectedItem already holds the new item, so nothing
        /// is cleared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnUnselected(RoutedEventArgs e)
        {
            if (this.navigationBar != null && this.navigationBar.SelectedItem == this)
            {
                this.navigationBar.SelectedIndex = -1;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClick(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion
    }
}
