/*
 * A page that edits one rhythm sequence, plays it and saves it to the stored gallery. On arrival,
 * an optional id query value picks a stored sequence to load into the editor, and the editor is
 * then put into edit mode. Play turns the editor's content into a sequence for the player. Save
 * loads the gallery, adds the generated sequence and saves it; in a trial with more than 10 stored
 * sequences, it offers the marketplace page instead. The page navigates back in both cases.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;

using Rythmn_Trainer.Model;
using Microsoft.Advertising.Mobile.UI;
using Rythmn_Trainer.Controller;

namespace Rythmn_Trainer
{
    public partial class AddChallengeView : PhoneApplicationPage
    {
        /// <summary>
        /// One player is created per page and reused for every Play press.
        /// </summary>
        SequencePlayer player;
        public AddChallengeView()
        {
            InitializeComponent();
            player = new SequencePlayer();
            Control_ButtonSave.Click += new System.Windows.RoutedEventHandler(Control_ButtonSave_Click);
            Control_ButtonPlay.Click += new System.Windows.RoutedEventHandler(Control_ButtonPlay_Click);
        }

        private void CreateAd(bool isDebug)
        {
            AdControl adControl = null;

            if (isDebug)
            {
                adControl = new AdControl("test_client", "TextAd", true);
            }
            else
            {
                adControl =
                    new AdControl("YOUR_AD_APPLICATION_ID", "Image480_80", true);
            }

            // The ad is a 480 by 80 strip docked at the bottom and raised 80 above the edge.
            adControl.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            adControl.Width = 480;
            adControl.Height = 80;
            adControl.Margin = new Thickness(0, 0, 0, 80);
            LayoutRoot.Children.Add(adControl);
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            string resultValue;
            if (NavigationContext.QueryString.TryGetValue("id", out resultValue))
            {
                // The id must be Guid text, because the Guid constructor throws on anything else.
                Guid toEdit = new Guid(resultValue);
                // The gallery is disposed when the using block ends, after its sequence has been
                // handed to the editor.
                using (MusicSequenceGallery gallery = MusicSequenceGallery.Load())
                {
                    MusicSequence seq = gallery.GetMusicSequence(toEdit);
                    Control_EditSequence.FromSequence(seq);
                }
            }
            // Edit mode is set for new and loaded sequences alike.
            Control_EditSequence.IsEditMode = true;
            base.OnNavigatedTo(e);
        }

        void Control_ButtonPlay_Click(object sender, RoutedEventArgs e)
        {
            player.Play(Control_EditSequence.GenerateSequence());
        }

        void Control_ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            using (MusicSequenceGallery gallery = MusicSequenceGallery.Load())
            {
                App app = Application.Current as App;
                // The prompt appears only when the stored count is above 10; at exactly 10, the
                // save still goes through.
                if (app.IsTrial && gallery.Sequences.Count > 10)
                {
                    string MessageBoxText = "The trial version has a limit of 10 sequences. Would you like to purchase the full version?";
                    if (MessageBox.Show(MessageBoxText, "Trial Version", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        //Launch Marketplace
                        MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
                        marketplaceDetailTask.Show();
                    }
                }
                else
                {
                    // A snippet opened with an id keeps that id, so Add replaces the stored one.
                    gallery.Add(Control_EditSequence.GenerateSequence());
                    gallery.Save();
                    app.DormantStateInfo.CurrentSolutionSequence = null;
                    app.DormantStateInfo.QuestionBarIds.Clear();
                }
            }
            // This runs after either branch, so the page also closes after the purchase prompt,
            // whether it was accepted or cancelled.
            NavigationService.GoBack();
        }
    }
}
