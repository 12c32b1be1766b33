using System;
using System.Windows;
using System.Windows.Controls;
using Rythmn_Trainer.Model;

namespace Rythmn_Trainer
{
	public partial class MusicNoteConfigurationControl : UserControl
	{
        /// <summary>
        /// Raised with the note length the user picked; the argument carries only the NoteTypes
        /// value, with no dots or tie.
        /// </summary>
        public event EventHandler<NoteTypeSelectedEventArgs> OnOnNoteTypeSelected;
        private void CallOnOnNoteTypeSelected(NoteTypes type)
        {
            if (OnOnNoteTypeSelected != null)
                OnOnNoteTypeSelected(this, new NoteTypeSelectedEventArgs(type));
        }

        /// <summary>
        /// Carries no data, so the listener decides how a triplet is built from the notes it
        /// already holds.
        /// </summary>
        public event EventHandler<EventArgs> OnToleSelected;
        private void CallOnToleSelected()
        {
            if (OnToleSelected != null)
                OnToleSelected(this, EventArgs.Empty);
        }
        
        /// <summary>
        /// The dot count is always 1, 2 or 3 here, taken from whichever of the three dot buttons
        /// was pressed.
        /// </summary>
        public event EventHandler<NoteDotsSelectedEventArgs> OnDotsSelected;
        /// <summary>
        /// The count is passed as Int32, while MusicNote.Dots is UInt32, so a listener has to
        /// convert it.
        /// </summary>
        private void CallOnDotsSelected(Int32 dots)
        {
            if (OnDotsSelected != null)
                OnDotsSelected(this, new NoteDotsSelectedEventArgs(dots));
        }

        public event EventHandler<EventArgs> OnTieSelected;
        private void CallOnTieSelected()
        {
            if (OnTieSelected != null)
                OnTieSelected(this, EventArgs.Empty);
        }

        /// <summary>
        /// Each button's Click is wired to one handler, and each handler only raises one of the
        /// four events above.
        /// </summary>
        public MusicNoteConfigurationControl()
		{
			// Required to initialize variables
			InitializeComponent();

            // The handler names say Tap but they are attached to Click, so they run on a completed
            // button press.
            Note_1_1.Click += new RoutedEventHandler(Note_1_1_Tap);
            Note_1_2.Click += new RoutedEventHandler(Note_1_2_Tap);
            Note_1_4.Click += new RoutedEventHandler(Note_1_4_Tap);
            Note_1_8.Click += new RoutedEventHandler(Note_1_8_Tap);
            Note_1_16.Click += new RoutedEventHandler(Note_1_16_Tap);
            Note_1_32.Click += new RoutedEventHandler(Note_1_32_Tap);
            Tiole.Click += new RoutedEventHandler(Tiole_Tap);
            One_Dot.Click += new RoutedEventHandler(One_Dot_Tap);
            Two_Dots.Click += new RoutedEventHandler(Two_Dots_Tap);
            Three_Dots.Click += new RoutedEventHandler(Three_Dots_Tap);
            Tie.Click += new RoutedEventHandler(Tie_Tap);
		}

        void Tie_Tap(object sender, RoutedEventArgs e)
        {
            CallOnTieSelected();
        }

        void Three_Dots_Tap(object sender, RoutedEventArgs e)
        {
            CallOnDotsSelected(3);
        }

        void Two_Dots_Tap(object sender, RoutedEventArgs e)
        {
            CallOnDotsSelected(2);
        }

        void One_Dot_Tap(object sender, RoutedEventArgs e)
        {
            CallOnDotsSelected(1);
        }

        void Tiole_Tap(object sender, RoutedEventArgs e)
        {
            CallOnToleSelected();
        }

        void Note_1_1_Tap(object sender, RoutedEventArgs e)
        {
            CallOnOnNoteTypeSelected(NoteTypes.Note_1_1);
        }

        void Note_1_2_Tap(object sender, RoutedEventArgs e)
        {
            CallOnOnNoteTypeSelected(NoteTypes.Note_1_2);
        }

        void Note_1_4_Tap(object sender, RoutedEventArgs e)
        {
            CallOnOnNoteTypeSelected(NoteTypes.Note_1_4);
        }

        void Note_1_8_Tap(object sender, RoutedEventArgs e)
        {
            CallOnOnNoteTypeSelected(NoteTypes.Note_1_8);
        }

        void Note_1_16_Tap(object sender, RoutedEventArgs e)
        {
            CallOnOnNoteTypeSelected(NoteTypes.Note_1_16);
        }

        void Note_1_32_Tap(object sender, RoutedEventArgs e)
        {
            CallOnOnNoteTypeSelected(NoteTypes.Note_1_32);
        }
	}
}
