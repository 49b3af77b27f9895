/*
 * Drives the Photon lobby screen: it connects with the typed nickname, lists rooms, creates or
 * joins rooms, tracks team picks and readiness, and starts the match. Photon callbacks and button
 * handlers both end in SetActivePanel, which hands every LobbyPanel the name of the one panel to
 * show. Shared state lives in Photon custom properties: the player keys IsPlayerReady,
 * PlayerIdTeam and PlayerLoadedLevel, and the room keys MapLoad and StartMatch. Each client
 * therefore reacts in OnPlayerPropertiesUpdate and OnRoomPropertiesUpdate, not to its own clicks.
 * Seat display is delegated to LobbySpotManager, and once StartMatch turns true a five-second
 * CountdownTimer leads into LoadLevelAsync, where the master client loads onlineScene for
 * everyone.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;
using SimpleJSON;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// The lobby main panel.
/// Controls which panel is currently visible,
/// holds references to the individual panels
/// Provides access to all UI elements in the scene so they can be manipulated from other scripts
/// </summary>
public class LobbyMainPanelCustom : MonoBehaviourPunCallbacks 
{
        #region UI Elements
        
        [Header("Login Panel")] 
        public LobbyPanel LoginPanel;


        /// <summary>
        /// Its text becomes the Photon nickname in OnConnectedToMaster, and OnLoginButtonClicked
        /// will not connect while it is empty.
        /// </summary>
        public InputField PlayerNameInput;

        [Header("Selection Panel")]
        public LobbyPanel SelectionPanel;
        /// <summary>
        /// Parent for the room entries that UpdateRoomListView instantiates from
        /// RoomListEntryPrefab.
        /// </summary>
        public GameObject RoomListContent;
        public GameObject RoomListEntryPrefab;

        [Header("Create Room Panel")] 
        public LobbyPanel CreateRoomPanel;

        public InputField RoomNameInputField;
        /// <summary>
        /// Parsed as a byte and clamped to 2–8 in OnCreateRoomButtonClicked; left empty it means 8.
        /// </summary>
        public InputField MaxPlayersInputField;
        /// <summary>
        /// Both map buttons are redrawn together whenever onlineScene changes, whether from a click
        /// or from the room's MapLoad property.
        /// </summary>
        public SelectionMapButton MapButtonCreateRoom;

        [Header("Connecting Room Panel")] 
        public LobbyPanel ConnectingRoomPanel;

        [Header("Inside Room Panel")]
        public LobbyPanel InsideRoomPanel;


        /// <summary>
        /// Shown only while CheckPlayersReady holds, so only a master client whose players are all
        /// ready sees it; it is rechecked after each join, leave, master switch and player property
        /// change.
        /// </summary>
        public Button StartGameButton;
        public SelectionMapButton MapButtonInsideRoom;
        
        /// <summary>
        /// Shown or hidden by the room's StartMatch property.
        /// </summary>
        public GameObject CountDownPanel;

        [Header("Loading Panel")] 
        public LobbyPanel LoadingPanel;
        public Image BarProgress;
        
        #endregion

        #region Private Variables


        /// <summary>
        /// Scene that LoadLevelAsync loads; outside a room it is set locally, inside a room it
        /// mirrors the MapLoad room property.
        /// </summary>
        public string onlineScene;
        /// <summary>
        /// Ordered maps that the map button cycles through; entry 0 is the default that
        /// ResetCurrentRoom writes.
        /// </summary>
        public string[] MapList;
        /// <summary>
        /// Open, visible rooms keyed by name, merged from the room list updates Photon sends to
        /// OnRoomListUpdate.
        /// </summary>
        Dictionary<string, RoomInfo> cachedRoomList;
        /// <summary>
        /// Room entries currently on screen, keyed by room name; they are destroyed and rebuilt on
        /// every room list update.
        /// </summary>
        Dictionary<string, GameObject> roomListEntries;
        public LobbySpotManager lobbyManager;

        public GameObject connectionStatus;

        /// <summary>
        /// Taken from this GameObject in Awake; provides the five-second delay before the map
        /// loads.
        /// </summary>
        private CountdownTimer countdown;
        
        private string language;
        private Text currentText;
        
        // TXT
        private string lobbyPlayerString;
        private string lobbyRoomString;
        
        #endregion
        
        
        
        #region Unity Methods


        public void Awake()
        {
            // With this on, clients in the room follow the master client's
            // PhotonNetwork.LoadLevel, which is why LoadLevelAsync calls it only on the master.
            PhotonNetwork.AutomaticallySyncScene = true;
            cachedRoomList = new Dictionary<string, RoomInfo>();
            roomListEntries = new Dictionary<string, GameObject>();

            language = Toolbox.Instance.Get<LanguageManager>().gameLanguage;

            // Each entry of the texts node carries a language tag; the entry whose tag equals the
            // game language supplies the lobby strings, and a later match overwrites an earlier
            // one. If nothing matches, the strings stay null and the default name is just the
            // number.
            JSONNode datas = Toolbox.Instance.Get<LanguageManager>().datas["texts"];
            
            foreach (var entry in datas)
            {
                JSONNode text = entry.Value;
                if (language == text["language"])
                {
                    lobbyPlayerString = text["lobbyPlayer"];
                    lobbyRoomString = text["lobbyRoom"];
                }
            }
            
            // Random.Range with ints excludes the upper bound, so the default name ends in a
            // number from 1000 to 9999, e.g. the prefix followed by 4821.
            PlayerNameInput.text = lobbyPlayerString + UnityEngine.Random.Range(1000, 10000);
            // Unlocks and shows the cursor so the lobby UI can be clicked.
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;

            countdown = GetComponent<CountdownTimer>();
        }

        private void Start()
        {
            // The scene opened while still in a room: the room panel is shown at once, and the
            // local player's loaded and ready flags are set to false, so starting again needs
            // fresh ready clicks.
            if (PhotonNetwork.InRoom)
            {
                SetActivePanel(InsideRoomPanel.name);

                // Keeps the name field in step with the nickname already used in the room.
                PlayerNameInput.text = PhotonNetwork.LocalPlayer.NickName;
                
                RefreshListPlayer();

                Hashtable props = new Hashtable() { { "PlayerLoadedLevel", false }, {"IsPlayerReady", false} };
                PhotonNetwork.LocalPlayer.SetCustomProperties(props);

                // Only the master client actually resets StartMatch and MapLoad; see
                // ResetCurrentRoom.
                ResetCurrentRoom();
            }
            else
            {
                // Connected but outside a room: joining the lobby brings a fresh room list, and
                // OnJoinedLobby then shows the selection panel. Without a connection the login
                // panel is shown.
                if (PhotonNetwork.IsConnected)
                {
                    if (!PhotonNetwork.InLobby)
                    {
                        PhotonNetwork.JoinLobby();
                    }
                }
                else
                {
                    SetActivePanel(LoginPanel.name);
                }
            }
        }

        #endregion

        #region Player Status Update
        /// <summary>
        /// Callback when we are connected to the master server
        /// </summary>
        public override void OnConnectedToMaster()
        {
            // we immediately join the lobby. We could also buffer this request to get into the lobby, using PhotonNetwork.JoinLobby.
            
            PhotonNetwork.LocalPlayer.NickName = PlayerNameInput.text;
            
            // The nickname is copied from the input field just before joining, so the name typed
            // at login is the one other clients see.
            if (!PhotonNetwork.InLobby)
            {
                PhotonNetwork.JoinLobby();
            }
        }

        /// <summary>
        /// Any disconnect, requested or not, returns to the login panel and destroys the shown room
        /// entries; the cachedRoomList dictionary itself is kept.
        /// </summary>
        public override void OnDisconnected(DisconnectCause cause)
        {
            SetActivePanel(LoginPanel.name);

            ClearRoomListView();
        }

        /// <summary>
        /// Photon passes only the rooms that changed, so the view is destroyed, the changes are
        /// merged into cachedRoomList, and the whole view is rebuilt from the cache. Clearing first
        /// also keeps UpdateRoomListView from adding a name that roomListEntries already holds.
        /// </summary>
        public override void OnRoomListUpdate(List<RoomInfo> roomList)
        {
            ClearRoomListView();

            UpdateCachedRoomList(roomList);
            UpdateRoomListView();
        }
        #endregion
        
        #region Lobby Status Update
        public override void OnJoinedLobby()
        {
            SetActivePanel(SelectionPanel.name);
        }

        /// <summary>
        /// Leaving the lobby drops both the cached rooms and their entries, since no further
        /// updates will arrive to correct them.
        /// </summary>
        public override void OnLeftLobby()
        {
            cachedRoomList.Clear();

            ClearRoomListView();
        }
        #endregion

        #region Room Status Update
        /// <summary>
        /// A failed create or join returns from the connecting panel to the selection panel; the
        /// return code and message are not used.
        /// </summary>
        public override void OnCreateRoomFailed(short returnCode, string message)
        {
            SetActivePanel(SelectionPanel.name);
        }

        public override void OnJoinRoomFailed(short returnCode, string message)
        {
            SetActivePanel(SelectionPanel.name);
        }

        /// <summary>
        /// A failed random join falls back to creating a new room named "Room " plus 1000–9999,
        /// capped at 8 players, so the player still ends up in a room.
        /// </summary>
        public override void OnJoinRandomFailed(short returnCode, string message)
        {
            string roomName = "Room " + UnityEngine.Random.Range(1000, 10000);

            RoomOptions options = new RoomOptions {MaxPlayers = 8};

            PhotonNetwork.CreateRoom(roomName, options, null);
        }

        public override void OnJoinedRoom()
        {
            // No list updates arrive inside a room, so the cached rooms would go stale.
            cachedRoomList.Clear();

            SetActivePanel(InsideRoomPanel.name);

            // Map selection is turned back on here, since a match start turns it off.
            MapButtonInsideRoom.GetComponent<Button>().interactable = true;
            
            // Picks up the room's current MapLoad, so a joining player sees the map already
            // chosen.
            LoadRoomProperties();

            RefreshListPlayer();

            StartGameButton.gameObject.SetActive(CheckPlayersReady());
            // Publishes team -1, not ready and not loaded for the local player; the
            // OnPlayerPropertiesUpdate that follows seats it and rechecks the start button.
            ResetLocalPlayer();
        }

        public override void OnLeftRoom()
        {
            SetActivePanel(SelectionPanel.name);
            
            
            // Empties every seat, so the next room's players are seated from scratch.
            lobbyManager.ClearSpots();
        }

        #endregion

        #region Player Update

        public override void OnPlayerEnteredRoom(Player newPlayer)
        {
            // Seats the newcomer in its current team, or in team -1 when it has none. A newcomer
            // without IsPlayerReady set to true makes CheckPlayersReady false, which hides the
            // button.
            lobbyManager.AddPlayer(newPlayer);
            StartGameButton.gameObject.SetActive(CheckPlayersReady());
        }

        public override void OnPlayerLeftRoom(Player otherPlayer)
        {
            // Frees the leaver's seat; the remaining players may now all be ready, so the button
            // and the ready count are both refreshed.
            lobbyManager.RemovePlayer(otherPlayer);
            StartGameButton.gameObject.SetActive(CheckPlayersReady());
            
            lobbyManager.UpdateCountPlayerReady();
        }

        public override void OnMasterClientSwitched(Player newMasterClient)
        {
            // Only the client that became master can start the match, so only it re-evaluates the
            // button; CheckPlayersReady returns false on every other client anyway.
            if (PhotonNetwork.LocalPlayer.ActorNumber == newMasterClient.ActorNumber)
            {
                StartGameButton.gameObject.SetActive(CheckPlayersReady());
            }
        }

        public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
        {
            // Runs on every client for any player's change. A ready toggle updates the ready
            // counter, and a PlayerIdTeam change moves that player's seat locally: going from team
            // 1 to team 2 frees the team-1 spot and takes the first free team-2 spot.
            if (changedProps.TryGetValue("IsPlayerReady", out object ready))
            {
                lobbyManager.UpdateCountPlayerReady();
            }

            if (changedProps.ContainsKey("PlayerIdTeam"))
            {
                if (changedProps.TryGetValue("PlayerIdTeam", out object teamIdStarter))
                {                  
                    // The team id is stored as an int by SetPlayerTeamHacktable and
                    // ResetLocalPlayer, which is what this cast expects.
                    lobbyManager.SetPlayerInTeam(targetPlayer, (int)teamIdStarter);
                }
                else
                {
                    Debug.Log("Can't get Team");
                }

                
            }

            StartGameButton.gameObject.SetActive(CheckPlayersReady());
        }



        public override void OnRoomPropertiesUpdate(Hashtable changedProps)
        {
            // Room properties reach every client, including the one that set them, which keeps the
            // map choice and the match start in step everywhere.
            if(changedProps.ContainsKey("MapLoad"))
            {
                if (changedProps.TryGetValue("MapLoad", out object level) == true)
                {
                    onlineScene = (string)level;

                    MapButtonCreateRoom.UpdateMapButtonVisuel(onlineScene);
                    MapButtonInsideRoom.UpdateMapButtonVisuel(onlineScene);
                }
            }

            if (changedProps.ContainsKey("StartMatch"))
            {
                if (changedProps.TryGetValue("StartMatch", out object start))
                {
                    // The countdown panel follows StartMatch on each client; false, as written by
                    // ResetCurrentRoom, hides it.
                    CountDownPanel.SetActive((bool)start);

                    if ((bool)start == true)
                    {
                        MapButtonInsideRoom.GetComponent<Button>().interactable = false;
                        // Removing listeners first keeps StartLoadMap from being attached twice if
                        // StartMatch arrives as true more than once, which would start two loads.
                        countdown.OnCountdownTimerHasExpired.RemoveAllListeners();
                        countdown.OnCountdownTimerHasExpired.AddListener(StartLoadMap);
                        // After 5 seconds the timer fires StartLoadMap, which shows the loading
                        // panel and, on the master, loads onlineScene.
                        countdown.StartCountDown(5f);
                    }
                }
            }
        }
        #endregion

        #region UI Callback Methods

        public void OnBackButtonClicked()
        {
            SetActivePanel(SelectionPanel.name);
        }

        public void OnBackToMainMenu()
        {
            // Disconnects before loading the scene named Menu, so no live connection is carried
            // into the menu.
            if (PhotonNetwork.IsConnected)
            {
                PhotonNetwork.Disconnect();
            }
            SceneManager.LoadScene("Menu");
        }

        public void OnCreateRoomButtonClicked()
        {
            string roomName = RoomNameInputField.text;

            // An empty name is replaced by a random "Room NNNN" name.
            roomName = (roomName.Equals(string.Empty)) ? "Room " + UnityEngine.Random.Range(1000, 10000) : roomName;

            byte maxPlayers;
            
            // Empty input means 8 players. Otherwise a failed parse, including text above 255,
            // leaves 0, and the clamp maps every result into 2–8: "5" stays 5, "1" becomes 2, "20"
            // becomes 8 and "abc" becomes 2.
            if (MaxPlayersInputField.text.Equals(string.Empty))
            {
                maxPlayers = 8;
            }
            else
            {
                byte.TryParse(MaxPlayersInputField.text, out maxPlayers);
                maxPlayers = (byte) Mathf.Clamp(maxPlayers, 2, 8);
            }

            RoomOptions options = new RoomOptions {MaxPlayers = maxPlayers };

            PhotonNetwork.CreateRoom(roomName, options, null);

            // The connecting panel stays up until OnJoinedRoom or OnCreateRoomFailed switches
            // panels.
            SetActivePanel(ConnectingRoomPanel.name);
        }

        public void OnJoinRandomRoomButtonClicked()
        {
            // The connecting panel covers the wait; a failed random join is turned into a room
            // creation by OnJoinRandomFailed.
            SetActivePanel(ConnectingRoomPanel.name);

            PhotonNetwork.JoinRandomRoom();
        }

        public void OnLeaveGameButtonClicked()
        {
            // Writing -1 for PlayerIdTeam before leaving makes the other clients move this player
            // out of its team seat; the key is written only if it was already set.
            if(PhotonNetwork.LocalPlayer.CustomProperties.ContainsKey("PlayerIdTeam"))
            {
                Hashtable props = new Hashtable { { "PlayerIdTeam", -1 } };
                PhotonNetwork.LocalPlayer.SetCustomProperties(props);
            }
            

            PhotonNetwork.LeaveRoom();
        }

        public void OnLoginButtonClicked()
        {
            // Connects with the project's Photon settings; the rest follows in OnConnectedToMaster
            // and OnJoinedLobby. SetVisible(false) marks the login panel hidden, and on a
            // LoginPanel it also disables the login button, so a second click cannot connect
            // again.
            if (!PlayerNameInput.text.Equals(""))
            {
                PhotonNetwork.ConnectUsingSettings();
                LoginPanel.SetVisible(false);
            }
            else
            {
                Debug.LogError("Player Name is invalid.");
            }
        }

        public void OnBackMainMenuButtonClicked()
        {
            // Loads the scene at build index 1, without disconnecting first.
            SceneManager.LoadScene(1);
        }

        public void OnDisconectButtonClicked()
        {
            PhotonNetwork.Disconnect();
        }

        public void OnRoomListButtonClicked()
        {
            if (!PhotonNetwork.InLobby)
            {
                PhotonNetwork.JoinLobby();
            }
        }

        public void OnStartGameButtonClicked()
        {
            // Closing and hiding the room stops new joins and removes it from lobby lists. The
            // single property write then reaches every client, whose OnRoomPropertiesUpdate starts
            // the countdown; MapLoad is written again so all clients load the master's current
            // choice.
            PhotonNetwork.CurrentRoom.IsOpen = false;
            PhotonNetwork.CurrentRoom.IsVisible = false;

            Hashtable props = new Hashtable { { "MapLoad", onlineScene }, {"GameState", HyperBawlGame.GameState.Connection }, { "StartMatch", true } };
            PhotonNetwork.CurrentRoom.SetCustomProperties(props);
            MapButtonInsideRoom.GetComponent<Button>().interactable = false;
        }

        public void OnMapButtonClicked()
        {
            // Inside a room only the master may change the map; outside one, anyone can pick a map
            // for the room they are about to create. The next map after onlineScene is chosen
            // cyclically: with MapList A, B, C, B leads to C, C wraps to A, and an unknown scene
            // (index -1) leads to A.
            if (PhotonNetwork.IsMasterClient || !PhotonNetwork.InRoom)
            {
                int indexMap = -1;

               for(int i = 0; i < MapList.Length; i++)
                {
                    // With duplicate entries the last match wins.
                    if(MapList[i].Equals(onlineScene))
                    {
                        indexMap = i;
                    }
                }

                indexMap = (++indexMap) %MapList.Length;

                // Inside a room this writes MapLoad, which also triggers OnRoomPropertiesUpdate;
                // the redraw below shows the new map at once, which the offline case needs.
                SetSceneOnline(MapList[indexMap]);

                MapButtonCreateRoom.UpdateMapButtonVisuel(onlineScene);
                MapButtonInsideRoom.UpdateMapButtonVisuel(onlineScene);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// True only on the master client, and only when each player has IsPlayerReady set to true;
        /// a player missing the key counts as not ready.
        /// </summary>
        private bool CheckPlayersReady()
        {
            if (!PhotonNetwork.IsMasterClient)
            {
                return false;
            }

            foreach (Player p in PhotonNetwork.PlayerList)
            {
                if (p.CustomProperties.TryGetValue("IsPlayerReady", out object isReady))
                {
                    if (!(bool) isReady)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        private void ClearRoomListView()
        {
            // Destroys every shown entry and empties the map, so the next rebuild starts from
            // nothing.
            foreach (GameObject entry in roomListEntries.Values)
            {
                Destroy(entry.gameObject);
            }

            roomListEntries.Clear();
        }

        /// <summary>
        /// Public entry point for other scripts to recheck the start button after the local
        /// player's properties change.
        /// </summary>
        public void LocalPlayerPropertiesUpdated()
        {
            StartGameButton.gameObject.SetActive(CheckPlayersReady());
        }


        public void SetActivePanel(string activePanel)
        {
            // Every panel receives the same name and decides for itself whether it is the one; a
            // name that matches no panel marks them all hidden.
            LoginPanel.SetVisible(activePanel);
            SelectionPanel.SetVisible(activePanel);
            CreateRoomPanel.SetVisible(activePanel);
            ConnectingRoomPanel.SetVisible(activePanel);
            InsideRoomPanel.SetVisible(activePanel);
            LoadingPanel.SetVisible(activePanel);
        }

        /// <summary>
        /// Closed, invisible or removed rooms leave the cache; all others are added or overwritten
        /// by name, so repeated updates for one room keep a single entry.
        /// </summary>
        private void UpdateCachedRoomList(List<RoomInfo> roomList)
        {
            foreach (RoomInfo info in roomList)
            {
                // Remove room from cached room list if it got closed, became invisible or was marked as removed
                if (!info.IsOpen || !info.IsVisible || info.RemovedFromList)
                {
                    if (cachedRoomList.ContainsKey(info.Name))
                    {
                        cachedRoomList.Remove(info.Name);
                    }

                    continue;
                }

                // Update cached room info
                if (cachedRoomList.ContainsKey(info.Name))
                {
                    cachedRoomList[info.Name] = info;
                }
                // Add new room info to cache
                else
                {
                    cachedRoomList.Add(info.Name, info);
                }
            }
        }

        /// <summary>
        /// Expects roomListEntries to have been cleared just before, because Dictionary.Add throws
        /// on a room name it already holds.
        /// </summary>
        private void UpdateRoomListView()
        {
            foreach (RoomInfo info in cachedRoomList.Values)
            {
                GameObject entry = Instantiate(RoomListEntryPrefab);
                entry.transform.SetParent(RoomListContent.transform);
                // Resets the scale after parenting, since SetParent keeps the world scale by
                // default and the entry could otherwise come out resized inside the list.
                entry.transform.localScale = Vector3.one;
                entry.GetComponent<RoomListEntry>().Initialize(info.Name, (byte)info.PlayerCount, info.MaxPlayers);

                roomListEntries.Add(info.Name, entry);
            }   
        }
        
        
        private void RefreshListPlayer()
        {
            // Rebuilds all seats from PhotonNetwork.PlayerList in its current order, then recounts
            // the ready players.
            lobbyManager.ClearSpots();
            foreach (Player p in PhotonNetwork.PlayerList)
            {
                lobbyManager.AddPlayer(p);
            }

            lobbyManager.UpdateCountPlayerReady();

            StartGameButton.gameObject.SetActive(CheckPlayersReady());
            // Only PlayerLoadedLevel is reset here; ready and team flags are left to the callers.
            Hashtable props = new Hashtable { { "PlayerLoadedLevel", false } };
            PhotonNetwork.LocalPlayer.SetCustomProperties(props);
        }

        private void StartLoadMap()
        {
            // Called by the countdown once it expires; the coroutine runs on this MonoBehaviour.
            StartCoroutine(LoadLevelAsync(onlineScene));
        }

        IEnumerator LoadLevelAsync(string _scene)
        {
            // Shows the loading panel and hides the connection status, then waits 3 seconds before
            // the master client calls LoadLevel; with AutomaticallySyncScene on, the other clients
            // then load the same scene. The loop keeps the coroutine alive until Photon reports a
            // loading progress of 1.
            SetActivePanel(LoadingPanel.name);
            connectionStatus.SetActive(false);
            yield return new WaitForSeconds(3f);

            if (PhotonNetwork.IsMasterClient)
            {
                PhotonNetwork.LoadLevel(_scene);
            }

            while (PhotonNetwork.LevelLoadingProgress < 1f)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        private void ResetLocalPlayer()
        {
            if (PhotonNetwork.IsConnected)
            {
                // Written only while connected; the three keys return the local player to no team,
                // not ready and not loaded.
                Hashtable props = new Hashtable { { "PlayerLoadedLevel", false }, {"PlayerIdTeam", -1 }, {"IsPlayerReady", false } };
                PhotonNetwork.LocalPlayer.SetCustomProperties(props);
            }
        }

        private void ResetCurrentRoom()
        {
            if (PhotonNetwork.InRoom)
            {
                // Only the master writes the room reset: StartMatch false hides every client's
                // countdown panel, and MapLoad returns to MapList[0].
                if (PhotonNetwork.IsMasterClient)
                {
                    Hashtable props = new Hashtable { { "StartMatch", false }, {"MapLoad", MapList[0]} };
                    PhotonNetwork.CurrentRoom.SetCustomProperties(props);
                }
            }
        }

        public void SetSceneOnline(string _scene)
        {
            // A non-master client inside a room changes nothing here, so the shared map only
            // changes through the master's MapLoad write.
            if (PhotonNetwork.InRoom)
            {
                if (PhotonNetwork.IsMasterClient)
                {
                    onlineScene = _scene;
                    Hashtable props = new Hashtable { { "MapLoad", onlineScene }};
                    PhotonNetwork.CurrentRoom.SetCustomProperties(props);
                }
            }
            else
            {
                onlineScene = _scene;
            }
        }

        private void LoadRoomProperties()
        {
            // A room with no MapLoad yet leaves onlineScene as it was.
            if (PhotonNetwork.CurrentRoom.CustomProperties.ContainsKey("MapLoad"))
            {
                if (PhotonNetwork.CurrentRoom.CustomProperties.TryGetValue("MapLoad", out object start))
                {
                    onlineScene = (string)start;
                    MapButtonCreateRoom.UpdateMapButtonVisuel(onlineScene);
                    MapButtonInsideRoom.UpdateMapButtonVisuel(onlineScene);
                }
            }
        }
        #endregion
}
