/*
 * Note durations from whole note down to thirty-second note.
 */
namespace Rythmn_Trainer.Model
{
    public enum NoteTypes
    {
        Note_1_1 = 0,
        Note_1_2 = 1,
        Note_1_4 = 2,
        Note_1_8 = 3,
        Note_1_16 = 4,
        Note_1_32 = 5,
    }
}
