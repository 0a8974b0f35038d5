// Stand-in for TextMeshPro's text and input field.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TMP_InputField : Behaviour
    {
        /// <summary>
        /// Setting text raises no onValueChanged here, unlike TextMeshPro's input field.
        /// </summary>
        public string text = "";
    }
}
