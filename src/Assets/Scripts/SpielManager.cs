/*
 * Runs a networked quiz game on Mirror, where the host is the server and the other players are
 * clients. In the lobby the host lists saved boards, arranges players singly or in teams, and
 * starts the game. During play the host opens board questions, settles buzzer presses and awards
 * points, and runs two-player duels. Clients follow the host's state through ClientRpc and
 * TargetRpc calls and send names, buzzes and answers back through Commands that need no authority.
 * A player's index in playerNames is their ID throughout. SetUpHost must build the grid, player
 * items and team items before any question, buzzer or score call uses them.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public partial class SpielManager : NetworkBehaviour, IManager
{
    /// <summary>
    /// Awake sets this only while it is still null, so the first instance to wake stays the
    /// singleton.
    /// </summary>
    public static SpielManager Instance;

    private Board board;
    /// <summary>
    /// Outer list is one entry per category column and the inner list is that column's rows,
    /// matching questions[col][row] in QuestionClick and ShowQuestion.
    /// </summary>
    private List<List<Question>> questions;
    private List<Duel> duels;
    /// <summary>
    /// Raised by each join command and lowered by ClientDisconnect; WaitForPlayerReturn waits until
    /// playerReturn reaches this number.
    /// </summary>
    private int playerCount;
    private int playerReturn;

    /// <summary>
    /// A random number from 0 to 999,999,999, drawn anew in StartGame and handed to asking clients
    /// by GetStartedCMDAlt.
    /// </summary>
    private int lobbyId;

    /// <summary>
    /// Sized to playerNames.Count in ClientDisconnect; after the wait, any index still false is
    /// treated as gone.
    /// </summary>
    private bool[] playerThere;

    #region --StartPanel Attributes--
    [Header("Panels")]
    [SerializeField]
    private GameObject lobbyPanel;
    [SerializeField]
    private GameObject hostPanel;
    [SerializeField]
    private GameObject playerPanel;
    [SerializeField]
    private GameObject nameInputPanel;
    [SerializeField]
    private GameObject loadingScreenPanel;


    [Header("Settings")]
    [SerializeField]
    private GameObject settingsPanel;
    [SerializeField]
    private SettingsScript settingsScript;

    [Header("Name-Input Panel")]
    [SerializeField]
    private TMP_InputField nameInput;

    [Header("Lobby Panel")]
    [SerializeField]
    private GameObject singlePlayer;
    [SerializeField]
    private GameObject teamPlayer;

    [SerializeField]
    private GameObject playerLobbyItemPrefab;
    [SerializeField]
    private GameObject hostPlayerLobbyItemPrefab;
    [SerializeField]
    private Transform playerLobbyItemHolder;
    [SerializeField]
    private GameObject hostLobbyUI;
    [SerializeField]
    private TMP_Text playerLobbyText;

    [SerializeField]
    private GameObject playerTeamHolder;
    [SerializeField]
    private GameObject hostTeamHolder;
    [SerializeField]
    private PlayerItemScript[] teamPlayers;
    [SerializeField]
    private PlayerItemScript[] hostTeamPlayers;

    [SerializeField]
    private GameObject boardItemPrefab;
    [SerializeField]
    private Transform boardItemHolder;

    [SerializeField]
    private TMP_InputField[] jokerInputs;
    #endregion

    #region --GamePanel Attributes--
    private bool started;
    /// <summary>
    /// In team mode players pair up by index: players 0 and 1 form team 0, players 2 and 3 form
    /// team 1, and so on.
    /// </summary>
    private bool team;
    private int ready;
    /// <summary>
    /// Counts questions opened so far; it is compared with the board size to decide when the double
    /// image shows.
    /// </summary>
    private int question;
    /// <summary>
    /// When set, a board click starts a new game at once instead of changing the lobby selection.
    /// </summary>
    private bool anotherBoard;

    [Header("Game Panel")]
    [SerializeField]
    private GameObject boardHeaderPrefab;
    [SerializeField]
    private GameObject boardQuestionPrefab;
    [SerializeField]
    private Color questionActiveColor;
    [SerializeField]
    private Color questionInactiveColor;
    [SerializeField]
    private Color questionGoldenColor;

    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioSource soundSource;
    [SerializeField]
    private AudioClip buzzerSound;
    [SerializeField]
    private AudioClip correctSound;
    [SerializeField]
    private AudioClip inCorrectSound;

    [SerializeField]
    private GameObject markerPrefab;

    /// <summary>
    /// The open question and its cell, kept so EndQuestion and RejoinLoadedCMD can name the same
    /// cell later.
    /// </summary>
    private Question currQuestion;
    private int currCol;
    private int currRow;

    /// <summary>
    /// Indexed [column][row] like questions, so EndQuestionRPC can grey out the button of a
    /// finished cell.
    /// </summary>
    private List<List<BoardButtonScript>> boardButtonScripts;

    /// <summary>
    /// Indexed [column, row]; QuestionClick refuses cells already marked true.
    /// </summary>
    private bool[,] questionAnswered;

    private bool duelOver;
    private bool duelErsterDran;
    /// <summary>
    /// Handle of the running countdown, stopped before a new one starts or when a question ends.
    /// </summary>
    private Coroutine currTimer;

    [SerializeField]
    private Color[] teamColors;

    #region --PlayerUI--
    [Header("Player UI")]
    [SerializeField]
    private GameObject boardPanel;
    [SerializeField]
    private GameObject questionPanel;
    [SerializeField]
    private GameObject duelPanel;

    [SerializeField]
    private Transform playerBoardHolder;
    [SerializeField]
    private GameObject playerItemPrefab;
    [SerializeField]
    private GameObject teamItemPrefab;
    [SerializeField]
    private Transform playerItemHolder;

    [SerializeField]
    private Image playerQuestionBackground;

    [SerializeField]
    private GameObject playerWinPanel;
    [SerializeField]
    private TMP_Text winnerText;
    [SerializeField]
    private TMP_Text isWinnerText;

    [Header("Normal Question UI")]
    [SerializeField]
    private Image buzzer;
    [SerializeField]
    private TMP_InputField inputField;

    [SerializeField]
    private TMP_Text categorieTxt;
    [SerializeField]
    private TMP_Text wertTxt;
    [SerializeField]
    private RawImage questionImage;
    [SerializeField]
    private TMP_Text frageTxt;
    [SerializeField]
    private GameObject antwortObj;
    [SerializeField]
    private TMP_Text antwortTXT;

    [SerializeField]
    private GameObject lineupPrefab;
    [SerializeField]
    private Transform lineupHolder;

    [SerializeField]
    private GameObject doubleImage;
    [SerializeField]
    private TMP_Text playerTimerTxt;
    [SerializeField]
    private Slider playerTimerSlider;

    [SerializeField]
    private Transform playerMarkerHolder;
    [SerializeField]
    private GameObject playerCorrectMarker;

    [Header("Duel Question UI")]
    [SerializeField]
    private TMP_Text duelQuestion;
    [SerializeField]
    private GameObject duelAnswerPrefab;
    [SerializeField]
    private Transform duelAnswerHolder;

    [SerializeField]
    private TMP_Text duelPlayerLinksTxt;
    [SerializeField]
    private TMP_Text duelPlayerRechtsTxt;
    [SerializeField]
    private Image duelPlayerLinks;
    [SerializeField]
    private Image duelPlayerRechts;

    [SerializeField]
    private Color buzzerActive;
    [SerializeField]
    private Color buzzerDeactive;
    [SerializeField]
    private Color buzzerPressed;
    #endregion

    private Texture2D questionTexture;
    private Texture2D answerTexture;
    private AudioClip questionAudio;
    private AudioClip answerAudio;

    private bool isMapQuestion;
    #endregion

    #region --HostUI--
    [Header("HostUI")]
    [SerializeField]
    private GameObject hostBoardPanel;
    [SerializeField]
    private GameObject hostQuestionPanel;
    [SerializeField]
    private GameObject hostDuelPanel;

    [SerializeField]
    private Transform hostBoardHolder;
    [SerializeField]
    private GameObject playerHostItemPrefab;
    [SerializeField]
    private GameObject teamHostItemPrefab;
    [SerializeField]
    private Transform playerHostItemHolder;
    [SerializeField]
    private GameObject hostDoubleImage;

    [SerializeField]
    private Image hostQuestionBackground;

    [SerializeField]
    private TMP_Text selectedCallerTxt;

    [SerializeField]
    private GameObject endBoardPanel;
    [SerializeField]
    private GameObject hostWinPanel;
    [SerializeField]
    private TMP_Text winnerHostText;
    [SerializeField]
    private TMP_Text isWinnerHostText;

    [SerializeField]
    private GameObject chooseAnotherBoardPanel;
    [SerializeField]
    private Transform anotherBoardHolder;

    #region --Question Editor--
    [Header("Host Question UI")]
    [SerializeField]
    private TMP_Text hostCategorieTxt;
    [SerializeField]
    private TMP_Text hostWertTxt;
    [SerializeField]
    private TMP_Text hostFrageTxt;
    [SerializeField]
    private GameObject hostAntwortObj;
    [SerializeField]
    private TMP_Text hostAntwortTXT;
    [SerializeField]
    private RectTransform hostQuestionImageContainer;
    [SerializeField]
    private RawImage hostQuestionImage;
    [SerializeField]
    private RectTransform hostQuestionImageBackground;
    [SerializeField]
    private Transform hostLineupHolder;

    [SerializeField]
    private Transform hostMarkerHolder;
    [SerializeField]
    private GameObject hostCorrectMarker;

    [SerializeField]
    private GameObject showQuestionPanelBtn;
    [SerializeField]
    private GameObject allShowBtns;
    [SerializeField]
    private GameObject showQuestionTextBtn;
    [SerializeField]
    private GameObject showQuestionImageBtn;
    [SerializeField]
    private GameObject showNewLineupBtn;
    [SerializeField]
    private GameObject playQuestionSoundBtns;
    [SerializeField]
    private GameObject showAnswerTextBtn;
    [SerializeField]
    private GameObject showAnswerImageBtn;
    [SerializeField]
    private GameObject playAnswerSoundBtns;
    [SerializeField]
    private GameObject decideCorrectness;
    [SerializeField]
    private GameObject closeQuestionBtn;
    [SerializeField]
    private GameObject endQuestionBtn;
    [SerializeField]
    private GameObject stopAudioBtn;
    [SerializeField]
    private GameObject showCoordsButton;

    [SerializeField]
    private TMP_Text hostTimerTxt;
    [SerializeField]
    private Slider hostTimerSlider;

    [SerializeField]
    private GameObject timerQuestionObject;
    [SerializeField]
    private TMP_InputField timerQuestionInput;
    [SerializeField]
    private TMP_InputField timerDuelInput;
    #endregion

    #region --Duel Editor--
    [Header("Host Duel UI")]
    [SerializeField]
    private GameObject hostDuelSettingsPanel;
    [SerializeField]
    private GameObject hostDuelPlayPanel;

    [SerializeField]
    private Transform duelHolder;
    [SerializeField]
    private GameObject duelItemPrefab;
    [SerializeField]
    private Transform playerDuelHolder;
    [SerializeField]
    private GameObject playerDuelItemPrefab;
    [SerializeField]
    private Transform playerDuelSelectedHolder;
    [SerializeField]
    private GameObject playerDuelSelectedItemPrefab;

    [SerializeField]
    private TMP_InputField duelEinsatzInput;
    [SerializeField]
    private TMP_Text duelNameTxt;

    [SerializeField]
    private TMP_Text hostDuelQuestion;
    [SerializeField]
    private GameObject hostDuelAnswerPrefab;
    [SerializeField]
    private Transform hostDuelAnswerHolder;

    [SerializeField]
    private TMP_Text hostDuelPlayerLinksTxt;
    [SerializeField]
    private TMP_Text hostDuelPlayerRechtsTxt;
    [SerializeField]
    private Image hostDuelPlayerLinks;
    [SerializeField]
    private Image hostDuelPlayerRechts;

    [SerializeField]
    private GameObject selectStarterButtonLinks;
    [SerializeField]
    private GameObject selectStarterButtonRechts;
    [SerializeField]
    private GameObject wrongAnswerDuelBtn;
    [SerializeField]
    private GameObject closeDuelBtn;

    [SerializeField]
    private TMP_InputField customQuestionAudio;
    [SerializeField]
    private TMP_InputField customAnswerAudio;
    #endregion
    #endregion

    /// <summary>
    /// True only while a question is open and nobody has buzzed yet; the first accepted buzz sets
    /// it to false.
    /// </summary>
    private bool buzzerFrei;
    /// <summary>
    /// ID of the player who buzzed last, or the player GivePoints chose.
    /// </summary>
    private int buzzered;
    private int caller;
    /// <summary>
    /// -1 means no duel is chosen yet; StartDuel will not run while it is negative.
    /// </summary>
    private int choosenDuel;
    /// <summary>
    /// Holds at most two IDs: the first is shown on the left and the second on the right.
    /// </summary>
    private List<int> choosenDuelPlayers;
    private List<PlayerDuellItemScript> playerDuelSelected;
    private int currLineup;
    private List<TMP_Text> lineups;
    private int duelEinsatz;
    /// <summary>
    /// One lock per player ID, cleared each time a question opens; a locked player's buzz is
    /// ignored.
    /// </summary>
    private bool[] buzzerGesperrt;
    private bool playerAnswerTimer;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void Start()
    {
        playerLobbyText.text = "";

        started = false;

        // The host sees the team editor and the board list, while a client first asks for the
        // game's state and then enters a name.
        if (isServer)
        {
            hostTeamHolder.SetActive(true);

            nameInputPanel.SetActive(false);
            hostLobbyUI.SetActive(true);

            LoadDirectories();
        }
        else
        {
            // Asks the host whether a game is running, for its lobby id and for the disconnected
            // IDs, so a late joiner can tell a rejoin from a new join.
            GetStartedCMD();

            playerTeamHolder.SetActive(true);

            hostLobbyUI.SetActive(false);
            nameInputPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Flips the setting flag and applies it to the panel, so two calls bring the panel back to
    /// where it started.
    /// </summary>
    public void OpenSettingsPanel()
    {
        setting = !setting;
        settingsPanel.SetActive(setting);
    }

    public void CloseSettings()
    {
        // Both percentages are scaled to 0..1 and multiplied; for example master 80 and music 50
        // give 0.8 × 0.5 = 0.4.
        audioSource.volume = settingsScript.settingsData.masterVolume / 100f * (settingsScript.settingsData.musicVolume / 100f);
        soundSource.volume = settingsScript.settingsData.masterVolume / 100f * (settingsScript.settingsData.soundVolume / 100f);
        loadingScreenPanel.SetActive(false);
        // Uses the toggle to close the panel, so it relies on the panel being open when this is
        // called.
        OpenSettingsPanel();
    }

    public void UploadBoard()
    {
        AnotherFileBrowser.Windows.BrowserProperties bp = new AnotherFileBrowser.Windows.BrowserProperties();
        bp.filter = "txt files (*.txt)|*.txt|All Files (*.*)|*.*";
        bp.filterIndex = 0;
        // The chosen folder path goes to LoadBoard in the callback; nothing happens here if no
        // path is returned.
        new AnotherFileBrowser.Windows.FileBrowser().OpenFolderBrowser(bp, path =>
        {
            LoadBoard(path);
        });
    }

    /// <summary>
    /// Reads a board folder, loads every question by its key and every duel file, then saves them
    /// all back through BoardSaver. The host then adds the board to its list. On a client, the
    /// lobby text turns white when it names the board just loaded, which shows that board is now
    /// available locally.
    /// </summary>
    private void LoadBoard(string _path)
    {
        Board temp = BoardSaver.LoadBoard(_path);

        // If the board cannot be read, nothing is loaded, saved or listed.
        if (temp == null)
        {
            return;
        }

        List<Question> tempQ = new List<Question>();
        List<Duel> tempD = new List<Duel>();

        // Questions load column by column; with 3 categories and 2 rows the keys run Q-0-0, Q-0-1,
        // Q-1-0, Q-1-1, Q-2-0, Q-2-1.
        for (int i = 0; i < temp.categorieNames.Length; i++)
        {
            for (int j = 0; j < temp.rows; j++)
            {
                tempQ.Add(BoardSaver.LoadQuestion("Q-" + i + "-" + j));
            }
        }

        // Needs a Duels subfolder; Directory.GetFiles throws if the folder is missing, and then
        // nothing is saved.
        string[] files = Directory.GetFiles(_path + "/Duels");

        for (int i = 0; i < files.Length; i++)
        {
            tempD.Add(BoardSaver.LoadDuelFromPath(files[i]));
            // A duel's index is its position in the file listing, not a value read from the file.
            tempD[i].index = i;
        }

        // Saving happens only after every question and duel has loaded, so a failed load earlier
        // leaves nothing saved.
        BoardSaver.SaveBoard(temp);
        for (int i = 0; i < tempQ.Count; i++)
        {
            BoardSaver.SaveQuestion(tempQ[i]);
        }

        for (int i = 0; i < files.Length; i++)
        {
            BoardSaver.SaveDuel(tempD[i]);
        }

        if (isServer)
        {
            GameObject go = Instantiate(boardItemPrefab, boardItemHolder);
            BoardItemScript boardItemScript = go.GetComponent<BoardItemScript>();

            boardItemScript.boardNameTxt.text = temp.boardName;
            boardItemScript.background.color = Color.white;
        }
        else
        {
            if(playerLobbyText.text == temp.boardName)
            {
                playerLobbyText.color = Color.white;
            }
        }
    }

    public void KickPlayer(int _player)
    {
        KickPlayerRPC(_player);
    }

    /// <summary>
    /// Every client checks the ID, and only the client whose own ID matches disconnects itself.
    /// </summary>
    [ClientRpc]
    private void KickPlayerRPCAlt(int _player)
    {
        if (myPlayerID == _player)
        {
            GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<MyNetworkManager>().StopClient();
        }
    }

    /// <summary>
    /// Runs on the server for any client and answers only the asking connection.
    /// </summary>
    [Command(requiresAuthority = false)]
    private void GetStartedCMDAlt(NetworkConnectionToClient sender = null)
    {
        int[] disPlayers;

        // The list is only created in StartGame, so before a game starts the reply carries an
        // empty array.
        if (disconnectedPlayers == null)
        {
            disPlayers = new int[0];
        }
        else
        {
            disPlayers = disconnectedPlayers.ToArray();
        }

        GetStartedTRPC(sender, started, lobbyId, disPlayers);
    }

    public void Leave()
    {
        // The host stops both its server and its client; a client stops only its own connection.
        if (isServer)
        {
            GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<MyNetworkManager>().StopHost();
        }
        else
        {
            GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<MyNetworkManager>().StopClient();
        }
    }

    private void LoadDirectories()
    {
        // Each subfolder of Boards is tried; boards that cannot be read, or whose finished flag is
        // false, do not appear in the list.
        foreach (string s in Directory.GetDirectories(Application.persistentDataPath + "/Boards"))
        {
            Board temp = BoardSaver.LoadBoard(s);

            if (temp != null)
            {
                if (temp.finished)
                {
                    GameObject go = Instantiate(boardItemPrefab, boardItemHolder);
                    BoardItemScript boardItemScript = go.GetComponent<BoardItemScript>();

                    boardItemScript.boardNameTxt.text = temp.boardName;
                    boardItemScript.background.color = Color.white;
                }
            }
        }
    }

    #region --PlayerJoin--
    public void SubmitName()
    {
        nameInputPanel.SetActive(false);
        PlayerJoinCMD(nameInput.text);
    }

    /// <summary>
    /// Runs on the server for each new name. It assigns the next playerCount as the joiner's ID and
    /// sends the joiner the current names before anything else. It then re-admits the ID through
    /// PlayerJoinedCMD.
    /// </summary>
    [Command(requiresAuthority = false)]
    private void PlayerJoinCMDAlt(string _name, NetworkConnectionToClient sender = null)
    {
        // IDs start at 1, because index 0 of playerNames is an empty placeholder added the first
        // time the list is created.
        playerCount++;

        string[] playerTempNames;

        if (playerNames == null)
        {
            playerNames = new List<string>();
            playerNames.Add("");
            playerTempNames = playerNames.ToArray();
        }
        else
        {
            playerTempNames = playerNames.ToArray();
        }

        // The names array is sent before the new name is written into it, so the joiner does not
        // receive its own name here.
        PlayerJoinTRPC(sender, playerTempNames, currBoardName, team);

        if (disconnectedPlayers != null)
        {
            for (int i = 0; i < disconnectedPlayers.Count; i++)
            {
                if (disconnectedPlayers[i] == playerCount)
                {
                    PlayerJoinedCMD(playerCount);
                    return;
                }

                playerTempNames[playerCount] = _name;
                PlayerJoinedCMD(playerCount);
                return;
            }
        }

        playerTempNames[playerCount] = _name;
        PlayerJoinedCMD(playerCount);
    }

    [TargetRpc]
    private void PlayerJoinTRPCAlt(NetworkConnection target, string[] _namen, string _currBoardName, bool _team)
    {
        currBoardName = _currBoardName;

        playerNames = new List<string>();

        for (int i = 0; i < _namen.Length; i++)
        {
            if (_namen[i] != "")
            {
                playerNames.Add(_namen[i]);
            }
        }

        playerLobbyText.text = _currBoardName;

        if (_team)
        {
            playerLobbyItemHolder.gameObject.SetActive(false);

            // Fills the fixed team slots in order and blanks any slot past the number of names, so
            // old names do not linger.
            for (int i = 0; i < teamPlayers.Length; i++)
            {
                if (playerNames.Count > i)
                {
                    teamPlayers[i].nameText.text = playerNames[i];
                }
                else
                {
                    teamPlayers[i].nameText.text = "";
                }
            }
        }
        else
        {
            playerLobbyItemHolder.gameObject.SetActive(true);

            // Uses the raw array, so the empty placeholder entry also gets a lobby item.
            for (int i = 0; i < _namen.Length; i++)
            {
                GameObject go = Instantiate(playerLobbyItemPrefab, playerLobbyItemHolder);
                go.GetComponentInChildren<TMP_Text>().text = _namen[i];
            }
        }
    }

    [Command(requiresAuthority = false)]
    private void PlayerJoinedCMDAlt(int _playerID)
    {
        string[] playerTempNames = playerNames.ToArray();

        if(disconnectedPlayers != null)
        {
            // Only the first matching entry is removed, because the loop stops after the first
            // hit.
            for (int i = 0; i < disconnectedPlayers.Count; i++)
            {
                if (disconnectedPlayers[i] == _playerID)
                {
                    disconnectedPlayers.RemoveAt(i);
                    break;
                }
            }
        }

        PlayerJoinedRPC(playerTempNames, _playerID);
    }
    #endregion

    #region --HostBoardUI--
    /// <summary>
    /// Runs on the host. It fills the team slots or rebuilds the single-player list, then tells the
    /// clients which layout to show.
    /// </summary>
    public void TeamToggle(bool _on)
    {
        team = _on;

        if (_on)
        {
            // Shows one slot per name and hides the rest up to six, so hostTeamPlayers needs six
            // slots and there can be no more names than slots.
            for (int i = 0; i < playerNames.Count; i++)
            {
                PlayerItemScript playerItemScript = hostTeamPlayers[i];
                playerItemScript.gameObject.SetActive(true);
                playerItemScript.nameText.text = playerNames[i];
            }
            for (int i = playerNames.Count; i < 6; i++)
            {
                hostTeamPlayers[i].gameObject.SetActive(false);
            }
        }
        else
        {
            // Destroy takes effect at the end of the frame, so childCount stays the same while
            // this loop runs.
            for (int i = 0; i < playerLobbyItemHolder.childCount; i++)
            {
                Destroy(playerLobbyItemHolder.GetChild(i).gameObject);
            }
            for (int i = 0; i < playerNames.Count; i++)
            {
                GameObject go = Instantiate(hostPlayerLobbyItemPrefab, playerLobbyItemHolder);
                PlayerItemScript playerItemScript = go.GetComponent<PlayerItemScript>();

                playerItemScript.nameText.text = playerNames[i];
                // The item's index equals the player's ID, and SwitchRPCAlt uses that index to
                // find both items.
                playerItemScript.playerIndex = i;
            }
        }

        TeamToggleRPC(_on);
    }

    [ClientRpc]
    private void TeamToggleRPCAlt(bool _on)
    {
        if (_on)
        {
            playerTeamHolder.SetActive(true);
            playerLobbyItemHolder.gameObject.SetActive(false);
        }
        else
        {
            playerTeamHolder.SetActive(false);
            playerLobbyItemHolder.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Swaps take two clicks. A negative curSelectedPlayer means nothing is picked yet; the second
    /// click sends the swap and clears the pick.
    /// </summary>
    public void SwitchClick(int _index)
    {
        if (curSelectedPlayer < 0)
        {
            curSelectedPlayer = _index;
        }
        else
        {
            SwitchRPC(curSelectedPlayer, _index);
            curSelectedPlayer = -1;
        }
    }
    #endregion

    /// <summary>
    /// Swaps the names of two player IDs in playerNames and in every list item whose playerIndex
    /// matches. In team mode that covers the host items and both team slot arrays; otherwise it
    /// covers the lobby items.
    /// </summary>
    [ClientRpc]
    private void SwitchRPCAlt(int _p1, int _p2)
    {
        if (team)
        {
            for (int i = 0; i < playerHostItemHolder.childCount; i++)
            {
                PlayerItemScript playerItemScript1 = playerHostItemHolder.GetChild(i).GetComponent<PlayerItemScript>();
                for (int j = 0; j < playerHostItemHolder.childCount; j++)
                {
                    PlayerItemScript playerItemScript2 = playerHostItemHolder.GetChild(j).GetComponent<PlayerItemScript>();
                    if (playerItemScript1.playerIndex == _p1 && playerItemScript2.playerIndex == _p2)
                    {
                        playerNames[_p1] = playerItemScript2.nameText.text;
                        playerNames[_p2] = playerItemScript1.nameText.text;
                        playerItemScript1.nameText.text = playerItemScript2.nameText.text;
                        // Item 1's text was overwritten on the line above, so item 2 takes the old
                        // name from playerNames[_p2], which was set from item 1 two lines earlier.
                        playerItemScript2.nameText.text = playerNames[_p2];
                        break;
                    }
                }
            }

            for (int i = 0; i < hostTeamPlayers.Length; i++)
            {
                PlayerItemScript teamPlayerItemScript1 = hostTeamPlayers[i];
                if (teamPlayerItemScript1.playerIndex == _p1)
                {
                    for (int j = 0; j < hostTeamPlayers.Length; j++)
                    {
                        PlayerItemScript teamPlayerItemScript2 = hostTeamPlayers[j];
                        if (teamPlayerItemScript2.playerIndex == _p2)
                        {
                            playerNames[_p2] = teamPlayerItemScript1.nameText.text;
                            playerNames[_p1] = teamPlayerItemScript2.nameText.text;
                            teamPlayerItemScript1.nameText.text = teamPlayerItemScript2.nameText.text;
                            teamPlayerItemScript2.nameText.text = playerNames[_p2];
                            break;
                        }
                    }
                    break;
                }
            }
            for (int i = 0; i < teamPlayers.Length; i++)
            {
                PlayerItemScript teamPlayerItemScript1 = teamPlayers[i];
                if (teamPlayerItemScript1.playerIndex == _p1)
                {
                    for (int j = 0; j < teamPlayers.Length; j++)
                    {
                        PlayerItemScript teamPlayerItemScript2 = teamPlayers[j];
                        if (teamPlayerItemScript2.playerIndex == _p2)
                        {
                            teamPlayerItemScript1.nameText.text = teamPlayerItemScript2.nameText.text;
                            // Client team slots keep no copy of the old name, so the second name
                            // is taken from playerNames[_p2].
                            teamPlayerItemScript2.nameText.text = playerNames[_p2];
                            break;
                        }
                    }
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < playerLobbyItemHolder.childCount; i++)
            {
                PlayerItemScript playerItemScript1 = playerLobbyItemHolder.GetChild(i).GetComponent<PlayerItemScript>();
                for (int j = 0; j < playerLobbyItemHolder.childCount; j++)
                {
                    PlayerItemScript playerItemScript2 = playerLobbyItemHolder.GetChild(j).GetComponent<PlayerItemScript>();
                    if(playerItemScript1.playerIndex == _p1 && playerItemScript2.playerIndex == _p2)
                    {
                        playerNames[_p1] = playerItemScript2.nameText.text;
                        playerNames[_p2] = playerItemScript1.nameText.text;
                        playerItemScript1.nameText.text = playerItemScript2.nameText.text;
                        playerItemScript2.nameText.text = playerNames[_p2];
                        break;
                    }
                }
            }
        }
    }

    #region --ChooseBoard--
    /// <summary>
    /// Before a game, a click only selects and broadcasts the board. After a game with anotherBoard
    /// set, the click starts a new game on that board.
    /// </summary>
    public void BoardClick(string name)
    {
        if (!anotherBoard)
        {
            currBoardName = name;

            BoardClickRPC(name);
        }
        else
        {
            AnotherBoardClick(name);
        }
    }

    [ClientRpc]
    private void BoardClickRPCAlt(string _name)
    {
        // The chosen board's item turns white and the rest turn grey; the chosen name is then
        // stored for the client's own later use.
        for (int i = 0; i < boardItemHolder.childCount; i++)
        {
            BoardItemScript boardItemScript = boardItemHolder.GetChild(i).GetComponent<BoardItemScript>();

            if (boardItemScript.boardNameTxt.text == _name)
            {
                boardItemScript.background.color = Color.white;
                playerLobbyText.color = Color.white;
            }
            else
            {
                boardItemScript.background.color = Color.gray;
                playerLobbyText.color = Color.gray;
            }
        }

        currBoardName = _name;
    }
    #endregion

    #region --Startgame--
    public void StartGame()
    {
        // Nothing starts without a selected board and at least one player name.
        if (string.IsNullOrEmpty(currBoardName) || playerNames.Count < 1)
        {
            return;
        }

        // Disconnects from now on are recorded for rejoin instead of removing the player from the
        // lobby.
        disconnectedPlayers = new List<int>();
        started = true;

        for (int i = 0; i < 3; i++)
        {
            // Each joker count is parsed and made positive, so "-2" becomes 2; int.Parse throws on
            // empty or non-numeric input.
            joker[i] = Mathf.Abs(int.Parse(jokerInputs[i].text));
        }

        // UnityEngine's int Random.Range excludes the upper bound, so the id lies between 0 and
        // 999,999,999.
        int _lobbyId = Random.Range(0, 1000000000);
        lobbyId = _lobbyId;
        StartGameRPC(currBoardName, joker, _lobbyId);
    }
    #endregion

    IEnumerator EditLoadBoard(string _currBoardName, int[] _joker)
    {
        // Waits two seconds per player ID, so player 3 waits 6 seconds and clients are staggered
        // by ID.
        yield return new WaitForSeconds(myPlayerID * 2);
    }

    /// <summary>
    /// Runs on the server when a client drops. The remaining players are asked to report in, and
    /// after the wait anyone who did not report is dealt with.
    /// </summary>
    public void ClientDisconnect()
    {
        playerCount--;
        playerReturn = 0;
        playerThere = new bool[playerNames.Count];
        ClientDisconnectRPC();
        StartCoroutine(WaitForPlayerReturn());
    }

    IEnumerator WaitForPlayerReturn()
    {
        // Checks once per frame and waits as long as it takes for the reports to reach the new
        // player count.
        while (playerReturn < playerCount)
            yield return null;
        for (int i = playerThere.Length - 1; i >= 0; i--)
        {
            // Every index left unflagged is either kept for a rejoin once the game has started, or
            // removed from the lobby before it has.
            if (playerThere[i])
                continue;
            if (started)
                disconnectedPlayers.Add(i);
            else
                PlayerLeftedRPC(i);
        }
    }

    void Rejoin(int _id)
    {
        // A rejoining client takes its old ID before asking for the game info, so the reply can be
        // matched to that ID.
        myPlayerID = _id;
        GetInfoCMD(_id);
    }

    [Command(requiresAuthority = false)]
    void RejoinLoadedCMD(NetworkConnectionToClient sender)
    {
        // If the host still has a question open, only the rejoining client is sent its cell and
        // question number.
        if (hostQuestionPanel.activeSelf)
            ShowQuestionTRPC(sender, currCol, currRow, question);
    }

    void Clear(Transform _holder)
    {
        // Destroy is deferred to the end of the frame, so indexing by childCount in the loop stays
        // valid.
        for (int i = 0; i < _holder.childCount; i++)
            Destroy(_holder.GetChild(i).gameObject);
    }

    #region --Game--
    void SetUpHost()
    {
        // Fresh answered flags and buzzer locks for the whole board and every player.
        questionAnswered = new bool[board.categorieNames.Length, board.rows];
        buzzerGesperrt = new bool[playerNames.Count];
        hostQuestionPanel.SetActive(false);
        choosenDuel = -1;
        choosenDuelPlayers = new List<int>();

        // Cell width is 1500/(categories + 0.5) and cell height is 750/(rows + 1.5); 5 categories
        // and 5 rows give about 272.7 × 115.4.
        hostBoardHolder.GetComponent<GridLayoutGroup>().cellSize = new Vector2(1500f / (board.categorieNames.Length + 0.5f), 750f / (board.rows + 1.5f));
        boardButtonScripts = new List<List<BoardButtonScript>>();
        // Each category adds its header and then its row buttons, and records every button in
        // boardButtonScripts[column].
        for (int i = 0; i < board.categorieNames.Length; i++)
        {
            boardButtonScripts.Add(new List<BoardButtonScript>());
            HeaderButtonScript header = Instantiate(boardHeaderPrefab, hostBoardHolder).GetComponent<HeaderButtonScript>();
            header.nameText.text = board.categorieNames[i];
            header.collum = i;
            for (int j = 0; j < board.rows; j++)
            {
                BoardButtonScript questionButton = Instantiate(boardQuestionPrefab, hostBoardHolder).GetComponent<BoardButtonScript>();
                boardButtonScripts[i].Add(questionButton);
                questionButton.background.color = questionActiveColor;
                questionButton.wertTxt.text = questions[i][j].wert.ToString();
                questionButton.collum = i;
                questionButton.row = j;
            }
        }

        playerItems = new List<PlayerItemScript>();
        teamItems = new List<TeamItemScript>();
        for (int i = 0; i < playerNames.Count; i++)
        {
            // Single mode makes one item per player. Team mode makes one item per even index,
            // pairing players i and i+1, so 5 players give teams (0,1), (2,3) and (4, blank).
            if (!team)
            {
                PlayerItemScript playerItem = Instantiate(playerHostItemPrefab, playerHostItemHolder).GetComponent<PlayerItemScript>();
                playerItems.Add(playerItem);
                playerItem.playerIndex = i;
                playerItem.nameText.text = playerNames[i];
                playerItem.punkteInput.text = playerPunkte[i] + "";
                for (int j = 0; j < 3; j++)
                    playerItem.hostJokerAnz[j].text = joker[j] + "";
            }
            else if (i % 2 == 0)
            {
                TeamItemScript teamItem = Instantiate(teamHostItemPrefab, playerHostItemHolder).GetComponent<TeamItemScript>();
                teamItems.Add(teamItem);
                teamItem.teamIndex = i;
                teamItem.nameTexts[0].text = playerNames[i];
                teamItem.nameTexts[1].text = playerNames.Count > i + 1 ? playerNames[i + 1] : "";
                // Team scores are read at index i / 2, which is the team number.
                teamItem.punkte.text = playerPunkte[i / 2] + "";
                for (int j = 0; j < 3; j++)
                    teamItem.hostJokerAnz[j].text = joker[j] + "";
            }
            // Every player can be picked for a duel, whether teams are on or off.
            PlayerDuellItemScript duelPlayer = Instantiate(playerDuelItemPrefab, playerDuelHolder).GetComponent<PlayerDuellItemScript>();
            duelPlayer.playerName.text = playerNames[i];
            duelPlayer.playerIndex = i;
        }
        for (int i = 0; i < duels.Count; i++)
        {
            DuelItemScript duelItem = Instantiate(duelItemPrefab, duelHolder).GetComponent<DuelItemScript>();
            duelItem.duellName.text = duels[i].name;
            duelItem.duellIndex = i;
        }
        // Tells the server this side has finished building its game UI.
        SendReadyCMD();
    }

    void SetUpPlayer()
    {
        GetInfoCMD(myPlayerID);
        SendReadyCMD();
    }

    public void AnotherBoardClick(string _name)
    {
        // Goes through StartGame, which also resets the disconnected list and draws a new lobby
        // id.
        currBoardName = _name;
        StartGame();
    }

    public void QuestionClick(int _collum, int _row)
    {
        // Only the host opens questions, and a cell already answered cannot be opened again.
        if (!isServer || questionAnswered[_collum, _row])
            return;
        currCol = _collum;
        currRow = _row;
        currQuestion = questions[_collum][_row];
        question++;
        buzzerFrei = true;
        // Opening a question frees the buzzer for everyone and clears all locks from the last
        // question.
        buzzerGesperrt = new bool[playerNames.Count];
        decideCorrectness.SetActive(false);

        hostQuestionPanel.SetActive(true);
        hostCategorieTxt.text = board.categorieNames[_collum];
        hostWertTxt.text = currQuestion.wert.ToString();
        hostFrageTxt.text = currQuestion.frage;
        hostAntwortTXT.text = currQuestion.antwort;
        // The last doubleForLast questions show the double image; on a 5 × 5 board with
        // doubleForLast 5, questions 21 to 25 show it.
        hostDoubleImage.SetActive(question > board.categorieNames.Length * board.rows - board.doubleForLast);
        ShowQuestionRPC(_collum, _row, question);
    }

    [ClientRpc]
    void ShowQuestionRPC(int _collum, int _row, int _question)
    {
        // The host already filled its own panel in QuestionClick, so only clients build the view
        // here.
        if (!isServer)
            ShowQuestion(_collum, _row, _question);
    }

    [TargetRpc]
    void ShowQuestionTRPC(NetworkConnection target, int _collum, int _row, int _question)
    {
        // Sent to one rejoining client by RejoinLoadedCMD.
        ShowQuestion(_collum, _row, _question);
    }

    void ShowQuestion(int _collum, int _row, int _question)
    {
        currQuestion = questions[_collum][_row];
        question = _question;
        questionPanel.SetActive(true);
        antwortObj.SetActive(false);
        categorieTxt.text = board.categorieNames[_collum];
        wertTxt.text = currQuestion.wert.ToString();
        frageTxt.text = currQuestion.frage;
        // The answer text is filled in now but stays hidden until ShowAnswerTxtRPC turns it on.
        antwortTXT.text = currQuestion.antwort;
        buzzer.color = buzzerActive;
        doubleImage.SetActive(question > board.categorieNames.Length * board.rows - board.doubleForLast);
    }

    public void Buzzer()
    {
        BuzzerCMD(myPlayerID);
    }

    [Command(requiresAuthority = false)]
    void BuzzerCMD(int _player)
    {
        // The first valid press closes the buzzer, so later presses are ignored, as are presses by
        // locked players; the ID comes from the client and indexes the lock array.
        if (!buzzerFrei || buzzerGesperrt[_player])
            return;
        buzzerFrei = false;
        buzzered = _player;
        // Lets the host judge the answer of the player who buzzed.
        decideCorrectness.SetActive(true);
        BuzzerRPC(_player);
    }

    [ClientRpc]
    void BuzzerRPC(int _player)
    {
        soundSource.PlayOneShot(buzzerSound);
        MarkPlayer(_player, buzzerPressed);
    }

    void MarkPlayer(int _player, Color _color)
    {
        // In team mode player p sits in team p / 2 at slot p % 2; player 3 is team 1, slot 1.
        if (!team)
            playerItems[_player].background.color = _color;
        else
            teamItems[_player / 2].backgrounds[_player % 2].color = _color;
    }

    [ClientRpc]
    void PunkteChangedRPC(int _player, int _punkte, int _richtig)
    {
        // In team mode _player is used as an index into teamItems, so callers pass a team number
        // there.
        playerPunkte[_player] = _punkte;
        if (team)
            teamItems[_player].punkte.text = _punkte + "";
        else if (isServer)
            playerItems[_player].punkteInput.text = _punkte + "";
        else
            playerItems[_player].punkte.text = _punkte + "";

        // 1 plays the correct sound, -1 the incorrect sound and 0 no sound, as PunkteChanged uses
        // for manual edits.
        if (_richtig == 1)
            soundSource.PlayOneShot(correctSound);
        else if (_richtig == -1)
            soundSource.PlayOneShot(inCorrectSound);
    }

    [ClientRpc]
    void ShowAnswerTxtRPC()
    {
        antwortObj.SetActive(true);
    }

    [ClientRpc]
    void CorrectRPC()
    {
        buzzer.color = buzzerDeactive;
        // Every player's mark is reset to inactive when a question is settled.
        for (int i = 0; i < playerNames.Count; i++)
            MarkPlayer(i, buzzerDeactive);
    }

    [ClientRpc]
    void IncorrectRPC(bool[] _gesperrt)
    {
        // Clients take the host's whole lock array, so every side agrees on who may still buzz.
        buzzerGesperrt = _gesperrt;
        for (int i = 0; i < playerNames.Count; i++)
            MarkPlayer(i, _gesperrt[i] ? buzzerDeactive : buzzerActive);
        // The host has no buzzer of its own, so only clients recolour theirs by their own lock.
        if (!isServer)
            buzzer.color = _gesperrt[myPlayerID] ? buzzerDeactive : buzzerActive;
    }

    /// <summary>
    /// Stops the timer, hides the host's question tools and closes the buzzer. It then tells
    /// everyone the cell is done and resets all marks.
    /// </summary>
    public void EndQuestion()
    {
        StopCoroutine(currTimer);
        hostTimerSlider.gameObject.SetActive(false);
        hostQuestionPanel.SetActive(false);
        decideCorrectness.SetActive(false);
        buzzerFrei = false;
        EndQuestionRPC(currCol, currRow);
        CorrectRPC();
    }

    [ClientRpc]
    void EndQuestionRPC(int _collum, int _row)
    {
        // As a ClientRpc this also runs on the host's client, which is how the host's own answered
        // flag and button colour are set.
        StopCoroutine(currTimer);
        playerTimerSlider.gameObject.SetActive(false);
        questionPanel.SetActive(false);
        questionAnswered[_collum, _row] = true;
        boardButtonScripts[_collum][_row].background.color = questionInactiveColor;
    }

    [ClientRpc]
    void StartTimerRPC(float _time)
    {
        // The host runs its own timer, so only clients restart theirs.
        if (isServer)
            return;
        StopCoroutine(currTimer);
        currTimer = StartCoroutine(TimerPlayer(_time));
    }

    public void PunkteChanged(int _player, int _punkte)
    {
        PunkteChangedRPC(_player, _punkte, 0);
    }

    public void LockBuzzer(int _player)
    {
        // Locks a single player and sends the whole updated array, which IncorrectRPC uses to
        // recolour everyone.
        buzzerGesperrt[_player] = true;
        IncorrectRPC(buzzerGesperrt);
    }

    public void GivePoints(int _player)
    {
        buzzered = _player;
        // Correct reads buzzered, so setting it first lets the host award points to a player who
        // did not buzz.
        Correct();
    }

    public void ChangeJoker(int _player, int _index, int _anz)
    {
        ChangeJokerRPC(_player, _index, _anz);
    }

    [ClientRpc]
    void ChangeJokerRPC(int _player, int _index, int _anz)
    {
        // The joker icon shows only while at least one joker remains, and the count is written as,
        // for example, "2x".
        playerItems[_player].joker[_index].SetActive(_anz > 0);
        playerItems[_player].jokerAnz[_index].text = _anz + "x";
    }

    public void SubmitAnswer()
    {
        SubmitAnswerCMD(myPlayerID, inputField.text);
    }

    [Command(requiresAuthority = false)]
    void SubmitAnswerCMD(int _player, string _antwort)
    {
        // The guess is stored only in the host's item and the host's judge buttons appear; other
        // players see it only after RevealPlayerAnswer.
        playerItems[_player].schaetzAntwort.text = _antwort;
        playerItems[_player].schaetzBtns.SetActive(true);
    }

    public void RevealPlayerAnswer(int _player)
    {
        // Sends the text the host already holds, not a fresh copy from the player.
        RevealPlayerAnswerRPC(_player, playerItems[_player].schaetzAntwort.text);
    }

    [ClientRpc]
    void RevealPlayerAnswerRPC(int _player, string _antwort)
    {
        playerItems[_player].schaetzAntwort.text = _antwort;
    }

    [Command(requiresAuthority = false)]
    public void TeamMsgCMD(int _teamIndex, int _myIndex, string _msg)
    {
        // Passes a team chat message on to every client.
        TeamMsgRPC(_teamIndex, _myIndex, _msg);
    }

    [ClientRpc]
    void TeamMsgRPC(int _teamIndex, int _myIndex, string _msg)
    {
        // Shown on the host and to members of the team; players 2 and 3 both give 2 / 2 = 3 / 2 =
        // 1 and so see team 1's messages.
        if (isServer || myPlayerID / 2 == _teamIndex / 2)
            teamItems[_teamIndex / 2].msgs[_myIndex].text = _msg;
    }
    #endregion

    #region --Duel--
    public void SelectDuel(int _index)
    {
        choosenDuel = _index;
        duelNameTxt.text = duels[_index].name;
    }

    public void SelectDuelPlayer(int _player)
    {
        // Clicking a selected player removes them, and a new player is added only while fewer than
        // two are picked.
        if (choosenDuelPlayers.Contains(_player))
            choosenDuelPlayers.Remove(_player);
        else if (choosenDuelPlayers.Count < 2)
            choosenDuelPlayers.Add(_player);

        // The selected list is rebuilt from scratch after each change.
        Clear(playerDuelSelectedHolder);
        foreach (int player in choosenDuelPlayers)
        {
            PlayerDuellItemScript selected = Instantiate(playerDuelSelectedItemPrefab, playerDuelSelectedHolder).GetComponent<PlayerDuellItemScript>();
            selected.playerName.text = playerNames[player];
            selected.playerIndex = player;
        }
    }

    public void StartDuel()
    {
        // Needs a chosen duel and exactly two players; the first pick is shown on the left and the
        // second on the right.
        if (choosenDuel < 0 || choosenDuelPlayers.Count < 2)
            return;
        Duel duel = duels[choosenDuel];
        hostDuelPanel.SetActive(true);
        hostDuelPlayPanel.SetActive(true);
        hostDuelQuestion.text = duel.frage;
        Clear(hostDuelAnswerHolder);
        for (int i = 0; i < duel.antworten.Count; i++)
        {
            DuelAntwortItemScript antwortItem = Instantiate(hostDuelAnswerPrefab, hostDuelAnswerHolder).GetComponent<DuelAntwortItemScript>();
            antwortItem.antwortText.text = duel.antworten[i];
            antwortItem.antwortIndex = i;
        }
        hostDuelPlayerLinksTxt.text = playerNames[choosenDuelPlayers[0]];
        hostDuelPlayerRechtsTxt.text = playerNames[choosenDuelPlayers[1]];
        StartDuelRPC(choosenDuel, choosenDuelPlayers[0], choosenDuelPlayers[1]);
    }

    [ClientRpc]
    void StartDuelRPC(int _duel, int _links, int _rechts)
    {
        // The host built its own duel view in StartDuel, so only clients build one here.
        if (isServer)
            return;
        duelPanel.SetActive(true);
        duelQuestion.text = duels[_duel].frage;
        Clear(duelAnswerHolder);
        duelAntwortListe = new List<TMP_Text>();
        // Clients create one empty answer slot per answer, and RevealAnswerRPC fills a slot by its
        // index.
        for (int i = 0; i < duels[_duel].antworten.Count; i++)
            duelAntwortListe.Add(Instantiate(duelAnswerPrefab, duelAnswerHolder).GetComponent<TMP_Text>());
        duelPlayerLinksTxt.text = playerNames[_links];
        duelPlayerRechtsTxt.text = playerNames[_rechts];
    }

    public void RevealAnswer(int _index)
    {
        // Uses choosenDuel, so it only makes sense after StartDuel has run with that same duel.
        RevealAnswerRPC(_index, duels[choosenDuel].antworten[_index]);
    }

    [ClientRpc]
    void RevealAnswerRPC(int _index, string _antwort)
    {
        if (!isServer)
            duelAntwortListe[_index].text = _antwort;
    }

    public void CloseDuel()
    {
        CloseDuelRPC();
    }

    [ClientRpc]
    void CloseDuelRPC()
    {
        // The host and the clients run the same hide calls, so every duel panel closes whatever
        // side it is on.
        hostDuelPanel.SetActive(false);
        hostDuelPlayPanel.SetActive(false);
        duelPanel.SetActive(false);
    }
    #endregion
}
