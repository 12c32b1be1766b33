/*
 * Holds the app state that survives deactivation and restarts: the last page, the ids of the
 * gallery sequences that form the current question, the user's partial answer and the practice
 * settings. Save writes these fields to one binary file in isolated storage, and Load reads them
 * back in the same order, so a change to either method must be mirrored in the other.
 * NavigateToLastPage uses the restored page to redirect the first navigation of a session.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Rythmn_Trainer.Model
{
    public class DormantState
    {
        private PageTypes _currentPage = PageTypes.MainMenu;

        public PageTypes CurrentPage
        {
          get { return _currentPage; }
          set { _currentPage = value; }
        }

        private int _questSequenceId = -1;

        public int QuestionSequenceId
        {
          get { return _questSequenceId; }
          set { _questSequenceId = value; }
        }
        

        /// <summary>
        /// Ids of the gallery sequences merged, in order, into the current question; an empty list
        /// makes MainPage shuffle a new one.
        /// </summary>
        private List<Guid> _questionBarIds = new List<Guid>();

        public List<Guid> QuestionBarIds
        {
          get { return _questionBarIds; }
          set { _questionBarIds = value; }
        }

        private MusicSequence _currentSolutionSequence;

        public MusicSequence CurrentSolutionSequence
        {
          get { return _currentSolutionSequence; }
          set { _currentSolutionSequence = value; }
        }
        
        /// <summary>
        /// Flag, wether deserialization of the "last page" selection at application starup has already been done
        /// </summary>
        private bool _initialNavigationDone = false;

        /// <summary>
        /// This flag is not written to the file, so it stays false until the first
        /// NavigateToLastPage call on this instance.
        /// </summary>
        public bool InitialNavigationDone
        {
          get { return _initialNavigationDone; }
          set { _initialNavigationDone = value; }
        }

        /// <summary>
        /// Minimum gallery size MainPage requires before it builds a challenge.
        /// </summary>
        private int _amountOfSequencesToMerge = 2;

        public int AmountOfSequencesToMerge
        {
          get { return _amountOfSequencesToMerge; }
          set { _amountOfSequencesToMerge = value; }
        }

        private bool _isMetronomeEnabled = false;

        public bool IsMetronomeEnabled
        {
          get { return _isMetronomeEnabled; }
          set { _isMetronomeEnabled = value; }
        }

        private int _playbackSpeed = 50;

        public int PlaybackSpeed
        {
          get { return _playbackSpeed; }
          set { _playbackSpeed = value; }
        }

        /// <summary>
        /// Total length that MainPage fills with random sequences for one challenge.
        /// </summary>
        private double _beatsForChallenge = 4.0;

        public double BeatsForChallenge
        {
          get { return _beatsForChallenge; }
          set { _beatsForChallenge = value; }
        }




        /// <summary>
        /// filename for state saving (binary)
        /// </summary>
        private const string stateFileName = "recover.dat";

        /// <summary>
        /// Serializes the current state to the isolated storage
        /// </summary>
        public void Save()
        {
          using (var isolatedStorage = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
          {
            // The old file is deleted first, so the new one is written from scratch.
            if (isolatedStorage.FileExists(stateFileName))
            {
              isolatedStorage.DeleteFile(stateFileName);
            }
            using (var stream = isolatedStorage.CreateFile(stateFileName))
            {
              BinaryWriter writer = new BinaryWriter(stream);
              // Layout: page as int, id count, 16 bytes per id, a flag plus the answer sequence if
              // there is one, then merge count, beat total, metronome flag and playback speed.
              writer.Write((int)_currentPage);
              writer.Write(_questionBarIds.Count);
              foreach (Guid id in _questionBarIds)
              {
                writer.Write(id.ToByteArray());
              }

              // Save the current document to be solved

              if (_currentSolutionSequence == null)
              {
                // The flag tells Load whether a sequence follows, since a null answer writes
                // nothing else.
                writer.Write(false);
              }
              else
              {
                writer.Write(true);
                _currentSolutionSequence.Save(writer);
              }

              writer.Write(_amountOfSequencesToMerge);
              writer.Write(_beatsForChallenge);
              writer.Write(_isMetronomeEnabled);
              writer.Write(_playbackSpeed);
              
              writer.Close();
            }
          }
        }

        /// <summary>
        /// Deserializes the current state from the isolated storage
        /// </summary>
        public void Load()
        {
          using (var isolatedStorage = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
          {
            // Without a saved file, every field keeps its current value.
            if (isolatedStorage.FileExists(stateFileName))
            {              
              using (var stream = isolatedStorage.OpenFile(stateFileName, System.IO.FileMode.Open))
              {
                BinaryReader reader = new BinaryReader(stream);
                // Any read failure, such as a file shorter than the layout, ends reading; fields
                // read before the failure keep the values from the file, and the rest keep their
                // previous values.
                try
                {
                  _currentPage = (PageTypes)reader.ReadInt32();

                  // Cleared first, so the ids read from the file replace the ones already held
                  // instead of being added to them.
                  _questionBarIds.Clear();
                  int questIdCount = reader.ReadInt32();
                  for (; questIdCount > 0; questIdCount--)
                  {
                    // Each id takes the 16 bytes that ToByteArray wrote.
                    _questionBarIds.Add(new Guid(reader.ReadBytes(16)));
                  }

                  bool hasCurrentSolution = reader.ReadBoolean();
                  if (hasCurrentSolution)
                  {
                    _currentSolutionSequence = MusicSequence.Read(reader);
                  }

                  _amountOfSequencesToMerge = reader.ReadInt32();
                  _beatsForChallenge = reader.ReadDouble();
                  _isMetronomeEnabled = reader.ReadBoolean();
                  _playbackSpeed = reader.ReadInt32();
                }
                catch (Exception)
                {
                }
                reader.Close();
              }
            }
          }
        }


        public void NavigateToLastPage(Uri currentUri, System.Windows.Controls.Page page)
        {
          // Only react to first navigation. Subsequent page shifts might add an extra level to backward navigation
          if (_initialNavigationDone) return;

          // Set before navigating, so the target page's own OnNavigatedTo records its page type
          // instead of redirecting again.
          _initialNavigationDone = true;          

          Uri uri = null;
          // A page type not listed here leaves uri null, so no navigation happens.
          switch (_currentPage)
          {
            case PageTypes.MainPage:
              uri = new Uri("/MainPage.xaml", UriKind.Relative);
              break;
            case PageTypes.MainMenu:
              uri = new Uri("/View/MainMenuPage.xaml", UriKind.Relative);
              break;
            case PageTypes.Library:
              uri = new Uri("/View/Libary.xaml", UriKind.Relative);
              break;
            case PageTypes.Settings:
              uri = new Uri("/View/SettingsView.xaml", UriKind.Relative);
              break;
            case PageTypes.Help:
              uri = new Uri("/View/HowToUseView.xaml", UriKind.Relative);
              break;
          }
          // navigate to the next page only if it is not the same as the current one
          if (uri != null && currentUri != uri)
          {
            page.NavigationService.Navigate(uri);
          }        
        }


    }
}
