using System.Diagnostics;
using System.Text.RegularExpressions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the phone host as README.md says: commands on standard input, a fresh phone a test.</summary>
public class Phone
{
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
    string output = host.StandardOutput.ReadToEnd();
    host.WaitForExit();
    Assert.Equal(0, host.ExitCode);
    return output;
  }

  /// <summary>The text of each "N.NN beats" line, in order.</summary>
  public static string[] Beats(string output) =>
    Regex.Matches(output, @"Text=""([\d.]+) beats""").Select(m => m.Groups[1].Value).ToArray();
}
