/*
 * Lets the host pick a duel participant by sending playerIndex to SpielManager.
 */
using UnityEngine;
using TMPro;

public class PlayerDuellItemScript : MonoBehaviour
{
    public TMP_Text playerName;

    public int playerIndex;


    public void ChoosePlayer()
    {
        SpielManager.Instance.SelectDuelPlayer(playerIndex);
    }
}
