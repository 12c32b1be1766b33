/*
 * Holds the user's list of music sequences and keeps it persisted in isolated storage as a single
 * app.dat file. Every Add and Remove rewrites the whole file through Save, which writes a count
 * followed by each sequence, and Load reads that layout back. When no file exists yet, Load fills
 * a new gallery with four one-bar sample sequences, and adding them through Add also creates the
 * file for later starts. Lookups by Id scan the list in order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using Rythmn_Trainer.Model;

namespace Rythmn_Trainer.Model
{
    public class MusicSequenceGallery:IDisposable 
    {
        private const String appdataFileName = "app.dat";
        private List<MusicSequence> _sequences = new List<MusicSequence>();
        public List<MusicSequence> Sequences
        {
            get
            {
                return _sequences;
            }
            set
            {
                _sequences = value;
            }
        }

        /// <summary>
        /// Acts as insert-or-replace: the first sequence with the same Id is removed and the new
        /// one appended, so a replaced sequence moves to the end of the list.
        /// </summary>
        public void Add(MusicSequence sequence)
        {
            for (Int32 i=0;i<_sequences.Count;i++)
            {
                if (_sequences[i].Id == sequence.Id)
                {
                    //remove old one
                    _sequences.RemoveAt(i);
                    break;
                }
            }
            _sequences.Add(sequence);
            // The file is rewritten after every change, so each change reaches storage
            // immediately.
            Save();
        }

        public void Remove(MusicSequence sequence)
        {
            if (sequence == null)
                return;
            // Removes the first entry that List.Remove finds equal to sequence. If none matches,
            // the list is unchanged but the file is still rewritten.
            _sequences.Remove(sequence);
            Save();
        }
        
        public void Save()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // The old file is deleted before a new one is created, so the file is replaced as
                // a whole.
                if (store.FileExists(appdataFileName))
                {
                    store.DeleteFile(appdataFileName);
                }

                using (IsolatedStorageFileStream fs = store.CreateFile(appdataFileName))
                {
                    BinaryWriter sw = new BinaryWriter(fs);
                    sw.Write(_sequences.Count);
                    foreach (MusicSequence musicSequence in _sequences)
                    {
                        musicSequence.Save(sw);
                    }
                   
                    // Closing the writer flushes its buffered data into the stream before the
                    // using block disposes it.
                    sw.Close();
                }
            }
        }

        public static MusicSequenceGallery Load()
        {
            MusicSequenceGallery gallery = new MusicSequenceGallery();
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (store.FileExists(appdataFileName))
                {
                    using (IsolatedStorageFileStream fs = store.OpenFile(appdataFileName, FileMode.Open))
                    {
                        BinaryReader sr = new BinaryReader(fs);
                        try
                        {
                            // If reading fails part way, the sequences read before the failure
                            // stay in the gallery and the rest are dropped.
                            Int32 count = sr.ReadInt32();
                            for (Int32 i =0;i<count;i++)
                            {
                                MusicSequence sequence = MusicSequence.Read(sr);
                                gallery.Sequences.Add(sequence);
                            }
                        }
                        catch (Exception)
                        {
                            // ignore could happen if app has been updated with new file format. then just start a new
                        }

                        sr.Close();
                    }
                }
                else
                {
                    // Only a missing file leads to the samples; an existing but unreadable file
                    // gives a gallery holding whatever was read.
                    CreateSampleSequences(gallery);
                }
            }
            return gallery;
        }

        /// <summary>
        /// Each gallery.Add here calls Save, so the file is written four times and ends up holding
        /// all four samples.
        /// </summary>
        private static void CreateSampleSequences(MusicSequenceGallery gallery)
        {
            // first one 1/4 note
            MusicSequence sequence = new MusicSequence();
            MusicBar bar = new MusicBar();
            bar.Items.Add(new MusicBarItem(new MusicNote(NoteTypes.Note_1_4, false, 0)));
            sequence.Bars.Add(bar);
            gallery.Add(sequence);

            // second one 2 * 1/8 note
            sequence = new MusicSequence();
            bar = new MusicBar();
            bar.Items.Add(new MusicBarItem(new MusicNote(NoteTypes.Note_1_8, false, 0)));
            bar.Items.Add(new MusicBarItem(new MusicNote(NoteTypes.Note_1_8, false, 0)));
            sequence.Bars.Add(bar);
            gallery.Add(sequence);

            // third one 2 * 1/16 note, 1 * 1/8 note
            sequence = new MusicSequence();
            bar = new MusicBar();
            bar.Items.Add(new MusicBarItem(new MusicNote(NoteTypes.Note_1_16, false, 0)));
            bar.Items.Add(new MusicBarItem(new MusicNote(NoteTypes.Note_1_16, false, 0)));
            bar.Items.Add(new MusicBarItem(new MusicNote(NoteTypes.Note_1_8, false, 0)));
            sequence.Bars.Add(bar);
            gallery.Add(sequence);

            // fourth one 4 * 1/16 note
            sequence = new MusicSequence();
            bar = new MusicBar();
            bar.Items.Add(new MusicBarItem(new MusicNote(NoteTypes.Note_1_16, false, 0)));
            bar.Items.Add(new MusicBarItem(new MusicNote(NoteTypes.Note_1_16, false, 0)));
            bar.Items.Add(new MusicBarItem(new MusicNote(NoteTypes.Note_1_16, false, 0)));
            bar.Items.Add(new MusicBarItem(new MusicNote(NoteTypes.Note_1_16, false, 0)));
            sequence.Bars.Add(bar);
            gallery.Add(sequence);
        }

        /// <summary>
        /// Only empties the in-memory list; the file is left as it was.
        /// </summary>
        public void Dispose()
        {
            _sequences.Clear();
        }

        internal void Remove(Guid id)
        {
            // An unknown id gives null from the lookup, which Remove ignores without saving.
            Remove(GetMusicSequence(id));
        }

        public MusicSequence GetMusicSequence(Guid id)
        {
            foreach (MusicSequence sequence in _sequences)
            {
                if (sequence.Id == id)
                    return sequence;
            }
            return null;
        }

        /// <summary>
        /// The result has one entry per id in the same order, with null for any id not in the
        /// gallery.
        /// </summary>
        public List<MusicSequence> GetMusicSequences(List<Guid> ids)
        {
            List<MusicSequence> sequences = new List<MusicSequence>();
            foreach (Guid id in ids)
            {
                sequences.Add(GetMusicSequence(id));
            }
            return sequences;
        }
    }
}
