// Stand-in for the NGUI plug-in: TweenScale (holds its from and to scale; inert).
using UnityEngine;

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;
}
