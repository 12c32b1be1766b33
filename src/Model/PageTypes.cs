/*
 * Pages the application can show and restore as current.
 */
namespace Rythmn_Trainer.Model
{
    public enum PageTypes
    {
        MainPage,
        MainMenu,
        Library,
        Settings,
        Help
    }
}
