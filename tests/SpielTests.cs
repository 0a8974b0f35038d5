/*
 * Checks the running game with a host and two clients: building boards at start, opening and
 * ending questions, buzzing and judging, double questions, teams, timers, point and joker edits,
 * and estimate answers.
 */
using Xunit;

public class SpielTests
{
    Welt welt = new Welt();

    [Fact]
    public void StartGameBuildsBoardsAndItemsOnHostAndPlayers()
    {
        welt.Lobby();
        welt.Run("host jokerInputs/0 = 2", "host jokerInputs/1 = 0", "host jokerInputs/2 = 1", "host . StartGame");
        // Starting without a chosen board leaves clients in the lobby.
        Assert.Equal("lobbyPanel on\n", welt.Run("p1 lobbyPanel"));
        welt.Run("host boardItemHolder/0 ChooseBoard", "host . StartGame");
        // Headers and questions share one grid, so item 5 is the question at column 1, row 1,
        // worth 200.
        Assert.Contains("5: boardQuestionPrefab on background=questionActiveColor wertTxt=\"200\" collum=1 row=1", welt.Run("host hostBoardHolder"));
        Assert.Contains("1: playerHostItemPrefab on playerIndex=1 background=white nameText=\"Ben\" punkteInput=\"0\"", welt.Run("host playerHostItemHolder"));
        Assert.Contains("hostJokerAnz=[\"2\", \"0\", \"1\"", welt.Run("host playerHostItemHolder/0"));
        Assert.Contains("3: boardHeaderPrefab on background=white nameText=\"Erdkunde\"", welt.Run("p2 playerBoardHolder"));
        // Joker counts typed on the host reach clients, and a count of 0 shows as empty there.
        Assert.Contains("nameText=\"Anna\" punkte=\"0\" schaetzBtns=on joker=[on, on, on, on, on, on] jokerAnz=[\"2x\", \"\", \"1x\"", welt.Run("p2 playerItemHolder/0"));
        foreach (string peer in new[] { "host", "p1", "p2" })
            Assert.Equal("loadingScreenPanel off\n", welt.Run(peer + " loadingScreenPanel"));
    }

    [Fact]
    public void OpenedQuestionShowsEverywhereOnceAndDoublesLast()
    {
        welt.Spiel();
        // Opening question 4 shows its text and answer to the host and its category and value to
        // clients. The answer stays hidden and no double marker shows.
        welt.Run("host hostBoardHolder/4 ChooseQuestion");
        Assert.Equal("hostFrageTxt on \"Hauptstadt von Frankreich?\"\n", welt.Run("host hostFrageTxt"));
        Assert.Equal("hostAntwortTXT on \"Paris\"\n", welt.Run("host hostAntwortTXT"));
        Assert.Equal("categorieTxt on \"Erdkunde\"\n", welt.Run("p1 categorieTxt"));
        Assert.Equal("wertTxt on \"100\"\n", welt.Run("p2 wertTxt"));
        Assert.Equal("antwortObj off\n", welt.Run("p2 antwortObj"));
        Assert.Equal("doubleImage off\n", welt.Run("p1 doubleImage"));
        // An ended question cannot be opened again, so the host's question panel stays off.
        welt.Run("host . EndQuestion", "host hostBoardHolder/4 ChooseQuestion");
        Assert.Equal("hostQuestionPanel off\n", welt.Run("host hostQuestionPanel"));
        welt.Run("host hostBoardHolder/1 ChooseQuestion", "host . EndQuestion", "host hostBoardHolder/2 ChooseQuestion", "host . EndQuestion");
        // With three questions ended, opening item 5 shows the double marker on host and clients.
        welt.Run("host hostBoardHolder/5 ChooseQuestion");
        Assert.Equal("hostDoubleImage on\n", welt.Run("host hostDoubleImage"));
        Assert.Equal("doubleImage on\n", welt.Run("p2 doubleImage"));
    }

    [Fact]
    public void OnlyTheFirstFreeBuzzIsTaken()
    {
        welt.Spiel();
        // With player 0's buzzer locked and no buzz yet, the host cannot judge. Only the second
        // player's buzz is taken, and the locked player's buzz gives no output.
        welt.Run("host playerHostItemHolder/0 LockBuzzer", "host hostBoardHolder/1 ChooseQuestion");
        Assert.Equal("decideCorrectness off\n", welt.Run("host decideCorrectness"));
        Assert.Contains("p1 plays buzzerSound", welt.Run("p2 . Buzzer"));
        Assert.Equal("", welt.Run("p1 . Buzzer"));
        Assert.Equal("decideCorrectness on\n", welt.Run("host decideCorrectness"));
        Assert.Contains("background=buzzerPressed nameText=\"Ben\"", welt.Run("p1 playerItemHolder/1"));
        Assert.Contains("background=buzzerDeactive nameText=\"Anna\"", welt.Run("host playerHostItemHolder/0"));
        // Toggling the lock again and judging incorrect leaves both buzzes without output.
        welt.Run("host playerHostItemHolder/0 LockBuzzer", "host . Incorrect");
        Assert.Equal("", welt.Run("p1 . Buzzer", "p2 . Buzzer"));
    }

