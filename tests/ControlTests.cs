/*
 * Drives MusicSequenceControl in edit mode by clicking its named buttons and palette buttons, then
 * reads the answer back through GenerateSequence. Each click pumps the dispatcher so queued work
 * finishes before the next assertion. The tests cover adding, moving, copying, dotting and
 * deleting notes, editing a triplet after a double tap, releasing a deleted element, and saving
 * from the add-challenge page.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Rythmn_Trainer;
using Rythmn_Trainer.Model;

/// <summary>The answer editor's rules, through MusicSequenceControl as the pages use it.</summary>
public class ControlTests
{
  private readonly MusicSequenceControl _editor;

  public ControlTests()
  {
    AppUnderTest.Launched();
    _editor = new MusicSequenceControl();
    _editor.IsEditMode = true;
  }

  private void Click(string button)
  {
    // The name is looked up on the editor first and then inside the note palette, so one name
    // reaches buttons in both places.
    var palette = (FrameworkElement)_editor.FindName("Control_Note_Configuration");
    ((ButtonBase)(_editor.FindName(button) ?? palette.FindName(button))).OnClick();
    Dispatcher.Current.Run();
  }

  private List<UIElement> Elements => ((Panel)_editor.FindName("Control_Notes")).Children;

  /// <summary>The answer as note values, a triplet in brackets.</summary>
  private string Answer()
  {
    // Prints 1 shifted left by the enum value, which the assertions expect to read 4 for Note_1_4
    // and 16 for Note_1_16.
    string Value(MusicNote note) => (1 << (int)note.Type).ToString();
    return string.Join(" ", _editor.GenerateSequence().Bars[0].Items.Select(item =>
      item.Type == BarItemTypes.Note ? Value(item.Notes[0]) : "[" + string.Join(" ", item.Notes.Select(Value)) + "]"));
  }

  [Fact]
  public void NotesAreAddedMovedCopiedAndDeleted()
  {
    Click("Note_1_4");
    Click("Control_Add_After");
    Click("Note_1_8");
    Click("Control_Add_Before");
    Click("Note_1_16");
    Assert.Equal("4 16 8", Answer());
    Click("Control_MoveLeft");
    Assert.Equal("16 4 8", Answer());
    Click("Control_MoveRight");
    Click("Control_MoveRight");
    Assert.Equal("4 8 16", Answer());
    Click("Control_Copy");
    Click("One_Dot");
    Assert.Equal("4 8 16 16", Answer());
    Assert.Equal(1u, _editor.GenerateSequence().Bars[0].Items[3].Notes[0].Dots);
    // Four deletes remove all four notes, yet one child element still stays in the panel.
    for (int i = 0; i < 4; i++) Click("Control_Delete");
    Assert.Equal("", Answer());
    Assert.Single(Elements);
  }

  [Fact]
  public void TripletIsEditedAfterADoubleTapAndCopied()
  {
    Click("Note_1_8");
    Click("Tiole");
    var triplet = (MusicNoteToleControl)Elements[0];
    // After this double tap the clicks act inside the triplet, so Copy there leaves the answer
    // unchanged; after a second double tap, Copy duplicates the whole triplet.
    triplet.RaiseDoubleTap();
    Dispatcher.Current.Run();
    Click("Note_1_8");
    Click("Control_Add_After");
    Click("Note_1_4");
    Click("Control_Add_Before");
    Click("Note_1_8");
    Assert.Equal("[8 8 4]", Answer());
    Click("Control_Copy");
    Assert.Equal("[8 8 4]", Answer());
    triplet.RaiseDoubleTap();
    Dispatcher.Current.Run();
    Click("Control_Copy");
    Assert.Equal("[8 8 4] [8 8 4]", Answer());
    // Each triplet is 1/3 + 1/3 + 2/3 = 4/3 beats, so two of them sum to 2.67.
    Assert.Equal(2.67, Math.Round(_editor.GenerateSequence().GetLengthSum(), 2));

    Click("Control_Add_After");
    Click("Note_1_4");
    Click("Control_Delete");
    Assert.Equal("[8 8 4] [8 8 4]", Answer());
    // The weak reference is taken in a separate, non-inlined method, so no local in this frame
    // keeps the deleted element alive through the collection.
    WeakReference copy = DeleteSelected(1);
    Assert.Equal("[8 8 4]", Answer());
    GC.Collect();
    GC.WaitForPendingFinalizers();
    Assert.False(copy.IsAlive);
  }

  /// <summary>Deletes the selected element, the one at this index, and hands back a weak reference to it.</summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private WeakReference DeleteSelected(int index)
  {
    var element = new WeakReference(Elements[index]);
    Click("Control_Delete");
    return element;
  }

  [Fact]
  public void SavingASnippetStartsTheNextChallengeAfresh()
  {
    App app = AppUnderTest.Launched();
    app.DormantStateInfo.InitialNavigationDone = true;
    app.DormantStateInfo.QuestionBarIds = new List<Guid> { Guid.NewGuid() };
    app.RootFrame.Navigate(new Uri("/View/Libary.xaml", UriKind.Relative));
    app.RootFrame.Navigate(new Uri("/View/AddChallengeView.xaml", UriKind.Relative));
    Dispatcher.Current.Run();
    ((ButtonBase)((FrameworkElement)app.RootFrame.Content).FindName("Control_ButtonSave")).OnClick();
    Dispatcher.Current.Run();
    Assert.IsType<Libary>(app.RootFrame.Content);
    Assert.Empty(app.DormantStateInfo.QuestionBarIds);
  }
}
