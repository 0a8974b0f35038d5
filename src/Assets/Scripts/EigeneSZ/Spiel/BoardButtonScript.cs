/*
 * Forwards a board question click to the game manager with this button's column and row.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BoardButtonScript : MonoBehaviour
{
    public Image background;
    public TMP_Text wertTxt;

    public int collum;
    public int row;

    public void ChooseQuestion()
    {
        SpielManager.Instance.QuestionClick(collum, row);
    }
}
