/*
 * Edits and displays a rhythm sequence as a row of note and tuplet ("tole") controls inside
 * Control_Notes, toggling visual states for view, edit, selection and match result. FromSequence
 * builds the row from a MusicSequence and GenerateSequence turns it back into a single-bar
 * sequence. Edit-mode handlers act on whichever of selectedNote or selectedTole is set, change the
 * row, and then call CompareMatch. CompareMatch regenerates the sequence, saves it to the app's
 * dormant state, refreshes the beat-length label and compares it with the sequence given to
 * SetMatch. The constructor, RemoveNote, FromSequence and Clear each add a blank note when the row
 * would otherwise be empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Rythmn_Trainer.Model;
using System.ComponentModel;

namespace Rythmn_Trainer
{
	public partial class MusicSequenceControl : UserControl
	{
		/// <summary>
		/// The default of true puts a new control in the State_WithFunctions state; setting it to
		/// false, as the Show button does, switches to State_WithoutFunctions.
		/// </summary>
		public static DependencyProperty IsSecretProperty = DependencyProperty.Register(
		"IsSecret", typeof(bool), typeof(MusicSequenceControl), new PropertyMetadata(true, IsSecretChangedCallback));

		/// <summary>
		/// Gets a fresh Guid per instance until FromSequence copies the loaded sequence's Id;
		/// GenerateSequence stamps this value onto every sequence it builds.
		/// </summary>
		private Guid _id = System.Guid.NewGuid();
		private bool _isEditMode;
		private bool _isSelected;
		/// <summary>
		/// The current selection; the selection methods clear one of these two whenever they set
		/// the other.
		/// </summary>
		private MusicNoteControl selectedNote;
		private MusicNoteToleControl selectedTole;
		/// <summary>
		/// Reference sequence for CompareMatch; while it is null only the save and label update
		/// happen.
		/// </summary>
		private MusicSequence _matchSequence;
		public event EventHandler<EventArgs> OnListen;

		[Category("Rythm Trainer")]
		public bool IsSecret
		{
			get { return (bool)GetValue(IsSecretProperty); }
			set
			{
				// The value is applied later on the dispatcher, so reading IsSecret right after
				// setting it can still return the old value.
				Dispatcher.BeginInvoke(() =>
				{
					SetValue(IsSecretProperty, value);
				});
			}
		}

		/// <summary>
		/// Maps true to State_WithFunctions and false to State_WithoutFunctions.
		/// </summary>
		public static void IsSecretChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = (MusicSequenceControl)d;
			var value = (bool)e.NewValue;
			if (value)
			{
				VisualStateManager.GoToState(control, control.State_WithFunctions.Name, false);
			}
			else
			{
				VisualStateManager.GoToState(control, control.State_WithoutFunctions.Name, false);
			}
		}
		public bool IsEditMode
		{
			get
			{
				return this._isEditMode;
			}
			set
			{
				// Entering edit mode also selects the first element, so editing buttons have a
				// target straight away; it does not call CompareMatch.
				this._isEditMode = value;
				if (value)
				{
					VisualStateManager.GoToState(this, State_EditMode.Name, false);
				}
				else
				{
					VisualStateManager.GoToState(this, State_ViewMode.Name, false);
				}
				if (_isEditMode)
				{
					// The first child is selected, unless it already is.
					SelectFirstNote();
				}
			}
		}
		public Guid Id
		{
			get
			{
				return this._id;
			}
			set
			{
				this._id = value;
			}
		}
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				// Switches between State_Selected and State_NotSelected on every assignment, even
				// when the value is unchanged.
				_isSelected = value;
				if (_isSelected)
				{
					VisualStateManager.GoToState(this, State_Selected.Name, false);
				}
				else
				{
					VisualStateManager.GoToState(this, State_NotSelected.Name, false);
				}
			}
		}

		public MusicSequenceControl()
		{
			InitializeComponent();
			// Starts in view mode with the function panel shown; the IsSecret default drives the
			// same state through its callback.
			VisualStateManager.GoToState(this, State_ViewMode.Name, false);
			VisualStateManager.GoToState(this, State_WithFunctions.Name, false);
			Control_Note_Configuration.OnOnNoteTypeSelected += new EventHandler<NoteTypeSelectedEventArgs>(Control_Note_Configuration_OnOnNoteTypeSelected);
			Control_Note_Configuration.OnToleSelected += new EventHandler<EventArgs>(Control_Note_Configuration_OnToleSelected);
			Control_Note_Configuration.OnTieSelected += new EventHandler<EventArgs>(Control_Note_Configuration_OnTieSelected);
			Control_Note_Configuration.OnDotsSelected += new EventHandler<NoteDotsSelectedEventArgs>(Control_Note_Configuration_OnDotsSelected);
			Control_Add_Before.Click += new RoutedEventHandler(Control_Add_Before_Click);
			Control_Add_After.Click += new RoutedEventHandler(Control_Add_After_Click);
			Control_Delete.Click += new RoutedEventHandler(Control_Delete_Click);
			Control_MoveLeft.Click += new RoutedEventHandler(Control_MoveLeft_Click);
			Control_MoveRight.Click += new RoutedEventHandler(Control_MoveRight_Click);
			Control_Copy.Click += new RoutedEventHandler(Control_Copy_Click);
			Control_Listen.Click += new RoutedEventHandler(Control_Listen_Click);
			Control_Show.Click += new RoutedEventHandler(Control_Show_Click);
			// Setting the property, not the field, makes sure State_NotSelected is applied at
			// start-up.
			IsSelected = false;
			// Starts the row with one blank, unassigned note so the row is never empty.
			AddNote();
		}

		/// <summary>
		/// Duplicates the selected element directly after itself and selects the copy; an
		/// unassigned note is not copied and a tole is copied only while it is not in its own edit
		/// mode.
		/// </summary>
		private void Control_Copy_Click(object sender, RoutedEventArgs e)
		{
			if (this.selectedNote != null && this.selectedNote.IsAssigned)
			{
				var newNote = AddNoteAfter(this.selectedNote);
				newNote.IsAssigned = true;
				newNote.NoteType = this.selectedNote.NoteType;
				newNote.Dots = this.selectedNote.Dots;
				newNote.HasFollow = this.selectedNote.HasFollow;
				SelectNote(newNote);
			}

			// The tole copy starts as a blank note that NoteToTole replaces in place without
			// moving the selection, keeping the copy at the right position.
			if (this.selectedTole != null && !this.selectedTole.IsEditMode)
			{
				var newNote = AddNoteAfter(this.selectedTole);
				var newTole = NoteToTole(newNote, false);
				var first = true;
				foreach (var item in selectedTole.Control_Notes.Children)
				{
					var note = item as MusicNoteControl;
					if (note != null && note.IsAssigned)
					{
						// The new tole's default content is cleared only once an assigned note is
						// found, so copying a tole without assigned notes leaves the copy with its
						// default content.
						if (first)
						{
							newTole.Clear();
							first = false;
						}
						var childnote = newTole.AddNote();
						childnote.NoteType = note.NoteType;
						childnote.Dots = note.Dots;
						childnote.HasFollow = note.HasFollow;
						childnote.IsAssigned = true;
					}
				}
				SelectTole(newTole);
			}
		}

		/// <summary>
		/// SelectNote and SelectTole both toggle, so they are called only when the first element is
		/// not selected yet.
		/// </summary>
		private void SelectFirstNote()
		{
			// Only the first child is inspected because of the break; an already selected first
			// element is left as it is, since selecting it again would deselect it.
			foreach (var element in Control_Notes.Children)
			{
				var note = element as MusicNoteControl;
				var tole = element as MusicNoteToleControl;
				if (note != null && !note.Selected)
				{
					SelectNote(note);
				}
				if (tole != null && !tole.IsSelected)
				{
					SelectTole(tole);
				}
				break;
			}
		}

		/// <summary>
		/// Replaces the whole row with the given sequence, flattening all bars into one row; a null
		/// sequence leaves the control untouched.
		/// </summary>
		public void FromSequence(MusicSequence sequence)
		{
			if (sequence == null)
			{
				return;
			}
			// Both selections are dropped before the children they point to are removed.
			this.selectedTole = null;
			this.selectedNote = null;
			this.Id = sequence.Id;
			foreach (var tole in Control_Notes.Children.OfType<MusicNoteToleControl>())
			{
				DismisTole(tole);
			}
			Control_Notes.Children.Clear();
			foreach (MusicBar bar in sequence.Bars)
			{
				foreach (MusicBarItem item in bar.Items)
				{
					if (item.Type == BarItemTypes.Note)
					{
						var note = CreateNewNote();
						// A note item uses only its first MusicNote; any further notes in that
						// item are not shown.
						note.NoteType = item.Notes[0].Type;
						note.Dots = (int)item.Notes[0].Dots;
						note.HasFollow = item.Notes[0].TieToFollowNote;
						note.IsAssigned = true;
						Control_Notes.Children.Add(note);
					}
					else
					{
						var tole = CreateNewTole();
						tole.Control_Notes.Children.Clear();
						Control_Notes.Children.Add(tole);
						foreach (var note in item.Notes)
						{
							var childnote = tole.CreateNewNote();
							childnote.NoteType = note.Type;
							childnote.Dots = (int)note.Dots;
							childnote.HasFollow = note.TieToFollowNote;
							childnote.IsAssigned = true;
							tole.Control_Notes.Children.Add(childnote);
						}
						// An empty tuplet item still gets one blank inner note so the tole has
						// something to tap and edit.
						if (tole.Control_Notes.Children.Count == 0)
						{
							tole.Control_Notes.Children.Add(tole.CreateNewNote());
						}
					}
				}
			}
			if (Control_Notes.Children.Count == 0)
			{
				Control_Notes.Children.Add(CreateNewNote());
			}
			// CompareMatch does nothing outside edit mode, so the label is set here from the
			// loaded sequence as well.
			CompareMatch();
			UpdateBarLength(sequence.GetLengthSum());
		}

		/// <summary>
		/// Only stores the reference; the match state is refreshed on the next CompareMatch.
		/// </summary>
		public void SetMatch(MusicSequence matchSequence)
		{
			this._matchSequence = matchSequence;
		}

		/// <summary>
		/// Result states follow the sign of Compare: negative shows State_LessMatch, positive
		/// State_OverMatch, zero State_PerfectMatch.
		/// </summary>
		public void CompareMatch()
		{
			if (!this.IsEditMode)
			{
				return;
			}
			var sequence = GenerateSequence();
			var app = Application.Current as App;
			// The current edit is saved on every change so it can be restored later from the app's
			// dormant state.
			app.DormantStateInfo.CurrentSolutionSequence = sequence;
			app.DormantStateInfo.Save();
			UpdateBarLength(sequence.GetLengthSum());
			if (_matchSequence == null)
			{
				return;
			}
			var match = sequence.Compare(_matchSequence);
			if (match < 0)
			{
				VisualStateManager.GoToState(this, State_LessMatch.Name, false);
			}
			else if (match > 0)
			{
				VisualStateManager.GoToState(this, State_OverMatch.Name, false);
			}
			else
			{
				VisualStateManager.GoToState(this, State_PerfectMatch.Name, false);
			}
		}

		private void UpdateBarLength(double p)
		{
			// Formats to two decimals in the current culture, for example 3.5 becomes "3.50
			// beats".
			Control_BarLength.Text = p.ToString("0.00") + " beats";
		}

		private void Control_Show_Click(object sender, RoutedEventArgs e)
		{
			this.IsSecret = false;
		}

		private void Control_Listen_Click(object sender, RoutedEventArgs e)
		{
			CallOnListen();
		}

		private void CallOnListen()
		{
			// Raised only through the Listen button; with no subscribers nothing happens.
			if (OnListen != null)
			{
				OnListen(this, EventArgs.Empty);
			}
		}

		private void Control_MoveRight_Click(object sender, RoutedEventArgs e)
		{
			if (!IsEditMode)
			{
				return;
			}
			if (this.selectedNote != null)
			{
				MoveElementRight(selectedNote);
			}
			if (this.selectedTole != null)
			{
				MoveElementRight(selectedTole);
			}
		}

		private void Control_MoveLeft_Click(object sender, RoutedEventArgs e)
		{
			if (!IsEditMode)
			{
				return;
			}
			if (this.selectedNote != null)
			{
				MoveElementLeft(this.selectedNote);
			}
			if (this.selectedTole != null)
			{
				MoveElementLeft(this.selectedTole);
			}
		}

		/// <summary>
		/// Moves the element one slot toward the start; an element already at index 0, or not in
		/// the row, stays put. Nothing moves while the selected tole is in its own edit mode.
		/// </summary>
		private void MoveElementLeft(UIElement element)
		{
			if (this.selectedTole != null && this.selectedTole.IsEditMode)
			{
				return;
			}
			var index = Control_Notes.Children.IndexOf(element);
			if (index > 0)
			{
				Control_Notes.Children.Remove(element);
				Control_Notes.Children.Insert(index - 1, element);
			}
			CompareMatch();
		}

		private void MoveElementRight(UIElement element)
		{
			if (this.selectedTole != null && this.selectedTole.IsEditMode)
			{
				return;
			}
			var index = Control_Notes.Children.IndexOf(element);
			// For a row of 4 children, an element at index 3 fails index + 1 < 4 and stays last;
			// index 1 moves to 2.
			if (index >= 0 && index + 1 < Control_Notes.Children.Count)
			{
				Control_Notes.Children.Remove(element);
				Control_Notes.Children.Insert(index + 1, element);
			}
			CompareMatch();
		}

		/// <summary>
		/// Every child goes into one MusicBar, in row order. For example a row of an assigned
		/// quarter note, a blank note and a tole with three assigned notes gives a bar with two
		/// items.
		/// </summary>
		public MusicSequence GenerateSequence()
		{
			var sequence = new MusicSequence();
			
			var bar = new MusicBar();
			foreach (var item in Control_Notes.Children)
			{
				var note = item as MusicNoteControl;
				var noteTole = item as MusicNoteToleControl;
				if (note != null)
				{
					if (note.IsAssigned)
					{
						var newNote = new MusicNote(note.NoteType, note.HasFollow, (uint)note.Dots);
						bar.Items.Add(new MusicBarItem(newNote));
					}
				}

				if(noteTole != null)
				{
					var list = new List<MusicNote>();
					foreach (var innerItem in noteTole.Control_Notes.Children)
					{
						var innerNote = innerItem as MusicNoteControl;
						if (innerNote != null && innerNote.IsAssigned)
						{
							var newinnerNote = new MusicNote(innerNote.NoteType, innerNote.HasFollow, (uint)innerNote.Dots);
							list.Add(newinnerNote);
						}
					}
					// A tole always adds an item, even when none of its inner notes are assigned
					// and the list is empty.
					bar.Items.Add(new MusicBarItem(list));
				}

			}
			sequence.Id = this.Id;
			sequence.Bars.Add(bar);
			return sequence;
		}

		private void Control_Note_Configuration_OnDotsSelected(object sender, NoteDotsSelectedEventArgs e)
		{
			if(!IsEditMode)
			{
				return;
			}
			if (this.selectedNote != null)
			{
				// Choosing the dot count the note already has clears it: with Dots 1, choosing 1
				// gives 0 and choosing 2 gives 2.
				if (this.selectedNote.Dots != e.Dots)
				{
					this.selectedNote.Dots = e.Dots;
				}
				else
				{
					this.selectedNote.Dots = 0;
				}
				// Any dot choice marks the note as assigned, so an untouched blank note becomes
				// part of the generated sequence.
				selectedNote.IsAssigned = true;
			}
			CompareMatch();
		}

		private void Control_Note_Configuration_OnTieSelected(object sender, EventArgs e)
		{
			if (!IsEditMode)
			{
				return;
			}
			if (this.selectedNote != null)
			{
				this.selectedNote.HasFollow = !this.selectedNote.HasFollow;
			}
			CompareMatch();
		}

		private void Control_Note_Configuration_OnToleSelected(object sender, EventArgs e)
		{
			if (!IsEditMode)
			{
				return;
			}
			if (this.selectedNote != null)
			{
				// Replaces the selected note in place with a new tole; RemoveNote then moves the
				// selection to a neighbouring element.
				NoteToTole(this.selectedNote);
			}
			CompareMatch();
		}

		private void Control_Delete_Click(object sender, RoutedEventArgs e)
		{
			if (!IsEditMode)
			{
				return;
			}
			// A selected note takes precedence; a tole is deleted only while it is not in its own
			// edit mode.
			if (this.selectedNote != null)
			{
				selectedNote.Selected = false;
				RemoveNote(this.selectedNote);
			}
			else if (this.selectedTole != null && !this.selectedTole.IsEditMode)
			{
				selectedTole.IsSelected = false;
				RemoveNote(this.selectedTole);
			}
			CompareMatch();
		}

		private void Control_Add_After_Click(object sender, RoutedEventArgs e)
		{
			if (!IsEditMode)
			{
				return;
			}
			if (this.selectedNote != null)
			{
				selectedNote.Selected = false;
				// Selection moves to the newly inserted blank note.
				this.selectedNote = AddNoteAfter(this.selectedNote);
				if (this.selectedNote != null)
				{
					this.selectedNote.Selected = true;
				}
			}
			if (this.selectedTole != null && !this.selectedTole.IsEditMode)
			{
				selectedTole.IsSelected = false;
				// Selection passes from the tole to the new note, so selectedTole is cleared by
				// hand because Selected is set directly rather than through SelectNote.
				this.selectedNote = AddNoteAfter(this.selectedTole);
				this.selectedTole = null;
				if (this.selectedNote != null)
				{
					this.selectedNote.Selected = true;
				}
			}
			CompareMatch();
		}

		private void Control_Add_Before_Click(object sender, RoutedEventArgs e)
		{
			if (!IsEditMode)
			{
				return;
			}
			if (this.selectedNote != null)
			{
				selectedNote.Selected = false;
				// Same as adding after, but the blank note is inserted at the selected element's
				// index, pushing that element one slot to the right.
				this.selectedNote = AddNoteBefore(this.selectedNote);
				if (this.selectedNote != null)
				{
					this.selectedNote.Selected = true;
				}
			}
			if (this.selectedTole != null && !this.selectedTole.IsEditMode)
			{
				selectedTole.IsSelected = false;
				this.selectedNote = AddNoteBefore(this.selectedTole);
				this.selectedTole = null;
				if (this.selectedNote != null)
				{
					this.selectedNote.Selected = true;
				}
			}
			CompareMatch();
		}

		private void Control_Note_Configuration_OnOnNoteTypeSelected(object sender, NoteTypeSelectedEventArgs e)
		{
			if (!IsEditMode)
			{
				return;
			}
			if (this.selectedNote != null)
			{
				// Picking a note type is what turns a blank note into an assigned one.
				this.selectedNote.IsAssigned = true;
				this.selectedNote.NoteType = e.NoteType;
			}
			CompareMatch();
		}

		private MusicNoteControl CreateNewNote()
		{
			var newNote = new MusicNoteControl();
			newNote.VerticalAlignment = System.Windows.VerticalAlignment.Center;
			// Each created note is tapped through newNote_Tap; DismisNote removes this handler
			// again.
			newNote.Tap += new EventHandler<GestureEventArgs>(newNote_Tap);
			return newNote;
		}

		private void DismisNote(MusicNoteControl control)
		{
			if (control == this.selectedNote)
			{
				control.Selected = false;
				this.selectedNote = null;
			}
			// Removing with a new delegate works because delegates to the same method on the same
			// target compare equal.
			control.Tap -= new EventHandler<GestureEventArgs>(newNote_Tap);
		}

		private MusicNoteToleControl CreateNewTole()
		{
			var newTole = new MusicNoteToleControl();
			// Hands the tole this control's shared configuration tool, editing buttons and the
			// sequence control itself.
			newTole.AssignNoteConfigurationTool(this.Control_Note_Configuration);
			newTole.AssignAddBeforeButton(this.Control_Add_Before);
			newTole.AssignAddAfterButton(this.Control_Add_After);
			newTole.AssignDeleteButton(this.Control_Delete);
			newTole.AssignMoveLeftButton(this.Control_MoveLeft);
			newTole.AssignMoveRightButton(this.Control_MoveRight);
			newTole.AssignSequenceControl(this);
			newTole.OnToleDeleted += new EventHandler<EventArgs>(newTole_OnToleDeleted);
			newTole.Tap += new EventHandler<GestureEventArgs>(newTole_Tap);
			newTole.DoubleTap += new EventHandler<GestureEventArgs>(newTole_DoubleTap);
			return newTole;
		}

		private void newTole_Tap(object sender, GestureEventArgs e)
		{
			if (!IsEditMode)
			{
				return;
			}
			var tole = sender as MusicNoteToleControl;
			SelectTole(tole);
		}

		private void newTole_DoubleTap(object sender, GestureEventArgs e)
		{
			if (!IsEditMode)
			{
				return;
			}
			var tole = sender as MusicNoteToleControl;
			// While one tole is in its own edit mode, double taps on any other tole are ignored.
			if (this.selectedTole != null && this.selectedTole.IsEditMode && this.selectedTole != tole)
			{
				return;
			}
			if (tole != null)
			{
				// SelectTole toggles, so selectedTole and selectedNote are set explicitly
				// afterwards to fix the result regardless of that toggle.
				SelectTole(tole);
				this.selectedTole = tole;
				this.selectedNote = null;
				// A double tap toggles the tole's own edit mode: leaving it leaves the tole
				// selected, entering it clears its outer selection.
				if (tole.IsEditMode)
				{
					this.selectedTole.IsEditMode = false;
					this.selectedTole.IsSelected = true;
				}
				else
				{
					this.selectedTole = tole;
					this.selectedTole.IsSelected = false;
					this.selectedTole.IsEditMode = true;
				}
			}
		}

		private void newTole_OnToleDeleted(object sender, EventArgs e)
		{
			if (!IsEditMode)
			{
				return;
			}
			// Cleared first so the selection methods called from RemoveNote are not blocked by a
			// tole in edit mode.
			this.selectedTole = null;
			RemoveNote(sender as MusicNoteToleControl);
		}

		/// <summary>
		/// Undoes the tole's wiring and resets its edit and selection states before it leaves the
		/// row.
		/// </summary>
		private void DismisTole(MusicNoteToleControl control)
		{
			control.OnToleDeleted -= new EventHandler<EventArgs>(newTole_OnToleDeleted);
			control.UnassignTools();
			control.IsEditMode = false;
			control.IsSelected = false;
		}

		/// <summary>
		/// The tole is inserted at the note's index before the note is removed, so it takes the
		/// note's place; a note not in the row gives null.
		/// </summary>
		private MusicNoteToleControl NoteToTole(MusicNoteControl control, bool changeSeletion = true)
		{
			var index = Control_Notes.Children.IndexOf(control);
			if (index >= 0)
			{
				var newTole = AddTole(index);
				RemoveNote(control, changeSeletion);
				return newTole;
			}
			return null;
		}

		private MusicNoteToleControl AddTole(int index)
		{
			var newTole = CreateNewTole();
			Control_Notes.Children.Insert(index, newTole);
			// The triplet help is shown whenever a tole is added and hidden again when a plain
			// note is added or selected.
			Control_TripletHelp.Visibility = System.Windows.Visibility.Visible;
			return newTole;
		}
		
		private void AddNote()
		{
			Control_TripletHelp.Visibility = System.Windows.Visibility.Collapsed;
			Control_Notes.Children.Add(CreateNewNote());
		}

		/// <summary>
		/// Removes a note or tole and, if the row is empty afterwards, adds a blank note, so
		/// Children[index] below always has an element.
		/// </summary>
		private void RemoveNote(UIElement control, bool changeSeletion = true)
		{
			var note = control as MusicNoteControl;
			var tole = control as MusicNoteToleControl;
			if (note != null)
			{
				DismisNote(note);
			}
			if (tole != null)
			{
				DismisTole(tole);
			}
			var index = this.Control_Notes.Children.IndexOf(control);
			Control_Notes.Children.Remove(control);
			if (Control_Notes.Children.Count == 0)
			{
				AddNote();
			}
			if (changeSeletion)
			{
				// Selects the element before the removed one, or the first element when the
				// removed one was first: removing index 3 selects index 2, removing index 0
				// selects the new index 0.
				index = (((index - 1) < 0) || ((index - 1) >= Control_Notes.Children.Count)) ? 0 : index - 1;
				var obj = Control_Notes.Children[index];
				var objNote = obj as MusicNoteControl;
				var objTole = obj as MusicNoteToleControl;
				if (objNote != null)
				{
					SelectNote(objNote);
				}
				if (objTole != null)
				{
					SelectTole(objTole);
				}
			}
		}

		private MusicNoteControl AddNoteBefore(UIElement control)
		{
			var index = this.Control_Notes.Children.IndexOf(control);
			if (index >= 0)
			{
				var newNote = CreateNewNote();
				Control_Notes.Children.Insert(index, newNote);

				Control_TripletHelp.Visibility = System.Windows.Visibility.Collapsed;
				return newNote;
			}
			return null;
		}

		private MusicNoteControl AddNoteAfter(UIElement control)
		{
			// Appends when the element is last, otherwise inserts right after it; an element not
			// in the row gives null.
			var index = this.Control_Notes.Children.IndexOf(control);
			if (index >= 0)
			{
				var newNote = CreateNewNote();
				if (index + 1 < Control_Notes.Children.Count)
				{
					Control_Notes.Children.Insert(index + 1, newNote);
				}
				else
				{
					Control_Notes.Children.Add(newNote);
				}
				Control_TripletHelp.Visibility = System.Windows.Visibility.Collapsed;
				return newNote;
			}
			return null;
		}

		private void newNote_Tap(object sender, GestureEventArgs e)
		{
			if (!IsEditMode)
			{
				return;
			}
			var note = sender as MusicNoteControl;
			SelectNote(note);
		}

		/// <summary>
		/// Deselects every other element, then toggles the given note, so tapping a selected note
		/// leaves nothing selected. Blocked while a tole is in its own edit mode.
		/// </summary>
		private void SelectNote(MusicNoteControl note)
		{
			if (this.selectedTole != null && this.selectedTole.IsEditMode)
			{
				return;
			}
			foreach (UIElement item in this.Control_Notes.Children)
			{
				var innerNote = item as MusicNoteControl;
				var innerTole = item as MusicNoteToleControl;
				if (innerNote != null && innerNote != note)
				{
					innerNote.Selected = false;
				}
				if (innerTole != null)
				{
					innerTole.IsSelected = false;
				}
			}
			if (note.Selected)
			{
				note.Selected = false;
				this.selectedNote = null;
			}
			else
			{
				note.Selected = true;
				this.selectedNote = note;
			}
			Control_TripletHelp.Visibility = System.Windows.Visibility.Collapsed;
			this.selectedTole = null;
		}

		/// <summary>
		/// Works like SelectNote for toles; the triplet help follows the tole's new selected state.
		/// </summary>
		private void SelectTole(MusicNoteToleControl tole)
		{
			if (this.selectedTole != null && this.selectedTole.IsEditMode)
			{
				return;
			}
			foreach (UIElement item in this.Control_Notes.Children)
			{
				var innerNote = item as MusicNoteControl;
				var innerTole = item as MusicNoteToleControl;
				if (innerNote != null)
				{
					innerNote.Selected = false;
				}
				if (innerTole != null && innerTole != tole)
				{
					innerTole.IsSelected = false;
				}
			}
			if (tole.IsSelected)
			{
				tole.IsSelected = false;
				this.selectedTole = null;
				Control_TripletHelp.Visibility = System.Windows.Visibility.Collapsed;
			}
			else
			{
				tole.IsSelected = true;
				this.selectedTole = tole;
				Control_TripletHelp.Visibility = System.Windows.Visibility.Visible;
			}
			this.selectedNote = null;
		}

		/// <summary>
		/// Resets the row to a single blank note, refreshes the match and selects that note when in
		/// edit mode.
		/// </summary>
		internal void Clear()
		{
			foreach (UIElement item in this.Control_Notes.Children)
			{
				var innerNote = item as MusicNoteControl;
				var innerTole = item as MusicNoteToleControl;
				if (innerNote != null)
				{
					DismisNote(innerNote);
				}
				if (innerTole != null)
				{
					DismisTole(innerTole);
				}
			}
			this.Control_Notes.Children.Clear();
			this.Control_Notes.Children.Add(CreateNewNote());
			CompareMatch();
			SelectFirstNote();
		}
	}
}
