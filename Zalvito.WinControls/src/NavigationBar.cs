/*
 * Shows a row of step items inside a templated StackPanel and keeps at most one of them selected
 * through two linked properties, SelectedIndex and SelectedItem. Setting SelectedIndex looks up
 * the item and sets SelectedItem. Setting SelectedItem derives the index, writes it back to
 * SelectedIndex, marks each item's IsSelected and raises SelectionChanged. Every change to Items
 * empties the panel and reruns OnApplyTemplate, which re-adds each item as header, body or tail
 * and restores IsSelected from SelectedIndex. Items call back into the bar when their own
 * IsSelected changes, and each callback skips writes that would not change a value, so the cycle
 * ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace Zalvito.WinControls
{
    /// <summary>
    /// Entries in Items are expected to be NavigationBarItem instances: ApplyCurrentSelectionState
    /// throws ArgumentException on any other entry, and OnApplyTemplate stops adding items when it
    /// meets one.
    /// </summary>
    [TemplatePart(Name = "stNavigationBarContainer", Type = typeof(StackPanel))]
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
    public class NavigationBar : ItemsControl
    {
        /// <summary>
        /// Template panel that hosts the items; it stays null until OnApplyTemplate finds a
        /// StackPanel with this name, and the Add, Insert, Remove and Clear helpers do nothing
        /// while it is null.
        /// </summary>
        private StackPanel stNavigationBarContainer; 

        #region public int SelectedIndex
        /// <summary>
        /// The metadata carries only the callback, so the default value is 0; the constructor sets
        /// -1 so that a new bar starts with nothing selected.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int), typeof(NavigationBar), new PropertyMetadata(SelectedIndexPropertyChanged));
        public int SelectedIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (int)GetValue(SelectedIndexProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(SelectedIndexProperty, value); }
        }

        /// <summary>
        /// Keeps SelectedItem in step with the index. Writing the old value back on a refused index
        /// fires this callback again with that old value. For example, with 3 items, setting 5
        /// restores the previous index, and setting 2 selects the third item; -1 maps to a null
        /// item, which clears the selection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SelectedIndexPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NavigationBar navigationBar = (NavigationBar)d;
            int newSelectedIndex = (int)e.NewValue;
            int previousSelectedIndex = (int)e.OldValue;
            // An index outside -1 to Items.Count - 1 is refused.
            if (newSelectedIndex < -1 || newSelectedIndex >= navigationBar.Items.Count)
            {
                navigationBar.SelectedIndex = previousSelectedIndex; 
                return;
            }

            NavigationBarItem itemAtNewIndex = navigationBar.GetItemAtIndex(newSelectedIndex);
            // The comparison ends the round trip with SelectedItemPropertyChanged, which writes
            // SelectedIndex back and re-enters this callback with an item that is already
            // selected.
            if (navigationBar.SelectedItem != itemAtNewIndex)
            {
                navigationBar.SelectedItem = itemAtNewIndex; 
            }
        }
        #endregion

        #region public object SelectedItem
        /// <summary>
        /// The property is typed as object, but the callback only treats NavigationBarItem values
        /// as items.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(NavigationBar), new PropertyMetadata(SelectedItemPropertyChanged));
        public object SelectedItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return GetValue(SelectedItemProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A value that is not in Items is dropped silently. Bindings and styles call
                // SetValue directly and skip this check, so SelectedItemPropertyChanged checks
                // membership again.
                if (value == null || Items.Contains(value))
                {
                    SetValue(SelectedItemProperty, value);
                }
            }
        }

        /// <summary>
        /// Derives the index from the new item, stores it in SelectedIndex, then applies the
        /// selection to every item. A value that is not a NavigationBarItem becomes null through
        /// the cast, so it yields index -1 and clears the selection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SelectedItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NavigationBar navigationBar = (NavigationBar)d;
            NavigationBarItem oldNavigationBarItem = e.OldValue as NavigationBarItem;
            NavigationBarItem newNavigationBarItem = e.NewValue as NavigationBarItem;
    
            int index = newNavigationBarItem == null ? -1 : navigationBar.Items.IndexOf(newNavigationBarItem);
            if (newNavigationBarItem != null && index == -1)
            {
                // attempted to set the item to one that is not in the Items collection
                // so put back the old item
                navigationBar.SelectedItem = oldNavigationBarItem;
                return;
            }
    
            // This write re-enters SelectedIndexPropertyChanged, which finds the matching item
            // already in SelectedItem and stops.
            navigationBar.SelectedIndex = index;
            // Apply the transitions from the removed to added item
            navigationBar.ApplyCurrentSelectionState(oldNavigationBarItem, newNavigationBarItem);
        }
        #endregion


        public event RoutedEventHandler SelectionChange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { AddHandler(SelectionChangeEvent, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { RemoveHandler(SelectionChangeEvent, value); }
        }

        /// <summary>
        /// Used as the RoutedEvent of the SelectionChangedEventArgs that ApplyCurrentSelectionState
        /// builds.
        /// </summary>
        public static readonly RoutedEvent SelectionChangeEvent =
            EventManager.RegisterRoutedEvent("SelectionChange", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NavigationBar));

        /// <summary>
        /// Raised through OnSelectionChanged, with the bar as sender and one-element or empty
        /// removed and added lists.
        /// </summary>
        public event SelectionChangedEventHandler SelectionChanged;

        /// <summary>
        /// DefaultStyleKey lets WPF find this type's default style, which supplies the template and
        /// its container panel. The IsEnabledChanged handler refreshes the Normal or Disabled
        /// state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NavigationBar()
        {
            this.SelectedIndex = -1;

            this.IsEnabledChanged +=
                delegate (object sender, DependencyPropertyChangedEventArgs e)
                {
                    this.UpdateVisualState();
                };

            this.KeyDown +=
                delegate (object sender, KeyEventArgs e)
                {
                    OnKeyDown(e);
                };

            this.DefaultStyleKey = typeof(NavigationBar);
        }

        /// <summary>
        /// Rebuilds the panel from Items. WPF calls it when the template is applied, and
        /// OnItemsChanged calls it after every collection change. The counter starts at 1, so with
        /// 3 items the positions come out as header, body, tail; a single item matches the first
        /// test and becomes header. The loop returns at the first entry that is not a
        /// NavigationBarItem, before the selection step runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.stNavigationBarContainer = this.GetTemplateChild("stNavigationBarContainer") as StackPanel;

            var index = 0;

            // An empty bar leaves the panel empty and does not touch any IsSelected value.
            if (this.Items == null)
                return;
            if (this.Items.Count <= 0)
                return;

            foreach (var item in this.Items)
            {
                index++; 
                var nbi = item as NavigationBarItem;
                if (nbi == null)
                    return; 


                if (index == 1)
                    nbi.Position = BarItemPostion.header;
                else if (index == this.Items.Count)
                    nbi.Position = BarItemPostion.tail;
                else
                    nbi.Position = BarItemPostion.body;

                // Positions are set before the item enters the panel, because the item reads
                // Position only when its own template is applied.
                AddNavigationBarItem(nbi); 
            }

            // SelectedIndex may equal Items.Count here after a removal; such an index selects
            // nothing. A non-NavigationBarItem entry would give a null reference.
            if (this.SelectedIndex >= 0 && this.SelectedIndex < this.Items.Count)
                (this.Items[this.SelectedIndex] as NavigationBarItem).IsSelected = true;
            else
                foreach (var item in this.Items)
                {
                    (item as NavigationBarItem).IsSelected = false;
                }

        }

        /// <summary>
        /// Called when the collection of items has changed
        /// </summary>
        /// <param name="e">Event Data</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            // Emptying the panel first matters because AddNavigationBarItem skips items already
            // present; without it a removed item would stay visible and a moved item would keep
            // its old slot.
            ClearAllExtNavigationBarItem(); 
            base.OnItemsChanged(e);
            OnApplyTemplate(); 
        }


        /// <summary>
        /// Returns false at the last index; otherwise it increments SelectedIndex, and the property
        /// callback selects the matching item. With no items, Count - 1 equals -1, so the starting
        /// index -1 returns false. From -1 it moves to 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GoToNextItem()
        {
            if (this.SelectedIndex == this.Items.Count - 1)
            {
                return false;
            }

            this.SelectedIndex++;
            return true;
        }

        /// <summary>
        /// Decrements the index; from 0 it goes to -1, which clears the selection. At -1 the step
        /// to -2 is refused by SelectedIndexPropertyChanged, which restores -1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GoToLastItem()
        {
            if (this.SelectedIndex < -1)
            {
                return;
            }

            this.SelectedIndex--;
        }

        /// <summary>
        /// Handlers get the bar as sender and args whose lists hold the previous and new items.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnSelectionChanged(SelectionChangedEventArgs args)
        {
            if (this.SelectionChanged != null)
            {
                this.SelectionChanged(this, args);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
            {
                return;
            }
        }

        /// <summary>
        /// Write-only alternative to assigning ItemsSource directly.
        /// </summary>
        public IEnumerable ItemsSourceNew
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Clearing Items first is required because WPF throws when ItemsSource is set
                // while Items holds directly added entries; while ItemsSource is in use, Items
                // can't be cleared and needn't be.
                if (this.Items != null && this.ItemsSource == null) 
                    this.Items.Clear(); 

                // Assigning ItemsSource makes WPF notify OnItemsChanged, which rebuilds the panel.
                this.ItemsSource = value;
            }
        }

        #region Helper method

        /// <summary>
        /// Attempts to apply the states and transitions to visually represent the selection of items
        /// </summary>
        /// <param name="oldNavigationBarItem">Item that was selected</param>
        /// <param name="newNavigationBarItem">Item that is now selected</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyCurrentSelectionState(NavigationBarItem oldNavigationBarItem, NavigationBarItem newNavigationBarItem)
        {
            // First set the isSelected property since this drives the animations
            foreach (var item in this.Items)
            {
                // Any entry that is not a NavigationBarItem aborts the whole update, including the
                // SelectionChanged notification.
                var nbi = item as NavigationBarItem;
                if (nbi == null)
                    throw new ArgumentException("not ok type");

                // Only values that differ are written, so each item's IsSelected callback fires at
                // most once. Those callbacks call back into the bar through OnSelected and
                // OnUnselected, but SelectedItem already holds the new item by then, so the nested
                // writes change nothing.
                if (nbi != newNavigationBarItem && nbi.IsSelected)
                    nbi.IsSelected = false;
                else if (nbi == newNavigationBarItem)
                    nbi.IsSelected = true;
            }

            RoutedEvent routedEvent = NavigationBar.SelectionChangeEvent;
            // A null old or new item becomes an empty list, so handlers always receive non-null
            // RemovedItems and AddedItems.
            var removeItems = oldNavigationBarItem == null ? new List<NavigationBarItem>() : new List<NavigationBarItem>() { oldNavigationBarItem };
            var addItems = newNavigationBarItem == null ? new List<NavigationBarItem>() : new List<NavigationBarItem>() { newNavigationBarItem };
            SelectionChangedEventArgs selectionChangedEventArgs = new SelectionChangedEventArgs(routedEvent, removeItems, addItems);
    
            this.OnSelectionChanged(selectionChangedEventArgs);
        }

        /// <summary>
        /// Updates the visual state of the navigation bar when its enabled state changes.
        /// </summary>
        /// <param name="useTransitions">True to use state transitions.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateVisualState(bool useTransitions = true)
        {
            // Handle the Common States
            if (!IsEnabled)
            {
                VisualStates.GoToState(this, useTransitions, VisualStates.StateDisabled);
            }
            else
            {
                VisualStates.GoToState(this, useTransitions, VisualStates.StateNormal);
            }
        }

        #endregion

        #region ext functions

        /// <summary>
        /// 添加扩展的NavigationBarItem
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddNavigationBarItem(NavigationBarItem item)
        {
            if (item == null)
                return;

            if (this.stNavigationBarContainer != null && !this.stNavigationBarContainer.Children.Contains(item))
                this.stNavigationBarContainer.Children.Add(item);
        }

        /// <summary>
        /// Inserts the extended NavigationBarItem
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InsertNavigationBarItem(int index,NavigationBarItem item)
        {
            if (this.stNavigationBarContainer != null && !this.stNavigationBarContainer.Children.Contains(item))
                this.stNavigationBarContainer.Children.Insert(index,item);
        }

        /// <summary>
        /// 删除扩展的NavigationBarItem
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveNavigationBarItem(NavigationBarItem item)
        {
            if (this.stNavigationBarContainer != null && this.stNavigationBarContainer.Children.Contains(item))
                this.stNavigationBarContainer.Children.Remove(item);
        }

        /// <summary>
        /// 清除所有扩展的NavigationBarItem
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearAllExtNavigationBarItem()
        {
            if (this.stNavigationBarContainer != null )
                this.stNavigationBarContainer.Children.Clear(); 
        }

        /// <summary>
        /// Returns null both for an index outside 0 to Count - 1 and for an entry that is not a
        /// NavigationBarItem, so -1 yields null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NavigationBarItem GetItemAtIndex(int index)
        {
            if (index < 0 || index >= this.Items.Count)
            {
                return null;
            }
            return this.Items[index] as NavigationBarItem;
        }
        #endregion
    }
}
