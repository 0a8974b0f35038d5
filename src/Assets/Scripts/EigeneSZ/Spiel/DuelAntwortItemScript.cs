/*
 * Relays button presses on one duel answer row to shared singletons: during play it reveals the
 * answer through SpielManager, and while editing it forwards add, delete, switch and Einfuegen
 * requests to CreateScript.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DuelAntwortItemScript : MonoBehaviour
{
    public TMP_Text antwortText;
    public TMP_InputField antwortInput;
    /// <summary>
    /// Row position passed by every handler except AddAntwort, which needs no row.
    /// </summary>
    public int antwortIndex;

    [SerializeField] GameObject button;

    public GameObject einfuegenButton;

    public void Reveal()
    {
        button.SetActive(false);
        SpielManager.Instance.RevealAnswer(antwortIndex);
    }

    public void AddAntwort()
    {
        CreateScript.Instance.AddDuelAnswer();
    }
    public void DeleteAntwort()
    {
        CreateScript.Instance.DeleteDuelAnswer(antwortIndex);
    }
    public void SwitchAntwort()
    {
        CreateScript.Instance.SwitchDuelAnswer(antwortIndex);
    }
    public void AntwortEinfuegen()
    {
        CreateScript.Instance.EinfuegenDuelAnswer(antwortIndex);
    }
}
