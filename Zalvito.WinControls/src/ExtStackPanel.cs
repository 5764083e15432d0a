/*
 * Lays out the visible children in one row from the left edge, and gives each the same width. That
 * width is the available width divided by the visible count, truncated, then held between
 * ChildMinWidth and ChildMaxWidth. Measure and arrange each work out that width from the size they
 * are given. Arrange then publishes the row's total width as ExtendWidth and sets NeedScrollViewer
 * when the minimum took effect. The change callbacks of those two read-only properties raise the
 * matching events with the new value.
 */
namespace Zalvito.WinControls
{
  using System;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  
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

    /// <summary>
    /// Changing either limit invalidates measure, and a new arrange follows, so ExtendWidth and
    /// NeedScrollViewer are computed again.
    /// </summary>
    public static readonly DependencyProperty ChildMaxWidthProperty = DependencyProperty.Register("ChildMaxWidth", typeof (double), typeof (ExtStackPanel), new PropertyMetadata(150.0, ExtStackPanel.OnChildMaxWidthChanged));
    public static readonly DependencyProperty ChildMinWidthProperty = DependencyProperty.Register("ChildMinWidth", typeof (double), typeof (ExtStackPanel), new PropertyMetadata(100.0, ExtStackPanel.OnChildMinWidthChanged));
    /// <summary>
    /// The key stays private, so only the panel's own arrange pass can set NeedScrollViewer;
    /// outside code can only read it or handle the event.
    /// </summary>
    private static readonly DependencyPropertyKey NeedScrollViewerPropertyKey = DependencyProperty.RegisterReadOnly("NeedScrollViewer", typeof (bool), typeof (ExtStackPanel), new PropertyMetadata(false, ExtStackPanel.OnNeedScrollViewerChanged));

    public bool NeedScrollViewer
    {
      get { return (bool) this.GetValue(ExtStackPanel.NeedScrollViewerProperty); }
      private set { this.SetValue(ExtStackPanel.NeedScrollViewerPropertyKey, value); }
    }
    
    public static readonly DependencyProperty NeedScrollViewerProperty = ExtStackPanel.NeedScrollViewerPropertyKey.DependencyProperty;

    /// <summary>
    /// Raised from the property-changed callback, so only when the value actually changes, with the
    /// new boolean as the event parameter.
    /// </summary>
    public event EventHandler<ParamEventArgs> NeedScrollViewerChanged;

    public double ExtendWidth
    {
      get { return (double) this.GetValue(ExtStackPanel.ExtendWidthProperty); }
      private set { this.SetValue(ExtStackPanel.ExtendWidthPropertyKey, value); }
    }
    
    private static readonly DependencyPropertyKey ExtendWidthPropertyKey = DependencyProperty.RegisterReadOnly("ExtendWidth", typeof (double), typeof (ExtStackPanel), new PropertyMetadata(0.0, ExtStackPanel.OnExtendWidthChanged));

    public static readonly DependencyProperty ExtendWidthProperty = ExtStackPanel.ExtendWidthPropertyKey.DependencyProperty;
    
    public event EventHandler<ParamEventArgs> ExtendWidthChanged;

    protected override Size MeasureOverride(Size availableSize)
    {
      // With no visible children the division is skipped and the clamp applies to the whole width;
      // nothing is measured and the desired height stays 0.
      double width = availableSize.Width;
      // The share is truncated to whole units, so children never overrun the available width
      // through rounding. Example: 500 / 3 gives 166, which ChildMaxWidth 150 then caps to 150.
      // Only visible children share the width.
      int count = this.Children.OfType<UIElement>().Count(x => x.Visibility != Visibility.Collapsed);
      if (count != 0)
        width = (int) (width / count);
      double cappedWidth = Math.Min(width, this.ChildMaxWidth);
      // The minimum is applied last, so it wins when ChildMinWidth exceeds ChildMaxWidth.
      double childWidth = Math.Max(cappedWidth, this.ChildMinWidth);
      Size childSize = new Size(childWidth, availableSize.Height);
      double maxHeight = 0.0;
      foreach (UIElement child in this.Children)
      {
        if (child.Visibility != Visibility.Collapsed)
        {
          child.Measure(childSize);
          maxHeight = Math.Max(maxHeight, child.DesiredSize.Height);
        }
      }
      // Desired width is the whole available width rather than the row's width, and desired height
      // is the tallest visible child.
      return new Size(availableSize.Width, maxHeight);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
      double width = finalSize.Width;
      // Only visible children share the width.
      int count = this.Children.OfType<UIElement>().Count(x => x.Visibility != Visibility.Collapsed);
      // Repeats measure's calculation so children are arranged at the width they were measured
      // with.
      if (count != 0)
        width = (int) (width / count);
      double cappedWidth = Math.Min(width, this.ChildMaxWidth);
      double childWidth = Math.Max(cappedWidth, this.ChildMinWidth);
      double left = 0.0;
      foreach (UIElement child in this.Children)
      {
        if (child.Visibility != Visibility.Collapsed)
        {
          Rect finalRect = new Rect(left, 0.0, childWidth, finalSize.Height);
          child.Arrange(finalRect);
          left += finalRect.Width;
        }
      }
      // Sum of all visible widths, which can exceed finalSize.Width: with the defaults, 250 wide
      // and 3 children gives 83, raised to 100, so ExtendWidth is 300.
      this.ExtendWidth = left;
      // True whenever the minimum took effect, an exact fit included: 300 wide with 3 children
      // gives 100, which equals the default minimum, so the flag is set.
      this.NeedScrollViewer = childWidth <= this.ChildMinWidth;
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
      // With no handler attached the new value is still stored; only the notification is skipped.
      if (extStackPanel.NeedScrollViewerChanged == null)
        return;
      extStackPanel.NeedScrollViewerChanged(extStackPanel, new ParamEventArgs(e.NewValue));
    }

    private static void OnExtendWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ExtStackPanel extStackPanel = d as ExtStackPanel;
      if (extStackPanel.ExtendWidthChanged == null)
        return;
      extStackPanel.ExtendWidthChanged(extStackPanel, new ParamEventArgs(e.NewValue));
    }
  }
}
