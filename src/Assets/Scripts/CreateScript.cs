/*
 * Edits the current board's duels and an in-memory list of line-ups through UI rows. Duels are
 * listed from the Duels folder under BoardSaver.currentPath, which must be set before Start runs.
 * Every change to either list follows one cycle: copy the input fields back into the list, change
 * the list, then rebuild all rows. For duels, ShowAntworten also saves the open duel to disk.
 * Reordering takes two clicks: SwitchDuelAnswer or SwitchLineUp remembers the source index and
 * shows the insert buttons, then EinfuegenDuelAnswer or EinfuegenLineUp moves the item to the
 * clicked row.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CreateScript : MonoBehaviour
{
    public static CreateScript Instance;

    [Header("Duel Editor")]
    [SerializeField]
    private GameObject duelItemPrefab;
    [SerializeField]
    private Transform duelHolder;
    [SerializeField]
    private GameObject duelAntwortPrefab;
    [SerializeField]
    private Transform duelAntwortHolder;

    [Header("LineUp Editor")]
    [SerializeField]
    private GameObject lineUpPrefab;
    [SerializeField]
    private Transform lineUpHolder;

    private Duel currDuel;
    private int switchAntwort;
    private List<string> lineUps = new List<string>();
    private int switchLineUp;

    private void Awake()
    {
        // Only the first instance becomes Instance; a later one leaves it unchanged.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void Start()
    {
        ShowDuels();
    }

    void Clear(Transform _holder)
    {
        for (int i = 0; i < _holder.childCount; i++)
            Destroy(_holder.GetChild(i).gameObject);
    }

    /// <summary>
    /// _to counts positions after the removal: [A, B, C] moved from 0 to 2 gives [B, C, A], and
    /// from 2 to 0 gives [C, A, B].
    /// </summary>
    void Move(List<string> _list, int _from, int _to)
    {
        string item = _list[_from];
        _list.RemoveAt(_from);
        _list.Insert(_to, item);
    }

    #region --Duels--
    void ShowDuels()
    {
        Clear(duelHolder);
        string[] files = Directory.GetFiles(BoardSaver.currentPath + "/Duels");
        for (int i = 0; i < files.Length; i++)
        {
            DuelItemScript duelItem = Instantiate(duelItemPrefab, duelHolder).GetComponent<DuelItemScript>();
            duelItem.duellName.text = BoardSaver.LoadDuelFromPath(files[i]).name;
            // The index is the file's position in the folder listing. DeleteDuel looks it up again
            // through LoadDuelFromIndex, so it stays valid only while the folder is unchanged.
            duelItem.duellIndex = i;
        }
    }

    public void AddDuel()
    {
        // Takes the lowest free number: with Duel 1 and Duel 3 on disk, the new duel is Duel 2.
        int n = 1;
        while (File.Exists(BoardSaver.currentPath + "/Duels/Duel " + n + ".json"))
            n++;
        Duel duel = new Duel { name = "Duel " + n, frage = "", antworten = new List<string>() };
        BoardSaver.SaveDuel(duel);
        ShowDuels();
        OpenDuel(duel);
    }

    public void DeleteDuel(int _index)
    {
        Duel duel = BoardSaver.LoadDuelFromIndex(_index);
        BoardSaver.DeleteDuel(duel);
        // Compared by name, since the loaded duel is a new object; the editor is emptied only when
        // the deleted duel is the open one.
        if (currDuel != null && currDuel.name == duel.name)
        {
            currDuel = null;
            Clear(duelAntwortHolder);
        }
        ShowDuels();
    }

    public void OpenDuel(Duel _duel)
    {
        // Writes the open duel's edited answers before switching; on the first open there is no
        // open duel to save.
        if (currDuel != null)
        {
            ReadAntworten();
            BoardSaver.SaveDuel(currDuel);
        }
        currDuel = _duel;
        ShowAntworten();
    }

    void ReadAntworten()
    {
        // Assumes row i shows answer i, as ShowAntworten builds them.
        for (int i = 0; i < currDuel.antworten.Count; i++)
            currDuel.antworten[i] = duelAntwortHolder.GetChild(i).GetComponent<DuelAntwortItemScript>().antwortInput.text;
    }

    void ShowAntworten()
    {
        // Saving here writes every add, delete and move to disk at once.
        BoardSaver.SaveDuel(currDuel);
        Clear(duelAntwortHolder);
        for (int i = 0; i < currDuel.antworten.Count; i++)
        {
            DuelAntwortItemScript antwortItem = Instantiate(duelAntwortPrefab, duelAntwortHolder).GetComponent<DuelAntwortItemScript>();
            antwortItem.antwortInput.text = currDuel.antworten[i];
            antwortItem.antwortIndex = i;
            antwortItem.einfuegenButton.SetActive(false);
        }
    }

    public void AddDuelAnswer()
    {
        ReadAntworten();
        currDuel.antworten.Add("");
        ShowAntworten();
    }

    public void DeleteDuelAnswer(int _index)
    {
        ReadAntworten();
        currDuel.antworten.RemoveAt(_index);
        ShowAntworten();
    }

    public void SwitchDuelAnswer(int _index)
    {
        switchAntwort = _index;
        for (int i = 0; i < duelAntwortHolder.childCount; i++)
            duelAntwortHolder.GetChild(i).GetComponent<DuelAntwortItemScript>().einfuegenButton.SetActive(true);
    }

    public void EinfuegenDuelAnswer(int _index)
    {
        ReadAntworten();
        Move(currDuel.antworten, switchAntwort, _index);
        ShowAntworten();
    }
    #endregion

    #region --LineUps--
    void ReadLineUps()
    {
        // Line-ups are never saved; they live only in this component.
        for (int i = 0; i < lineUps.Count; i++)
            lineUps[i] = lineUpHolder.GetChild(i).GetComponent<LineUpItemScript>().lineUpInput.text;
    }

    void ShowLineUps()
    {
        Clear(lineUpHolder);
        for (int i = 0; i < lineUps.Count; i++)
        {
            LineUpItemScript lineUpItem = Instantiate(lineUpPrefab, lineUpHolder).GetComponent<LineUpItemScript>();
            lineUpItem.lineUpInput.text = lineUps[i];
            lineUpItem.lineupIndex = i;
            lineUpItem.einfuegenButton.SetActive(false);
        }
    }

    public void AddLineUp()
    {
        ReadLineUps();
        lineUps.Add("");
        ShowLineUps();
    }

    public void DeleteLineUp(int _index)
    {
        ReadLineUps();
        lineUps.RemoveAt(_index);
        ShowLineUps();
    }

    public void SwitchLineUp(int _index)
    {
        switchLineUp = _index;
        for (int i = 0; i < lineUpHolder.childCount; i++)
            lineUpHolder.GetChild(i).GetComponent<LineUpItemScript>().einfuegenButton.SetActive(true);
    }

    public void EinfuegenLineUp(int _index)
    {
        ReadLineUps();
        Move(lineUps, switchLineUp, _index);
        ShowLineUps();
    }
    #endregion
}
