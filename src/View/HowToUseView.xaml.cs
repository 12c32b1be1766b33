/*
 * Shows the usage help page; on navigation it either lets the shared state redirect once to the
 * saved page, or records Help as the current page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Rythmn_Trainer.Model;

namespace Rythmn_Trainer
{
  public partial class HowToUseView : PhoneApplicationPage
  {
    public HowToUseView()
    {
      InitializeComponent();
    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
      App appState = Application.Current as App;
      DormantState state = appState.DormantStateInfo;

      // Change to the last state
      if (!state.InitialNavigationDone)
      {
        state.NavigateToLastPage(e.Uri, this);
      }
      else
      {
        // Save then stores Help, so the next launch can reopen this page.
        state.CurrentPage = PageTypes.Help;
      }

      base.OnNavigatedTo(e);
    }
  }
}
