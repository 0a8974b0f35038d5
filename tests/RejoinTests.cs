/*
 * Checks players who drop out of a running game: their slot and points are kept, rejoining
 * restores their screen, strangers are sent away, and team messages survive a rejoin.
 */
using Xunit;

public class RejoinTests
{
    Welt welt = new Welt();

    [Fact]
    public void LeavingPlayerIsKeptWithPoints()
    {
        welt.Spiel();
        // After scoring 100 and leaving, the second player's index 1 is listed as disconnected.
        // Its host item keeps the name and points.
        welt.Run("host hostBoardHolder/1 ChooseQuestion", "p2 . Buzzer", "host . Correct", "p2 . Leave", "wait 0.1");
        Assert.Equal("[1]\n", welt.Run("host disconnectedPlayers"));
        Assert.Contains("nameText=\"Ben\" punkteInput=\"100\"", welt.Run("host playerHostItemHolder/1"));
    }

    [Fact]
    public void RejoiningPlayerGetsScreenBackWithOpenQuestion()
    {
        welt.Spiel();
        welt.Run("host hostBoardHolder/1 ChooseQuestion", "p1 . Buzzer", "host . Correct", "host . EndQuestion");
        welt.Run("host hostBoardHolder/2 ChooseQuestion", "host . EndQuestion", "host hostBoardHolder/4 ChooseQuestion", "host . EndQuestion");
        // The host edits the leaving player's third joker count to 3, so the rejoin must carry
        // host-side edits.
        welt.Run("host playerHostItemHolder/1/hostJokerAnz/2 = 3", "p2 . Leave", "wait 0.1");

        // Question 5 is opened while p2 is away. On rejoin p2 gets ID 1 back and sees the greyed
        // question, the points, the jokers, and the open question with its double marker, and it
        // can still buzz.
        welt.Run("host hostBoardHolder/5 ChooseQuestion", "join p2");
        Assert.Equal("[]\n", welt.Run("host disconnectedPlayers"));
        Assert.Equal("1\n", welt.Run("p2 myPlayerID"));
        Assert.Contains("1: boardQuestionPrefab on background=questionInactiveColor", welt.Run("p2 playerBoardHolder"));
        Assert.Contains("punkte=\"100\"", welt.Run("p2 playerItemHolder/0"));
        Assert.Contains("jokerAnz=[\"2x\", \"\", \"3x\"", welt.Run("p2 playerItemHolder/1"));
        Assert.Equal("frageTxt on \"Welcher Fluss fliesst durch Koeln?\"\n", welt.Run("p2 frageTxt"));
        Assert.Equal("doubleImage on\n", welt.Run("p2 doubleImage"));
        Assert.Contains("p2 plays buzzerSound", welt.Run("p2 . Buzzer"));
    }

    [Fact]
    public void StrangerIsSentAway()
    {
        welt.Spiel();
        // A new name joining mid-game is stopped and stays on the lobby panel.
        Assert.Contains("p3: client stopped", welt.Run("join p3"));
        Assert.Equal("lobbyPanel on\n", welt.Run("p3 lobbyPanel"));
    }

    [Fact]
    public void TeamMessagesReachTeammateAndComeBackWithTeamPoints()
    {
        welt.Lobby();
        welt.Run("join p3", "p3 nameInput = Cleo", "p3 . SubmitName");
        welt.Starte(true);
        // A message typed by the first team member reaches its teammate but not the other team.
        welt.Run("p1 playerItemHolder/0/msgInputs/0 = links", "p1 playerItemHolder/0 MsgChanged");
        Assert.Contains("msgs=[\"links\"", welt.Run("p2 playerItemHolder/0"));
        Assert.DoesNotContain("links", welt.Run("p3 playerItemHolder/0"));

        welt.Run("host hostBoardHolder/1 ChooseQuestion", "p3 . Buzzer", "host . Correct");
        // After leaving and rejoining, the first client gets back its message and the other team's
        // names, points and jokers.
        welt.Run("p1 . Leave", "wait 0.1", "join p1");
        Assert.Contains("msgInputs=[\"links\"", welt.Run("p1 playerItemHolder/0"));
        Assert.Contains("nameTexts=[\"Cleo\", \"\"", welt.Run("p1 playerItemHolder/1"));
        Assert.Contains("punkte=\"100\"", welt.Run("p1 playerItemHolder/1"));
        Assert.Contains("jokerAnz=[\"2x\", \"\", \"1x\"", welt.Run("p1 playerItemHolder/1"));
        // Clearing the message with an empty assignment removes it from the teammate's view.
        welt.Run("p1 playerItemHolder/0/msgInputs/0 =", "p1 playerItemHolder/0 MsgChanged");
        Assert.DoesNotContain("msgs=", welt.Run("p2 playerItemHolder/0"));
    }
}
