// Stand-in for Photon.Pun: a local server inside the process with one local client. Requests are
// answered at the start of the next frame; the host plays the other clients' side (OtherClients).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    /// <summary>
    /// Only four targets exist here; PUN's RpcTarget also has others, such as AllBuffered and
    /// AllViaServer.
    /// </summary>
    public enum RpcTarget { All, Others, MasterClient, OthersBuffered }

    [AttributeUsage(AttributeTargets.Method)] public sealed class PunRPC : Attribute { }

    public struct PhotonMessageInfo
    {
        public Player Sender;
        public PhotonView photonView;
    }

    public static class PhotonNetwork
    {
        static readonly List<MonoBehaviourPunCallbacks> targets = new List<MonoBehaviourPunCallbacks>();
        static List<Action> answers = new List<Action>();
        internal static readonly List<Room> rooms = new List<Room>();
        static int nextViewId;

        public static Player LocalPlayer { get; private set; } = new Player();
        public static Room CurrentRoom { get; private set; }
        public static bool IsConnected { get; private set; }
        public static bool InLobby { get; private set; }
        public static bool InRoom => CurrentRoom != null;
        public static bool IsMasterClient => LocalPlayer.IsMasterClient;
        public static Player MasterClient => CurrentRoom?.GetPlayer(CurrentRoom.MasterClientId);
        public static bool AutomaticallySyncScene { get; set; }
        public static string NickName { get => LocalPlayer.NickName; set => LocalPlayer.NickName = value; }
        public static ServerSettings PhotonServerSettings { get; } = new ServerSettings();
        public static Player[] PlayerList => CurrentRoom == null ? new Player[0] : CurrentRoom.Players.Values.OrderBy(p => p.ActorNumber).ToArray();
        public static Player[] PlayerListOthers => PlayerList.Where(p => !p.IsLocal).ToArray();
        static AsyncOperation levelLoad;
        public static float LevelLoadingProgress => levelLoad == null ? 0 : levelLoad.progress;

        /// <summary>The local server's round trip: an answer comes one frame later.</summary>
        public static int GetPing() => Mathf.RoundToInt(UnityEngine.Time.deltaTime * 1000);
        /// <summary>The room's shared clock in seconds: the local server's time, which runs on the process's frame clock.</summary>
        public static double Time => UnityEngine.Time.time;

        internal static void Reset()
        {
            targets.Clear(); answers.Clear(); rooms.Clear();
            LocalPlayer = new Player();
            CurrentRoom = null; IsConnected = false; InLobby = false; AutomaticallySyncScene = false;
            PhotonServerSettings.AppSettings.AppIdChat = "";
            levelLoad = null; nextViewId = 0;
        }

        /// <summary>
        /// Only MonoBehaviourPunCallbacks can register here, whereas PUN's AddCallbackTarget takes
        /// any object that implements its callback interfaces.
        /// </summary>
        public static void AddCallbackTarget(MonoBehaviourPunCallbacks t) { if (!targets.Contains(t)) targets.Add(t); }
        public static void RemoveCallbackTarget(MonoBehaviourPunCallbacks t) => targets.Remove(t);

        /// <summary>A server answer, reaching every callback target at the start of the next frame.</summary>
        internal static void Answer(Action<MonoBehaviourPunCallbacks> callback, Action state = null) => answers.Add(() =>
        {
            state?.Invoke();
            foreach (MonoBehaviourPunCallbacks t in targets.ToList())
                if (t) Call(t, callback);
        });
        internal static void Later(Action state) => answers.Add(state);

        static void Call(MonoBehaviourPunCallbacks t, Action<MonoBehaviourPunCallbacks> callback)
        {
            try { callback(t); }
            catch (Exception e) { Debug.LogException(e); UnityPlayer.Exceptions.Add(e); }
        }

        internal static void Dispatch()
        {
            List<Action> now = answers;
            answers = new List<Action>();
            foreach (Action a in now) a();
        }

        public static bool ConnectUsingSettings()
        {
            if (IsConnected) return false;
            Answer(t => t.OnConnectedToMaster(), () => IsConnected = true);
            return true;
        }

        public static void Disconnect()
        {
            Answer(t => t.OnDisconnected(DisconnectCause.DisconnectByClientLogic), () =>
            {
                if (CurrentRoom != null) Leave();
                IsConnected = false; InLobby = false;
            });
        }

        public static bool JoinLobby()
        {
            if (!IsConnected || InRoom) return false;
            Answer(t => t.OnJoinedLobby(), () => InLobby = true);
            Answer(t => t.OnRoomListUpdate(RoomList()));
            return true;
        }


        static List<RoomInfo> RoomList() => rooms.Where(r => r != CurrentRoom).Select(r => (RoomInfo)r).ToList();

        /// <summary>
        /// The lobby argument is ignored, so every room goes into the one list; PUN lists the room
        /// in the given lobby.
        /// </summary>
        public static bool CreateRoom(string roomName, RoomOptions options = null, TypedLobby lobby = null)
        {
            if (!IsConnected || InRoom) return false;
            roomName = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
            options = options ?? new RoomOptions();
            Later(() =>
            {
                if (rooms.Any(r => r.Name == roomName))
                {
                    Answer(t => t.OnCreateRoomFailed(ErrorCode.GameIdAlreadyExists, "A game with the specified id already exist."));
                    return;
                }
                var room = new Room { Name = roomName, MaxPlayers = options.MaxPlayers, IsOpen = options.IsOpen, IsVisible = options.IsVisible };
                if (options.CustomRoomProperties != null) foreach (var kv in options.CustomRoomProperties) room.CustomProperties[kv.Key] = kv.Value;
                rooms.Add(room);
                Enter(room);
                room.MasterClientId = LocalPlayer.ActorNumber;
                Answer(t => t.OnCreatedRoom());
                Answer(t => t.OnJoinedRoom());
            });
            return true;
        }

        public static bool JoinRoom(string roomName)
        {
            if (!IsConnected || InRoom) return false;
            Later(() =>
            {
                Room room = rooms.FirstOrDefault(r => r.Name == roomName);
                if (room == null) Answer(t => t.OnJoinRoomFailed(ErrorCode.GameDoesNotExist, "Game does not exist"));
                else if (!room.IsOpen) Answer(t => t.OnJoinRoomFailed(ErrorCode.GameClosed, "Game closed"));
                else if (room.MaxPlayers > 0 && room.PlayerCount >= room.MaxPlayers) Answer(t => t.OnJoinRoomFailed(ErrorCode.GameFull, "Game full"));
                else { Enter(room); Answer(t => t.OnJoinedRoom()); }
            });
            return true;
        }

        public static bool JoinRandomRoom()
        {
            if (!IsConnected || InRoom) return false;
            Later(() =>
            {
                Room room = rooms.FirstOrDefault(r => r.IsOpen && r.IsVisible && (r.MaxPlayers == 0 || r.PlayerCount < r.MaxPlayers));
                if (room == null) Answer(t => t.OnJoinRandomFailed(ErrorCode.NoRandomMatchFound, "No match found"));
                else { Enter(room); Answer(t => t.OnJoinedRoom()); }
            });
            return true;
        }

        static void Enter(Room room)
        {
            LocalPlayer.ActorNumber = room.nextActor++;
            room.Players[LocalPlayer.ActorNumber] = LocalPlayer;
            if (room.MasterClientId == 0) room.MasterClientId = LocalPlayer.ActorNumber;
            CurrentRoom = room;
            InLobby = false;
        }

        /// <summary>
        /// becomeInactive is ignored and the player is always removed from the room, whereas PUN
        /// keeps an inactive player who can come back when the room's PlayerTtl allows it.
        /// </summary>
        public static bool LeaveRoom(bool becomeInactive = true)
        {
            if (!InRoom) return false;
            Answer(t => t.OnLeftRoom(), Leave);
            Answer(t => t.OnConnectedToMaster());
            return true;
        }

        static void Leave()
        {
            Room room = CurrentRoom;
            if (room == null) return;
            room.Players.Remove(LocalPlayer.ActorNumber);
            LocalPlayer.CustomProperties.Clear();
            if (room.PlayerCount == 0) rooms.Remove(room);
            else if (room.MasterClientId == LocalPlayer.ActorNumber) room.MasterClientId = room.Players.Keys.DefaultIfEmpty(-1).Min();
            foreach (PhotonView v in UnityEngine.Object.FindObjectsOfType<PhotonView>())
                if (v.instantiated) UnityEngine.Object.Destroy(v.gameObject);
            CurrentRoom = null;
        }

        /// <summary>
        /// Unlike PUN, loading here does not pause message dispatch. With AutomaticallySyncScene
        /// on, the master's load is also not passed on to the room's other clients.
        /// </summary>
        public static void LoadLevel(string levelName)
        {
            SceneManager_Load(levelName);
        }
        public static void LoadLevel(int index) => SceneManager_Load(UnityPlayer.SceneNames.ElementAtOrDefault(index));
        static void SceneManager_Load(string name) => levelLoad = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(name);

        /// <summary>Clones the Resources prefab with new view ids owned by the local player.</summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            // PUN logs an error and returns null when this is called outside a room; here the
            // prefab is cloned anyway and its views are numbered under actor 1. The group and data
            // arguments are ignored, whereas PUN hands data on to the views as their instantiation
            // data.
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null)
            {
                Debug.LogError($"Failed to Load \"{prefabName}\". Verify the Prefab is in a Resources folder.");
                return null;
            }
            return (GameObject)UnityPlayer.Clone(prefab, null, position, rotation, go =>
            {
                foreach (PhotonView v in go.GetComponentsInChildren<PhotonView>(true))
                {
                    v.ViewID = (LocalPlayer.ActorNumber > 0 ? LocalPlayer.ActorNumber : 1) * 1000 + ++nextViewId;
                    v.Owner = LocalPlayer;
                    v.instantiated = true;
                }
            });
        }

        /// <summary>
        /// Destroys the object at once with no checks, whereas PUN's Destroy logs an error and
        /// leaves the object when it has no PhotonView or is not under this client's control.
        /// </summary>
        public static void Destroy(GameObject go) { if (go) UnityEngine.Object.Destroy(go); }
        public static void Destroy(PhotonView view) { if (view) UnityEngine.Object.Destroy(view.gameObject); }

        // ---- the other clients' side, for the host ----
        public static class OtherClients
        {
            /// <summary>A room made by other players appears in the lobby's list; with no players, the room of that name is gone.</summary>
            public static Room MakeRoom(string name, int count, int max)
            {
                if (count == 0)
                {
                    Room gone = rooms.FirstOrDefault(r => r.Name == name && r != CurrentRoom);
                    if (gone == null) return null;
                    rooms.Remove(gone);
                    gone.RemovedFromList = true;
                    if (InLobby) Answer(t => t.OnRoomListUpdate(new List<RoomInfo> { gone }));
                    return gone;
                }
                var room = new Room { Name = name, MaxPlayers = (byte)max };
                for (int i = 1; i <= count; i++)
                    room.Players[room.nextActor] = new Player { NickName = $"{name} #{i}", ActorNumber = room.nextActor++ };
                room.MasterClientId = count > 0 ? 1 : 0;
                rooms.Add(room);
                if (InLobby) Answer(t => t.OnRoomListUpdate(new List<RoomInfo> { room }));
                return room;
            }

            public static Player Find(string nick) => CurrentRoom?.Players.Values.FirstOrDefault(p => p.NickName == nick);

            /// <summary>Another player joins the current room.</summary>
            public static Player Join(string nick)
            {
                if (CurrentRoom == null) { Debug.LogError("not in a room"); return null; }
                var p = new Player { NickName = nick, ActorNumber = CurrentRoom.nextActor++ };
                CurrentRoom.Players[p.ActorNumber] = p;
                Answer(t => t.OnPlayerEnteredRoom(p));
                return p;
            }

            /// <summary>That player leaves; the next player becomes master when the master leaves.</summary>
            public static void Leave(string nick)
            {
                Player p = Find(nick);
                if (p == null || p.IsLocal) { Debug.LogError($"no other player '{nick}' in the room"); return; }
                Room room = CurrentRoom;
                room.Players.Remove(p.ActorNumber);
                Answer(t => t.OnPlayerLeftRoom(p));
                // The server drops the leaver's objects once the callbacks have seen them.
                Later(() =>
                {
                    foreach (PhotonView v in UnityEngine.Object.FindObjectsOfType<PhotonView>())
                        if (v.Owner == p && v.instantiated) UnityEngine.Object.Destroy(v.gameObject);
                });
                if (room.MasterClientId == p.ActorNumber)
                {
                    room.MasterClientId = room.Players.Keys.Min();
                    Player master = room.GetPlayer(room.MasterClientId);
                    Answer(t => t.OnMasterClientSwitched(master));
                }
            }

            /// <summary>That player's client sends an RPC to the view.</summary>
            public static bool Rpc(string nick, PhotonView view, string method, object[] args)
            {
                Player p = Find(nick);
                if (p == null) { Debug.LogError($"no player '{nick}' in the room"); return false; }
                return view.Execute(method, args, p);
            }
        }
    }

    public static class ErrorCode
    {
        public const short GameIdAlreadyExists = 32766, GameFull = 32765, GameClosed = 32764, GameDoesNotExist = 32758, NoRandomMatchFound = 32760;
    }

    public class PhotonView : MonoBehaviour
    {
        public int ViewID;
        public Player Owner;
        internal bool instantiated;

        /// <summary>Mine when the local player owns it; a scene object is the master's, or anyone's outside a room.</summary>
        public bool IsMine => Owner != null ? Owner.IsLocal : PhotonNetwork.IsMasterClient || !PhotonNetwork.InRoom;

        public static PhotonView Find(int viewId) => UnityEngine.Object.FindObjectsOfType<PhotonView>().FirstOrDefault(v => v.ViewID == viewId);
        public static PhotonView Get(Component c) => c.GetComponentInParent<PhotonView>();
        public void TransferOwnership(Player p) => Owner = p;

        /// <summary>Runs the [PunRPC] method at once where the target includes the local client.</summary>
        public void RPC(string method, RpcTarget target, params object[] args)
        {
            // Others and OthersBuffered reach no one here, and nothing is buffered for players who
            // join later; PUN sends these calls to the other clients and keeps buffered calls in
            // the room.
            bool local = target != RpcTarget.Others && target != RpcTarget.OthersBuffered
                && (target != RpcTarget.MasterClient || PhotonNetwork.IsMasterClient || !PhotonNetwork.InRoom);
            if (local) Execute(method, args, PhotonNetwork.LocalPlayer);
        }
        /// <summary>
        /// A call aimed at any player other than the local one is dropped without a message.
        /// </summary>
        public void RPC(string method, Player target, params object[] args) { if (target.IsLocal) Execute(method, args, target); }

        internal bool Execute(string method, object[] args, Player sender)
        {
            args = args ?? new object[0];
            foreach (MonoBehaviour m in GetComponents<MonoBehaviour>())
            {
                for (Type t = m.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.IsDefined(typeof(PunRPC)));
                    if (mi == null) continue;
                    ParameterInfo[] ps = mi.GetParameters();
                    object[] call = ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo)
                        ? args.Append(new PhotonMessageInfo { Sender = sender, photonView = this }).ToArray() : args;
                    try { mi.Invoke(m, call); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); UnityPlayer.Exceptions.Add(e.InnerException); }
                    catch (ArgumentException e) { Debug.LogError($"RPC {method} with wrong arguments: {e.Message}"); }
                    // Stops at the first matching method, which is picked by name alone; PUN calls
                    // the matching [PunRPC] method on every component of the object that has one.
                    return true;
                }
            }
            Debug.LogError($"PhotonView with ID {ViewID} has no [PunRPC] method {method}");
            return false;
        }
    }

    public static class PunExtensions
    {
        public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        PhotonView cache;
        public PhotonView photonView => cache ? cache : (cache = PhotonView.Get(this));
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnEnable() => PhotonNetwork.AddCallbackTarget(this);
        public virtual void OnDisable() => PhotonNetwork.RemoveCallbackTarget(this);

        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnLeftLobby() { }
        public virtual void OnRoomListUpdate(List<RoomInfo> roomList) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnCreateRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
        public virtual void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps) { }
        public virtual void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged) { }
        public virtual void OnMasterClientSwitched(Player newMasterClient) { }
    }
}

namespace Photon.Pun.UtilityScripts
{
    /// <summary>SportsMan imports this namespace and uses none of it; C# needs a type for the namespace to exist.</summary>
    internal static class NamespacePlaceholder { }
}
