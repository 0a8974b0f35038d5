/*
 * Holds the UI references and column number of one header button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HeaderButtonScript : MonoBehaviour
{
    public Image background;
    public TMP_Text nameText;

    public int collum;
}
