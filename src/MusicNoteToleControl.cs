/*
 * A Windows Phone user control that holds a row of note controls in Control_Notes and edits them
 * through tools an owner hands in: a note configuration panel, five buttons and a sequence
 * control. Edit mode and selection are dependency properties whose change callbacks switch visual
 * states. Turning edit mode on selects the first note, and turning it off deselects every note.
 * selectedNote is the note every tool handler acts on, and each handler then calls CompareMatch on
 * the assigned sequence control. When a delete leaves the row empty, OnToleDeleted is raised so
 * the owner can drop the tole.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using System.ComponentModel;

namespace Rythmn_Trainer {
    public partial class MusicNoteToleControl : UserControl {
        
        /// <summary>
        /// IsEditMode Dependency Property
        /// </summary>
        public static DependencyProperty IsEditModeProperty =
            DependencyProperty.Register("IsEditMode", typeof(bool), typeof(MusicNoteToleControl), new PropertyMetadata(false, new PropertyChangedCallback(IsEditModeChangedCallback)));
        
        /// <summary>
        /// Gets or sets the IsEditMode property. This dependency property 
        /// indicates the editmode status of the control
        /// </summary>
        [Category("Rythm Trainer")]
        public bool IsEditMode {
            get {
                return ((bool)(base.GetValue(MusicNoteToleControl.IsEditModeProperty)));
            }
            set {
                // The value is written later through the dispatcher queue. A read right after a
                // set still returns the old value, and the change callback runs only when the
                // queued delegate executes.
                this.Dispatcher.BeginInvoke(delegate {
                    base.SetValue(MusicNoteToleControl.IsEditModeProperty, value);
                });
            }
        }
        
        /// <summary>
        /// IsSelected Dependency Property
        /// </summary>
        public static DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(MusicNoteToleControl), new PropertyMetadata(false, new PropertyChangedCallback(IsSelectedChangedCallback)));
        
        /// <summary>
        /// Gets or sets the IsSelected property. This dependency property 
        /// indicates the isselected status of the control
        /// </summary>
        [Category("Rythm Trainer")]
        public bool IsSelected {
            get {
                return ((bool)(base.GetValue(MusicNoteToleControl.IsSelectedProperty)));
            }
            set {
                // This is deferred like IsEditMode, so the visual state switches only when the
                // queued write runs.
                this.Dispatcher.BeginInvoke(delegate {
                    base.SetValue(MusicNoteToleControl.IsSelectedProperty, value);
                });
            }
        }

        public static void IsEditModeChangedCallback(DependencyObject d,
         DependencyPropertyChangedEventArgs e)
        {
            MusicNoteToleControl ctrl = (MusicNoteToleControl)d;
            bool value = (bool)e.NewValue;

            // Entering edit mode selects the first child when it is a note, which gives the tools
            // a target without a tap.
            if (value)
            {
                VisualStateManager.GoToState(ctrl, ctrl.State_EditMode.Name, false);
                if (ctrl.Control_Notes.Children.Count > 0)
                {
                    MusicNoteControl m = ctrl.Control_Notes.Children[0] as MusicNoteControl;
                    if (m != null)
                    {
                        m.Selected = true;
                        ctrl.selectedNote = m;
                    }
                }
            }
            else
            {
                VisualStateManager.GoToState(ctrl, ctrl.State_NoEditMode.Name, false);

                // Leaving edit mode clears Selected on every note and drops the tracked selection.
                // The tool handlers then find no note to change until one is selected again.
                foreach (UIElement element in ctrl.Control_Notes.Children)
                {
                    MusicNoteControl m = element as MusicNoteControl;
                    if (m != null)
                    {
                        m.Selected = false;
                    }
                }
                ctrl.selectedNote = null;
            }
        }

        public static void IsSelectedChangedCallback(DependencyObject d,
         DependencyPropertyChangedEventArgs e)
        {
            MusicNoteToleControl ctrl = (MusicNoteToleControl)d;
            bool value = (bool)e.NewValue;

            if (value)
            {
                VisualStateManager.GoToState(ctrl, ctrl.State_Selected.Name, false);
            }
            else
            {
                VisualStateManager.GoToState(ctrl, ctrl.State_Unselected.Name, false);
            }
        }

        public event EventHandler<EventArgs> OnToleDeleted;
        private void CallOnToleDeleted()
        {
            // The null check means raising the event with no subscriber does nothing instead of
            // throwing.
            if (OnToleDeleted != null)
            {
                OnToleDeleted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// This is the note the tools act on, or null when none is selected. SelectNote,
        /// newNote_Tap, DismisNote and the edit mode callback keep it in step with the notes'
        /// Selected flags.
        /// </summary>
        private MusicNoteControl selectedNote;
        public MusicNoteToleControl()
        {
            this.InitializeComponent();
            // The control starts in the unselected visual state and with one note, so a new tole
            // is never empty. RemoveNote relies on the row becoming empty to raise OnToleDeleted.
            VisualStateManager.GoToState(this, State_Unselected.Name, false);
            AddNote();
        }

        /// <summary>
        /// The assigned tools hold this control through their handlers, so the owner calls this when
        /// it takes the tole away; otherwise a removed tole stays alive and keeps reacting to them.
        /// </summary>
        public void UnassignTools()
        {
            if (_noteConfiguration != null)
            {
                // Each -= builds a new delegate for the same instance method. This still removes
                // the handler added by the matching Assign method, because delegates with the same
                // target and method compare equal.
                _noteConfiguration.OnOnNoteTypeSelected -= new EventHandler<NoteTypeSelectedEventArgs>(_noteConfiguration_OnOnNoteTypeSelected);
                _noteConfiguration.OnDotsSelected -= new EventHandler<NoteDotsSelectedEventArgs>(_noteConfiguration_OnDotsSelected);
                _noteConfiguration.OnTieSelected -= new EventHandler<EventArgs>(_noteConfiguration_OnTieSelected);
            }

            if (_addBeforeButton != null)
            {
                _addBeforeButton.Click -= new RoutedEventHandler(_addBeforeButton_Click);
            }
            if (_addAfterButton != null)
            {
                _addAfterButton.Click -= new RoutedEventHandler(_addAfterButton_Click);
            }
            if (_deleteButton != null)
            {
                _deleteButton.Click -= new RoutedEventHandler(_deleteButton_Click);
            }
            if (_moveLeftButton != null)
            {
                _moveLeftButton.Click -= new RoutedEventHandler(_moveLeftButton_Click);
            }
            if (_moveRightButton != null)
            {
                _moveRightButton.Click -= new RoutedEventHandler(_moveRightButton_Click);
            }
        }

        void _noteConfiguration_OnDotsSelected(object sender, NoteDotsSelectedEventArgs e)
        {
            if (selectedNote != null)
            {
                // Choosing the dots a note already has clears them. With Dots at 1, picking 1 sets
                // 0 and picking 2 sets 2.
                if (selectedNote.Dots != e.Dots)
                {
                    selectedNote.Dots = e.Dots;
                }
                else
                {
                    selectedNote.Dots = 0;
                }
                // Any dots choice marks the note as assigned, even one that clears the dots.
                selectedNote.IsAssigned = true;
            }
            if (_sequenceControl != null)
            { _sequenceControl.CompareMatch(); }
        }

        private MusicNoteConfigurationControl _noteConfiguration;
        /// <summary>
        /// UnassignTools later detaches these same three handlers from the panel stored here.
        /// </summary>
        public void AssignNoteConfigurationTool(MusicNoteConfigurationControl noteConfiguration)
        {
            _noteConfiguration = noteConfiguration;
            _noteConfiguration.OnOnNoteTypeSelected += new EventHandler<NoteTypeSelectedEventArgs>(_noteConfiguration_OnOnNoteTypeSelected);
            _noteConfiguration.OnDotsSelected += new EventHandler<NoteDotsSelectedEventArgs>(_noteConfiguration_OnDotsSelected);

            _noteConfiguration.OnTieSelected += new EventHandler<EventArgs>(_noteConfiguration_OnTieSelected);
        }

        void _noteConfiguration_OnTieSelected(object sender, EventArgs e)
        {
            if (selectedNote != null)
            {
                // Each press toggles the tie to the following note. Unlike the dots and type
                // choices, this does not set IsAssigned.
                selectedNote.HasFollow = !selectedNote.HasFollow;
            }
            if (_sequenceControl != null)
            { _sequenceControl.CompareMatch(); }
        }

        private Button _addBeforeButton;
        /// <summary>
        /// Each Assign method stores its button so that UnassignTools can later detach the same
        /// handler from it.
        /// </summary>
        public void AssignAddBeforeButton(Button addBeforeButton)
        {
            _addBeforeButton = addBeforeButton;
            _addBeforeButton.Click += new RoutedEventHandler(_addBeforeButton_Click);
        }
        private Button _addAfterButton;
        public void AssignAddAfterButton(Button addAfterButton)
        {
            _addAfterButton = addAfterButton;
            _addAfterButton.Click += new RoutedEventHandler(_addAfterButton_Click);
        }
        private Button _deleteButton;
        public void AssignDeleteButton(Button deleteButton)
        {
            _deleteButton = deleteButton;
            _deleteButton.Click += new RoutedEventHandler(_deleteButton_Click);
        }
        private Button _moveLeftButton;
        public void AssignMoveLeftButton(Button moveLeftButton)
        {
            _moveLeftButton = moveLeftButton;
            _moveLeftButton.Click += new RoutedEventHandler(_moveLeftButton_Click);
        }
        private Button _moveRightButton;
        public void AssignMoveRightButton(Button moveRightButton)
        {
            _moveRightButton = moveRightButton;
            _moveRightButton.Click += new RoutedEventHandler(_moveRightButton_Click);
        }

        private MusicSequenceControl _sequenceControl;
        public void AssignSequenceControl(MusicSequenceControl sequenceControl)
        {
            // The control is only stored here. Every tool handler calls its CompareMatch after
            // acting, and skips that call when none is assigned.
            _sequenceControl = sequenceControl;
        }

        void _moveLeftButton_Click(object sender, RoutedEventArgs e)
        {
            // Moves work whenever a note is selected, without the edit mode check that the add and
            // delete handlers make.
            if (selectedNote != null)
            {
                MoveElementLeft(selectedNote);
            }
            if (_sequenceControl != null)
            { _sequenceControl.CompareMatch(); }
        }

        void _moveRightButton_Click(object sender, RoutedEventArgs e)
        {
            if (selectedNote != null)
            {
                MoveElementRight(selectedNote);
            }
            if (_sequenceControl != null)
            { _sequenceControl.CompareMatch(); }
        }

        void MoveElementLeft(UIElement element)
        {
            int index = Control_Notes.Children.IndexOf(element);
            // Index 0 is already leftmost, and -1 means the element is not in this row; both leave
            // the order unchanged. For example, a note at index 2 is removed and reinserted at 1,
            // swapping places with its left neighbour.
            if (index > 0)
            {
                Control_Notes.Children.Remove(element);
                Control_Notes.Children.Insert(index - 1, element);
            }
        }

        void MoveElementRight(UIElement element)
        {
            int index = Control_Notes.Children.IndexOf(element);
            // The bound is checked before removal. With 3 notes and index 1, the note is removed
            // (count becomes 2) and inserted at 2, which puts it after its old right neighbour.
            // The last note, or one not in the row, stays put.
            if (index >= 0 && index + 1 < Control_Notes.Children.Count)
            {
                Control_Notes.Children.Remove(element);
                Control_Notes.Children.Insert(index + 1, element);
            }
        }

        void _addBeforeButton_Click(object sender, RoutedEventArgs e)
        {
            // Add and delete need edit mode as well as a selected note.
            if (IsEditMode && selectedNote != null)
            {
                AddNoteBefore(selectedNote);
            }
            if (_sequenceControl != null)
            { _sequenceControl.CompareMatch(); }
        }

        void _addAfterButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsEditMode && selectedNote != null)
            {
                AddNoteAfter(selectedNote);
            }
            if (_sequenceControl != null)
            { _sequenceControl.CompareMatch(); }
        }

        void _deleteButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsEditMode && selectedNote != null)
            {
                RemoveNote(selectedNote);
            }
            if (_sequenceControl != null)
            { _sequenceControl.CompareMatch(); }
        }

        void newNote_Tap(object sender, GestureEventArgs e)
        {
            // Outside edit mode a tap changes nothing, but CompareMatch still runs below.
            if (IsEditMode)
            {
                MusicNoteControl m = sender as MusicNoteControl;
                if (m != null)
                {
                    // Every other note is deselected first, so at most the tapped one can end up
                    // selected.
                    foreach (UIElement element in Control_Notes.Children)
                    {
                        MusicNoteControl control = element as MusicNoteControl;
                        if (control != null && control != m)
                        {
                            control.Selected = false;
                        }
                    }

                    // Tapping the already selected note deselects it and leaves no selection.
                    if (m.Selected)
                    {
                        selectedNote = null;
                        m.Selected = false;
                    }
                    else
                    {
                        selectedNote = m;
                        m.Selected = true;
                    }
                }                
            }
            if (_sequenceControl != null)
            { _sequenceControl.CompareMatch(); }
        }

        /// <summary>
        /// create a new note
        /// </summary>
        /// <returns>The new note</returns>
        public MusicNoteControl CreateNewNote()
        {
            MusicNoteControl newNote = new MusicNoteControl();
            // Each note gets the tap handler here. DismisNote detaches it when the note leaves the
            // row.
            newNote.Tap += new EventHandler<GestureEventArgs>(newNote_Tap);
            return newNote;
        }

        private void DismisNote(MusicNoteControl control)
        {
            // Clearing the selection first keeps selectedNote from pointing at a note that is
            // being taken out of the row.
            if (control == selectedNote)
            {
                control.Selected = false;
                selectedNote = null;
            }

            control.Tap -= new EventHandler<GestureEventArgs>(newNote_Tap);
        }

        void _noteConfiguration_OnOnNoteTypeSelected(object sender, NoteTypeSelectedEventArgs e)
        {
            if (selectedNote != null)
            {
                // A type choice marks the selected note as assigned and sets its type. With no
                // selection, no note changes.
                selectedNote.IsAssigned = true;
                selectedNote.NoteType = e.NoteType;
            }
            if (_sequenceControl != null)
            { _sequenceControl.CompareMatch(); }
        }      
        
        /// <summary>
        /// Add a new note to the control
        /// </summary>
        public MusicNoteControl AddNote()
        {
            MusicNoteControl newNote = CreateNewNote();
            // The note is appended at the end of the row and returned, already wired for taps.
            Control_Notes.Children.Add(newNote);
            return newNote;
        }

        private void RemoveNote(UIElement control, bool changeSeletion = true)
        {
            // The index is taken before removal so the neighbour to select can still be found
            // afterwards.
            int newSelectionIndex = Control_Notes.Children.IndexOf(control);
            MusicNoteControl note = control as MusicNoteControl;
            if (note != null)
            {
                DismisNote(note);
            }
            Control_Notes.Children.Remove(control);
            // Removing the last note empties the tole, so the owner is told through OnToleDeleted
            // instead of a new selection being made.
            if (Control_Notes.Children.Count == 0)
            {
                CallOnToleDeleted();
            }
            else
            {             
                if (changeSeletion)
                {
                    // This selects the note that was left of the removed one, or the new first
                    // note when the first was removed. Removing index 2 of 4 selects index 1;
                    // removing index 0 selects the old index 1, which is now at 0.
                    newSelectionIndex = newSelectionIndex - 1 >= 0 && newSelectionIndex - 1 < Control_Notes.Children.Count ? newSelectionIndex - 1 : 0;
                    UIElement el = Control_Notes.Children[newSelectionIndex];
                    MusicNoteControl m = el as MusicNoteControl;
                    if (m != null)
                    {
                        // SelectNote clears the other notes and toggles this one, selecting it
                        // when it was unselected.
                        SelectNote(m);
                    }
                }
            }

        }

        /// <summary>
        /// Add a note to the group just before the given element
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        private MusicNoteControl AddNoteBefore(MusicNoteControl control)
        {
            // Inserting at the given note's own index places the new note in front of it and
            // pushes the given note one place right. A note that is not in this row yields null.
            int newSelectionIndex = Control_Notes.Children.IndexOf(control);
            if (newSelectionIndex >= 0)
            {
                MusicNoteControl newNote = CreateNewNote();
                Control_Notes.Children.Insert(newSelectionIndex, newNote);
                // The new note starts unselected, so SelectNote selects it and makes it the tools'
                // target.
                SelectNote(newNote);
                return newNote;
            }
            return null;
        }

        /// <summary>
        /// Add a note to the group just after the given element
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        private MusicNoteControl AddNoteAfter(MusicNoteControl control)
        {
            int newSelectionIndex = Control_Notes.Children.IndexOf(control);
            if (newSelectionIndex >= 0)
            {
                MusicNoteControl newNote = CreateNewNote();
                // The new note goes right after the given note, or is appended when that note is
                // last. With 3 notes and index 2, 3 is not below 3, so Add is used.
                if (newSelectionIndex + 1 < Control_Notes.Children.Count)
                {
                    Control_Notes.Children.Insert(newSelectionIndex + 1, newNote);
                }
                else
                {
                    Control_Notes.Children.Add(newNote);
                }
                SelectNote(newNote);
                return newNote;
            }
            return null;
        }

        private void SelectNote(MusicNoteControl note)
        {
            // Every other note is cleared first, and then the given note is toggled. Calling this
            // on the selected note therefore leaves no selection.
            foreach (UIElement element in Control_Notes.Children)
            {
                MusicNoteControl control = element as MusicNoteControl;
                if (control != null && control != note)
                {
                    control.Selected = false;
                }
            }
            if (note.Selected)
            {
                note.Selected = false;
                selectedNote = null;
            }
            else
            {                
                note.Selected = true;
                selectedNote = note;
            }
        }

        /// <summary>
        /// Clear the notes from the tole
        /// </summary>
        public void Clear()
        {
            // Dismissing each note first detaches its tap handler and drops the selection. Unlike
            // RemoveNote, emptying the row here does not raise OnToleDeleted.
            foreach (UIElement e in Control_Notes.Children)
            {
                MusicNoteControl note = e as MusicNoteControl;
                if (note != null)
                {
                    DismisNote(note);
                }
            }
            Control_Notes.Children.Clear();
        }
    }
}
