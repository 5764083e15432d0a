/*
 * Tracks a 1-based position, CurrentItem, within ItemCount items and picks a visual state from the
 * two. Both property-changed callbacks clamp CurrentItem by assigning it again: to 0 when there
 * are no items, otherwise into 1..ItemCount. That assignment re-enters CurrentItem_Changed, and
 * only the final in-range pass updates the visual state and raises ItemChanged. Command takes a
 * string parameter and moves to the first, last, previous or next item, or by PageSize, leaving
 * the clamping to the callbacks.
 */
namespace Zalvito.WinControls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// GoToViewState picks among these state names, so the template's state group must use the same
    /// spellings.
    /// </summary>
    [TemplateVisualState(GroupName = "ItemStates", Name = "NonoItem")]
    [TemplateVisualState(GroupName = "ItemStates", Name = "NormalItem")]
    [TemplateVisualState(GroupName = "ItemStates", Name = "FirstItem")]
    [TemplateVisualState(GroupName = "ItemStates", Name = "LastItem")]
    [TemplateVisualState(GroupName = "ItemStates", Name = "OneItem")]
    public class ListSelectController : Control
    {
        public static readonly DependencyProperty ItemCountProperty;
        public static readonly DependencyProperty CurrentItemProperty;
        /// <summary>
        /// Step size for the "pgup" and "pgdn" moves, 50 by default; overshooting steps are clamped
        /// later.
        /// </summary>
        public static DependencyProperty PageSizeProperty;
        public static DependencyProperty DiableEditItemProperty;

        static ListSelectController()
        {
            ItemCountProperty = DependencyProperty.Register("ItemCount", typeof(int), typeof(ListSelectController),
                new PropertyMetadata(0, new PropertyChangedCallback(ItemCount_Changed)));

            CurrentItemProperty = DependencyProperty.Register("CurrentItem", typeof(int), typeof(ListSelectController),
                new PropertyMetadata(0, new PropertyChangedCallback(CurrentItem_Changed)));

            PageSizeProperty = DependencyProperty.Register("PageSize", typeof(int), typeof(ListSelectController),
                new PropertyMetadata(50));

            DiableEditItemProperty = DependencyProperty.Register("DiableEditItem", typeof(bool), typeof(ListSelectController),
                new PropertyMetadata(false));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ListSelectController), new FrameworkPropertyMetadata(typeof(ListSelectController)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Sets the first state without a transition, so a freshly applied template does not
            // animate into place.
            GoToViewState(false);
        }

        /// <summary>
        /// The count checks come before the position checks, so a single item shows OneItem even
        /// though it is both first and last. With ItemCount 5, CurrentItem 5 gives LastItem and
        /// CurrentItem 3 gives NormalItem.
        /// </summary>
        private void GoToViewState(bool bTransition)
        {
            if (ItemCount == 0)
            {
                VisualStateManager.GoToState(this, "NonoItem", bTransition);
                return;
            }
            if (ItemCount == 1)
            {
                VisualStateManager.GoToState(this, "OneItem", bTransition);
                return;
            }
            if (CurrentItem == 1)
            {
                VisualStateManager.GoToState(this, "FirstItem", bTransition);
                return;
            }
            if (ItemCount == CurrentItem)
            {
                VisualStateManager.GoToState(this, "LastItem", bTransition);
                return;
            }
            VisualStateManager.GoToState(this, "NormalItem", bTransition);
        }

        private void SetFirstItem()
        {
            CurrentItem = 1;
        }

        private void SetLastItem()
        {
            CurrentItem = ItemCount;
        }

        private void SetNextItem()
        {
            // Next on the last item gives ItemCount + 1, which CurrentItem_Changed pulls back, so
            // moves do not wrap; likewise Prev at 1 gives 0, which returns to 1.
            CurrentItem += 1;
        }

        private void SetPrevItem()
        {
            CurrentItem -= 1;
        }

        private void SetPgDown()
        {
            // With ItemCount 120, CurrentItem 100 and PageSize 50, this sets 150, and the callback
            // clamps it to 120. PgUp from 30 likewise gives -20, which becomes 1.
            CurrentItem += this.PageSize;
        }

        private void SetPgUp()
        {
            CurrentItem -= this.PageSize;
        }

        private static void ItemCount_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var icRec = d as ListSelectController;
            if (icRec == null)
            {
                return;
            }

            if ((int)e.NewValue < 0)
            {
                // The exception reaches the caller of the ItemCount setter.
                throw new Exception("Cannot set ItemCount to a value below zero");
            }

            // When items appear while the position is 0, moving to 1 re-enters
            // CurrentItem_Changed, which updates the state; that is why this branch returns.
            if ((int)e.NewValue > 0 &&
                icRec.CurrentItem < 1)
            {
                icRec.CurrentItem = 1;
                return;
            }

            // Shrinking the count pulls the position down: CurrentItem 8 with ItemCount set to 5
            // becomes 5, and with ItemCount set to 0 it becomes 0.
            if (icRec.CurrentItem > icRec.ItemCount)
            {
                icRec.CurrentItem = icRec.ItemCount;
                return;
            }

            // Reached only when CurrentItem needed no correction, so no nested callback has
            // updated the state.
            icRec.GoToViewState(true);
        }

        public int ItemCount
        {
            get
            {
                return (int)GetValue(ItemCountProperty);
            }
            set
            {
                SetValue(ItemCountProperty, value);
            }
        }

        private static void CurrentItem_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var icRec = d as ListSelectController;
            if (icRec == null)
            {
                return;
            }

            // Each corrective assignment below re-enters this callback with the fixed value, and
            // the return keeps the outer pass from raising ItemChanged for the rejected value. The
            // nested pass reports the rejected value as e.OldValue: after 100 is set to 150 and
            // clamped to 120, the old value is 150.
            var newValue = (int)e.NewValue;
            if (icRec.ItemCount == 0 &&
                newValue != 0)
            {
                icRec.CurrentItem = 0;
                return;
            }

            if (icRec.ItemCount != 0)
            {
                if (newValue < 1)
                {
                    icRec.SetFirstItem();
                    return;
                }

                if (newValue > icRec.ItemCount)
                {
                    icRec.CurrentItem = icRec.ItemCount;
                    return;
                }
            }

            icRec.GoToViewState(true);

            // Invokes the explicit backing delegate, since a field event cannot be raised from
            // outside its class's instance code in any other way here.
            if (null != icRec.m_itemChanged)
            {
                icRec.m_itemChanged(icRec, new ValueChangedEventArgs(e.NewValue, e.OldValue));
            }
        }

        public int CurrentItem
        {
            get
            {
                return (int)GetValue(CurrentItemProperty);
            }
            set
            {
                SetValue(CurrentItemProperty, value);
            }
        }

        public int PageSize
        {
            get
            {
                return (int)GetValue(PageSizeProperty);
            }
            set
            {
                SetValue(PageSizeProperty, value);
            }
        }

        public bool DiableEditItem
        {
            get
            {
                return (bool)GetValue(DiableEditItemProperty);
            }
            set
            {
                SetValue(DiableEditItemProperty, value);
            }
        }

        private ICommand m_commandMove;
        public ICommand Command
        {
            get
            {
                if (m_commandMove == null)
                {
                    // Built once on first access, so bindings always get the same command
                    // instance.
                    m_commandMove = new ActionCommand(OnMoveTo, null);
                }
                return m_commandMove;
            }
        }

        private void OnMoveTo(object param)
        {
            if (null == param)
            {
                return;
            }

            // Matching is case-insensitive, so "PgDn" runs the page-down move; unknown strings do
            // nothing.
            switch (param.ToString().ToLower())
            {
                case "first":
                    SetFirstItem();
                    break;
                case "last":
                    SetLastItem();
                    break;
                case "prev":
                    SetPrevItem();
                    break;
                case "next":
                    SetNextItem();
                    break;
                case "pgup":
                    SetPgUp();
                    break;
                case "pgdn":
                    SetPgDown();
                    break;
            }
        }

        private EventHandler<ValueChangedEventArgs> m_itemChanged;
        public event EventHandler<ValueChangedEventArgs> ItemChanged
        {
            add
            {
                m_itemChanged += value;
            }
            remove
            {
                m_itemChanged -= value;
            }
        }
    }
}
