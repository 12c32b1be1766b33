/*
 * Turns clicks on the note-editing buttons into typed events. Six buttons pick a note length,
 * three pick one to three dots, and two others raise the tole and tie events. Each button handler
 * only calls a raise method, which checks for subscribers first, so the control itself keeps no
 * state about what was chosen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Rythmn_Trainer.Model;

namespace Rythmn_Trainer
{
	public partial class MusicNoteConfigurationControl : UserControl
	{
        public event EventHandler<NoteTypeSelectedEventArgs> OnOnNoteTypeSelected;
        /// <summary>
        /// The null check lets a click pass silently when nothing has subscribed. The event args
        /// carry the chosen NoteTypes value.
        /// </summary>
        private void CallOnOnNoteTypeSelected(NoteTypes type)
        {
            if (OnOnNoteTypeSelected != null)
                OnOnNoteTypeSelected(this, new NoteTypeSelectedEventArgs(type));
        }

        /// <summary>
        /// Carries no data; the subscriber only learns that the tole button was pressed.
        /// </summary>
        public event EventHandler<EventArgs> OnToleSelected;
        private void CallOnToleSelected()
        {
            if (OnToleSelected != null)
                OnToleSelected(this, EventArgs.Empty);
        }
        
        public event EventHandler<NoteDotsSelectedEventArgs> OnDotsSelected;
        /// <summary>
        /// dots is the number of dots picked, 1, 2 or 3 from the buttons below; the control has no
        /// button for zero.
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

        public MusicNoteConfigurationControl()
		{
			// Required to initialize variables
			InitializeComponent();

            // Handlers are attached after InitializeComponent because the named buttons are
            // assigned there from the XAML.
            Note_1_1.Click += new RoutedEventHandler(Note_1_1_Click);
            Note_1_2.Click += new RoutedEventHandler(Note_1_2_Click);
            Note_1_4.Click += new RoutedEventHandler(Note_1_4_Click);
            Note_1_8.Click += new RoutedEventHandler(Note_1_8_Click);
            Note_1_16.Click += new RoutedEventHandler(Note_1_16_Click);
            Note_1_32.Click += new RoutedEventHandler(Note_1_32_Click);
            Tiole.Click += new RoutedEventHandler(Tiole_Click);
            One_Dot.Click += new RoutedEventHandler(One_Dot_Click);
            Two_Dots.Click += new RoutedEventHandler(Two_Dots_Click);
            Three_Dots.Click += new RoutedEventHandler(Three_Dots_Click);
            Tie.Click += new RoutedEventHandler(Tie_Click);
		}

        void Tie_Click(object sender, RoutedEventArgs e)
        {
            CallOnTieSelected();
        }

        void Three_Dots_Click(object sender, RoutedEventArgs e)
        {
            CallOnDotsSelected(3);
        }

        void Two_Dots_Click(object sender, RoutedEventArgs e)
        {
            CallOnDotsSelected(2);
        }

        void One_Dot_Click(object sender, RoutedEventArgs e)
        {
            CallOnDotsSelected(1);
        }

        /// <summary>
        /// The button named Tiole feeds OnToleSelected.
        /// </summary>
        void Tiole_Click(object sender, RoutedEventArgs e)
        {
            CallOnToleSelected();
        }

        /// <summary>
        /// Each length handler passes the NoteTypes member matching its button, so a new length
        /// needs a button, a handler and a subscription in the constructor.
        /// </summary>
        void Note_1_1_Click(object sender, RoutedEventArgs e)
        {
            CallOnOnNoteTypeSelected(NoteTypes.Note_1_1);
        }

        void Note_1_2_Click(object sender, RoutedEventArgs e)
        {
            CallOnOnNoteTypeSelected(NoteTypes.Note_1_2);
        }

        void Note_1_4_Click(object sender, RoutedEventArgs e)
        {
            CallOnOnNoteTypeSelected(NoteTypes.Note_1_4);
        }

        void Note_1_8_Click(object sender, RoutedEventArgs e)
        {
            CallOnOnNoteTypeSelected(NoteTypes.Note_1_8);
        }

        void Note_1_16_Click(object sender, RoutedEventArgs e)
        {
            CallOnOnNoteTypeSelected(NoteTypes.Note_1_16);
        }

        void Note_1_32_Click(object sender, RoutedEventArgs e)
        {
            CallOnOnNoteTypeSelected(NoteTypes.Note_1_32);
        }
	}
}
