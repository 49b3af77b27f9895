/*
 * Checks that the title scene shows its prompt text, and that one key press loads the Menu scene
 * and starts the click sound.
 */
using FMOD.Studio;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleTests : HostTest
{
    [Fact]
    public void AnyKeyLoadsTheMenuWithTheClick()
    {
        string shown = Run("frames 2", "show");
        Assert.Contains("PressText: Appuyez sur une touche", shown);

        Run("press Return", "frames 1");

        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(PLAYBACK_STATE.PLAYING, Sound("event:/UI/Click").State);
        AssertNoException();
    }
}
