/*
 * Represents a whole exercise, a list of bars plus a tempo and bar-beat setting, and turns it into
 * a timed play plan for the player. The constructor reads the dormant state from the running App
 * and takes the tempo from its playback speed. It keeps that state so CreatePlayPlan can later
 * check whether the metronome lead-in is on. CreatePlayPlan converts the durations from each bar's
 * GetLengths from beats to TimeSpans using the tempo. Read and Save share one binary layout, while
 * Merge and Compare combine or order sequences by their bars.
 */
using Rythmn_Trainer.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace Rythmn_Trainer.Model
{
    public class MusicSequence
    {
        /// <summary>
        /// The constructor overwrites this default with the state's playback speed.
        /// </summary>
        private uint _beatsPerMinute = 48;
        private List<MusicBar> _bars = new List<MusicBar>();
        private BarBeats _barBeat;
        private Guid _id = Guid.NewGuid(); //used to match the visual one

        public BarBeats BarBeat
        {
            get { return _barBeat; }
            set { _barBeat = value; }
        }
        public uint BeatsPerMinute
        {
            get { return _beatsPerMinute; }
            set { _beatsPerMinute = value; }
        }
        public List<MusicBar> Bars
        {
            get { return _bars; }
            set { _bars = value; }
        }
        public Guid Id
        {
            get { return _id; }
            set { _id = value; }
        }
        DormantState state;
        public MusicSequence()
        {
            App app = App.Current as App;
            state = app.DormantStateInfo;
            // Read later replaces this with the stored tempo.
            BeatsPerMinute = (uint)state.PlaybackSpeed;
        }
        public List<TimeSpan> CreatePlayPlan()
        {
            List<TimeSpan> plan = new List<TimeSpan>();
            // Minutes per beat: at 60 BPM this is 1/60 minute, one second per beat. A tempo of 0
            // makes it infinite, and the TimeSpan conversions below then throw.
            double beatLengthMin = 1.0 / _beatsPerMinute;
            if (state.IsMetronomeEnabled)
            {
                // Four quarter-note clicks lead in before the bars; each lasts the quarter-note
                // beat length times the minutes per beat.
                double metronomeBeat = MusicNote.GetBeatLengthPerNoteType(NoteTypes.Note_1_4)* beatLengthMin;
                TimeSpan metronomeSpan = TimeSpan.FromMinutes(metronomeBeat);
                for (int i = 0; i < 4; i++)
                {
                    plan.Add(metronomeSpan);
                }
            }
            foreach (var bar in _bars)
            {
                var lengths = bar.GetLengths();
                foreach (var d in lengths)
                {
                    // Example: a length of 1.5 beats at 120 BPM gives 1.5 × 1/120 = 0.0125
                    // minutes, which is 750 ms.
                    plan.Add(TimeSpan.FromMinutes(d * beatLengthMin));
                }
            }
            return plan;
        }
        /// <summary>
        /// Gives the same total as adding each bar's GetLengthSum.
        /// </summary>
        public double GetLengthSum()
        {
            double res = 0;
            foreach (var m in _bars)
            {
                var lengths = m.GetLengths();
                foreach (var item in lengths)
                {
                    res += item;
                }
            }
            return res;
        }
        public static MusicSequence Read(BinaryReader reader)
        {
            MusicSequence seq = new MusicSequence();
            // The layout order is 16 id bytes, an Int32 bar beat, a UInt32 tempo, an Int32 bar
            // count, then the bars; Save writes the same order.
            seq.Id = new Guid(reader.ReadBytes(16));
            seq.BarBeat = (BarBeats)reader.ReadInt32();
            seq.BeatsPerMinute = reader.ReadUInt32();
            int barCount = reader.ReadInt32();
            for (int i = 0; i < barCount; i++)
            {
                seq.Bars.Add(MusicBar.Read(reader));
            }
            return seq;
        }
        public void Save(BinaryWriter writer)
        {
            writer.Write(Id.ToByteArray());
            writer.Write((int)_barBeat);
            writer.Write(_beatsPerMinute);
            writer.Write(_bars.Count);
            foreach (var bar in _bars)
            {
                bar.Save(writer);
            }
        }
        /// <summary>
        /// The result gets a new Id, default BarBeat and the state's current tempo; its bar objects
        /// are the same references as the inputs' bars.
        /// </summary>
        public static MusicSequence Merge(List<MusicSequence> sequences)
        {
            MusicSequence seq = new MusicSequence();
            foreach(var s in sequences)
            {
                foreach(var b in s.Bars)
                {
                    seq.Bars.Add(b);
                }
            }
            return seq;
        }
        /// <summary>
        /// Orders by total beat length first, so totals of 4 and 6 give -1. With equal totals it
        /// returns 0 only if the flattened item lists match item by item, and -1 otherwise.
        /// </summary>
        public int Compare(MusicSequence otherSequence)
        {
            double sum1 = GetLengthSum();
            double sum2 = otherSequence.GetLengthSum();
            if (sum1 < sum2)
                return -1;
            if (sum1 > sum2)
                return 1;
            var items2 = otherSequence.GetBarItems();
            var items = GetBarItems();
            if (items2.Count != items.Count)
                return -1;
            for (int i = 0; i < items2.Count; i++)
            {
                var item2 = items2[i];
                var item1 = items[i];
                if (!item2.Equals(item1))
                {
                    return -1;
                }
            }
            return 0;
        }
        /// <summary>
        /// Flattens the items of all bars in order and drops bar boundaries, so the same items
        /// split differently across bars still compare equal in Compare.
        /// </summary>
        private List<MusicBarItem> GetBarItems()
        {
            List<MusicBarItem> res = new List<MusicBarItem>();
            foreach (var m in Bars)
            {
                foreach (var d in m.Items)
                {
                    res.Add(d);
                }
            }
            return res;
        }
    }
}
