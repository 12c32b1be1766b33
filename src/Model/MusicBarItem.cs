/*
 * Represents one bar item, either a single note or a group of notes marked as a triole, together
 * with its binary form. The constructor used sets the type. Save writes the type and a
 * count-prefixed note list, and Read rebuilds the item through the matching constructor.
 * ToleMultiplier derives a time factor from the type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Rythmn_Trainer.Model
{
    public class MusicBarItem
    {
        private BarItemTypes _type;
        public BarItemTypes Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        private List<MusicNote> _notes = new List<MusicNote>();
        public List<MusicNote> Notes
        {
            get
            {
                return _notes;
            }
            set
            {
                _notes = value;
            }
        }

        public MusicBarItem(MusicNote note)
        {
            Notes.Add(note);
            _type = BarItemTypes.Note;
        }

        /// <summary>
        /// Any list makes a Triole regardless of its length, and its notes are copied into the
        /// item's own list.
        /// </summary>
        public MusicBarItem(List<MusicNote> notesForTole)
        {
            Notes.AddRange(notesForTole);
            _type = BarItemTypes.Triole;
        }

        /// <summary>
        /// A triole gets two thirds, so three notes share the time of two: an eighth of 0.5 beats
        /// counts 0.5 × 2/3 ≈ 0.333, and three of them total 1 beat.
        /// </summary>
        public double ToleMultiplier()
        {
            switch (Type)
            {
                case BarItemTypes.Triole:
                    return 0.66666666666666666666666666666667;
                default:
                    return 1;
            }
        }

        public static MusicBarItem Read(BinaryReader reader)
        {
            BarItemTypes type = (BarItemTypes)reader.ReadInt32();
            Int32 count = reader.ReadInt32();
            List<MusicNote> notes = new List<MusicNote>();
            for (Int32 i=0;i<count;i++)
            {
                notes.Add(MusicNote.Read(reader));
            }
            // A Note item keeps just the first note, but every counted note has already been read,
            // so the stream stays aligned for whatever follows.
            if(type == BarItemTypes.Note)
                return new MusicBarItem(notes[0]);
            return new MusicBarItem(notes);
        }

        public void Save(BinaryWriter writer)
        {
            // The field order here must match Read: Int32 type, Int32 count, then the notes.
            writer.Write((Int32)_type);
            writer.Write(_notes.Count);
            foreach(MusicNote note in _notes)
            {
                note.Save(writer);
            }
        }

        /// <summary>
        /// Only the notes are compared; Type is not.
        /// </summary>
        public override bool Equals(object obj)
        {
            MusicBarItem other = obj as MusicBarItem;
            if (other != null)
            {
                if (Notes.Count != other.Notes.Count)
                    return false;
                for (int index = 0; index < Notes.Count; index++)
                {
                    MusicNote me = Notes[index];
                    MusicNote them = other.Notes[index];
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
