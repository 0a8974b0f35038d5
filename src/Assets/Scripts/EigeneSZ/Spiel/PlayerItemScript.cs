/*
 * Per-player row on the host screen that turns button presses and typed values into SpielManager
 * calls keyed by playerIndex, covering points, buzzer lock, joker counts, answer reveal and
 * kicking.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerItemScript : MonoBehaviour
{
    public int playerIndex;

    public Image background;
    public TMP_Text nameText;
    public TMP_Text punkte;
    public TMP_InputField punkteInput;

    public GameObject schaetzBtns;
    public TMP_Text schaetzAntwort;

    public GameObject[] joker;
    public TMP_Text[] jokerAnz;

    public TMP_InputField[] hostJokerAnz;

    public void InputChanged()
    {
        // The field's text is parsed as an integer and sent as this player's points value.
        SpielManager.Instance.PunkteChanged(playerIndex, int.Parse(punkteInput.text));
    }

    public void LockBuzzer()
    {
        //Disable Buzzer
        SpielManager.Instance.LockBuzzer(playerIndex);
    }
    public void GivePoints()
    {
        SpielManager.Instance.GivePoints(playerIndex);

    }
    public void JokerInputChanged(int _index)
    {
        // _index selects both the field read from hostJokerAnz and the joker slot passed to
        // ChangeJoker.
        SpielManager.Instance.ChangeJoker(playerIndex, _index, int.Parse(hostJokerAnz[_index].text));
    }

    public void ShowAnswer()
    {
        SpielManager.Instance.RevealPlayerAnswer(playerIndex);
    }

    public void KickPlayer()
    {
        SpielManager.Instance.KickPlayer(playerIndex);
    }
}
