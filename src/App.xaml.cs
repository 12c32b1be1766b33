using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Rythmn_Trainer.Model;

namespace Rythmn_Trainer
{
  /// <summary>
  /// Provides some application level services
  /// </summary>
  public partial class App : Application
  {
    /// <summary>
    /// license info
    /// </summary>
    static LicenseInformation _licenseInfo = new LicenseInformation();

    /// <summary>
    /// flag wether the current installation is a trial
    /// </summary>
    static bool _isTrial = true;

    /// <summary>
    /// flag wether the current installation is a trial
    /// </summary>
    public bool IsTrial
    {
      // Only refreshed by CheckLicense on launching and activation.
      get { return _isTrial; }
    }






    /// <summary>
    /// Provides easy access to the root frame of the Phone Application.
    /// </summary>
    /// <returns>The root frame of the Phone Application.</returns>
    public PhoneApplicationFrame RootFrame { get; private set; }

    /// <summary>
    /// Provides easy access to the XNA content manager.
    /// </summary>
    /// <returns>The XNA content manager.</returns>
    public ContentManager Content { get; private set; }

    /// <summary>
    /// Provides easy access to the XNA framework dispatcher timer.
    /// </summary>
    /// <returns>The XNA framework dispatcher timer.</returns>
    public GameTimer FrameworkDispatcherTimer { get; private set; }

    /// <summary>
    /// Provides easy access to XNA's service architecture.
    /// </summary>
    /// <returns>The XNA service provider.</returns>
    public AppServiceProvider Services { get; private set; }

    /// <summary>
    /// Provides easy access to the DormantState object
    /// </summary>
    public DormantState DormantStateInfo { get; private set; }


    /// <summary>
    /// Constructor for the Application object.
    /// </summary>
    public App()
    {
      // Global handler for uncaught exceptions.
      UnhandledException += Application_UnhandledException;

      InitializeComponent();
      InitializePhoneApplication();
      // XNA objects are created after the phone frame; the dispatcher timer is what lets XNA audio
      // run inside Silverlight.
      InitializeXnaApplication();
    }

    // Code to execute when the application is launching (eg, from Start)
    // This code will not execute when the application is reactivated
    private void Application_Launching(object sender, LaunchingEventArgs e)
    {
      CheckLicense();
      // A fresh instance on launch, so InitialNavigationDone is false and the first page
      // redirects.
      this.DormantStateInfo = new DormantState();     
      this.DormantStateInfo.Load();
    }

    // Code to execute when the application is activated (brought to foreground)
    // This code will not execute when the application is first launched
    private void Application_Activated(object sender, ActivatedEventArgs e)
    {
      CheckLicense();
      // After suspension the instance may still be in memory; it is only created when missing.
      if (this.DormantStateInfo == null)
      {
        this.DormantStateInfo = new DormantState();
      }
      // Loading again on an existing instance overwrites its fields with the saved values.
      this.DormantStateInfo.Load();
    }

    // Code to execute when the application is deactivated (sent to background)
    // This code will not execute when the application is closing
    private void Application_Deactivated(object sender, DeactivatedEventArgs e)
    {
      // Saved on both deactivation and closing, since either can be the last chance before the
      // process ends.
      this.DormantStateInfo.Save();
    }

    // Code to execute when the application is closing (eg, user hit Back)
    // This code will not execute when the application is deactivated
    private void Application_Closing(object sender, ClosingEventArgs e)
    {
      this.DormantStateInfo.Save();
    }

    // Code to execute if a navigation fails
    private void RootFrame_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
    {
      if (System.Diagnostics.Debugger.IsAttached)
      {
        // A navigation has failed; break into the debugger
        System.Diagnostics.Debugger.Break();
      }
    }

    // Code to execute on Unhandled Exceptions
    private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
    {
      if (System.Diagnostics.Debugger.IsAttached)
      {
        // An unhandled exception has occurred; break into the debugger
        System.Diagnostics.Debugger.Break();
      }
    }

    /// <summary>
    /// Checks the current license, to decide wether the current installation is a trial
    /// </summary>
    private void CheckLicense()
    {
      _isTrial = _licenseInfo.IsTrial();
    }

    #region Phone application initialization

    // Avoid double-initialization
    private bool phoneApplicationInitialized = false;

    // Do not add any additional code to this method
    private void InitializePhoneApplication()
    {
      // Guards against building a second frame.
      if (phoneApplicationInitialized)
        return;

      // Create the frame but don't set it as RootVisual yet; this allows the splash
      // screen to remain active until the application is ready to render.
      RootFrame = new PhoneApplicationFrame();
      // RootVisual is only assigned after the first navigation so the splash screen stays until a
      // page exists.
      RootFrame.Navigated += CompleteInitializePhoneApplication;

      // Handle navigation failures
      RootFrame.NavigationFailed += RootFrame_NavigationFailed;

      phoneApplicationInitialized = true;
    }

    // Do not add any additional code to this method
    private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
    {
      // Set the root visual to allow the application to render
      if (RootVisual != RootFrame)
        RootVisual = RootFrame;

      // Remove this handler since it is no longer needed
      RootFrame.Navigated -= CompleteInitializePhoneApplication;
    }

    #endregion

    #region XNA initialization

    /// <summary>
    /// Initializes the XNA Framework objects.
    /// </summary>
    private void InitializeXnaApplication()
    {
      this.Services = new AppServiceProvider();

      // Initialize the XNA framework's content manager    
      this.Content = new ContentManager(this.Services, "Content");

      // Create a timer for this page
      this.FrameworkDispatcherTimer = new GameTimer();
      // A 1 ms interval asks for an update as often as the timer allows.
      this.FrameworkDispatcherTimer.UpdateInterval = new System.TimeSpan(0, 0, 0, 0, 1);
      this.FrameworkDispatcherTimer.FrameAction += FrameworkDispatcherFrameAction;
      this.FrameworkDispatcherTimer.Start();
    }

    /// <summary>
    /// Pumps the XNA Framework dispatcher on every tick.
    /// </summary>
    private void FrameworkDispatcherFrameAction(object sender, System.EventArgs e)
    {
      // FrameworkDispatcher.Update must be pumped regularly for XNA sound playback to work.
      FrameworkDispatcher.Update();
    }

    #endregion
  }
}
