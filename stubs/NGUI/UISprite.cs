// Stand-in for the NGUI plug-in: UISprite (holds its fill amount and color; nothing is drawn).
using UnityEngine;

public class UISprite : MonoBehaviour
{
    public float fillAmount = 1f;
    public Color color = Color.white;
}
