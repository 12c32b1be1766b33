/*
 * Runs the host program through Phone with typed commands and checks the printed pages for each
 * user job. The jobs are the menu and resuming, challenges built from library snippets, playback
 * timing, answering and matching, library selection and deletion, the editor's trial limit,
 * settings rounding and the help text. A Phone keeps its data folder across Run calls, so a second
 * Run on the same Phone acts as a restart.
 */
using System.Text.RegularExpressions;

/// <summary>One test a job, through the host program as a user meets it.</summary>
public class JobTests
{
  /// <summary>
  /// An exercise must be one or more of the four library snippets, separated by single spaces.
  /// </summary>
  private const string Snippets = @"^((4|8 8|16 16 8|16 16 16 16)( |$))+$";

  [Fact]
  public void StartShowsTheMenuAndResumesOnTheLastPage()
  {
    var phone = new Phone();
    string first = phone.Run("show", "click Control_LibraryButton");
    Assert.StartsWith("/View/MainMenuPage.xaml", first);
    foreach (string button in new[] { "Challenge", "Library", "Settings", "Help" })
    {
      Assert.Contains("Content=\"" + button + "\"", first);
    }
    // The second Run restarts the app, which must open on the library page that the first run
    // opened last.
    Assert.StartsWith("/View/Libary.xaml", phone.Run("show"));
  }

  [Fact]
  public void MenuButtonsOpenTheirPages()
  {
    string output = new Phone().Run("click Control_ChallengeButton", "show", "back", "click Control_LibraryButton", "show", "back",
      "click Control_SettingsButton", "show", "back", "click Control_Help", "show");
    Assert.Equal(new[] { "/MainPage.xaml", "/View/Libary.xaml", "/View/SettingsView.xaml", "/View/HowToUseView.xaml" },
      Phone.Pages(output).Select(p => p.Split('\n')[0]));
  }

  [Fact]
  public void ChallengeIsMadeOfSnippetsAndNextShufflesANewOne()
  {
    var phone = new Phone();
    string first = phone.Run("click Control_ChallengeButton", "show");
    string exercise = Phone.Challenge(first).Exercise;
    Assert.Matches(Snippets, exercise);
    Assert.InRange(Phone.Beats(first)[0], 0.25, 4);

    // Five rounds of show then Next, plus a final show, give six pages; the first must repeat the
    // exercise already shown, and at least one must differ.
    string[] nexts = Phone.Pages(phone.Run(Enumerable.Repeat(new[] { "show", "click Button_Next" }, 5).SelectMany(c => c).Append("show").ToArray()))
      .Select(p => Phone.Challenge(p).Exercise).ToArray();
    Assert.Equal(exercise, nexts[0]);
    Assert.All(nexts, n => Assert.Matches(Snippets, n));
    Assert.Contains(nexts, n => n != exercise);
    Assert.Equal(nexts.Last(), Phone.Challenge(phone.Run("show")).Exercise);

    // An empty snippet is saved and the challenge length is set to 1.5 beats; the challenge's
    // first beats line must then read 1.0.
    string withEmpty = new Phone().Run("click Control_LibraryButton", "click Control_AddButton", "click Control_ButtonSave", "back",
      "click Control_SettingsButton", "slide Control_BeatsCombined 1.5", "back", "click Control_ChallengeButton", "show");
    Assert.Equal(1.0, Phone.Beats(Phone.Pages(withEmpty).Last())[0]);
  }

  [Fact]
  public void ChallengeHidesWithFewerThanTwoSnippetsAndBackDiscardsTheExercise()
  {
    string back = new Phone().Run("click Control_ChallengeButton",
      "click " + Phone.Palette + "Note_1_4", "show", "back", "click Control_ChallengeButton", "show");
    string[] pages = Phone.Pages(back);
    Assert.Equal("4", Phone.Challenge(pages[0]).Answer);
    Assert.Equal("", Phone.Challenge(pages[1]).Answer);

    // Deleting the first library entry three times leaves one of the four snippets, so the
    // challenge page must show its info grid instead of its content panel.
    string few = new Phone().Run("click Control_LibraryButton", "tap Control_Sequences/0", "click Control_DeleteButton",
      "tap Control_Sequences/0", "click Control_DeleteButton", "tap Control_Sequences/0", "click Control_DeleteButton",
      "back", "click Control_ChallengeButton", "show");
    Assert.Contains("Grid Info", few);
    Assert.DoesNotContain("ContentPanel", few);
  }

