// Stand-in for ExitGames.Client.Photon (Hashtable) and Photon.Realtime (Player, RoomInfo, Room,
// RoomOptions, TypedLobby, DisconnectCause, settings): the data the local server in PhotonNetwork
// (Pun.cs) keeps.
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's property table: a missing key reads as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out object v) ? v : null;
            set => base[key] = value;
        }
    }
}

namespace Photon.Realtime
{
    using ExitGames.Client.Photon;

    /// <summary>
    /// Only this cause exists here; PUN's DisconnectCause also reports timeouts, server-side
    /// disconnects and other failures.
    /// </summary>
    public enum DisconnectCause { DisconnectByClientLogic }

    public class Player
    {
        public int ActorNumber { get; internal set; }
        public string NickName { get; set; } = "";
        public Hashtable CustomProperties { get; } = new Hashtable();
        public bool IsLocal => this == PhotonNetwork.LocalPlayer;
        public bool IsMasterClient => PhotonNetwork.CurrentRoom != null && PhotonNetwork.CurrentRoom.MasterClientId == ActorNumber;

        /// <summary>Applies the values (null removes a key); the room's clients hear of it next frame.</summary>
        public bool SetCustomProperties(Hashtable changed)
        {
            var copy = new Hashtable();
            foreach (var kv in changed)
            {
                copy[kv.Key] = kv.Value;
                if (kv.Value == null) CustomProperties.Remove(kv.Key); else CustomProperties[kv.Key] = kv.Value;
            }
            if (PhotonNetwork.InRoom) PhotonNetwork.Answer(t => t.OnPlayerPropertiesUpdate(this, copy));
            return true;
        }
        public override string ToString() => $"#{ActorNumber:00} '{NickName}'";
    }

    public class RoomInfo
    {
        public string Name { get; internal set; }
        public byte MaxPlayers { get; set; }
        public bool RemovedFromList { get; internal set; }
        public Hashtable CustomProperties { get; } = new Hashtable();
        protected bool open = true, visible = true;
        public virtual int PlayerCount => 0;
        public bool IsOpen { get => open; set => open = value; }
        public bool IsVisible { get => visible; set => visible = value; }
        public override string ToString() => $"Room: '{Name}' {PlayerCount}/{MaxPlayers}";
    }

    public class Room : RoomInfo
    {
        internal int nextActor = 1;
        public int MasterClientId { get; internal set; }
        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();
        public override int PlayerCount => Players.Count;
        public Player GetPlayer(int actor) => Players.TryGetValue(actor, out Player p) ? p : null;

        public bool SetCustomProperties(Hashtable changed)
        {
            var copy = new Hashtable();
            foreach (var kv in changed)
            {
                copy[kv.Key] = kv.Value;
                if (kv.Value == null) CustomProperties.Remove(kv.Key); else CustomProperties[kv.Key] = kv.Value;
            }
            PhotonNetwork.Answer(t => t.OnRoomPropertiesUpdate(copy));
            return true;
        }
    }

    public class RoomOptions
    {
        public byte MaxPlayers { get; set; }
        public bool IsOpen { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public Hashtable CustomRoomProperties { get; set; }
    }

    /// <summary>
    /// Carries no name or lobby type here, unlike PUN's TypedLobby, which has both.
    /// </summary>
    public class TypedLobby
    {
        public static readonly TypedLobby Default = new TypedLobby();
    }

    public class AppSettings
    {
        public string AppIdChat = "";
    }

    public class ServerSettings
    {
        public AppSettings AppSettings = new AppSettings();
    }
}
