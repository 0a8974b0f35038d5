/*
 * Button handlers for one duel entry, forwarding its duellIndex to SpielManager for play or to
 * CreateScript for editing.
 */
using UnityEngine;
using TMPro;

public class DuelItemScript : MonoBehaviour
{
    public TMP_Text duellName;

    public int duellIndex;

    public void ChooseDuel()
    {
        SpielManager.Instance.SelectDuel(duellIndex);
    }

    public void OpenDuel()
    {
        // The editor receives the duel loaded by BoardSaver, not the bare index.
        CreateScript.Instance.OpenDuel(BoardSaver.LoadDuelFromIndex(duellIndex));
    }

    public void AddDuel()
    {
        CreateScript.Instance.AddDuel();
    }
    public void DeleteDuel()
    {
        CreateScript.Instance.DeleteDuel(duellIndex);
    }
}
