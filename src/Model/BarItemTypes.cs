/*
 * Kinds of item a bar holds: single note or grouped notes.
 */
namespace Rythmn_Trainer.Model
{
    public enum BarItemTypes
    {
        Note,
        Duole,
        Triole,
        Quartole
    }
}