  [Fact]
  public void ListenCountsInThenClicksEachNote()
  {
    string output = new Phone().Run("click Control_SettingsButton", "slide Control_Speed 120", "click Control_Metronome",
      "back", "click Control_ChallengeButton", "show", "click Control_ViewSequence/Control_Listen", "wait 4.5",
      "click Control_ViewSequence/Control_Show", "show");
    // At 120 beats per minute a quarter lasts 500 ms, so a note of value n lasts 2000/n ms; an 8
    // gives 250.
    int[] lengths = Phone.Challenge(output).Exercise.Split(' ').Select(n => 2000 / int.Parse(n)).ToArray();
    long[] clicks = Regex.Matches(output, @"^click (\d+)$", RegexOptions.Multiline).Select(m => long.Parse(m.Groups[1].Value)).ToArray();
    // The four count-in clicks and the first note come 500 ms apart, and each later click follows
    // the previous note's length; the last note has no click after it, so its length is dropped.
    int[] gaps = new[] { 500, 500, 500, 500 }.Concat(lengths.SkipLast(1)).ToArray();
    Assert.Equal(4 + lengths.Length, clicks.Length);
    for (int i = 0; i < gaps.Length; i++)
    {
      Assert.InRange(clicks[i + 1] - clicks[i], gaps[i] - 80, gaps[i] + 80);
    }
    Assert.Contains("Control_Listen", Phone.Pages(output)[0]);
    Assert.DoesNotContain("Control_Listen", Phone.Pages(output)[1]);
  }

  [Fact]
  public void AnswerMatchesTheExerciseAndSurvivesARestart()
  {
    var phone = new Phone();
    string exercise = Phone.Challenge(phone.Run("click Control_SettingsButton", "slide Control_BeatsCombined 1", "back",
      "click Control_ChallengeButton", "show")).Exercise;
    // The answer is typed to equal the exercise, then a quarter is added and two notes are
    // deleted, giving a perfect match, an overrun and a shortfall.
    string[] pages = Phone.Pages(phone.Run(Phone.Write(exercise).Concat(new[] { "show", "click Control_EditSequence/Control_Add_After",
      "click " + Phone.Palette + "Note_1_4", "show", "click Control_EditSequence/Control_Delete", "click Control_EditSequence/Control_Delete", "show" }).ToArray()));
    Assert.Equal(exercise, Phone.Challenge(pages[0]).Answer);
    Assert.Single(Regex.Matches(pages[0], "Control_Listen"));
    Assert.Equal(new[] { "Match_Perfect", "Match_Over", "Match_Less" }, pages.Select(Phone.Match));

    string[] restarted = Phone.Pages(phone.Run("show", "click Button_Clear", "show"));
    // The two deletes removed the added quarter and the exercise's last note; for a one-note
    // exercise LastIndexOf gives -1 and Max makes the expected answer empty.
    Assert.Equal(exercise.Substring(0, Math.Max(0, exercise.LastIndexOf(' '))), Phone.Challenge(restarted[0]).Answer);
    Assert.Equal("", Phone.Challenge(restarted[1]).Answer);
    Assert.Equal(0.0, Phone.Beats(restarted[1]).Last());
  }

