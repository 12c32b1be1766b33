/*
 * Describes one note by its length type, dot count and tie flag, turns that into a beat length,
 * and stores it in a fixed three-field binary form. GetBeatLength builds on
 * GetBeatLengthPerNoteType, and Read mirrors the field order of Save.
 */
using System;
using System.IO;

namespace Rythmn_Trainer.Model
{
    public class MusicNote
    {
        public MusicNote(NoteTypes type, Boolean tieToFollowNote, UInt32 dots = 0)
        {
            _type = type;
            _tieToFollowNote = tieToFollowNote;
            _dots = dots;
        }

        private NoteTypes _type;
        public NoteTypes Type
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

        private Boolean _tieToFollowNote;
        public Boolean TieToFollowNote
        {
            get
            {
                return _tieToFollowNote;
            }
            set
            {
                _tieToFollowNote = value;
            }
        }

        private UInt32 _dots;
        public UInt32 Dots
        {
            get
            {
                return _dots;
            }
            set
            {
                _dots = value;
            }
        }

        /// <summary>
        /// Adds the lengths of Type and of the next Dots enum values after it, so the loop runs
        /// Dots + 1 times. With Dots 0 the result is just the type's own length, and any value
        /// outside the switch adds 0.
        /// </summary>
        public static Double GetBeatLength(MusicNote note)
        {
            Double value =0;
            for (UInt32 i =0;i<note.Dots+1;i++)
            {
                value += GetBeatLengthPerNoteType(note.Type + (Int32)i);
            }
            return value;
        }

        /// <summary>
        /// Lengths are counted in quarter-note beats: a whole note is 4, an eighth 0.5 and a
        /// thirty-second 0.125.
        /// </summary>
        public static Double GetBeatLengthPerNoteType(NoteTypes type)
        {
            switch (type)
            {
                case NoteTypes.Note_1_1:
                    return 4;
                case NoteTypes.Note_1_2:
                    return 2;
                case NoteTypes.Note_1_4:
                    return 1;
                case NoteTypes.Note_1_8:
                    return 0.5;
                case NoteTypes.Note_1_16:
                    return 0.25;
                case NoteTypes.Note_1_32:
                    return 0.125;
                default:
                    return 0;
            }
        }

        public static MusicNote Read(BinaryReader reader)
        {
            // C# evaluates arguments left to right, so the fields are read as Int32 type, Boolean
            // tie, then UInt32 dots, the order in which Save writes them.
            return new MusicNote((NoteTypes)reader.ReadInt32(), reader.ReadBoolean(), reader.ReadUInt32());
        }

        public void Save(BinaryWriter writer)
        {
            writer.Write((Int32)_type);
            writer.Write(_tieToFollowNote);
            writer.Write(_dots);
        }

        public override bool Equals(object obj)
        {
            MusicNote other = obj as MusicNote;
            if (other!= null && other.Dots == this.Dots && other.TieToFollowNote == _tieToFollowNote && other.Type == this.Type)
            {
                return true;
            }
            return false;
        }
    }
}
