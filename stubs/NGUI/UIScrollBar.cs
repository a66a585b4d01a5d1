// Stand-in for the NGUI plug-in: UIScrollBar (holds its value, 0 to 1; nothing is drawn).
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
    public float value;
}
