// Stand-in for the NGUI plug-in: UIToggle (holds its checked value; nothing is drawn).
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public bool value;
}
