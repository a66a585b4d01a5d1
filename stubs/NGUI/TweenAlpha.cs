// Stand-in for the NGUI plug-in: TweenAlpha (holds its from and to alpha; inert).
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
}
