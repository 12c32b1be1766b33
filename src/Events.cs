/*
 * Event argument types, one carrying a chosen note type and one a dot count; each value is set by
 * the constructor and can still be changed through its property.
 */
using System;
using Rythmn_Trainer.Model;

namespace Rythmn_Trainer
{
  public class NoteTypeSelectedEventArgs : EventArgs
  {
    NoteTypes _noteType;

    public NoteTypes NoteType
    {
      get { return _noteType; }
      set { _noteType = value; }
    }

    public NoteTypeSelectedEventArgs(NoteTypes type)
    {
      _noteType = type;
    }
  }

  public class NoteDotsSelectedEventArgs : EventArgs
  {
    int _dots;

    public int Dots
    {
      get { return _dots; }
      set { _dots = value; }
    }

    public NoteDotsSelectedEventArgs(int dots)
    {
      _dots = dots;
    }
  }
}
