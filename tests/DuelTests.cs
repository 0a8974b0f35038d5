/*
 * Checks duel play with a host and two clients: choosing a duel and players, starting, revealing
 * answers and closing.
 */
using Xunit;

public class DuelTests
{
    Welt welt = new Welt();

    /// <summary>
    /// Chooses the first duel and the first two listed players, then starts the duel.
    /// </summary>
    void Duell()
    {
        welt.Run("host duelHolder/0 ChooseDuel", "host playerDuelHolder/0 ChoosePlayer", "host playerDuelHolder/1 ChoosePlayer", "host . StartDuel");
    }

    [Fact]
    public void ChosenDuelShowsItsName()
    {
        welt.Spiel();
        welt.Run("host duelHolder/0 ChooseDuel");
        Assert.Equal("duelNameTxt on \"Flagge\"\n", welt.Run("host duelNameTxt"));
    }

    [Fact]
    public void AtMostTwoPlayersAreChosenAndChosenOnesToggleOff()
    {
        welt.Lobby();
        welt.Run("join p3", "p3 nameInput = Cleo", "p3 . SubmitName");
        welt.Starte(false);
        // With two players already selected, choosing a third changes nothing.
        welt.Run("host playerDuelHolder/1 ChoosePlayer", "host playerDuelHolder/0 ChoosePlayer", "host playerDuelHolder/2 ChoosePlayer");
        Assert.Matches("0: .*\"Ben\".*\n  1: .*\"Anna\".*\n$", welt.Run("host playerDuelSelectedHolder"));
        // Choosing a selected player removes it, which frees a place for the third one.
        welt.Run("host playerDuelSelectedHolder/0 ChoosePlayer", "host playerDuelHolder/2 ChoosePlayer");
        Assert.Matches("0: .*\"Anna\".*\n  1: .*\"Cleo\".*\n$", welt.Run("host playerDuelSelectedHolder"));
    }

    [Fact]
    public void StartDuelShowsQuestionAnswersAndNames()
    {
        welt.Spiel();
        welt.Run("host . StartDuel");
        // Starting before anything is chosen leaves the host's answer list empty.
        Assert.Equal("hostDuelAnswerHolder on\n", welt.Run("host hostDuelAnswerHolder"));
        Duell();
        Assert.Equal("hostDuelQuestion on \"Nenne die Farben der deutschen Flagge\"\n", welt.Run("host hostDuelQuestion"));
        Assert.Contains("2: hostDuelAnswerPrefab on antwortText=\"Gold\" antwortIndex=2 button=on", welt.Run("host hostDuelAnswerHolder"));
        Assert.Equal("hostDuelPlayerRechtsTxt on \"Ben\"\n", welt.Run("host hostDuelPlayerRechtsTxt"));
        Assert.Equal("duelPanel on\n", welt.Run("p1 duelPanel"));
        Assert.Equal("duelQuestion on \"Nenne die Farben der deutschen Flagge\"\n", welt.Run("p2 duelQuestion"));
        Assert.Equal("duelPlayerLinksTxt on \"Anna\"\n", welt.Run("p2 duelPlayerLinksTxt"));
        // Clients get one blank slot per answer until the host reveals it.
        Assert.Equal("duelAnswerHolder on\n  0: duelAnswerPrefab on \"\"\n  1: duelAnswerPrefab on \"\"\n  2: duelAnswerPrefab on \"\"\n", welt.Run("p1 duelAnswerHolder"));
    }

    [Fact]
    public void RevealShowsThatAnswerToEveryPlayer()
    {
        welt.Spiel();
        Duell();
        // Revealing answer 1 turns its host button off and fills only that slot on the client.
        welt.Run("host hostDuelAnswerHolder/1 Reveal");
        Assert.Contains("button=off", welt.Run("host hostDuelAnswerHolder/1"));
        Assert.Contains("1: duelAnswerPrefab on \"Rot\"\n  2: duelAnswerPrefab on \"\"", welt.Run("p2 duelAnswerHolder"));
    }

    [Fact]
    public void CloseDuelReturnsEveryoneToTheBoard()
    {
        welt.Spiel();
        Duell();
        welt.Run("host . CloseDuel");
        Assert.Equal("hostDuelPanel off\n", welt.Run("host hostDuelPanel"));
        Assert.Equal("duelPanel off\n", welt.Run("p1 duelPanel"));
    }
}
