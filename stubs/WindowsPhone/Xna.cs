// Stand-in for XNA's framework dispatcher, game timer, content manager and sound effects
// (Microsoft.Xna.Framework and its Content and Audio namespaces). The sound device writes one line
// "click <milliseconds since the host started>" a sound; like XNA on the phone, a sound throws
// InvalidOperationException while FrameworkDispatcher.Update has never run.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework.Audio;

namespace Microsoft.Xna.Framework
{
  public static class FrameworkDispatcher
  {
    internal static volatile bool Updated;

    public static void Update()
    {
      Updated = true;
    }
  }

  public class GameTimer
  {
    private Timer _timer;

    public TimeSpan UpdateInterval { get; set; }
    public event EventHandler<EventArgs> FrameAction;

    /// <summary>Raises FrameAction every UpdateInterval, on a timer thread.</summary>
    public void Start()
    {
      _timer = new Timer(_ => { if (FrameAction != null) FrameAction(this, EventArgs.Empty); }, null, UpdateInterval, UpdateInterval);
    }
  }
}

namespace Microsoft.Xna.Framework.Content
{
  public class ContentManager
  {
    public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
    {
      RootDirectory = rootDirectory;
    }

    public string RootDirectory { get; set; }

    /// <summary>Reads the sound &lt;RootDirectory&gt;/&lt;assetName&gt;.wav beside the app; throws when it is missing.</summary>
    public T Load<T>(string assetName)
    {
      string file = Path.Combine(AppContext.BaseDirectory, RootDirectory, assetName.Replace('\\', '/') + ".wav");
      if (!File.Exists(file)) throw new FileNotFoundException("The content file is missing.", file);
      return (T)(object)new SoundEffect();
    }
  }
}

namespace Microsoft.Xna.Framework.Audio
{
  public class SoundEffect
  {
    public SoundEffectInstance CreateInstance()
    {
      return new SoundEffectInstance();
    }
  }

  public class SoundEffectInstance : IDisposable
  {
    private static readonly DateTime HostStart = Process.GetCurrentProcess().StartTime;

    public void Play()
    {
      if (!FrameworkDispatcher.Updated)
      {
        throw new InvalidOperationException("FrameworkDispatcher.Update has not been called.");
      }
      Console.WriteLine("click " + (long)(DateTime.Now - HostStart).TotalMilliseconds);
    }

    /// <summary>No audio device is held here, so there is nothing to release.</summary>
    public void Dispose()
    {
    }
  }
}
