// Stand-in for Silverlight's dependency property system and its UI thread dispatcher, as the phone
// gives them to the app: a value comes from SetValue or else the registered default, and the change
// callback runs only when the value really changes; BeginInvoke queues work that runs after each input.
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace System.Windows
{
  public class DependencyObject
  {
    private readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();

    public Dispatcher Dispatcher
    {
      get { return Dispatcher.Current; }
    }

    public object GetValue(DependencyProperty dp)
    {
      object value;
      return _values.TryGetValue(dp, out value) ? value : dp.Metadata.DefaultValue;
    }

    public void SetValue(DependencyProperty dp, object value)
    {
      object oldValue = GetValue(dp);
      _values[dp] = value;
      if (!Equals(oldValue, value) && dp.Metadata.PropertyChangedCallback != null)
      {
        dp.Metadata.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs(value));
      }
    }
  }

  public class DependencyProperty
  {
    internal PropertyMetadata Metadata;

    public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
    {
      return new DependencyProperty { Metadata = typeMetadata };
    }
  }

  public class PropertyMetadata
  {
    internal object DefaultValue;
    internal PropertyChangedCallback PropertyChangedCallback;

    public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
    {
      DefaultValue = defaultValue;
      PropertyChangedCallback = propertyChangedCallback;
    }
  }

  public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

  public class DependencyPropertyChangedEventArgs
  {
    public DependencyPropertyChangedEventArgs(object newValue)
    {
      NewValue = newValue;
    }

    public object NewValue { get; private set; }
  }
}

namespace System.Windows.Threading
{
  public class Dispatcher
  {
    internal static readonly Dispatcher Current = new Dispatcher();
    private readonly Queue<Action> _queue = new Queue<Action>();

    public void BeginInvoke(Action a)
    {
      lock (_queue) _queue.Enqueue(a);
    }

    /// <summary>Runs the queue until it is empty, including what the queued work adds.</summary>
    internal void Run()
    {
      while (true)
      {
        Action next;
        lock (_queue)
        {
          if (_queue.Count == 0) return;
          next = _queue.Dequeue();
        }
        next();
      }
    }
  }
}
