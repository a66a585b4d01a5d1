// Stand-in for the NGUI plug-in: UILabel (holds its text and color; nothing is drawn).
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
}
