// Stand-in for TextMeshPro's TMP_Text: the text a label shows.
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_Text : MonoBehaviour
    {
        // Rich-text tags such as <b>, </color>, <size=14> or <#FF0000>, dropped from the description only.
        private static readonly Regex Tags = new Regex("</?(#[0-9A-Fa-f]+|[A-Za-z-]+(=[^<>]*)?)>");

        [SerializeField] private string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        internal override string Describe()
        {
            var shown = Tags.Replace(m_text ?? "", "");
            shown = shown.Replace("\r\n", "\n").Replace('\r', '\n').Replace("\n", "\\n");
            return "text \"" + shown + "\"";
        }
    }
}
