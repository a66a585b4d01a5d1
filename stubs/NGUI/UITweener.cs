// Stand-in for the NGUI plug-in: UITweener (base of the tweens; inert, enabling it animates nothing).
using UnityEngine;

public class UITweener : MonoBehaviour
{
    public void ResetToBeginning()
    {
    }
}
