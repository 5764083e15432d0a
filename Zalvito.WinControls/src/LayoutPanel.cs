/*
 * Docks children to the panel's edges or places them at absolute coordinates. Both layout passes
 * first sort children into groups by their Dock attached value. They then handle the groups in a
 * fixed order: top, bottom, left, right, fill. A child's position in Children therefore matters
 * only within its group. Top and bottom bands span the panel's width, left and right bands span
 * the height left between them, and fill children share what remains. Children whose Dock is None
 * or any other value are measured against the whole available size and placed at their Left and
 * Top values with their desired size.
 */
namespace Zalvito.WinControls
{
  using System;
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  
  public class LayoutPanel: Panel
  {
    public static readonly DependencyProperty LeftProperty = DependencyProperty.RegisterAttached("Left", typeof (double), typeof (LayoutPanel), new PropertyMetadata(LayoutPanel.OnLeftChanged));
    public static readonly DependencyProperty TopProperty = DependencyProperty.RegisterAttached("Top", typeof (double), typeof (LayoutPanel), new PropertyMetadata(LayoutPanel.OnTopChanged));
    /// <summary>
    /// The default Dock is None, so a child with no Dock set is positioned absolutely.
    /// </summary>
    public static readonly DependencyProperty DockProperty = DependencyProperty.RegisterAttached("Dock", typeof (LayoutDock), typeof (LayoutPanel), new PropertyMetadata(LayoutDock.None, LayoutPanel.OnDockChanged));
        
    public static double GetLeft(UIElement element)
    {
      return (double) element.GetValue(LayoutPanel.LeftProperty);
    }

    public static void SetLeft(UIElement element, double left)
    {
      element.SetValue(LayoutPanel.LeftProperty, left);
    }

    public static double GetTop(UIElement element)
    {
      if (element == null)
        throw new ArgumentNullException("element");
      return (double) element.GetValue(LayoutPanel.TopProperty);
    }

    public static void SetTop(UIElement element, double top)
    {
      if (element == null)
        throw new ArgumentNullException("element");
      element.SetValue(LayoutPanel.TopProperty, top);
    }

    public static LayoutDock GetDock(UIElement element)
    {
      return (LayoutDock) element.GetValue(LayoutPanel.DockProperty);
    }

    public static void SetDock(UIElement element, LayoutDock dock)
    {
      element.SetValue(LayoutPanel.DockProperty, dock);
    }
    
