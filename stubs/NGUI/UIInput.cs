// Stand-in for the NGUI plug-in: UIInput (holds the typed value; no keyboard input is read).
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public string value = "";
}
