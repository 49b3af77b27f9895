// The map scenes Arena (4) and Stadium (5), one builder: a field along z with team 0's spawns at
// its south end and team 1's at the north, the ball's spawn in the middle, the match manager and the
// match canvas (waiting, selection, in game, end, options). Also the match prefabs under their
// Resources paths: the game player, the spectator, the sports men and the ball.
using System;
using System.Collections.Generic;
using Cinemachine;
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The match music event, started by the emitter built in Map.
        /// </summary>
        const string MatchMusic = "event:/Music/Match";
        /// <summary>
        /// The three match sound paths handed to SoundTime. They are the Match entries of Host's
        /// one-shot table, with lengths 15, 5 and 1.5. Those first two equal the manager's
        /// selection and countdown timers.
        /// </summary>
        public static readonly string[] TimeSounds = { "event:/Match/ChooseSkill", "event:/Match/Start", "event:/Match/BallDischarge" };

        /// <summary>
        /// Five prefab paths are registered with builder functions. The "(M)" path and the plain
        /// path both build the male sports man; "(F)" builds the female one.
        /// </summary>
        static void RegisterMatchPrefabs()
        {
            UnityPlayer.RegisterPrefab("Prefabs/NetworkGamePlayer", () => Obj("NetworkGamePlayer", null, typeof(PhotonView), typeof(GamePlayer)));
            UnityPlayer.RegisterPrefab("Prefabs/NetworkGameSpectator", () => Obj("NetworkGameSpectator", null, typeof(PhotonView), typeof(GameSpectator)));
            UnityPlayer.RegisterPrefab("Prefabs/NetworkPlayerCam(M)", () => SportsManPrefab(false));
            UnityPlayer.RegisterPrefab("Prefabs/NetworkPlayerCam(F)", () => SportsManPrefab(true));
            UnityPlayer.RegisterPrefab("Prefabs/NetworkPlayerCam", () => SportsManPrefab(false));
            UnityPlayer.RegisterPrefab("Prefabs/Ball", BallPrefab);
        }

        /// <summary>
        /// The method takes no argument, so Arena and Stadium get the same objects, positions and
        /// settings.
        /// </summary>
        static void Map()
        {
            Camera camera = MainCamera();
            camera.gameObject.AddComponent<CameraListner>();
            // The camera gets a CameraListner and then the shared camera effects.
            CameraEffects(camera);
            Dissolving("Stand", new Vector3(0, 5, 50), typeof(IsVisible));
            Dissolving("Banner", new Vector3(20, 5, 0), typeof(TestShader));
            GameObject drone = Obj("Drone", null, typeof(MoveObjectUpAndDown));
            drone.transform.position = new Vector3(-10, 8, 0);
            // The curve's keys at times 0, 1 and 2 hold 8, 10 and 8, a rise of 2 and back. It
            // starts at the drone's own height of 8.
            drone.GetComponent<MoveObjectUpAndDown>().myCurve = new AnimationCurve(new Keyframe(0, 8), new Keyframe(1, 10), new Keyframe(2, 8));
            Transform camSpawn = Point("PosCamSpawn", new Vector3(0, 12, -40));
            // The spawn view sits 12 up and 40 behind the field's centre, pitched 15 degrees down.
            camSpawn.rotation = Quaternion.Euler(15, 0, 0);
            Transform camWait = Point("PosCamWaitRespawn", new Vector3(0, 40, 0));
            // The respawn wait view is 40 straight above the centre, pitched 90 degrees to look
            // down on the field.
            camWait.rotation = Quaternion.Euler(90, 0, 0);
            // A box 1 high centred at y -0.5 puts the ground's top at y 0. It is 80 wide on x and
            // 100 long on z, so the field runs from z -50 to 50.
            Box("Ground", null, new Vector3(0, -0.5f, 0), new Vector3(80, 1, 100), false, "Ground").layer = LayerMask.NameToLayer("Terrain");

            // The manager object also carries the CountdownTimer that the in-game countdown text
            // reads in MatchCanvas.
            GameObject managerGo = Obj("NetworkGameManager", null, typeof(CountdownTimer), typeof(SoundPlayer), typeof(NetworkGameManager));
            // The manager's SoundPlayer uses the same sound list as each sports man.
            managerGo.GetComponent<SoundPlayer>().soundName = PlayerSounds;
            NetworkGameManager manager = managerGo.GetComponent<NetworkGameManager>();
            manager.MainCam = camera;
            manager.posCamSpawn = camSpawn.gameObject;
            manager.posCamWaitRespawn = camWait.gameObject;
            manager.spawnBallPos = Point("SpawnBall", new Vector3(0, 1, 0));
            // The ball comes from the prefab registered under "Prefabs/Ball".
            manager.ballPrefab = UnityPlayer.Prefab("Prefabs/Ball");
            manager.timerSelection = 15;
            manager.timerCountDown = 5;
            manager.timerMatch = 60;
            manager.timerEnd = 10;
            // There are two teams with three spawns each, at x -6, 0 and 6. Team 0 stands at z -30
            // with yaw 0, facing +z toward the middle. Team 1 stands at z 30 with yaw 180, facing
            // back toward it.
            manager.spawns = new SpawnTeam[2];
            for (int team = 0; team < 2; team++)
            {
                SpawnTeam spawn = Obj("SpawnTeam" + team, null, typeof(SpawnTeam)).GetComponent<SpawnTeam>();
                for (int i = 0; i < 3; i++)
                {
                    spawn.spawnPos[i] = Point($"Spawn{team}_{i + 1}", new Vector3(-6 + 6 * i, 0, team == 0 ? -30 : 30));
                    spawn.spawnPos[i].rotation = Quaternion.Euler(0, team == 0 ? 0 : 180, 0);
                }
                manager.spawns[team] = spawn;
            }
            // The preview manager is a template. Its own preview prefab is a second template built
            // by PreviewPrefab.
            manager.previewManager = UnityPlayer.Template(() =>
            {
                GameObject go = Obj("PreviewCharacterManager", null, typeof(PreviewCharacterManager));
                go.GetComponent<PreviewCharacterManager>().previewPrefab = UnityPlayer.Template(PreviewPrefab);
                return go;
            });
            Obj("SoundTime", null, typeof(SoundTime)).GetComponent<SoundTime>().soundName = TimeSounds;
            // The match music emitter is set to start playing by itself, with PlayOnStart.
            GameObject music = Obj("MatchMusic", null, typeof(FMODUnity.StudioEventEmitter), typeof(SetVolume));
            music.GetComponent<FMODUnity.StudioEventEmitter>().Event = MatchMusic;
            music.GetComponent<FMODUnity.StudioEventEmitter>().PlayOnStart = true;
            Obj("SpectatorViewManager", null, typeof(SpectatorViewManager));

            // Down the middle lane: the ball's spawn, two bases, then the goal at the north end. A
            // bumper and a ride wall stand to the west; whoever falls off the field lands in the
            // respawn zone below it.
            NetworkBase[] bases = { FieldBase("BaseA", new Vector3(0, 1.5f, 10)), FieldBase("BaseB", new Vector3(0, 1.5f, 18)) };
            // The goal box is centred at z 42 and 4 deep, so it spans z 40 to 44, inside the
            // field's north end at z 50. It is 12 wide and 6 high, resting on the ground.
            GameObject goal = Box("Goal", null, new Vector3(0, 3, 42), new Vector3(12, 6, 4), true, "Goal");
            // The goal and the two bases get fixed view ids 2, 3 and 4, one per object.
            goal.AddComponent<PhotonView>().ViewID = 2;
            NetworkGoal networkGoal = goal.AddComponent<NetworkGoal>();
            networkGoal.goalContour = Obj("GoalContour", goal.transform, typeof(MeshRenderer));
            // The contour's material has no shader; its name is what identifies it.
            networkGoal.goalContour.GetComponent<MeshRenderer>().material = new Material((Shader)null) { name = "GoalContour" };
            networkGoal.emissiveRedTeam = Color.red;
            networkGoal.emissiveBlueTeam = Color.blue;
            networkGoal.emissiveWhite = Color.white;
            networkGoal.fireworks = new[] { Obj("FireworkLeft", goal.transform, typeof(ParticleSystem)), Obj("FireworkRight", goal.transform, typeof(ParticleSystem)) };
            // The fall zone lies 20 below the ground and is 400 × 400, far wider than the 80 × 100
            // field. Anything leaving the field in any direction passes over it. It respawns both
            // players and the ball.
            RespawnZone fall = Box("FallZone", null, new Vector3(0, -20, 0), new Vector3(400, 2, 400), true).AddComponent<RespawnZone>();
            fall.respawnPlayer = fall.respawnBall = true;
            // The bumper is a 3 × 1 × 3 box resting on the ground at x -20, z -20, in the
            // southwest quarter.
            GameObject bumper = Box("Bumper", null, new Vector3(-20, 0.5f, -20), new Vector3(3, 1, 3), true);
            bumper.AddComponent<Bumper>();
            // The ride wall stands at x -30, 30 long along z and 6 high. Its tag is "WallRide".
            Box("RideWall", null, new Vector3(-30, 3, 0), new Vector3(1, 6, 30), false, "WallRide");

            MatchCanvas(manager, bases);
        }

        static NetworkBase FieldBase(string name, Vector3 position)
        {
            // A 6 × 3 × 2 box centred 1.5 up, so the base rests on the ground. It is tagged
            // "Base".
            GameObject go = Box(name, null, position, new Vector3(6, 3, 2), true, "Base");
            // BaseA gets view id 3 and any other name gets 4. Only the two bases are built, so
            // their ids stay distinct.
            go.AddComponent<PhotonView>().ViewID = name == "BaseA" ? 3 : 4;
            // The base's activation clip turns itself off at its end.
            GameObject animated = Obj(name + "Animator", go.transform, typeof(Animator), typeof(DeactivateBase));
            // The event named "DeActivate" fires 2 seconds into the "Activated" clip.
            animated.GetComponent<Animator>().AddAnimationEvent("Activated", "DeActivate", 2f);
            OfflineBase offline = go.AddComponent<OfflineBase>();
            offline.redBase = Color.red;
            offline.blueBase = Color.blue;
            offline.lightBeacon = Obj(name + "Beacon", go.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            NetworkBase networkBase = go.AddComponent<NetworkBase>();
            // The offline and the network components of a base share one beacon particle system.
            networkBase.lightBase = offline.lightBeacon;
            networkBase.startColor = Color.white;
            return networkBase;
        }

        static void MatchCanvas(NetworkGameManager manager, NetworkBase[] bases)
        {
            Transform canvas = Canvas("MatchCanvas");
            CanvasScaler scaler = canvas.gameObject.AddComponent<CanvasScaler>();
            // The match canvas scales from a 1920 × 1080 reference.
            scaler.referenceResolution = new Vector2(1920, 1080);
            UIGameOnline ui = canvas.gameObject.AddComponent<UIGameOnline>();
            ui.WaitingPanel = Panel("WaitingPanel", canvas, true);
            Label("WaitingText", ui.WaitingPanel.transform, "waiting");
            ui.Blur = Ui("Blur", canvas, typeof(Image), typeof(IgnoreUiRaycastWhenInactive));
            // A separate root canvas draws in camera space through the main camera. Its scaler
            // uses a 1280 × 720 reference, weighing width and height equally at 0.5.
            GameObject cameraCanvas = Ui("CameraCanvas", null, typeof(Canvas), typeof(CameraCanvasScaler));
            cameraCanvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            cameraCanvas.GetComponent<Canvas>().worldCamera = manager.MainCam;
            CameraCanvasScaler cameraScaler = cameraCanvas.GetComponent<CameraCanvasScaler>();
            cameraScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            cameraScaler.referenceResolution = new Vector2(1280, 720);
            cameraScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
            cameraScaler.matchWidthOrHeight = 0.5f;

            ui.SelectionPanel = Panel("SelectionPanel", canvas, false);
            // The selection timer sits at the top centre, at y 480; the match timer takes the same
            // place in the in-game panel.
            TimerText("SelectionTimer", ui.SelectionPanel.transform, new Vector2(0, 480));
            SelectionPanel(ui.SelectionPanel);

            ui.InGamePanel = Panel("InGamePanel", canvas, false);
            TimerText("MatchTimer", ui.InGamePanel.transform, new Vector2(0, 480));
            GameObject countDown = Ui("CountDownPanel", ui.InGamePanel.transform, typeof(CountDownPanel));
            // The countdown reads the manager's CountdownTimer.
            countDown.GetComponent<CountDownPanel>().countdown = manager.GetComponent<CountdownTimer>();
            countDown.GetComponent<CountDownPanel>().textValue = Label("CountDownText", countDown.transform, null);
            InGameHud(ui.InGamePanel.transform, manager, bases);

            ui.EndGamePanel = Panel("EndGamePanel", canvas, false);
            VictoryDisplay victory = ui.EndGamePanel.AddComponent<VictoryDisplay>();
            victory.RedBackground = Ui("RedBackground", ui.EndGamePanel.transform, typeof(Image));
            victory.GreenBackground = Ui("GreenBackground", ui.EndGamePanel.transform, typeof(Image));
            victory.DrawBackground = Ui("DrawBackground", ui.EndGamePanel.transform, typeof(Image));
            // All three result backgrounds start inactive.
            foreach (GameObject background in new[] { victory.RedBackground, victory.GreenBackground, victory.DrawBackground }) background.SetActive(false);
            victory.playerStatsContent = Ui("PlayerStatsContent", ui.EndGamePanel.transform);
            // The end panel's stat cards are built from the StatCard template.
            victory.playerStatPrefab = UnityPlayer.Template(StatCard);

            // The options, opened with Escape: one MenuManager on each button, as in the menu.
            ui.OptionsPortatives = Panel("OptionsPortatives", canvas, false);
            // The three option buttons sit in a row at x -400, 0 and 400.
            Button backToLobby = MenuButton("BackToLobby", ui.OptionsPortatives.transform, "backToLobby", new Vector2(-400, 300));
            Button controls = MenuButton("Controls", ui.OptionsPortatives.transform, "controls", new Vector2(0, 300));
            Button volume = MenuButton("Volume", ui.OptionsPortatives.transform, "volume", new Vector2(400, 300));
            GameObject controlsPanel = Panel("ControlsPanel", ui.OptionsPortatives.transform, true);
            Label("ControllerText", controlsPanel.transform, "controllerLayout");
            GameObject volumePanel = Panel("VolumePanel", ui.OptionsPortatives.transform, false);
            // The sliders call SetVolumeMusic and SetVolumeVFX by name.
            VolumeSliderObj("MusicSlider", volumePanel.transform, "musicVolume", new Vector2(0, 100), "SetVolumeMusic");
            VolumeSliderObj("EffectsSlider", volumePanel.transform, "effectsVolume", new Vector2(0, -100), "SetVolumeVFX");
            foreach (Button b in new[] { backToLobby, controls, volume })
            {
                MenuManager m = b.gameObject.AddComponent<MenuManager>();
                m.Controls = controlsPanel; m.Volume = volumePanel;
                // Each button's click calls MenuOptions on its own MenuManager. All three managers
                // point at the same two panels.
                b.onClick.AddPersistentListener(m, "MenuOptions");
            }
        }

        /// <summary>The match HUD: scores, goal banner, bases, hold gauge, respawn seconds, skill, markers,
        /// scoreboard, and the spectator's followed name.</summary>
        static void InGameHud(Transform panel, NetworkGameManager manager, NetworkBase[] bases)
        {
            InGameUIManager hud = panel.gameObject.AddComponent<InGameUIManager>();
            hud.playerUI = new List<GameObject>();
            hud.spectatorUI = new List<GameObject>();
            // Team 0's score is named ScoreRed and sits at x -200; team 1's is ScoreBlue at x 200.
            // Both are at y 480, on either side of the match timer.
            for (int team = 0; team < 2; team++)
            {
                Text score = Label(team == 0 ? "ScoreRed" : "ScoreBlue", panel, null);
                score.transform.localPosition = new Vector3(team == 0 ? -200 : 200, 480, 0);
                score.gameObject.AddComponent<DisplayScore>().teamId = team;
            }
            GoalDisplay goal = Obj("GoalDisplay", panel, typeof(AudioSource), typeof(GoalDisplay)).GetComponent<GoalDisplay>();
            goal.textGoal = Label("GoalText", panel, null);
            goal.textGoal.gameObject.AddComponent<Animator>();
            // The goal banner's timerON of 3 equals the 3-second length of the Goal one-shot.
            goal.timerON = 3;
            goal.source = goal.GetComponent<AudioSource>();
            // One icon per base, in the order of the array: x -50 for BaseA and 50 for BaseB, at y
            // 400.
            for (int i = 0; i < bases.Length; i++)
            {
                GameObject icon = Ui(bases[i].name + "Display", panel, typeof(Image), typeof(BaseDisplay));
                icon.transform.localPosition = new Vector3(-50 + 100 * i, 400, 0);
                BaseDisplay baseDisplay = icon.GetComponent<BaseDisplay>();
                baseDisplay.networkBase = bases[i];
                baseDisplay.point = Ui(bases[i].name + "Point", icon.transform, typeof(Image), typeof(Animator));
                baseDisplay.teamRedColor = Color.red;
                baseDisplay.teamBlueColor = Color.blue;
            }
            TimerBallCatch gauge = Ui("BallHoldGauge", panel, typeof(TimerBallCatch)).GetComponent<TimerBallCatch>();
            // The hold gauge has two image halves, left and right. Its red and blue colours are
            // set next.
            gauge.timerPartLeft = Ui("GaugeLeft", gauge.transform, typeof(Image)).GetComponent<Image>();
            gauge.timerPartRight = Ui("GaugeRight", gauge.transform, typeof(Image)).GetComponent<Image>();
            gauge.redTeam = Color.red;
            gauge.blueTeam = Color.blue;
            Label("RespawnSeconds", panel, null).gameObject.AddComponent<TimerRespawnDisplay>();

            // The skill display sits at the lower right of the 1920 × 1080 reference. It goes into
            // the HUD's player list, while the spectated name goes into its spectator list.
            GameObject skill = Ui("SkillHud", panel, typeof(SkillCountdownDisplay));
            skill.transform.localPosition = new Vector3(800, -400, 0);
            SkillCountdownDisplay display = skill.GetComponent<SkillCountdownDisplay>();
            display.imageFill = Ui("SkillFill", skill.transform, typeof(Image)).GetComponent<Image>();
            display.textCount = Label("SkillCount", skill.transform, null);
            display.textInfo = Label("SkillInfo", skill.transform, "skillReady");
            display.imageSkillLeft = Ui("SkillIconLeft", skill.transform, typeof(Image)).GetComponent<Image>();
            display.imageSkillRight = Ui("SkillIconRight", skill.transform, typeof(Image)).GetComponent<Image>();
            display.actifBasketball = new Sprite { name = "ActifBasketball" };
            display.actifFootball = new Sprite { name = "ActifFootball" };
            display.actifRugby = new Sprite { name = "ActifRugby" };
            hud.playerUI.Add(skill);

            GameObject ballMarker = Ui("BallIndicator", panel, typeof(Image), typeof(IndicatorBall));
            hud.footballIndicator = Ui("AllyIndicator", panel, typeof(Image), typeof(IndicatorPlayer)).GetComponent<IndicatorPlayer>();
            // The ball marker and the ally marker share one set of settings: screen bounds 50,
            // distances 5 to 40, offsets 1 to 3 up, and shown when off screen.
            foreach (IndicatorHUD marker in new IndicatorHUD[] { ballMarker.GetComponent<IndicatorBall>(), hud.footballIndicator })
            {
                marker.screenBounds = new Vector2(50, 50);
                marker.distanceMin = 5;
                marker.distanceMax = 40;
                marker.offsetMin = new Vector3(0, 1, 0);
                marker.offsetMax = new Vector3(0, 3, 0);
                marker.visibleOutside = true;
            }
            // Only the ally marker gets a maximum scale.
            hud.footballIndicator.scaleMax = Vector3.one * 1.3f;

            DisplayPlayerInfo board = Ui("Scoreboard", panel, typeof(DisplayPlayerInfo)).GetComponent<DisplayPlayerInfo>();
            board.topBoard = Ui("ScoreboardTop", board.transform);
            board.background = Ui("ScoreboardBackground", board.transform, typeof(Image));
            board.teamList = Ui("ScoreboardTeams", board.transform);
            // Index 0 holds the red team's rows and index 1 the blue team's, as with the score
            // labels.
            board.teamContent = new[] { Ui("TeamRedRows", board.teamList.transform), Ui("TeamBlueRows", board.teamList.transform) };
            board.playerInfoPrefab = UnityPlayer.Template(() =>
            {
                GameObject row = Ui("PlayerInfo", null, typeof(PlayerInfo));
                PlayerInfo info = row.GetComponent<PlayerInfo>();
                info.labbelName = Label("InfoName", row.transform, null);
                info.labbelSport = Label("InfoSport", row.transform, null);
                info.labbelGoal = Label("InfoGoals", row.transform, null);
                info.labbelPing = Label("InfoPing", row.transform, null);
                return row;
            });

            GameObject spectated = Label("SpectatedName", panel, null).gameObject;
            spectated.AddComponent<NamePlayerSpectate>();
            // The spectated name starts hidden.
            spectated.SetActive(false);
            hud.spectatorUI.Add(spectated);
        }

        /// <summary>
        /// The timer text is a label with a TimerDisplay: feedback from 5 seconds left, growing
        /// from scale 1 to 1.5, in red.
        /// </summary>
        static void TimerText(string name, Transform parent, Vector2 position)
        {
            Text text = Label(name, parent, null);
            text.transform.localPosition = position;
            TimerDisplay timer = text.gameObject.AddComponent<TimerDisplay>();
            timer.feedBack = true;
            timer.secondsFeedBackBegin = 5;
            timer.scaleMin = Vector3.one;
            timer.scaleMax = Vector3.one * 1.5f;
            timer.colorFeedBack = Color.red;
        }

        /// <summary>
        /// The order here fixes each sport's index everywhere below. Button i gets TypeSports value
        /// i + 1, and its skill text key comes from the same index.
        /// </summary>
        static readonly string[] SportNames = { "Basketball", "Football", "Rugby" };

        /// <summary>
        /// With withNone, the four icons are NoSport, BasketballIcon, FootballIcon and RugbyIcon,
        /// so sport i sits at index i + 1, the same number its button gets. Without it, the three
        /// sports start at index 0. Selection cards use the first layout, stat cards the second.
        /// </summary>
        static Sprite[] SportIcons(bool withNone)
        {
            var icons = new Sprite[withNone ? 4 : 3];
            for (int i = 0; i < icons.Length; i++) icons[i] = new Sprite { name = withNone && i == 0 ? "NoSport" : SportNames[i - (withNone ? 1 : 0)] + "Icon" };
            return icons;
        }

        /// <summary>
        /// Sets selected, highlighted and disabled scales only. Unlike the ready toggle, no pressed
        /// scale is given.
        /// </summary>
        static AnimButtonScale Scaled(GameObject go)
        {
            AnimButtonScale anim = go.AddComponent<AnimButtonScale>();
            anim.scaleSelected = Vector3.one * 1.2f;
            anim.scaleHighlighted = Vector3.one * 1.1f;
            anim.scaleDisable = Vector3.one * 0.8f;
            return anim;
        }

        /// <summary>The sport buttons with their skill info on hover, the character buttons and the players' cards.</summary>
        static void SelectionPanel(GameObject panel)
        {
            SelectionAbilitesPanel abilities = panel.AddComponent<SelectionAbilitesPanel>();
            abilities.playerChoice = Ui("PlayerChoice", panel.transform);
            abilities.playersInfoContent = Ui("PlayersInfoContent", panel.transform);
            // The players' cards column sits at x -600.
            abilities.playersInfoContent.transform.localPosition = new Vector3(-600, 0, 0);
            abilities.spectatorInfoContent = Ui("SpectatorInfoContent", panel.transform);
            abilities.prefabsPlayerSelectionInfo = UnityPlayer.Template(() =>
            {
                GameObject card = Ui("PlayerSelectionInfo", null, typeof(Animator), typeof(PlayerSelectionInfo));
                PlayerSelectionInfo info = card.GetComponent<PlayerSelectionInfo>();
                info.nameLabel = Label("PlayerNameText", card.transform, null);
                info.imageSport = Ui("SportIcon", card.transform, typeof(Image)).GetComponent<Image>();
                info.imagePlayer = Ui("PlayerPreview", card.transform, typeof(RawImage)).GetComponent<RawImage>();
                info.icons = SportIcons(true);
                return card;
            });

            GameObject sports = Ui("SportChoice", abilities.playerChoice.transform, typeof(SportChoice));
            SportChoice choice = sports.GetComponent<SportChoice>();
            for (int i = 0; i < 3; i++)
            {
                GameObject go = Ui(SportNames[i] + "Sport", sports.transform);
                // The three sports stand in a row at x -200, 0 and 200, at y 200. Each container
                // gets the scale animation.
                go.transform.localPosition = new Vector3(-200 + 200 * i, 200, 0);
                Scaled(go);
                Button button = MenuButton(SportNames[i] + "Button", go.transform, SportNames[i].ToLowerInvariant() + "Class", Vector2.zero);
                SportButton sport = go.AddComponent<SportButton>();
                sport.typeSports = (PlayerManager.TypeSports)(i + 1);
                // The sport's icon is the button's own Image.
                sport.iconSport = button.GetComponent<Image>();
                sport.colorTeamate = Color.grey;
                sport.colorLocalPlayer = Color.yellow;
                Skill_Menu skillMenu = go.AddComponent<Skill_Menu>();
                skillMenu.skillsToShow = Panel(SportNames[i] + "SkillInfo", go.transform, false);
                Label(SportNames[i] + "SkillInfoText", skillMenu.skillsToShow.transform, new[] { "basketSkill", "footballSkill", "rugbySkill" }[i]);
                EventTrigger trigger = button.gameObject.AddComponent<EventTrigger>();
                // Pointer enter on the button calls ShowSkillInfo and pointer exit calls
                // HideSkillInfo, on the sport's Skill_Menu.
                foreach (var (id, method) in new[] { (EventTriggerType.PointerEnter, "ShowSkillInfo"), (EventTriggerType.PointerExit, "HideSkillInfo") })
                {
                    var entry = new EventTrigger.Entry { eventID = id };
                    entry.callback.AddPersistentListener(skillMenu, method);
                    trigger.triggers.Add(entry);
                }
            }
            choice.nameSport = Label("SportName", sports.transform, null);
            choice.descriptionSport = Label("SportDescription", sports.transform, null);

            // The buttons' scalers start before the choice that selects one of them.
            Button man = MenuButton("ManButton", abilities.playerChoice.transform, "man", new Vector2(-150, -300));
            Button woman = MenuButton("WomanButton", abilities.playerChoice.transform, "woman", new Vector2(150, -300));
            Scaled(man.gameObject);
            Scaled(woman.gameObject);
            // The character choice is created after both buttons and their scalers exist, and is
            // then handed both buttons.
            CharacterChoice character = Ui("CharacterChoice", abilities.playerChoice.transform, typeof(CharacterChoice)).GetComponent<CharacterChoice>();
            character.ManButton = man;
            character.WomanButton = woman;
        }

        static GameObject StatCard()
        {
            GameObject card = Ui("StatPlayer", null, typeof(StatPlayer));
            // The card's appearing clip ends by setting endAnim, which lets the next card appear.
            card.AddComponent<Animator>().AddAnimatedField("Appear", go => go.GetComponent<StatPlayer>().endAnim = true, 1f);
            // Each stat card shows name, goals, tackles, bases charged, sport icon and a preview
            // image.
            StatPlayer stat = card.GetComponent<StatPlayer>();
            stat.playerName = Label("StatName", card.transform, null);
            stat.goal = Label("StatGoals", card.transform, null);
            stat.tacklehit = Label("StatTackles", card.transform, null);
            stat.basesCharged = Label("StatBases", card.transform, null);
            stat.imageSport = Ui("StatSportIcon", card.transform, typeof(Image)).GetComponent<Image>();
            stat.imagePlayer = Ui("StatPreview", card.transform, typeof(RawImage)).GetComponent<RawImage>();
            // Stat cards use the three-sport icon list with no empty entry.
            stat.icons = SportIcons(false);
            return card;
        }

        /// <summary>A character preview: its own camera filming one of the four team models.</summary>
        static GameObject PreviewPrefab()
        {
            // The preview root holds the character's position 3 ahead, a background plane and its
            // own camera.
            GameObject go = Obj("PreviewChar", null, typeof(PreviewChar));
            PreviewChar preview = go.GetComponent<PreviewChar>();
            preview.posChar = Point("PosChar", new Vector3(0, 0, 3), go.transform);
            preview.planeBackGround = Obj("Background", go.transform, typeof(MeshRenderer));
            preview.cam = Obj("PreviewCamera", go.transform, typeof(Camera)).GetComponent<Camera>();
            preview.redMaterial = new Material((Shader)null) { name = "Red" };
            preview.greenMaterial = new Material((Shader)null) { name = "Green" };
            // Each of the four models is its own template carrying only an Animator.
            GameObject Model(string name) => UnityPlayer.Template(() => Obj(name, null, typeof(Animator)));
            preview.redMan = Model("RedMan");
            preview.greenMan = Model("GreenMan");
            preview.redWoman = Model("RedWoman");
            preview.greenWoman = Model("GreenWoman");
            return go;
        }

        /// <summary>A match player: the sports man with its animator, sounds, team colours, mesh and camera rigs.</summary>
        static GameObject SportsManPrefab(bool woman)
        {
            // The root is tagged "Player" and carries a CharacterController and a separate
            // CapsuleCollider.
            GameObject go = Obj("NetworkPlayerCam", null, typeof(PhotonView), typeof(CharacterController), typeof(CapsuleCollider));
            go.tag = "Player";
            CharacterController cc = go.GetComponent<CharacterController>();
            // Centre 1.3 and height 2.6 make the controller span y 0 to 2.6, from the feet at the
            // root.
            cc.center = new Vector3(0, 1.3f, 0);
            cc.height = 2.6f;
            CapsuleCollider body = go.GetComponent<CapsuleCollider>();
            // The trigger capsule shares the controller's centre and height but has radius 1.2.
            body.isTrigger = true;
            body.center = cc.center;
            body.radius = 1.2f;
            body.height = 2.6f;
            UnitAnimator(go);
            go.AddComponent<PlayerManager>();
            go.AddComponent<SoundPlayer>().soundName = PlayerSounds;

            // The team colours need the clothes, the red and blue materials and an X-ray mesh, all
            // set below.
            TeamColor colors = go.AddComponent<TeamColor>();
            GameObject mesh = Obj("PlayerMesh", go.transform);
            string[] parts = { "Skin", "Pants", "Top" };
            colors.clothes = new GameObject[parts.Length];
            for (int i = 0; i < parts.Length; i++) colors.clothes[i] = Obj(parts[i], mesh.transform, typeof(SkinnedMeshRenderer));
            // The material arrays line up with the clothes by index, so clothes[1] is Pants with
            // RedPants and BluePants.
            colors.redTeamClothes = Array.ConvertAll(parts, p => new Material((Shader)null) { name = "Red" + p });
            colors.blueTeamClothes = Array.ConvertAll(parts, p => new Material((Shader)null) { name = "Blue" + p });
            colors.XrayVisibleMesh = Obj("XrayMesh", mesh.transform, typeof(SkinnedMeshRenderer));
            colors.XrayVisibleMesh.layer = LayerMask.NameToLayer("Xray-able");
            // The X-ray mesh gets six materials for the woman and four for the man.
            Material[] xray = new Material[woman ? 6 : 4];
            for (int i = 0; i < xray.Length; i++) xray[i] = new Material((Shader)null) { name = "Xray" + i };
            colors.XrayVisibleMesh.GetComponent<SkinnedMeshRenderer>().materials = xray;

            SportsMan man = go.AddComponent<SportsMan>();
            man.playerMesh = mesh;
            // The ball anchor is 1.45 up and 0.8 ahead; the player centre matches the controller's
            // centre at 1.3.
            man.ballPositionOnPlayer = Point("BallAnchor", new Vector3(0, 1.45f, 0.8f), go.transform).gameObject;
            man.playerCenter = Point("PlayerCenter", new Vector3(0, 1.3f, 0), go.transform);
            man.vcamFreeLook = Obj("VcamFreeLook", go.transform, typeof(CinemachineVirtualCamera), typeof(CinemachinePOV));
            man.camLockBall = Obj("VcamBallLock", go.transform, typeof(CinemachineVirtualCamera));
            foreach (GameObject rig in new[] { man.vcamFreeLook, man.camLockBall })
            {
                // Both camera rigs start 3 up and 6 behind, following the root.
                rig.transform.localPosition = new Vector3(0, 3, -6);
                rig.GetComponent<CinemachineVirtualCamera>().Follow = go.transform;
            }
            man.targetAim = Obj("TargetAim", go.transform);
            TargetDirectionHelp arrow = Obj("BallArrow", go.transform, typeof(MeshRenderer), typeof(TargetDirectionHelp)).GetComponent<TargetDirectionHelp>();
            arrow.reference = go.transform;
            // The ball arrow is placed relative to the root: radius 3, height 0.5.
            arrow.radius = 3;
            arrow.height = 0.5f;
            // The 3D name floats 3 up; the skill-use icon sits above it at 3.6.
            Obj("PlayerName3D", go.transform, typeof(TextMesh), typeof(MeshRenderer), typeof(PlayerName3D)).transform.localPosition = new Vector3(0, 3, 0);
            DisplaySkillUse skillUse = Obj("SkillUseIcon", go.transform, typeof(SpriteRenderer), typeof(DisplaySkillUse)).GetComponent<DisplaySkillUse>();
            skillUse.transform.localPosition = new Vector3(0, 3.6f, 0);
            skillUse.bask = new Sprite { name = "BasketballUse" };
            skillUse.foot = new Sprite { name = "FootballUse" };
            skillUse.rugb = new Sprite { name = "RugbyUse" };
            man.prefabsBasketballPlayer = Effect("BasketballAura");
            man.speedShield = Effect("RugbyShield");
            // The football catch sphere is a template: a trigger with radius 3 carrying a
            // SkillCollider.
            man.footballColliderPrefabs = UnityPlayer.Template(() =>
            {
                GameObject sphere = Obj("FootballCatchSphere", null, typeof(SphereCollider), typeof(SkillCollider));
                sphere.GetComponent<SphereCollider>().isTrigger = true;
                sphere.GetComponent<SphereCollider>().radius = 3;
                return sphere;
            });
            GameObject aim = Obj("AimMarker", go.transform, typeof(AimMovementSportsMAn));
            aim.GetComponent<AimMovementSportsMAn>().player = man;
            // The aim marker is given the player and the free-look rig.
            aim.GetComponent<AimMovementSportsMAn>().RaltatoCameraNul = man.vcamFreeLook;
            JumpPoussiere jumpDust = go.AddComponent<JumpPoussiere>();
            // Both jump particle systems are children of the root, passed to Set with the members'
            // names.
            Set(jumpDust, "poupou", Obj("JumpDust", go.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            Set(jumpDust, "poupou2", Obj("JumpDustCloud", go.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            // The event fires 0.05 seconds into the "jumped" clip and calls FonctionJumpFX.
            go.GetComponent<Animator>().AddAnimationEvent("jumped", "FonctionJumpFX", 0.05f);
            GameObject slideDust = Obj("SlideDust", go.transform, typeof(SLidePoussiere));
            Obj("SlideDustParticles", slideDust.transform, typeof(ParticleSystem));
            // The slope values are set through Set by name: force 5 and ray length 1.5.
            Set(man, "slopeForce", 5f);
            Set(man, "slopeForceRayLength", 1.5f);
            return go;
        }

        static GameObject BallPrefab()
        {
            // SphereCollider is listed twice, so the ball gets two of them.
            GameObject go = Obj("Ball", null, typeof(PhotonView), typeof(Rigidbody), typeof(SphereCollider), typeof(SphereCollider), typeof(NetworkBall), typeof(OfflineBall));
            go.tag = "Ball";
            SphereCollider[] colliders = go.GetComponents<SphereCollider>();
            // The first sphere is a trigger of radius 0.6, twice the 0.3 radius of the second,
            // solid one, so it reaches beyond the ball's body.
            colliders[0].isTrigger = true;
            colliders[0].radius = 0.6f;
            colliders[1].radius = 0.3f;
            NetworkBall ball = go.GetComponent<NetworkBall>();
            ball.impactTrajectory = Obj("ImpactMarker", go.transform);
            ball.line = Obj("PathLine", go.transform, typeof(LineRenderer)).GetComponent<LineRenderer>();
            ball.debugPath = true;
            OfflineBall fx = go.GetComponent<OfflineBall>();
            fx.chargingParticles = Obj("ChargingParticles", go.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            fx.forceShield = Obj("ForceShield", go.transform);
            // The force shield starts hidden.
            fx.forceShield.SetActive(false);
            fx.trailSystem = Obj("Trail", go.transform);
            // Both team gradients are new, default gradients.
            fx.redTeamGradient = new Gradient();
            fx.blueTeamGradient = new Gradient();
            return go;
        }
    }
}
