/*
 * Runs one ear-training round. Shuffle picks random gallery sequences whose lengths together fit
 * within the configured beat total, merges them into a hidden question shown in the view control,
 * and hands the same merge to the edit control as the target to compare against. OnNavigatedTo
 * takes the shared DormantState from the App, rebuilds the stored question from its saved ids or
 * reshuffles, and then restores the user's partial answer. The state field must be set by
 * OnNavigatedTo before Shuffle or the back key handler runs, since both read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Info;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using Rythmn_Trainer.Controller;
using Rythmn_Trainer.Model;

namespace Rythmn_Trainer
{
  /// <summary>
  /// The main page of this application. The user has to guess a certain rythmn from an auditive example.
  /// </summary>
  public partial class MainPage : PhoneApplicationPage
  {
    /// <summary>
    /// Plays generated sequences for both the hidden question and the user's answer.
    /// </summary>
    SequencePlayer player;
    DormantState state;

    public MainPage()
    {
      InitializeComponent();

      player = new SequencePlayer();
      this.Button_Play.Click += this.Button_Play_Click;
      this.Button_Next.Click += this.Button_Next_Click;
      this.Button_Clear.Click += this.Button_Clear_Click;
      this.Control_ViewSequence.OnListen += this.Control_ViewSequence_OnListen;
    }   

    /// <summary>
    /// Creates a new challenge
    /// </summary>
    private void Shuffle()
    {
      // Get the amount of available sequences, we need enough to shuffle
      using (MusicSequenceGallery gallery = MusicSequenceGallery.Load())
      {
        // This only checks the gallery size against the configured count; how many sequences are
        // actually merged depends on their lengths below.
        if (gallery.Sequences.Count >= state.AmountOfSequencesToMerge)
        {
          this.Control_ViewSequence.IsEditMode = false;
          this.Control_ViewSequence.IsSecret = true;

          List<MusicSequence> sequences = new List<MusicSequence>();
          List<Guid> questionBarIds = new List<Guid>();
          Random rnd = new Random();
          // Remaining length to fill. Example: with 4.0 and gallery lengths 2 and 1.5, a run could
          // go 4 to 2 to 0.5, after which nothing fits and the loop breaks.
          double restLength = state.BeatsForChallenge;
		  
          MusicSequence temp;
          // Only snippets with a positive length no longer than the rest are picked, so the rest
          // shrinks on each pass and never drops below zero, which guarantees the loop ends.
          while (restLength > 0.0f)
          {
            temp = GetRandomSequence(restLength, rnd, gallery);
            if (temp == null)
            {
              break;
            }
            else
            {
              restLength -= temp.GetLengthSum();
            }
            sequences.Add(temp);
            questionBarIds.Add(temp.Id);
          }

          // Storing the ids lets OnNavigatedTo rebuild this question later; the old answer is
          // dropped because it belonged to the previous question.
          state.QuestionBarIds = questionBarIds;
          state.CurrentSolutionSequence = null;
          MusicSequence result = MusicSequence.Merge(sequences);
          this.Control_ViewSequence.FromSequence(result);
          // The edit control is emptied before it receives the new target, so the comparison
          // starts from a blank answer.
          this.Control_EditSequence.Clear();
          this.Control_EditSequence.SetMatch(result);
          this.Control_EditSequence.CompareMatch();

          this.ContentPanel.Visibility = Visibility.Visible;          
        }
        else
        {
          // With too few sequences in the gallery, the exercise area is hidden instead of showing
          // a challenge.
          this.ContentPanel.Visibility = Visibility.Collapsed;          
        }
      }
    }

    /// <summary>
    /// Returns null when no snippet fits; one of no length never fits, as it would not shorten
    /// the rest. The same snippet may be chosen more than once.
    /// </summary>
    private MusicSequence GetRandomSequence(double restLength, Random rnd, MusicSequenceGallery gallery)
    {
      // Get a random element, that fits in the rest length
      List<MusicSequence> results = new List<MusicSequence>();
      foreach (var seq in gallery.Sequences)
      {
        if (seq.GetLengthSum() > 0 && seq.GetLengthSum() <= restLength)
        {
          results.Add(seq);
        }
      }
      if (results.Count > 0)
      {
        // The upper bound of Next is exclusive, so every index of results can be chosen.
        int index = rnd.Next(0, results.Count);
        return results[index];
      }
      else
      {
        return null;
      }
      
    }

    protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
    {
      // Dropping the question and answer before saving makes the next visit to this page start
      // with a fresh shuffle.
      state.QuestionBarIds.Clear();
      state.CurrentSolutionSequence = null;
      state.Save();
      base.OnBackKeyPress(e);
    }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {     
      App appState = Application.Current as App;
      this.state = appState.DormantStateInfo;

      // Change to the last state
      if (!this.state.InitialNavigationDone)
      {
        // On the first navigation handled by this state this may redirect to the saved page; after
        // that it only records this page as current.
        state.NavigateToLastPage(e.Uri, this);
      }
      else
      {
        state.CurrentPage = PageTypes.MainPage;
      }
      
      // Is the current state complete? If not, get a new shuffle
      if (state.QuestionBarIds.Count > 0)
      {
        using (MusicSequenceGallery gallery = MusicSequenceGallery.Load())
        {
          var seqs = gallery.GetMusicSequences(state.QuestionBarIds);
          bool reshuffle = false;
          // A null entry means a stored id did not resolve to a gallery sequence, so the saved
          // question cannot be rebuilt.
          foreach (var seq in seqs)
          {
            if (seq == null)
            {
              reshuffle = true;
              break;
            }
          }

          if (reshuffle)
          {
            this.Shuffle();
          }
          else
          {
            // Looks the ids up again and merges them in their stored order to rebuild the question
            // and its target.
            MusicSequence seq = MusicSequence.Merge(gallery.GetMusicSequences(state.QuestionBarIds));
            this.Control_ViewSequence.FromSequence(seq);
            this.Control_EditSequence.SetMatch(seq);
          }
        }
      }
      else
      {
        this.Shuffle();
      }

      // When first started the task will be changed back to the current solution
      this.Control_EditSequence.FromSequence(state.CurrentSolutionSequence);
      // Compares the restored answer with the target set above; after a shuffle the restored
      // answer is null, because Shuffle clears it.
      this.Control_EditSequence.CompareMatch();
      this.Control_EditSequence.IsEditMode = true;
      
      base.OnNavigatedTo(e);
    }

    /// <summary>
    /// Clears the current solution
    /// </summary>
    private void Button_Clear_Click(object sender, RoutedEventArgs e)
    {      
      this.Control_EditSequence.Clear();
    }
        
    private void Button_Next_Click(object sender, RoutedEventArgs e)
    {      
      this.Shuffle();
    }

    private void Control_ViewSequence_OnListen(object sender, System.EventArgs e)
    {
      // The sender is the view control, so this plays the hidden question.
      MusicSequenceControl ctrl = sender as MusicSequenceControl;
      player.Play(ctrl.GenerateSequence());
    }

    private void Button_Play_Click(object sender, RoutedEventArgs e)
    {      
      // Plays the user's current answer from the edit control.
      player.Play(this.Control_EditSequence.GenerateSequence());
    }

    private void Test_Click(object sender, RoutedEventArgs e)
    {
      // Builds a fixed one-bar sequence of grouped eighth notes and a quarter note and plays it
      // directly, without touching the page state.
      MusicSequence seq = new MusicSequence();
      MusicBar bar = new MusicBar();
      
      List<MusicNote> notes = new List<MusicNote>();
      notes.Add(new MusicNote(NoteTypes.Note_1_8, false));
      notes.Add(new MusicNote(NoteTypes.Note_1_8, false));
      notes.Add(new MusicNote(NoteTypes.Note_1_8, true));
      bar.Items.Add(new MusicBarItem(notes));

      List<MusicNote> notesTriplet = new List<MusicNote>();
      notesTriplet.Add(new MusicNote(NoteTypes.Note_1_8, false));
      notesTriplet.Add(new MusicNote(NoteTypes.Note_1_8, false));
      notesTriplet.Add(new MusicNote(NoteTypes.Note_1_8, false));
      bar.Items.Add(new MusicBarItem(notesTriplet));

      bar.Items.Add(new MusicBarItem(new MusicNote(NoteTypes.Note_1_4, true)));

      List<MusicNote> notesTriplet2 = new List<MusicNote>();
      notesTriplet2.Add(new MusicNote(NoteTypes.Note_1_8, false));
      notesTriplet2.Add(new MusicNote(NoteTypes.Note_1_8, false));
      notesTriplet2.Add(new MusicNote(NoteTypes.Note_1_8, false));
      bar.Items.Add(new MusicBarItem(notesTriplet2));

      seq.Bars.Add(bar);
      
      player.Play(seq);
    }
  }
}
