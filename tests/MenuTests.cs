/*
 * Walks the main menu through scripted key presses, clicks and waits, and checks the intro video,
 * panel switching, language, sounds and scene loads. Every test begins with EnterMenu and lets at
 * least 3.1 seconds pass before clicking, the time the intro keeps the menu canvas hidden on a
 * first visit. Managers are fetched by type from Toolbox.Instance through Manager<T>, and sounds
 * are read from the FMOD RuntimeManager's list of instances, which the hover checks sum by start
 * count.
 */
using System.Linq;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : HostTest
{
    /// <summary>
    /// Fetched from the Toolbox by type on every call, so a test reads the instance present at that
    /// moment.
    /// </summary>
    static T Manager<T>() where T : MonoBehaviour => Toolbox.Instance.Get<T>();

    /// <summary>
    /// Pressing Return and letting one frame pass is how every test enters the menu.
    /// </summary>
    void EnterMenu() => Run("press Return", "frames 1");

    [Fact]
    public void IntroVideoPlaysOnTheFirstVisitOnly()
    {
        EnterMenu();
        // At 2.9 seconds the canvas is still hidden behind the intro, at 3.1 it shows and
        // firstTimeVideo is false; reloading Menu then shows the canvas at once.
        Run("wait 2.9");
        Assert.False(Find("MenuCanvas").activeSelf);
        Run("wait 0.2");
        Assert.True(Find("MenuCanvas").activeSelf);
        Assert.False(Manager<SceneManagerBis>().firstTimeVideo);

        Run("load Menu", "frames 1");
        Assert.True(Find("MenuCanvas").activeSelf);
        AssertNoException();
    }

    [Fact]
    public void PlayRevealsTheModeButtonsWhichSlideIn()
    {
        EnterMenu();
        Run("wait 3.1");
        // Before Play is clicked, Tutorial ignores a click, and the text Run returns says so.
        Assert.Contains("Tutorial: the click does not land", Run("click Tutorial"));

        Run("click Play", "wait 8");

        // Eight seconds after Play, Play is disabled and both mode buttons lie within 3 pixels of
        // their targets; on a 1920-pixel screen Tutorial lies between 708.1 and 711.1 and
        // Multiplayer between 1200 and 1203.
        Assert.False(Find("Play").GetComponent<UnityEngine.UI.Button>().enabled);
        Assert.InRange(Find("Tutorial").transform.position.x, Screen.width / 2.7f - 3, Screen.width / 2.7f);
        Assert.InRange(Find("Multiplayer").transform.position.x, Screen.width / 1.6f, Screen.width / 1.6f + 3);
        AssertNoException();
    }

    [Fact]
    public void SettingsPanelsSwitchAndQuitQuits()
    {
        EnterMenu();
        // Settings swaps MainMenu for Options; inside it, Controls, Keyboard and Volume each show
        // their panel and hide its sibling.
        Run("wait 3.1", "click Settings");
        Assert.False(Find("MainMenu").activeSelf);
        Assert.True(Find("Options").activeSelf);

        Run("click Controls");
        Assert.True(Find("ControlsPanel").activeSelf);
        Assert.False(Find("LanguagesPanel").activeSelf);
        Run("click Keyboard");
        Assert.True(Find("KeyboardLayout").activeSelf);
        Assert.False(Find("ControllerLayout").activeSelf);
        Run("click Volume");
        Assert.True(Find("VolumePanel").activeSelf);
        Assert.False(Find("ControlsPanel").activeSelf);

        // BackToMenu restores the main menu, and Quit sets the host's Quit flag that the test
        // reads.
        Run("click BackToMenu", "click Quit");
        Assert.True(Find("MainMenu").activeSelf);
        Assert.True(Host.Quit);
        AssertNoException();
    }

    [Fact]
    public void EnglishButtonSwitchesEveryLabel()
    {
        EnterMenu();
        Run("wait 3.1", "click Settings", "click Languages", "click English");

        // show lists the labels as name: text pairs, which the assertions search.
        string shown = Run("show");
        Assert.Contains("BackToMenuText: Back", shown);
        Assert.Contains("FrenchText: French", shown);
        Assert.Equal("english", Manager<LanguageManager>().gameLanguage);

        Run("click French");
        Assert.Contains("FrenchText: Français", Run("show"));
    }

    [Fact]
    public void VolumeSlidersDriveTheSoundsAndAStopsTheAmbience()
    {
        EnterMenu();
        // With music at 0.3 and effects at 0.5, the menu ambience plays at 0.3 and a click at
        // 0.45.
        Run("wait 3.1", "click Settings", "click Volume", "slide MusicSlider 0.3", "slide EffectsSlider 0.5");

        Assert.Equal(0.3f, Sound("event:/Ambiance/Menu").Volume, 3);
        Assert.Contains(FMODUnity.RuntimeManager.Instances, s => s.Path == "event:/UI/Click" && System.Math.Abs(s.Volume - 0.45f) < 1e-4f);
        Assert.Equal(PLAYBACK_STATE.PLAYING, Sound("event:/Ambiance/Menu").State);
        Assert.Equal(PLAYBACK_STATE.PLAYING, Sound("event:/Music/Menu").State);
        Assert.Equal(Find("Main Camera").transform, Manager<SoundManagerBis>().listner);

        // A stops the menu ambience, and T sets songGoalMore on the volume manager.
        Run("press A");
        Assert.Equal(PLAYBACK_STATE.STOPPED, Sound("event:/Ambiance/Menu").State);

        Run("press T");
        Assert.True(Manager<VolumeManager>().songGoalMore);
        AssertNoException();
    }

    [Fact]
    public void HoverPlaysOnlyWhileInteractable()
    {
        EnterMenu();
        Run("wait 3.1");
        // Hovering while interactable starts the hover sound once, and hovering after interactable
        // is turned off starts nothing more, so the count stays at 1.
        Run("hover Settings");
        Assert.Equal(1, HoverStarts());

        Find("Settings").GetComponent<UnityEngine.UI.Button>().interactable = false;
        Run("hover Settings");
        Assert.Equal(1, HoverStarts());
    }

    [Fact]
    public void OneShotSoundsEndSoManyStillPlay()
    {
        EnterMenu();
        Run("wait 3.1", "click Settings");
        // Counts any click instance in a state other than STOPPED; the click from Settings has
        // ended three seconds later while the ambience keeps playing.
        System.Func<bool> clickPlaying = () => FMODUnity.RuntimeManager.Instances.Any(i => i.Path == "event:/UI/Click" && i.State != PLAYBACK_STATE.STOPPED);
        Assert.True(clickPlaying());
        Run("wait 3");
        Assert.False(clickPlaying());
        Assert.Equal(PLAYBACK_STATE.PLAYING, Sound("event:/Ambiance/Menu").State);

        // Twenty hover sounds half a second apart must all start, so finished one-shots never
        // block new ones.
        for (int i = 0; i < 20; i++)
        {
            Manager<SoundManagerBis>().PlaySound("event:/UI/Hover");
            Run("wait 0.5");
        }
        Assert.Equal(20, HoverStarts());
    }

    /// <summary>
    /// Sums Starts over every hover instance, so an instance started several times counts each
    /// start.
    /// </summary>
    static int HoverStarts() => FMODUnity.RuntimeManager.Instances.FindAll(s => s.Path == "event:/UI/Hover").Sum(s => s.Starts);

    [Fact]
    public void TutorialLoadsTheTutoSceneThreeSecondsAfterTheLoadingScreen()
    {
        EnterMenu();
        // Tutorial shows its loading screen and sets the Tutorials state and scene index 2 at
        // once; TutoScene itself loads between 2.9 and 3.1 seconds later.
        Run("wait 3.1", "click Play", "wait 8", "click Tutorial");
        Assert.True(Find("LoadingScreenTuto").activeSelf);
        Assert.Equal(GameManag.GameState.Tutorials, Manager<GameManag>().gameState);
        Assert.Equal(2, Manager<SceneManagerBis>().GetCurrentScene());

        Run("wait 2.9");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Run("wait 0.2");
        Assert.Equal("TutoScene", SceneManager.GetActiveScene().name);
        // Entering the tutorial stops the menu ambience, and going back to Menu stops the tutorial
        // ambience.
        Assert.Equal(FMOD.Studio.PLAYBACK_STATE.STOPPED, Sound("event:/Ambiance/Menu").State);
        Run("frames 2", "load Menu", "frames 1");
        Assert.Equal(FMOD.Studio.PLAYBACK_STATE.STOPPED, Sound("event:/Ambiance/Tuto").State);
        AssertNoException();
    }

    [Fact]
    public void MultiplayerLoadsTheLobby()
    {
        EnterMenu();
        // Multiplayer loads the lobby within one frame and sets the InGame state with scene index
        // 3.
        Run("wait 3.1", "click Play", "wait 8", "click Multiplayer", "frames 1");
        Assert.Equal("NetworkLobbyPhoton", SceneManager.GetActiveScene().name);
        Assert.Equal(GameManag.GameState.InGame, Manager<GameManag>().gameState);
        Assert.Equal(3, Manager<SceneManagerBis>().GetCurrentScene());
    }
}
