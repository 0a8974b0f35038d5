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
    public static SpielManager Instance;

    private Board board;
    private List<List<Question>> questions;
    private List<Duel> duels;
    private int playerCount;
    private int playerReturn;

    private int lobbyId;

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
    private bool team;
    private int ready;
    private int question;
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

    private Question currQuestion;
    private int currCol;
    private int currRow;

    private List<List<BoardButtonScript>> boardButtonScripts;

    private bool[,] questionAnswered;

    private bool duelOver;
    private bool duelErsterDran;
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

    private bool buzzerFrei;
    private int buzzered;
    private int caller;
    private int choosenDuel;
    private List<int> choosenDuelPlayers;
    private List<PlayerDuellItemScript> playerDuelSelected;
    private int currLineup;
    private List<TMP_Text> lineups;
    private int duelEinsatz;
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

        if (isServer)
        {
            hostTeamHolder.SetActive(true);

            nameInputPanel.SetActive(false);
            hostLobbyUI.SetActive(true);

            LoadDirectories();
        }
        else
        {
            GetStartedCMD();

            playerTeamHolder.SetActive(true);

            hostLobbyUI.SetActive(false);
            nameInputPanel.SetActive(true);
        }
    }

    public void OpenSettingsPanel()
    {
        setting = !setting;
        settingsPanel.SetActive(setting);
    }

    public void CloseSettings()
    {
        audioSource.volume = settingsScript.settingsData.masterVolume / 100f * (settingsScript.settingsData.musicVolume / 100f);
        soundSource.volume = settingsScript.settingsData.masterVolume / 100f * (settingsScript.settingsData.soundVolume / 100f);
        loadingScreenPanel.SetActive(false);
        OpenSettingsPanel();
    }

    public void UploadBoard()
    {
        AnotherFileBrowser.Windows.BrowserProperties bp = new AnotherFileBrowser.Windows.BrowserProperties();
        bp.filter = "txt files (*.txt)|*.txt|All Files (*.*)|*.*";
        bp.filterIndex = 0;
        new AnotherFileBrowser.Windows.FileBrowser().OpenFolderBrowser(bp, path =>
        {
            LoadBoard(path);
        });
    }

    private void LoadBoard(string _path)
    {
        Board temp = BoardSaver.LoadBoard(_path);

        if (temp == null)
        {
            return;
        }

        List<Question> tempQ = new List<Question>();
        List<Duel> tempD = new List<Duel>();

        for (int i = 0; i < temp.categorieNames.Length; i++)
        {
            for (int j = 0; j < temp.rows; j++)
            {
                tempQ.Add(BoardSaver.LoadQuestion("Q-" + i + "-" + j));
            }
        }

        string[] files = Directory.GetFiles(_path + "/Duels");

        for (int i = 0; i < files.Length; i++)
        {
            tempD.Add(BoardSaver.LoadDuelFromPath(files[i]));
            tempD[i].index = i;
        }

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

    [ClientRpc]
    private void KickPlayerRPC(int _player)
    {
        if (myPlayerID == _player)
        {
            UnityEngine.GameObject.FindGameObjectWithTag("NetworkManager").GetComponent<MyNetworkManager>().StopClient();
        }
    }

    [Command(requiresAuthority = false)]
    private void GetStartedCMD(NetworkConnectionToClient sender = null)
    {
        int[] disPlayers;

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

    [TargetRpc]
    private void GetStartedTRPC(NetworkConnection target, bool _started, int _lobbyId, int[] _disconnectedPlayers)
    {
        started = _started;
        lobbyId = _lobbyId;

        if (started)
        {
            LoadBoardForPlayer(_lobbyId, null);
        }
    }

    public void Leave()
    {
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

    [Command(requiresAuthority = false)]
    private void PlayerJoinCMD(string _name, NetworkConnectionToClient sender = null)
    {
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
    private void PlayerJoinTRPC(NetworkConnection target, string[] _namen, string _currBoardName, bool _team)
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

            for (int i = 0; i < _namen.Length; i++)
            {
                GameObject go = Instantiate(playerLobbyItemPrefab, playerLobbyItemHolder.transform);
                go.GetComponentInChildren<TMP_Text>().text = string.Copy(_namen[i]);
            }
        }
    }

    [Command(requiresAuthority = false)]
    private void PlayerJoinedCMD(int _playerID)
    {
        string[] playerTempNames = playerNames.ToArray();

        if(disconnectedPlayers != null)
        {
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

    [ClientRpc]
    private void PlayerJoinedRPC(string[] _playerNames, int _playerID)
    {
        playerNames = new List<string>();

        for (int i = 0; i < _playerNames.Length; i++)
        {
            if (_playerNames[i] != "")
            {
                playerNames.Add(_playerNames[i]);
            }
        }

        if (team)
        {
            for (int i = 0; i < playerNames.Count; i++)
            {
                hostTeamPlayers[i].nameText.text = playerNames[i];
            }
            for(int i = playerNames.Count; i < 6; i++)
            {
                hostTeamPlayers[i].nameText.text = "";
            }

            for (int i = 0; i < playerHostItemHolder.childCount; i++)
            {
                PlayerItemScript playerItemScript = playerHostItemHolder.GetChild(i).GetComponent<PlayerItemScript>();

                for (int j = 0; j < playerNames.Count; j++)
                {
                    if (playerItemScript.nameText.text == playerNames[j])
                    {
                        playerItemScript.playerIndex = j;
                        break;
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < playerLobbyItemHolder.childCount; i++)
            {
                Destroy(playerLobbyItemHolder.GetChild(i).gameObject);
            }
            for (int i = 0; i < playerNames.Count; i++)
            {
                GameObject go = Instantiate(hostPlayerLobbyItemPrefab, playerLobbyItemHolder);
                PlayerItemScript playerItemScript = go.GetComponent<PlayerItemScript>();

                playerItemScript.nameText.text = playerNames[i];
                playerItemScript.playerIndex = i;
            }
        }

        for (int i = 0; i < playerHostItemHolder.childCount; i++)
        {
            Destroy(playerHostItemHolder.GetChild(i).gameObject);
        }
        for (int i = 0; i < playerNames.Count; i++)
        {
            GameObject go = Instantiate(playerHostItemPrefab, playerHostItemHolder);
            PlayerItemScript playerItemScript = go.GetComponent<PlayerItemScript>();

            playerItemScript.nameText.text = playerNames[i];
            playerItemScript.playerIndex = i;
        }

        if (anotherBoard)
        {
            GetAnotherBoardJson();
        }
        else
        {
            for (int i = 0; i < anotherBoardHolder.childCount; i++)
            {
                AnotherBoardItemScript anotherBoardItemScript = anotherBoardHolder.GetChild(i).GetComponent<AnotherBoardItemScript>();
                anotherBoardItemScript.done = true;
                anotherBoardItemScript.chosen = false;
                anotherBoardItemScript.background.color = Color.white;
            }
        }
    }
    #endregion

    #region --HostBoardUI--
    public void TeamToggle(bool _on)
    {
        team = _on;

        if (_on)
        {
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
            for (int i = 0; i < playerLobbyItemHolder.childCount; i++)
            {
                Destroy(playerLobbyItemHolder.GetChild(i).gameObject);
            }
            for (int i = 0; i < playerNames.Count; i++)
            {
                GameObject go = Instantiate(hostPlayerLobbyItemPrefab, playerLobbyItemHolder);
                PlayerItemScript playerItemScript = go.GetComponent<PlayerItemScript>();

                playerItemScript.nameText.text = playerNames[i];
                playerItemScript.playerIndex = i;
            }
        }

        TeamToggleRPC(_on);
    }

    [ClientRpc]
    private void TeamToggleRPC(bool _on)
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

    [ClientRpc]
    private void SwitchRPC(int _p1, int _p2)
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
    private void BoardClickRPC(string _name)
    {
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
        if (string.IsNullOrEmpty(currBoardName) || playerNames.Count < 1)
        {
            return;
        }

        disconnectedPlayers = new List<int>();
        started = true;

        for (int i = 0; i < 3; i++)
        {
            joker[i] = Mathf.Abs(int.Parse(jokerInputs[i].text));
        }

        int _lobbyId = Random.Range(0, 1000000000);
        lobbyId = _lobbyId;
        StartGameRPC(currBoardName, joker, _lobbyId);
    }

    [ClientRpc]
    private void StartGameRPC(string _currBoardName, int[] _joker, int _lobbyId)
    {
        LoadBoardForPlayer(_lobbyId, _currBoardName);
    }
    #endregion

    IEnumerator EditLoadBoard(string _currBoardName, int[] _joker)
    {
        yield return new WaitForSeconds(myPlayerID * 2);
    }
}