  [Fact]
  public void LibraryListsSelectsAndDeletesSnippets()
  {
    var phone = new Phone();
    // Tapping the first entry twice selects and then deselects it; tapping the second and deleting
    // removes the 8 8 snippet.
    string[] pages = Phone.Pages(phone.Run("click Control_LibraryButton", "show", "tap Control_Sequences/0", "show",
      "tap Control_Sequences/0", "show", "tap Control_Sequences/1", "click Control_DeleteButton", "show"));
    Assert.Equal(new[] { 1.0, 1.0, 1.0, 1.0 }, Phone.Beats(pages[0]));
    Assert.Equal("4 8 8 16 16 8 16 16 16 16", Phone.Notes(pages[0]));
    Assert.Equal(new[] { "", "SelectedOverlay", "" }, pages.Take(3).Select(p => Regex.Match(p, "SelectedOverlay").Value));
    Assert.Equal("4 16 16 8 16 16 16 16", Phone.Notes(pages[3]));
    Assert.Equal("4 16 16 8 16 16 16 16", Phone.Notes(phone.Run("show")));

    // After a selection, opening the add page and going back, Delete must leave the list
    // unchanged.
    string returned = phone.Run("tap Control_Sequences/0", "click Control_AddButton", "back", "click Control_DeleteButton", "show");
    Assert.Equal("4 16 16 8 16 16 16 16", Phone.Notes(returned));
  }

  [Fact]
  public void EditorAddsAndReplacesSnippetsWithinTheTrialLimit()
  {
    string[] add = { "click Control_AddButton", "click " + Phone.Palette + "Note_1_4", "click Control_ButtonSave" };
    // A quarter is added to the four snippets, then the first snippet is turned into a half note,
    // which moves it to the end; seven more adds reach the limit of ten, and the dialog is
    // answered with ok.
    string[] pages = Phone.Pages(new Phone().Run(new[] { "click Control_LibraryButton", "click Control_AddButton", "show", "back" }.Concat(add).Append("show")
      .Concat(new[] { "doubletap Control_Sequences/0", "click " + Phone.Palette + "Note_1_2", "click Control_ButtonSave", "show" })
      .Concat(Enumerable.Repeat(add, 7).SelectMany(c => c)).Append("ok").Append("show").ToArray()));
    Assert.Contains("Button Control_ButtonSave Content=\"Save\"", pages[0]);
    Assert.Contains("Button Control_ButtonPlay Content=\"Play\"", pages[0]);
    Assert.DoesNotContain("Control_Listen", pages[0]);
    Assert.Equal("4 8 8 16 16 8 16 16 16 16 4", Phone.Notes(pages[1]));
    Assert.Equal("8 8 16 16 8 16 16 16 16 4 2", Phone.Notes(pages[2]));
    Assert.Equal(11, Phone.Beats(pages[3]).Length);
    Assert.Contains("message box: Trial Version: The trial version has a limit of 10 sequences.", pages[2]);
    Assert.Contains("marketplace: the app's store page was asked for", pages[2]);
  }

  [Fact]
  public void SettingsRoundAndSurviveARestart()
  {
    var phone = new Phone();
    // Unrounded values are typed; the page must show 1.5 and 80 both before and after a restart.
    string changed = phone.Run("click Control_SettingsButton", "slide Control_BeatsCombined 1.6", "slide Control_Speed 80.7", "click Control_Metronome", "show");
    string restarted = phone.Run("show", "click Control_Metronome", "show");
    foreach (string page in Phone.Pages(changed).Concat(Phone.Pages(restarted)))
    {
      Assert.Contains("Slider Control_BeatsCombined Value=1.5 (1..16)", page);
      Assert.Contains("Slider Control_Speed Value=80 (20..200)", page);
    }
    // The metronome stays on after the restart, and the click then turns it off.
    Assert.Contains("IsChecked=True", Phone.Pages(restarted)[0]);
    Assert.Contains("IsChecked=False", Phone.Pages(restarted)[1]);
  }

  [Fact]
  public void HelpTellsHowToUseTheApp()
  {
    string output = new Phone().Run("click Control_Help", "show");
    Assert.Contains("TextBlock Text=\"Challenge: tap Listen to hear a rhythm as clicks", output);
  }
}