    [Fact]
    public void JudgingChangesPointsAndFreesOrLocksBuzzers()
    {
        welt.Spiel();
        welt.Run("host hostBoardHolder/2 ChooseQuestion", "p1 . Buzzer");
        // After the wrong answer, player 0 stands at -100 with a deactivated buzzer, while the
        // other buzzer stays active.
        Assert.Contains("p2 plays inCorrectSound", welt.Run("host . Incorrect"));
        Assert.Contains("punkte=\"-100\"", welt.Run("p2 playerItemHolder/0"));
        Assert.Equal("buzzer on buzzerDeactive\n", welt.Run("p1 buzzer"));
        Assert.Equal("buzzer on buzzerActive\n", welt.Run("p2 buzzer"));
        Assert.Equal("", welt.Run("p1 . Buzzer"));
        // The second player buzzes, KeinAbzug is applied, and it buzzes again. Correct then gives
        // it 200, shows the answer and deactivates its buzzer.
        welt.Run("p2 . Buzzer", "host . KeinAbzug", "p2 . Buzzer");
        Assert.Contains("p1 plays correctSound", welt.Run("host . Correct"));
        Assert.Contains("punkteInput=\"200\"", welt.Run("host playerHostItemHolder/1"));
        Assert.Equal("antwortObj on\n", welt.Run("p1 antwortObj"));
        Assert.Equal("buzzer on buzzerDeactive\n", welt.Run("p2 buzzer"));
    }

    [Fact]
    public void DoubleQuestionsCountTwiceAndTeamsScoreTogether()
    {
        welt.Spiel(true);
        welt.Run("host hostBoardHolder/1 ChooseQuestion", "host . EndQuestion", "host hostBoardHolder/2 ChooseQuestion", "host . EndQuestion");
        welt.Run("host hostBoardHolder/4 ChooseQuestion", "host . EndQuestion", "host hostBoardHolder/5 ChooseQuestion");
        // In team mode both players share one item. After one wrong and one right answer on the
        // double question, the team reads 200 on host and client.
        welt.Run("p2 . Buzzer", "host . Incorrect", "p1 . Buzzer", "host . Correct");
        Assert.Contains("punkte=\"200\"", welt.Run("host playerHostItemHolder/0"));
        Assert.Contains("nameTexts=[\"Anna\", \"Ben\", \"\"", welt.Run("p2 playerItemHolder/0"));
        Assert.Contains("punkte=\"200\"", welt.Run("p2 playerItemHolder/0"));
    }

    [Fact]
    public void TimerEndsTheQuestionUnlessSomeoneBuzzed()
    {
        welt.Spiel();
        // Once someone has buzzed, an expiring timer leaves the question open.
        welt.Run("host hostBoardHolder/1 ChooseQuestion", "p1 . Buzzer", "host . StartTimer 0.1");
        Assert.Equal("playerTimerSlider on 0.1/0.1\n", welt.Run("p2 playerTimerSlider"));
        welt.Run("wait 0.2");
        Assert.Equal("hostQuestionPanel on\n", welt.Run("host hostQuestionPanel"));
        // With no buzz, the custom timer closes the question and leaves the client's slider off at
        // 0.02/0.1.
        welt.Run("host . KeinAbzug", "host timerQuestionInput = 0.1", "host . StartTimerCustom true", "wait 0.2");
        Assert.Equal("hostQuestionPanel off\n", welt.Run("host hostQuestionPanel"));
        Assert.Equal("playerTimerSlider off 0.02/0.1\n", welt.Run("p1 playerTimerSlider"));
    }

    [Fact]
    public void EndQuestionGreysItEverywhere()
    {
        welt.Spiel();
        // Ending a question closes the clients' question panel and greys that button on host and
        // client boards.
        welt.Run("host hostBoardHolder/2 ChooseQuestion", "host . EndQuestion");
        Assert.Equal("questionPanel off\n", welt.Run("p1 questionPanel"));
        Assert.Contains("2: boardQuestionPrefab on background=questionInactiveColor", welt.Run("host hostBoardHolder"));
        Assert.Contains("2: boardQuestionPrefab on background=questionInactiveColor", welt.Run("p2 playerBoardHolder"));
    }

    [Fact]
    public void HostChangesPointsJokersAndAwardsQuestion()
    {
        welt.Spiel();
        // A host edit reaches clients only through the matching changed call.
        welt.Run("host playerHostItemHolder/1/punkteInput = 70", "host playerHostItemHolder/1 InputChanged");
        Assert.Contains("punkte=\"70\"", welt.Run("p1 playerItemHolder/1"));
        // Setting a joker count to 0 turns that joker off and shows "0x".
        welt.Run("host playerHostItemHolder/0/hostJokerAnz/0 = 0", "host playerHostItemHolder/0 JokerInputChanged 0");
        Assert.Contains("joker=[off, on, on", welt.Run("p2 playerItemHolder/0"));
        Assert.Contains("jokerAnz=[\"0x\"", welt.Run("p2 playerItemHolder/0"));
        // GivePoints on an open question adds its value to that player.
        welt.Run("host hostBoardHolder/2 ChooseQuestion", "host playerHostItemHolder/0 GivePoints");
        Assert.Contains("punkte=\"200\"", welt.Run("p1 playerItemHolder/0"));
    }

    [Fact]
    public void SubmittedAnswerReachesHostAndIsRevealed()
    {
        welt.Spiel();
        // A submitted estimate appears on the host's item for that player, and reaches other
        // clients after ShowAnswer.
        welt.Run("p2 inputField = 42", "p2 . SubmitAnswer");
        Assert.Contains("schaetzAntwort=\"42\"", welt.Run("host playerHostItemHolder/1"));
        welt.Run("host playerHostItemHolder/1 ShowAnswer");
        Assert.Contains("schaetzAntwort=\"42\"", welt.Run("p1 playerItemHolder/1"));
    }
}
