// The camera and light effects that the menu and the maps share, and the Sandbox scene (6): the
// prototype movers, each on an object of its own, a dusty ball and a decor that gets its mesh
// colliders from a button.
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>Bloom and depth post effects on the camera, and the sun that feeds the shaders its direction.</summary>
        static void CameraEffects(Camera camera)
        {
            // The blur and contrast shaders are looked up by name; Shader.Find returns null for a
            // name it cannot find.
            BloomFX bloom = camera.gameObject.AddComponent<BloomFX>();
            bloom.FXShaderFlouX = Shader.Find("Hidden/BlurX");
            bloom.FXShaderFlouY = Shader.Find("Hidden/BlurY");
            bloom.FXShaderContrast = Shader.Find("Hidden/Contrast");
            camera.gameObject.AddComponent<DepthFX>().FXShader = Shader.Find("Hidden/Depth");
            GameObject sun = Obj("Sun", null, typeof(Light));
            // The sun's pitch is 50 degrees and its yaw -30, so its light slants down onto the
            // scene.
            sun.transform.rotation = Quaternion.Euler(50, -30, 0);
            sun.GetComponent<Light>().type = LightType.Directional;
            Set(sun.AddComponent<DirectionalLightShader>(), "dirLight", sun.GetComponent<Light>());
        }

        /// <summary>A mesh whose material dissolves in: IsVisible once a camera sees it, TestShader at once.</summary>
        static GameObject Dissolving(string name, Vector3 position, System.Type effect)
        {
            GameObject go = Obj(name, null, typeof(MeshRenderer));
            go.transform.position = position;
            // The material gets a new Custom/Dissolve material instance per call, so dissolving
            // objects never share one.
            Material material = new Material(Shader.Find("Custom/Dissolve"));
            // The dissolve starts at 1, and the component added below takes it from there.
            material.SetFloat("_DissolveAmount", 1);
            go.GetComponent<MeshRenderer>().material = material;
            // The layer is looked up by its name, Xray-able.
            go.layer = LayerMask.NameToLayer("Xray-able");
            go.AddComponent(effect);
            return go;
        }

        static void Sandbox()
        {
            // The camera is parented with worldPositionStays false, so it keeps its local offset
            // and ends up placed relative to the rig at (0, 2, -10).
            Camera camera = MainCamera("SandboxCamera");
            GameObject rig = Obj("CameraRig");
            rig.transform.position = new Vector3(0, 2, -10);
            camera.transform.SetParent(rig.transform, false);
            camera.gameObject.AddComponent<CameraMove>();
            // A box 1 thick centred at y -0.5 puts its top face at y 0. That top face is the floor
            // every mover stands on, 100 by 100 wide.
            Box("Ground", null, new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100), false, "Ground");

            // The three movers stand in a row on the ground: Controller at x -6, HOTDAMN at the
            // origin and Tank at x 6.
            GameObject controller = Obj("Controller", null, typeof(CharacterController), typeof(Controller));
            controller.transform.position = new Vector3(-6, 0, 0);
            GameObject hotdamn = Obj("HOTDAMN", null, typeof(CharacterController), typeof(Animator), typeof(HOTDAMN));
            hotdamn.GetComponent<Animator>().AddAnimationEvent("isSliding", "Sliding", 0.6f);
            foreach (GameObject mover in new[] { controller, hotdamn })
            {
                // With center y 1 and height 2, the capsule spans y 0 to 2. Its bottom therefore
                // sits at the mover's origin, on the ground's top face.
                mover.GetComponent<CharacterController>().center = new Vector3(0, 1, 0);
                mover.GetComponent<CharacterController>().height = 2;
            }
            Obj("Tank", null, typeof(Tank)).transform.position = new Vector3(6, 0, 0);

            // A SphereCollider's default radius is 0.5, so at y 0.5 the ball rests on the ground.
            // Its particle system is a child, so the dust moves with the ball.
            GameObject dust = Obj("DustBall", null, typeof(SphereCollider), typeof(Rigidbody), typeof(poussiere));
            dust.transform.position = new Vector3(0, 0.5f, 6);
            Obj("Dust", dust.transform, typeof(ParticleSystem));

            // MeshColliderScript sits on the Decor root, above Rock and the Ruins group with its
            // two pieces, so the decor's meshes are nested one and two levels below it.
            GameObject decor = Obj("Decor", null, typeof(MeshColliderScript));
            decor.transform.position = new Vector3(0, 0, 15);
            Obj("Rock", decor.transform, typeof(MeshFilter), typeof(MeshRenderer));
            GameObject group = Obj("Ruins", decor.transform);
            Obj("Pillar", group.transform, typeof(MeshFilter), typeof(MeshRenderer));
            Obj("Arch", group.transform, typeof(MeshFilter), typeof(MeshRenderer));
            Transform canvas = Canvas("SandboxCanvas");
            Button add = Ui("AddColliders", canvas, typeof(Image), typeof(Button)).GetComponent<Button>();
            // The button sits at (-800, 450) in the canvas's local space, toward the upper left.
            add.transform.localPosition = new Vector3(-800, 450, 0);
            add.onClick.AddPersistentListener(decor.GetComponent<MeshColliderScript>(), "AddMeshCollider");
        }

        /// <summary>The menu's decoration: a rotating logo that stops under the pointer, rising sprites, a dolly
        /// camera on its track that the camera pivot follows, and a world canvas.</summary>
        static void MenuDecoration(Transform canvas)
        {
            GameObject logo = Ui("Logo", canvas, typeof(Image), typeof(RotateObject), typeof(UnityEngine.EventSystems.EventTrigger));
            logo.transform.localPosition = new Vector3(0, 420, 0);
            logo.GetComponent<RotateObject>().yRotation = 1;
            // Pointer enter calls clickOff and pointer exit calls clickOn, so the logo's rotation
            // stops under the pointer and resumes when the pointer leaves.
            foreach (var (id, method) in new[] { (UnityEngine.EventSystems.EventTriggerType.PointerEnter, "clickOff"), (UnityEngine.EventSystems.EventTriggerType.PointerExit, "clickOn") })
            {
                var entry = new UnityEngine.EventSystems.EventTrigger.Entry { eventID = id };
                entry.callback.AddPersistentListener(logo.GetComponent<RotateObject>(), method);
                logo.GetComponent<UnityEngine.EventSystems.EventTrigger>().triggers.Add(entry);
            }
            GameObject characters = Ui("MenuCharacters", canvas, typeof(Image), typeof(MoveSprite));
            characters.transform.position = new Vector3(400, -300, 0);
            // The mask shares the characters' height of -300 and is placed 1100 units to their
            // right.
            GameObject mask = Ui("MenuCharactersMask", canvas, typeof(Image), typeof(MoveSpriteCacher));
            mask.transform.position = new Vector3(1500, -300, 0);

            GameObject dolly = Obj("DollyCam", null, typeof(CinemachineVirtualCamera), typeof(CinemachineTrackedDolly), typeof(UpdateCamera));
            dolly.transform.position = new Vector3(0, 3, -10);
            // The pivot's CameraTarget follows the dolly camera's transform, so the pivot tracks
            // the dolly as it moves along its track.
            Obj("CameraPivot", null, typeof(CameraTarget)).GetComponent<CameraTarget>().target = dolly.transform;
            GameObject world = Ui("MenuWorldCanvas", null, typeof(Canvas), typeof(ResetCanvas));
            // The world canvas has no parent and renders in world space at (50, 50, 50), away from
            // the dolly's start at (0, 3, -10).
            world.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
            world.transform.position = new Vector3(50, 50, 50);
        }
    }
}
