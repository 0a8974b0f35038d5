/*
 * Checks the lobby: board listing and import, the player list on every peer, board choice, teams,
 * kicking, leaving and settings volumes.
 */
using System.IO;
using Xunit;

public class LobbyTests
{
    Welt welt = new Welt();

    [Fact]
    public void HostListsOnlyFinishedBoards()
    {
        welt.Run("host");
        welt.Import(Welt.Demo);
        Directory.CreateDirectory(welt.data + "/Boards/Halb");
        File.WriteAllText(welt.data + "/Boards/Halb/Board.json", "{\"boardName\": \"Halb\", \"finished\": false}");

        // A second Welt on the same data folder reads the boards the first one wrote. The board
        // marked unfinished is left out.
        string list = new Welt(welt.data).Run("host", "host boardItemHolder");
        Assert.Contains("0: boardItemPrefab on boardNameTxt=\"Demo\"", list);
        Assert.DoesNotContain("Halb", list);
    }

    [Fact]
    public void ImportCopiesBoardAndEmptyLineCancels()
    {
        welt.Run("host");
        // An empty folder line cancels the import, so nothing is copied.
        welt.Import("");
        Assert.False(Directory.Exists(welt.data + "/Boards/Demo"));
        // Importing copies the board's question files and its Duels folder.
        welt.Import(Welt.Demo);
        Assert.True(File.Exists(welt.data + "/Boards/Demo/Q-1-1.json"));
        Assert.True(File.Exists(welt.data + "/Boards/Demo/Duels/Flagge.json"));
        string list = welt.Run("host boardItemHolder");
        Assert.Contains("\"Demo\"", list);
        Assert.DoesNotContain("1:", list);
    }

    [Fact]
    public void JoinedPlayersAreListedInOrderEverywhere()
    {
        welt.Lobby();
        foreach (string peer in new[] { "host", "p1", "p2" })
            Assert.Matches("0: .*\"Anna\"[^\n]*\n  1: .*\"Ben\"", welt.Run(peer + " playerLobbyItemHolder"));
    }

    [Fact]
    public void ChosenBoardShowsWhiteWhereItIsAndRedWhereNot()
    {
        welt.Lobby();
        welt.Run("host boardItemHolder/0 ChooseBoard");
        // The chosen Demo board shows on a client without a colour.
        Assert.Equal("playerLobbyText on \"Demo\"\n", welt.Run("p2 playerLobbyText"));
        // A board name that exists only in the host's click, with no local board, shows in red on
        // a client.
        welt.Run("host . BoardClick Fehlt");
        Assert.Equal("playerLobbyText on \"Fehlt\" red\n", welt.Run("p1 playerLobbyText"));
    }

    [Fact]
    public void TeamsShowSwappedNames()
    {
        welt.Lobby();
        // Turning teams on and switching both players swaps their places, so the first client's
        // player ID becomes 1. Turning teams off keeps the swapped order.
        welt.Run("host . TeamToggle true", "host . SwitchClick 0", "host . SwitchClick 1");
        Assert.Contains("nameText=\"Ben\"", welt.Run("host hostTeamPlayers/0"));
        Assert.Contains("nameText=\"Anna\"", welt.Run("p1 teamPlayers/1"));
        Assert.Equal("1\n", welt.Run("p1 myPlayerID"));
        welt.Run("host . TeamToggle false");
        Assert.Equal("singlePlayer on\n", welt.Run("p2 singlePlayer"));
        Assert.Matches("0: .*\"Ben\"[^\n]*\n  1: .*\"Anna\"[^\n]*\n$", welt.Run("p2 playerLobbyItemHolder"));
    }

    [Fact]
    public void KickedAndLeavingPlayersAreDroppedFromEveryLobby()
    {
        welt.Lobby();
        // Kicking player 0 stops that client and renumbers the rest, so the second client becomes
        // player 0.
        Assert.Contains("p1: client stopped", welt.Run("host playerLobbyItemHolder/0 KickPlayer", "wait 0.1"));
        Assert.Matches("0: .*playerIndex=0 .*\"Ben\"[^\n]*\n$", welt.Run("host playerLobbyItemHolder"));
        Assert.Matches("0: .*\"Ben\"[^\n]*\n$", welt.Run("p2 playerLobbyItemHolder"));
        Assert.Equal("0\n", welt.Run("p2 myPlayerID"));
        // Once the last player leaves, the host's list is empty.
        welt.Run("p2 . Leave", "wait 0.1");
        Assert.Equal("playerLobbyItemHolder on\n", welt.Run("host playerLobbyItemHolder"));
    }

    [Fact]
    public void CloseSettingsSetsBothVolumes()
    {
        // Master 50 gives 0.5 on the music source, and sound 20 gives 0.1, which is 0.5 × 0.2.
        welt.Run("host", "host settingsScript/settingsData/masterVolume = 50", "host settingsScript/settingsData/soundVolume = 20", "host . CloseSettings");
        Assert.Contains("volume 0.5", welt.Run("host audioSource"));
        Assert.Contains("volume 0.1", welt.Run("host soundSource"));
    }

    [Fact]
    public void HostLeaveStopsEveryone()
    {
        welt.Lobby();
        // Leaving as host stops both clients and the host in one command.
        string output = welt.Run("host . Leave");
        Assert.Contains("p1: client stopped", output);
        Assert.Contains("p2: client stopped", output);
        Assert.Contains("host: host stopped", output);
    }
}
