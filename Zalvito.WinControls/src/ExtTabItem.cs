/*
 * A tab item control whose child element lives in a separate Grid, ChildPresenter, which is shown
 * only while IsSelected is true. Setting Child swaps the single element in that Grid, and setting
 * IsSelected toggles the Grid's visibility; each change then raises its matching changed event. A
 * left mouse click selects the item but never deselects it. Closing runs from CloseCommand through
 * RequestClose and OnClosing. It does nothing unless CloseButtonVisibility is Visible, lets
 * RequestClosing handlers cancel, and only then raises RequestClosed.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.ComponentModel;
using System.Runtime.CompilerServices;
namespace Zalvito.WinControls
{
  /// <summary>
  /// XAML content placed inside the element is assigned to Child, which the Child callback then
  /// moves into ChildPresenter.
  /// </summary>
  [ContentProperty("Child")]
  public class ExtTabItem : Control
  {
    public static readonly DependencyProperty ChildProperty;
    public static readonly DependencyProperty IsSelectedProperty;
    /// <summary>
    /// This is private and registered without a default or callback. Each instance fills it once in
    /// the constructor through the private setter, and nothing shown replaces it afterwards.
    /// </summary>
    private static readonly DependencyProperty ChildPresenterProperty;
    public static readonly DependencyProperty HeaderProperty;
    public static readonly DependencyProperty HeaderTemplateProperty;
    public static readonly DependencyProperty CloseButtonVisibilityProperty;
    /// <summary>
    /// Holds the cached command returned by CloseCommand and stays null until that property is
    /// first read.
    /// </summary>
    private ICommand mCloseCommand;
    static ExtTabItem()
    {
      // Makes the control look up its default style under the ExtTabItem type key instead of the
      // key of its base class.
      DefaultStyleKeyProperty.OverrideMetadata(typeof (ExtTabItem), new FrameworkPropertyMetadata(typeof (ExtTabItem)));
      ExtTabItem.ChildProperty = DependencyProperty.Register("Child", typeof (UIElement), typeof (ExtTabItem), new PropertyMetadata(null, new PropertyChangedCallback(ExtTabItem.OnChildPropertyChanged)));
      ExtTabItem.ChildPresenterProperty = DependencyProperty.Register("ChildPresenter", typeof (Grid), typeof (ExtTabItem));
      ExtTabItem.IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof (bool), typeof (ExtTabItem), new PropertyMetadata(false, new PropertyChangedCallback(ExtTabItem.OnIsSelectedPropertyChanged)));
      ExtTabItem.HeaderProperty = DependencyProperty.Register("Header", typeof (object), typeof (ExtTabItem));
      ExtTabItem.HeaderTemplateProperty = DependencyProperty.Register("HeaderTemplate", typeof (DataTemplate), typeof (ExtTabItem));
      // Defaults to Collapsed, so RequestClose returns without raising anything until this is set
      // to Visible.
      ExtTabItem.CloseButtonVisibilityProperty = DependencyProperty.Register("CloseButtonVisibility", typeof (Visibility), typeof (ExtTabItem), new PropertyMetadata(Visibility.Collapsed, new PropertyChangedCallback(ExtTabItem.CloseButtonVisibilityPropertyChanged)));
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ExtTabItem()
    {
      // The item takes no keyboard focus, so it becomes selected only by a mouse click or by
      // setting IsSelected in code.
      this.IsTabStop = false;
      this.Focusable = false;
      this.ChildPresenter = new Grid();
      // Starts collapsed to match the IsSelected default of false. The IsSelected callback runs
      // only when the value changes, so nothing else would hide it initially.
      this.ChildPresenter.Visibility = Visibility.Collapsed;
    }
    private static void OnChildPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ExtTabItem extTabItem = d as ExtTabItem;
      // The presenter is rebuilt before ChildChanged is raised, so handlers already find the new
      // child inside the Grid.
      extTabItem.ResetChildPresenter();
      extTabItem.OnChildChanged(e);
    }
    private static void OnIsSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ExtTabItem extTabItem = d as ExtTabItem;
      // Reads the value through the IsSelected property rather than e.NewValue; inside the
      // callback both hold the new value.
      extTabItem.ChildPresenter.Visibility = extTabItem.IsSelected ? Visibility.Visible : Visibility.Collapsed;
      extTabItem.OnIsSelectedChanged(e);
    }
    private static void CloseButtonVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }
    public UIElement Child
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.GetValue(ExtTabItem.ChildProperty) as UIElement;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.SetValue(ExtTabItem.ChildProperty, value);
      }
    }
    internal Grid ChildPresenter
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.GetValue(ExtTabItem.ChildPresenterProperty) as Grid;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set
      {
        this.SetValue(ExtTabItem.ChildPresenterProperty, value);
      }
    }
    public bool IsSelected
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return (bool) this.GetValue(ExtTabItem.IsSelectedProperty);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.SetValue(ExtTabItem.IsSelectedProperty, value);
      }
    }
    public object Header
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.GetValue(ExtTabItem.HeaderProperty);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.SetValue(ExtTabItem.HeaderProperty, value);
      }
    }
    public DataTemplate HeaderTemplate
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return this.GetValue(ExtTabItem.HeaderTemplateProperty) as DataTemplate;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.SetValue(ExtTabItem.HeaderTemplateProperty, value);
      }
    }
    public Visibility CloseButtonVisibility
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return (Visibility) this.GetValue(ExtTabItem.CloseButtonVisibilityProperty);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        this.SetValue(ExtTabItem.CloseButtonVisibilityProperty, value);
      }
    }
    public ICommand CloseCommand
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        if (this.mCloseCommand == null)
        {
          // Built on first read and then reused, so every binding to CloseCommand shares one
          // instance. Its action ignores the command parameter and ends in RequestClose.
          this.mCloseCommand = new ActionCommand(new Action<object>(this.Close), null);
        }
        return this.mCloseCommand;
      }
    }
    public event DependencyPropertyChangedEventHandler ChildChanged;
    public event DependencyPropertyChangedEventHandler IsSelectedChanged;
    public event EventHandler<CancelEventArgs> RequestClosing;
    public event EventHandler RequestClosed;
    /// <summary>
    /// All RequestClosing handlers receive the same CancelEventArgs, and RequestClosed is skipped
    /// if Cancel is true after they run. An override that skips this base call raises neither
    /// event.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void OnClosing(CancelEventArgs e)
    {
      if (this.RequestClosing != null)
        this.RequestClosing(this, e);
      if (e.Cancel || this.RequestClosed == null)
        return;
      this.RequestClosed(this, new EventArgs());
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Close(object d)
    {
      this.RequestClose();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ResetChildPresenter()
    {
      // Clearing first keeps the Grid at no more than one element, the current Child. A null Child
      // leaves the Grid empty.
      this.ChildPresenter.Children.Clear();
      if (this.Child == null)
        return;
      this.ChildPresenter.Children.Add(this.Child);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void OnChildChanged(DependencyPropertyChangedEventArgs e)
    {
      if (this.ChildChanged == null)
        return;
      this.ChildChanged(this, e);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void OnIsSelectedChanged(DependencyPropertyChangedEventArgs e)
    {
      if (this.IsSelectedChanged == null)
        return;
      this.IsSelectedChanged(this, e);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
    }
    /// <summary>
    /// Selection is one-way. Clicking an unselected item sets IsSelected to true, while clicking a
    /// selected item leaves it as is, so deselecting has to be done in code.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
      base.OnMouseLeftButtonDown(e);
      if (this.IsSelected)
        return;
      this.IsSelected = true;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RequestClose()
    {
      if (this.CloseButtonVisibility != Visibility.Visible)
        return;
      this.OnClosing(new CancelEventArgs());
    }
  }
}
