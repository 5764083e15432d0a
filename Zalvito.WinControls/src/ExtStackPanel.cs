namespace Zalvito.WinControls
{
  using System;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  
  /// <summary>
  /// Lays out visible children left to right at one shared width, kept between ChildMinWidth and
  /// ChildMaxWidth, and reports the total width used and whether scrolling is needed.
  /// </summary>
  public class ExtStackPanel: Panel
  {
    public double ChildMaxWidth
    {
      get { return (double) this.GetValue(ExtStackPanel.ChildMaxWidthProperty); }
      set { this.SetValue(ExtStackPanel.ChildMaxWidthProperty, value); }
    }

    public double ChildMinWidth
    {
      get { return (double) this.GetValue(ExtStackPanel.ChildMinWidthProperty); }
      set { this.SetValue(ExtStackPanel.ChildMinWidthProperty, value); }
    }

    private EventHandler<ParamEventArgs> needScrollViewerChanged;

    public static readonly DependencyProperty ChildMaxWidthProperty = DependencyProperty.Register("ChildMaxWidth", typeof (double), typeof (ExtStackPanel), new PropertyMetadata((object) 150.0, ExtStackPanel.OnChildMaxWidthChanged));
    public static readonly DependencyProperty ChildMinWidthProperty = DependencyProperty.Register("ChildMinWidth", typeof (double), typeof (ExtStackPanel), new PropertyMetadata((object) 100.0, ExtStackPanel.OnChildMinWidthChanged));
    private static readonly DependencyPropertyKey NeedScrollViewerPropertyKey = DependencyProperty.RegisterReadOnly("NeedScrollViewer", typeof (bool), typeof (ExtStackPanel), new PropertyMetadata((object) false, ExtStackPanel.OnNeedScrollViewerChanged));

    public bool NeedScrollViewer
    {
      get { return (bool) this.GetValue(ExtStackPanel.NeedScrollViewerProperty); }
      private set { this.SetValue(ExtStackPanel.NeedScrollViewerPropertyKey, value); }
    }
    
    public static readonly DependencyProperty NeedScrollViewerProperty = ExtStackPanel.NeedScrollViewerPropertyKey.DependencyProperty;

    /// <summary>
    /// The add and remove accessors swap the delegate with CompareExchange and retry until no other
    /// thread changed it in between.
    /// </summary>
    public event EventHandler<ParamEventArgs> NeedScrollViewerChanged
    {
      add
      {
        EventHandler<ParamEventArgs> eventHandler1 = this.needScrollViewerChanged;
        EventHandler<ParamEventArgs> eventHandler2;
        do
        {
          eventHandler2 = eventHandler1;
          EventHandler<ParamEventArgs> eventHandler3 = (EventHandler<ParamEventArgs>) Delegate.Combine((Delegate) eventHandler2, (Delegate) value);
          eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler<ParamEventArgs>>(ref this.needScrollViewerChanged, eventHandler3, eventHandler2);
        }
        while (eventHandler1 != eventHandler2);
      }
      remove
      {
        EventHandler<ParamEventArgs> eventHandler1 = this.needScrollViewerChanged;
        EventHandler<ParamEventArgs> eventHandler2;
        do
        {
          eventHandler2 = eventHandler1;
          EventHandler<ParamEventArgs> eventHandler3 = (EventHandler<ParamEventArgs>) Delegate.Remove((Delegate) eventHandler2, (Delegate) value);
          eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler<ParamEventArgs>>(ref this.needScrollViewerChanged, eventHandler3, eventHandler2);
        }
        while (eventHandler1 != eventHandler2);
      }
    }

    public double ExtendWidth
    {
      get { return (double) this.GetValue(ExtStackPanel.ExtendWidthProperty); }
      private set { this.SetValue(ExtStackPanel.ExtendWidthPropertyKey, value); }
    }
    
    private EventHandler<ParamEventArgs> extendWidthChanged;

    private static readonly DependencyPropertyKey ExtendWidthPropertyKey = DependencyProperty.RegisterReadOnly("ExtendWidth", typeof (double), typeof (ExtStackPanel), new PropertyMetadata((object) 0.0, ExtStackPanel.OnExtendWidthChanged));

    public static readonly DependencyProperty ExtendWidthProperty = ExtStackPanel.ExtendWidthPropertyKey.DependencyProperty;
    
    public event EventHandler<ParamEventArgs> ExtendWidthChanged
    {
      add
      {
        EventHandler<ParamEventArgs> eventHandler1 = this.extendWidthChanged;
        EventHandler<ParamEventArgs> eventHandler2;
        do
        {
          eventHandler2 = eventHandler1;
          EventHandler<ParamEventArgs> eventHandler3 = (EventHandler<ParamEventArgs>) Delegate.Combine((Delegate) eventHandler2, (Delegate) value);
          eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler<ParamEventArgs>>(ref this.extendWidthChanged, eventHandler3, eventHandler2);
        }
        while (eventHandler1 != eventHandler2);
      }
      remove
      {
        EventHandler<ParamEventArgs> eventHandler1 = this.extendWidthChanged;
        EventHandler<ParamEventArgs> eventHandler2;
        do
        {
          eventHandler2 = eventHandler1;
          EventHandler<ParamEventArgs> eventHandler3 = (EventHandler<ParamEventArgs>) Delegate.Remove((Delegate) eventHandler2, (Delegate) value);
          eventHandler1 = System.Threading.Interlocked.CompareExchange<EventHandler<ParamEventArgs>>(ref this.extendWidthChanged, eventHandler3, eventHandler2);
        }
        while (eventHandler1 != eventHandler2);
      }
    }

    protected override Size MeasureOverride(Size availableSize)
    {
      double width = availableSize.Width;
      // The share is truncated to whole units, so children never overrun the available width
      // through rounding. Example: 500 / 3 gives 166, which ChildMaxWidth 150 then caps to 150.
      // Only visible children share the width.
      int count = this.Children.OfType<UIElement>().Count(x => x.Visibility != Visibility.Collapsed);
      if (count != 0)
        width = (double) (int) (width / (double) count);
      double num1 = Math.Min(width, this.ChildMaxWidth);
      // The minimum is applied after the maximum, so ChildMinWidth wins when the two limits
      // conflict.
      double num2 = Math.Max(num1, this.ChildMinWidth);
      Size availableSize1 = new Size(num2, availableSize.Height);
      double val1 = 0.0;
      double val2 = 0.0;
      foreach (UIElement child in this.Children)
      {
        if (child.Visibility != Visibility.Collapsed)
        {
          child.Measure(availableSize1);
          val1 += child.DesiredSize.Width;
          val2 = Math.Max(val2, child.DesiredSize.Height);
        }
      }
      // The panel always claims the full available width, whatever the children want, and is as
      // tall as its tallest visible child.
      return new Size(availableSize.Width, val2);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
      double width = finalSize.Width;
      // Only visible children share the width.
      int count = this.Children.OfType<UIElement>().Count(x => x.Visibility != Visibility.Collapsed);
      if (count != 0)
        width = (double) (int) (width / (double) count);
      double num1 = Math.Min(width, this.ChildMaxWidth);
      // This repeats the width rule in MeasureOverride; the two must stay identical or children
      // are arranged at a width they were not measured for.
      double width1 = Math.Max(num1, this.ChildMinWidth);
      double num2 = 0.0;
      double val1 = 0.0;
      foreach (UIElement child in this.Children)
      {
        if (child.Visibility != Visibility.Collapsed)
        {
          // Each child is given the shared width, not its desired width, so all visible children
          // come out equally wide.
          Rect finalRect = new Rect(num2, 0.0, width1, finalSize.Height);
          child.Arrange(finalRect);
          num2 += finalRect.Width;
          val1 = Math.Max(val1, child.DesiredSize.Height);
        }
      }
      // ExtendWidth is the sum of the visible child slots and can be more than finalSize.Width
      // when the minimum forces overflow.
      this.ExtendWidth = num2;
      // Scrolling is flagged whenever the width sits at the minimum, including the exact case
      // where children still fit.
      this.NeedScrollViewer = width1 <= this.ChildMinWidth;
      return finalSize;
    }
    
    private static void OnChildMaxWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as Panel).InvalidateMeasure();
    }

    private static void OnChildMinWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as Panel).InvalidateMeasure();
    }
    
    private static void OnNeedScrollViewerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ExtStackPanel extStackPanel = d as ExtStackPanel;
      if (extStackPanel.needScrollViewerChanged == null)
        return;
      // The handler receives the new value as the only element of the event's parameter array.
      extStackPanel.needScrollViewerChanged((object) extStackPanel, new ParamEventArgs(new object[1]
      {
        e.NewValue
      }));
    }

    private static void OnExtendWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ExtStackPanel extStackPanel = d as ExtStackPanel;
      if (extStackPanel.extendWidthChanged == null)
        return;
      // The handler receives the new ExtendWidth as the only element of the event's parameter
      // array, and only when the value actually changed.
      extStackPanel.extendWidthChanged((object) extStackPanel, new ParamEventArgs(new object[1]
      {
        e.NewValue
      }));
    }
  }
}
