/*
 * Runs the networked side of a buzzer quiz board through Mirror commands and RPCs: the host judges
 * a buzzed answer and pushes score changes, runs countdown timers, manages the lobby, starts the
 * game from a board folder on disk and rebuilds the view of a rejoining client. A newcomer first
 * calls GetStartedCMD, whose reply lets it stay, rejoin or leave; joining then runs PlayerJoinCMD,
 * PlayerJoinTRPC, PlayerJoinedCMD and PlayerJoinedRPC in that order. A rejoin runs GetInfoCMD,
 * GiveInfoTRPC and then RejoinLoadedCMD. The lists playerNames and playerPunkte share player
 * indices and must grow and shrink together, while in team mode the scores and team items are
 * indexed by player index divided by two.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Steamworks;
using AnotherFileBrowser.Windows;
using Mirror;
using Random = UnityEngine.Random;
using System.IO;

public partial class SpielManager : NetworkBehaviour, IManager
{
    public void Correct()
    {
        decideCorrectness.SetActive(false);

        // The last doubleForLast questions count double: with 5 categories, 5 rows and
        // doubleForLast 5, the limit is 25 - 5 = 20, so questions 21 to 25 give twice the value. A
        // 100-point answer then adds 200.
        if(question > board.categorieNames.Length * board.rows - board.doubleForLast)
        {
            // In team mode two consecutive players form one team, so buzzered / 2 picks the team's
            // score slot, for example players 2 and 3 share slot 1.
            if (!team)
                PunkteChangedRPC(buzzered, playerPunkte[buzzered] + currQuestion.wert * 2, 1);
            else
                PunkteChangedRPC(buzzered / 2, playerPunkte[buzzered / 2] + currQuestion.wert * 2, 1);
        }
        else
        {
            if (!team)
                PunkteChangedRPC(buzzered, playerPunkte[buzzered] + currQuestion.wert, 1);
            else
                PunkteChangedRPC(buzzered / 2, playerPunkte[buzzered / 2] + currQuestion.wert, 1);
        }

        ShowAnswerTxtRPC();

        CorrectRPC();
    }
    public void Incorrect()
    {
        decideCorrectness.SetActive(false);

        // Locking this buzzer keeps the player who answered wrongly from buzzing again on the same
        // question, while the others are released through buzzerFrei.
        buzzerGesperrt[buzzered] = true;
        // The penalty is the value times strafeMultiplier, and the cast to int truncates: value
        // 150 with multiplier 0.5 costs 75, or 150 in the double phase.
        if (question > board.categorieNames.Length * board.rows - board.doubleForLast)
        {
            if (!team)
                PunkteChangedRPC(buzzered, playerPunkte[buzzered] - (int)(currQuestion.wert * board.strafeMultiplier * 2), -1);
            else
                PunkteChangedRPC(buzzered / 2, playerPunkte[buzzered / 2] - (int)(currQuestion.wert * board.strafeMultiplier * 2), -1);
        }
        else
        {
            if (!team)
                PunkteChangedRPC(buzzered, playerPunkte[buzzered] - (int)(currQuestion.wert * board.strafeMultiplier), -1);
            else
                PunkteChangedRPC(buzzered / 2, playerPunkte[buzzered / 2] - (int)(currQuestion.wert * board.strafeMultiplier), -1);
        }
        buzzerFrei = true;
        IncorrectRPC(buzzerGesperrt);
    }
    /// <summary>
    /// Reopens the buzzers without any deduction and without locking the current buzzer, so the
    /// same player may buzz again.
    /// </summary>
    public void KeinAbzug()
    {
        decideCorrectness.SetActive(false);
        buzzerFrei = true;
        IncorrectRPC(buzzerGesperrt);
    }

    /// <summary>
    /// One count per joker type; the three-slot layout matches the three joker displays used in
    /// GiveInfoTRPC.
    /// </summary>
    int[] joker = new int[3];
    List<PlayerItemScript> playerItems = new List<PlayerItemScript>();
    List<TeamItemScript> teamItems = new List<TeamItemScript>();
    string currBoardName = "";

    /// <summary>
    /// The running countdown is stopped first so that only one TimerHost coroutine can reach
    /// TimerOver.
    /// </summary>
    public void StartTimer(float _time)
    {
        StopCoroutine(currTimer);
        currTimer = StartCoroutine(TimerHost(_time));
    }
    /// <summary>
    /// The seconds are read from the host's input fields, and float.Parse throws a FormatException
    /// if the text is not a number.
    /// </summary>
    public void StartTimerCustom(bool _question)
    {
        StopCoroutine(currTimer);
        if (_question)
            currTimer = StartCoroutine(TimerHost(float.Parse(timerQuestionInput.text)));
        else
            currTimer = StartCoroutine(TimerHost(float.Parse(timerDuelInput.text)));
    }
    IEnumerator TimerHost(float _time)
    {
        // Whether the correctness panel is open when the timer starts decides later whether
        // running out ends the question; an answer timer for a buzzed player does not.
        playerAnswerTimer = decideCorrectness.activeSelf;
        StartTimerRPC(_time);
        hostTimerSlider.gameObject.SetActive(true);
        hostTimerSlider.maxValue = _time;
        while (_time > 0)
        {
            hostTimerSlider.value = _time;
            // The display rounds up, so 3.2 seconds left shows "4" and "0" never appears while the
            // loop runs.
            hostTimerTxt.text = Mathf.Ceil(_time).ToString();
            // Counting down in fixed steps of Time.fixedDeltaTime ties the timer to the physics
            // step rather than the frame rate.
            yield return new WaitForFixedUpdate();
            _time -= Time.fixedDeltaTime;
        }
        hostTimerSlider.gameObject.SetActive(false);
        TimerOver();
    }
    void TimerOver()
    {
        if (!playerAnswerTimer)
            EndQuestion();
    }
    /// <summary>
    /// Client-side mirror of TimerHost that only animates the slider and text; the end of the
    /// question is left to the host.
    /// </summary>
    IEnumerator TimerPlayer(float _time)
    {
        playerTimerSlider.gameObject.SetActive(true);
        playerTimerSlider.maxValue = _time;
        while (_time > 0)
        {
            playerTimerSlider.value = _time;
            playerTimerTxt.text = Mathf.Ceil(_time).ToString();
            yield return new WaitForFixedUpdate();
            _time -= Time.fixedDeltaTime;
        }
        playerTimerSlider.gameObject.SetActive(false);
    }


    List<string> playerNames = new List<string>();
    List<int> disconnectedPlayers = new List<int>();
    List<int> playerPunkte = new List<int>();
    /// <summary>
    /// Stays -1 until PlayerJoinTRPC assigns a slot, and PlayerJoinedRPC uses this to ignore
    /// broadcasts on clients that have not joined yet.
    /// </summary>
    int myPlayerID = -1;

    [TargetRpc]
    void GetStartedTRPC(NetworkConnection target, bool _started, int _lobbyId, int[] _disconnectedPlayers)
    {
        // A game that has not started yet leaves the client in the lobby to go on joining.
        if (!_started)
            return;

        // The lobby and player ids stored by StartGameRPC let a client that dropped out of this
        // lobby take back its old slot; any other client in a started game leaves.
        if (PlayerPrefs.GetInt("lobbyId") == _lobbyId)
        {    
            for (int i = 0; i < _disconnectedPlayers.Length; i++)
                if(_disconnectedPlayers[i] == PlayerPrefs.GetInt("myId"))
                {
                    Rejoin(_disconnectedPlayers[i]);
                    return;
                }
        }

        Leave();
    }
    [Command(requiresAuthority = false)]
    void GetStartedCMD(NetworkConnectionToClient sender = null)
    {
        // requiresAuthority is false so any connecting client can ask, and Mirror fills sender so
        // the reply reaches only that client.
        playerCount++;
        GetStartedTRPC(sender, started, lobbyId, disconnectedPlayers.ToArray());
    }

    [TargetRpc]
    void PlayerJoinTRPC(NetworkConnection target, string[] _namen, string _currBoardName, bool _team)
    {
        // The server appended this client's name last before sending, so its own index is the
        // array length minus one.
        myPlayerID = _namen.Length - 1;
        team = _team;
        singlePlayer.SetActive(!team);
        teamPlayer.SetActive(team);
        // Only the players before this client are added here; its own entry arrives through the
        // PlayerJoinedRPC that PlayerJoinedCMD triggers.
        for (int i = 0; i < myPlayerID; i++)
        {
            if(team){
            teamPlayers[i].gameObject.SetActive(true);
            teamPlayers[i].nameText.text = _namen[i];
        }else{
                GameObject _playerItem = Instantiate(playerLobbyItemPrefab, playerLobbyItemHolder);
                PlayerItemScript playerItem = _playerItem.GetComponent<PlayerItemScript>();
                playerItem.nameText.text = _namen[i];
            }
            playerNames.Add(_namen[i]);
            playerPunkte.Add(0);
        }
        playerLobbyText.text = _currBoardName;
        // A red board name tells the player that the chosen board folder is not present on this
        // machine.
        if(Directory.Exists(Application.persistentDataPath + "/Boards/" + _currBoardName))
            playerLobbyText.color = Color.white;
        else
            playerLobbyText.color = Color.red;
        started = true;
        PlayerJoinedCMD(myPlayerID);
    }
    [Command(requiresAuthority = false)]
    void PlayerJoinCMD(string _name, NetworkConnectionToClient sender = null)
    {
        // Name and score are appended together to keep both lists on the same indices.
        playerNames.Add(_name);
        playerPunkte.Add(0);
        PlayerJoinTRPC(sender, playerNames.ToArray(), currBoardName, team);
    }

    [Command(requiresAuthority = false)]
    void PlayerJoinedCMD(int _playerID)
    {
        PlayerJoinedRPC(playerNames.ToArray(), _playerID);
    }
    [ClientRpc]
    void PlayerJoinedRPC(string[] _playerNames, int _playerID)
    {
        // Clients still in the joining handshake have a myPlayerID of -1 and skip this; the server
        // always processes it.
        if (myPlayerID < 0 && !isServer)
            return;

        if (isServer)
        {
            if (team)
            {
                hostTeamPlayers[_playerID].gameObject.SetActive(true);
                hostTeamPlayers[_playerID].nameText.text = playerNames[_playerID];
            }
            else 
            {
                GameObject _playerItem = Instantiate(hostPlayerLobbyItemPrefab, playerLobbyItemHolder);
                PlayerItemScript playerItem = _playerItem.GetComponent<PlayerItemScript>();
                playerItem.nameText.text = _playerNames[_playerID];
                playerItem.playerIndex = _playerID;
            }
        }
        else 
        {
            // Clients take over the server's full name list but only append a score, which adds
            // this joiner's score slot on every client already joined and the joiner's own slot on
            // the new client.
            playerNames = new List<string>(_playerNames);
            playerPunkte.Add(0);
            if (team)
            {
                teamPlayers[_playerID].gameObject.SetActive(true);
                teamPlayers[_playerID].nameText.text = playerNames[_playerID];
            }
            else
            {
                GameObject _playerItem = Instantiate(playerLobbyItemPrefab, playerLobbyItemHolder);
                PlayerItemScript playerItem = _playerItem.GetComponent<PlayerItemScript>();
                playerItem.nameText.text = _playerNames[_playerID];
                playerItem.playerIndex = _playerID;
            }
        }
    }


    [ClientRpc]
    void TeamToggleRPC(bool _on)
    {
        team = _on;
        singlePlayer.SetActive(!_on);
        teamPlayer.SetActive(_on);
        // The host returns after switching panels, because the rebuilding below only concerns the
        // client lobby views.
        if (isServer)
            return;
        if (_on)
        {
            for (int i = 0; i < playerNames.Count; i++)
            {
                teamPlayers[i].gameObject.SetActive(true);
                teamPlayers[i].nameText.text = playerNames[i];
            }
            // The team layout has six fixed slots, so teamPlayers must hold at least six entries
            // and slots beyond the current players are hidden.
            for (int i = playerNames.Count; i < 6; i++)
            {
                teamPlayers[i].gameObject.SetActive(false);
            }
        }
        else
        {

            // Unity's Destroy takes effect at the end of the frame, so childCount stays the same
            // while this loop walks the old items by index.
            for (int i = 0; i < playerLobbyItemHolder.childCount; i++)
                Destroy(playerLobbyItemHolder.GetChild(i).gameObject);
            for (int i = 0; i < playerNames.Count; i++)
            {
                GameObject _playerItem = Instantiate(playerLobbyItemPrefab, playerLobbyItemHolder);
                PlayerItemScript playerItem = _playerItem.GetComponent<PlayerItemScript>();
                playerItem.nameText.text = playerNames[i];
                playerItem.playerIndex = i;
            }
        }
    }

    [ClientRpc]
    void SwitchRPC(int _p1, int _p2)
    {
        string _s;
        _s = playerNames[_p1];
        playerNames[_p1] = playerNames[_p2];
        playerNames[_p2] = _s;
        if (isServer)
        {
            hostTeamPlayers[_p1].nameText.text = playerNames[_p1];
            hostTeamPlayers[_p2].nameText.text = playerNames[_p2];
        }else
        {
            teamPlayers[_p1].nameText.text = playerNames[_p1];
            teamPlayers[_p2].nameText.text = playerNames[_p2];
        }
        // The local player's index follows its own name, so after a swap of 1 and 4, player 1
        // becomes 4 and player 4 becomes 1.
        if (myPlayerID == _p1)
            myPlayerID = _p2;
        else if (myPlayerID == _p2)
            myPlayerID = _p1;
    }

    [ClientRpc]
    void BoardClickRPC(string _name)
    {
        if (isServer)
            return;  //Host machts schon
        playerLobbyText.text = _name;
        if (Directory.Exists(Application.persistentDataPath + "/Boards/" + _name))
            playerLobbyText.color = Color.white;
        else
            playerLobbyText.color = Color.red;
    }

    [ClientRpc]
    void KickPlayerRPC(int _player)
    {
        // Every client receives the kick, and only the one whose slot matches leaves; the host
        // never does.
        if (isServer || _player != myPlayerID)
            return;

        Leave();
    }

    List<TMP_Text> duelAntwortListe = new List<TMP_Text>();
    [ClientRpc]
    void StartGameRPC(string _currBoardName, int[] _joker, int _lobbyId)
    {
        // Saving these ids is what GetStartedTRPC later compares to recognise a returning player.
        PlayerPrefs.SetInt("myId", myPlayerID);
        PlayerPrefs.SetInt("lobbyId", _lobbyId);

        lobbyPanel.SetActive(false);
        loadingScreenPanel.SetActive(true);

        // Without the board folder locally, or without having joined, the client goes back to
        // scene 0.
        if (!Directory.Exists(Application.persistentDataPath + "/Boards/" + _currBoardName) || !started)
            SceneManager.LoadScene(0);
        
        board = BoardSaver.LoadBoard(Application.persistentDataPath + "/Boards/" + _currBoardName);
        questions = new List<List<Question>>();
        duels = new List<Duel>();
        for (int i = 0; i < board.categorieNames.Length; i++)
        {
            questions.Add(new List<Question>());
            for (int j = 0; j < board.rows; j++)
            {
                // Questions are looked up by a key made of category and row, so category 2, row 3
                // becomes "Q-2-3".
                Question question = BoardSaver.LoadQuestion("Q-" + i + "-" + j);
                questions[i].Add(question);
            }
        }
        // Every file in the board's Duels folder becomes a duel, with its index set to its
        // position in the list.
        string[] duelPaths = Directory.GetFiles(Application.persistentDataPath + "/Boards/" + _currBoardName + "/Duels");
        for (int i = 0; i < duelPaths.Length; i++)
        {
            duels.Add(BoardSaver.LoadDuelFromPath(duelPaths[i]));
            duels[i].index = i;
        }
        joker = _joker;
        if (!isServer)
        {
            playerPanel.SetActive(true);
            SetUpPlayer();
        }else
        {
            hostPanel.SetActive(true);
            SetUpHost();
        }
    }

    [Command(requiresAuthority = false)] void SendReadyCMD()
    {
        ready++;
        // Firing needs one more call than there are names, so with 3 players the fourth ready call
        // hides the loading screens on all machines and resets the counter.
        if (ready > playerNames.Count)
        {
            ready = 0;
            ReadyRPC();
        }
    }
    [ClientRpc]
    void ReadyRPC()
    {
        loadingScreenPanel.SetActive(false);

    }

    [ClientRpc]
    void ClientDisconnectRPC()
    {
        if (isServer)
            return;
        // Each client answers the host's roll call with its own slot index.
        ClientDisconnectCMD(myPlayerID);
    }
    [Command(requiresAuthority = false)]
    void ClientDisconnectCMD(int _playerID)
    {
        // Only joined clients mark their slot as present; one still at -1 only adds to the number
        // of replies.
        if(_playerID > -1)
            playerThere[_playerID] = true;
        playerReturn++;
    }

    [ClientRpc]
    void PlayerLeftedRPC(int _player)
    {
        if (!team)
        {
            Destroy(playerLobbyItemHolder.GetChild(_player).gameObject);
            // Because the destroyed item is still counted as a child until the frame ends, items
            // after _player start at _player + 1 and each has its playerIndex lowered by one.
            for (int i = _player + 1; i < playerLobbyItemHolder.childCount; i++)
                playerLobbyItemHolder.GetChild(i).GetComponent<PlayerItemScript>().playerIndex--;
        }
        else
        {
            if (isServer)
            {
                // Names move up one slot before the RemoveAt below, so playerNames[i + 1] still
                // reads the old list and the last visible slot is then hidden.
                for (int i = _player; i < playerNames.Count - 1; i++)
                {
                    Debug.Log(playerNames[i + 1]);
                    hostTeamPlayers[i].nameText.text = playerNames[i + 1];
                }
                hostTeamPlayers[playerNames.Count - 1].gameObject.SetActive(false);
            }
            else
            {
                for (int i = _player; i < playerNames.Count - 1; i++)
                {
                    teamPlayers[i].nameText.text = playerNames[i + 1];
                }
                teamPlayers[playerNames.Count - 1].gameObject.SetActive(false);
            }
        }
        // Both parallel lists lose the same index so that names and scores stay aligned.
        playerNames.RemoveAt(_player);
        playerPunkte.RemoveAt(_player);
        // Players behind the one who left move one index down; before the game starts nothing is
        // adjusted here.
        if (started && myPlayerID > _player)
            myPlayerID--;
    }


    int curSelectedPlayer = -1;

    [Command(requiresAuthority = false)]
    void GetInfoCMD(int _playerId, NetworkConnectionToClient sender = null)
    {
        // The returning player is no longer listed as disconnected, so a second rejoin check would
        // not match it.
        disconnectedPlayers.Remove(_playerId);  //"leave" might get called as well

        // Joker counts come from the numbers shown in the host's player or team items; in team
        // mode both members of a team get their team's counts.
        int[][] _jokerAnz = new int[playerNames.Count][];
        for (int i = 0; i < playerNames.Count; i++)
        {
            _jokerAnz[i] = new int[3];
            for (int j = 0; j < 3; j++)
            {
                if (!team)
                    _jokerAnz[i][j] = int.Parse(playerItems[i].hostJokerAnz[j].text);
                else
                    _jokerAnz[i][j] = int.Parse(teamItems[i / 2].hostJokerAnz[j].text);
            }
        }

        // The board's two-dimensional answered flags are copied into a jagged array of categories
        // by rows for sending.
        bool[][] _questionAnswered = new bool[board.categorieNames.Length][];

        for (int i = 0; i < board.categorieNames.Length; i++)
        {
            _questionAnswered[i] = new bool[board.rows];
            for (int j = 0; j < board.rows; j++)
            {
                _questionAnswered[i][j] = questionAnswered[i, j];
            }
        }

        if (!team)
            GiveInfoTRPC(sender, currBoardName, team, playerNames.ToArray(), playerPunkte.ToArray(), _jokerAnz, question, _questionAnswered, "", "");
        else
            GiveInfoTRPC(sender, currBoardName, team, playerNames.ToArray(), playerPunkte.ToArray(), _jokerAnz, question, _questionAnswered, teamItems[_playerId / 2].msgs[0].text, teamItems[_playerId / 2].msgs[1].text);
    }

    [TargetRpc]
    void GiveInfoTRPC(NetworkConnection target, string _boardName, bool _team, string[] _playerNames, int[] _playerPunkte, int[][] _jokerAnz, int _question, bool[][] _questionAnswered, string msg1, string msg2)
    {
        lobbyPanel.SetActive(false);
        playerPanel.SetActive(true);

        currBoardName = _boardName;
        team = _team;
        playerNames = new List<string>(_playerNames);
        playerPunkte = new List<int>(_playerPunkte);
        question = _question;

        board = BoardSaver.LoadBoard(Application.persistentDataPath + "/Boards/" + currBoardName);
        questions = new List<List<Question>>();
        duels = new List<Duel>();
        for (int i = 0; i < board.categorieNames.Length; i++)
        {
            questions.Add(new List<Question>());
            for (int j = 0; j < board.rows; j++)
            {
                Question question = BoardSaver.LoadQuestion("Q-" + i + "-" + j);
                questions[i].Add(question);
            }
        }
        string[] duelPaths = Directory.GetFiles(Application.persistentDataPath + "/Boards/" + currBoardName + "/Duels");
        for (int i = 0; i < duelPaths.Length; i++)
        {
            duels.Add(BoardSaver.LoadDuelFromPath(duelPaths[i]));
            duels[i].index = i;
        }
        
        int maxCategories = board.categorieNames.Length;
        int maxRows = board.rows;

        // Rebuilt from the sent flags inside the loop below, so it has the board's size from this
        // client's own copy of the board.
        questionAnswered = new bool[maxCategories, maxRows];
        // Shows the double marker when the current question is already in the doubled range, using
        // the same limit as Correct.
        doubleImage.SetActive(question > board.categorieNames.Length * board.rows - board.doubleForLast);


        // Cells share a 1500 by 750 area: with 6 categories and 5 rows a cell is about 1500 / 6.5
        // = 230.8 wide and 750 / 6.5 = 115.4 high, with half a cell and one and a half cells left
        // over.
        playerBoardHolder.GetComponent<GridLayoutGroup>().cellSize = new Vector2(1500f / (maxCategories + 0.5f), 750f / (maxRows + 1.5f));
        // Spacing spreads those leftovers over the gaps: with 6 categories it is 1500 / (6.5 * 5 *
        // 2), about 23.1, and with 5 rows it is 750 / (6.5 * 5 * 2), about 11.5.
        playerBoardHolder.GetComponent<GridLayoutGroup>().spacing = new Vector2(1500f / ((maxCategories + 0.5f) * (maxCategories - 1) * 2), 750f / ((maxRows + 1.5f) * maxRows * 2));
        boardButtonScripts = new List<List<BoardButtonScript>>();

        for (int i = 0; i < maxCategories; i++)
        {
            boardButtonScripts.Add(new List<BoardButtonScript>());

            // Each category adds its header and then its row buttons to the same grid holder, in
            // that order.
            GameObject _GO = Instantiate(boardHeaderPrefab, playerBoardHolder);
            HeaderButtonScript _header = _GO.GetComponent<HeaderButtonScript>();
            _header.background.color = Color.white;
            _header.nameText.text = board.categorieNames[i];
            _header.collum = i;



            for (int j = 0; j < maxRows; j++)
            {
                GameObject _GO2 = Instantiate(boardQuestionPrefab, playerBoardHolder);
                BoardButtonScript _questionButton = _GO2.GetComponent<BoardButtonScript>();
                boardButtonScripts[i].Add(_questionButton);
                // The local answered grid is filled in while each button is coloured, so answered
                // questions show the inactive colour.
                questionAnswered[i, j] = _questionAnswered[i][j];
                if (_questionAnswered[i][j])
                    _questionButton.background.color = questionInactiveColor;
                else
                    _questionButton.background.color = questionActiveColor;

                _questionButton.wertTxt.text = questions[i][j].wert.ToString();
                _questionButton.collum = i;
                _questionButton.row = j;
            }
        }
        if (!team)
            playerItems = new List<PlayerItemScript>();
        else
            teamItems = new List<TeamItemScript>();
        for (int i = 0; i < playerNames.Count; i++)
        {
            if (!team)
            {
                GameObject _playerItem = Instantiate(playerItemPrefab, playerItemHolder);
                PlayerItemScript playerItem = _playerItem.GetComponent<PlayerItemScript>();
                playerItems.Add(playerItem);
                for (int j = 0; j < 3; j++)
                    if (_jokerAnz[i][j] > 0)
                    {
                        playerItem.joker[j].SetActive(true);
                        playerItem.jokerAnz[j].text = _jokerAnz[i][j] + "x";
                    }
                playerItem.background.color = buzzerDeactive;
                playerItem.playerIndex = i;
                playerItem.nameText.text = playerNames[i];
                playerItem.punkte.text = playerPunkte[i] + "";
            }
            else
            {
                GameObject _playerItem = Instantiate(teamItemPrefab, playerItemHolder);
                TeamItemScript playerItem = _playerItem.GetComponent<TeamItemScript>();
                teamItems.Add(playerItem);
                for (int j = 0; j < 3; j++)
                    if (_jokerAnz[i][j] > 0)
                    {
                        playerItem.joker[j].SetActive(true);
                        playerItem.jokerAnz[j].text = _jokerAnz[i][j] + "x";
                    }
                // The local player gets an editable message field in its own half of the team item
                // and sees the teammate's message as text.
                if (myPlayerID == i)
                {
                    playerItem.msgInputs[0].gameObject.SetActive(true);
                    playerItem.msgInputs[0].text = msg1;
                    playerItem.msgs[1].text = msg2;
                    playerItem.myIndex = 0;
                }
                else if (myPlayerID == i + 1)
                {
                    playerItem.msgInputs[1].gameObject.SetActive(true);
                    playerItem.msgs[0].text = msg1;
                    playerItem.msgInputs[1].text = msg2;
                    playerItem.myIndex = 1;
                }
                playerItem.backgrounds[0].color = buzzerDeactive;
                playerItem.backgrounds[1].color = buzzerDeactive;
                playerItem.teamIndex = i;
                playerItem.nameTexts[0].text = playerNames[i];
                // With an odd number of players the last team has only one member, so the second
                // name stays empty.
                if (playerNames.Count > i + 1)
                    playerItem.nameTexts[1].text = playerNames[i + 1];
                else
                    playerItem.nameTexts[1].text = "";
                // Team scores are stored per team, so the item for players i and i + 1 shows slot
                // i / 2.
                playerItem.punkte.text = playerPunkte[i / 2] + "";
                // Together with the loop's own increment, this steps two players at a time so each
                // team item covers one pair.
                i++;
            }
        }
        // Tells the server that this client has finished rebuilding after the rejoin.
        RejoinLoadedCMD(null);
    }


    public void CategorieClick(int collum) { }

    float[] coordsX = new float[0];
    float[] coordsY = new float[0];
    bool setting = true;
}
