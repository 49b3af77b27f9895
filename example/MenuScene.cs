// The Menu scene (1): the intro video, then the menu canvas with the main buttons, the options
// (languages, controls, volume) and the tutorial's loading screen.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The two sound event paths that every MenuButton hands its SoundButton, in the order
        /// click first, then hover.
        /// </summary>
        public const string ClickEvent = "event:/UI/Click", HoverEvent = "event:/UI/Hover";

        /// <summary>A menu button with its label, click and hover sounds, and the persistent listeners of its click.</summary>
        public static Button MenuButton(string name, Transform parent, string textName, Vector2 position, params (Component target, string method)[] onClick)
        {
            GameObject go = Ui(name, parent, typeof(Image), typeof(Button), typeof(SoundButton), typeof(passInButton));
            go.transform.localPosition = position;
            // The array order matters: index 0 is the click event and index 1 the hover event,
            // matching the two constants above.
            go.GetComponent<SoundButton>().soundName = new[] { ClickEvent, HoverEvent };
            Label(name + "Text", go.transform, textName);
            Button button = go.GetComponent<Button>();
            // The caller's listeners are added first, in the order given; with no pairs passed,
            // the button gets only the sound listener below.
            foreach (var (target, method) in onClick) button.onClick.AddPersistentListener(target, method);
            // StartClick is added after the caller's listeners, so it always comes last in the
            // click's persistent list.
            button.onClick.AddPersistentListener(go.GetComponent<SoundButton>(), "StartClick");
            return button;
        }

        /// <summary>
        /// A plain UI container whose active state is fixed at creation; the hidden panels are
        /// shown later by the buttons' listeners.
        /// </summary>
        static GameObject Panel(string name, Transform parent, bool active)
        {
            GameObject go = Ui(name, parent);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// Builds the whole Menu scene in code. The canvas and all its panels are created inactive
        /// and handed, with the video player, to the video object's DisplayMenu.
        /// </summary>
        static void Menu()
        {
            Camera camera = MainCamera();
            camera.gameObject.AddComponent<CameraListner>();
            CameraEffects(camera);
            Obj("MusicPlayer", null, typeof(MusicPlayer)).GetComponent<MusicPlayer>().musicName = "event:/Music/Menu";
            GameObject ambiance = Obj("MenuAmbiance", null, typeof(SoundAmbianceMenu));
            ambiance.GetComponent<SoundAmbianceMenu>().soundName = new[] { "event:/Ambiance/Menu" };
            // Set gives the ambiance component's gameObject member the object it sits on.
            Set(ambiance.GetComponent<SoundAmbianceMenu>(), "gameObject", ambiance);

            Transform canvas = Canvas("MenuCanvas");
            // Every menu panel hangs under this canvas, so none of them shows while it stays
            // inactive.
            canvas.gameObject.SetActive(false);

            GameObject video = Obj("IntroVideo", null, typeof(VideoPlayer), typeof(DisplayMenu));
            VideoPlayer player = video.GetComponent<VideoPlayer>();
            // With playOnAwake off, the player does not start on its own when the object awakes.
            player.playOnAwake = false;
            player.clip = new VideoClip { name = "Intro", length = 3 };
            DisplayMenu display = video.GetComponent<DisplayMenu>();
            display.canvas = canvas.gameObject;
            display.video = player;
            display.cursorTexture = new Texture2D(32, 32) { name = "Cursor" };

            // Only MainMenu starts active; Options and the tutorial loading screen start hidden.
            GameObject main = Panel("MainMenu", canvas, true);
            GameObject options = Panel("Options", canvas, false);
            GameObject loading = Panel("LoadingScreenTuto", canvas, false);
            Label("LoadingText", loading.transform, "loading");

            // The mode buttons wait off the screen, disabled, until Play: Tutorial slides in from the
            // right, Multiplayer from the left.
            Button tutorial = MenuButton("Tutorial", main.transform, "tutorial", new Vector2(1020, 100));
            // This position mirrors Tutorial's through the canvas centre: (1020, 100) becomes
            // (-1020, -100).
            Button multiplayer = MenuButton("Multiplayer", main.transform, "multiplayer", new Vector2(-1020, -100));
            tutorial.gameObject.AddComponent<MoveButtonTuto>();
            multiplayer.gameObject.AddComponent<MoveButtonMulti>();
            // The assignment chains, so both buttons are disabled with one statement.
            tutorial.enabled = multiplayer.enabled = false;

            Button play = MenuButton("Play", main.transform, "play", new Vector2(0, 200));
            // Play's sprite is an oval: only its opaque pixels take clicks, and it lights up under the pointer.
            Texture2D shape = new Texture2D(200, 100) { name = "PlayShape" };
            // Clears every pixel outside an ellipse with semi-axes 100 and 50 centred on (99.5,
            // 49.5). For the corner (0, 0): 0.995² + 0.99² ≈ 1.97 > 1, so the pixel is cleared.
            // For the centre pixel (99, 49): 0.005² + 0.01² ≈ 0.0001, so the pixel is kept.
            for (int x = 0; x < 200; x++)
                for (int y = 0; y < 100; y++)
                    if (Mathf.Pow((x - 99.5f) / 100, 2) + Mathf.Pow((y - 49.5f) / 50, 2) > 1) shape.SetPixel(x, y, Color.clear);
            // The sprite covers the whole 200 by 100 texture with its pivot at the centre. The
            // next line sizes the button to the same 200 by 100.
            play.GetComponent<Image>().sprite = Sprite.Create(shape, new Rect(0, 0, 200, 100), new Vector2(0.5f, 0.5f));
            ((RectTransform)play.transform).sizeDelta = new Vector2(200, 100);
            AlphaButton alpha = play.gameObject.AddComponent<AlphaButton>();
            alpha.alpha = 0.1f;
            // The hidden PlayHighlight child goes into AlphaButton's highLigth field.
            Set(alpha, "highLigth", Panel("PlayHighlight", play.transform, false));
            ClickToPlay clickToPlay = play.gameObject.AddComponent<ClickToPlay>();
            // ClickToPlay gets both mode buttons. Its clickOnButon is attached to Play only after
            // the MenuManager loop below.
            Set(clickToPlay, "Tutorial", tutorial.gameObject);
            Set(clickToPlay, "Multiplayer", multiplayer.gameObject);
            Button settings = MenuButton("Settings", main.transform, "settings", new Vector2(0, -250));
            Button quit = MenuButton("Quit", main.transform, "quit", new Vector2(0, -350));

            // The Options screen has BackToMenu at the upper left and a row of three tab buttons
            // at y 300.
            Button back = MenuButton("BackToMenu", options.transform, "backToMenu", new Vector2(-700, 400));
            Button languages = MenuButton("Languages", options.transform, "languages", new Vector2(-400, 300));
            Button controls = MenuButton("Controls", options.transform, "controls", new Vector2(0, 300));
            Button volume = MenuButton("Volume", options.transform, "volume", new Vector2(400, 300));

            // LanguagesPanel is the only options sub-panel that starts active, so it is the one
            // visible whenever Options is turned on.
            GameObject languagesPanel = Panel("LanguagesPanel", options.transform, true);
            // The language-switch components live on the panel, not on the buttons. Each button's
            // extra listener points at the panel's component.
            MenuButton("French", languagesPanel.transform, "french", new Vector2(-200, 0), (languagesPanel.AddComponent<switchToFrench>(), "SwitchToFrench"));
            MenuButton("English", languagesPanel.transform, "english", new Vector2(200, 0), (languagesPanel.AddComponent<switchToEnglish>(), "SwitchToEnglish"));

            GameObject controlsPanel = Panel("ControlsPanel", options.transform, false);
            Button controller = MenuButton("Controller", controlsPanel.transform, "controller", new Vector2(-200, 150));
            Button keyboard = MenuButton("Keyboard", controlsPanel.transform, "keyboard", new Vector2(200, 150));
            // ControllerLayout starts shown and KeyboardLayout hidden, so the controller layout is
            // the default.
            GameObject controllerLayout = Panel("ControllerLayout", controlsPanel.transform, true);
            Label("ControllerText", controllerLayout.transform, "controllerLayout");
            GameObject keyboardLayout = Panel("KeyboardLayout", controlsPanel.transform, false);
            Label("KeyboardText", keyboardLayout.transform, "keyboardLayout");

            GameObject volumePanel = Panel("VolumePanel", options.transform, false);
            // Each slider names a different VolumeSlider method: SetVolumeMusic for music and
            // SetVolumeVFX for effects.
            VolumeSliderObj("MusicSlider", volumePanel.transform, "musicVolume", new Vector2(0, 100), "SetVolumeMusic");
            VolumeSliderObj("EffectsSlider", volumePanel.transform, "effectsVolume", new Vector2(0, -100), "SetVolumeVFX");

            // One MenuManager on each button, branching on the button's name.
            foreach (Button b in new[] { tutorial, multiplayer, settings, quit, back, languages, controls, volume, controller, keyboard })
            {
                // Each MenuManager gets references to all eight panels, whichever button it sits
                // on.
                MenuManager m = b.gameObject.AddComponent<MenuManager>();
                m.Options = options; m.MainMenu = main; m.LoadingScreenTuto = loading;
                m.Languages = languagesPanel; m.Controls = controlsPanel; m.Volume = volumePanel;
                m.Controller = controllerLayout; m.Keyboard = keyboardLayout;
                // Tutorial and Multiplayer call MenuPlay, Settings and Quit call MenuPrincipal,
                // and the four options buttons plus Controller and Keyboard call MenuOptions. This
                // listener comes after MenuButton's StartClick. Play, the language buttons and the
                // sliders get no MenuManager.
                b.onClick.AddPersistentListener(m, b == tutorial || b == multiplayer ? "MenuPlay" : b == settings || b == quit ? "MenuPrincipal" : "MenuOptions");
            }
            play.onClick.AddPersistentListener(clickToPlay, "clickOnButon");
            // The decoration goes onto the same hidden canvas, so it appears only when the canvas
            // does.
            MenuDecoration(canvas);
        }

        /// <summary>
        /// A slider that starts at 1, with a label child. Each change of its value calls the named
        /// method on its own VolumeSlider, which also holds a reference back to the slider.
        /// </summary>
        static void VolumeSliderObj(string name, Transform parent, string textName, Vector2 position, string method)
        {
            GameObject go = Ui(name, parent, typeof(Slider), typeof(VolumeSlider));
            go.transform.localPosition = position;
            Slider slider = go.GetComponent<Slider>();
            slider.value = 1;
            VolumeSlider volume = go.GetComponent<VolumeSlider>();
            volume.slider = slider;
            slider.onValueChanged.AddPersistentListener(volume, method);
            Label(name + "Text", go.transform, textName);
        }
    }
}
