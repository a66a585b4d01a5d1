// Stand-in for the NGUI plug-in: UIButton (holds its enabled state, default color and normal sprite name; nothing is drawn).
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
    public Color defaultColor = Color.white;
    public string normalSprite = "";
}
