// Stand-in for the phone's application lifetime (Microsoft.Phone.Shell), its Marketplace
// (Microsoft.Phone.Marketplace, Microsoft.Phone.Tasks) and the ad SDK (Microsoft.Advertising.Mobile.UI).
// The licence always answers trial (unpaid): no setting, date or key turns that off.
using System;
using System.Windows;

namespace Microsoft.Phone.Shell
{
  public class PhoneApplicationService
  {
    public event EventHandler<LaunchingEventArgs> Launching;
    public event EventHandler<ActivatedEventArgs> Activated;
    public event EventHandler<DeactivatedEventArgs> Deactivated;
    public event EventHandler<ClosingEventArgs> Closing;

    internal void RaiseLaunching() { if (Launching != null) Launching(this, new LaunchingEventArgs()); }
    internal void RaiseActivated() { if (Activated != null) Activated(this, new ActivatedEventArgs()); }
    internal void RaiseDeactivated() { if (Deactivated != null) Deactivated(this, new DeactivatedEventArgs()); }
    internal void RaiseClosing() { if (Closing != null) Closing(this, new ClosingEventArgs()); }
  }

  public class LaunchingEventArgs : EventArgs { }
  public class ActivatedEventArgs : EventArgs { }
  public class DeactivatedEventArgs : EventArgs { }
  public class ClosingEventArgs : EventArgs { }
}

namespace Microsoft.Phone.Marketplace
{
  public class LicenseInformation
  {
    public bool IsTrial()
    {
      return true;
    }
  }
}

namespace Microsoft.Phone.Tasks
{
  public class MarketplaceDetailTask
  {
    /// <summary>
    /// Opens no store page and raises no Deactivated, whereas the phone leaves the app while the
    /// store is shown.
    /// </summary>
    public void Show()
    {
      Console.WriteLine("marketplace: the app's store page was asked for");
    }
  }
}

namespace Microsoft.Advertising.Mobile.UI
{
  public class AdControl : FrameworkElement
  {
    /// <summary>
    /// The arguments are ignored; no ad is fetched or shown.
    /// </summary>
    public AdControl(string applicationId, string adUnitId, bool isAutoRefreshEnabled)
    {
    }
  }
}
