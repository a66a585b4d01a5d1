// Stand-in for the TextMeshPro plug-in: TMPro.TextMeshPro (holds its text; nothing is drawn).
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text = "";
    }
}
