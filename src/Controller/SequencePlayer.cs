/*
 * Plays a MusicSequence as a series of metronome clicks on a thread-pool thread. Each entry of the
 * sequence's play plan produces one click, followed by a sleep of that entry's duration. The
 * constructor loads the click sound through the application's content manager. A static flag
 * shared by every instance makes sure the content root directory is set only once per process.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Rythmn_Trainer.Model;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Threading;

namespace Rythmn_Trainer.Controller
{
    public class SequencePlayer
    {
        DormantState state;
        ContentManager contentManager;
        SoundEffect metronomeEffect;

        /// <summary>
        /// Static, so only the first player constructed sets the root directory; later instances
        /// reuse the already configured content manager.
        /// </summary>
        private static bool _xnaInitialized = false;

        public SequencePlayer()
        {
            contentManager = (Application.Current as App).Content;
            if (!_xnaInitialized)
            {
                contentManager.RootDirectory = "XNAContent";
                _xnaInitialized = true;
            }
            metronomeEffect = contentManager.Load<SoundEffect>("Audio\\metronome");
        }
        public void Play(MusicSequence sequence)
        {
            // Playback runs on a pool thread, so the sleeps between clicks do not block the
            // caller; Play returns at once, and two calls can overlap.
            ThreadPool.QueueUserWorkItem((o) =>
            {
                List<TimeSpan> plan = sequence.CreatePlayPlan();

                // All instances are created before the first click, so the timing loop below only
                // plays, sleeps and disposes.
                List<SoundEffectInstance> effects = new List<SoundEffectInstance>();
                foreach(var span in plan)
                {
                    effects.Add(metronomeEffect.CreateInstance());
                }
                for(int i = 0;i< plan.Count;i++)
                {
                    try
                    {
                        effects[i].Play();
                    }
                    catch (Exception)
                    {
                       
                    }
                    // The sleep sets the gap before the next click: with a plan entry of 0.5
                    // seconds, the next instance plays about half a second later. Each instance is
                    // disposed only after its gap.
                    Thread.Sleep(plan[i]);
                    effects[i].Dispose();
                }
            });
        }
    }
}
