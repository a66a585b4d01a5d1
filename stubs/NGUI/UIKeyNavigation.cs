// Stand-in for the NGUI plug-in: UIKeyNavigation (only enabled is used; no key navigation happens).
using UnityEngine;

public class UIKeyNavigation : MonoBehaviour
{
}