    protected override Size MeasureOverride(Size availableSize)
    {
      // remainingSize shrinks as bands are measured; dockedSize sums the space bands take along
      // each axis, and extentSize tracks the furthest reach of band sides and absolute children.
      Size remainingSize = availableSize;
      Size dockedSize = new Size(0.0, 0.0);
      Size extentSize = new Size(0.0, 0.0);
      List<UIElement> topChildren = null;
      List<UIElement> bottomChildren = null;
      List<UIElement> leftChildren = null;
      List<UIElement> rightChildren = null;
      List<UIElement> fillChildren = null;
      List<UIElement> absoluteChildren = null;
      // The grouping is rebuilt on every pass, and a list is only created for a group that has
      // members.
      foreach (UIElement element in this.Children)
      {
        switch (LayoutPanel.GetDock(element))
        {
          case LayoutDock.Top:
            if (topChildren == null)
              topChildren = new List<UIElement>();
            topChildren.Add(element);
            continue;
          case LayoutDock.Bottom:
            if (bottomChildren == null)
              bottomChildren = new List<UIElement>();
            bottomChildren.Add(element);
            continue;
          case LayoutDock.Left:
            if (leftChildren == null)
              leftChildren = new List<UIElement>();
            leftChildren.Add(element);
            continue;
          case LayoutDock.Right:
            if (rightChildren == null)
              rightChildren = new List<UIElement>();
            rightChildren.Add(element);
            continue;
          case LayoutDock.Fill:
            if (fillChildren == null)
              fillChildren = new List<UIElement>();
            fillChildren.Add(element);
            continue;
          default:
            if (absoluteChildren == null)
              absoluteChildren = new List<UIElement>();
            absoluteChildren.Add(element);
            continue;
        }
      }
      if (topChildren != null)
      {
        foreach (UIElement element in topChildren)
        {
          // Each band is measured before the check, so once the remaining area is zero in either
          // direction, later bands are still measured but add nothing to the totals. Example: 400
          // by 300 available and a 50-tall top band leave 400 by 250 and a docked height of 50.
          element.Measure(remainingSize);
          if (remainingSize.Height != 0.0 && remainingSize.Width != 0.0)
          {
            remainingSize.Height = Math.Max(0.0, remainingSize.Height - element.DesiredSize.Height);
            dockedSize.Height += element.DesiredSize.Height;
            // Band widths consume no space, so only the widest band counts toward the extent.
            extentSize.Width = Math.Max(extentSize.Width, element.DesiredSize.Width);
          }
        }
      }
      if (bottomChildren != null)
      {
        foreach (UIElement element in bottomChildren)
        {
          element.Measure(remainingSize);
          if (remainingSize.Height != 0.0 && remainingSize.Width != 0.0)
          {
            remainingSize.Height = Math.Max(0.0, remainingSize.Height - element.DesiredSize.Height);
            dockedSize.Height += element.DesiredSize.Height;
            extentSize.Width = Math.Max(extentSize.Width, element.DesiredSize.Width);
          }
        }
      }
      // Left and right children see the height already reduced by the top and bottom bands and
      // consume width instead of height; their height stands beside those bands, so it adds to them.
      if (leftChildren != null)
      {
        foreach (UIElement element in leftChildren)
        {
          // Continuing the example, a left band 80 wide and 200 tall leaves 320 by 250, adds 80 to
          // the docked width and makes the extent height 50 + 200 = 250.
          element.Measure(remainingSize);
          if (remainingSize.Height != 0.0 && remainingSize.Width != 0.0)
          {
            remainingSize.Width = Math.Max(0.0, remainingSize.Width - element.DesiredSize.Width);
            dockedSize.Width += element.DesiredSize.Width;
            extentSize.Height = Math.Max(extentSize.Height, dockedSize.Height + element.DesiredSize.Height);
          }
        }
      }
      if (rightChildren != null)
      {
        foreach (UIElement element in rightChildren)
        {
          element.Measure(remainingSize);
          if (remainingSize.Height != 0.0 && remainingSize.Width != 0.0)
          {
            remainingSize.Width = Math.Max(0.0, remainingSize.Width - element.DesiredSize.Width);
            dockedSize.Width += element.DesiredSize.Width;
            extentSize.Height = Math.Max(extentSize.Height, dockedSize.Height + element.DesiredSize.Height);
          }
        }
      }
      if (fillChildren != null)
      {
        Size fillSize = remainingSize;
        double fillHeight = 0.0;
        double fillWidth = 0.0;
        foreach (UIElement element in fillChildren)
        {
          // Every fill child is measured with the same remaining size. Along a finite axis the
          // docked total becomes the whole available length. Along an infinite or NaN axis, the
          // largest fill child is added to the bands already counted.
          element.Measure(fillSize);
          if (double.IsNaN(availableSize.Height) || double.IsPositiveInfinity(availableSize.Height))
            fillHeight = Math.Max(fillHeight, element.DesiredSize.Height);
          else
            dockedSize.Height = availableSize.Height;
          if (double.IsNaN(availableSize.Width) || double.IsPositiveInfinity(availableSize.Width))
            fillWidth = Math.Max(fillWidth, element.DesiredSize.Width);
          else
            dockedSize.Width = availableSize.Width;
        }
        if (fillHeight != 0.0)
          dockedSize.Height += fillHeight;
        if (fillWidth != 0.0)
          dockedSize.Width += fillWidth;
        remainingSize.Height = 0.0;
        remainingSize.Width = 0.0;
      }
      if (absoluteChildren != null)
      {
        foreach (UIElement element in absoluteChildren)
        {
          // Absolute children ignore docking and are measured against the full available size;
          // their extent is Top or Left plus the desired size, so a negative offset reduces it.
          element.Measure(availableSize);
          extentSize.Height = Math.Max(extentSize.Height, LayoutPanel.GetTop(element) + element.DesiredSize.Height);
          extentSize.Width = Math.Max(extentSize.Width, LayoutPanel.GetLeft(element) + element.DesiredSize.Width);
        }
      }
      // The desired size takes, per axis, whichever is larger: the docked bands or the extent.
      return new Size(Math.Max(dockedSize.Width, extentSize.Width), Math.Max(dockedSize.Height, extentSize.Height));
    }
    
