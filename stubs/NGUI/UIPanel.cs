// Stand-in for the NGUI plug-in: UIPanel (holds its alpha; nothing is drawn).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}
