/*
 * UI row for one board; clicking it passes the shown board name to SpielManager's BoardClick.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BoardItemScript : MonoBehaviour
{
    public TMP_Text boardNameTxt;
    public Image background;

    public void ChooseBoard()
    {
        SpielManager.Instance.BoardClick(boardNameTxt.text);
    }
}
