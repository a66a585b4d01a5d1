// Stand-in for the NGUI plug-in: UILabel (holds its text; nothing is drawn).
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}
