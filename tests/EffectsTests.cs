/*
 * Plays scenes through the host's text commands and checks what the effect and decoration scripts
 * leave in engine state: blit counts and released render textures, material dissolve values,
 * transforms of moving props and cameras, canvas scaling, hover highlights and scaling, particle
 * counts and sandbox movement. Each test loads a scene, advances time with frames or wait commands
 * and reads values back through Find, so most expected numbers are a rate multiplied by the
 * elapsed frames or seconds. Private reads a non-public instance field by reflection, so a test
 * can see that a material is kept between frames rather than rebuilt.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectsTests : MatchHostTest
{
    /// <summary>
    /// A wrong field name makes GetField return null, and the GetValue call then throws a
    /// NullReferenceException; T must match the field's type, or the cast fails.
    /// </summary>
    static T Private<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    /// <summary>
    /// The named object must carry a MeshRenderer whose material has the _DissolveAmount float.
    /// </summary>
    static float Dissolve(string name) => Find(name).GetComponent<MeshRenderer>().material.GetFloat("_DissolveAmount");

    [Fact]
    public void CameraEffectsRenderEveryFrameAndReleaseTheirTextures()
    {
        Run("load Arena", "frames 2");
        Camera camera = Camera.main;
        Material contrast = Private<Material>(camera.GetComponent<BloomFX>(), "FXMaterialContrast");
        int blits = Graphics.BlitCount;
        Run("frames 10");
        // Ten frames adding 40 blits means four blits per frame; the same contrast material
        // afterwards shows it is reused, and the empty Taken set shows every temporary render
        // texture was handed back.
        Assert.Equal(blits + 40, Graphics.BlitCount);
        Assert.Same(contrast, Private<Material>(camera.GetComponent<BloomFX>(), "FXMaterialContrast"));
        Assert.Empty(RenderTexture.Taken);
        Assert.Equal(DepthTextureMode.Depth, camera.depthTextureMode);
    }

    [Fact]
    public void MeshesDissolveInAndTheCameraCanvasScales()
    {
        Run("load Arena", "wait 1");
        // One second after loading, Stand's dissolve is near 0.6 and Banner's near 0.3; two
        // seconds later Stand is at exactly 0 and Banner below -1.
        Assert.InRange(Dissolve("Stand"), 0.58f, 0.62f);
        Assert.Equal(0, Find("Stand").layer);
        Assert.InRange(Dissolve("Banner"), 0.28f, 0.32f);
        Run("wait 2");
        Assert.Equal(0, Dissolve("Stand"));
        Assert.True(Dissolve("Banner") < -1);
        // Three seconds in, the drone's two-second curve has wrapped to its top.
        Assert.InRange(Find("Drone").transform.position.y, 9.5f, 10);

        // On the 1920 by 1080 screen, both ratios to the reference used below (1280 by 720) are
        // 1.5, so the scale factor is 1.5 whatever the match weight.
        Assert.Equal(1.5f, Find("CameraCanvas").GetComponent<Canvas>().scaleFactor, 3);
        Camera.main.rect = new Rect(0, 0, 0.5f, 1);
        Run("frames 1");
        // Halving the camera's viewport width gives an effective width of 960: log2(960/1280) ≈
        // -0.415 and log2(1080/720) ≈ 0.585 average to 0.085, so after one frame the canvas scale
        // should be about 2^0.085 ≈ 1.06.
        Assert.Equal(Mathf.Pow(2, (Mathf.Log(960 / 1280f, 2) + Mathf.Log(1080 / 720f, 2)) / 2), Find("CameraCanvas").GetComponent<Canvas>().scaleFactor, 3);
    }

    [Fact]
    public void MenuDecorationMoves()
    {
        Run("load Menu", "wait 3.5");
        GameObject logo = Find("Logo");
        float angle = logo.transform.localEulerAngles.y;
        Run("frames 10");
        // Ten frames turn the logo by ten degrees, one per frame; while it is hovered the angle
        // holds within a tenth of a degree, and after unhover ten frames must add more than five
        // degrees.
        Assert.Equal(angle + 10, logo.transform.localEulerAngles.y, 1);
        Run("hover Logo", "frames 10");
        angle = logo.transform.localEulerAngles.y;
        Run("frames 10");
        Assert.Equal(angle, logo.transform.localEulerAngles.y, 1);
        Run("unhover Logo", "frames 10");
        Assert.True(logo.transform.localEulerAngles.y > angle + 5);

        Run("wait 2");
        // Two seconds later the characters sit near height 0, and their mask sits just above
        // 1080/13, about 83.1.
        Assert.InRange(Find("MenuCharacters").transform.position.y, 0, 3);
        Assert.InRange(Find("MenuCharactersMask").transform.position.y, 1080 / 13f, 1080 / 13f + 3);
        var dolly = Find("DollyCam").GetComponent<Cinemachine.CinemachineVirtualCamera>().GetCinemachineComponent<Cinemachine.CinemachineTrackedDolly>();
        float path = dolly.m_PathPosition;
        Run("frames 10");
        // The dolly advances 0.0005 along its path each frame, 0.005 over ten frames.
        Assert.Equal(path + 0.005f, dolly.m_PathPosition, 4);
        // One frame after the dolly camera is moved, the pivot must sit on it and the world canvas
        // must stand at (3, 0, 0).
        Find("DollyCam").transform.position = new Vector3(1, 2, 3);
        Run("frames 1");
        Assert.Equal(new Vector3(1, 2, 3), Find("CameraPivot").transform.position, new ApproxVector());
        Assert.Equal(new Vector3(3, 0, 0), Find("MenuWorldCanvas").transform.position, new ApproxVector());
    }

    [Fact]
    public void AlphaButtonClicksOnlyOnOpaquePixelsAndLightsUpOnHover()
    {
        Run("load Menu", "wait 3.5");

        // The highlight follows hover at once, with no frame step in between.
        Run("hover Play");
        Assert.True(Active("PlayHighlight"));
        Run("unhover Play");
        Assert.False(Active("PlayHighlight"));

        // The first click point lands on a transparent part of the sprite, so Multiplayer's button
        // stays disabled; the second lands on an opaque pixel and enables it.
        Run("click Play -95 45", "frames 30");
        Assert.False(Find("Multiplayer").GetComponent<Button>().enabled);
        Run("click Play 50 0", "frames 30");
        Assert.True(Find("Multiplayer").GetComponent<Button>().enabled);

        ((Texture2D)Find("Play").GetComponent<Image>().sprite.texture).isReadable = false;
        // With the sprite's texture marked unreadable, the click prints a message containing "not
        // readable" instead of testing the pixel.
        Assert.Contains("not readable", Run("click Play 50 0"));
    }

    [Fact]
    public void MatchDecorationFollowsThePlayers()
    {
        StartMatch(0);
        Run("wait 20");
        SportsMan alice = GamePlayerOf("Alice").sportsMan;
        // Twenty seconds in, Alice's aim marker sits 40 units along her free-look camera's
        // forward, plus 5 units up.
        Assert.Equal(alice.transform.position + alice.vcamFreeLook.transform.forward * 40 + new Vector3(0, 5, 0), alice.transform.Find("AimMarker").position, new ApproxVector());

        Run("press A_Button", "frames 5");
        ParticleSystem dust = alice.transform.Find("JumpDust").GetComponent<ParticleSystem>();
        // Five frames after the jump button, the small dust burst has played once with one
        // particle, while the cloud holds 100.
        Assert.Equal(1, dust.PlayCount);
        Assert.Equal(1, dust.maxParticles);
        Assert.Equal(100, alice.transform.Find("JumpDustCloud").GetComponent<ParticleSystem>().maxParticles);

        ParticleSystem slide = alice.transform.Find("SlideDust").GetComponentInChildren<ParticleSystem>();
        Assert.Equal(0, slide.maxParticles);
        // Slide dust starts empty; after forward has been held for three seconds it shows 10
        // particles at a rate of 25 per second.
        Run("wait 1", "axis K_MainVertical 1", "wait 3");
        Assert.Equal(10, slide.maxParticles);
        Assert.Equal(25, slide.emission.rateOverTime.constant);

        Animator baseAnimator = Find("BaseAAnimator").GetComponent<Animator>();
        Run("axis K_MainVertical 0");
        // Activated is set by hand here, and the game must clear it again within 2.1 seconds.
        baseAnimator.SetBool("Activated", true);
        Run("wait 2.1");
        Assert.False(baseAnimator.GetBool("Activated"));
    }

    [Fact]
    public void TheTutorialsAimMarkerLeadsThePlayer()
    {
        Run("load TutoScene", "frames 2");
        AimMovement aim = Object.FindObjectOfType<AimMovement>();
        // Unlike the match marker, the tutorial marker gets no upward offset: it sits 40 units
        // along RaltatoCameraNul's forward from the player, two frames after the load.
        Assert.Equal(aim.player.transform.position + aim.RaltatoCameraNul.transform.forward * 40, aim.transform.position, new ApproxVector());
    }

    [Fact]
    public void SelectionButtonsAndTheReadyToggleScale()
    {
        // Logs in as Alice, creates the room Match and takes team 0's first spot before the scale
        // checks.
        Run("load NetworkLobbyPhoton", "frames 2", "type PlayerNameInput Alice", "click LoginButton", "frames 3",
            "click CreateRoomButton", "type RoomNameInput Match", "click CreateButton", "frames 3", "click SpotTeam0_1");
        Transform ready = Find("ReadyToggle").transform;
        Run("hover ReadyToggle", "wait 0.3");
        // Hover scales the toggle to 1.1 within 0.3 s, and once the toggle is on it grows to 1.2.
        Assert.Equal(1.1f, ready.localScale.x, 2);
        Run("click ReadyToggle", "wait 0.3");
        Assert.Equal(1.2f, ready.localScale.x, 2);

        // Nine seconds covers the start countdown and the map load, which the lobby tests time at
        // about eight seconds; the extra frames let the loaded scene run its first updates.
        Run("click StartGameButton", "wait 9", "frames 4");
        Run("hover WomanButton", "wait 0.3");
        Assert.Equal(1.1f, Find("WomanButton").transform.localScale.x, 2);
        Run("hover ManButton", "wait 0.3");
        Assert.Equal(1.2f, Find("ManButton").transform.localScale.x, 2);
    }

    [Fact]
    public void SandboxMoversMoveAndTurnWithTheAxes()
    {
        Run("load Sandbox", "frames 2");
        // Keeps each mover's start position and yaw, to compare after half a second of input.
        var start = new[] { "Controller", "HOTDAMN", "Tank" }.ToDictionary(n => n, n => (Find(n).transform.position, Find(n).transform.eulerAngles.y));
        Quaternion cameraStart = Find("SandboxCamera").transform.localRotation;
        // The mouse axis names contain a space, so they are quoted in the command.
        Run("axis Vertical 1", "axis Horizontal 0.5", "axis \"Mouse X\" 1", "axis \"Mouse Y\" 1", "wait 0.5");
        foreach (var (name, (position, yaw)) in start)
        {
            Assert.True(Vector3.Distance(position, Find(name).transform.position) > 0.3f, name);
            Assert.NotEqual(yaw, Find(name).transform.eulerAngles.y);
        }
        // Half a second of full Mouse X input must have yawed the rig past 50 degrees, and the
        // cursor must be locked by then.
        Assert.True(Find("CameraRig").transform.eulerAngles.y > 50);
        Assert.NotEqual(cameraStart, Find("SandboxCamera").transform.localRotation);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        // With every axis back at zero and thirty frames to settle, both jumping movers are above
        // 0.3 five frames after Jump.
        Run("axis Vertical 0", "axis Horizontal 0", "axis \"Mouse X\" 0", "axis \"Mouse Y\" 0", "frames 30", "press Jump", "frames 5");
        Assert.True(Find("HOTDAMN").transform.position.y > 0.3f);
        Assert.True(Find("Controller").transform.position.y > 0.3f);

        // The Controller runs at its speed, and a jump while running lands a few metres on.
        Transform mover = Find("Controller").transform;
        Run("wait 1");
        Vector3 standing = mover.position;
        Run("axis Vertical 1", "wait 0.5");
        Vector3 takeOff = mover.position;
        // Half a second of running covers 5 to 7 m, a speed of 10 to 14 m/s; a jump followed by
        // one second lands back at ground height 8 to 13 m past the take-off point.
        Assert.InRange(Vector3.Distance(standing, takeOff), 5, 7);
        Run("press Jump", "wait 1", "axis Vertical 0");
        Assert.Equal(0f, mover.position.y, 1);
        Assert.InRange(Vector3.Distance(takeOff, mover.position), 8, 13);

        ParticleSystem dust = Find("Dust").GetComponent<ParticleSystem>();
        // Dust has no particles while DustBall rests; one frame after DustBall is given a speed of
        // 2 along x, Dust has one.
        Assert.Equal(0, dust.maxParticles);
        Find("DustBall").GetComponent<Rigidbody>().velocity = new Vector3(2, 0, 0);
        Run("frames 1");
        Assert.Equal(1, dust.maxParticles);

        // Only Pillar and Rock gain a MeshCollider from this click.
        Run("click AddColliders");
        Assert.NotNull(Find("Pillar").GetComponent<MeshCollider>());
        Assert.NotNull(Find("Rock").GetComponent<MeshCollider>());
        Assert.Null(Find("Ruins").GetComponent<MeshCollider>());
        Assert.Null(Find("Decor").GetComponent<MeshCollider>());
    }
}
