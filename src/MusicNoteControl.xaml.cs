/*
 * Displays one note as a user control whose look comes entirely from switching the Visibility of
 * named markup elements. Each property stores its value and updates its elements at once. Dots
 * shows up to three dot elements, Selected shows a background, and HasFollow shows a tie marker.
 * IsAssigned switches between a placeholder and the glyph for the current NoteType. NoteType and
 * IsAssigned work together, so the glyph for the current type is shown only while the note is
 * assigned. The constructor sets every property after InitializeComponent so the elements start
 * out matching the fields.
 */
using Rythmn_Trainer.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Rythmn_Trainer
{
    public partial class MusicNoteControl : UserControl
    {
        private NoteTypes _noteType;
        private int _dots = 0;
        private bool _selected;
        private bool _isAssigned = false;
        private bool _hasFollow = false;

        /// <summary>
        /// While assigned, the old type's glyph is hidden before the new one is shown. While
        /// unassigned, only the field changes, and IsAssigned shows the stored type later.
        /// </summary>
        public NoteTypes NoteType
        {
            get { return _noteType; }
            set { 
                if(IsAssigned){
                    ChangeNoteTypeVisiblity(_noteType, Visibility.Collapsed);}
                _noteType = value;
                if(IsAssigned){
                    ChangeNoteTypeVisiblity(_noteType, Visibility.Visible);}
                }
        }

        /// <summary>
        /// Maps each NoteTypes value to its element; any value not listed falls to default and
        /// changes nothing.
        /// </summary>
        private void ChangeNoteTypeVisiblity(NoteTypes noteType, Visibility visibility)
        {
            switch (noteType)
            {
                case NoteTypes.Note_1_1:
                    Control_Note_1_1.Visibility = visibility;
                    break;
                case NoteTypes.Note_1_2:
                    Control_Note_1_2.Visibility = visibility;
                    break;
                case NoteTypes.Note_1_4:
                    Control_Note_1_4.Visibility = visibility;
                    break;
                case NoteTypes.Note_1_8:
                    Control_Note_1_8.Visibility = visibility;
                    break;
                case NoteTypes.Note_1_16:
                    Control_Note_1_16.Visibility = visibility;
                    break;
                case NoteTypes.Note_1_32:
                    Control_Note_1_32.Visibility = visibility;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// The count works as thresholds: 2 shows Dot1 and Dot2 and hides Dot3, values above 3 show
        /// all three, and zero or negative values hide all three.
        /// </summary>
        public int Dots
        {
            get { return _dots; }
            set
            {
                _dots = value;
                if (_dots > 0)
                {
                    Control_Dot1.Visibility = Visibility.Visible;
                }
                else
                {
                    Control_Dot1.Visibility = Visibility.Collapsed;
                }
                if (_dots > 1)
                {
                    Control_Dot2.Visibility = Visibility.Visible;
                }
                else
                {
                    Control_Dot2.Visibility = Visibility.Collapsed;
                }
                if (_dots > 2)
                {
                    Control_Dot3.Visibility = Visibility.Visible;
                }
                else
                {
                    Control_Dot3.Visibility = Visibility.Collapsed;
                }
                
            }
        }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                if (_selected)
                {
                    Control_SelectedBackground.Visibility = Visibility.Visible;
                }
                else
                {
                    Control_SelectedBackground.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// True hides the placeholder and shows the glyph for the stored type; false reverses both.
        /// </summary>
        public bool IsAssigned
        {
            get { return _isAssigned; }
            set { 
                _isAssigned = value;
                if (_isAssigned)
                {
                    Unassigned.Visibility = Visibility.Collapsed;
                    ChangeNoteTypeVisiblity(_noteType, Visibility.Visible);
                }
                else
                {
                    Unassigned.Visibility = Visibility.Visible;
                    ChangeNoteTypeVisiblity(_noteType, Visibility.Collapsed);
                }
            }
        }

        public bool HasFollow
        {
            get { return _hasFollow; }
            set {
                _hasFollow = value;
                if (_hasFollow)
                {
                    Follow.Visibility = Visibility.Visible;
                }
                else
                {
                    Follow.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// IsAssigned is set to false before NoteType, so setting NoteType here only stores the
        /// field and shows no glyph. Every setter needs the elements created by
        /// InitializeComponent, so that call must come first.
        /// </summary>
        public MusicNoteControl()
        {
            InitializeComponent();
            Dots = 0;
            Selected = false;
            IsAssigned = false;
            HasFollow = false;
            NoteType = NoteTypes.Note_1_1;
        }
    }
}
