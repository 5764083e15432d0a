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
      if (element == (UIElement) null)
        throw new ArgumentNullException("element");
      return (double) element.GetValue(LayoutPanel.TopProperty);
    }

    public static void SetTop(UIElement element, double top)
    {
      if (element == (UIElement) null)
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
      Size size1 = availableSize;
      Size size2 = new Size(0.0, 0.0);
      Size size3 = new Size(0.0, 0.0);
      List<UIElement> uiElementList1 = (List<UIElement>) null;
      List<UIElement> uiElementList2 = (List<UIElement>) null;
      List<UIElement> uiElementList3 = (List<UIElement>) null;
      List<UIElement> uiElementList4 = (List<UIElement>) null;
      List<UIElement> uiElementList5 = (List<UIElement>) null;
      List<UIElement> uiElementList6 = (List<UIElement>) null;
      foreach (UIElement element in this.Children)
      {
        switch (LayoutPanel.GetDock(element))
        {
          case LayoutDock.Top:
            if (uiElementList1 == null)
              uiElementList1 = new List<UIElement>();
            uiElementList1.Add(element);
            continue;
          case LayoutDock.Bottom:
            if (uiElementList2 == null)
              uiElementList2 = new List<UIElement>();
            uiElementList2.Add(element);
            continue;
          case LayoutDock.Left:
            if (uiElementList3 == null)
              uiElementList3 = new List<UIElement>();
            uiElementList3.Add(element);
            continue;
          case LayoutDock.Right:
            if (uiElementList4 == null)
              uiElementList4 = new List<UIElement>();
            uiElementList4.Add(element);
            continue;
          case LayoutDock.Fill:
            if (uiElementList5 == null)
              uiElementList5 = new List<UIElement>();
            uiElementList5.Add(element);
            continue;
          default:
            if (uiElementList6 == null)
              uiElementList6 = new List<UIElement>();
            uiElementList6.Add(element);
            continue;
        }
      }
      if (uiElementList1 != null)
      {
        foreach (UIElement element in uiElementList1)
        {
          element.Measure(size1);
          // A child is measured even when no space is left, but once either dimension is exhausted
          // its size no longer counts toward the desired size.
          if (size1.Height != 0.0 && size1.Width != 0.0)
          {
            // Top children stack vertically, so each one consumes height from what later children
            // get. Example: 300 high with children of 40 and 60 leaves 200.
            size1.Height = Math.Max(0.0, size1.Height - element.DesiredSize.Height);
            size2.Height += element.DesiredSize.Height;
            size3.Width = Math.Max(size3.Width, element.DesiredSize.Width);
          }
        }
      }
      // Bottom children are measured after all top children whatever their order in Children, so
      // they only get the height the top band left.
      if (uiElementList2 != null)
      {
        foreach (UIElement element in uiElementList2)
        {
          element.Measure(size1);
          if (size1.Height != 0.0 && size1.Width != 0.0)
          {
            size1.Height = Math.Max(0.0, size1.Height - element.DesiredSize.Height);
            size2.Height += element.DesiredSize.Height;
            size3.Width = Math.Max(size3.Width, element.DesiredSize.Width);
          }
        }
      }
      // Left and right children see the height already reduced by the top and bottom bands and
      // consume width instead of height; their height stands beside those bands, so it adds to them.
      if (uiElementList3 != null)
      {
        foreach (UIElement element in uiElementList3)
        {
          element.Measure(size1);
          if (size1.Height != 0.0 && size1.Width != 0.0)
          {
            size1.Width = Math.Max(0.0, size1.Width - element.DesiredSize.Width);
            size2.Width += element.DesiredSize.Width;
            size3.Height = Math.Max(size3.Height, size2.Height + element.DesiredSize.Height);
          }
        }
      }
      if (uiElementList4 != null)
      {
        foreach (UIElement element in uiElementList4)
        {
          element.Measure(size1);
          if (size1.Height != 0.0 && size1.Width != 0.0)
          {
            size1.Width = Math.Max(0.0, size1.Width - element.DesiredSize.Width);
            size2.Width += element.DesiredSize.Width;
            size3.Height = Math.Max(size3.Height, size2.Height + element.DesiredSize.Height);
          }
        }
      }
      if (uiElementList5 != null)
      {
        // Every fill child gets the same leftover rectangle; fill children do not consume space
        // from one another.
        Size availableSize1 = size1;
        double num1 = 0.0;
        double num2 = 0.0;
        foreach (UIElement element in uiElementList5)
        {
          element.Measure(availableSize1);
          // With a bounded height the panel asks for the whole available height. Only when it is
          // unbounded does the tallest fill child's height add to the docked total.
          if (double.IsNaN(availableSize.Height) || double.IsPositiveInfinity(availableSize.Height))
            num1 = Math.Max(num1, element.DesiredSize.Height);
          else
            size2.Height = availableSize.Height;
          if (double.IsNaN(availableSize.Width) || double.IsPositiveInfinity(availableSize.Width))
            num2 = Math.Max(num2, element.DesiredSize.Width);
          else
            size2.Width = availableSize.Width;
        }
        if (num1 != 0.0)
          size2.Height += num1;
        if (num2 != 0.0)
          size2.Width += num2;
        // After fill children nothing is left for later docked children. Absolute children below
        // measure against the full availableSize and ignore this.
        size1.Height = 0.0;
        size1.Width = 0.0;
      }
      // Children with Dock None are measured against the full available size and placed at their
      // Left/Top values, so they can overlap docked children.
      if (uiElementList6 != null)
      {
        foreach (UIElement element in uiElementList6)
        {
          element.Measure(availableSize);
          size3.Height = Math.Max(size3.Height, (double) LayoutPanel.GetTop(element) + element.DesiredSize.Height);
          size3.Width = Math.Max(size3.Width, (double) LayoutPanel.GetLeft(element) + element.DesiredSize.Width);
        }
      }
      // The docked total and the absolutely positioned extent are each taken on their own, and the
      // larger of the two wins in each dimension.
      return new Size(Math.Max(size2.Width, size3.Width), Math.Max(size2.Height, size3.Height));
    }
    
    /// <summary>
    /// The dock order here must match MeasureOverride (top, bottom, left, right, fill, then
    /// absolute), or children get arranged in space measure never gave them.
    /// </summary>
    protected override Size ArrangeOverride(Size finalSize)
    {
      double x = 0.0;
      double y = 0.0;
      double a = 0.0;
      double b = 0.0;
      double width = finalSize.Width;
      double height = finalSize.Height;
      List<UIElement> uiElementList1 = (List<UIElement>) null;
      List<UIElement> uiElementList2 = (List<UIElement>) null;
      List<UIElement> uiElementList3 = (List<UIElement>) null;
      List<UIElement> uiElementList4 = (List<UIElement>) null;
      List<UIElement> uiElementList5 = (List<UIElement>) null;
      List<UIElement> uiElementList6 = (List<UIElement>) null;
      foreach (UIElement element in this.Children)
      {
        switch (LayoutPanel.GetDock(element))
        {
          case LayoutDock.Top:
            if (uiElementList1 == null)
              uiElementList1 = new List<UIElement>();
            uiElementList1.Add(element);
            continue;
          case LayoutDock.Bottom:
            if (uiElementList2 == null)
              uiElementList2 = new List<UIElement>();
            uiElementList2.Add(element);
            continue;
          case LayoutDock.Left:
            if (uiElementList3 == null)
              uiElementList3 = new List<UIElement>();
            uiElementList3.Add(element);
            continue;
          case LayoutDock.Right:
            if (uiElementList4 == null)
              uiElementList4 = new List<UIElement>();
            uiElementList4.Add(element);
            continue;
          case LayoutDock.Fill:
            if (uiElementList5 == null)
              uiElementList5 = new List<UIElement>();
            uiElementList5.Add(element);
            continue;
          default:
            if (uiElementList6 == null)
              uiElementList6 = new List<UIElement>();
            uiElementList6.Add(element);
            continue;
        }
      }
      if (uiElementList1 != null)
      {
        foreach (UIElement element in uiElementList1)
        {
          // A docked child gets at most its desired height and never more than what is left, so it
          // is clipped rather than pushing past the panel.
          double height1 = Math.Min(height, element.DesiredSize.Height);
          element.Arrange(new Rect(x, y, width, height1));
          y += height1;
          // The remaining height is recomputed from finalSize minus both bands, so top and bottom
          // stay consistent with each other.
          height = Math.Max(0.0, finalSize.Height - y - a);
        }
      }
      if (uiElementList2 != null)
      {
        foreach (UIElement element in uiElementList2)
        {
          double height1 = Math.Min(height, element.DesiredSize.Height);
          a += height1;
          // Bottom children stack upward from the lower edge: the first one listed sits lowest.
          element.Arrange(new Rect(x, finalSize.Height - a, width, height1));
          height = Math.Max(0.0, finalSize.Height - y - a);
        }
      }
      if (uiElementList3 != null)
      {
        foreach (UIElement element in uiElementList3)
        {
          double width1 = Math.Min(width, element.DesiredSize.Width);
          element.Arrange(new Rect(x, y, width1, height));
          x += width1;
          width = Math.Max(0.0, finalSize.Width - x - b);
        }
      }
      if (uiElementList4 != null)
      {
        foreach (UIElement element in uiElementList4)
        {
          double width1 = Math.Min(width, element.DesiredSize.Width);
          b += width1;
          // Right children stack leftward from the right edge, mirroring bottom children.
          element.Arrange(new Rect(finalSize.Width - b, y, width1, height));
          width = Math.Max(0.0, finalSize.Width - x - b);
        }
      }
      if (uiElementList5 != null)
      {
        foreach (UIElement element in uiElementList5)
          element.Arrange(new Rect(x, y, width, height));
        height = 0.0;
        width = 0.0;
      }
      if (uiElementList6 != null)
      {
        // Absolute children keep their desired size and are not clipped to the panel's bounds.
        foreach (UIElement element in uiElementList6)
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
    
    /// <summary>
    /// Dock decides which band a child joins, which is the parent's concern, so the parent is
    /// invalidated rather than the child. A child with no UIElement parent is ignored.
    /// </summary>
    private static void OnDockChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      UIElement uiElement = (UIElement) d;    
      uiElement = VisualTreeHelper.GetParent((DependencyObject) uiElement) as UIElement;
      if (uiElement == null)
        return;
      uiElement.InvalidateMeasure();
    }
  }
}
