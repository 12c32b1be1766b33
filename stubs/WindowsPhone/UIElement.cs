// Stand-in for Silverlight's element base classes (System.Windows): an element is an object with its
// properties and events, drawn nowhere; FindName looks in the name scope of the XAML that made it.
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace System.Windows
{
  public enum Visibility { Visible, Collapsed }
  public enum VerticalAlignment { Top, Center, Bottom, Stretch }

  public struct Thickness
  {
    public Thickness(double left, double top, double right, double bottom)
    {
    }
  }

  public class UIElement : DependencyObject
  {
    public Visibility Visibility { get; set; }
    public event EventHandler<GestureEventArgs> Tap;
    public event EventHandler<GestureEventArgs> DoubleTap;

    internal void RaiseTap()
    {
      if (Tap != null) Tap(this, new GestureEventArgs());
    }

    internal void RaiseDoubleTap()
    {
      if (DoubleTap != null) DoubleTap(this, new GestureEventArgs());
    }
  }

  public class FrameworkElement : UIElement
  {
    /// <summary>The names of the XAML that this element loaded itself (a page or a control).</summary>
    internal Dictionary<string, object> OwnScope;
    /// <summary>The names of the XAML that created this element.</summary>
    internal Dictionary<string, object> Scope;

    public string Name { get; set; }
    public VerticalAlignment VerticalAlignment { get; set; }
    public double Width { get; set; }
    public double Height { get; set; }
    public Thickness Margin { get; set; }

    public object FindName(string name)
    {
      object found = null;
      Dictionary<string, object> scope = OwnScope ?? Scope;
      if (scope != null) scope.TryGetValue(name, out found);
      return found;
    }
  }

  public class RoutedEventArgs : EventArgs
  {
  }

  public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

  public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
  {
  }

  public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);
}

namespace System.Windows.Input
{
  public class GestureEventArgs : RoutedEventArgs
  {
  }
}

// Namespaces that the pages import and use nothing from; a namespace is only seen through a type in it.
namespace System.Windows.Ink { internal class Placeholder { } }
namespace System.Windows.Documents { internal class Placeholder { } }
namespace Microsoft.Phone.Info { internal class Placeholder { } }
