/*
 * Shows the stored music sequences as preview controls, where a tap selects one and a double tap
 * opens the add view with that sequence's id. The delete button removes the selected sequence from
 * a freshly loaded gallery and then drops its preview from the panel. The add button opens the add
 * view without an id. Each navigation to the page rebuilds every preview from the gallery. The id
 * of the single selected preview lives in one field, which the tap handler sets and the delete
 * handler reads.
 */
using Microsoft.Phone.Controls;
using Rythmn_Trainer.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

namespace Rythmn_Trainer
{
    public partial class Libary : PhoneApplicationPage
    {
        public Libary()
        {
            InitializeComponent();
            
            Control_AddButton.Click += Control_AddButton_Click;
            Control_DeleteButton.Click += Control_DeleteButton_Click;
        }

        /// <summary>
        /// Guid.Empty means no preview is selected; the tap handler sets this and LoadSequences
        /// resets it.
        /// </summary>
        private Guid _selectedSequence = Guid.Empty;
        void Control_DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            if (_selectedSequence != Guid.Empty)
            {
                using (var gallery = MusicSequenceGallery.Load())
                {
                    gallery.Remove(_selectedSequence);
                    Remove(_selectedSequence);
                }
            }

        }

        void Remove(Guid id)
        {
            // Only the first preview with a matching id is removed, and returning right after
            // RemoveAt keeps the loop from using shifted indexes.
            for (int i = 0; i < Control_Sequences.Children.Count; i++)
            {
                var control = Control_Sequences.Children[i] as MusicSequencePreviewControl;
                if(control !=null)
                {
                    if(control.Id ==id)
                    {
                        control.DoubleTap -= control_DoubleTap;
                        Control_Sequences.Children.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        void Control_AddButton_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/View/AddChallengeView.xaml", UriKind.Relative));
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            var app = Application.Current as App;
            
            // Until the first navigation after start-up is done, the dormant-state helper gets
            // this URI and page to restore the last page; after that the page records itself as
            // current.
            if (!app.DormantStateInfo.InitialNavigationDone)
            {
                app.DormantStateInfo.NavigateToLastPage(e.Uri, this);
            }

            else
            {
                app.DormantStateInfo.CurrentPage = PageTypes.Library;
            }

            // Previews are rebuilt on every visit, so sequences added or changed in the add view
            // appear on return.
            LoadSequences();
  
            base.OnNavigatedTo(e);
        }

        void LoadSequences()
        {
            // Clearing first keeps repeated visits from stacking duplicate previews; the new previews
            // show no selection, so none is kept.
            Control_Sequences.Children.Clear();
            _selectedSequence = Guid.Empty;
            using (var gallery = MusicSequenceGallery.Load())
            {
                foreach (var item in gallery.Sequences)
                {
                    var preview = new MusicSequencePreviewControl();
                    preview.Id = item.Id;
                    preview.FromSequence(item);
                    preview.Tap += control_Tap;
                    Control_Sequences.Children.Add(preview);
                    preview.DoubleTap += control_DoubleTap;
                }
            }
        }

        void control_DoubleTap(object sender, GestureEventArgs e)
        {
            var control = sender as MusicSequencePreviewControl;
            // The id travels as the query parameter id, in the Guid's default string form.
            NavigationService.Navigate(new Uri("/View/AddChallengeView.xaml?id="+control.Id.ToString(), UriKind.Relative));
        }


        void control_Tap(object sender, GestureEventArgs e)
        {
            var control = sender as MusicSequencePreviewControl;
            if (control != null)
            {
                // All other previews are deselected first, so at most one stays selected.
                foreach (var item in Control_Sequences.Children)
                {
                    var c = item as MusicSequencePreviewControl;
                    if (c != null)
                    {
                        if (c != control)
                        {
                            c.IsSelected = false;
                        }
                    }
                }

                // Tapping the already selected preview toggles it off and clears the stored id, so
                // delete then does nothing.
                if (control.IsSelected)
                {
                    control.IsSelected = false;
                    _selectedSequence = Guid.Empty;
                }
                else
                {
                    control.IsSelected = true;
                    _selectedSequence = control.Id;
                }
            }
        }

    }
}