    protected override Size ArrangeOverride(Size finalSize)
    {
      // x and y mark the top-left corner of the free area; bottom and right count how much has
      // been taken from the far edges.
      double x = 0.0;
      double y = 0.0;
      double bottom = 0.0;
      double right = 0.0;
      double width = finalSize.Width;
      double height = finalSize.Height;
      List<UIElement> topChildren = null;
      List<UIElement> bottomChildren = null;
      List<UIElement> leftChildren = null;
      List<UIElement> rightChildren = null;
      List<UIElement> fillChildren = null;
      List<UIElement> absoluteChildren = null;
      foreach (UIElement element in this.Children)
      {
        switch (LayoutPanel.GetDock(element))
        {
          case LayoutDock.Top:
            if (topChildren == null)
              topChildren = new List<UIElement>();
            topChildren.Add(element);
            continue;
          case LayoutDock.Bottom:
            if (bottomChildren == null)
              bottomChildren = new List<UIElement>();
            bottomChildren.Add(element);
            continue;
          case LayoutDock.Left:
            if (leftChildren == null)
              leftChildren = new List<UIElement>();
            leftChildren.Add(element);
            continue;
          case LayoutDock.Right:
            if (rightChildren == null)
              rightChildren = new List<UIElement>();
            rightChildren.Add(element);
            continue;
          case LayoutDock.Fill:
            if (fillChildren == null)
              fillChildren = new List<UIElement>();
            fillChildren.Add(element);
            continue;
          default:
            if (absoluteChildren == null)
              absoluteChildren = new List<UIElement>();
            absoluteChildren.Add(element);
            continue;
        }
      }
      if (topChildren != null)
      {
        foreach (UIElement element in topChildren)
        {
          // A band gets its desired height, cut to the height still free, and the full width,
          // since left and right bands come later. Example: a 400 by 300 final size and a 50-tall
          // top band give (0, 0, 400, 50), leaving y at 50 and height at 250.
          double childHeight = Math.Min(height, element.DesiredSize.Height);
          element.Arrange(new Rect(x, y, width, childHeight));
          y += childHeight;
          height = Math.Max(0.0, finalSize.Height - y - bottom);
        }
      }
      if (bottomChildren != null)
      {
        foreach (UIElement element in bottomChildren)
        {
          double childHeight = Math.Min(height, element.DesiredSize.Height);
          bottom += childHeight;
          // Bottom bands stack upward from the lower edge: a 30-tall one is placed at y 270 and
          // leaves a height of 220 between the bands.
          element.Arrange(new Rect(x, finalSize.Height - bottom, width, childHeight));
          height = Math.Max(0.0, finalSize.Height - y - bottom);
        }
      }
      if (leftChildren != null)
      {
        foreach (UIElement element in leftChildren)
        {
          // Left bands fill the height between the top and bottom bands: an 80-wide one is placed
          // at (0, 50, 80, 220) and moves x to 80, leaving a width of 320.
          double childWidth = Math.Min(width, element.DesiredSize.Width);
          element.Arrange(new Rect(x, y, childWidth, height));
          x += childWidth;
          width = Math.Max(0.0, finalSize.Width - x - right);
        }
      }
      if (rightChildren != null)
      {
        foreach (UIElement element in rightChildren)
        {
          double childWidth = Math.Min(width, element.DesiredSize.Width);
          right += childWidth;
          // Right bands work the same way, inward from the right edge.
          element.Arrange(new Rect(finalSize.Width - right, y, childWidth, height));
          width = Math.Max(0.0, finalSize.Width - x - right);
        }
      }
      if (fillChildren != null)
      {
        foreach (UIElement element in fillChildren)
          element.Arrange(new Rect(x, y, width, height));
        height = 0.0;
        width = 0.0;
      }
      if (absoluteChildren != null)
      {
        foreach (UIElement element in absoluteChildren)
          element.Arrange(new Rect((double) element.GetValue(LayoutPanel.LeftProperty), (double) element.GetValue(LayoutPanel.TopProperty), element.DesiredSize.Width, element.DesiredSize.Height));
      }
      return finalSize;
    }
        
    /// <summary>
    /// Left and Top place a child within the panel, so, as for Dock, the parent is invalidated.
    /// </summary>
    private static void OnLeftChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (VisualTreeHelper.GetParent(d) as UIElement)?.InvalidateMeasure();
    }

    private static void OnTopChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (VisualTreeHelper.GetParent(d) as UIElement)?.InvalidateMeasure();
    }
    
    private static void OnDockChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // The change goes to the visual parent, which regroups its children on the next measure; an
      // element with no UIElement parent is left alone.
      UIElement uiElement = (UIElement) d;    
      uiElement = VisualTreeHelper.GetParent(uiElement) as UIElement;
      if (uiElement == null)
        return;
      uiElement.InvalidateMeasure();
    }
  }
}
