/*
 * A TreeView whose item containers at every level are ExtTreeViewItem instances, because both the
 * tree and each item generate that type for their children. Each item exposes read-only Depth,
 * IsFirstItem and IsLastItem values for its template. On load, an item queues UpdatePosition on
 * the dispatcher, which counts its TreeViewItem ancestors and finds its index among the parent's
 * Items. On unload, the values go back to 0, false and false. A template part named PART_BORDER,
 * when present, toggles IsExpanded on a left click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace Zalvito.WinControls
{
  public class ExtTreeView : TreeView
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    static ExtTreeView()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof (ExtTreeView), new FrameworkPropertyMetadata(typeof (ExtTreeView)));
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override DependencyObject GetContainerForItemOverride()
    {
      // Top-level items get ExtTreeViewItem containers, and the same override on each item carries
      // this down to nested levels.
      return new ExtTreeViewItem();
    }
  }
  public class ExtTreeViewItem : TreeViewItem
  {
    private UIElement mBorder;
    /// <summary>
    /// These are read-only registrations: only this class can change the values, through the
    /// private setters, while templates and bindings can still read them.
    /// </summary>
    private static readonly DependencyPropertyKey IsFirstItemPropertyKey;
    private static readonly DependencyPropertyKey IsLastItemPropertyKey;
    private static readonly DependencyPropertyKey DepthPropertyKey;
    [MethodImpl(MethodImplOptions.NoInlining)]
    static ExtTreeViewItem()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof (ExtTreeViewItem), new FrameworkPropertyMetadata(typeof (ExtTreeViewItem)));
      ExtTreeViewItem.IsFirstItemPropertyKey = DependencyProperty.RegisterReadOnly("IsFirstItem", typeof (bool), typeof (ExtTreeViewItem), new PropertyMetadata(false));
      ExtTreeViewItem.IsLastItemPropertyKey = DependencyProperty.RegisterReadOnly("IsLastItem", typeof (bool), typeof (ExtTreeViewItem), new PropertyMetadata(false));
      ExtTreeViewItem.DepthPropertyKey = DependencyProperty.RegisterReadOnly("Depth", typeof (int), typeof (ExtTreeViewItem), new PropertyMetadata(0));
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ExtTreeViewItem()
    {
      this.DefaultStyleKey = typeof (ExtTreeViewItem);
      // Position values are computed on Loaded and cleared on Unloaded, so a container that
      // unloads and loads again recomputes them.
      this.Loaded += new RoutedEventHandler(this.OnItemLoaded);
      this.Unloaded += new RoutedEventHandler(this.OnItemUnloaded);
    }
    public int Depth
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return (int) this.GetValue(ExtTreeViewItem.DepthPropertyKey.DependencyProperty);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set
      {
        this.SetValue(ExtTreeViewItem.DepthPropertyKey, value);
      }
    }
    public bool IsFirstItem
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return (bool) this.GetValue(ExtTreeViewItem.IsFirstItemPropertyKey.DependencyProperty);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set
      {
        this.SetValue(ExtTreeViewItem.IsFirstItemPropertyKey, value);
      }
    }
    public bool IsLastItem
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return (bool) this.GetValue(ExtTreeViewItem.IsLastItemPropertyKey.DependencyProperty);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set
      {
        this.SetValue(ExtTreeViewItem.IsLastItemPropertyKey, value);
      }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override DependencyObject GetContainerForItemOverride()
    {
      return new ExtTreeViewItem();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      // A template can be applied more than once. Unhooking the previous border stops it from
      // toggling this item after it has been replaced.
      if (this.mBorder != null)
        this.mBorder.MouseLeftButtonDown -= new MouseButtonEventHandler(this.OnBorderMouseLeftButtonDown);
      this.mBorder = this.Template.FindName("PART_BORDER", this) as UIElement;
      if (this.mBorder == null)
        return;
      // Registered with handledEventsToo set to true, so the toggle runs even when an element
      // inside the border has already marked the click handled. Each click flips IsExpanded,
      // opening a collapsed item and closing an open one.
      this.mBorder.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(this.OnBorderMouseLeftButtonDown), true);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnBorderMouseLeftButtonDown(object d, MouseButtonEventArgs e)
    {
      this.IsExpanded = !this.IsExpanded;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnItemLoaded(object d, RoutedEventArgs e)
    {
      // Queued on the dispatcher instead of run directly, so the position is computed on a later
      // dispatcher turn, after the Loaded handler has returned.
      this.Dispatcher.BeginInvoke(new Action(this.UpdatePosition));
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnItemUnloaded(object d, RoutedEventArgs e)
    {
      this.Depth = 0;
      this.IsFirstItem = false;
      this.IsLastItem = false;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private int CalculateDepth()
    {
      // An item that is not loaded reports a depth of 0.
      if (!this.IsLoaded)
        return 0;
      int depth = 0;
      // The walk counts only TreeViewItem ancestors and stops at the TreeView, which is not one.
      // Example: a child of a root item finds the root item (depth 1), then the TreeView, and ends
      // at 1, while a root item ends at 0.
      TreeViewItem treeViewItem = this.GetParentItem() as TreeViewItem;
      while (treeViewItem != null)
      {
        ++depth;
        // Ext items reuse GetParentItem so generated parents are also found. Other TreeViewItems
        // are followed only through their logical Parent.
        if (treeViewItem is ExtTreeViewItem)
          treeViewItem = (treeViewItem as ExtTreeViewItem).GetParentItem() as TreeViewItem;
        else
          treeViewItem = treeViewItem.Parent as TreeViewItem;
      }
      return depth;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private object GetParentItem()
    {
      // Items declared directly have a logical Parent. When Parent is null, as for containers
      // generated from bound data, the code falls back to the nearest ItemsControl ancestor
      // returned by the visual tree search.
      if (this.Parent != null)
        return this.Parent;
      return VisualTreeHelperExtensions.FindFirstParentByType(this, typeof (ItemsControl)) as ItemsControl;
    }
    /// <summary>
    /// The item is looked up by its container first, so equal data values each get their own
    /// index, then by Header, then by the container itself, covering bound data and directly
    /// added items. If none is found, index stays -1 and both flags become false, unless the list is
    /// empty.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdatePosition()
    {
      // Depth is updated even when no parent ItemsControl is found; in that case the flags keep
      // their current values.
      this.Depth = this.CalculateDepth();
      ItemsControl itemsControl = this.GetParentItem() as ItemsControl;
      if (itemsControl == null)
        return;
      int index = itemsControl.ItemContainerGenerator.IndexFromContainer(this);
      if (index == -1)
        index = itemsControl.Items.IndexOf(this.Header);
      if (index == -1)
        index = itemsControl.Items.IndexOf(this);
      // Example: with 3 items, index 0 sets IsFirstItem and index 2 sets IsLastItem. A single item
      // at index 0 is both first and last.
      this.IsFirstItem = index == 0;
      this.IsLastItem = index == itemsControl.Items.Count - 1;
    }
  }
}
