// The online lobby (3): login, the room selection with its list, room creation, the room with its
// team spots, ready toggle, map and start, the countdown and loading panels, and the chat bits.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The maps the lobby offers. The first one is the starting online scene and the text both
        /// map buttons begin with.
        /// </summary>
        public static readonly string[] MapList = { "Arena", "Stadium" };

        /// <summary>
        /// Creates a UI object carrying component T and returns that component.
        /// </summary>
        static T PanelOf<T>(string name, Transform parent) where T : LobbyPanel => Ui(name, parent, typeof(T)).GetComponent<T>();

        /// <summary>
        /// Creates an input field under the parent at the given local position and returns its
        /// InputField.
        /// </summary>
        static InputField Field(string name, Transform parent, Vector2 position)
        {
            GameObject go = Ui(name, parent, typeof(InputField));
            go.transform.localPosition = position;
            return go.GetComponent<InputField>();
        }

        /// <summary>
        /// Every panel built below is stored in a field of the LobbyMainPanelCustom on the main
        /// panel. The buttons call that component's methods by name through persistent listeners,
        /// so each string must match a method name exactly.
        /// </summary>
        static void NetworkLobbyPhoton()
        {
            MainCamera();
            Transform canvas = Canvas("LobbyCanvas");
            GameObject mainGo = Ui("LobbyMainPanel", canvas, typeof(CountdownTimer), typeof(LobbyMainPanelCustom));
            LobbyMainPanelCustom main = mainGo.GetComponent<LobbyMainPanelCustom>();
            main.MapList = MapList;
            main.onlineScene = MapList[0];
            // The status label sits directly on the canvas, as a sibling of the main panel, not
            // inside any lobby panel.
            main.connectionStatus = Label("ConnectionStatus", canvas, null).gameObject;

            // Login.
            LoginPanel login = PanelOf<LoginPanel>("LoginPanel", mainGo.transform);
            main.LoginPanel = login;
            // The login panel and the main panel share this one input field.
            main.PlayerNameInput = login.inputFieldPlayerName = Field("PlayerNameInput", login.transform, new Vector2(0, 100));
            login.loginButton = MenuButton("LoginButton", login.transform, "login", new Vector2(0, 0), (main, "OnLoginButtonClicked"));
            login.backMainMenu = MenuButton("BackMainMenuButton", login.transform, "backToMenu", new Vector2(0, -100), (main, "OnBackMainMenuButtonClicked"));

            // Selection, with the room list.
            LobbyPanelSimple selection = PanelOf<LobbyPanelSimple>("SelectionPanel", mainGo.transform);
            // The selection panel is referenced both by the main panel and by the login panel.
            main.SelectionPanel = login.selectionPanel = selection;
            main.RoomListContent = Ui("RoomListContent", selection.transform);
            main.RoomListContent.transform.localPosition = new Vector3(300, 0, 0);
            // Each room entry puts its name label inside the join button. Host.Find's fallback,
            // which looks for an active button showing a text, can therefore reach an entry by its
            // room's name.
            main.RoomListEntryPrefab = UnityPlayer.Template(() =>
            {
                GameObject entry = Ui("RoomListEntry", null, typeof(RoomListEntry));
                RoomListEntry e = entry.GetComponent<RoomListEntry>();
                e.JoinRoomButton = Ui("JoinRoomButton", entry.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
                e.RoomNameText = Label("RoomNameText", e.JoinRoomButton.transform, null);
                e.RoomPlayersText = Label("RoomPlayersText", entry.transform, null);
                return entry;
            });
            // This listener passes a string argument, "CreateRoomPanel", the same name given to
            // the creation panel built below.
            MenuButton("CreateRoomButton", selection.transform, "createRoom", new Vector2(-300, 200)).onClick.AddPersistentListener(main, "SetActivePanel", "CreateRoomPanel");
            MenuButton("JoinRandomRoomButton", selection.transform, "joinRandom", new Vector2(-300, 100), (main, "OnJoinRandomRoomButtonClicked"));
            MenuButton("RoomListButton", selection.transform, "roomList", new Vector2(-300, 0), (main, "OnRoomListButtonClicked"));
            MenuButton("DisconnectButton", selection.transform, "disconnect", new Vector2(-300, -100), (main, "OnDisconectButtonClicked"));
            MenuButton("BackToMenuButton", selection.transform, "backToMenu", new Vector2(-300, -200), (main, "OnBackToMainMenu"));

            // Room creation.
            LobbyPanelSimple create = PanelOf<LobbyPanelSimple>("CreateRoomPanel", mainGo.transform);
            main.CreateRoomPanel = create;
            main.RoomNameInputField = Field("RoomNameInput", create.transform, new Vector2(0, 200));
            main.MaxPlayersInputField = Field("MaxPlayersInput", create.transform, new Vector2(0, 100));
            // The creation panel gets its own map button, separate from the one inside the room.
            main.MapButtonCreateRoom = MapButton("MapButtonCreate", create.transform, main);
            MenuButton("CreateButton", create.transform, "create", new Vector2(-150, -200), (main, "OnCreateRoomButtonClicked"));
            MenuButton("BackButton", create.transform, "back", new Vector2(150, -200), (main, "OnBackButtonClicked"));

            // The connecting panel holds only its text.
            main.ConnectingRoomPanel = PanelOf<LobbyPanelSimple>("ConnectingRoomPanel", mainGo.transform);
            Label("ConnectingText", main.ConnectingRoomPanel.transform, "connecting");

            // Inside the room.
            LobbyPanelSimple inside = PanelOf<LobbyPanelSimple>("InsideRoomPanel", mainGo.transform);
            main.InsideRoomPanel = inside;
            GameObject spots = Ui("Spots", inside.transform, typeof(LobbySpotManager));
            LobbySpotManager spotManager = spots.GetComponent<LobbySpotManager>();
            main.lobbyManager = spotManager;
            // The unassigned column (team -1) has 8 spots named SpotNone_1 to SpotNone_8, teams 0
            // and 1 have 4 each, and team 2 has 2. Column x is -600 + 300 × (team + 1), giving
            // -600, -300, 0 and 300. Row y is 300 - 70 × i, so the eighth unassigned spot sits at
            // 300 - 490 = -190.
            foreach (var (team, count) in new[] { (-1, 8), (0, 4), (1, 4), (2, 2) })
                for (int i = 0; i < count; i++)
                {
                    GameObject spot = Ui($"Spot{(team < 0 ? "None" : "Team" + team)}_{i + 1}", spots.transform, typeof(Image), typeof(Button), typeof(LobbySpot));
                    spot.transform.localPosition = new Vector3(-600 + 300 * (team + 1), 300 - 70 * i, 0);
                    spot.GetComponent<LobbySpot>().idTeam = team;
                    Label(spot.name + "Text", spot.transform, null);
                    // Each spot's click goes to its own LobbySpot, which carries its team id.
                    spot.GetComponent<Button>().onClick.AddPersistentListener(spot.GetComponent<LobbySpot>(), "OnSpotClicked");
                }
            spotManager.ReadyPlayerCount = Label("ReadyPlayerCount", inside.transform, null);
            GameObject ready = Ui("ReadyToggle", inside.transform, typeof(Toggle), typeof(EventTrigger), typeof(AnimToggleScale));
            ready.transform.localPosition = new Vector3(0, -300, 0);
            AnimToggleScale readyScale = ready.GetComponent<AnimToggleScale>();
            // The ready toggle's scales run from 0.8 when disabled through 0.9 pressed and 1.1
            // highlighted to 1.2 selected.
            readyScale.scaleSelected = Vector3.one * 1.2f;
            readyScale.scaleHighlighted = Vector3.one * 1.1f;
            readyScale.scalePressed = Vector3.one * 0.9f;
            readyScale.scaleDisable = Vector3.one * 0.8f;
            // Toggling ready calls the spot manager, not the main panel.
            ready.GetComponent<Toggle>().onValueChanged.AddPersistentListener(spotManager, "OnReadyClicked");
            Label("ReadyText", ready.transform, "ready");
            main.StartGameButton = MenuButton("StartGameButton", inside.transform, "start", new Vector2(300, -300), (main, "OnStartGameButtonClicked"));
            main.MapButtonInsideRoom = MapButton("MapButtonRoom", inside.transform, main);
            MenuButton("LeaveGameButton", inside.transform, "leaveGame", new Vector2(-300, -300), (main, "OnLeaveGameButtonClicked"));
            GameObject countDown = Panel("CountDownPanel", inside.transform, false);
            CountDownPanel countDownPanel = countDown.AddComponent<CountDownPanel>();
            // The countdown text reads the same CountdownTimer that was added to the main panel
            // object.
            countDownPanel.countdown = mainGo.GetComponent<CountdownTimer>();
            countDownPanel.textValue = Label("CountDownText", countDown.transform, null);
            main.CountDownPanel = countDown;

            // Loading, with one background per map.
            GameObject loadingGo = Ui("LoadingPanel", mainGo.transform, typeof(Image));
            // The loading panel is switched off as soon as it is created.
            loadingGo.SetActive(false);
            LoadingPanel loading = loadingGo.AddComponent<LoadingPanel>();
            // The backgrounds are listed in the same order as MapList: Arena, then Stadium.
            loading.backGrounds = new List<Sprite> { new Sprite { name = "ArenaBackground" }, new Sprite { name = "StadiumBackground" } };
            main.LoadingPanel = loading;
            // The progress bar image is a child of the loading panel.
            main.BarProgress = Ui("BarProgress", loadingGo.transform, typeof(Image)).GetComponent<Image>();
            Label("LoadingText", loadingGo.transform, "loading");

            // The chat bits.
            GameObject checker = Ui("ChatAppIdChecker", canvas, typeof(ChatAppIdCheckerUI));
            // The checker's description label is its own child.
            checker.GetComponent<ChatAppIdCheckerUI>().Description = Label("ChatWarning", checker.transform, null);
            GameObject chat = Ui("ChatGui", canvas, typeof(ChatGui));
            chat.GetComponent<ChatGui>().CurrentChannelText = Label("CurrentChannel", chat.transform, null);
            // Two channel selectors: Region at y -400 and Arena at y -450, both at x -800. Each is
            // labelled with its channel name.
            foreach (string channel in new[] { "Region", "Arena" })
            {
                GameObject selector = Ui("Channel" + channel, chat.transform, typeof(ChannelSelector));
                selector.transform.localPosition = new Vector3(-800, channel == "Region" ? -400 : -450, 0);
                Label(selector.name + "Text", selector.transform, null).text = channel;
                selector.GetComponent<ChannelSelector>().Channel = channel;
            }
        }

        /// <summary>
        /// The button is built with no text key. Its label is then set to the current online scene,
        /// so both map buttons start by showing the first map. Both call OnMapButtonClicked on the
        /// main panel.
        /// </summary>
        static SelectionMapButton MapButton(string name, Transform parent, LobbyMainPanelCustom main)
        {
            Button button = MenuButton(name, parent, null, new Vector2(0, 0), (main, "OnMapButtonClicked"));
            SelectionMapButton map = button.gameObject.AddComponent<SelectionMapButton>();
            map.mapNameText = button.GetComponentInChildren<Text>();
            map.mapNameText.text = main.onlineScene;
            return map;
        }
    }
}
