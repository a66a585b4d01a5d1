// Stand-in for the NGUI plug-in: TweenScale (inert, enabling it animates nothing).
public class TweenScale : UITweener
{
}
