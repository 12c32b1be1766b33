/*
 * A settings page that shows and stores the metronome, playback speed and challenge beat values
 * held in the app's dormant state. On arrival it either hands off to the state's last-page
 * navigation or records Settings as the current page, and then copies the stored values into the
 * controls. Each control change writes its value back and saves the state at once. The
 * _isFillingSettings flag mutes these handlers whenever the code itself sets control values, both
 * while filling and while the slider handlers round their own value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Rythmn_Trainer.Model;

namespace Rythmn_Trainer
{
    public partial class SettingsView : PhoneApplicationPage
    {
        /// <summary>
        /// Without this flag, FillSettings would write back and save the very values it is loading,
        /// and the rounding handlers would re-enter when they assign Value.
        /// </summary>
        private bool _isFillingSettings = false;
        DormantState state;

        public SettingsView()
        {
            InitializeComponent();

            Control_BeatsCombined.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Control_BeatsCombined_ValueChanged);
            Control_Speed.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Control_Speed_ValueChanged);
            Control_Metronome.Checked += new RoutedEventHandler(Control_Metronome_Checked);
            Control_Metronome.Unchecked += new RoutedEventHandler(Control_Metronome_Unchecked);
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        { 
            App app = Application.Current as App;
            state = app.DormantStateInfo;
            // Until the first navigation is done, the state is given the page URI and this page;
            // after that, only the current page is recorded.
            if (!state.InitialNavigationDone)
            {
                state.NavigateToLastPage(e.Uri, this);
            }
            else
            {
                state.CurrentPage = PageTypes.Settings;
            }

            // This runs in both cases, so the controls show the stored values each time the page
            // is reached.
            FillSettings();
            base.OnNavigatedTo(e);
        }

        private void FillSettings()
        {
            _isFillingSettings = true;
            Control_Metronome.IsChecked = state.IsMetronomeEnabled;
            Control_Speed.Value = state.PlaybackSpeed;
            Control_BeatsCombined.Value = state.BeatsForChallenge;
            _isFillingSettings = false;
        }

        void Control_Metronome_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_isFillingSettings)
            {
                return;
            }
            state.IsMetronomeEnabled = false;
            state.Save();
        }

        void Control_Metronome_Checked(object sender, RoutedEventArgs e)
        {
            if (_isFillingSettings)
            {
                return;
            }
            state.IsMetronomeEnabled = true;
            state.Save();
        }

        void Control_Speed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_isFillingSettings)
            {
                return;
            }
            _isFillingSettings = true;

            // Speed is truncated to a whole number, so 3.7 becomes 3, and that value is written to
            // both the slider and the state.
            int value = (int)Control_Speed.Value;

            Control_Speed.Value = value;
            state.PlaybackSpeed = (int)Control_Speed.Value;
            _isFillingSettings = false;
            state.Save();
        }

        void Control_BeatsCombined_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_isFillingSettings)
            {
                return;
            }
            _isFillingSettings = true;

            // The value is rounded down to a multiple of 0.25. For example, 1.6 gives 160, the
            // remainder is 10, 150 is left, and 1.5 is stored.
            int value = (int)(Control_BeatsCombined.Value * 100.0);
            int extra = value % 25;
            value -= extra;

            Control_BeatsCombined.Value = value / 100.0f;
            // The state takes the value read back from the slider after the assignment, not the
            // local number.
            state.BeatsForChallenge = Control_BeatsCombined.Value;
            _isFillingSettings = false;
            // The save runs after the flag is cleared, once per user change.
            state.Save();
        }
    }
}
