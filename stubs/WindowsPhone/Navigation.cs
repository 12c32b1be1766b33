// Stand-in for the phone's page navigation (Microsoft.Phone.Controls, System.Windows.Navigation):
// Navigate and GoBack are queued on the dispatcher and done when its queue runs; a URI names a XAML
// resource of the app, whose x:Class is created; the back stack keeps its page instances.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
  public class PhoneApplicationPage : Page
  {
    protected internal virtual void OnBackKeyPress(CancelEventArgs e)
    {
    }
  }

  public class PhoneApplicationFrame : ContentControl
  {
    internal readonly Stack<Page> BackStack = new Stack<Page>();

    public event EventHandler<NavigationEventArgs> Navigated;
    public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

    public bool Navigate(Uri source)
    {
      Dispatcher.BeginInvoke(() =>
      {
        string[] parts = source.OriginalString.Split('?');
        // An unknown page throws from this queued work; this stub never raises NavigationFailed,
        // which Silverlight raises for a failed navigation.
        var page = (Page)XamlReader.CreateComponent(Application.Current.GetType().Assembly, parts[0]);
        page.Source = source;
        page.NavigationService = new NavigationService(this);
        page.NavigationContext = new NavigationContext(parts.Length > 1 ? parts[1] : "");
        if (Content != null) BackStack.Push((Page)Content);
        Show(page);
      });
      return true;
    }

    public void GoBack()
    {
      Dispatcher.BeginInvoke(() => Show(BackStack.Pop()));
    }

    /// <summary>
    /// The page being left gets no OnNavigatedFrom call here, unlike Silverlight, which calls it
    /// before the new page's OnNavigatedTo.
    /// </summary>
    private void Show(Page page)
    {
      Content = page;
      var e = new NavigationEventArgs(page.Source);
      if (Navigated != null) Navigated(this, e);
      page.OnNavigatedTo(e);
    }
  }
}

namespace System.Windows.Navigation
{
  public sealed class NavigationService
  {
    private readonly Microsoft.Phone.Controls.PhoneApplicationFrame _frame;

    internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
    {
      _frame = frame;
    }

    public bool Navigate(Uri source)
    {
      return _frame.Navigate(source);
    }

    public void GoBack()
    {
      _frame.GoBack();
    }
  }

  public sealed class NavigationContext
  {
    private readonly Dictionary<string, string> _queryString = new Dictionary<string, string>();

    internal NavigationContext(string query)
    {
      foreach (string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
      {
        string[] parts = pair.Split('=', 2);
        _queryString[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : "";
      }
    }

    public IDictionary<string, string> QueryString
    {
      get { return _queryString; }
    }
  }

  public class NavigationEventArgs : EventArgs
  {
    internal NavigationEventArgs(Uri uri)
    {
      Uri = uri;
    }

    public Uri Uri { get; private set; }
  }

  public class NavigationFailedEventArgs : EventArgs
  {
  }
}
