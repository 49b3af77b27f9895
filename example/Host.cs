// The host: registers the scenes and prefabs, runs the frame loop and turns typed commands into
// input, as the Unity player would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public class Host
    {
        /// <summary>
        /// Receives every command's feedback and, through the hook set in the constructor, every
        /// log line the running code writes.
        /// </summary>
        readonly TextWriter output;
        /// <summary>
        /// Frames reads this before each frame, so a quit request stops a run of frames early. It
        /// also stops waits and pointer commands.
        /// </summary>
        public bool Quit => UnityPlayer.QuitRequested;

        /// <summary>The banks' data: each one-shot event's length in seconds. Music and ambiences loop.</summary>
        static readonly (string path, float seconds)[] OneShotLengths =
        {
            ("event:/UI/Click", 0.3f), ("event:/UI/Hover", 0.3f), ("event:/Tuto/Door", 2.5f),
            ("event:/Player/Slide", 0.8f), ("event:/Player/Step1", 0.3f), ("event:/Player/Step2", 0.3f), ("event:/Player/Goal", 3),
            ("event:/Player/Beacon", 1.5f), ("event:/Player/UltRugby", 2), ("event:/Player/ReadyForUlt", 1.5f), ("event:/Player/Tackle", 0.6f),
            ("event:/Player/UltBasket", 2), ("event:/Player/SpawnBall", 1.5f), ("event:/Player/LaunchBall", 0.8f), ("event:/Player/Victory", 6),
            ("event:/Player/UltFootball", 2), ("event:/Player/WallRide", 1), ("event:/Player/Death", 2), ("event:/Player/Tackled", 1),
            ("event:/Match/ChooseSkill", 15), ("event:/Match/Start", 5), ("event:/Match/BallDischarge", 1.5f),
        };

        public Host(TextWriter output)
        {
            this.output = output;
            // Plain Log messages are written as they are. Every other log type is prefixed with
            // its type name, so a warning "x" comes out as "Warning: x".
            UnityEngine.Debug.Output = (type, text) => output.WriteLine(type == LogType.Log ? text : type + ": " + text);
        }

        /// <summary>A new start: every state forgotten, the scenes registered, the Title loaded.</summary>
        public void Start(string scene = "Title")
        {
            // Reset runs before anything is registered or bound, so calling Start again begins
            // from cleared state and not on top of the last run.
            UnityPlayer.Reset();
            Scenes.Register();
            // The project's input settings: the main axes also read the keyboard's and the stick's.
            Input.Bind("Horizontal", "K_MainHorizontal", "J_MainHorizontal");
            Input.Bind("Vertical", "K_MainVertical", "J_MainVertical");
            // The lengths are copied into RuntimeManager.Lengths by event path before the scene is
            // loaded. A path not in the table gets no entry here.
            foreach (var (path, seconds) in OneShotLengths) FMODUnity.RuntimeManager.Lengths[path] = seconds;
            UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
            // One frame runs right after the load, so the first scene has had a frame before any
            // command is executed.
            UnityPlayer.Frame();
        }

        /// <summary>
        /// Runs up to n frames. A zero or negative n runs none, and a quit request ends the loop
        /// before the next frame.
        /// </summary>
        public void Frames(int n)
        {
            for (int i = 0; i < n && !Quit; i++) UnityPlayer.Frame();
        }

        /// <summary>
        /// Tokens are whitespace-separated, and a double-quoted run becomes one token without its
        /// quotes: type "Player Name" Bob gives type, Player Name, Bob. An empty pair of quotes
        /// gives an empty token. An unclosed quote has no match for the first branch, so it stays
        /// glued to its word, as in "abc.
        /// </summary>
        static List<string> Split(string line) =>
            Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();

        /// <summary>
        /// The invariant culture makes "0.5" parse with a dot on any machine locale. Unparsable
        /// text throws FormatException, which Execute reports as a bad command.
        /// </summary>
        static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>Runs one command line; a wrong one is told and skipped.</summary>
        public void Execute(string line)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without output, so a script can
            // carry comments.
            if (line.Length == 0 || line.StartsWith("#")) return;
            List<string> a = Split(line);
            // A trimmed non-empty line always yields at least one token, so a[0] exists. A missing
            // later argument throws ArgumentOutOfRangeException from the list, and bad numbers
            // throw FormatException; both are reported. Any other exception reaches the caller.
            // Frames already run before the throw stay run.
            try { Run(a); }
            catch (Exception e) when (e is FormatException || e is ArgumentOutOfRangeException || e is IndexOutOfRangeException)
            {
                output.WriteLine($"bad command: {line}");
            }
        }

        void Run(List<string> a)
        {
            switch (a[0])
            {
                // One frame after the load lets the new scene come up before the next command.
                case "load": UnityEngine.SceneManagement.SceneManager.LoadScene(a[1]); Frames(1); break;
                case "frames": Frames(int.Parse(a[1])); break;
                // Seconds become frames by dividing by Time.FrameTime and rounding up. The 1e-3 is
                // subtracted first so that float noise just above a whole number adds no frame. If
                // FrameTime were 0.02, wait 0.1 gives about 5.0000005, minus 0.001 is 4.999, and
                // the ceiling is 5 rather than 6.
                case "wait": Frames(Mathf.CeilToInt(Number(a[1]) / Time.FrameTime - 1e-3f)); break;
                // press keeps the input down for exactly one frame. hold and release split this
                // across commands, so an input can stay down through frames or wait.
                case "press": Input.Press(a[1]); Frames(1); Input.Release(a[1]); break;
                case "hold": Input.Press(a[1]); break;
                case "release": Input.Release(a[1]); break;
                case "axis": Input.SetAxis(a[1], Number(a[2])); break;
                case "click":
                    // The offset is used only when both x and y are given, that is with four or
                    // more tokens. With a single extra number the offset stays zero and that
                    // number is ignored.
                    Vector2 offset = a.Count > 3 ? new Vector2(Number(a[2]), Number(a[3])) : Vector2.zero;
                    Pointer(a[1], go => { if (!ExecuteEvents.Click(go, offset)) output.WriteLine($"{a[1]}: the click does not land"); });
                    break;
                case "hover": Pointer(a[1], go => { if (!ExecuteEvents.Hover(go, true)) output.WriteLine($"{a[1]}: off the screen"); }); break;
                case "unhover": Pointer(a[1], go => ExecuteEvents.Hover(go, false)); break;
                // With no text argument the field is set to the empty string.
                case "type": Pointer(a[1], go => go.GetComponent<InputField>().text = a.Count > 2 ? a[2] : ""); break;
                // The number is parsed before the lookup, so a bad value is reported before any
                // frame runs.
                case "slide": float v = Number(a[2]); Pointer(a[1], go => go.GetComponent<Slider>().value = v); break;
                case "room": PhotonNetwork.OtherClients.MakeRoom(a[1], int.Parse(a[2]), int.Parse(a[3])); break;
                case "join": PhotonNetwork.OtherClients.Join(a[1]); break;
                case "leave": PhotonNetwork.OtherClients.Leave(a[1]); break;
                case "prop": Prop(a[1], a[2], Value(a[3])); break;
                // The named object's PhotonView is searched on it and its parents. Every token
                // from the fifth on is converted by Value into the call's arguments.
                case "rpc": With(a[2], go => PhotonNetwork.OtherClients.Rpc(a[1], go.GetComponentInParent<PhotonView>(), a[3], a.Skip(4).Select(Value).ToArray())); break;
                case "show": Show(); break;
                // Unlike the other object commands, inspect also accepts inactive objects.
                case "inspect": With(a[1], Inspect, false); break;
                case "sounds": Sounds(); break;
                default: output.WriteLine($"unknown command: {a[0]}"); break;
            }
        }

        /// <summary>
        /// The order of attempts decides the type: "3" becomes int 3, "3.5" becomes float 3.5,
        /// "True" or "false" becomes bool, and anything else stays a string. Trying int first keeps
        /// whole numbers from turning into floats.
        /// </summary>
        static object Value(string s)
        {
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
            if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
            if (bool.TryParse(s, out bool b)) return b;
            return s;
        }

        void Prop(string nick, string key, object value)
        {
            // The player is looked up by nickname among the other clients; when none matches, a
            // message is written and nothing is set.
            var player = PhotonNetwork.OtherClients.Find(nick);
            if (player == null) output.WriteLine($"no player '{nick}' in the room");
            else player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { key, value } });
        }

        /// <summary>The object of that name: an active one first, else (where allowed) any; failing a name,
        /// the active button that shows that text, as a list entry does.</summary>
        public static GameObject Find(string name, bool activeOnly = true)
        {
            // All live objects with exactly this name are taken first. An active one wins. With
            // activeOnly off, an inactive match comes next and beats the button fallback. Last
            // comes the first active object with a Button whose child Text equals the name. If
            // nothing matches, the result is null.
            var all = UnityPlayer.LiveObjects().Where(o => o.name == name).ToList();
            return all.FirstOrDefault(o => o.activeInHierarchy) ?? (activeOnly ? null : all.FirstOrDefault())
                ?? UnityPlayer.LiveObjects().FirstOrDefault(o => o.activeInHierarchy && o.GetComponent<Button>() != null && o.GetComponentInChildren<Text>()?.text == name);
        }

        void With(string name, Action<GameObject> act, bool activeOnly = true)
        {
            GameObject go = Find(name, activeOnly);
            // The message says "active" even when inactive objects were allowed.
            if (go == null) output.WriteLine($"no active object '{name}'");
            else act(go);
        }

        /// <summary>A pointer action on the named object, delivered in one frame.</summary>
        void Pointer(string name, Action<GameObject> act)
        {
            // The lookup happens first, so a missing object runs no frame. Otherwise the action is
            // queued and the one frame run here delivers it, so its effect is in place when the
            // command returns.
            With(name, go => { UnityPlayer.QueuePointer(() => act(go)); Frames(1); });
        }

        void Show()
        {
            output.WriteLine($"scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}");
            // Only active objects are listed. An object with both a Text and a TextMesh prints two
            // lines.
            foreach (GameObject go in UnityPlayer.LiveObjects().Where(o => o.activeInHierarchy))
            {
                Text t = go.GetComponent<Text>();
                if (t != null && t.enabled) output.WriteLine($"  {go.name}: {t.text}");
                TextMesh m = go.GetComponent<TextMesh>();
                MeshRenderer r = go.GetComponent<MeshRenderer>();
                // A TextMesh counts as shown when it has no MeshRenderer or its renderer is
                // enabled.
                if (m != null && (r == null || r.enabled)) output.WriteLine($"  {go.name}: {m.text}");
            }
        }

        void Inspect(GameObject go)
        {
            output.WriteLine($"{go.name} (active {go.activeInHierarchy}, tag {go.tag}, layer {go.layer}) at {go.transform.position} rotation {go.transform.eulerAngles}");
            foreach (Component c in go.GetComponents<Component>())
            {
                output.WriteLine($"  {c.GetType().Name}");
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    output.WriteLine($"    {f.Name} = {Describe(f.GetValue(c))}");
                // Indexers are skipped because they cannot be read without arguments. Properties
                // declared on Component or UnityEngine.Object are skipped too. Properties declared
                // on any class in between are still listed.
                foreach (PropertyInfo p in c.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                             .Where(p => p.GetIndexParameters().Length == 0 && p.DeclaringType != typeof(Component) && p.DeclaringType != typeof(UnityEngine.Object)))
                {
                    object v;
                    // Reflection wraps an exception thrown by a getter in
                    // TargetInvocationException. Such a property is left out, and the listing goes
                    // on.
                    try { v = p.GetValue(c); } catch (TargetInvocationException) { continue; }
                    output.WriteLine($"    {p.Name} = {Describe(v)}");
                }
            }
            if (go.GetComponent<Camera>() != null)
                output.WriteLine($"  (temporary render textures held: {RenderTexture.Taken.Count}, blits so far: {Graphics.BlitCount})");
        }

        static string Describe(object v)
        {
            // The order of cases matters. Material comes before UnityEngine.Object so that it
            // prints through its own ToString. Other Unity objects go through their bool test, so
            // a destroyed one prints "null". String comes before IEnumerable because a string is a
            // sequence of chars. A list of two objects A and B prints "[A, B]".
            switch (v)
            {
                case null: return "null";
                case Material m: return m.ToString();
                case UnityEngine.Object o: return o ? o.name : "null";
                case string s: return s;
                case System.Collections.IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Select(Describe)) + "]";
                // Serializable classes print their public fields recursively, for example "{x: 1,
                // y: null}".
                case object o when o.GetType().IsSerializable && o.GetType().IsClass:
                    return "{" + string.Join(", ", o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => $"{f.Name}: {Describe(f.GetValue(o))}")) + "}";
                default: return v.ToString();
            }
        }

        void Sounds()
        {
            // A released instance lives on until it has stopped, as FMOD keeps it.
            var lines = FMODUnity.RuntimeManager.Instances.Where(s => !s.Released || s.State != FMOD.Studio.PLAYBACK_STATE.STOPPED)
                .Select(s => $"  {s.Path}: {s.State} volume {s.Volume.ToString("0.##", CultureInfo.InvariantCulture)}");
            // Identical lines collapse into one, in the order they first appear. Two instances
            // with the same path, state and volume print once with " (x2)". The "0.##" format
            // prints 0.5 as "0.5", 1 as "1" and 0.333 as "0.33".
            foreach (var g in lines.GroupBy(l => l))
                output.WriteLine(g.Count() > 1 ? $"{g.Key} (x{g.Count()})" : g.Key);
        }
    }
}
