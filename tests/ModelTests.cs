/*
 * Checks the model below the pages, in process, with AppUnderTest building one-bar sequences. The
 * tests cover lengths in beats, the play plan, binary save and read, comparison, the gallery and
 * state files on storage, and the service provider's argument checks.
 */
using Rythmn_Trainer;
using Rythmn_Trainer.Model;
using static AppUnderTest;

/// <summary>The rules below the jobs: lengths, storage, comparison and the service provider.</summary>
public class ModelTests
{
  /// <summary>
  /// Rounded to three places so that thirds compare as 0.333.
  /// </summary>
  private static double[] Lengths(params MusicBarItem[] items) => Sequence(items).Bars[0].GetLengths().Select(l => Math.Round(l, 3)).ToArray();

  [Fact]
  public void LengthsCountDotsTiesAndTriplets()
  {
    // A quarter is one beat, and two dots add a half and a quarter, giving 1.75.
    Assert.Equal(new[] { 1.75, 0.5 }, Lengths(Note(NoteTypes.Note_1_4, dots: 2), Note(NoteTypes.Note_1_8)));
    // A tie folds the next note into the tied one: 1 + 0.5 gives 1.5, so three notes yield two
    // lengths.
    Assert.Equal(new[] { 1.5, 1.0 }, Lengths(Note(NoteTypes.Note_1_4, tie: true), Note(NoteTypes.Note_1_8), Note(NoteTypes.Note_1_4)));
    Assert.Equal(new[] { 0.333, 0.333, 0.333 }, Lengths(Triplet(false, false, false)));
    // The tied first triplet eighth absorbs the second: 1/3 + 1/3 = 0.667.
    Assert.Equal(new[] { 0.667, 0.333 }, Lengths(Triplet(true, false, false)));
    // A tie on the last triplet note reaches into the following quarter: 1/3 + 1 = 1.333.
    Assert.Equal(new[] { 0.333, 0.333, 1.333 }, Lengths(Triplet(false, false, true), Note(NoteTypes.Note_1_4)));
    // A tie on the last note has nothing to join, so the whole note stays at 4 beats.
    Assert.Equal(new[] { 4.0 }, Lengths(Note(NoteTypes.Note_1_1, tie: true)));
  }

  [Fact]
  public void PlayPlanTurnsBeatsIntoTimeWithAnOptionalCountIn()
  {
    MusicSequence sequence = Sequence(Note(NoteTypes.Note_1_4), Note(NoteTypes.Note_1_8));
    sequence.BeatsPerMinute = 60;
    DormantState state = Launched().DormantStateInfo;
    state.IsMetronomeEnabled = false;
    Assert.Equal(new[] { 1.0, 0.5 }, sequence.CreatePlayPlan().Select(t => t.TotalSeconds));
    state.IsMetronomeEnabled = true;
    // With the metronome on, four one-second count-in beats at 60 beats per minute come before the
    // 1.0 and 0.5 notes.
    Assert.Equal(new[] { 1.0, 1.0, 1.0, 1.0, 1.0, 0.5 }, sequence.CreatePlayPlan().Select(t => t.TotalSeconds));
    // Reset, because the App and its state are shared by all tests in the process.
    state.IsMetronomeEnabled = false;
  }

  [Fact]
  public void SequenceSurvivesSaveAndReadAndComparesByLengthThenNotes()
  {
    MusicSequence sequence = Sequence(Note(NoteTypes.Note_1_4, true, 1), Triplet(false, true, false));
    sequence.BeatsPerMinute = 77;
    var stream = new MemoryStream();
    sequence.Save(new BinaryWriter(stream));
    stream.Position = 0;
    MusicSequence read = MusicSequence.Read(new BinaryReader(stream));
    Assert.Equal(sequence.Id, read.Id);
    Assert.Equal(77u, read.BeatsPerMinute);
    Assert.Equal(sequence.Bars, read.Bars);
    Assert.Equal(BarItemTypes.Triole, read.Bars[0].Items[1].Type);
    Assert.Equal(0, read.Compare(sequence));

    MusicSequence quarter = Sequence(Note(NoteTypes.Note_1_4));
    // Total length decides first: a quarter is shorter than a half and longer than an eighth.
    Assert.Equal(-1, quarter.Compare(Sequence(Note(NoteTypes.Note_1_2))));
    Assert.Equal(1, quarter.Compare(Sequence(Note(NoteTypes.Note_1_8))));
    // With equal one-beat totals, the notes decide, and the quarter sorts first.
    Assert.Equal(-1, quarter.Compare(Sequence(Note(NoteTypes.Note_1_8), Note(NoteTypes.Note_1_8))));
  }

  [Fact]
  public void GalleryReplacesBySameIdAndKeepsWhatADamagedFileHolds()
  {
    MusicSequence first = Sequence(Note(NoteTypes.Note_1_4));
    // The count says two sequences, but only one follows, then a stray int; Load must keep the one
    // that reads.
    WriteFile("app.dat", w => { w.Write(2); first.Save(w); w.Write(7); });
    using (MusicSequenceGallery damaged = MusicSequenceGallery.Load())
    {
      Assert.Equal(new[] { first.Id }, damaged.Sequences.Select(s => s.Id));
      MusicSequence second = Sequence(Note(NoteTypes.Note_1_8));
      damaged.Add(second);
      MusicSequence replacement = Sequence(Note(NoteTypes.Note_1_2));
      replacement.Id = first.Id;
      // Adding with the first sequence's id replaces that sequence, and the reload finds the
      // replacement second.
      damaged.Add(replacement);
    }
    using MusicSequenceGallery gallery = MusicSequenceGallery.Load();
    Assert.Equal(2, gallery.Sequences.Count);
    Assert.Equal(2.0, gallery.Sequences[1].GetLengthSum());
    Assert.Equal(first.Id, gallery.Sequences[1].Id);
  }

  [Fact]
  public void StateFileCutShortKeepsTheDefaultsForTheRest()
  {
    Guid id = Guid.NewGuid();
    // The file stops after a merge count of 3, so beats, speed and metronome keep their defaults
    // of 4, 50 and false.
    WriteFile("recover.dat", w => { w.Write((int)PageTypes.Settings); w.Write(1); w.Write(id.ToByteArray()); w.Write(false); w.Write(3); });
    var state = new DormantState();
    state.Load();
    Assert.Equal(PageTypes.Settings, state.CurrentPage);
    Assert.Equal(new[] { id }, state.QuestionBarIds);
    Assert.Equal(3, state.AmountOfSequencesToMerge);
    Assert.Equal(4.0, state.BeatsForChallenge);
    Assert.Equal(50, state.PlaybackSpeed);
    Assert.False(state.IsMetronomeEnabled);
  }

  [Fact]
  public void ServiceProviderRefusesWhatItCannotServe()
  {
    var services = new AppServiceProvider();
    Assert.Throws<ArgumentNullException>(() => services.AddService(null, "service"));
    Assert.Throws<ArgumentNullException>(() => services.AddService(typeof(string), null));
    Assert.Throws<ArgumentException>(() => services.AddService(typeof(int), "service"));
    Assert.Throws<KeyNotFoundException>(() => services.GetService(typeof(string)));
    services.AddService(typeof(string), "service");
    Assert.Throws<ArgumentException>(() => services.AddService(typeof(string), "another"));
    Assert.Equal("service", services.GetService(typeof(string)));
    services.RemoveService(typeof(string));
    Assert.Throws<KeyNotFoundException>(() => services.GetService(typeof(string)));
  }
}
