/*
 * Gives the in-process tests one launched App and helpers that build notes, triplets and one-bar
 * sequences. Launched creates and launches the App only on its first call, and the other helpers
 * call it first so storage and app state exist before they are used.
 */
using System.IO.IsolatedStorage;
using System.Windows;
using Microsoft.Phone.Shell;
using Rythmn_Trainer;
using Rythmn_Trainer.Model;

/// <summary>The App, created once in the test process on a new phone and launched, for the rules' tests.</summary>
public static class AppUnderTest
{
  private static App _app;

  public static App Launched()
  {
    if (_app == null)
    {
      // Set before the App is built, so the app's storage starts in an empty temporary folder.
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("rythm-rules-").FullName);
      _app = new App();
      _app.ApplicationLifetimeObjects.OfType<PhoneApplicationService>().Single().RaiseLaunching();
    }
    return _app;
  }

  /// <summary>Writes a file of the app's isolated storage.</summary>
  public static void WriteFile(string name, Action<BinaryWriter> write)
  {
    Launched();
    using var store = IsolatedStorageFile.GetUserStoreForApplication();
    using var writer = new BinaryWriter(store.CreateFile(name));
    write(writer);
  }

  public static MusicBarItem Note(NoteTypes type, bool tie = false, uint dots = 0) => new MusicBarItem(new MusicNote(type, tie, dots));

  /// <summary>
  /// Each flag becomes one eighth note's tie, so Triplet(true, false, false) holds three eighths
  /// with only the first tied.
  /// </summary>
  public static MusicBarItem Triplet(params bool[] ties) => new MusicBarItem(ties.Select(t => new MusicNote(NoteTypes.Note_1_8, t)).ToList());

  public static MusicSequence Sequence(params MusicBarItem[] items)
  {
    Launched();
    var bar = new MusicBar();
    bar.Items.AddRange(items);
    var sequence = new MusicSequence();
    sequence.Bars.Add(bar);
    return sequence;
  }
}
