// Stand-in for the phone's shell: it creates the app, raises its lifetime events, navigates to the start
// page that WMAppManifest.xml names, and turns each line of standard input into what a user does on the
// phone (see README.md). After each input the UI thread's queue runs, as on the phone.
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Rythmn_Trainer;

static class Program
{
  static PhoneApplicationService service;
  static PhoneApplicationFrame frame;

  static int Main()
  {
    XDocument manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml"));
    string startPage = manifest.Descendants("DefaultTask").First().Attribute("NavigationPage").Value;
    MessageBox.Shell = (text, caption, button) =>
    {
      Console.WriteLine("message box: " + caption + ": " + text + " (" + button + ")");
      string answer = Console.ReadLine();
      return answer != null && answer.Trim() == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
    };

    App app = null;
    try
    {
      app = new App();
      frame = app.RootFrame;
      service = app.ApplicationLifetimeObjects.OfType<PhoneApplicationService>().Single();
      service.RaiseLaunching();
      frame.Navigate(new Uri("/" + startPage, UriKind.Relative));
      Dispatcher.Current.Run();
      string line;
      while ((line = Console.ReadLine()) != null)
      {
        if (!Execute(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries))) return 0;
        Dispatcher.Current.Run();
      }
      service.RaiseClosing();
      return 0;
    }
    catch (Exception e)
    {
      // Nothing caught it: the phone tells the app, then closes it.
      if (app != null) app.RaiseUnhandledException();
      Console.WriteLine("unhandled exception: " + e);
      return 1;
    }
  }

  /// <summary>Does one command; false when the app has closed.</summary>
  static bool Execute(string[] command)
  {
    if (command.Length == 0) return true;
    var page = (PhoneApplicationPage)frame.Content;
    UIElement element = null;
    if (new[] { "tap", "doubletap", "click", "slide" }.Contains(command[0]))
    {
      element = command.Length > 1 ? Find(page, command[1]) : null;
      if (element == null)
      {
        Console.WriteLine("no element at " + string.Join(" ", command.Skip(1)));
        return true;
      }
    }
    switch (command[0])
    {
      case "show":
        Console.WriteLine(page.Source);
        Print(page.Content, 0, -1);
        break;
      case "tap":
        element.RaiseTap();
        break;
      case "doubletap":
        element.RaiseDoubleTap();
        break;
      case "click" when element is ButtonBase:
        ((ButtonBase)element).OnClick();
        break;
      case "slide" when element is Slider && command.Length > 2:
        ((Slider)element).Value = double.Parse(command[2], CultureInfo.InvariantCulture);
        break;
      case "back":
        var e = new CancelEventArgs();
        page.OnBackKeyPress(e);
        if (e.Cancel) break;
        if (frame.BackStack.Count == 0)
        {
          service.RaiseClosing();
          return false;
        }
        frame.GoBack();
        break;
      case "deactivate":
        // The user leaves the app and comes back to it.
        service.RaiseDeactivated();
        service.RaiseActivated();
        break;
      case "wait":
        Thread.Sleep(TimeSpan.FromSeconds(double.Parse(command[1], CultureInfo.InvariantCulture)));
        break;
      default:
        Console.WriteLine("can't do: " + string.Join(" ", command));
        break;
    }
    return true;
  }

  /// <summary>Follows a path of names and child numbers from the page, as README.md describes.</summary>
  static UIElement Find(Page page, string path)
  {
    object current = page;
    foreach (string step in path.Split('/'))
    {
      int index;
      if (int.TryParse(step, out index))
      {
        Panel panel = current as Panel ?? (current is UserControl ? ((UserControl)current).Content as Panel : null);
        current = panel != null && index < panel.Children.Count ? panel.Children[index] : null;
      }
      else
      {
        current = current is FrameworkElement ? ((FrameworkElement)current).FindName(step) : null;
      }
      if (current == null) return null;
    }
    return current as UIElement;
  }

  /// <summary>Prints a visible element and what it holds, one line each, indented by depth.</summary>
  static void Print(object item, int depth, int index)
  {
    var element = item as UIElement;
    if (element == null || element.Visibility == Visibility.Collapsed) return;
    string line = new string(' ', depth * 2) + (index >= 0 ? index + " " : "") + element.GetType().Name;
    var named = element as FrameworkElement;
    if (!string.IsNullOrEmpty(named.Name)) line += " " + named.Name;
    object content = element is ContentControl ? ((ContentControl)element).Content : element is UserControl ? ((UserControl)element).Content : null;
    if (content is string) line += " Content=\"" + content + "\"";
    if (element is TextBlock) line += " Text=\"" + ((TextBlock)element).Text + "\"";
    if (element is CheckBox) line += " IsChecked=" + ((CheckBox)element).IsChecked;
    var slider = element as Slider;
    if (slider != null) line += string.Format(CultureInfo.InvariantCulture, " Value={0} ({1}..{2})", slider.Value, slider.Minimum, slider.Maximum);
    Console.WriteLine(line);
    var panel = element as Panel;
    if (panel != null)
    {
      for (int i = 0; i < panel.Children.Count; i++) Print(panel.Children[i], depth + 1, i);
    }
    Print(content, depth + 1, -1);
  }
}
