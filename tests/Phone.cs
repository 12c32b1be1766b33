using System.Diagnostics;
using System.Text.RegularExpressions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the phone host as README.md says: commands on standard input, a fresh phone a test.</summary>
public class Phone
{
  public const string Palette = "Control_EditSequence/Control_Note_Configuration/";
  private readonly string _dataHome = Directory.CreateTempSubdirectory("rythm-").FullName;

  /// <summary>Starts the app, types the commands and returns what the host printed; a second call is a restart.</summary>
  public string Run(params string[] commands)
  {
    var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "PhoneHost.dll"))
    {
      RedirectStandardInput = true,
      RedirectStandardOutput = true,
    };
    start.Environment["XDG_DATA_HOME"] = _dataHome;
    using var host = Process.Start(start);
    host.StandardInput.Write(string.Join("\n", commands) + "\n");
    host.StandardInput.Close();
    Task<string> output = host.StandardOutput.ReadToEndAsync();
    if (!host.WaitForExit(60000))
    {
      host.Kill(true);
      Assert.Fail("The app still ran a minute later.");
    }
    Assert.Equal(0, host.ExitCode);
    return output.Result;
  }

  /// <summary>The page outputs of each show, in order.</summary>
  public static string[] Pages(string output) => Regex.Split(output, @"^(?=/)", RegexOptions.Multiline).Where(p => p.StartsWith("/")).ToArray();

  /// <summary>The text of each "N.NN beats" line, in order.</summary>
  public static double[] Beats(string output) =>
    Regex.Matches(output, @"Text=""([\d.]+) beats""").Select(m => double.Parse(m.Groups[1].Value)).ToArray();

  /// <summary>The note values shown (4 for a quarter note), joined by spaces.</summary>
  public static string Notes(string output) =>
    string.Join(" ", Regex.Matches(output, @"Control_Note_1_(\d+)").Select(m => m.Groups[1].Value));

  /// <summary>The exercise and the answer of a Challenge page's show.</summary>
  public static (string Exercise, string Answer) Challenge(string page)
  {
    int answer = page.IndexOf("Control_EditSequence");
    return (Notes(page.Substring(0, answer)), Notes(page.Substring(answer)));
  }

  /// <summary>The visible part of the answer's match bar: Match_Less, Match_Over or Match_Perfect.</summary>
  public static string Match(string page) => Regex.Match(page, @"Match_\w+").Value;

  /// <summary>The commands that write these notes as the answer, from its selected first note on.</summary>
  public static IEnumerable<string> Write(string notes) =>
    notes.Split(' ').SelectMany((n, i) => (i == 0 ? new string[0] : new[] { "click Control_EditSequence/Control_Add_After" }).Append("click " + Palette + "Note_1_" + n));
}
