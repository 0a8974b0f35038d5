/*
 * Drives the board editor on an imported Demo board, checking both the printed editor state and
 * the JSON files it writes.
 */
using System.IO;
using Xunit;

public class EditorTests
{
    Welt welt = new Welt();

    /// <summary>
    /// Each test starts a host, imports Demo and opens the editor, so editor commands address the
    /// peer "Demo".
    /// </summary>
    public EditorTests()
    {
        welt.Run("host");
        welt.Import(Welt.Demo);
        welt.Run("editor Demo");
    }

    /// <summary>
    /// Current saved contents of the Flagge duel file.
    /// </summary>
    string Flagge => File.ReadAllText(welt.data + "/Boards/Demo/Duels/Flagge.json");

    [Fact]
    public void DuelsAreListedAddedAndDeleted()
    {
        Assert.Equal("duelHolder on\n  0: duelItemPrefab on duellName=\"Flagge\" duellIndex=0\n", welt.Run("Demo duelHolder"));
        // Adding a duel writes "Duel 1.json" next to Flagge, and the new duel has no answers.
        welt.Run("Demo duelHolder/0 AddDuel");
        Assert.True(File.Exists(welt.data + "/Boards/Demo/Duels/Duel 1.json"));
        Assert.Contains("duellName=\"Duel 1\"", welt.Run("Demo duelHolder"));
        Assert.Equal("duelAntwortHolder on\n", welt.Run("Demo duelAntwortHolder"));
        // Deleting item 0 twice removes both duels, leaving the folder and the list empty.
        welt.Run("Demo duelHolder/0 DeleteDuel", "Demo duelHolder/0 DeleteDuel");
        Assert.Empty(Directory.GetFiles(welt.data + "/Boards/Demo/Duels"));
        Assert.Equal("duelHolder on\n", welt.Run("Demo duelHolder"));
    }

    [Fact]
    public void OpenDuelShowsAnswersAndSavesTypedOnesOnSwitch()
    {
        welt.Run("Demo duelHolder/0 OpenDuel");
        Assert.Contains("2: duelAntwortPrefab on antwortInput=\"Gold\" antwortIndex=2 button=on einfuegenButton=off", welt.Run("Demo duelAntwortHolder"));
        // Typed answer text is saved when the editor switches away, here by adding another duel.
        welt.Run("Demo duelAntwortHolder/2/antwortInput = Gelb", "Demo . AddDuel");
        Assert.Contains("\"Gelb\"", Flagge);
    }

    [Fact]
    public void AnswersAreAddedDeletedAndMoved()
    {
        welt.Run("Demo duelHolder/0 OpenDuel", "Demo duelAntwortHolder/0 AddAntwort", "Demo duelAntwortHolder/3/antwortInput = Blau");
        welt.Run("Demo duelAntwortHolder/1 DeleteAntwort", "Demo duelAntwortHolder/2 SwitchAntwort");
        // While an answer is being moved, every item shows its insert button.
        Assert.DoesNotContain("einfuegenButton=off", welt.Run("Demo duelAntwortHolder"));
        // Inserting at 0 reorders the list and the file and hides every insert button again.
        welt.Run("Demo duelAntwortHolder/0 AntwortEinfuegen");
        Assert.Matches("\"Blau\".*\n.*\"Schwarz\".*\n.*\"Gold\"", welt.Run("Demo duelAntwortHolder"));
        Assert.DoesNotContain("einfuegenButton=on", welt.Run("Demo duelAntwortHolder"));
        Assert.Matches("\"Blau\",\\s*\"Schwarz\",\\s*\"Gold\"", Flagge);
    }

    [Fact]
    public void LineUpsAreAddedDeletedAndMoved()
    {
        // Fills eins, zwei and drei and deletes eins. Moving drei to the front then leaves drei
        // before zwei.
        welt.Run("Demo . AddLineUp", "Demo lineUpHolder/0/lineUpInput = eins", "Demo . AddLineUp", "Demo lineUpHolder/1/lineUpInput = zwei");
        welt.Run("Demo . AddLineUp", "Demo lineUpHolder/2/lineUpInput = drei", "Demo lineUpHolder/0 DeleteLineUP");
        welt.Run("Demo lineUpHolder/1 SwitchLineUP");
        Assert.Contains("einfuegenButton=on", welt.Run("Demo lineUpHolder/0"));
        welt.Run("Demo lineUpHolder/0 LineUpEinfuegen");
        Assert.Matches("0: .*\"drei\" lineupIndex=0 einfuegenButton=off\n  1: .*\"zwei\"", welt.Run("Demo lineUpHolder"));
    }

    [Fact]
    public void GameAfterwardsPlaysEditedDuel()
    {
        // With the first answer deleted, the game duel has two answers, and the one revealed at
        // index 0 is Rot.
        welt.Run("Demo duelHolder/0 OpenDuel", "Demo duelAntwortHolder/0 DeleteAntwort");
        welt.Run("join p1", "p1 nameInput = Anna", "p1 . SubmitName", "join p2", "p2 nameInput = Ben", "p2 . SubmitName");
        welt.Starte(false);
        welt.Run("host duelHolder/0 ChooseDuel", "host playerDuelHolder/0 ChoosePlayer", "host playerDuelHolder/1 ChoosePlayer", "host . StartDuel");
        Assert.Equal("duelNameTxt on \"Flagge\"\n", welt.Run("host duelNameTxt"));
        Assert.Matches("duelAnswerHolder on\n  0: .*\n  1: .*\n$", welt.Run("p1 duelAnswerHolder"));
        welt.Run("host hostDuelAnswerHolder/0 Reveal");
        Assert.Contains("0: duelAnswerPrefab on \"Rot\"", welt.Run("p2 duelAnswerHolder"));
    }
}
