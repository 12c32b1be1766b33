/*
 * Time signatures for a bar, 4/4 and 3/4.
 */
namespace Rythmn_Trainer.Model
{
    public enum BarBeats
    {
        BarBeat_4_4 = 0,
        BarBeat_3_4 = 1,
    }
}
