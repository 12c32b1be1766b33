/*
 * Holds the application's display name as a constant.
 */
namespace Rythmn_Trainer
{
    public static class AssemblyInformation
    {
        public const string ApplicationName = "Rythm Trainer";
    }
}
