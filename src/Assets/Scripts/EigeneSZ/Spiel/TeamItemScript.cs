/*
 * UI references for one team's panel. When a message input changes, MsgChanged sends the text of
 * input myIndex, with teamIndex and myIndex, to SpielManager's TeamMsgCMD.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TeamItemScript : MonoBehaviour
{
    public int teamIndex;
    public int myIndex;

    public Image[] backgrounds;
    public TMP_Text[] nameTexts;
    public TMP_Text punkte;

    public GameObject[] joker;
    public TMP_Text[] jokerAnz;
    public TMP_InputField[] hostJokerAnz;

    public TMP_Text[] msgs;
    public TMP_InputField[] msgInputs;

    public void MsgChanged()
    {
        SpielManager.Instance.TeamMsgCMD(teamIndex, myIndex, msgInputs[myIndex].text);
    }
}
