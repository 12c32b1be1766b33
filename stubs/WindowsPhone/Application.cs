// Stand-in for Silverlight's Application and MessageBox (System.Windows) on the phone: the phone shell
// (stubs/PhoneHost) creates the App, shows message boxes and takes the user's answer.
using System;
using System.Collections.Generic;

namespace System.Windows
{
  public class Application
  {
    public Application()
    {
      Current = this;
    }

    public static Application Current { get; private set; }

    public UIElement RootVisual { get; set; }

    public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

    private readonly List<object> _applicationLifetimeObjects = new List<object>();

    public List<object> ApplicationLifetimeObjects
    {
      get { return _applicationLifetimeObjects; }
    }

    public static void LoadComponent(object component, Uri resourceLocator)
    {
      XamlReader.LoadComponent(component, resourceLocator);
    }

    /// <summary>Tells the app of an exception that nothing caught, before the phone closes it.</summary>
    internal void RaiseUnhandledException()
    {
      if (UnhandledException != null) UnhandledException(this, new ApplicationUnhandledExceptionEventArgs());
    }
  }

  public class ApplicationUnhandledExceptionEventArgs : EventArgs
  {
  }

  public enum MessageBoxButton { OK, OKCancel }

  public enum MessageBoxResult { None, OK, Cancel }

  public static class MessageBox
  {
    /// <summary>Set by the phone shell: shows the box and returns the user's answer.</summary>
    internal static Func<string, string, MessageBoxButton, MessageBoxResult> Shell;

    public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
    {
      return Shell(messageBoxText, caption, button);
    }
  }
}
