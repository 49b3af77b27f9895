// The tutorial scene (2): a course along +z seen by a fixed camera. Lane x = 0: the ball, the
// charging base and the goal; lane x = 12: the slide, jump and basics zones, the door, and beyond it
// the AI's area. A bumper and a ride wall stand to the left. The AI spawns from a template.
using System;
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        public static readonly string[] PlayerSounds =
        {
            "event:/Player/Slide", "event:/Player/Step1", "event:/Player/Step2", "event:/Player/Goal", "event:/Player/Beacon",
            "event:/Player/UltRugby", "event:/Player/ReadyForUlt", "event:/Player/Tackle", "event:/Player/UltBasket", "event:/Player/SpawnBall",
            "event:/Player/LaunchBall", "event:/Player/Victory", "event:/Player/UltFootball", "event:/Player/WallRide", "event:/Player/Death",
            "event:/Player/Tackled",
        };

        public static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, bool trigger, string tag = "Untagged")
        {
            GameObject go = Obj(name, parent, typeof(BoxCollider));
            go.transform.position = position;
            go.tag = tag;
            BoxCollider box = go.GetComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            return go;
        }

        static Transform Point(string name, Vector3 position, Transform parent = null)
        {
            GameObject go = Obj(name, parent);
            if (parent == null) go.transform.position = position; else go.transform.localPosition = position;
            return go.transform;
        }

        /// <summary>A unit's animator with the clips' animation events.</summary>
        public static Animator UnitAnimator(GameObject unit)
        {
            Animator anim = unit.AddComponent<Animator>();
            anim.AddAnimationEvent("jumped", "IsLandingEnd", 0.8f);
            anim.AddAnimationEvent("tackle", "IsTackleEnd", 0.4f);
            anim.AddAnimationEvent("isSliding", "IsSlidingEnd", 0.6f);
            anim.AddAnimationEvent("dodgeRight", "IsDodgingRightEnd", 0.4f);
            anim.AddAnimationEvent("dodgeLeft", "IsDodgingLeftEnd", 0.4f);
            anim.AddAnimationEvent("Shoot", "IsShootingEnd", 0.3f);
            anim.AddAnimationEvent("tackleRugbyman", "IsTackleRugbymanEnd", 0.8f);
            anim.AddAnimationEvent("getTackled", "SetEndStun", 1.5f);
            return anim;
        }

        static GameObject Effect(string name) => UnityPlayer.Template(() => Obj(name));

        static void TutoScene()
        {
            Camera camera = MainCamera();
            camera.transform.position = new Vector3(0, 4, -8);
            camera.gameObject.AddComponent<CameraListner>();
            GameObject ambiance = Obj("TutoAmbiance", null, typeof(SoundAmbianceTuto));
            ambiance.GetComponent<SoundAmbianceTuto>().soundName = new[] { "event:/Ambiance/Tuto" };
            Set(ambiance.GetComponent<SoundAmbianceTuto>(), "gameObject", ambiance);
            Obj("DoorSound", null, typeof(SoundDoor)).GetComponent<SoundDoor>().soundName = new[] { "event:/Tuto/Door" };

            GameObject ground = Box("Ground", null, new Vector3(0, -0.5f, 30), new Vector3(120, 1, 140), false, "Ground");
            ground.layer = LayerMask.NameToLayer("Terrain");

            // The ball first, the base before the player, the player before the goal: the order in
            // which their trigger messages go.
            Transform respawn1 = Point("BallRespawn1", new Vector3(0, 1, 14));
            Transform respawn2 = Point("BallRespawn2", new Vector3(12, 1, 42));
            GameObject ballGo = Obj("Ball", null, typeof(Rigidbody), typeof(SphereCollider), typeof(SphereCollider), typeof(Bounce), typeof(Tuto_Ball_FX));
            ballGo.tag = "Ball";
            ballGo.transform.position = respawn1.position;
            SphereCollider[] ballColliders = ballGo.GetComponents<SphereCollider>();
            ballColliders[0].isTrigger = true;
            ballColliders[0].radius = 0.6f;
            ballColliders[1].radius = 0.3f;
            Bounce bounce = ballGo.GetComponent<Bounce>();
            bounce.physicsCollider = ballColliders[1];
            bounce.ball = ballGo.GetComponent<Rigidbody>();
            bounce.line = Obj("PathLine", ballGo.transform, typeof(LineRenderer)).GetComponent<LineRenderer>();
            bounce.impactTrajectory = Obj("ImpactMarker", ballGo.transform);
            bounce.debugPath = true;
            Set(bounce, "ballRespawnFirstPart", respawn1);
            Set(bounce, "ballRespawnSecondPart", respawn2);
            Set(bounce, "pointBall", Obj("PointBall", ballGo.transform));
            Tuto_Ball_FX ballFx = ballGo.GetComponent<Tuto_Ball_FX>();
            ballFx.chargingParticles = Obj("ChargingParticles", ballGo.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            ballFx.forceShield = Obj("ForceShield", ballGo.transform);
            ballFx.trailSystem = Obj("Trail", ballGo.transform);
            ballFx.redTeamGradient = new Gradient();
            ballFx.blueTeamGradient = new Gradient();

            GameObject baseGo = Box("ChargingBase", null, new Vector3(0, 1.5f, 24), new Vector3(6, 3, 2), true, "Base");
            Obj("BaseAnimator", baseGo.transform, typeof(Animator));
            GameObject baseLight = Obj("BaseLight", baseGo.transform, typeof(Light));
            GoalCollider chargingBase = baseGo.AddComponent<GoalCollider>();
            chargingBase.lightSystem = baseLight;
            baseGo.AddComponent<Tuto_Base_FX>();

            GameObject playerGo = TutoPlayer("Player", Vector3.zero, ballGo, chargingBase, camera);
            AimMovement aimMarker = Obj("AimMarker", null, typeof(AimMovement)).GetComponent<AimMovement>();
            aimMarker.player = playerGo.GetComponent<PlayerTuto>();
            aimMarker.RaltatoCameraNul = playerGo.GetComponent<PlayerTuto>().vcamFreeLook;
            // The sport variants of the player, kept inactive beside it.
            foreach (var (name, sport) in new[] { ("PlayerBasketball", typeof(BasketballPlayer_Offline)), ("PlayerFootball", typeof(FootballPlayer_Offline)), ("PlayerRugby", typeof(RugbymanPlayer_Offline)) })
            {
                GameObject variant = TutoPlayer(name, new Vector3(-6, 0, 0), ballGo, chargingBase, camera);
                PlayerTuto variantPlayer = variant.GetComponent<PlayerTuto>();
                variantPlayer.vcamFreeLook.transform.SetParent(variant.transform);
                variantPlayer.cam.transform.SetParent(variant.transform);
                variantPlayer.targetAim.transform.SetParent(variant.transform);
                variant.AddComponent(sport);
                variant.SetActive(false);
            }

            GameObject goal = Box("Goal", null, new Vector3(0, 2, 38), new Vector3(10, 4, 2), true, "Goal");
            goal.AddComponent<GoalTuto>().baseLightSystem = baseLight;

            // The AI's waypoints and template.
            Transform targetGoal = Point("AITargetGoal", goal.transform.position);
            Transform goalPoint = Point("AIGoalPoint", new Vector3(0, 0, 32));
            Transform baseCharge = Point("AIBaseCharge", new Vector3(0, 0, 24));
            Transform platform = Point("AIPlatform", new Vector3(4, 0, 28));
            Transform waitPoint = Point("AIWaitPoint", new Vector3(12, 0, 44));
            Transform spawnAi = Point("AISpawn", new Vector3(12, 0, 46));
            GameObject linkGo = Obj("JumpLink", null, typeof(OffMeshLink));
            linkGo.GetComponent<OffMeshLink>().startTransform = Point("LinkStart", new Vector3(-30, 0, 60));
            linkGo.GetComponent<OffMeshLink>().endTransform = Point("LinkEnd", new Vector3(-30, 2, 64));
            GameObject aiTemplate = UnityPlayer.Template(() =>
            {
                GameObject ai = Obj("AI", null, typeof(CharacterController));
                ai.tag = "AI";
                UnitAnimator(ai);
                ai.AddComponent<NavMeshAgent>();
                AiAgent agent = ai.AddComponent<AiAgent>();
                agent.ball = ballGo;
                agent.ballPositionOnPlayer = Point("AIBallAnchor", new Vector3(0, 1.2f, 0.8f), ai.transform).gameObject;
                agent.center = Point("AICenter", new Vector3(0, 1.3f, 0), ai.transform);
                agent.linkEnd = linkGo.GetComponent<OffMeshLink>().endTransform;
                Set(agent, "targetGoal", targetGoal);
                Set(agent, "goalPoint", goalPoint);
                Set(agent, "targetBaseCharge", baseCharge);
                Set(agent, "rightPlateformGoal", platform);
                Set(agent, "nextWaitPoint", waitPoint);
                CharacterController cc = ai.GetComponent<CharacterController>();
                cc.center = new Vector3(0, 1.3f, 0);
                cc.height = 2.6f;
                return ai;
            });

            // The zones and the course.
            TutorialsManager tuto = Obj("TutorialsManager", null, typeof(TutorialsManager)).GetComponent<TutorialsManager>();
            Zone("ZoneBall", new Vector3(0, 1, 8), "tutoBall", tuto);
            Zone("ZoneSlide", new Vector3(12, 1, 4), "tutoSlide", tuto);
            Zone("ZoneJump", new Vector3(12, 1, 12), "tutoJump", tuto);
            GameObject jump = Box("JumpTarget", null, new Vector3(12, 4, 16), new Vector3(6, 1, 2), true);
            jump.AddComponent<JumpCollider>().tutorialManager = tuto;
            jump.GetComponent<JumpCollider>().player = playerGo;
            jump.SetActive(false);
            Zone("ZoneCheckBasics", new Vector3(12, 1, 22), "tutoCheckBasics", tuto);
            RespawnZone("ZoneBasicsRespawn", new Vector3(12, 1, 26), "zoneBasics", bounce);
            GameObject door = Box("Door", null, new Vector3(12, 2, 29), new Vector3(10, 4, 1), false);
            RespawnZone("ZoneAIRespawn", new Vector3(12, 1, 32), "zoneIA", bounce);
            Zone("ZoneEnemy", new Vector3(12, 1, 36), "tutoEnemy", tuto);
            GameObject bumper = Box("Bumper", null, new Vector3(-15, 0.5f, 10), new Vector3(3, 1, 3), true);
            bumper.AddComponent<Bumper>();
            Box("OutsideFar", null, new Vector3(0, 5, 50), new Vector3(120, 10, 8), true, "Outside");
            Box("Gap", null, new Vector3(-15, 0.5f, 30), new Vector3(6, 1, 6), true, "Gap");
            Box("RideWall", null, new Vector3(-30, 3, 20), new Vector3(1, 6, 30), false, "WallRide");

            // The HUD.
            Transform canvas = Canvas("TutoCanvas", camera);
            CanvasScaler scaler = canvas.gameObject.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1920, 1080);
            GameObject panel = Ui("TutoPanel", canvas);
            tuto.panel = panel;
            tuto.currentTutoText = Label("TutoText", panel.transform, null);
            tuto.toCompleteText = Label("ToCompleteText", panel.transform, null);
            tuto.timerText = Label("TimerText", canvas, null);
            tuto.ball = bounce;
            tuto.doorToOpen = door;
            tuto.AiPrefab = aiTemplate;
            tuto.SpawnAi = spawnAi;
            tuto.jumpCollider = jump.GetComponent<JumpCollider>();
            tuto.goalCollider = chargingBase;
            tuto.chargingBase = chargingBase;
            tuto.Hologram = Obj("Hologram");
            GameObject indicator = Ui("BallIndicator", canvas, typeof(Image), typeof(IndicatorBallOffline));
            IndicatorBallOffline ind = indicator.GetComponent<IndicatorBallOffline>();
            ind.screenBounds = new Vector2(50, 50);
            ind.distanceMin = 5;
            ind.distanceMax = 40;
            ind.offsetMin = new Vector3(0, 1, 0);
            ind.offsetMax = new Vector3(0, 3, 0);
            TutoHud(canvas, playerGo, tuto);
        }

        static void Zone(string name, Vector3 position, string tutoToSet, TutorialsManager tuto)
        {
            ZoneTutoObjectives zone = Box(name, null, position, new Vector3(10, 2, 1), true).AddComponent<ZoneTutoObjectives>();
            zone.tutorialManager = tuto;
            zone.tutoToSet = tutoToSet;
        }

        static void RespawnZone(string name, Vector3 position, string zoneName, Bounce bounce)
        {
            ZoneTutoBallRespawn zone = Box(name, null, position, new Vector3(10, 2, 1), true).AddComponent<ZoneTutoBallRespawn>();
            zone.ballBounce = bounce;
            zone.zoneName = zoneName;
        }

        /// <summary>The tutorial's player: the controller, its animator, camera rigs and anchors.</summary>
        public static GameObject TutoPlayer(string name, Vector3 position, GameObject ball, GoalCollider chargingBase, Camera camera)
        {
            GameObject go = Obj(name, null, typeof(CharacterController));
            go.tag = "Player";
            go.transform.position = position;
            CharacterController cc = go.GetComponent<CharacterController>();
            cc.center = new Vector3(0, 1.3f, 0);
            cc.height = 2.6f;
            UnitAnimator(go);
            go.AddComponent<PlayerManager>();
            PlayerTuto player = go.AddComponent<PlayerTuto>();
            go.AddComponent<SoundPlayer>().soundName = PlayerSounds;
            SphereCollider catchSphere = go.AddComponent<SphereCollider>();
            catchSphere.isTrigger = true;
            catchSphere.radius = 3;
            catchSphere.enabled = false;
            player.colliderForFootballSkill = catchSphere;
            player.ball = ball;
            player.ballPositionOnPlayer = Point("BallAnchor", new Vector3(0, 1.45f, 0.8f), go.transform).gameObject;
            player.playerCenter = Point("PlayerCenter", new Vector3(0, 1.3f, 0), go.transform);
            player.targetAim = Obj("TargetAim");
            player.chargingBase = chargingBase;
            Set(player, "respawnPoint", Point("PlayerRespawn", position).gameObject);
            Set(player, "slopeForce", 5f);
            Set(player, "slopeForceRayLength", 1.5f);
            // Both rigs follow the player from behind and above; the ball-lock rig waits inactive.
            GameObject freeLook = Obj("VcamFreeLook", null, typeof(CinemachineVirtualCamera), typeof(CinemachinePOV));
            player.vcamFreeLook = freeLook;
            player.cam = Obj("VcamBallLock", null, typeof(CinemachineVirtualCamera));
            foreach (GameObject rig in new[] { freeLook, player.cam })
            {
                rig.transform.position = position + new Vector3(0, 3, -6);
                rig.GetComponent<CinemachineVirtualCamera>().Follow = go.transform;
            }
            player.cam.SetActive(false);
            player.prefabsBasketballPlayer = Effect("BasketballAura");
            player.prefabsFootballer = Effect("FootballAura");
            player.prefabsRugbyMan = Effect("RugbyShield");
            return go;
        }

        /// <summary>The skill HUD, the class panel and the free try's score.</summary>
        static void TutoHud(Transform canvas, GameObject player, TutorialsManager tuto)
        {
            GameObject scoreGo = Obj("Score", null, typeof(Score));
            GameObject scorePanel = Ui("ScorePanel", canvas);
            Label("ScoreAI", scorePanel.transform, null);
            Label("ScorePlayer", scorePanel.transform, null);
            GameObject end = Panel("EndPanel", canvas, false);
            Label("EndText", end.transform, null);
            Score score = scoreGo.GetComponent<Score>();
            Set(score, "score", scorePanel);
            Set(score, "panelEndGame", end);
            MenuButton("ReturnInGame", end.transform, "returnInGame", new Vector2(-200, -200), (score, "ReturnInGame"));
            MenuButton("BackToMenu", end.transform, "backToMenu", new Vector2(200, -200), (score, "BackToMenu"));

            GameObject hud = Ui("SkillHud", canvas, typeof(SkillCountdownDisplayOffline));
            SkillCountdownDisplayOffline display = hud.GetComponent<SkillCountdownDisplayOffline>();
            display.childRoot = Ui("SkillHudRoot", hud.transform);
            display.imageFill = Ui("SkillFill", display.childRoot.transform, typeof(Image)).GetComponent<Image>();
            display.textCount = Label("SkillCount", display.childRoot.transform, null);
            display.textInfo = Label("SkillInfo", display.childRoot.transform, "skillReady");
            display.imageSkillLeft = Ui("SkillIconLeft", display.childRoot.transform, typeof(Image)).GetComponent<Image>();
            display.imageSkillRight = Ui("SkillIconRight", display.childRoot.transform, typeof(Image)).GetComponent<Image>();
            display.actifBasketball = new Sprite { name = "ActifBasketball" };
            display.actifFootball = new Sprite { name = "ActifFootball" };
            display.actifRugby = new Sprite { name = "ActifRugby" };

            GameObject info = Obj("SkillInfoPanel", null, typeof(UiInfoPlayerSkills));
            UiInfoPlayerSkills ui = info.GetComponent<UiInfoPlayerSkills>();
            ui.player = player;
            ui.txtTimerCooldownActif = Label("SkillTimer", canvas, null);
            ui.pointStateActif = Ui("SkillState", canvas, typeof(Image)).GetComponent<Image>();
            GameObject classes = Panel("ClassPanel", canvas, false);
            ui.panelSelectionClass = classes;
            string[] names = { "Basketball", "Football", "Rugby" };
            ui.buttonSkills = new Button[3];
            ui.panelSkillExplain = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                int index = i;
                ui.buttonSkills[i] = MenuButton(names[i] + "Class", classes.transform, names[i].ToLowerInvariant() + "Class", new Vector2(-400 + 400 * i, 0));
                ui.buttonSkills[i].onClick.AddListener(() => ui.SkillSelection(index));
                ui.panelSkillExplain[i] = Panel(names[i] + "Explain", classes.transform, false);
                Label(names[i] + "ExplainText", ui.panelSkillExplain[i].transform, new[] { "basketSkill", "footballSkill", "rugbySkill" }[i]);
            }
        }
    }
}
