/*
 * Holds the ordered items of one bar and turns them into a list of sounding durations in beats,
 * merging tied notes into one duration. GetLengths walks the items in order. A plain note item
 * contributes its first note, while other item types contribute each of their notes, scaled by the
 * item's ToleMultiplier. A note tied to the following one absorbs that note's length and sets a
 * flag so the absorbed note is skipped on the next step. Read and Save share one layout: an Int32
 * item count followed by each item's own serialized form.
 */
using System;
using Rythmn_Trainer.Model;
using System.Collections.Generic;
using System.IO;

namespace Rythmn_Trainer.Model
{
    public class MusicBar
    {
        private List<MusicBarItem> _items = new List<MusicBarItem>();

        public List<MusicBarItem> Items
        {
            get { return _items; }
            set { _items = value; }
        }

        /// <summary>
        /// Sums the merged durations from GetLengths, so tied notes count once, with their combined
        /// length.
        /// </summary>
        public double GetLengthSum()
        {
            double res = 0;
            var lengths = GetLengths();
            foreach (var item in lengths)
            {
                res += item;
            }
            return res;
        }

        public List<double> GetLengths()
        {
            List<double> res = new List<double>();

            //http://www.teoria.com/reference/i/index_images/table1b.gif
            bool skipNext = false;
            // skipNext survives from one item to the next, so a tie on the last note of one item
            // consumes the first note of the following item.
            for (int i = 0; i < Items.Count; i++)
            {
                MusicBarItem currentItem = Items[i];
                // Null when the current item is the last in the bar, so a tie on the bar's final
                // note adds nothing.
                MusicBarItem nextItem = i + 1 < Items.Count ? Items[i + 1] : null;
                if (currentItem.Type == BarItemTypes.Note)
                {
                    if (skipNext)
                    {
                        skipNext = false;
                    }
                    else
                    {
                        // Only the first note of a Note item is used; any further notes in that
                        // item are not counted.
                        MusicNote note = currentItem.Notes[0];
                        double l = MusicNote.GetBeatLength(note);
                        if (note.TieToFollowNote && nextItem != null && nextItem.Notes.Count>0)
                        {
                            // The absorbed note belongs to the next item, so it is scaled by that
                            // item's ToleMultiplier.
                            l += MusicNote.GetBeatLength(nextItem.Notes[0])*nextItem.ToleMultiplier();
                            skipNext = true;
                        }
                        res.Add(l);
                    }
                }
                else
                {
                    for (var j = 0; j < currentItem.Notes.Count; j++)
                    {
                        if (skipNext)
                        {
                            skipNext = false;
                        }
                        else
                        {
                        var note = currentItem.Notes[j];
                        var nextNote = j+1 < currentItem.Notes.Count ? currentItem.Notes[j+1] : null;
                        // Example: if GetBeatLength gives 0.5 and ToleMultiplier gives 2/3, this
                        // note counts as 1/3 beat.
                        var length = MusicNote.GetBeatLength(note)*currentItem.ToleMultiplier();
                        // A tie inside the group merges with the group's next note; only from the
                        // group's last note does it reach the first note of the next item.
                        if (note.TieToFollowNote && nextNote!=null)
                        {
                            length += MusicNote.GetBeatLength(nextNote)*currentItem.ToleMultiplier();
                            skipNext = true;
                        }
                        else if (note.TieToFollowNote && nextItem != null && nextItem.Notes.Count > 0)
                        {
                            length += MusicNote.GetBeatLength(nextItem.Notes[0])*nextItem.ToleMultiplier();
                            skipNext = true;
                        }
                        res.Add(length);
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Reads the count and then that many items, so the stream must be positioned at a bar
        /// written by Save.
        /// </summary>
        public static MusicBar Read(BinaryReader reader)
        {
            MusicBar bar = new MusicBar();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                bar.Items.Add(MusicBarItem.Read(reader));
            }
            return bar;
        }
        public void Save(BinaryWriter writer)
        {
            writer.Write(Items.Count);
            foreach (var i in Items)
            {
                i.Save(writer);
            }
        }

        /// <summary>
        /// Bars are equal when they hold the same number of items and each pair, taken in order, is
        /// equal by MusicBarItem.Equals; a non-bar or null argument gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            MusicBar other = obj as MusicBar;
            if (other != null)
            {
                if (Items.Count != other.Items.Count)
                    return false;
                for (int index = 0; index < Items.Count; index++)
                {
                    MusicBarItem me = Items[index];
                    MusicBarItem them = other.Items[index];
                    if (!me.Equals(them))
                        return false;
                }
                return true;
            }
            else
                return false;
        }
    }
}
