// Stand-in for Silverlight's controls, panels and shapes (System.Windows.Controls, System.Windows.Shapes):
// the properties and events that the app and its XAML use, and what a tap or a click on the phone raises.
using System;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;

namespace System.Windows.Controls
{
  public class Control : FrameworkElement
  {
  }

  public class ContentControl : Control
  {
    public object Content { get; set; }
  }

  public class UserControl : Control
  {
    public UIElement Content { get; set; }
  }

  public class Panel : FrameworkElement
  {
    private readonly List<UIElement> _children = new List<UIElement>();

    public List<UIElement> Children
    {
      get { return _children; }
    }
  }

  public class Grid : Panel
  {
  }

  public class StackPanel : Panel
  {
  }

  public class ScrollViewer : ContentControl
  {
  }

  public class TextBlock : FrameworkElement
  {
    public string Text { get; set; }
  }

  public class Button : ButtonBase
  {
  }

  public class CheckBox : ButtonBase
  {
    private bool? _isChecked = false;

    public event RoutedEventHandler Checked;
    public event RoutedEventHandler Unchecked;

    public bool? IsChecked
    {
      get { return _isChecked; }
      set
      {
        if (_isChecked == value) return;
        _isChecked = value;
        // A null IsChecked raises Unchecked here, whereas Silverlight raises Indeterminate for
        // null.
        RoutedEventHandler handler = value == true ? Checked : Unchecked;
        if (handler != null) handler(this, new RoutedEventArgs());
      }
    }

    internal override void OnClick()
    {
      IsChecked = IsChecked != true;
      base.OnClick();
    }
  }

  public class Slider : Control
  {
    private double _minimum;
    private double _maximum = 10;
    private double _value;

    public event RoutedPropertyChangedEventHandler<double> ValueChanged;

    public double Minimum
    {
      get { return _minimum; }
      set { _minimum = value; _maximum = Math.Max(_maximum, value); Value = _value; }
    }

    public double Maximum
    {
      get { return _maximum; }
      set { _maximum = Math.Max(value, _minimum); Value = _value; }
    }

    /// <summary>Kept within Minimum..Maximum; ValueChanged is raised when it changes.</summary>
    public double Value
    {
      get { return _value; }
      set
      {
        double kept = Math.Max(_minimum, Math.Min(_maximum, value));
        if (kept == _value) return;
        _value = kept;
        // The event args here carry no OldValue or NewValue, unlike Silverlight's, where both are
        // set.
        if (ValueChanged != null) ValueChanged(this, new RoutedPropertyChangedEventArgs<double>());
      }
    }
  }

  public class Page : UserControl
  {
    internal Uri Source;

    public System.Windows.Navigation.NavigationService NavigationService { get; internal set; }
    public System.Windows.Navigation.NavigationContext NavigationContext { get; internal set; }

    protected internal virtual void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
    {
    }
  }
}

namespace System.Windows.Controls.Primitives
{
  public class ButtonBase : System.Windows.Controls.ContentControl
  {
    public event RoutedEventHandler Click;

    internal virtual void OnClick()
    {
      if (Click != null) Click(this, new RoutedEventArgs());
    }
  }
}

namespace System.Windows.Shapes
{
  /// <summary>
  /// Unlike Silverlight's shapes, these three have no Fill, Stroke or geometry members, so
  /// XamlReader leaves such attributes unset.
  /// </summary>
  public class Rectangle : FrameworkElement
  {
  }

  public class Ellipse : FrameworkElement
  {
  }

  public class Path : FrameworkElement
  {
  }
}
