public class JobTests
{
  [Fact]
  public void MainMenuShowsItsFourButtons()
  {
    string output = new Phone().Run("show");
    Assert.StartsWith("/View/MainMenuPage.xaml", output);
    foreach (string button in new[] { "Challenge", "Library", "Settings", "Help" })
    {
      Assert.Contains("Content=\"" + button + "\"", output);
    }
  }
}
