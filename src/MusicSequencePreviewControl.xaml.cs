/*
 * Renders a MusicSequence as a row of note controls with a total-length caption, and carries the
 * sequence's Id so the visual can be matched back to it. FromSequence rebuilds the children from
 * scratch. Each plain note item becomes one MusicNoteControl built from its first note, and every
 * other item becomes a MusicNoteToleControl filled with one control per note. A group or sequence
 * without notes still gets one unassigned placeholder note. IsSelected switches between two visual
 * states defined in the markup.
 */
using Rythmn_Trainer.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Rythmn_Trainer
{
    public partial class MusicSequencePreviewControl : UserControl
    {
        private Guid _id = Guid.NewGuid();
        private bool _isSelected = false;

        public Guid Id { get { return _id; } set { _id = value; } }
        /// <summary>
        /// The false argument applies the visual state without transitions.
        /// </summary>
        public bool IsSelected {get
        {
            return _isSelected;
        } set { _isSelected = value;
        if (_isSelected)
        {
              VisualStateManager.GoToState(this, State_Selected.Name,false);
        }
        else
        {
            VisualStateManager.GoToState(this, State_NotSelected.Name, false);
        }
        }}

        public MusicSequencePreviewControl()
        {
            InitializeComponent();
            IsSelected = false;
        }
        /// <summary>
        /// A null sequence leaves the current visuals and Id unchanged.
        /// </summary>
        public void FromSequence(MusicSequence sequence)
        {
            if (sequence == null)
                return;
            
            //Setting the ID
            Id = sequence.Id;

            //First clear the current visuals
            Control_Notes.Children.Clear();

            foreach (var bar in sequence.Bars)
            {
                foreach (var b in bar.Items)
                {
                    if (b.Type == BarItemTypes.Note)
                    {
                        var note = CreateNewNote();
                        // Only the first note of a Note item is shown, matching how
                        // MusicBar.GetLengths counts it.
                        note.NoteType = b.Notes[0].Type;
                        note.Dots = (int)b.Notes[0].Dots;
                        note.HasFollow = b.Notes[0].TieToFollowNote;
                        note.IsAssigned = true;
                        Control_Notes.Children.Add(note);
                    }
                    else
                    {
                        var tole = CreateNewTole();
                        // Empties the new group control before its own notes are added, so it
                        // holds only this item's notes.
                        tole.Control_Notes.Children.Clear();
                        Control_Notes.Children.Add(tole);
                        foreach (var note in b.Notes)
                        {
                            var n = tole.CreateNewNote();
                            n.NoteType = note.Type;
                            n.Dots = (int)note.Dots;
                            n.HasFollow = note.TieToFollowNote;
                            n.IsAssigned = true;
                            tole.Control_Notes.Children.Add(n);
                        }
                        if (tole.Control_Notes.Children.Count == 0)
                        {
                            tole.Control_Notes.Children.Add(tole.CreateNewNote());
                        }
                    }
                }
            }
            if (Control_Notes.Children.Count == 0)
            {
                //if there wasnt a note assinged, we add one
                Control_Notes.Children.Add(CreateNewNote());
            }
            // The caption uses GetLengthSum, so tied notes count once at their combined length; a
            // sum of 3.5 shows as "3.50 beats".
            UpdateBarLength(sequence.GetLengthSum());
        }
        private void UpdateBarLength(double p)
        {
            Control_BarLength.Text = p.ToString("0.00")+" beats";
        }
        /// <summary>
        /// The new note starts unassigned, as its constructor leaves it, so it doubles as the
        /// placeholder.
        /// </summary>
        private MusicNoteControl CreateNewNote()
        {
            MusicNoteControl newNote = new MusicNoteControl();
            newNote.VerticalAlignment = VerticalAlignment.Center;
            return newNote;
        }
        private MusicNoteToleControl CreateNewTole()
        {
            MusicNoteToleControl newTole = new MusicNoteToleControl();
            return newTole;
        }
    }
}
